/*
 * Checks ChangcheJindoFiller's 창 plan methods, each test in its own Workspace. The helpers write
 * source rows into changche.mdb's activity tables and plan rows into 창 of sj1.mdb or sj2.mdb. A
 * test then calls one filler method and compares the tables, read back as '|'-joined rows. Periods
 * before time_table's st2 go with sj1 and the rest with sj2.
 */
using System.Collections.Generic;
using System.Data.OleDb;
using Xunit;

namespace dravalio.schoolmaster.apply_changche_jindo_fill.tests
{
    /// <summary>The 창 plan: J1 to J3, and the placing, filling and numbering rules they rest on.</summary>
    public class ChangcheTests
    {
        /// <summary>
        /// Maps each code a filled period holds to the name used both as its changche.mdb table and
        /// as 창's sgs.
        /// </summary>
        static readonly Dictionary<string, string> full = new Dictionary<string, string>
        { { "자", "자율활동" }, { "동", "동아리활동" }, { "봉", "봉사활동" }, { "진", "진로활동" } };

        /// <summary>
        /// ssub and sjun are derived from sdan, so one assertion shows that all three came from the
        /// same source row.
        /// </summary>
        static void source(Workspace ws, string activity, int sno, string sdan, string y_h, string y1)
        {
            ws.exec("changche.mdb", "insert into " + activity + " (sno, sdan, ssub, sjun, stjun, sgt, y_h, y_r, y_st, y1) values ($1, $2, $3, $4, '', '100', $5, '1', '0', $6)", sno, sdan, sdan + " 하기", sdan + " 준비물", y_h, y1);
        }

        static void plan(Workspace ws, string sj, int sno, string sgs, string sdan, string ssub)
        {
            ws.exec(sj + ".mdb", "insert into 창 (sno, sgs, sdan, ssub) values ($1, $2, $3, $4)", sno, sgs, sdan, ssub);
        }

        [Fact]
        public void set_changche_jindo_gives_each_period_an_activity_and_its_filled_numbered_row()
        {
            using (Workspace ws = new Workspace())
            {
                // With st2 5, periods 1 to 4 are semester 1 and 5 to 8 are semester 2. The 창
                // periods are 1, 3, 5, 6 and 8, and period 4 is 안.
                ws.timetable(5, "창", "국", "창", "안", "창", "창", "수", "창");
                foreach (string activity in full.Values) { source(ws, activity, 1, activity + " 단원", "0", "1"); }

                new ChangcheJindoFiller().set_changche_jindo(true);

                Assert.All(ws.rows("year_table.mdb", "select asubj from year_table where ano in (1, 3, 5, 6, 8)"), code => Assert.Contains(code, full.Keys));
                foreach (string sj in new[] { "sj1", "sj2" })
                {
                    // Builds the expected plan from the codes the run chose. Each activity or 안
                    // period takes the next sno, 안 writes no row, and scs/sct is the code's count
                    // so far over its count in the semester. If periods 1 and 3 both became 자, sj1
                    // expects 1/2 and 2/2 at sno 1 and 2, with sno 3 left to 안.
                    List<string> periods = ws.rows("year_table.mdb", "select asubj from year_table where asubj in ('자', '동', '봉', '진', '안') and ano " + (sj == "sj1" ? "< 5" : ">= 5") + " order by ano");
                    List<string> expected = new List<string>();
                    for (int pos = 1; pos <= periods.Count; pos++)
                    {
                        string code = periods[pos - 1];
                        if (code == "안") { continue; }
                        int nth = periods.GetRange(0, pos).FindAll(p => p == code).Count;
                        expected.Add(pos + "|" + full[code] + "|" + full[code] + " 단원|" + nth + "/" + periods.FindAll(p => p == code).Count);
                    }
                    Assert.Equal(expected, ws.rows(sj + ".mdb", "select sno, sgs, sdan, scs || '/' || sct from 창 order by sno"));
                }
            }
        }

        [Fact]
        public void set_changche_jindo_hakgi_places_rows_leaves_an_an_period_as_a_gap_and_packs_surplus_rows_after_the_last_period()
        {
            using (Workspace ws = new Workspace())
            {
                ws.timetable(7, "동", "자", "안", "국", "자", "봉", "진");
                plan(ws, "sj1", 1, "자율활동", "U", "A1");
                plan(ws, "sj1", 2, "자율활동", "U", "A2");
                plan(ws, "sj1", 3, "자율활동", "U", "A3");
                plan(ws, "sj1", 4, "동아리활동", "V", "D1");
                plan(ws, "sj1", 5, "진로활동", "W", "J1");

                new ChangcheJindoFiller().set_changche_jindo_hakgi("1", "1", false, true);

                // sno counts only activity and 안 periods, so period 5 is row 4 and 안 leaves sno 3
                // unused. 봉 has no plan row and gets an empty one. A3 and J1, which no period
                // takes, follow at 6 and 7 with no numbers.
                Assert.Equal(new[] { "1|동아리활동|V|D1|1|1", "2|자율활동|U|A1|1|2", "4|자율활동|U|A2|2|2", "5|봉사활동|||1|1", "6|자율활동|U|A3||", "7|진로활동|W|J1||" },
                    ws.rows("sj1.mdb", "select sno, sgs, sdan, ssub, scs, sct from 창 order by sno"));
                // Period 7's 진 is in semester 2, which this call does not touch.
                Assert.Empty(ws.rows("sj2.mdb", "select sno from 창"));
            }
        }

        [Fact]
        public void fill_keeps_content_repeats_the_first_source_row_and_falls_back_to_reading_defaults()
        {
            using (Workspace ws = new Workspace())
            {
                // Only source 1, with y_h '1' and y1 '1', matches grade 1 in semester 1.
                ws.timetable(9, "자", "자", "자", "동");
                plan(ws, "sj1", 1, "자율활동", "kept", "kept");
                source(ws, "자율활동", 1, "S1", "1", "1");
                source(ws, "자율활동", 2, "other grade", "0", "0");
                source(ws, "자율활동", 3, "semester 2", "2", "1");

                new ChangcheJindoFiller().set_changche_jindo_hakgi("1", "1", true, false);

                // Row 1 keeps its text, and rows 2 and 3 both take S1 with its ssub and sjun. 동
                // has no source row and gets 독서활동, 바른자세로 책읽기 and 책.
                Assert.Equal(new[] { "1|자율활동|kept|kept||", "2|자율활동|S1|S1 하기|S1 준비물|", "3|자율활동|S1|S1 하기|S1 준비물|", "4|동아리활동|독서활동|바른자세로 책읽기|책|" },
                    ws.rows("sj1.mdb", "select sno, sgs, sdan, ssub, sjun, stjun from 창 order by sno"));
            }
        }

        [Fact]
        public void semester_2_fills_empty_rows_only_when_asked()
        {
            using (Workspace ws = new Workspace())
            {
                ws.timetable(2, "국", "자");
                source(ws, "자율활동", 1, "S1", "1", "1");
                source(ws, "자율활동", 2, "S2", "2", "1");
                ChangcheJindoFiller filler = new ChangcheJindoFiller();

                // Without filling, the semester-2 period gets an empty 자율활동 row. With filling
                // there is still one row, now taken from the y_h '2' source S2.
                filler.set_changche_jindo_hakgi("1", "2", false, false);
                Assert.Equal(new[] { "1|자율활동||" }, ws.rows("sj2.mdb", "select sno, sgs, sdan, ssub from 창"));

                filler.set_changche_jindo_hakgi("1", "2", true, false);
                Assert.Equal(new[] { "1|자율활동|S2|S2 하기" }, ws.rows("sj2.mdb", "select sno, sgs, sdan, ssub from 창"));
            }
        }

        [Fact]
        public void a_grade_outside_1_to_6_fills_from_the_source_rows_of_every_grade()
        {
            using (Workspace ws = new Workspace())
            {
                ws.timetable(9, "자");
                source(ws, "자율활동", 1, "S1", "0", "0");

                // Grade 0 takes the source whose y1 is '0', which the grade 1 fill test passes
                // over.
                new ChangcheJindoFiller().set_changche_jindo_hakgi("0", "1", true, false);

                Assert.Equal(new[] { "1|S1" }, ws.rows("sj1.mdb", "select sno, sdan from 창"));
            }
        }

        [Fact]
        public void usd_ini_ayear_0_changes_nothing()
        {
            using (Workspace ws = new Workspace())
            {
                // getIni trims the value, so ayear = 0 reads as 0. The whole file replaces the
                // shipped copy.
                ws.settings("usd.ini", "[login]\nayear = 0\n");
                ws.timetable(2, "창", "창");
                source(ws, "자율활동", 1, "S1", "0", "1");

                new ChangcheJindoFiller().set_changche_jindo(true);

                Assert.Equal(new[] { "창", "창" }, ws.rows("year_table.mdb", "select asubj from year_table order by ano"));
                Assert.Equal(new[] { "100" }, ws.rows("changche.mdb", "select sgt from 자율활동"));
                Assert.Empty(ws.rows("sj1.mdb", "select sno from 창"));
                Assert.Empty(ws.rows("sj2.mdb", "select sno from 창"));
            }
        }

        [Fact]
        public void set_changche_chasi_numbers_by_unit_and_activity_in_the_chosen_semester()
        {
            using (Workspace ws = new Workspace())
            {
                // Only sj2 is numbered, by activity and unit together. Rows 1 and 3 share both and
                // are 1/2 and 2/2. Row 2 differs in activity and row 4 in unit, so each is 1/1.
                plan(ws, "sj2", 1, "자율활동", "U", "");
                plan(ws, "sj2", 2, "동아리활동", "U", "");
                plan(ws, "sj2", 3, "자율활동", "U", "");
                plan(ws, "sj2", 4, "자율활동", "학기말 총정리", "");
                plan(ws, "sj1", 1, "자율활동", "U", "");

                new ChangcheJindoFiller().set_changche_chasi("2");

                Assert.Equal(new[] { "1|1|2", "2|1|1", "3|2|2", "4|1|1" }, ws.rows("sj2.mdb", "select sno, scs, sct from 창 order by sno"));
                Assert.Equal(new[] { "1||" }, ws.rows("sj1.mdb", "select sno, scs, sct from 창"));
            }
        }

        [Fact]
        public void set_changche_chasi_old_numbers_only_the_rows_up_to_the_period_count()
        {
            using (Workspace ws = new Workspace())
            {
                // With st2 3, semester 1 is periods 1 and 2, so only two rows are numbered, as 1/2
                // and 2/2.
                ws.timetable(3, "자", "안", "동");
                plan(ws, "sj1", 1, "자율활동", "U", "");
                plan(ws, "sj1", 2, "자율활동", "U", "");
                plan(ws, "sj1", 3, "자율활동", "U", "");
                OleDbConnection Conny = Workspace.open_jet("year_table.mdb");
                OleDbConnection ConnSj = Workspace.open_jet("sj1.mdb");

                new ChangcheJindoFiller().set_changche_chasi_old("1", Conny, ConnSj);
                Conny.Close();
                ConnSj.Close();

                Assert.Equal(new[] { "1|1|2", "2|2|2", "3||" }, ws.rows("sj1.mdb", "select sno, scs, sct from 창 order by sno"));
            }
        }
    }
}
