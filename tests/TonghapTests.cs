/*
 * Checks ChangcheJindoFiller's methods for the integrated subjects, each test in its own
 * Workspace. 통 rows in sj1.mdb or sj2.mdb carry a subject in ayoung and a unit in sdan. The
 * methods write those subjects into year_table's periods, reorder or extend 통 to match them,
 * rebuild the 바, 슬 and 즐 tables from 통 and number their lessons as scs of sct. Several tests
 * rewrite tongbun under smm.ini's [subjindo], which changes how periods and 통 are matched.
 */
using System.Collections.Generic;
using System.Data.OleDb;
using Xunit;

namespace dravalio.schoolmaster.apply_changche_jindo_fill.tests
{
    /// <summary>The integrated subjects 바, 슬 and 즐 planned in 통: J4 to J11, and the rules they rest on.</summary>
    public class TonghapTests
    {
        /// <summary>
        /// A null sgno or sp_i is stored as NULL, since Workspace.exec binds a null as DBNull.
        /// </summary>
        static void tong(Workspace ws, string sj, int sno, string ayoung, string sdan, string sgno = null, object sp_i = null)
        {
            ws.exec(sj + ".mdb", "insert into 통 (sno, ayoung, sdan, ssub, sgno, sp_i) values ($1, $2, $3, $4, $5, $6)", sno, ayoung, sdan, sdan + " 하기", sgno, sp_i);
        }

        static void subject(Workspace ws, string sj, string table, int sno, string sdan, string sgno = null)
        {
            ws.exec(sj + ".mdb", "insert into " + table + " (sno, sdan, sgno) values ($1, $2, $3)", sno, sdan, sgno);
        }

        static List<string> year(Workspace ws) { return ws.rows("year_table.mdb", "select asubj from year_table order by ano"); }

        [Fact]
        public void set_tonghapsubj_yeartime_jindo_places_the_tong_subjects_and_rebuilds_the_subject_tables()
        {
            using (Workspace ws = new Workspace())
            {
                // Semester 1 is periods 1 to 5. Its 통 and subject periods 1, 3, 4 and 5 take the 통
                // rows' 슬, 즐 and 바 in order. The spare period takes 즐, with a new row 4, 학기말 총정리,
                // numbered 1/1. Period 6 stays 통.
                ws.timetable(6, "통", "국", "바", "통", "즐", "통");
                tong(ws, "sj1", 1, "슬", "A", null, 3);
                tong(ws, "sj1", 2, "즐", "A");
                tong(ws, "sj1", 3, "바", "B");
                subject(ws, "sj1", "바", 9, "old");

                new ChangcheJindoFiller().set_tonghapsubj_yeartime_jindo(1);

                Assert.Equal(new[] { "슬", "국", "즐", "바", "즐", "통" }, year(ws));
                Assert.Equal(new[] { "4|즐|학기말 총정리|1|1" }, ws.rows("sj1.mdb", "select sno, ayoung, sdan, scs, sct from 통 where sno = 4"));
                // Numbers run by unit across 통, whatever the subject, so the unit A rows, 슬 then
                // 즐, are 1/2 and 2/2. sp_i goes with its row, and 바's old row is gone.
                Assert.Equal(new[] { "1|A|1|2|3" }, ws.rows("sj1.mdb", "select sno, sdan, scs, sct, sp_i from 슬"));
                Assert.Equal(new[] { "1|A|2|2|", "2|학기말 총정리|1|1|" }, ws.rows("sj1.mdb", "select sno, sdan, scs, sct, sp_i from 즐 order by sno"));
                Assert.Equal(new[] { "1|B|1|1|" }, ws.rows("sj1.mdb", "select sno, sdan, scs, sct, sp_i from 바"));
            }
        }

        [Fact]
        public void tongbun_1_makes_the_year_table_follow_tong_and_reorders_tong_while_another_value_fills_the_periods_in_order()
        {
            // tongbun 1 keeps the periods that name a subject, 바 at 2 and 슬 at 5. It reorders 통 to
            // the period order 즐, 바, 바, 슬, adds a 학기말 총정리 row for 슬 and puts the unused B3 last.
            // tongbun 2 leaves 통 as it is and gives its subjects to periods 1, 2, 4 and 5 in
            // order, so 슬 at 5 becomes 바.
            string[][] expected_year = { new[] { "즐", "바", "국", "바", "슬", "국" }, new[] { "즐", "바", "국", "바", "바", "국" } };
            string[][] expected_tong = { new[] { "1|즐|Z1", "2|바|B1", "3|바|B2", "4|슬|학기말 총정리", "5|바|B3" }, new[] { "1|즐|Z1", "2|바|B1", "3|바|B2", "4|바|B3" } };
            string[] tongbun = { "1", "2" };
            for (int i = 0; i < tongbun.Length; i++)
            {
                using (Workspace ws = new Workspace())
                {
                    ws.settings("smm.ini", "[subjindo]\ntongbun=" + tongbun[i] + "\n");
                    ws.timetable(6, "통", "바", "국", "통", "슬", "국");
                    tong(ws, "sj1", 1, "즐", "Z1");
                    tong(ws, "sj1", 2, "바", "B1");
                    tong(ws, "sj1", 3, "바", "B2");
                    tong(ws, "sj1", 4, "바", "B3");

                    new ChangcheJindoFiller().set_tonghapsubj_yeartime(1);

                    Assert.Equal(expected_year[i], year(ws));
                    Assert.Equal(expected_tong[i], ws.rows("sj1.mdb", "select sno, ayoung, sdan from 통 order by sno"));
                }
            }
        }

        [Theory]
        [InlineData(0, "바|슬|즐|바")]
        [InlineData(1, "바|슬|통|통")]
        [InlineData(2, "통|통|즐|바")]
        [InlineData(3, "통|통|통|통")]
        public void hakgi_0_places_both_semesters_1_and_2_one_each_and_another_value_none(int hakgi, string expected)
        {
            using (Workspace ws = new Workspace())
            {
                // Periods 1 and 2 are semester 1 and are filled from sj1. Periods 3 and 4 are
                // semester 2 and are filled from sj2.
                ws.timetable(3, "통", "통", "통", "통");
                tong(ws, "sj1", 1, "바", "A");
                tong(ws, "sj1", 2, "슬", "A");
                tong(ws, "sj2", 1, "즐", "A");
                tong(ws, "sj2", 2, "바", "A");

                new ChangcheJindoFiller().set_tonghapsubj_yeartime(hakgi);

                Assert.Equal(expected, string.Join("|", year(ws)));
            }
        }

        [Fact]
        public void set_tonghapsubj_yeartime_sisu_counts_the_periods_before_and_after_the_given_one()
        {
            using (Workspace ws = new Workspace())
            {
                // Period 6 is set to ailsu '4'. counts[0] covers the periods before period 3 and
                // counts[1] those after, each indexed 바, 슬, 즐. Before period 3 come 바 at 1 and 슬
                // at 2.
                ws.timetable(4, "바", "슬", "즐", "바", "국", "즐");
                ws.exec("year_table.mdb", "update year_table set ailsu = '4' where ano = 6");

                int[][] counts = new ChangcheJindoFiller().set_tonghapsubj_yeartime_sisu(3);

                Assert.Equal(new[] { 1, 1, 0 }, counts[0]);
                Assert.Equal(new[] { 1, 0, 2 }, counts[1]);
            }
        }

        [Fact]
        public void set_tonghapsubj_yeartime_sunsu_gives_unlisted_periods_the_subjects_of_tong_rows_without_sp_i()
        {
            using (Workspace ws = new Workspace())
            {
                ws.timetable(4, "바", "통", "슬", "즐", "통");
                ws.exec("sj1.mdb", "insert into tongnae (sgno, subj) values ('1', '바')");
                tong(ws, "sj1", 1, "즐", "A");
                tong(ws, "sj1", 2, "바", "A", null, 2);
                tong(ws, "sj1", 3, "슬", "A");
                tong(ws, "sj2", 1, "바", "A");
                ChangcheJindoFiller filler = new ChangcheJindoFiller();

                ws.settings("smm.ini", "[subjindo]\ntongbun=1\n");
                filler.set_tonghapsubj_yeartime_sunsu();
                Assert.Equal(new[] { "바", "통", "슬", "즐", "통" }, year(ws));

                ws.settings("smm.ini", "[subjindo]\ntongbun=0\n");
                filler.set_tonghapsubj_yeartime_sunsu();
                // With tongbun 1 above, nothing changed. With tongbun 0, semester 1's period 1
                // keeps 바, while periods 2 and 3 take 즐 and 슬, the sj1 rows without sp_i in order.
                // In semester 2, period 4 takes sj2's 바, and period 5 has no row left and stays 통.
                Assert.Equal(new[] { "바", "즐", "슬", "바", "통" }, year(ws));
            }
        }

        [Fact]
        public void make_hasuljum_jindo_yeartable_copies_tong_into_the_subject_tables_and_sets_periods_by_sgno()
        {
            using (Workspace ws = new Workspace())
            {
                // Each 통 row's sgno names the period it is written to, so sgno 1, 2 and 3 give 바,
                // 즐 and 슬.
                ws.timetable(9, "통", "통", "통");
                tong(ws, "sj1", 1, "슬", "A", "3", 2);
                tong(ws, "sj1", 2, "바", "A", "1");
                tong(ws, "sj1", 3, "즐", "학기말 총정리", "2");
                subject(ws, "sj1", "바", 9, "old");
                OleDbConnection ConnSj = Workspace.open_jet("sj1.mdb");
                OleDbConnection Conny = Workspace.open_jet("year_table.mdb");

                new ChangcheJindoFiller().make_hasuljum_jindo_yeartable(ConnSj, Conny);
                ConnSj.Close();
                Conny.Close();

                // The unit A rows, 슬 then 바 in 통 order, are 1/2 and 2/2. sgno and sp_i are copied,
                // and the old 바 row is gone.
                Assert.Equal(new[] { "1|A|1|2|2|3" }, ws.rows("sj1.mdb", "select sno, sdan, scs, sct, sp_i, sgno from 슬"));
                Assert.Equal(new[] { "1|A|2|2||1" }, ws.rows("sj1.mdb", "select sno, sdan, scs, sct, sp_i, sgno from 바"));
                Assert.Equal(new[] { "1|학기말 총정리|1|1||2" }, ws.rows("sj1.mdb", "select sno, sdan, scs, sct, sp_i, sgno from 즐"));
                Assert.Equal(new[] { "바", "즐", "슬" }, year(ws));
            }
        }

        [Fact]
        public void set_tonghap_change_subj_moves_the_first_filler_row_with_an_sgno_and_otherwise_does_nothing()
        {
            using (Workspace ws = new Workspace())
            {
                // Rows 2 to 4 are filler units. Row 2's sgno is empty, so row 3 is the first
                // filler row that has one.
                tong(ws, "sj1", 1, "바", "U", "1");
                tong(ws, "sj1", 2, "바", "학기말 총정리", "");
                tong(ws, "sj1", 3, "바", "담임 재량", "5");
                tong(ws, "sj1", 4, "바", "학기말 총정리", "6");
                string ayoung = "select ayoung from 통 order by sno";
                ChangcheJindoFiller filler = new ChangcheJindoFiller();

                filler.set_tonghap_change_subj("바", "", "1");
                filler.set_tonghap_change_subj("국어", "슬", "1");
                ws.settings("smm.ini", "[subjindo]\ntongbun=1\n");
                filler.set_tonghap_change_subj("바", "슬", "1");
                Assert.Equal(new[] { "바", "바", "바", "바" }, ws.rows("sj1.mdb", ayoung));

                ws.settings("smm.ini", "[subjindo]\ntongbun=0\n");
                // The earlier calls, with an empty target, a first subject of 국어 or tongbun 1,
                // changed nothing. The full-name call under tongbun 0 moves row 3 to 슬 and leaves
                // row 4 as it was.
                filler.set_tonghap_change_subj("바른생활", "슬기로운생활", "1");
                Assert.Equal(new[] { "바", "바", "슬", "바" }, ws.rows("sj1.mdb", ayoung));
            }
        }

        [Fact]
        public void arrange_tong_sj_from_yeartable_orders_tong_by_the_semester_periods()
        {
            using (Workspace ws = new Workspace())
            {
                // Semester 2 is periods 2 to 5, which hold 즐, 바, 국 and 슬. Period 1 plays no part.
                ws.timetable(2, "바", "즐", "바", "국", "슬");
                tong(ws, "sj2", 1, "바", "B1");
                tong(ws, "sj2", 2, "바", "B2");
                tong(ws, "sj2", 3, "즐", "Z1");

                new ChangcheJindoFiller().arrange_tong_sj_from_yeartable(2);

                // 통 follows those periods: Z1, B1, a new 학기말 총정리 row for 슬, then the unused B2.
                // year_table stays as it was.
                Assert.Equal(new[] { "1|즐|Z1", "2|바|B1", "3|슬|학기말 총정리", "4|바|B2" }, ws.rows("sj2.mdb", "select sno, ayoung, sdan from 통 order by sno"));
                Assert.Equal(new[] { "바", "즐", "바", "국", "슬" }, year(ws));
            }
        }

        [Fact]
        public void set_chasi_subj2_numbers_each_unit_and_makes_a_term_summary_lesson_1_of_1()
        {
            using (Workspace ws = new Workspace())
            {
                foreach (string sj in new[] { "sj1", "sj2" })
                {
                    subject(ws, sj, "바", 1, "U");
                    subject(ws, sj, "바", 2, "V");
                    subject(ws, sj, "바", 3, "U");
                    subject(ws, sj, "바", 4, "학기말 총정리");
                    subject(ws, sj, "바", 5, "담임 재량");
                    subject(ws, sj, "바", 6, "담임 재량");
                }

                new ChangcheJindoFiller().set_chasi_subj2(new List<string> { "바" }, 1);

                // Each unit of sj1's 바 is numbered on its own. U at rows 1 and 3 is 1/2 and 2/2, V
                // and 학기말 총정리 are each 1/1, and the two 담임 재량 rows share one count. sj2 is left
                // unnumbered.
                Assert.Equal(new[] { "1|1|2", "2|1|1", "3|2|2", "4|1|1", "5|1|2", "6|2|2" }, ws.rows("sj1.mdb", "select sno, scs, sct from 바 order by sno"));
                Assert.Empty(ws.rows("sj2.mdb", "select sno from 바 where scs is not null"));
            }
        }

        [Fact]
        public void set_chasi_subj_makes_empty_and_filler_rows_lesson_1_of_1()
        {
            using (Workspace ws = new Workspace())
            {
                subject(ws, "sj1", "슬", 1, "U");
                subject(ws, "sj1", "슬", 2, "");
                subject(ws, "sj1", "슬", 3, "담임 재량");
                subject(ws, "sj1", "슬", 4, "U");
                subject(ws, "sj1", "슬", 5, "담임 재량");
                subject(ws, "sj1", "슬", 6, "학기말 총정리");
                OleDbConnection ConnSj = Workspace.open_jet("sj1.mdb");

                new ChangcheJindoFiller().set_chasi_subj("슬", ConnSj);
                ConnSj.Close();

                // Unlike set_chasi_subj2, the empty unit and each 담임 재량 row are each 1/1 on their
                // own, while U at rows 1 and 4 is 1/2 and 2/2.
                Assert.Equal(new[] { "1|1|2", "2|1|1", "3|1|1", "4|2|2", "5|1|1", "6|1|1" }, ws.rows("sj1.mdb", "select sno, scs, sct from 슬 order by sno"));
            }
        }

        [Fact]
        public void set_chasi_subj2_update_tong_chasi_copies_the_tong_numbering_by_sgno()
        {
            using (Workspace ws = new Workspace())
            {
                tong(ws, "sj2", 1, "바", "U", "g1");
                tong(ws, "sj2", 2, "슬", "U", "g2");
                tong(ws, "sj2", 3, "바", "V", "g3");
                subject(ws, "sj2", "바", 1, "U", "g1");
                subject(ws, "sj2", "바", 2, "V", "g3");
                subject(ws, "sj2", "슬", 1, "U", "g2");

                // Numbers come from sj2's 통, by unit across subjects: U is g1 then g2, and V is
                // g3. They are copied by sgno, so 슬's g2 gets 2/2 even though the list names only
                // 바.
                new ChangcheJindoFiller().set_chasi_subj2_update_tong_chasi(new List<string> { "바" }, 2);

                Assert.Equal(new[] { "g1|1|2", "g3|1|1" }, ws.rows("sj2.mdb", "select sgno, scs, sct from 바 order by sno"));
                Assert.Equal(new[] { "g2|2|2" }, ws.rows("sj2.mdb", "select sgno, scs, sct from 슬"));
            }
        }
    }
}
