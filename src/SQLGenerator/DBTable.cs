using System.Collections.Generic;
using System.Linq;

namespace Library.SQLGenerator
{
    /// <summary>
    /// Builds SQL text for one table. Values are quoted with ' doubled, as GetDelete does, and a
    /// null value is written as NULL; the statements are plain SQL that SQL Server, PostgreSQL and
    /// SQLite all accept.
    /// </summary>
    public class DBTable
    {
        private readonly string table;
        private readonly List<string> primary_keys;

        public DBTable(string table, Dictionary<string, string> fields, List<string> primary_keys)
        {
            this.table = table;
            this.primary_keys = primary_keys;
        }

        public static string GenerateFilter(Dictionary<string, string> filter)
        {
            return "WHERE " + string.Join(" AND ", filter.Select(f => f.Value == null ? f.Key + " IS NULL" : f.Key + " = " + Quote(f.Value)));
        }

        public string GenerateInsert(Dictionary<string, string> fields)
        {
            return Insert(fields, "VALUES (", ")");
        }

        public string GenerateUpdate(Dictionary<string, string> fields, Dictionary<string, string> pk, string compare_field, string compare_value)
        {
            var where = new Dictionary<string, string>(pk);
            if (compare_field != null) where[compare_field] = compare_value;
            var set = fields.Where(f => !primary_keys.Contains(f.Key)).Select(f => f.Key + " = " + Quote(f.Value));
            return string.Format("UPDATE {0} SET {1} {2}", table, string.Join(", ", set), GenerateFilter(where));
        }

        /// <summary>
        /// Updates the row with the keys in pk, then inserts it when no row has those keys.
        /// </summary>
        public string GenerateCreateUpdate(Dictionary<string, string> fields, Dictionary<string, string> pk, string compare_field, string compare_value)
        {
            return GenerateUpdate(fields, pk, compare_field, compare_value) + ";\r\n"
                + Insert(fields, "SELECT ", " WHERE NOT EXISTS (SELECT 1 FROM " + table + " " + GenerateFilter(pk) + ")");
        }

        private string Insert(Dictionary<string, string> fields, string before, string after)
        {
            return string.Format("INSERT INTO {0} ({1}) {2}{3}{4}", table, string.Join(",", fields.Keys), before, string.Join(",", fields.Values.Select(Quote)), after);
        }

        private static string Quote(string value)
        {
            return value == null ? "NULL" : "'" + value.Replace("'", "''") + "'";
        }
    }
}
