using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using Microsoft.Data.Sqlite;
using Xunit;

// The class opens its databases and settings in the current folder, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace dravalio.schoolmaster.apply_changche_jindo_fill.tests
{
    /// <summary>
    /// A fresh folder, made the current folder for one test, holding the four databases made from
    /// the shipped schema and copies of the shipped usd.ini and smm.ini.
    /// </summary>
    sealed class Workspace : IDisposable
    {
        readonly string old_folder = Directory.GetCurrentDirectory();
        readonly string folder = Directory.CreateTempSubdirectory("changche-test").FullName;

        public Workspace()
        {
            string shipped = AppContext.BaseDirectory;
            foreach (string db in new[] { "year_table", "changche", "sj1", "sj2" })
            {
                exec(db + ".mdb", File.ReadAllText(Path.Combine(shipped, "schema", (db.StartsWith("sj") ? "sj" : db) + ".sql")));
            }
            File.Copy(Path.Combine(shipped, "usd.ini"), Path.Combine(folder, "usd.ini"));
            File.Copy(Path.Combine(shipped, "smm.ini"), Path.Combine(folder, "smm.ini"));
            Directory.SetCurrentDirectory(folder);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(old_folder);
            Directory.Delete(folder, true);
        }

        public void settings(string file, string text) { File.WriteAllText(Path.Combine(folder, file), text); }

        /// <summary>Periods 1, 2, ... with these subjects (ailsu '1', anow the period number), and st2.</summary>
        public void timetable(int st2, params string[] subjects)
        {
            for (int ano = 1; ano <= subjects.Length; ano++)
            {
                exec("year_table.mdb", "insert into year_table (ano, asubj, ailsu, anow) values ($1, $2, '1', $3)", ano, subjects[ano - 1], ano.ToString());
            }
            exec("year_table.mdb", "insert into time_table (u1, st2) values ('2', $1)", st2.ToString());
        }

        public void exec(string db, string sql, params object[] values)
        {
            using (SqliteConnection conn = open(db))
            {
                SqliteCommand cmd = new SqliteCommand(sql, conn);
                for (int i = 0; i < values.Length; i++) { cmd.Parameters.AddWithValue("$" + (i + 1), values[i] ?? DBNull.Value); }
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>The rows of a query, each as its fields joined by '|'.</summary>
        public List<string> rows(string db, string sql)
        {
            List<string> result = new List<string>();
            using (SqliteConnection conn = open(db))
            {
                SqliteDataReader r = new SqliteCommand(sql, conn).ExecuteReader();
                while (r.Read())
                {
                    string[] fields = new string[r.FieldCount];
                    for (int i = 0; i < fields.Length; i++) { fields[i] = r[i].ToString(); }
                    result.Add(string.Join("|", fields));
                }
            }
            return result;
        }

        /// <summary>An open connection to a database of the current folder, as the program hands one in.</summary>
        public static OleDbConnection open_jet(string mdb)
        {
            OleDbConnection conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + mdb);
            conn.Open();
            return conn;
        }

        SqliteConnection open(string db)
        {
            SqliteConnection conn = new SqliteConnection("Data Source=" + Path.Combine(folder, db) + ";Pooling=False");
            conn.Open();
            return conn;
        }
    }
}
