// Stand-in for the SQLite plug-in that GameDB uses (not shipped here), doing the real work through
// Microsoft.Data.Sqlite: a database file, tables from a schema, inserts, updates and readers.
// Values always go in as SQL parameters.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace SQLiteDatabase
{
    public class SQLiteDB : IDisposable
    {
        public enum DB_DataType { tINT, tSTRING }
        public enum DB_Condition { cEQUAL }

        public struct DB_DataPair
        {
            public string fieldName;
            public string value;
        }

        public struct DB_ConditionPair
        {
            public string fieldName;
            public string value;
            public DB_Condition condition;
        }

        public static SQLiteDB Instance { get; } = new SQLiteDB();

        SqliteConnection connection;
        public string DBLocation { get; set; }
        public string DBName { get; set; }
        string PathOf(string name) => Path.Combine(DBLocation, name);
        public bool Exists => File.Exists(PathOf(DBName));

        /// <summary>Makes an empty database file; an existing one is replaced when overwrite is set.</summary>
        public bool CreateDatabase(string name, bool overwrite)
        {
            Directory.CreateDirectory(DBLocation);
            if (File.Exists(PathOf(name)))
            {
                if (!overwrite) return false;
                Dispose();
                File.Delete(PathOf(name));
            }
            using (var c = new SqliteConnection("Data Source=" + PathOf(name))) c.Open();
            return true;
        }

        /// <summary>Opens the named file in DBLocation, closing the one before; it is made first only when create is set.</summary>
        public bool ConnectToDefaultDatabase(string name, bool create)
        {
            Dispose();
            if (!create && !File.Exists(PathOf(name))) return Fail("no database " + name);
            connection = new SqliteConnection("Data Source=" + PathOf(name));
            connection.Open();
            return true;
        }

        public bool CreateTable(DBSchema schema) =>
            Run("CREATE TABLE " + schema.table + " (" + string.Join(", ", schema.fields) + ")");

        public bool Insert(string table, List<DB_DataPair> data) =>
            Run("INSERT INTO " + table + " (" + string.Join(", ", data.Select(p => p.fieldName)) + ") VALUES ("
                + string.Join(", ", data.Select((p, i) => "$v" + i)) + ")", data.Select(p => p.value).ToArray());

        public bool Update(string table, List<DB_DataPair> data, DB_ConditionPair condition) =>
            Run("UPDATE " + table + " SET " + string.Join(", ", data.Select((p, i) => p.fieldName + " = $v" + i))
                + " WHERE " + condition.fieldName + " = $v" + data.Count, data.Select(p => p.value).Append(condition.value).ToArray());

        /// <summary>Every row of the table, read at once, so that later writes leave the reader as it was.</summary>
        public DBReader GetAllData(string table)
        {
            var rows = new List<Dictionary<string, object>>();
            try
            {
                using var command = new SqliteCommand("SELECT * FROM " + table, connection);
                using var reader = command.ExecuteReader();
                while (reader.Read())
                    rows.Add(Enumerable.Range(0, reader.FieldCount).ToDictionary(reader.GetName, reader.GetValue));
            }
            catch (Exception e) when (e is SqliteException || e is InvalidOperationException) { Fail(e.Message); }
            return new DBReader(rows);
        }

        bool Run(string sql, string[] values = null)
        {
            try
            {
                using var command = new SqliteCommand(sql, connection);
                for (int i = 0; values != null && i < values.Length; i++) command.Parameters.AddWithValue("$v" + i, values[i]);
                command.ExecuteNonQuery();
                return true;
            }
            catch (Exception e) when (e is SqliteException || e is InvalidOperationException) { return Fail(e.Message); }
        }

        static bool Fail(string message)
        {
            SQLiteEventListener.Error(message);
            return false;
        }

        public void Dispose()
        {
            connection?.Dispose();
            connection = null;
        }
    }

    public class DBSchema
    {
        internal readonly string table;
        internal readonly List<string> fields = new List<string>();

        public DBSchema(string table) => this.table = table;

        public void AddField(string name, SQLiteDB.DB_DataType type, int size, bool notNull, bool primaryKey, bool unique)
        {
            fields.Add(name + (type == SQLiteDB.DB_DataType.tINT ? " INTEGER" : " VARCHAR(" + size + ")")
                + (notNull ? " NOT NULL" : "") + (primaryKey ? " PRIMARY KEY" : "") + (unique ? " UNIQUE" : ""));
        }
    }

    /// <summary>Rows read at once; Read moves to the next one, the getters read a column of the current one.</summary>
    public class DBReader
    {
        readonly List<Dictionary<string, object>> rows;
        int current = -1;

        internal DBReader(List<Dictionary<string, object>> rows) => this.rows = rows;

        public bool Read() => ++current < rows.Count;

        object Value(string field)
        {
            if (current < 0 || current >= rows.Count || !rows[current].TryGetValue(field, out var value))
                throw new InvalidOperationException("no column " + field + " in the current row");
            return value;
        }

        public int GetIntValue(string field) => Convert.ToInt32(Value(field));
        public string GetStringValue(string field) => Convert.ToString(Value(field));
    }

    public static class SQLiteEventListener
    {
        public delegate void OnError(string message);
        public static event OnError onError;
        internal static void Error(string message) => onError?.Invoke(message);
    }
}
