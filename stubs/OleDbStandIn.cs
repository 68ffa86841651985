// Stand-in for System.Data.OleDb with the Microsoft Jet 4.0 provider, which runs only on Windows.
// It holds the three types and the members that ChangcheJindoFiller calls, and hands the SQL on to
// SQLite through Microsoft.Data.Sqlite: the file named by "Data Source" is a SQLite database here.
// Where SQLite answers otherwise than Jet, it answers as Jet: integers come back as Int32 (Jet's
// Long Integer, so count(...) casts to int), and a reader holds its rows once the query has run, so
// the rows it reads can be updated while it is open.
using System.Collections.Generic;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        internal readonly SqliteConnection sqlite;

        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder jet = new DbConnectionStringBuilder();
            jet.ConnectionString = connectionString;
            // Like Jet, a database file that does not exist is an error on Open, not a new file.
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
            builder.DataSource = (string)jet["Data Source"];
            builder.Mode = SqliteOpenMode.ReadWrite;
            builder.Pooling = false;
            sqlite = new SqliteConnection(builder.ToString());
        }

        public void Open() { sqlite.Open(); }

        public void Close() { sqlite.Close(); }
    }

    public class OleDbCommand
    {
        readonly SqliteCommand sqlite;

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            sqlite = new SqliteCommand(commandText, connection.sqlite);
        }

        public int ExecuteNonQuery() { return sqlite.ExecuteNonQuery(); }

        public object ExecuteScalar() { return OleDbDataReader.jet_value(sqlite.ExecuteScalar()); }

        public OleDbDataReader ExecuteReader()
        {
            using (SqliteDataReader reader = sqlite.ExecuteReader())
            {
                return new OleDbDataReader(reader);
            }
        }
    }

    public class OleDbDataReader
    {
        readonly List<object[]> rows = new List<object[]>();
        int current = -1;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            while (reader.Read())
            {
                object[] row = new object[reader.FieldCount];
                for (int i = 0; i < row.Length; i++) { row[i] = jet_value(reader.GetValue(i)); }
                rows.Add(row);
            }
        }

        internal static object jet_value(object value)
        {
            if (value is long) { return checked((int)(long)value); }
            return value;
        }

        public bool HasRows { get { return rows.Count > 0; } }

        public bool Read()
        {
            if (current < rows.Count) { current++; }
            return current < rows.Count;
        }

        public object this[int ordinal]
        {
            get
            {
                if (current < 0 || current >= rows.Count) { throw new InvalidOperationException("No data exists for the row/column."); }
                return rows[current][ordinal];
            }
        }

        public int GetInt32(int ordinal) { return (int)this[ordinal]; }

        public void Close() { }
    }
}
