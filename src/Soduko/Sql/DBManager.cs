using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using Mono.Data.Sqlite;
using UnityEngine;
using Soduko.Const;

namespace Soduko.Sql
{
    /// <summary>
    /// The game's local SQLite database, one file under Application.persistentDataPath.
    /// Table and column names and all values are the callers' SQL literals (strings already
    /// quoted, e.g. "'1'"); the statements are assembled from them as given.
    /// </summary>
    public class DBManager
    {
        public static DBManager Instance
        {
            get
            {
                return _instance;
            }
        }
        private static readonly DBManager _instance = new DBManager();

        /// <summary>
        /// The schema version; LoginUI drops stale tables when table DB_Versions holds another.
        /// </summary>
        public string DB_Versions = "1";

        /// <summary>
        /// The data-record table; its column DataRecordHelper.COLUMN_onoff holds the log switch.
        /// </summary>
        public const string Table_DataRecord = Constant.ON_OFF_LOG;

        private SqliteConnection connection;

        /// <summary>
        /// Opens (creating if missing) dbName + ".db", the game's database by default. While a
        /// connection is open it is kept, whatever the name.
        /// </summary>
        public bool OpenSQLite(string dbName = Constant.UNITYDATABASE)
        {
            if (connection != null)
            {
                return true;
            }
            try
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                string path = Path.Combine(Application.persistentDataPath, dbName + ".db");
                connection = new SqliteConnection("Data Source=" + path);
                connection.Open();
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError("OpenSQLite " + dbName + ": " + e.Message);
                connection = null;
                return false;
            }
        }

        public void CloseConnection()
        {
            if (connection != null)
            {
                connection.Close();
                connection = null;
            }
        }

        /// <summary>
        /// SELECT * FROM table; null when the table does not exist. The rows are read at once, so
        /// the caller may change tables while it goes through them (SQLite refuses a DROP TABLE
        /// while a read is pending).
        /// </summary>
        public IDataReader ReadFullTable(string table)
        {
            using (SqliteCommand command = Command("SELECT * FROM " + table))
            {
                return ReadAll(command);
            }
        }

        /// <summary>
        /// SELECT * FROM table WHERE libraryId = the given id (a parameter), read at once like
        /// ReadFullTable; null when the table does not exist.
        /// </summary>
        public IDataReader ReadWhereTable(string table, string libraryId)
        {
            using (SqliteCommand command = Command("SELECT * FROM " + table + " WHERE libraryId=@id"))
            {
                command.Parameters.AddWithValue("@id", libraryId ?? "");
                return ReadAll(command);
            }
        }

        /// <summary>
        /// The command's rows, read at once; null when its table does not exist.
        /// </summary>
        private static IDataReader ReadAll(SqliteCommand command)
        {
            IDataReader reader;
            try
            {
                reader = command.ExecuteReader();
            }
            catch (DbException)
            {
                return null;
            }
            using (reader)
            {
                string[] names = new string[reader.FieldCount];
                for (int i = 0; i < names.Length; i++)
                {
                    names[i] = reader.GetName(i);
                }
                List<object[]> rows = new List<object[]>();
                while (reader.Read())
                {
                    object[] values = new object[names.Length];
                    reader.GetValues(values);
                    rows.Add(values);
                }
                return new RowsReader(names, rows);
            }
        }

        public void CreateTable(string name, string[] colNames, string[] colTypes)
        {
            string[] cols = new string[colNames.Length];
            for (int i = 0; i < colNames.Length; i++)
            {
                cols[i] = colNames[i] + " " + colTypes[i];
            }
            Execute("CREATE TABLE " + name + " (" + string.Join(", ", cols) + ")");
        }

        /// <summary>
        /// INSERT INTO table VALUES; gives back the statement's reader (no rows), which some
        /// callers keep in their reader variable.
        /// </summary>
        public IDataReader InsertValues(string table, params string[] values)
        {
            Execute("INSERT INTO " + table + " VALUES (" + string.Join(", ", values) + ")");
            return new RowsReader(new string[0], new List<object[]>());
        }

        /// <summary>
        /// INSERT INTO table VALUES with the values as parameters, for data rather than SQL
        /// literals.
        /// </summary>
        public void InsertParameters(string table, params object[] values)
        {
            string[] names = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                names[i] = "@p" + i;
            }
            using (SqliteCommand command = Command("INSERT INTO " + table + " VALUES (" + string.Join(", ", names) + ")"))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    command.Parameters.AddWithValue(names[i], values[i] ?? (object)DBNull.Value);
                }
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// UPDATE table SET cols=values WHERE whereCols=whereValues (joined with AND), the values as
        /// parameters; returns how many rows changed.
        /// </summary>
        public int UpdateParameters(string table, string[] cols, object[] values, string[] whereCols, object[] whereValues)
        {
            string[] sets = new string[cols.Length];
            for (int i = 0; i < cols.Length; i++)
            {
                sets[i] = cols[i] + "=@s" + i;
            }
            string[] wheres = new string[whereCols.Length];
            for (int i = 0; i < whereCols.Length; i++)
            {
                wheres[i] = whereCols[i] + "=@w" + i;
            }
            string sql = "UPDATE " + table + " SET " + string.Join(", ", sets);
            if (wheres.Length > 0)
            {
                sql += " WHERE " + string.Join(" AND ", wheres);
            }
            using (SqliteCommand command = Command(sql))
            {
                for (int i = 0; i < cols.Length; i++)
                {
                    command.Parameters.AddWithValue("@s" + i, values[i] ?? (object)DBNull.Value);
                }
                for (int i = 0; i < whereCols.Length; i++)
                {
                    command.Parameters.AddWithValue("@w" + i, whereValues[i] ?? (object)DBNull.Value);
                }
                return command.ExecuteNonQuery();
            }
        }

        public void UpdateValues(string table, string[] cols, string[] values)
        {
            Execute("UPDATE " + table + " SET " + Assignments(cols, values));
        }

        /// <summary>
        /// UPDATE table SET cols=values WHERE whereCol + operation + whereValue, e.g. operation
        /// " IS NOT " with whereValue "NULL".
        /// </summary>
        public void UpdateValues(string table, string[] cols, string[] values, string whereCol, string operation, string whereValue)
        {
            // A null whereCol updates every row.
            string where = whereCol == null ? "" : " WHERE " + whereCol + operation + whereValue;
            Execute("UPDATE " + table + " SET " + Assignments(cols, values) + where);
        }

        /// <summary>
        /// DELETE FROM table WHERE cols[0] operations[0] values[0] AND ..., e.g. operation "=" and
        /// value "'123'".
        /// </summary>
        public void DeleteValuesAND(string table, string[] cols, string[] operations, string[] values)
        {
            string[] conditions = new string[cols.Length];
            for (int i = 0; i < cols.Length; i++)
            {
                conditions[i] = cols[i] + operations[i] + values[i];
            }
            Execute("DELETE FROM " + table + " WHERE " + string.Join(" AND ", conditions));
        }

        public void DeleteAll(string table)
        {
            Execute("DELETE FROM " + table);
        }

        public void DROPTable(string table)
        {
            Execute("DROP TABLE IF EXISTS " + table);
        }

        private static string Assignments(string[] cols, string[] values)
        {
            string[] sets = new string[cols.Length];
            for (int i = 0; i < cols.Length; i++)
            {
                sets[i] = cols[i] + "=" + values[i];
            }
            return string.Join(", ", sets);
        }

        private void Execute(string sql)
        {
            using (SqliteCommand command = Command(sql))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A command on the open connection, opening the default database first if none is.
        /// </summary>
        private SqliteCommand Command(string sql)
        {
            if (connection == null)
            {
                OpenSQLite(Constant.UNITYDATABASE);
            }
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            return command;
        }

        /// <summary>
        /// Rows already read, typed as SQLite reads a column: a stored value converts to the
        /// number or text asked for, and NULL reads as 0 or null.
        /// </summary>
        private class RowsReader : DbDataReader
        {
            private readonly string[] names;
            private readonly List<object[]> rows;
            private int row = -1;
            private bool closed;

            public RowsReader(string[] names, List<object[]> rows)
            {
                this.names = names;
                this.rows = rows;
            }

            public override bool Read() { return !closed && ++row < rows.Count; }
            public override bool NextResult() { return false; }
            public override void Close() { closed = true; }
            public override bool IsClosed { get { return closed; } }
            public override bool HasRows { get { return rows.Count > 0; } }
            public override int Depth { get { return 0; } }
            public override int RecordsAffected { get { return -1; } }
            public override int FieldCount { get { return names.Length; } }
            public override string GetName(int i) { return names[i]; }
            public override int GetOrdinal(string name)
            {
                for (int i = 0; i < names.Length; i++)
                {
                    if (string.Equals(names[i], name, StringComparison.OrdinalIgnoreCase)) return i;
                }
                throw new IndexOutOfRangeException(name);
            }
            public override object GetValue(int i) { return rows[row][i]; }
            public override int GetValues(object[] values)
            {
                int n = Math.Min(values.Length, names.Length);
                Array.Copy(rows[row], values, n);
                return n;
            }
            public override object this[int i] { get { return GetValue(i); } }
            public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
            public override bool IsDBNull(int i) { return GetValue(i) is DBNull; }
            public override Type GetFieldType(int i) { return row >= 0 && row < rows.Count ? GetValue(i).GetType() : typeof(object); }
            public override string GetDataTypeName(int i) { return GetFieldType(i).Name; }
            public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }

            private object Number(int i) { return IsDBNull(i) ? 0L : GetValue(i); }
            public override bool GetBoolean(int i) { return GetInt64(i) != 0; }
            public override byte GetByte(int i) { return Convert.ToByte(Number(i), CultureInfo.InvariantCulture); }
            public override short GetInt16(int i) { return Convert.ToInt16(Number(i), CultureInfo.InvariantCulture); }
            public override int GetInt32(int i) { return Convert.ToInt32(Number(i), CultureInfo.InvariantCulture); }
            public override long GetInt64(int i) { return Convert.ToInt64(Number(i), CultureInfo.InvariantCulture); }
            public override float GetFloat(int i) { return Convert.ToSingle(Number(i), CultureInfo.InvariantCulture); }
            public override double GetDouble(int i) { return Convert.ToDouble(Number(i), CultureInfo.InvariantCulture); }
            public override decimal GetDecimal(int i) { return Convert.ToDecimal(Number(i), CultureInfo.InvariantCulture); }
            public override string GetString(int i) { return IsDBNull(i) ? null : Convert.ToString(GetValue(i), CultureInfo.InvariantCulture); }
            public override char GetChar(int i) { return GetString(i)[0]; }
            public override DateTime GetDateTime(int i) { return DateTime.Parse(GetString(i), CultureInfo.InvariantCulture); }
            public override Guid GetGuid(int i) { return Guid.Parse(GetString(i)); }
            public override long GetBytes(int i, long dataOffset, byte[] buffer, int bufferOffset, int length) { throw new NotSupportedException(); }
            public override long GetChars(int i, long dataOffset, char[] buffer, int bufferOffset, int length) { throw new NotSupportedException(); }
        }
    }
}
