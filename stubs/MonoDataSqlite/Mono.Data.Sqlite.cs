// Stands in for Mono's Mono.Data.Sqlite (the SQLite provider Unity ships) and hands on to
// Microsoft.Data.Sqlite, whose bundle brings SQLite's native library (e_sqlite3) for x64 and Arm.
// Only what the game calls: a connection taking Mono's connection strings, its commands and
// their readers.
using System;
using System.Collections;
using System.Data;
using System.Data.Common;

namespace Mono.Data.Sqlite
{
    public class SqliteConnection : Microsoft.Data.Sqlite.SqliteConnection
    {
        public SqliteConnection() { }

        /// <summary>Takes Mono's forms "URI=file:PATH" and "Data Source=PATH".</summary>
        public SqliteConnection(string connectionString) : base(Translate(connectionString)) { }

        /// <summary>
        /// Mono's keys to Microsoft's: URI=file:PATH and Data Source=PATH give the file; other
        /// keys of Mono's (Version, ...) have no counterpart and are dropped. Like Mono, no
        /// pooling: Close closes the file.
        /// </summary>
        public static string Translate(string connectionString)
        {
            var builder = new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder { Pooling = false };
            foreach (string part in (connectionString ?? "").Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq < 0) continue;
                string key = part.Substring(0, eq).Trim().Replace(" ", "").ToLowerInvariant();
                string value = part.Substring(eq + 1).Trim();
                if (key == "uri")
                {
                    if (value.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) value = value.Substring(7);
                    else if (value.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) value = value.Substring(5);
                    builder.DataSource = value;
                }
                else if (key == "datasource")
                {
                    builder.DataSource = value;
                }
            }
            return builder.ConnectionString;
        }

        /// <summary>
        /// This hides the base method rather than overriding it, so a call through DbConnection or
        /// IDbConnection returns Microsoft's SqliteCommand and not this type, unlike Mono, where
        /// that call gives Mono's command.
        /// </summary>
        public new SqliteCommand CreateCommand()
        {
            return new SqliteCommand { Connection = this };
        }
    }

    public class SqliteCommand : Microsoft.Data.Sqlite.SqliteCommand
    {
        public SqliteCommand() { }

        public SqliteCommand(string commandText) : base(commandText) { }

        public SqliteCommand(string commandText, SqliteConnection connection) : base(commandText, connection) { }

        /// <summary>
        /// This also hides rather than overrides, so ExecuteReader called through DbCommand or
        /// IDbCommand returns Microsoft's reader, not this wrapper.
        /// </summary>
        public new SqliteDataReader ExecuteReader()
        {
            return new SqliteDataReader(base.ExecuteReader());
        }

        public new SqliteDataReader ExecuteReader(CommandBehavior behavior)
        {
            return new SqliteDataReader(base.ExecuteReader(behavior));
        }
    }

    /// <summary>Mono's reader type, passing every call on to Microsoft's reader.</summary>
    public class SqliteDataReader : DbDataReader
    {
        readonly Microsoft.Data.Sqlite.SqliteDataReader inner;

        internal SqliteDataReader(Microsoft.Data.Sqlite.SqliteDataReader inner) { this.inner = inner; }

        public override int Depth => inner.Depth;
        public override int FieldCount => inner.FieldCount;
        public override bool HasRows => inner.HasRows;
        public override bool IsClosed => inner.IsClosed;
        public override int RecordsAffected => inner.RecordsAffected;
        public override object this[int ordinal] => inner[ordinal];
        public override object this[string name] => inner[name];
        public override bool Read() => inner.Read();
        public override bool NextResult() => inner.NextResult();
        public override void Close() => inner.Close();
        public override bool GetBoolean(int ordinal) => inner.GetBoolean(ordinal);
        public override byte GetByte(int ordinal) => inner.GetByte(ordinal);
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        public override char GetChar(int ordinal) => inner.GetChar(ordinal);
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        public override string GetDataTypeName(int ordinal) => inner.GetDataTypeName(ordinal);
        public override DateTime GetDateTime(int ordinal) => inner.GetDateTime(ordinal);
        public override decimal GetDecimal(int ordinal) => inner.GetDecimal(ordinal);
        public override double GetDouble(int ordinal) => inner.GetDouble(ordinal);
        public override Type GetFieldType(int ordinal) => inner.GetFieldType(ordinal);
        public override float GetFloat(int ordinal) => inner.GetFloat(ordinal);
        public override Guid GetGuid(int ordinal) => inner.GetGuid(ordinal);
        public override short GetInt16(int ordinal) => inner.GetInt16(ordinal);
        public override int GetInt32(int ordinal) => inner.GetInt32(ordinal);
        public override long GetInt64(int ordinal) => inner.GetInt64(ordinal);
        public override string GetName(int ordinal) => inner.GetName(ordinal);
        public override int GetOrdinal(string name) => inner.GetOrdinal(name);
        public override string GetString(int ordinal) => inner.GetString(ordinal);
        /// <summary>
        /// Values come as Microsoft gives them: long, double, string or byte[] by the stored value.
        /// Mono's reader converts by the column's declared type instead.
        /// </summary>
        public override object GetValue(int ordinal) => inner.GetValue(ordinal);
        public override int GetValues(object[] values) => inner.GetValues(values);
        public override bool IsDBNull(int ordinal) => inner.IsDBNull(ordinal);
        public override DataTable GetSchemaTable() => inner.GetSchemaTable();
        public override IEnumerator GetEnumerator() => inner.GetEnumerator();

        protected override void Dispose(bool disposing)
        {
            if (disposing) inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
