/*
 * Builds SQL statements as plain strings. Short overloads pass null for the omitted filter,
 * ordering or compare arguments and forward to the fullest overload. Inserts, upserts, updates and
 * filters are delegated to DBTable after the values are converted to strings.
 */
using System.Collections.Generic;
using System.Linq;

namespace Library.SQLGenerator
{
    public static class SQLGenerator
    {
        public static string GenerateSelect(string table, List<string> fields)
        {
            return GenerateSelect(table, fields, null, null);
        }
        public static string GenerateSelect(string table, List<string> fields, List<string> OrderBy)
        {
            return GenerateSelect(table, fields, null, OrderBy);
        }
        public static string GenerateSelect(string table, List<string> fields, Dictionary<string, string> filter, List<string> OrderBy)
        {
            // For table t and fields [a, b] this gives "SELECT a,b FROM t ", and the filter and
            // ORDER BY text are appended after the trailing space.
            string sql = string.Format("SELECT {0} FROM {1} ", string.Join(",", fields), table);
            if (filter != null) sql += DBTable.GenerateFilter(filter);

            if (OrderBy != null)
            {
                sql += " ORDER BY ";
                sql += string.Join(",", OrderBy);
            }
            return sql;
        }
        public static string GetDelete(string table, params object[] filters)
        {
            return GetDelete(table, filters.ToDictionary());
        }
        public static string GetDelete(string table, Dictionary<string, string> filters) {
            // An empty dictionary leaves the text ending in WHERE.
            string sql = "DELETE FROM " + table + " WHERE ";
            var keys = filters.Keys.ToList();
            foreach (var key in keys)
            {
                // IndexOf is 0 only for the first key, so AND goes before every later condition.
                if (keys.IndexOf(key) > 0) sql += " AND ";
                // Single quotes in values are doubled, so {id: O'B} gives " id = 'O''B' ".
                sql += string.Format(" {0} = '{1}' ", key, filters[key].Replace("'","''"));
            }
            return sql;
        }
        public static string GetInsert(string table, Dictionary<string, object> insert_list)
        {
            var stringlist = insert_list.ConvertToStringValues();

            // The empty key list means no primary key columns are passed to DBTable for a plain
            // insert.
            DBTable t = new DBTable(table, stringlist, new List<string>());
            // The ";\r\n" suffix ends each insert so several can be joined into one script.
            return t.GenerateInsert(stringlist) + ";\r\n";
        }

        public static string GetUpsert(string table, Dictionary<string, object> insert_list, params string[] parameters)
        {
            return GetUpsert(table, insert_list, parameters.ToList());
        }

        public static string GetUpsert(string table, Dictionary<string, object> insert_list, List<string> primary_keys)
        {
            return GetUpsert(table, insert_list, primary_keys, null, null);
        }
        
        public static string GetUpsert(string table, Dictionary<string, object> insert_list, List<string> primary_keys, string compare_field, string compare_value)
        {
            var stringlist = insert_list.ConvertToStringValues();

            DBTable t = new DBTable(table, stringlist, primary_keys);

            Dictionary<string, string> pk = new Dictionary<string, string>();

            // Every listed key must exist in insert_list and hold a non-null value, or the indexer
            // or ToString throws. A key listed twice makes Add throw.
            foreach (var key in primary_keys) {
                pk.Add(key, insert_list[key].ToString());
            }

            // compare_field and compare_value are null unless the five-argument overload is
            // called.
            return t.GenerateCreateUpdate(stringlist, pk, compare_field, compare_value);
        }

        public static string GetUpdate(string table, Dictionary<string, object> insert_list, List<string> primary_keys)
        {
            return GetUpdate(table, insert_list, primary_keys, null, null);
        }

        public static string GetUpdate(string table,
                                       Dictionary<string, object> insert_list,
                                       List<string> primary_keys,
                                       string compare_field,
                                       string compare_value)
        {
            var stringlist = insert_list.ConvertToStringValues();

            DBTable t = new DBTable(table, stringlist, primary_keys);

            Dictionary<string, string> pk = new Dictionary<string, string>();

            // Keys are read from the original object values, not from the converted string list.
            foreach (var key in primary_keys)
            {
                pk.Add(key, insert_list[key].ToString());
            }

            return t.GenerateUpdate(stringlist, pk, compare_field, compare_value);
        }
        /// <summary>
        /// Gives the same filter text that GenerateSelect appends.
        /// </summary>
        public static string GetWhereClause(Dictionary<string, string> filters)
        {
            return DBTable.GenerateFilter(filters);
        }

    }
}
