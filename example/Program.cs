// The library's example: it does the calling program's part and no more. In a fresh folder it
// makes the four databases from the shipped schema, copies the shipped settings, writes a small
// timetable and plan, rebuilds the year's 창 plan with autofill and prints what the library wrote.
using System;
using System.IO;
using Microsoft.Data.Sqlite;
using dravalio.schoolmaster.apply_changche_jindo_fill;

namespace example
{
    class Program
    {
        /// <summary>
        /// Set at the start of Main and read by sql and rows, which find every database through it.
        /// </summary>
        static string folder;

        static void Main(string[] args)
        {
            // With an argument, that folder is made if missing; otherwise a new temporary folder
            // whose name starts with changche is used. The File.Copy calls below do not overwrite,
            // so a folder that already holds usd.ini or smm.ini makes them throw.
            folder = args.Length > 0 ? Directory.CreateDirectory(args[0]).FullName : Directory.CreateTempSubdirectory("changche").FullName;
            string shipped = AppContext.BaseDirectory;
            foreach (string db in new[] { "year_table", "changche", "sj1", "sj2" })
            {
                // sj1 and sj2 are both made from sj.sql. sql creates each database file on its
                // first open, since its connection string sets no open mode.
                string schema = db.StartsWith("sj") ? "sj" : db;
                sql(db + ".mdb", File.ReadAllText(Path.Combine(shipped, "schema", schema + ".sql")));
            }
            File.Copy(Path.Combine(shipped, "usd.ini"), Path.Combine(folder, "usd.ini"));
            File.Copy(Path.Combine(shipped, "smm.ini"), Path.Combine(folder, "smm.ini"));

            // Periods 1-8 are semester 1 and 9-16 semester 2 (time_table's st2 is 9).
            string[] subjects = { "창", "국", "창", "안", "수", "창", "국", "창", "창", "수", "창", "국", "창", "창", "안", "수" };
            // Writes ano 1 to 16 with ailsu '1' and anow the period number as text, the same rows
            // Workspace.timetable writes in the tests.
            for (int ano = 1; ano <= subjects.Length; ano++)
            {
                sql("year_table.mdb", "insert into year_table (ano, asubj, ailsu, anow) values ($1, $2, '1', $3)", ano, subjects[ano - 1], ano.ToString());
            }
            sql("year_table.mdb", "insert into time_table (u1, st2) values ('2', $1)", "9");

            sql("sj1.mdb", "insert into 창 (sno, sgs, sdan, ssub) values (1, '자율활동', '입학식', '학교 둘러보기')");
            sql("sj1.mdb", "insert into 창 (sno, sgs, sdan, ssub) values (2, '동아리활동', '', '')");
            sql("sj2.mdb", "insert into 창 (sno, sgs, sdan, ssub) values (1, '진로활동', '', '')");
            string[,] sources = { { "자율활동", "학급 세우기", "학급 규칙 정하기" }, { "동아리활동", "놀이 동아리", "전래 놀이 하기" },
                                  { "봉사활동", "교실 가꾸기", "화분 돌보기" }, { "진로활동", "나의 꿈", "꿈 그리기" } };
            // The activity name is spliced in as the table name, since a parameter cannot name a
            // table. y_h '0' with y1 '1' is what the first ChangcheTests test gives its sources,
            // and that test expects their sdan in both semesters' plans.
            for (int i = 0; i < sources.GetLength(0); i++)
            {
                sql("changche.mdb", "insert into " + sources[i, 0] + " (sno, sdan, ssub, sjun, stjun, sgt, y_h, y_r, y_st, y1) values (1, $1, $2, '', '', '100', '0', '1', '0', '1')", sources[i, 1], sources[i, 2]);
            }

            // The library opens its databases and ini files in the current folder, so this has to
            // come before the call.
            Directory.SetCurrentDirectory(folder);
            new ChangcheJindoFiller().set_changche_jindo(true);

            Console.WriteLine("Folder: " + folder);
            Console.WriteLine("year_table: " + string.Join(" ", rows("year_table.mdb", "select ano || ':' || asubj from year_table order by ano")));
            foreach (string db in new[] { "sj1", "sj2" })
            {
                Console.WriteLine(db + ".mdb 창 (sno, sgs, sdan, ssub, scs/sct):");
                // scs || '/' || sct is NULL when either number is NULL, and rows prints that as an
                // empty field.
                foreach (string row in rows(db + ".mdb", "select sno, sgs, sdan, ssub, scs || '/' || sct from 창 order by sno"))
                {
                    Console.WriteLine("  " + row);
                }
            }
        }

        /// <summary>
        /// Each call opens its own unpooled connection, so the file is released once the statement
        /// has run. The values bind in order to $1, $2 and so on.
        /// </summary>
        static void sql(string db, string text, params object[] values)
        {
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + Path.Combine(folder, db) + ";Pooling=False"))
            {
                conn.Open();
                SqliteCommand cmd = new SqliteCommand(text, conn);
                for (int i = 0; i < values.Length; i++) { cmd.Parameters.AddWithValue("$" + (i + 1), values[i]); }
                cmd.ExecuteNonQuery();
            }
        }

        static string[] rows(string db, string text)
        {
            var result = new System.Collections.Generic.List<string>();
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + Path.Combine(folder, db) + ";Pooling=False"))
            {
                conn.Open();
                SqliteDataReader r = new SqliteCommand(text, conn).ExecuteReader();
                while (r.Read())
                {
                    string[] fields = new string[r.FieldCount];
                    for (int i = 0; i < fields.Length; i++) { fields[i] = r[i].ToString(); }
                    result.Add(string.Join(" | ", fields));
                }
            }
            return result.ToArray();
        }
    }
}
