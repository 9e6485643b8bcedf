/*
 * Checks the SQL text builders by running their output on an in-memory SQLite database and
 * comparing the rows afterwards, so each test proves the statements parse and act. Rows read as
 * id|uri|type|server_id with NULL for database nulls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Library.SQLGenerator;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Library.Tests
{
    /// <summary>
    /// Runs the generated SQL on an in-memory SQLite database and reads the rows back.
    /// </summary>
    public class SQLGeneratorTests : IDisposable
    {
        /// <summary>
        /// The in-memory database exists only while this connection is open, and each test gets a
        /// new instance, so every test starts from an empty tblSend.
        /// </summary>
        private readonly SqliteConnection db = new SqliteConnection("Data Source=:memory:");

        public SQLGeneratorTests()
        {
            db.Open();
            Query("CREATE TABLE tblSend (id INTEGER PRIMARY KEY, uri TEXT, type TEXT, server_id TEXT)");
        }

        public void Dispose()
        {
            db.Dispose();
        }

        private void Seed()
        {
            // Three rows with server_id left NULL; ids 1 and 3 share type x, which the filter
            // tests rely on.
            Query("INSERT INTO tblSend (id, uri, type) VALUES ($0, $1, $2), ($3, $4, $5), ($6, $7, $8)", 1, "a", "x", 2, "b", "y", 3, "c", "x");
        }

        /// <summary>
        /// Runs sql with values bound to $0, $1, ..; gives each row's columns joined by '|'.
        /// </summary>
        private List<string> Query(string sql, params object[] values)
        {
            using (var command = new SqliteCommand(sql, db))
            {
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("$" + i, values[i]);
                using (var reader = command.ExecuteReader())
                {
                    var rows = new List<string>();
                    while (reader.Read())
                        rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(c => reader.IsDBNull(c) ? "NULL" : reader.GetString(c))));
                    return rows;
                }
            }
        }

        private List<string> All()
        {
            return Query("SELECT * FROM tblSend ORDER BY id");
        }

        [Fact]
        public void SelectFiltersAndOrders()
        {
            Seed();
            var sql = SQLGenerator.SQLGenerator.GenerateSelect("tblSend", new List<string> { "id", "uri" }, new Dictionary<string, string> { { "type", "x" } }, new List<string> { "uri DESC" });
            // Type x keeps rows 1 and 3, and uri DESC puts c before a.
            Assert.Equal(new[] { "3|c", "1|a" }, Query(sql));
        }

        [Fact]
        public void WhereClauseJoinsConditionsWithAnd()
        {
            Seed();
            var where = SQLGenerator.SQLGenerator.GetWhereClause(new Dictionary<string, string> { { "type", "x" }, { "uri", "c" } });
            // Only row 3 has both type x and uri c, so one id shows the two conditions were joined
            // with AND.
            Assert.Equal(new[] { "3" }, Query("SELECT id FROM tblSend " + where));
        }

        [Fact]
        public void DeleteTakesKeyValuePairs()
        {
            Seed();
            Query(SQLGenerator.SQLGenerator.GetDelete("tblSend", "type", "x", "id", 3));
            // Arguments alternate column and value; row 1 also has type x but stays, so type x and
            // id 3 were combined.
            Assert.Equal(new[] { "1|a|x|NULL", "2|b|y|NULL" }, All());
        }

        [Fact]
        public void InsertQuotesValuesWritesNullAndUsesInvariantCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            // Under de-DE 1.5m would format as 1,5; the stored 1.5 shows invariant formatting, and
            // O'Brien surviving shows the quote was doubled.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Query(SQLGenerator.SQLGenerator.GetInsert("tblSend", new Dictionary<string, object> { { "id", 1 }, { "uri", "O'Brien" }, { "type", null }, { "server_id", 1.5m } }));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Equal(new[] { "1|O'Brien|NULL|1.5" }, All());
        }

        [Fact]
        public void UpdateSetsFieldsOnlyWhereTheCompareConditionHolds()
        {
            Seed();
            var row = new Dictionary<string, object> { { "id", 1 }, { "uri", "it's" }, { "type", "z" } };
            var keys = new List<string> { "id" };
            // Row 1's uri is a, not b, so the compare condition fails and nothing changes.
            Query(SQLGenerator.SQLGenerator.GetUpdate("tblSend", row, keys, "uri", "b"));
            Assert.Equal(new[] { "1|a|x|NULL", "2|b|y|NULL", "3|c|x|NULL" }, All());
            Query(SQLGenerator.SQLGenerator.GetUpdate("tblSend", row, keys, "uri", "a"));
            Assert.Equal("1|it's|z|NULL", All()[0]);
            row["type"] = null;
            // Without a compare field the update keys on id alone, and the null type becomes NULL.
            Query(SQLGenerator.SQLGenerator.GetUpdate("tblSend", row, keys));
            Assert.Equal(new[] { "1|it's|NULL|NULL", "2|b|y|NULL", "3|c|x|NULL" }, All());
        }

        [Fact]
        public void UpsertInsertsThenUpdatesTheRowWithTheKeys()
        {
            var row = new Dictionary<string, object> { { "id", 7 }, { "uri", "a" }, { "type", "x" } };
            Query(SQLGenerator.SQLGenerator.GetUpsert("tblSend", row, "id"));
            Assert.Equal(new[] { "7|a|x|NULL" }, All());
            row["uri"] = "b";
            Query(SQLGenerator.SQLGenerator.GetUpsert("tblSend", row, "id"));
            Assert.Equal(new[] { "7|b|x|NULL" }, All());
            row["uri"] = "c";
            // The row with id 7 has type x, not y, so the update is skipped, and the insert is
            // skipped too because a row with id 7 exists.
            Query(SQLGenerator.SQLGenerator.GetUpsert("tblSend", row, new List<string> { "id" }, "type", "y"));
            Assert.Equal(new[] { "7|b|x|NULL" }, All());
        }
    }
}
