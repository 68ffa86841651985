/*
 * Rebuilds the per-term lesson-progress tables in sj1.mdb and sj2.mdb from the yearly slot table
 * in year_table.mdb. It handles the 창 table, and the 통 table together with its 바, 슬 and 즐 tables.
 * For 창, each term's slots become positions per activity code: existing rows are parked above 999
 * and moved onto those positions, missing positions get blank rows, leftover rows are packed after
 * the last slot, and blank rows can be filled from the source tables in changche.mdb. For 통, the
 * tongbun key in smm.ini decides whether 통 follows year_table or year_table follows 통, and rows
 * can be copied out to the per-subject tables. Each row then gets scs, its index within a group
 * sharing the same sdan, and sct, the group size. The term boundary is st2 of the u1 = '2'
 * time_table row: ano below it is term 1, the rest term 2.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data;
using inicls;

namespace dravalio.schoolmaster.apply_changche_jindo_fill
{
    public class ChangcheJindoFiller
    {
        /// <summary>
        /// Database with time_table, which gives the term boundary, and year_table, which has one
        /// row per timetable slot; the code here uses its ano, asubj, ailsu and anow columns.
        /// </summary>
        string ConStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=year_table.mdb";
        /// <summary>
        /// Source database with one table per activity name in ss_j. Its rows carry sdan, ssub,
        /// sjun and stjun, a shuffle key sgt, and the filter columns y_r, y_h, y_st and y1 to y6.
        /// </summary>
        string ConStr2 = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=changche.mdb";

        /// <summary>
        /// Term-1 database. The methods below read or rewrite its 창, 통, 바, 슬, 즐 and tongnae tables.
        /// </summary>
        string ConStr_sj1 = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=sj1.mdb";
        /// <summary>
        /// Term-2 database with the same tables as sj1.mdb. Methods choose it when hakgi is 2 or
        /// "2".
        /// </summary>
        string ConStr_sj2 = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=sj2.mdb";

        /// <summary>
        /// Runs the two-term rebuild with filling off, so new or blank 창 rows keep empty sdan and
        /// ssub. Positions and numbering are still rewritten.
        /// </summary>
        public void set_changche_jindo()
        {
            set_changche_jindo(false);
        }

        /// <summary>
        /// Rebuilds 창 in sj1.mdb and then in sj2.mdb in a single call. autofilldo decides whether
        /// rows with no content get text copied from changche.mdb. The call always rewrites '창'
        /// slots in year_table and the sgt values in changche.mdb before either term is touched, so
        /// both terms share one shuffle.
        /// </summary>
        public void set_changche_jindo(bool autofilldo)
        {
            // The grade comes from the login section of usd.ini. "0" returns before any database
            // is opened. Any other value is passed on to year_sql, and a value outside "1" to "6"
            // adds no grade filter there.
            string ayear = IniControl.getIni(".\\usd.ini", "login", "ayear");
            if( ayear == "0" ) { return; }
            string strgs = "0";
            if(autofilldo == true){ strgs = "1"; }
            // alist is reused for several jobs. It first holds the ano values of '창' slots, then
            // the sno lists of empty rows during filling, and then the group members during
            // numbering.
            List<string> alist = new List<string>(300);
            // ss_jo, ss_j, ss3 and jjlist all use the same order, so index k names one activity in
            // every array. Index 0 is '자' with 자율활동 and l_j, index 3 is '진' with 진로활동 and l_s.
            string[] ss_jo = { "자", "동", "봉", "진" };
            string[] ss_j = { "자율활동", "동아리활동", "봉사활동", "진로활동" };

            // One Random object serves both the code draw for '창' slots and the sgt shuffle, so a
            // single run gets one sequence.
            Random random = new Random();

            OleDbConnection Conn = new OleDbConnection(ConStr);
            Conn.Open();

            // st2 of the u1 = '2' row is the first ano of term 2. The result of Read() is not
            // checked, so a missing row makes r[0] throw before any change is made.
            OleDbCommand cmd = new OleDbCommand("Select st2 From time_table Where u1 = '2' ", Conn);
            OleDbDataReader r;
            r = cmd.ExecuteReader();
            r.Read();
            string sisu_st2 = r[0].ToString();
            r.Close();

            // Collects the ano of every slot still marked '창'. Each one is rewritten after the
            // reader closes, so every slot ends up with one of the four activity codes before
            // positions are counted.
            cmd = new OleDbCommand("Select ano From year_table Where asubj = '창'", Conn);
            r = cmd.ExecuteReader();
            while (r.Read())
            {
                alist.Add(r[0].ToString());
            }
            r.Close();

            if (alist.Count != 0)
            {
                foreach (string s1 in alist)
                {
                    // Random.Next(0, 4) returns 0 to 3, which picks an entry of ss_jo. Each slot
                    // is drawn on its own, with no balancing between the codes, and ano is put
                    // into the SQL unquoted as a number.
                    cmd = new OleDbCommand("update year_table set asubj = '" + ss_jo[random.Next(0, 4)] + "' where ano = " + s1, Conn);
                    cmd.ExecuteNonQuery();
                }
            }


            OleDbConnection Conn1 = new OleDbConnection(ConStr2);
            Conn1.Open();

            // Gives every y_r = '1' row of each source table a new sgt from 100 to 200; Next
            // excludes its upper bound of 201. The fill step orders by sgt, so each run changes
            // which source row lands on which 창 row. Equal draws tie, and their order is then
            // whatever the provider returns.
            foreach (string s1 in ss_j)
            {
                cmd = new OleDbCommand("Select sno From " + s1 + " where y_r = '1'", Conn1);
                r = cmd.ExecuteReader();
                while (r.Read())
                {
                    OleDbCommand cmd1 = new OleDbCommand("update " + s1 + " set sgt = '" + random.Next(100, 201).ToString() + "' where sno = " + r[0].ToString(), Conn1);
                    cmd1.ExecuteNonQuery();
                }
                r.Close();
            }




            // f_cnt keeps the term-1 slot count and f_cnt_h2 the term-2 count. The numbering loops
            // at the end use them as the highest sno to number.
            int f_cnt = 0;
            int f_cnt_h2 = 0;
            List<int> l_j = new List<int>(100);
            List<int> l_d = new List<int>(50);
            List<int> l_b = new List<int>(50);
            List<int> l_s = new List<int>(50);
            // jjlist holds references to the four lists themselves, so clearing and refilling l_j
            // and the others later also refills jjlist for term 2.
            List<int>[] jjlist = { l_j, l_d, l_b, l_s };
            string[] ss3 = { "자율활동", "동아리활동", "봉사활동", "진로활동" };


            OleDbConnection Conn2 = new OleDbConnection(ConStr_sj1);
            Conn2.Open();

            // Term-1 slots are rows with ano below st2, ailsu '1' or '5', and one of the five
            // codes. Every matching row, including '안', advances ff, so a position is a 1-based
            // index into this result. '안' positions join no list and receive no 창 row here.
            // Example: codes 자, 안, 동 give l_j = [1] and l_d = [3]. The query has no ORDER BY, so
            // positions follow the order in which the reader returns rows.
            cmd = new OleDbCommand("Select asubj From year_table Where (asubj in('자', '동', '봉', '진', '안'))  and (ano < " + sisu_st2 + ") and (ailsu in('1', '5'))", Conn);
            r = cmd.ExecuteReader();
            int ff = 1;
            string ss = "";
            while (r.Read())
            {
                ss = r[0].ToString();
                if (ss == "자"){ l_j.Add(ff); }
                else if (ss == "동"){ l_d.Add(ff); }
                else if (ss == "봉"){ l_b.Add(ff); }
                else if (ss == "진"){ l_s.Add(ff); }
                ff++;
            }
            r.Close();

            // f_cnt2 starts as the slot count. It later becomes the next free sno for rows left
            // over after the moves.
            int f_cnt2 = f_cnt = ff - 1;
            // count(sno) ignores rows whose sno is null. The cast to int expects the provider to
            // return a 32-bit integer for the count.
            int f_cnt3 = (int)new OleDbCommand("Select count(sno) From 창", Conn2).ExecuteScalar();

            // At least as many sno values as slots are parked, so that even positions held by rows
            // with higher sno are cleared.
            if (f_cnt3 < f_cnt2) { f_cnt3 = f_cnt2; }

            // Parks rows by moving sno k to 999 + k for k from 1 to f_cnt3, which clears 1 to 999
            // for the new positions. Example: 25 rows with sno 1 to 25 and 30 slots become 1000 to
            // 1024, and the updates for 26 to 30 match nothing. A row whose sno is above f_cnt3 is
            // not moved. A row that is already above 999 is treated as parked.
            int aa1 = 1;
            int bb1 = 1000;
            while (aa1 <= f_cnt3)
            {
                new OleDbCommand("update 창 set sno = " + bb1.ToString() + " where sno = " + aa1.ToString(), Conn2).ExecuteNonQuery();
                aa1++;
                bb1++;
            }


            // ff now indexes ss3 and jjlist together instead of counting slots.
            ff = 0;
            int endno = 0;
            foreach (string ss1 in ss3)
            {
                int jj1 = 0;
                // Parked rows of one activity, in their old order, take that activity's positions
                // in turn. The break leaves any extra rows parked, and the final packing step
                // gives them a number.
                cmd = new OleDbCommand("Select sno From 창 Where sgs = '" + ss1 + "' and sno > 999 order by sno", Conn2);
                r = cmd.ExecuteReader();
                endno = jjlist[ff].Count;
                while (r.Read())
                {
                    if (endno <= jj1) { break; }
                    new OleDbCommand("update 창 set sno = " + jjlist[ff][jj1].ToString() + " where sno = " + r[0].ToString(), Conn2).ExecuteNonQuery();
                    jj1++;
                }
                r.Close();

                // If an activity has fewer rows than positions, each remaining position gets a new
                // row with empty sdan and ssub. jj1 carries on from where the move loop stopped,
                // so each position is used once. Example: 4 positions and 1 row give the row the
                // first position and insert new rows at the other 3.
                for (int cnt1 = jj1; cnt1 < endno; cnt1++)
                {
                    new OleDbCommand("insert into 창 (sno, sgs, sdan, ssub) values(" + jjlist[ff][jj1].ToString() + ", '" + ss1 + "', '', '')", Conn2).ExecuteNonQuery();
                    jj1++;
                }
                ff++;
            }

            // Rows still parked are packed from slot count + 1 upward in old order. These are an
            // activity's extra rows, or rows whose sgs matches none of the four names. Example: 30
            // slots and 2 leftovers become sno 31 and 32, which lie outside the range numbered
            // later.
            cmd = new OleDbCommand("Select sno From 창 Where sno > 999 order by sno", Conn2);
            r = cmd.ExecuteReader();
            f_cnt2 = f_cnt2 + 1;

            while (r.Read())
            {
                new OleDbCommand("update 창 set sno = " + f_cnt2.ToString() + " where sno = " + r[0].ToString(), Conn2).ExecuteNonQuery();
                f_cnt2++;
            }
            r.Close();

            int ded1 = 0;
            int ded2 = 0;
            // The fill step touches only rows whose ssub and sdan are both empty or null. Rows
            // that already have text keep it, including rows that were moved onto new positions.
            if (strgs == "1")
            {
                foreach (string ss1 in ss3)
                {
                    alist.Clear();

                    // Empty rows of one activity, in sno order. They receive source rows one for
                    // one, so lower positions get source rows with lower sgt.
                    cmd = new OleDbCommand("Select sno From 창 Where (sgs = '" + ss1 + "') and (ssub = '' or ssub is null) and (sdan = '' or sdan is null) order by sno", Conn2);
                    r = cmd.ExecuteReader();
                    while (r.Read())
                    {
                        alist.Add(r[0].ToString());
                    }
                    r.Close();

                    ded1 = alist.Count;

                    if (ded1 > 0)
                    {
                        // These defaults are used only when the source query returns no rows at
                        // all. Otherwise the first source row replaces them.
                        string ss11 = "독서활동";
                        string ss12 = "바른자세로 책읽기";
                        string ss13 = "책";
                        string ss14 = "";

                        bool f_full = false;
                        ded2 = 0;
                        // Term-1 source rows have y_h '0' or '1', y_r '1' and y_st '0', plus the
                        // grade filter from year_sql, and come in ascending sgt order. The first
                        // row read is kept as the fallback for empty rows left over once the
                        // source runs out. The activity name is used directly as the table name.
                        cmd = new OleDbCommand("Select sdan, ssub, sjun, stjun, sgt From " + ss1 + " Where y_h in('0', '1') and y_r = '1' and y_st = '0' " + year_sql(ayear) + " order by sgt", Conn1);
                        r = cmd.ExecuteReader();
                        while (r.Read())
                        {
                            if (ded2 == 0)
                            {
                                ss11 = r[0].ToString();
                                ss12 = r[1].ToString();
                                ss13 = r[2].ToString();
                                ss14 = r[3].ToString();
                            }
                            // Quotes are doubled so that text with apostrophes stays inside the
                            // SQL literals. The break when ded2 reaches ded1 keeps ded2 within
                            // alist.
                            new OleDbCommand("update 창 set sdan = '" + r[0].ToString().Replace("'", "''") + "', ssub = '" + r[1].ToString().Replace("'", "''") + "', sjun = '" + r[2].ToString().Replace("'", "''") + "', stjun = '" + r[3].ToString().Replace("'", "''") + "' where sno = " + alist[ded2], Conn2).ExecuteNonQuery();
                            ded2++;
                            if (ded1 == ded2)
                            {
                                f_full = true;
                                break;
                            }
                        }
                        r.Close();
                        // When the source has fewer rows than there are empty rows, each remaining
                        // row gets the first source row's values, or the defaults if nothing was
                        // read. Example: 5 empty rows and 2 source rows give rows 3 to 5 the
                        // values of source row 1.
                        if (!f_full)
                        {
                            for (int kk1 = ded2; kk1 < ded1; kk1++)
                            {
                                new OleDbCommand("update 창 set sdan = '" + ss11.Replace("'", "''") + "', ssub = '" + ss12.Replace("'", "''") + "', sjun = '" + ss13.Replace("'", "''") + "', stjun = '" + ss14.Replace("'", "''") + "' where sno = " + alist[kk1], Conn2).ExecuteNonQuery();
                            }
                        }
                    }
                }
            }

            // Emptying the four lists also empties jjlist, which holds the same list objects, so
            // term 2 builds its positions in the same structure.
            l_b.Clear(); l_d.Clear(); l_s.Clear(); l_j.Clear();
            // The sj2 connection is opened while sj1 stays open, because numbering of both terms
            // is left until after term 2 is built.
            OleDbConnection Conn3 = new OleDbConnection(ConStr_sj2);
            Conn3.Open();

            // Term 2 mirrors term 1 on sj2.mdb. It takes slots with ano at or above st2, and
            // positions count from 1 again for this term's 창 table.
            cmd = new OleDbCommand("Select asubj From year_table Where (asubj in('자', '동', '봉', '진', '안'))  and (ano >= " + sisu_st2 + ") and (ailsu in('1', '5'))", Conn);
            r = cmd.ExecuteReader();
            ff = 1;
            ss = "";
            while (r.Read())
            {
                ss = r[0].ToString();
                if (ss == "자"){ l_j.Add(ff); }
                else if (ss == "동"){ l_d.Add(ff); }
                else if (ss == "봉"){ l_b.Add(ff); }
                else if (ss == "진"){ l_s.Add(ff); }
                ff++;
            }
            r.Close();

            // f_cnt_h2 keeps the term-2 slot count for the sj2 numbering loop, because f_cnt2 is
            // advanced by the packing step.
            f_cnt2 = f_cnt_h2 = ff - 1;
            f_cnt3 = (int)new OleDbCommand("Select count(sno) From 창", Conn3).ExecuteScalar();

            if (f_cnt3 < f_cnt2) { f_cnt3 = f_cnt2; }

            // Same parking of sno k to 999 + k as for term 1, now on the sj2 connection.
            aa1 = 1;
            bb1 = 1000;
            while (aa1 <= f_cnt3)
            {
                new OleDbCommand("update 창 set sno = " + bb1.ToString() + " where sno = " + aa1.ToString(), Conn3).ExecuteNonQuery();
                aa1++;
                bb1++;
            }

            ff = 0;
            endno = 0;
            // Moves parked sj2 rows onto the term-2 positions of their activity and inserts blank
            // rows for unused positions, as for term 1.
            foreach (string ss1 in ss3)
            {
                int jj1 = 0;
                cmd = new OleDbCommand("Select sno From 창 Where sgs = '" + ss1 + "' and sno > 999 order by sno", Conn3);
                r = cmd.ExecuteReader();
                endno = jjlist[ff].Count;
                while (r.Read())
                {
                    if (endno <= jj1) { break; }
                    new OleDbCommand("update 창 set sno = " + jjlist[ff][jj1].ToString() + " where sno = " + r[0].ToString(), Conn3).ExecuteNonQuery();
                    jj1++;
                }
                r.Close();

                for (int cnt1 = jj1; cnt1 < endno; cnt1++)
                {
                    new OleDbCommand("insert into 창 (sno, sgs, sdan, ssub) values(" + jjlist[ff][jj1].ToString() + ", '" + ss1 + "', '', '')", Conn3).ExecuteNonQuery();
                    jj1++;
                }
                ff++;
            }

            // Leftover sj2 rows are packed after the term-2 slot count, in old sno order.
            cmd = new OleDbCommand("Select sno From 창 Where sno > 999 order by sno", Conn3);
            r = cmd.ExecuteReader();
            f_cnt2 = f_cnt2 + 1;

            while (r.Read())
            {
                new OleDbCommand("update 창 set sno = " + f_cnt2.ToString() + " where sno = " + r[0].ToString(), Conn3).ExecuteNonQuery();
                f_cnt2++;
            }
            r.Close();

            ded1 = 0;
            ded2 = 0;
            // The term-2 fill differs from term 1 only in its source filter and order. In this
            // method the fallback text is reset for each activity even when it has no empty rows.
            if (strgs == "1")
            {
                foreach (string ss1 in ss3)
                {
                    alist.Clear();

                    cmd = new OleDbCommand("Select sno From 창 Where (sgs = '" + ss1 + "') and (ssub = '' or ssub is null) and (sdan = '' or sdan is null) order by sno", Conn3);
                    r = cmd.ExecuteReader();
                    while (r.Read())
                    {
                        alist.Add(r[0].ToString());
                    }
                    r.Close();

                    ded1 = alist.Count;
                    ded2 = 0;
                    string ss11 = "독서활동";
                    string ss12 = "바른자세로 책읽기";
                    string ss13 = "책";
                    string ss14 = "";

                    bool f_full = false;
                    if (ded1 > 0)
                    {
                        ded2 = 0;
                        // y_h '0' or '2' selects term-2 source rows. Descending sgt reads rows
                        // valid for both terms (y_h '0') from the opposite end of the same shuffle
                        // that term 1 used.
                        cmd = new OleDbCommand("Select sdan, ssub, sjun, stjun, sgt From " + ss1 + " Where y_h in('0', '2') and y_r = '1' and y_st = '0' " + year_sql(ayear) + " order by sgt desc", Conn1);
                        r = cmd.ExecuteReader();
                        while (r.Read())
                        {
                            if (ded2 == 0)
                            {
                                ss11 = r[0].ToString();
                                ss12 = r[1].ToString();
                                ss13 = r[2].ToString();
                                ss14 = r[3].ToString();
                            }
                            new OleDbCommand("update 창 set sdan = '" + r[0].ToString().Replace("'", "''") + "', ssub = '" + r[1].ToString().Replace("'", "''") + "', sjun = '" + r[2].ToString().Replace("'", "''") + "', stjun = '" + r[3].ToString().Replace("'", "''") + "' where sno = " + alist[ded2], Conn3).ExecuteNonQuery();
                            ded2++;
                            if (ded1 == ded2)
                            {
                                f_full = true;
                                break;
                            }
                        }
                        r.Close();
                        if (!f_full)
                        {
                            for (int kk1 = ded2; kk1 < ded1; kk1++)
                            {
                                new OleDbCommand("update 창 set sdan = '" + ss11.Replace("'", "''") + "', ssub = '" + ss12.Replace("'", "''") + "', sjun = '" + ss13.Replace("'", "''") + "', stjun = '" + ss14.Replace("'", "''") + "' where sno = " + alist[kk1], Conn3).ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
            // The source and year connections are not needed from here on. sj1 and sj2 stay open
            // for numbering.
            Conn1.Close();
            Conn.Close();


            string ss21 = "";
            string ss22 = "";
            string ss23 = "";
            // Numbering for sj2. scs and sct are first set to '' on every row, so the loop can
            // treat '' in both as the mark of a row not yet numbered.
            new OleDbCommand("update 창 set scs ='', sct=''", Conn3).ExecuteNonQuery();
            while( true )
            {
                // Each pass takes the lowest-sno unnumbered row up to the term-2 slot count. Rows
                // packed above that count are never chosen and stay ''. The loop ends when no such
                // row remains.
                cmd = new OleDbCommand("Select sno, sgs, sdan From 창 where sno <= " + f_cnt_h2.ToString() + " and scs = '' and sct = '' order by sno", Conn3);
                r = cmd.ExecuteReader();
                if (r.HasRows)
                {
                    r.Read();                    
                    ss21 = r[1].ToString(); //sgs
                    ss22 = r[2].ToString(); //sdan
                    ss23 = r[0].ToString(); //sno
                }
                else
                {
                    r.Close();
                    break;
                }
                r.Close();

                // A row with both sgs and sdan set is numbered together with every in-range row
                // that shares both values. scs is its 1-based rank by sno and sct is the group
                // size. Example: rows 3, 7 and 9 with the same pair get 1/3, 2/3 and 3/3. The
                // chosen row belongs to its own group, so each pass marks it and the loop moves
                // on.
                if (ss21 != "" && ss22 != "")
                {
                    cmd = new OleDbCommand("Select sno From 창 where  sno <= " + f_cnt_h2.ToString() + " and sgs = '" + ss21 + "' and sdan = '" + ss22.Replace("'", "''") + "'  order by sno", Conn3);
                    r = cmd.ExecuteReader();
                    alist.Clear();
                    while (r.Read())
                    {
                        alist.Add(r[0].ToString());
                    }
                    r.Close();

                    int f_cnt1 = alist.Count;
                    if (f_cnt1 > 0)
                    {
                        for (int ww = 1; ww <= f_cnt1; ww++)
                        {
                            new OleDbCommand("update 창 set scs = '" + ww.ToString() + "', sct = '" + f_cnt1.ToString() + "' Where sno = " + alist[ww - 1], Conn3).ExecuteNonQuery();
                        }
                    }
                }
                else
                {                    
                    // A row missing sgs or sdan forms a group of one and is marked 1 of 1.
                    new OleDbCommand("update 창 set scs = '1', sct = '1' Where sno = " + ss23, Conn3).ExecuteNonQuery();                    
                }
            }

            Conn3.Close();




            // Same numbering on the sj1 table, limited to the term-1 slot count f_cnt. sj1 is
            // numbered after sj2, and its connection is the last to close.
            new OleDbCommand("update 창 set scs ='', sct=''", Conn2).ExecuteNonQuery();
            while( true )
            {
                cmd = new OleDbCommand("Select sno, sgs, sdan From 창 where sno <= " + f_cnt.ToString() + " and scs = '' and sct = '' order by sno", Conn2);
                r = cmd.ExecuteReader();
                if (r.HasRows)
                {
                    r.Read();
                    ss21 = r[1].ToString(); //sgs
                    ss22 = r[2].ToString(); //sdan
                    ss23 = r[0].ToString(); //sno
                }
                else
                {
                    r.Close();
                    break;
                }
                r.Close();

                if (ss21 != "" && ss22 != "")
                {
                    cmd = new OleDbCommand("Select sno From 창 where  sno <= " + f_cnt.ToString() + " and sgs = '" + ss21 + "' and sdan = '" + ss22.Replace("'","''") + "'  order by sno", Conn2);
                    r = cmd.ExecuteReader();
                    alist.Clear();
                    while (r.Read())
                    {
                        alist.Add(r[0].ToString());
                    }
                    r.Close();

                    int f_cnt1 = alist.Count;
                    if (f_cnt1 > 0)
                    {
                        for (int ww = 1; ww <= f_cnt1; ww++)
                        {
                            new OleDbCommand("update 창 set scs = '" + ww.ToString() + "', sct = '" + f_cnt1.ToString() + "' Where sno = " + alist[ww - 1], Conn2).ExecuteNonQuery();
                        }
                    }
                }
                else
                {
                    new OleDbCommand("update 창 set scs = '1', sct = '1' Where sno = " + ss23, Conn2).ExecuteNonQuery();
                }
            }
            Conn2.Close();
        }

        /// <summary>
        /// Single-term entry. hakgi "1" picks term 1 and any other value picks term 2. It runs with
        /// filling off and numbering on, and opens its own connections.
        /// </summary>
        public void set_changche_jindo_hakgi(string ayear, string hakgi)
        {
            if (hakgi == "1") { set_changche_jindo_hakgi1(ayear); } else { set_changche_jindo_hakgi2(ayear); }            
        }
        /// <summary>
        /// As above, but on the caller's connections: Conn to year_table.mdb and Conn1 to the
        /// matching term database. Both are left open for the caller.
        /// </summary>
        public void set_changche_jindo_hakgi(string ayear, string hakgi, OleDbConnection Conn, OleDbConnection Conn1)
        {
            if (hakgi == "1") { set_changche_jindo_hakgi1(ayear, false, true, Conn, Conn1); } else { set_changche_jindo_hakgi2(ayear, false, true, Conn, Conn1); }
        }

        
        /// <summary>
        /// Single-term entry with both switches. autofillsj turns on filling from changche.mdb and
        /// setchasi turns on scs and sct numbering. Connections are opened and closed inside.
        /// </summary>
        public void set_changche_jindo_hakgi(string ayear, string hakgi, bool autofillsj, bool setchasi)
        {
            if (hakgi == "1") { set_changche_jindo_hakgi1(ayear, autofillsj,setchasi);  } else { set_changche_jindo_hakgi2(ayear, autofillsj,setchasi); }
        }
        /// <summary>
        /// Both switches on the caller's connections. A null connection is opened and closed by the
        /// term method itself, and a non-null one is left open.
        /// </summary>
        public void set_changche_jindo_hakgi(string ayear, string hakgi, bool autofillsj, bool setchasi, OleDbConnection Conn, OleDbConnection Conn1)
        {
            if (hakgi == "1") { set_changche_jindo_hakgi1(ayear, autofillsj, setchasi, Conn, Conn1); } else { set_changche_jindo_hakgi2(ayear, autofillsj, setchasi, Conn, Conn1); }
        }

        /// <summary>
        /// Opens year_table.mdb and sj1.mdb, runs term 1 with filling off and numbering on, then
        /// closes both connections.
        /// </summary>
        private void set_changche_jindo_hakgi1(string ayear)
        {
                OleDbConnection Conn = new OleDbConnection(ConStr);
                Conn.Open();

                OleDbConnection Conn1 = new OleDbConnection(this.ConStr_sj1);
                Conn1.Open();

                set_changche_jindo_hakgi1(ayear, false, true, Conn, Conn1);

                Conn.Close();
                Conn1.Close();
        }

        /// <summary>
        /// Term-2 counterpart, opening sj2.mdb instead of sj1.mdb.
        /// </summary>
        private void set_changche_jindo_hakgi2(string ayear)
        {
                OleDbConnection Conn = new OleDbConnection(ConStr);
                Conn.Open();

                OleDbConnection Conn1 = new OleDbConnection(this.ConStr_sj2);
                Conn1.Open();


                set_changche_jindo_hakgi2(ayear, false, true, Conn, Conn1);

                Conn.Close();
                Conn1.Close();
        }

        /// <summary>
        /// Opens year_table.mdb and sj1.mdb, passes both switches through to the term-1 rebuild,
        /// then closes both.
        /// </summary>
        private void set_changche_jindo_hakgi1(string ayear, bool autofillsj, bool setchasi)
        {
                OleDbConnection Conn = new OleDbConnection(this.ConStr);
                Conn.Open();

                OleDbConnection Conn1 = new OleDbConnection(this.ConStr_sj1);
                Conn1.Open();

                set_changche_jindo_hakgi1(ayear, autofillsj, setchasi, Conn, Conn1);

                Conn.Close();
                Conn1.Close();
        }

        /// <summary>
        /// Term-2 counterpart of the switch-taking wrapper, on sj2.mdb.
        /// </summary>
        private void set_changche_jindo_hakgi2(string ayear, bool autofillsj, bool setchasi)
        {
                OleDbConnection Conn = new OleDbConnection(this.ConStr);
                Conn.Open();

                OleDbConnection Conn1 = new OleDbConnection(this.ConStr_sj2);
                Conn1.Open();


                set_changche_jindo_hakgi2(ayear, autofillsj, setchasi, Conn, Conn1);

                Conn.Close();
                Conn1.Close();
        }

        /// <summary>
        /// Term-1 rebuild of 창 in one term database, with the same steps as the first half of
        /// set_changche_jindo. ayear is passed in rather than read from usd.ini, so no "0" check
        /// stops the run. This rebuild also rewrites '창' slots and reshuffles sgt in changche.mdb
        /// on every call.
        /// </summary>
        private void set_changche_jindo_hakgi1(string ayear, bool autofillsj, bool setchasi, OleDbConnection Conn, OleDbConnection Conn1)
        {
            bool f_conn = false;
            bool f_conn1 = false;
            string strgs = "0";
            if (autofillsj == true) { strgs = "1"; }
            List<string> alist = new List<string>(300);
            string[] ss_jo = { "자", "동", "봉", "진" };
            string[] ss_j = { "자율활동", "동아리활동", "봉사활동", "진로활동" };

            Random random = new Random();

            // A null Conn is replaced by a connection opened here. f_conn records that, so only a
            // connection this method opened is closed at the end.
            if (Conn == null) {
                f_conn = true;
                Conn = new OleDbConnection(this.ConStr);
                Conn.Open();
            }

            // Term boundary from time_table, read through Conn whether it was passed in or opened
            // here.
            OleDbCommand cmd = new OleDbCommand("Select st2 From time_table Where u1 = '2' ", Conn);
            OleDbDataReader r;
            r = cmd.ExecuteReader();
            r.Read();
            string sisu_st2 = r[0].ToString();
            r.Close();

            cmd = new OleDbCommand("Select ano From year_table Where asubj = '창'", Conn);
            r = cmd.ExecuteReader();
            while (r.Read())
            {
                alist.Add(r[0].ToString());
            }
            r.Close();

            if (alist.Count != 0)
            {
                foreach (string s1 in alist)
                {
                    cmd = new OleDbCommand("update year_table set asubj = '" + ss_jo[random.Next(0, 4)] + "' where ano = " + s1, Conn);
                    cmd.ExecuteNonQuery();
                }
            }


            // Conn_cc to changche.mdb is always opened here and closed before numbering, whatever
            // connections the caller passed.
            OleDbConnection Conn_cc = new OleDbConnection(this.ConStr2);
            Conn_cc.Open();

            foreach (string s1 in ss_j)
            {
                cmd = new OleDbCommand("Select sno From " + s1 + " where y_r = '1'", Conn_cc);
                r = cmd.ExecuteReader();
                while (r.Read())
                {
                    OleDbCommand cmd1 = new OleDbCommand("update " + s1 + " set sgt = '" + random.Next(100, 201).ToString() + "' where sno = " + r[0].ToString(), Conn_cc);
                    cmd1.ExecuteNonQuery();
                }
                r.Close();
            }




            int f_cnt = 0;
            List<int> l_j = new List<int>(100);
            List<int> l_d = new List<int>(50);
            List<int> l_b = new List<int>(50);
            List<int> l_s = new List<int>(50);
            List<int>[] jjlist = { l_j, l_d, l_b, l_s };
            string[] ss3 = { "자율활동", "동아리활동", "봉사활동", "진로활동" };

            // A null Conn1 is opened only at this point, after the shuffle, and f_conn1 marks it
            // as owned.
            if (Conn1 == null)
            {
                f_conn1 = true;
                Conn1 = new OleDbConnection(this.ConStr_sj1);
                Conn1.Open();
            }

            // Term-1 positions are counted as in set_changche_jindo. Each matching slot advances
            // ff, and '안' slots take a position but join no list.
            cmd = new OleDbCommand("Select asubj From year_table Where (asubj in('자', '동', '봉', '진', '안'))  and (ano < " + sisu_st2 + ") and (ailsu in('1', '5'))", Conn);
            r = cmd.ExecuteReader();
            int ff = 1;
            string ss = "";
            while (r.Read())
            {
                ss = r[0].ToString();
                if (ss == "자") { l_j.Add(ff); }
                else if (ss == "동") { l_d.Add(ff); }
                else if (ss == "봉") { l_b.Add(ff); }
                else if (ss == "진") { l_s.Add(ff); }
                ff++;
            }
            r.Close();

            // f_cnt sets the highest sno the numbering loop will handle. f_cnt2 moves on to number
            // the leftover rows.
            int f_cnt2 = f_cnt = ff - 1;
            int f_cnt3 = (int)new OleDbCommand("Select count(sno) From 창", Conn1).ExecuteScalar();

            if (f_cnt3 < f_cnt2) { f_cnt3 = f_cnt2; }

            // Parks the existing rows above 999 before positions are handed out, so a moved row
            // never collides with one still waiting.
            int aa1 = 1;
            int bb1 = 1000;
            while (aa1 <= f_cnt3)
            {
                new OleDbCommand("update 창 set sno = " + bb1.ToString() + " where sno = " + aa1.ToString(), Conn1).ExecuteNonQuery();
                aa1++;
                bb1++;
            }


            ff = 0;
            int endno = 0;
            // Each activity's parked rows take its positions in order, and any positions left over
            // get blank inserted rows.
            foreach (string ss1 in ss3)
            {
                int jj1 = 0;
                cmd = new OleDbCommand("Select sno From 창 Where sgs = '" + ss1 + "' and sno > 999 order by sno", Conn1);
                r = cmd.ExecuteReader();
                endno = jjlist[ff].Count;
                while (r.Read())
                {
                    if (endno <= jj1) { break; }
                    new OleDbCommand("update 창 set sno = " + jjlist[ff][jj1].ToString() + " where sno = " + r[0].ToString(), Conn1).ExecuteNonQuery();
                    jj1++;
                }
                r.Close();

                for (int cnt1 = jj1; cnt1 < endno; cnt1++)
                {
                    new OleDbCommand("insert into 창 (sno, sgs, sdan, ssub) values(" + jjlist[ff][jj1].ToString() + ", '" + ss1 + "', '', '')", Conn1).ExecuteNonQuery();
                    jj1++;
                }
                ff++;
            }

            // Rows still parked follow the last slot in old sno order.
            cmd = new OleDbCommand("Select sno From 창 Where sno > 999 order by sno", Conn1);
            r = cmd.ExecuteReader();
            f_cnt2 = f_cnt2 + 1;

            while (r.Read())
            {
                new OleDbCommand("update 창 set sno = " + f_cnt2.ToString() + " where sno = " + r[0].ToString(), Conn1).ExecuteNonQuery();
                f_cnt2++;
            }
            r.Close();

            int ded1 = 0;
            int ded2 = 0;

            // Filling runs only when autofillsj was true. It uses term-1 source rows (y_h '0' or
            // '1') in ascending sgt and fills only rows whose sdan and ssub are empty.
            if (strgs == "1")
            {
                foreach (string ss1 in ss3)
                {
                    alist.Clear();

                    cmd = new OleDbCommand("Select sno From 창 Where (sgs = '" + ss1 + "') and (ssub = '' or ssub is null) and (sdan = '' or sdan is null) order by sno", Conn1);
                    r = cmd.ExecuteReader();
                    while (r.Read())
                    {
                        alist.Add(r[0].ToString());
                    }
                    r.Close();

                    ded1 = alist.Count;

                    if (ded1 > 0)
                    {
                        string ss11 = "독서활동";
                        string ss12 = "바른자세로 책읽기";
                        string ss13 = "책";
                        string ss14 = "";

                        bool f_full = false;
                        ded2 = 0;
                        // Source rows are read through Conn_cc, so this step has to run before
                        // Conn_cc is closed below.
                        cmd = new OleDbCommand("Select sdan, ssub, sjun, stjun, sgt From " + ss1 + " Where y_h in('0', '1') and y_r = '1' and y_st = '0' " + year_sql(ayear) + " order by sgt", Conn_cc);
                        r = cmd.ExecuteReader();
                        while (r.Read())
                        {
                            if (ded2 == 0)
                            {
                                ss11 = r[0].ToString();
                                ss12 = r[1].ToString();
                                ss13 = r[2].ToString();
                                ss14 = r[3].ToString();
                            }
                            new OleDbCommand("update 창 set sdan = '" + r[0].ToString().Replace("'", "''") + "', ssub = '" + r[1].ToString().Replace("'", "''") + "', sjun = '" + r[2].ToString().Replace("'", "''") + "', stjun = '" + r[3].ToString().Replace("'", "''") + "' where sno = " + alist[ded2], Conn1).ExecuteNonQuery();
                            ded2++;
                            if (ded1 == ded2)
                            {
                                f_full = true;
                                break;
                            }
                        }
                        r.Close();
                        if (!f_full)
                        {
                            for (int kk1 = ded2; kk1 < ded1; kk1++)
                            {
                                // Leftover empty rows get the first source row's text, or the
                                // defaults when the source table returned nothing.
                                new OleDbCommand("update 창 set sdan = '" + ss11.Replace("'", "''") + "', ssub = '" + ss12.Replace("'", "''") + "', sjun = '" + ss13.Replace("'", "''") + "', stjun = '" + ss14.Replace("'", "''") + "' where sno = " + alist[kk1], Conn1).ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
            // With setchasi false, an owned Conn1 is closed and the method ends without resetting
            // or numbering scs and sct.
            Conn_cc.Close();
            if (f_conn) { Conn.Close(); }
            if (setchasi == false) {
                if (f_conn1) { Conn1.Close(); }
                return;
            }


            string ss21 = "";
            string ss22 = "";
            string ss23 = "";
            // Numbering on Conn1 for sno 1 to f_cnt, as in set_changche_jindo. All scs and sct are
            // cleared first, including rows above the range.
            new OleDbCommand("update 창 set scs ='', sct=''", Conn1).ExecuteNonQuery();
            while (true)
            {
                cmd = new OleDbCommand("Select sno, sgs, sdan From 창 where sno <= " + f_cnt.ToString() + " and scs = '' and sct = '' order by sno", Conn1);
                r = cmd.ExecuteReader();
                if (r.HasRows)
                {
                    r.Read();
                    ss21 = r[1].ToString(); //sgs
                    ss22 = r[2].ToString(); //sdan
                    ss23 = r[0].ToString(); //sno
                }
                else
                {
                    // This is the only normal exit once numbering has started, so the reader and
                    // an owned Conn1 are closed here.
                    r.Close();
                    if (f_conn1) { Conn1.Close(); }
                    return;                    
                }
                r.Close();

                // Same group rule: rows sharing sgs and sdan get 1 to n of n, and a row missing
                // either value gets 1/1.
                if (ss21 != "" && ss22 != "")
                {
                    cmd = new OleDbCommand("Select sno From 창 where  sno <= " + f_cnt.ToString() + " and sgs = '" + ss21 + "' and sdan = '" + ss22.Replace("'", "''") + "'  order by sno", Conn1);
                    r = cmd.ExecuteReader();
                    alist.Clear();
                    while (r.Read())
                    {
                        alist.Add(r[0].ToString());
                    }
                    r.Close();

                    int f_cnt1 = alist.Count;
                    if (f_cnt1 > 0)
                    {
                        for (int ww = 1; ww <= f_cnt1; ww++)
                        {
                            new OleDbCommand("update 창 set scs = '" + ww.ToString() + "', sct = '" + f_cnt1.ToString() + "' Where sno = " + alist[ww - 1], Conn1).ExecuteNonQuery();
                        }
                    }
                }
                else
                {
                    new OleDbCommand("update 창 set scs = '1', sct = '1' Where sno = " + ss23, Conn1).ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Term-2 rebuild of 창: sj2 database, slots with ano at or above st2, and source rows with
        /// y_h '0' or '2' read in descending sgt. Connection handling and ownership flags match the
        /// term-1 method.
        /// </summary>
        private void set_changche_jindo_hakgi2(string ayear, bool autofillsj, bool setchasi, OleDbConnection Conn, OleDbConnection Conn1)
        {
            bool f_conn = false;
            bool f_conn1 = false;
            string strgs = "0";
            if (autofillsj == true) { strgs = "1"; }
            List<string> alist = new List<string>(300);
            string[] ss_jo = { "자", "동", "봉", "진" };
            string[] ss_j = { "자율활동", "동아리활동", "봉사활동", "진로활동" };

            Random random = new Random();

            if (Conn == null)
            {
                f_conn = true;
                Conn = new OleDbConnection(this.ConStr);
                Conn.Open();
            }

            // Term boundary read, as in the term-1 method.
            OleDbCommand cmd = new OleDbCommand("Select st2 From time_table Where u1 = '2' ", Conn);
            OleDbDataReader r;
            r = cmd.ExecuteReader();
            r.Read();
            string sisu_st2 = r[0].ToString();
            r.Close();

            cmd = new OleDbCommand("Select ano From year_table Where asubj = '창'", Conn);
            r = cmd.ExecuteReader();
            while (r.Read())
            {
                alist.Add(r[0].ToString());
            }
            r.Close();

            if (alist.Count != 0)
            {
                foreach (string s1 in alist)
                {
                    cmd = new OleDbCommand("update year_table set asubj = '" + ss_jo[random.Next(0, 4)] + "' where ano = " + s1, Conn);
                    cmd.ExecuteNonQuery();
                }
            }


            // Conn_cc is opened here for the reshuffle and the fill step, and closed before
            // numbering.
            OleDbConnection Conn_cc = new OleDbConnection(this.ConStr2);
            Conn_cc.Open();

            foreach (string s1 in ss_j)
            {
                cmd = new OleDbCommand("Select sno From " + s1 + " where y_r = '1'", Conn_cc);
                r = cmd.ExecuteReader();
                while (r.Read())
                {
                    OleDbCommand cmd1 = new OleDbCommand("update " + s1 + " set sgt = '" + random.Next(100, 201).ToString() + "' where sno = " + r[0].ToString(), Conn_cc);
                    cmd1.ExecuteNonQuery();
                }
                r.Close();
            }




            int f_cnt = 0;
            List<int> l_j = new List<int>(100);
            List<int> l_d = new List<int>(50);
            List<int> l_b = new List<int>(50);
            List<int> l_s = new List<int>(50);
            List<int>[] jjlist = { l_j, l_d, l_b, l_s };
            string[] ss3 = { "자율활동", "동아리활동", "봉사활동", "진로활동" };

            if (Conn1 == null)
            {
                f_conn1 = true;
                Conn1 = new OleDbConnection(this.ConStr_sj2);
                Conn1.Open();
            }

            // ano >= st2 selects term-2 slots. Positions restart at 1 for this term's 창 table.
            cmd = new OleDbCommand("Select asubj From year_table Where (asubj in('자', '동', '봉', '진', '안'))  and (ano >= " + sisu_st2 + ") and (ailsu in('1', '5'))", Conn);
            r = cmd.ExecuteReader();
            int ff = 1;
            string ss = "";
            while (r.Read())
            {
                ss = r[0].ToString();
                if (ss == "자") { l_j.Add(ff); }
                else if (ss == "동") { l_d.Add(ff); }
                else if (ss == "봉") { l_b.Add(ff); }
                else if (ss == "진") { l_s.Add(ff); }
                ff++;
            }
            r.Close();

            int f_cnt2 = f_cnt = ff - 1;
            int f_cnt3 = (int)new OleDbCommand("Select count(sno) From 창", Conn1).ExecuteScalar();

            if (f_cnt3 < f_cnt2) { f_cnt3 = f_cnt2; }

            // Parks sno 1 to f_cnt3 above 999 in the sj2 table before positions are handed out.
            int aa1 = 1;
            int bb1 = 1000;
            while (aa1 <= f_cnt3)
            {
                new OleDbCommand("update 창 set sno = " + bb1.ToString() + " where sno = " + aa1.ToString(), Conn1).ExecuteNonQuery();
                aa1++;
                bb1++;
            }


            ff = 0;
            int endno = 0;
            // Moves parked rows onto their activity's term-2 positions and inserts blank rows for
            // any positions left unfilled.
            foreach (string ss1 in ss3)
            {
                int jj1 = 0;
                cmd = new OleDbCommand("Select sno From 창 Where sgs = '" + ss1 + "' and sno > 999 order by sno", Conn1);
                r = cmd.ExecuteReader();
                endno = jjlist[ff].Count;
                while (r.Read())
                {
                    if (endno <= jj1) { break; }
                    new OleDbCommand("update 창 set sno = " + jjlist[ff][jj1].ToString() + " where sno = " + r[0].ToString(), Conn1).ExecuteNonQuery();
                    jj1++;
                }
                r.Close();

                for (int cnt1 = jj1; cnt1 < endno; cnt1++)
                {
                    new OleDbCommand("insert into 창 (sno, sgs, sdan, ssub) values(" + jjlist[ff][jj1].ToString() + ", '" + ss1 + "', '', '')", Conn1).ExecuteNonQuery();
                    jj1++;
                }
                ff++;
            }

            // Leftover parked rows are packed after the term-2 slot count.
            cmd = new OleDbCommand("Select sno From 창 Where sno > 999 order by sno", Conn1);
            r = cmd.ExecuteReader();
            f_cnt2 = f_cnt2 + 1;

            while (r.Read())
            {
                new OleDbCommand("update 창 set sno = " + f_cnt2.ToString() + " where sno = " + r[0].ToString(), Conn1).ExecuteNonQuery();
                f_cnt2++;
            }
            r.Close();

            // Fill step for term 2. Here ded1, ded2 and the fallback text are local to each
            // activity.
            if (strgs == "1")
            {
                foreach (string ss1 in ss3)
                {
                    alist.Clear();

                    cmd = new OleDbCommand("Select sno From 창 Where (sgs = '" + ss1 + "') and (ssub = '' or ssub is null) and (sdan = '' or sdan is null) order by sno", Conn1);
                    r = cmd.ExecuteReader();
                    while (r.Read())
                    {
                        alist.Add(r[0].ToString());
                    }
                    r.Close();

                    int ded1 = alist.Count;
                    int ded2 = 0;
                    string ss11 = "독서활동";
                    string ss12 = "바른자세로 책읽기";
                    string ss13 = "책";
                    string ss14 = "";

                    bool f_full = false;
                    if (ded1 > 0)
                    {
                        ded2 = 0;
                        // Term-2 source filter with descending sgt. Because this method reshuffles
                        // sgt on every call, the order differs from any earlier term-1 run.
                        cmd = new OleDbCommand("Select sdan, ssub, sjun, stjun, sgt From " + ss1 + " Where y_h in('0', '2') and y_r = '1' and y_st = '0' " + year_sql(ayear) + " order by sgt desc", Conn_cc);
                        r = cmd.ExecuteReader();
                        while (r.Read())
                        {
                            if (ded2 == 0)
                            {
                                ss11 = r[0].ToString();
                                ss12 = r[1].ToString();
                                ss13 = r[2].ToString();
                                ss14 = r[3].ToString();
                            }
                            new OleDbCommand("update 창 set sdan = '" + r[0].ToString().Replace("'", "''") + "', ssub = '" + r[1].ToString().Replace("'", "''") + "', sjun = '" + r[2].ToString().Replace("'", "''") + "', stjun = '" + r[3].ToString().Replace("'", "''") + "' where sno = " + alist[ded2], Conn1).ExecuteNonQuery();
                            ded2++;
                            if (ded1 == ded2)
                            {
                                f_full = true;
                                break;
                            }
                        }
                        r.Close();
                        if (!f_full)
                        {
                            for (int kk1 = ded2; kk1 < ded1; kk1++)
                            {
                                new OleDbCommand("update 창 set sdan = '" + ss11.Replace("'", "''") + "', ssub = '" + ss12.Replace("'", "''") + "', sjun = '" + ss13.Replace("'", "''") + "', stjun = '" + ss14.Replace("'", "''") + "' where sno = " + alist[kk1], Conn1).ExecuteNonQuery();
                            }
                        }
                    }
                }
            }
            Conn_cc.Close();
            // Owned connections close here. With setchasi false, an owned Conn1 closes too and the
            // method returns.
            if (f_conn) { Conn.Close(); }
            if (setchasi == false)
            {
                if (f_conn1) { Conn1.Close(); }
                return;
            }


            string ss21 = "";
            string ss22 = "";
            string ss23 = "";
            // Numbering on the sj2 connection for sno 1 to f_cnt; rows above that range keep ''.
            new OleDbCommand("update 창 set scs ='', sct=''", Conn1).ExecuteNonQuery();
            while (true)
            {
                cmd = new OleDbCommand("Select sno, sgs, sdan From 창 where sno <= " + f_cnt.ToString() + " and scs = '' and sct = '' order by sno", Conn1);
                r = cmd.ExecuteReader();
                if (r.HasRows)
                {
                    r.Read();
                    ss21 = r[1].ToString(); //sgs
                    ss22 = r[2].ToString(); //sdan
                    ss23 = r[0].ToString(); //sno
                }
                else
                {
                    r.Close();
                    if (f_conn1) { Conn1.Close(); }
                    return;
                }
                r.Close();

                // Rows sharing sgs and sdan are numbered as one group; a row missing either value
                // is 1/1.
                if (ss21 != "" && ss22 != "")
                {
                    cmd = new OleDbCommand("Select sno From 창 where  sno <= " + f_cnt.ToString() + " and sgs = '" + ss21 + "' and sdan = '" + ss22.Replace("'", "''") + "'  order by sno", Conn1);
                    r = cmd.ExecuteReader();
                    alist.Clear();
                    while (r.Read())
                    {
                        alist.Add(r[0].ToString());
                    }
                    r.Close();

                    int f_cnt1 = alist.Count;
                    if (f_cnt1 > 0)
                    {
                        for (int ww = 1; ww <= f_cnt1; ww++)
                        {
                            new OleDbCommand("update 창 set scs = '" + ww.ToString() + "', sct = '" + f_cnt1.ToString() + "' Where sno = " + alist[ww - 1], Conn1).ExecuteNonQuery();
                        }
                    }
                }
                else
                {
                    new OleDbCommand("update 창 set scs = '1', sct = '1' Where sno = " + ss23, Conn1).ExecuteNonQuery();
                }
            }//while
        }

        /// <summary>
        /// Numbers 창 in one term database by sdan and sgs. hakgi "2" picks sj2 and any other value
        /// picks sj1; positions and content are not changed.
        /// </summary>
        public void set_changche_chasi(string hakgi)
        {
            string strConn_sj = ConStr_sj1;
            if (hakgi == "2") { strConn_sj = ConStr_sj2; }
            OleDbConnection Conn_sj = new OleDbConnection(strConn_sj);
            Conn_sj.Open();
            set_chasi_subj2_chang("창", Conn_sj);
            Conn_sj.Close();
        }

        /// <summary>
        /// Numbers 창 on a caller's connection, which is left open.
        /// </summary>
        public void set_changche_chasi(OleDbConnection ConnSj)
        {
            set_chasi_subj2_chang("창", ConnSj);
        }
        public void set_changche_chasi(string hakgi, OleDbConnection ConnSj)
        {
            set_chasi_subj2_chang("창", ConnSj);
        }


        
        /// <summary>
        /// Loop-based numbering of 창 on caller connections. The highest sno numbered is the term's
        /// slot count taken from year_table, and the loop stops after 1000 passes.
        /// </summary>
        public void set_changche_chasi_old(string hakgi, OleDbConnection Conny, OleDbConnection ConnSj)
        {
            string sss = "Select st2 From time_table Where u1 = '2' ";
            
            OleDbCommand cmd = new OleDbCommand(sss, Conny);
            OleDbDataReader r;
            r = cmd.ExecuteReader();
            r.Read();
            string sisu_st2 = r[0].ToString(); //시수이월
            r.Close();

            // Counts term slots with the same filter that the rebuild uses for its positions, so
            // cntmax matches the rebuild's slot count for unchanged data. hakgi "2" switches to
            // ano >= st2.
            sss = "Select count(asubj) From year_table Where (asubj in('자', '동', '봉', '진', '안'))  and (ano < " + sisu_st2 + ") and (ailsu in('1', '5'))";
            if (hakgi == "2")
            {
                sss = "Select count(asubj) From year_table Where (asubj in('자', '동', '봉', '진', '안'))  and (ano >= " + sisu_st2 + ") and (ailsu in('1', '5'))";
            }

            // cntmax is the highest sno that gets numbered, so rows packed after the slots stay
            // ''.
            int cntmax = (int)new OleDbCommand(sss, Conny).ExecuteScalar();
            List<string> lstno = new List<string>(300);
            string sdan = "";
            string ssubj = "";
            string sssno = "";
            int cnt = 0;

            
            sss = "update 창 set scs ='', sct=''";
            new OleDbCommand(sss, ConnSj).ExecuteNonQuery();

            // Each pass numbers one group. The cnt guard ends the loop after 1000 passes, even if
            // unnumbered rows remain.
            while (true)
            {
                cnt++;
                if (cnt > 1000) { break; }
                sss = "Select sno, sgs, sdan From 창 where sno <= " + cntmax.ToString() + " and scs = '' and sct = '' order by sno";
                OleDbCommand cmd1 = new OleDbCommand(sss, ConnSj);
                r = cmd1.ExecuteReader();
                if (r.HasRows)
                {
                    r.Read();
                    ssubj = r[1].ToString(); //sgs
                    sdan = r[2].ToString(); //sdan
                    sssno = r[0].ToString(); //sno
                }
                else
                {
                    r.Close();
                    break;
                }
                r.Close();

                // Rows sharing sgs and sdan up to cntmax are numbered 1 to n of n. A row missing
                // either value stands alone as 1/1.
                if (ssubj != "" && sdan != "")
                {
                    sss = "Select sno From 창 where  sno <= " + cntmax.ToString() + " and sgs = '" + ssubj + "' and sdan = '" + sdan.Replace("'", "''") + "'  order by sno";
                    OleDbCommand cmd2 = new OleDbCommand(sss, ConnSj);
                    r = cmd2.ExecuteReader();
                    lstno.Clear();
                    while (r.Read())
                    {
                        lstno.Add(r[0].ToString());
                    }
                    r.Close();

                    int jcnt = lstno.Count;
                    if (jcnt > 0)
                    {
                        for (int i = 1; i <= jcnt; i++)
                        {
                            sss = "update 창 set scs = '" + i.ToString() + "', sct = '" + jcnt.ToString() + "' Where sno = " + lstno[i - 1];
                            new OleDbCommand(sss, ConnSj).ExecuteNonQuery();
                        }
                    }
                }
                else
                {
                    sss = "update 창 set scs = '1', sct = '1' Where sno = " + sssno;
                    new OleDbCommand(sss, ConnSj).ExecuteNonQuery();
                }
            }//while>>
        }//function>>


        //신창체 연도별 자동입력
        private string year_sql(string a)
        {
            // An unknown year adds no filter, so the source rows of every grade are taken.
            string b = "";
            // Example: grade "3" returns " and y3 = '1'", which the source queries place after the
            // y_st test. The leading space keeps the concatenated SQL well formed.
            if (a == "1")
            {
                b = " and y1 = '1'";
            }
            else if (a == "2")
            {
                b = " and y2 = '1'";
            }
            else if (a == "3")
            {
                b = " and y3 = '1'";
            }
            else if (a == "4")
            {
                b = " and y4 = '1'";
            }
            else if (a == "5")
            {
                b = " and y5 = '1'";
            }
            else if (a == "6")
            {
                b = " and y6 = '1'";
            }
            return b;
        }

        /// <summary>
        /// Maps a one-letter activity code to its full name. Any input other than the five codes
        /// returns an empty string.
        /// </summary>
        private string conv_yukfull(string aa)
        {
            string subjsa = "";
            switch (aa)
            {
                case "자":
                    subjsa = "자율활동";
                    break;
                case "동":
                    subjsa = "동아리활동";
                    break;
                case "봉":
                    subjsa = "봉사활동";
                    break;
                case "진":
                    subjsa = "진로활동";
                    break;
                case "안":
                    subjsa = "안전한생활";
                    break;
            }
            return subjsa;
        }

        /// <summary>
        /// Aligns 통 with year_table and then copies rows to the per-subject tables, with jindo on.
        /// hakgi 0 covers both terms, 1 term 1 and 2 term 2; other values do nothing.
        /// </summary>
        public void set_tonghapsubj_yeartime_jindo(int hakgi)
        {
            // tongsubj names the tables emptied before the copy. tongsubj2 is passed through as
            // the second list.
            string[] tongsubj = { "바", "슬", "즐" };
            string[] tongsubj2 = { "바", "슬", "즐", "통" };
            
            // hakgi 0 goes through the two-connection form so both terms run in one call. hakgi 1
            // and 2 use the single-connection form, which passes null for the other term.
            if (hakgi == 0)
            {
                OleDbConnection ConnSj1 = new OleDbConnection(ConStr_sj1);
                ConnSj1.Open();

                OleDbConnection ConnSj2 = new OleDbConnection(ConStr_sj2);
                ConnSj2.Open();

                OleDbConnection Conny = new OleDbConnection(ConStr);
                Conny.Open();

                set_tonghapsubj_yeartime_jindo(Conny, ConnSj1, ConnSj2, 0, true, tongsubj, tongsubj2);

                ConnSj1.Close();
                ConnSj2.Close();
                Conny.Close();

            }
            else if (hakgi == 1)
            {
                OleDbConnection ConnSj1 = new OleDbConnection(ConStr_sj1);
                ConnSj1.Open();

                OleDbConnection Conny = new OleDbConnection(ConStr);
                Conny.Open();

                set_tonghapsubj_yeartime_jindo(hakgi, Conny, ConnSj1, true, tongsubj, tongsubj2);

                ConnSj1.Close();
                Conny.Close();
            }
            else if (hakgi == 2)
            {

                OleDbConnection ConnSj2 = new OleDbConnection(ConStr_sj2);
                ConnSj2.Open();

                OleDbConnection Conny = new OleDbConnection(ConStr);
                Conny.Open();

                set_tonghapsubj_yeartime_jindo(hakgi, Conny, ConnSj2, true, tongsubj, tongsubj2);

                ConnSj2.Close();
                Conny.Close();
            }
        }

        /// <summary>
        /// Same dispatch as above, but the caller supplies the table lists, so a different set of
        /// tables can be cleared before the copy.
        /// </summary>
        public void set_tonghapsubj_yeartime_jindo(int hakgi, string[] sss, string[] sssc)
        {
            if (hakgi == 0)
            {
                OleDbConnection ConnSj1 = new OleDbConnection(ConStr_sj1);
                ConnSj1.Open();

                OleDbConnection ConnSj2 = new OleDbConnection(ConStr_sj2);
                ConnSj2.Open();

                OleDbConnection Conny = new OleDbConnection(ConStr);
                Conny.Open();

                set_tonghapsubj_yeartime_jindo(Conny, ConnSj1, ConnSj2, 0, true, sss, sssc);

                ConnSj1.Close();
                ConnSj2.Close();
                Conny.Close();

            }
            else if (hakgi == 1)
            {
                OleDbConnection ConnSj1 = new OleDbConnection(ConStr_sj1);
                ConnSj1.Open();

                OleDbConnection Conny = new OleDbConnection(ConStr);
                Conny.Open();

                set_tonghapsubj_yeartime_jindo(hakgi, Conny, ConnSj1, true, sss, sssc);

                ConnSj1.Close();
                Conny.Close();
            }
            else if (hakgi == 2)
            {

                OleDbConnection ConnSj2 = new OleDbConnection(ConStr_sj2);
                ConnSj2.Open();

                OleDbConnection Conny = new OleDbConnection(ConStr);
                Conny.Open();

                set_tonghapsubj_yeartime_jindo(hakgi, Conny, ConnSj2, true, sss, sssc);

                ConnSj2.Close();
                Conny.Close();
            }
        }

        //연도별 통합교과 아닌 과목 선택하여 기록평어 자동 입력>>
        public void set_tonghapsubj_yeartime(int hakgi)
        {
            // Same alignment as set_tonghapsubj_yeartime_jindo but with jindo false. 통 and
            // year_table are aligned and nothing is copied to the subject tables.
            string[] tongsubj = { "바", "슬", "즐" };
            string[] tongsubj2 = { "바", "슬", "즐", "통" };            

            if (hakgi == 0)
            {
                OleDbConnection ConnSj1 = new OleDbConnection(ConStr_sj1);
                ConnSj1.Open();

                OleDbConnection ConnSj2 = new OleDbConnection(ConStr_sj2);
                ConnSj2.Open();

                OleDbConnection Conny = new OleDbConnection(ConStr);
                Conny.Open();

                set_tonghapsubj_yeartime_jindo(Conny, ConnSj1, ConnSj2, 0, false, tongsubj, tongsubj2);

                ConnSj1.Close();
                ConnSj2.Close();
                Conny.Close();
                
            }
            else if (hakgi == 1)
            {
                OleDbConnection ConnSj1 = new OleDbConnection(ConStr_sj1);
                ConnSj1.Open();

                OleDbConnection Conny = new OleDbConnection(ConStr);
                Conny.Open();

                set_tonghapsubj_yeartime_jindo(hakgi, Conny, ConnSj1, false, tongsubj, tongsubj2);

                ConnSj1.Close();
                Conny.Close();
            }
            else if (hakgi == 2)
            {

                OleDbConnection ConnSj2 = new OleDbConnection(ConStr_sj2);
                ConnSj2.Open();

                OleDbConnection Conny = new OleDbConnection(ConStr);
                Conny.Open();

                set_tonghapsubj_yeartime_jindo(hakgi, Conny, ConnSj2, false, tongsubj, tongsubj2);

                ConnSj2.Close();
                Conny.Close();
            }
        }
        //<<--연도별 통합교과 아닌 과목 선택하여 기록평어 자동 입력

        //연도별 통합교과 아닌 과목 선택하여 기록평어 자동 입력>>
        public void set_tonghapsubj_yeartime(int hakgi, OleDbConnection Conny, OleDbConnection ConnSj)
        {
            // Single-term alignment without the copy, on the caller's connections. A hakgi other
            // than 1 or 2 does nothing, and the connections are left open.
            string[] tongsubj = { "바", "슬", "즐" };
            string[] tongsubj2 = { "바", "슬", "즐", "통" };

            set_tonghapsubj_yeartime_jindo(hakgi, Conny, ConnSj, false, tongsubj, tongsubj2);
        }
        //<<--연도별 통합교과 아닌 과목 선택하여 기록평어 자동 입력

        public int[][] set_tonghapsubj_yeartime_sisu(int st2)
        {
            // Runs the no-copy alignment for both terms first, so the counts below reflect the
            // subjects it has just assigned.
            string[] tongsubj = { "바", "슬", "즐" };
            string[] tongsubj2 = { "바", "슬", "즐", "통" };

            OleDbConnection ConnSj1 = new OleDbConnection(ConStr_sj1);
            ConnSj1.Open();

            OleDbConnection ConnSj2 = new OleDbConnection(ConStr_sj2);
            ConnSj2.Open();

            OleDbConnection Conny = new OleDbConnection(ConStr);
            Conny.Open();

            set_tonghapsubj_yeartime_jindo(Conny, ConnSj1, ConnSj2, 0, false, tongsubj, tongsubj2);

            int[] result = new int[3];
            int[] results = new int[3];
            // The count takes slots with ailsu '1', '4' or '5' whose subject is 바, 슬 or 즐. '통'
            // slots are not counted.
            OleDbCommand cmd = new OleDbCommand("Select ano, asubj From year_table Where ailsu in ('1', '4', '5') and asubj in ('바', '슬', '즐')", Conny);
            OleDbDataReader r = cmd.ExecuteReader();
            while (r.Read())
            {
                // The split uses the st2 argument, not the time_table value. GetInt32 needs ano to
                // be a 32-bit integer column. sindex gives 바 0, 슬 1 and 즐 2, so result[1] counts 슬
                // slots with ano below st2.
                if (r.GetInt32(0) < st2)
                {
                    result[sindex(r[1].ToString())]++;
                }
                else
                {
                    results[sindex(r[1].ToString())]++;
                }
            }
            r.Close();            

            ConnSj1.Close();
            ConnSj2.Close();
            Conny.Close();

            // The first array counts slots below st2 and the second the rest, each ordered 바, 슬,
            // 즐.
            return new int[][] { result, results };
        }

        //연도별 통합교과 아닌 과목 선택하여 기록평어 자동 입력>>
        public void set_tonghapsubj_yeartime_jindo(int hakgi, OleDbConnection Conn_year, OleDbConnection Conn_sj, bool jindo)
        {
            // Single-term dispatch that passes null for the other term's connection. The core
            // method keeps only the connection matching hakgi.
            string[] tongsubj = { "바", "슬", "즐" };
            string[] tongsubj2 = { "바", "슬", "즐", "통" };            

            if (hakgi == 1)
            {
                set_tonghapsubj_yeartime_jindo(Conn_year, Conn_sj, null, hakgi, jindo, tongsubj, tongsubj2);
            }
            else if (hakgi == 2)
            {
                set_tonghapsubj_yeartime_jindo(Conn_year, null, Conn_sj, hakgi, jindo, tongsubj, tongsubj2);
            }
        }
        //<<--연도별 통합교과 아닌 과목 선택하여 기록평어 자동 입력

        //연도별 통합교과 아닌 과목 선택하여 기록평어 자동 입력>>
        public void set_tonghapsubj_yeartime_jindo(int hakgi, OleDbConnection Conn_year, OleDbConnection Conn_sj, bool jindo, string[] sss, string[] sssc)
        {
            // Same single-term dispatch with caller-supplied table lists; hakgi other than 1 or 2
            // does nothing.
            if (hakgi == 1)
            {
                set_tonghapsubj_yeartime_jindo(Conn_year, Conn_sj, null, hakgi, jindo, sss, sssc);
            }
            else if (hakgi == 2)
            {
                set_tonghapsubj_yeartime_jindo(Conn_year, null, Conn_sj, hakgi, jindo, sss, sssc);
            }
        }
        //<<--연도별 통합교과 아닌 과목 선택하여 기록평어 자동 입력

        //연도별 통합교과 아닌 과목 선택하여 기록평어 자동 입력>>
        public void set_tonghapsubj_yeartime_jindo(OleDbConnection Conn_year, OleDbConnection Conn_sj1, OleDbConnection Conn_sj2, int hakgi, bool jindo, string[] sss, string[] sssc)
        {    
            // alisty collects the ano of this term's slots in order and is cleared before each
            // term.
            List<string> alisty = new List<string>(300);
            int i = 0;
            int[] mm;
            // int.Parse throws if st2 is not a whole number, before any table is changed.
            OleDbCommand cmd = new OleDbCommand("Select st2 From time_table Where u1 = '2' ", Conn_year);
            OleDbDataReader r;
            r = cmd.ExecuteReader();
            r.Read();
            int sisu_t2 = int.Parse(r[0].ToString()); //시수이월
            r.Close();

            // ConnSj and strano are parallel arrays. Entry 0 is term 1 with ano < st2, and entry 1
            // is term 2 with ano >= st2.
            OleDbConnection[] ConnSj = new OleDbConnection[] { Conn_sj1, Conn_sj2 };
            string[] strano = new string[2];
            strano[0] = " ano < " + sisu_t2.ToString();
            strano[1] = " ano >= " + sisu_t2.ToString();

            // For a single term the array has one entry, so hakgi 2 rewrites strano[0] to the
            // term-2 range. Any other hakgi, including 0, keeps both entries and uses both
            // connections.
            if (hakgi == 1) { ConnSj = new OleDbConnection[] { Conn_sj1 }; }
            else if (hakgi == 2) { ConnSj = new OleDbConnection[] { Conn_sj2 }; strano[0] = " ano >= " + sisu_t2.ToString(); }

            // A tongbun value of "1" selects the mode in which year_table follows 통's order and
            // positions. Any other value writes 통's subjects back onto the slots in order.
            string tonggbn = IniControl.getIni(".\\smm.ini", "subjindo", "tongbun");

            for (int ss = 0; ss < ConnSj.Length; ss++)
            {
                // mm holds the next sno for each subject table during the copy step, indexed by
                // sindex, and starts at 1 again for each term.
                mm = new int[] { 1, 1, 1 };
                i = 0;
                alisty.Clear();

                // Any ayoung outside the four codes becomes '즐', so every 통 row belongs to a known
                // subject before counting and copying.
                new OleDbCommand("update 통 set ayoung = '즐' where ayoung not in ('통', '바', '슬', '즐')", ConnSj[ss]).ExecuteNonQuery();
                List<string> alist = new List<string>(300);
                List<int> alistd = new List<int>(150);
                List<int> alistb = new List<int>(150);
                List<int> alists = new List<int>(300);
                int f_cnt = 1;

                if (tonggbn == "1")
                {
                    // In mode 1, each '통' slot in year_table, taken by ano, first gets the ayoung
                    // of the 통 row at the same index by sno. The replacing stops when 통 runs out.
                    // This query has no term range, so it walks slots of both terms in ano order.
                    List<string> alists1 = new List<string>(300);
                    OleDbCommand cmd2 = new OleDbCommand("Select ayoung From 통 order by sno", ConnSj[ss]);
                    r = cmd2.ExecuteReader();
                    while (r.Read())
                    {
                        alists1.Add(r[0].ToString());
                    }
                    r.Close();

                    int data_i1 = 0;
                    OleDbCommand cmd5 = new OleDbCommand("Select asubj, ano From year_table where asubj = '통' and ailsu in ('1', '5') order by ano", Conn_year);
                    r = cmd5.ExecuteReader();
                    while (r.Read())
                    {
                        if (data_i1 >= alists1.Count){break;}
                        new OleDbCommand("update year_table set asubj = '" + alists1[data_i1] + "' where ano = " + r[1].ToString(), Conn_year).ExecuteNonQuery();
                        data_i1++;
                    }
                    r.Close();

                    // Next it collects this term's slots in ano order. f_cnt is the 1-based slot
                    // position, and alistd, alistb and alists gather the positions of 바, 슬 and 즐.
                    // '통' slots still take a position but join no list.
                    OleDbCommand cmd1 = new OleDbCommand("Select ano, asubj, anow From year_table Where " + strano[ss] + " and asubj in ('통', '바', '슬', '즐') and ailsu in ('1', '5') order by ano", Conn_year);
                    r = cmd1.ExecuteReader();
                    while (r.Read())
                    {
                        string asubj = r[1].ToString();
                        alisty.Add(r[0].ToString());
                        alist.Add(asubj);
                        if (asubj == "바")
                        {
                            alistd.Add(f_cnt);
                        }
                        else if (asubj == "슬")
                        {
                            alistb.Add(f_cnt);
                        }
                        else if (asubj == "즐")
                        {
                            alists.Add(f_cnt);
                        }

                        f_cnt++;
                    }
                    r.Close();
                }
                else
                {
                    // In other modes only the ano and asubj of this term's slots are kept, in ano
                    // order, for the write-back below.
                    OleDbCommand cmd1 = new OleDbCommand("Select ano, asubj From year_table Where " + strano[ss] + " and asubj in ('통', '바', '슬', '즐') and ailsu in ('1', '5') order by ano", Conn_year);
                    r = cmd1.ExecuteReader();
                    while (r.Read())
                    {
                        alisty.Add(r[0].ToString());
                        alist.Add(r[1].ToString());
                    }
                    r.Close();
                }                            

                
                // f_max is the current 통 row count. It is compared with the slot count to find
                // slots that have no row.
                int f_max = (int)new OleDbCommand("Select count(sno) From 통", ConnSj[ss]).ExecuteScalar();
                //상위 개수로 교과 수가 결정됨

                if (alist.Count > f_max)
                {
                    // When slots outnumber 통 rows, each extra slot gets a new 통 row numbered after
                    // f_max, with that slot's subject and the fixed '학기말 총정리' text marked 1/1.
                    // Example: 40 rows and 43 slots add sno 41, 42 and 43 with the subjects of
                    // slots 41 to 43.
                    int kk1 = f_max + 1;
                    for (int j = f_max; j < alist.Count; j++)
                    {
                        new OleDbCommand("insert into 통 (sno, ayoung, sdan, ssub, scs, sct) values(" + kk1.ToString() + ", '" + alist[j] + "', '학기말 총정리', '한 학기 동안 배운 내용 총정리하기', '1', '1')", ConnSj[ss]).ExecuteNonQuery();
                        kk1++;
                    }
                }

                if (tonggbn == "1")
                {
                    // Mode 1 then makes each subject's 통 row count at least its position count.
                    // Missing rows are inserted from 2000 for 바, 3000 for 슬 and 4000 for 즐 upward,
                    // so they sort after existing rows and take that subject's last positions.
                    int f_bcnt = (int)new OleDbCommand("Select count(sno) From 통 where ayoung = '바'", ConnSj[ss]).ExecuteScalar();
                    int f_scnt = (int)new OleDbCommand("Select count(sno) From 통 where ayoung = '슬'", ConnSj[ss]).ExecuteScalar();
                    int f_jcnt = (int)new OleDbCommand("Select count(sno) From 통 where ayoung = '즐'", ConnSj[ss]).ExecuteScalar();

                    int lack_cnt = alistd.Count - f_bcnt;
                    if (lack_cnt > 0)
                    {
                        int fromcnt = 2000;
                        for (int aa = 0; aa < lack_cnt; aa++)
                        {
                            new OleDbCommand("insert into 통 (sno, ayoung, sdan, ssub, scs, sct) values(" + fromcnt.ToString() + ", '바', '학기말 총정리', '한 학기 동안 배운 내용 총정리하기', '1', '1')", ConnSj[ss]).ExecuteNonQuery();
                            fromcnt++;
                        }
                    }

                    lack_cnt = alistb.Count - f_scnt;
                    if (lack_cnt > 0)
                    {
                        int fromcnt = 3000;
                        for (int aa = 0; aa < lack_cnt; aa++)
                        {
                            new OleDbCommand("insert into 통 (sno, ayoung, sdan, ssub, scs, sct) values(" + fromcnt.ToString() + ", '슬', '학기말 총정리', '한 학기 동안 배운 내용 총정리하기', '1', '1')", ConnSj[ss]).ExecuteNonQuery();
                            fromcnt++;
                        }
                    }

                    lack_cnt = alists.Count - f_jcnt;
                    if (lack_cnt > 0)
                    {
                        int fromcnt = 4000;
                        for (int aa = 0; aa < lack_cnt; aa++)
                        {
                            new OleDbCommand("insert into 통 (sno, ayoung, sdan, ssub, scs, sct) values(" + fromcnt.ToString() + ", '즐', '학기말 총정리', '한 학기 동안 배운 내용 총정리하기', '1', '1')", ConnSj[ss]).ExecuteNonQuery();
                            fromcnt++;
                        }
                    }

                    // Reassigns sno so that the k-th 통 row of a subject, by current sno, takes
                    // that subject's k-th position. Rows beyond the positions, or with ayoung '통',
                    // are parked from 5001. Updates go by sno2, so rows stay addressable while sno
                    // changes during the read. Example: 바 at [1, 4] and 즐 at [2, 3] give the 바
                    // rows 1 and 4 and the 즐 rows 2 and 3.
                    int kk1 = 5001;
                    int bsno = -1;
                    int ssno = -1;
                    int jsno = -1;
                    int next_sno = 1;
                    OleDbCommand cmd3 = new OleDbCommand("Select sno2, ayoung From 통 order by sno", ConnSj[ss]);
                    r = cmd3.ExecuteReader();
                    while (r.Read())
                    {
                        int to_sno = -1;
                        string ayoung = r[1].ToString();
                        if (ayoung == "즐")
                        {
                            jsno++;
                            if (alists.Count > jsno) { to_sno = alists[jsno]; }
                        }
                        else if (ayoung == "바")
                        {
                            bsno++;
                            if (alistd.Count > bsno) { to_sno = alistd[bsno]; }
                        }
                        else if (ayoung == "슬")
                        {
                            ssno++;
                            if (alistb.Count > ssno) { to_sno = alistb[ssno]; }
                        }
                        if (to_sno != -1)
                        {
                            new OleDbCommand("update 통 set sno = " + to_sno.ToString() + " where sno2 = " + r[0].ToString(), ConnSj[ss]).ExecuteNonQuery();
                            // next_sno counts the rows that were given a position, so the rows parked
                            // above 5000 are then packed right after them. For example, 20 placed
                            // rows put the first parked row at 21. If positions have gaps, the
                            // packed numbers can fall on those gaps' ranges.
                            next_sno++;
                        }
                        else
                        {
                            new OleDbCommand("update 통 set sno = " + kk1.ToString() + " where sno2 = " + r[0].ToString(), ConnSj[ss]).ExecuteNonQuery();
                            kk1++;
                        }
                    }
                    r.Close();
                    // Parked rows are renumbered in old order starting from next_sno.
                    OleDbCommand cmd4 = new OleDbCommand("Select sno2 From 통 where sno > 5000 order by sno", ConnSj[ss]);
                    r = cmd4.ExecuteReader();
                    while (r.Read())
                    {
                        new OleDbCommand("update 통 set sno = " + next_sno.ToString() + " where sno2 = " + r[0].ToString(), ConnSj[ss]).ExecuteNonQuery();
                        next_sno++;
                    }
                    r.Close();
                }
                else
                {
                    // In other modes, the i-th 통 row by sno sets asubj on the i-th slot by ano, so
                    // year_table follows 통's subject order. 통 rows beyond the slot count are not
                    // used.
                    OleDbCommand cmd3 = new OleDbCommand("Select ayoung From 통 order by sno", ConnSj[ss]);
                    r = cmd3.ExecuteReader();
                    while (r.Read())
                    {
                        if (i >= alisty.Count) { break; }
                        new OleDbCommand("update year_table set asubj = '" + r[0].ToString() + "' where ano = " + alisty[i], Conn_year).ExecuteNonQuery();
                        i++;
                    }
                    r.Close();
                }

                // Copy step. 통 is numbered first so that scs and sct are current. The tables named
                // in sss are emptied, and each 통 row is inserted into the table named by its
                // ayoung, with sno taken from that subject's counter in mm.
                if (jindo)
                {
                    set_chasi_subj2("통", ConnSj[ss]); 
                    foreach (string s1 in sss)
                    {
                        new OleDbCommand("delete from " + s1, ConnSj[ss]).ExecuteNonQuery();
                    }

                    OleDbCommand cmd5 = new OleDbCommand("Select ayoung, sdan, ssub, sgs, sgt, sjun, stjun, sil, scs, sct, sp_t, sp_i, sp3, sp2, sp1 From 통 order by sno", ConnSj[ss]);
                    r = cmd5.ExecuteReader();
                    while (r.Read())
                    {
                        // sp_i goes into the SQL without quotes. An empty value becomes SQL null,
                        // and any other value has to be a valid literal as it stands.
                        string findname1 = r[11].ToString();
                        if (findname1 == "")
                        {
                            findname1 = "null";
                        }                        
                        new OleDbCommand("insert into " + r[0].ToString() + " (sdan, ssub, sgs, sgt, sjun, stjun, sil, sno, scs, sct, sp_t, sp_i, sp3, sp2, sp1) values('" + r[1].ToString().Replace("'", "''") + "', '" + r[2].ToString().Replace("'", "''") + "', '" + r[3].ToString().Replace("'", "''") + "', '" + r[4].ToString().Replace("'", "''") + "', '" + r[5].ToString().Replace("'", "''") + "', '" + r[6].ToString().Replace("'", "''") + "', '" + r[7].ToString().Replace("'", "''") + "', " + mm[sindex(r[0].ToString())].ToString() + ", '" + r[8].ToString() + "', '" + r[9].ToString() + "', '" + r[10].ToString().Replace("'", "''") + "', " + findname1 + ", '" + r[12].ToString().Replace("'", "''") + "', '" + r[13].ToString().Replace("'", "''") + "', '" + r[14].ToString().Replace("'", "''") + "')", ConnSj[ss]).ExecuteNonQuery();
                        // sindex returns 0 for 바 and for any value other than 슬 and 즐, so every
                        // such row advances the first counter.
                        mm[sindex(r[0].ToString())]++;
                    }
                    r.Close();
                }
            }//for
        }//function
        //<<--연도별 통합교과 아닌 과목 선택하여 기록평어 자동 입력

        //연도별 통합교과 아닌 과목 선택하여 기록평어 자동 입력>>
        public void set_tonghapsubj_yeartime_sunsu()
        {
            // Opens all three databases for the connection form and closes them after it returns.
            OleDbConnection ConnSj1 = new OleDbConnection(ConStr_sj1);
            ConnSj1.Open();

            OleDbConnection ConnSj2 = new OleDbConnection(ConStr_sj2);
            ConnSj2.Open();

            OleDbConnection Conny = new OleDbConnection(ConStr);
            Conny.Open();

            set_tonghapsubj_yeartime_sunsu(Conny, ConnSj1, ConnSj2);

            ConnSj1.Close();
            ConnSj2.Close();
            Conny.Close();
        }

        /// <summary>
        /// In tongbun modes other than "1", each term's slots that are not listed in tongnae
        /// receive, in ano order, the subjects of 통 rows whose sp_i is empty.
        /// </summary>
        public void set_tonghapsubj_yeartime_sunsu(OleDbConnection Conn_year, OleDbConnection Conn_sj1, OleDbConnection Conn_sj2)
        {
            string tonggbn = IniControl.getIni(".\\smm.ini", "subjindo", "tongbun");
            // Mode "1" returns at once, before time_table is read.
            if (tonggbn == "1") { return; }
            
            OleDbCommand cmd = new OleDbCommand("Select st2 From time_table Where u1 = '2' ", Conn_year);
            OleDbDataReader r;
            r = cmd.ExecuteReader();
            r.Read();
            int sisu_t2 = int.Parse(r[0].ToString()); //시수이월
            r.Close();

            List<string> alist1 = new List<string>(300);
            List<string> alist2 = new List<string>(300);
            List<string> alist1_end = new List<string>(300);
            List<string> alist2_end = new List<string>(300);

            // Collects the sgno values of tongnae rows for the four codes in each term database. A
            // slot whose anow is among them keeps its subject.
            cmd = new OleDbCommand("Select sgno From tongnae where subj in ('바', '슬', '즐', '통')", Conn_sj1);
            r = cmd.ExecuteReader();
            while (r.Read())
            {
                alist1.Add(r[0].ToString());
            }
            r.Close();

            cmd = new OleDbCommand("Select sgno From tongnae where subj in ('바', '슬', '즐', '통')", Conn_sj2);
            r = cmd.ExecuteReader();
            while (r.Read())
            {
                alist2.Add(r[0].ToString());
            }
            r.Close();

            // Subjects of sj1 통 rows with an empty sp_i, in sno order, form the queue handed to
            // the unlisted term-1 slots.
            cmd = new OleDbCommand("Select ayoung, sp_i From 통 order by sno", Conn_sj1);
            r = cmd.ExecuteReader();
            while (r.Read())
            {
                if (r[1].ToString() == "")
                {
                    alist1_end.Add(r[0].ToString());
                }
            }
            r.Close();

            int nnn1 = 0;
            // Only slots whose anow is not in tongnae take the next queued subject. The loop ends
            // when the queue is used up, and later slots stay as they are. Example: queue [바, 즐]
            // with slots A (listed), B, C and D gives B 바 and C 즐, while D keeps its subject.
            cmd = new OleDbCommand("Select anow, ano From year_table where ano < " + sisu_t2.ToString() + " and ailsu in ('1', '5') and asubj in ('즐', '슬', '바', '통') order by ano", Conn_year);
            r = cmd.ExecuteReader();
            while (r.Read())
            {
                if (nnn1 >= alist1_end.Count) { break; }
                string anow = r[0].ToString();
                if (alist1.Contains(anow) == false)
                {
                    new OleDbCommand("update year_table set asubj = '" + alist1_end[nnn1] + "' where ano = " + r[1].ToString(), Conn_year).ExecuteNonQuery();
                    nnn1++;
                }
            }
            r.Close();

            // Same queue-and-assign step for term 2, from sj2's 통 and tongnae and the slots with
            // ano at or above st2.
            cmd = new OleDbCommand("Select ayoung, sp_i From 통 order by sno", Conn_sj2);
            r = cmd.ExecuteReader();
            while (r.Read())
            {
                if (r[1].ToString() == "")
                {
                    alist2_end.Add(r[0].ToString());
                }
            }
            r.Close();

            nnn1 = 0;
            // Term-2 slots take queued subjects only where anow is missing from sj2's tongnae.
            cmd = new OleDbCommand("Select anow, ano From year_table where ano >= " + sisu_t2.ToString() + " and ailsu in ('1', '5') and asubj in ('즐', '슬', '바', '통') order by ano", Conn_year);
            r = cmd.ExecuteReader();
            while (r.Read())
            {
                if (nnn1 >= alist2_end.Count) { break; }
                string anow = r[0].ToString();
                if (alist2.Contains(anow) == false)
                {
                    new OleDbCommand("update year_table set asubj = '" + alist2_end[nnn1] + "' where ano = " + r[1].ToString(), Conn_year).ExecuteNonQuery();
                    nnn1++;
                }
            }
            r.Close();
        }//function

        public void make_hasuljum_jindo_yeartable(OleDbConnection ConnSj, OleDbConnection Conny) //하슐 진도표를 연도별로 저장하는 함수
        {
            // Numbers 통 by sdan first, so the copied rows carry current scs and sct values.
            set_chasi_subj2("통", ConnSj);
            string[] jinfirst = { "바", "슬", "즐" };
            OleDbDataReader r1;

            // Next sno per subject table, starting at 1 and indexed by sindex.
            int[] mm = new int[] { 1, 1, 1 };
            foreach (string ss in jinfirst)
            {
                // Empties 바, 슬 and 즐, so the tables end up holding only rows copied from 통 in this
                // call.
                new OleDbCommand("delete from " + ss, ConnSj).ExecuteNonQuery();
            }
            OleDbCommand cmd1 = new OleDbCommand("Select ayoung, sdan, ssub, sgs, sgt, sjun, stjun, sil, scs, sct, sp_t, sp_i, sgno, sp3, sp2, sp1 From 통 order by sno", ConnSj);
            r1 = cmd1.ExecuteReader();
            while (r1.Read())
            {

                string findname = r1[11].ToString();
                string findgno = r1[12].ToString();

                // An empty sp_i is written as the unquoted word null. sgno is also copied, which
                // is what update_chasi_tong_selectedsubj matches on.
                if (findname == "") { findname = "null"; }
                new OleDbCommand("insert into " + r1[0].ToString() + " (sdan, ssub, sgs, sgt, sjun, stjun, sil, sno, scs, sct, sp_t, sp_i, sgno, sp3, sp2, sp1) values('" + r1[1].ToString().Replace("'", "''") + "', '" + r1[2].ToString().Replace("'", "''") + "', '" + r1[3].ToString().Replace("'", "''") + "', '" + r1[4].ToString().Replace("'", "''") + "', '" + r1[5].ToString().Replace("'", "''") + "', '" + r1[6].ToString().Replace("'", "''") + "', '" + r1[7].ToString().Replace("'", "''") + "', " + mm[sindex(r1[0].ToString())].ToString() + ", '" + r1[8].ToString() + "', '" + r1[9].ToString() + "', '" + r1[10].ToString().Replace("'", "''") + "', " + findname + ", '" + findgno + "', '" + r1[13].ToString().Replace("'", "''") + "', '" + r1[14].ToString().Replace("'", "''") + "', '" + r1[15].ToString().Replace("'", "''") + "' )", ConnSj).ExecuteNonQuery();
                mm[sindex(r1[0].ToString())]++;
            }
            r1.Close();
            // Every year_table slot whose anow equals a 통 row's sgno takes that row's ayoung.
            // Slots with no matching sgno keep their subject.
            OleDbCommand cmd2 = new OleDbCommand("Select ayoung, sgno From 통 order by sno", ConnSj);
            r1 = cmd2.ExecuteReader();
            while (r1.Read())
            {
                new OleDbCommand("update year_table set asubj = '" + r1[0].ToString() + "' where anow = '" + r1[1].ToString() + "'", Conny).ExecuteNonQuery();
            }
            r1.Close();
        }//function

        /// <summary>
        /// Index of a subject in the three-place counters: 즐 is 2, 슬 is 1 and every other value is
        /// 0.
        /// </summary>
        private int sindex(string ssubj)
        {
            if (ssubj == "즐") { return 2; }
            else if (ssubj == "슬") { return 1; }
            return 0;
        }

        /// <summary>
        /// Moves one 통 row from subj1's subject to subj2's, judging each subject by its first
        /// character. Nothing changes for empty input, for tongbun "1", for a first character
        /// outside 바, 슬 and 즐, or for a hakgi other than "1" or "2".
        /// </summary>
        public void set_tonghap_change_subj(string subj1, string subj2, string hakgi)
        {
            if (subj2 == "" || subj1 == "") { return; }
            string tonggbn = IniControl.getIni(".\\smm.ini", "subjindo", "tongbun");
            if (tonggbn == "1") { return; }
            
            List<string> jin_list = new List<string>();
            jin_list.Add("바");
            jin_list.Add("슬");
            jin_list.Add("즐");
            // Only the first character is compared, so subj1 and subj2 can be longer names that
            // begin with a subject code.
            string b1 = subj1[0].ToString();
            string b2 = subj2[0].ToString();
            if (jin_list.Contains(b1) == false || jin_list.Contains(b2) == false) { return; }

            if (hakgi == "1")
            {
                OleDbConnection ConnSj1 = new OleDbConnection(ConStr_sj1);
                ConnSj1.Open();
                set_tonghap_change_subj(subj1, subj2, ConnSj1);
                ConnSj1.Close();
            }
            else if (hakgi == "2")
            {
                OleDbConnection ConnSj2 = new OleDbConnection(ConStr_sj2);
                ConnSj2.Open();
                set_tonghap_change_subj(subj1, subj2, ConnSj2);
                ConnSj2.Close();
            }
        }

        /// <summary>
        /// The checks are repeated here because this form can be called directly with the caller's
        /// own connection.
        /// </summary>
        public void set_tonghap_change_subj(string subj1, string subj2, OleDbConnection ConnSj)
        {
            if (subj2 == "" || subj1 == "") { return; }
            string tonggbn = IniControl.getIni(".\\smm.ini", "subjindo", "tongbun");
            if (tonggbn == "1") { return; }            
            string b1 = subj1[0].ToString();
            string b2 = subj2[0].ToString();            
            List<string> jin_list = new List<string>();
            jin_list.Add("바");
            jin_list.Add("슬");
            jin_list.Add("즐");
            if (jin_list.Contains(b1) == false || jin_list.Contains(b2) == false) { return; }

            string a_no = "";
            // Takes the lowest-sno 통 row of the first subject that has a non-empty sgno and sdan
            // '학기말 총정리' or '담임 재량', and changes only that row. sgno <> '' is not true for null, so
            // rows without sgno are skipped. Example: subj1 starting with 슬 and subj2 starting
            // with 즐 relabel one such 슬 row as 즐.
            OleDbCommand cmd = new OleDbCommand("Select sno From 통 Where ayoung = '" + b1 + "' and  sgno <> '' and sdan in ('학기말 총정리', '담임 재량') order by sno", ConnSj);
            OleDbDataReader r;
            r = cmd.ExecuteReader();
            while (r.Read())
            {
                a_no = r[0].ToString();
                break;
            }
            r.Close();
            if (a_no != "")
            {
                new OleDbCommand("update 통 set ayoung = '" + b2 + "' where sno = " + a_no, ConnSj).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Rearranges 통 in one or both term databases to match year_table. year_table.mdb is opened
        /// for every hakgi, but only 0, 1 and 2 touch a term database.
        /// </summary>
        public void arrange_tong_sj_from_yeartable(int hakgi)
        {
            OleDbConnection Conny = new OleDbConnection(ConStr);
            Conny.Open();
            if (hakgi == 0)
            {
                OleDbConnection ConnSj1 = new OleDbConnection(ConStr_sj1);
                ConnSj1.Open();
                OleDbConnection ConnSj2 = new OleDbConnection(ConStr_sj2);
                ConnSj2.Open();
                arrange_tong_sj_from_yeartable(1, ConnSj1, Conny);
                arrange_tong_sj_from_yeartable(2, ConnSj2, Conny);
                ConnSj1.Close();
                ConnSj2.Close();
            }
            else if (hakgi == 1)
            {
                OleDbConnection ConnSj1 = new OleDbConnection(ConStr_sj1);
                ConnSj1.Open();
                arrange_tong_sj_from_yeartable(1, ConnSj1, Conny);
                ConnSj1.Close();
            }
            else if (hakgi == 2)
            {
                OleDbConnection ConnSj2 = new OleDbConnection(ConStr_sj2);
                ConnSj2.Open();
                arrange_tong_sj_from_yeartable(2, ConnSj2, Conny);
                ConnSj2.Close();
            }
            Conny.Close();
        }

        /// <summary>
        /// Same rearrangement as mode 1 of the core alignment, except that positions count only the
        /// term's 바, 슬 and 즐 slots and year_table is only read.
        /// </summary>
        public void arrange_tong_sj_from_yeartable(int hakgi, OleDbConnection ConnSj, OleDbConnection Conny)
        {
            string sss;
            OleDbDataReader r;
            List<int> alistd = new List<int>(150);
            List<int> alistb = new List<int>(150);
            List<int> alists = new List<int>(300);            
            int f_cnt = 1;
            OleDbCommand cmd4 = new OleDbCommand("Select st2 From time_table Where u1 = '2' ", Conny);
            r = cmd4.ExecuteReader();
            r.Read();
            int sisu_t2 = int.Parse(r[0].ToString()); //시수이월
            r.Close();
            // hakgi 1 takes ano below st2 and any other value takes the rest.
            if(hakgi == 1){
                sss = "Select ano, asubj, anow From year_table Where ano < " + sisu_t2.ToString() + " and asubj in ('바', '슬', '즐') and ailsu in ('1', '5') order by ano";
            }
            else{
                sss = "Select ano, asubj, anow From year_table Where ano >= " + sisu_t2.ToString() + " and asubj in ('바', '슬', '즐') and ailsu in ('1', '5') order by ano";
            }
            OleDbCommand cmd = new OleDbCommand(sss, Conny);
            r = cmd.ExecuteReader();
            // Positions are 1-based over the selected slots in ano order. Example: 바, 즐, 바 give
            // alistd [1, 3] and alists [2].
            while (r.Read())
            {
                string asubj = r[1].ToString();                
                if (asubj == "바")
                {
                    alistd.Add(f_cnt);
                }
                else if (asubj == "슬")
                {
                    alistb.Add(f_cnt);
                }
                else if (asubj == "즐")
                {
                    alists.Add(f_cnt);
                }
                f_cnt++;
            }
            r.Close();
            // Shortfalls per subject are inserted from 2000, 3000 and 4000 upward, so the new rows
            // sort after existing ones and fill each subject's last positions.
            sss = "Select count(sno) From 통 where ayoung = '바'";
            int ic1 = (int)new OleDbCommand(sss, ConnSj).ExecuteScalar();
            int lack_cnt = alistd.Count - ic1;
            if (lack_cnt > 0)
            {
                int fromcnt = 2000;
                for (int aa = 0; aa < lack_cnt; aa++)
                {
                    new OleDbCommand("insert into 통 (sno, ayoung, sdan, ssub, scs, sct) values(" + fromcnt.ToString() + ", '바', '학기말 총정리', '한 학기 동안 배운 내용 총정리하기', '1', '1')", ConnSj).ExecuteNonQuery();
                    fromcnt++;
                }
            }
            sss = "Select count(sno) From 통 where ayoung = '슬'";
            ic1 = (int)new OleDbCommand(sss, ConnSj).ExecuteScalar();
            lack_cnt = alistb.Count - ic1;
            if (lack_cnt > 0)
            {
                int fromcnt = 3000;
                for (int aa = 0; aa < lack_cnt; aa++)
                {
                    new OleDbCommand("insert into 통 (sno, ayoung, sdan, ssub, scs, sct) values(" + fromcnt.ToString() + ", '슬', '학기말 총정리', '한 학기 동안 배운 내용 총정리하기', '1', '1')", ConnSj).ExecuteNonQuery();
                    fromcnt++;
                }
            }
            sss = "Select count(sno) From 통 where ayoung = '즐'";
            ic1 = (int)new OleDbCommand(sss, ConnSj).ExecuteScalar();
            lack_cnt = alists.Count - ic1;
            if (lack_cnt > 0)
            {
                int fromcnt = 4000;
                for (int aa = 0; aa < lack_cnt; aa++)
                {
                    new OleDbCommand("insert into 통 (sno, ayoung, sdan, ssub, scs, sct) values(" + fromcnt.ToString() + ", '즐', '학기말 총정리', '한 학기 동안 배운 내용 총정리하기', '1', '1')", ConnSj).ExecuteNonQuery();
                    fromcnt++;
                }
            }
            // The k-th 통 row of a subject by sno takes that subject's k-th position. Other rows
            // park from 5001 and are then packed from next_sno, which equals the number of placed
            // rows plus one.
            int kk1 = 5001;
            int bsno = -1;
            int ssno = -1;
            int jsno = -1;
            int next_sno = 1;
            sss = "Select sno2, ayoung From 통 order by sno";
            OleDbCommand cmd3 = new OleDbCommand(sss, ConnSj);
            r = cmd3.ExecuteReader();
            while (r.Read())
            {
                int to_sno = -1;
                string ayoung = r[1].ToString();
                if (ayoung == "즐")
                {
                    jsno++;
                    if (alists.Count > jsno) { to_sno = alists[jsno]; }
                }
                else if (ayoung == "바")
                {
                    bsno++;
                    if (alistd.Count > bsno) { to_sno = alistd[bsno]; }
                }
                else if (ayoung == "슬")
                {
                    ssno++;
                    if (alistb.Count > ssno) { to_sno = alistb[ssno]; }
                }
                if (to_sno != -1)
                {
                    new OleDbCommand("update 통 set sno = " + to_sno.ToString() + " where sno2 = " + r[0].ToString(), ConnSj).ExecuteNonQuery();
                    next_sno++;
                }
                else
                {
                    new OleDbCommand("update 통 set sno = " + kk1.ToString() + " where sno2 = " + r[0].ToString(), ConnSj).ExecuteNonQuery();
                    kk1++;
                }
            }
            r.Close();

            // Parked rows are packed in their parked order directly after the placed count.
            sss = "Select sno2 From 통 where sno > 5000 order by sno";
            OleDbCommand cmd5 = new OleDbCommand(sss, ConnSj);
            r = cmd5.ExecuteReader();
            while (r.Read())
            {
                new OleDbCommand("update 통 set sno = " + next_sno.ToString() + " where sno2 = " + r[0].ToString(), ConnSj).ExecuteNonQuery();
                next_sno++;
            }
            r.Close();
        }//function

        /// <summary>
        /// Numbers each listed table in sj1, in sj2, or in both when hakgi is 0. Other hakgi values
        /// do nothing.
        /// </summary>
        public void set_chasi_subj2(List<string> subj_list, int hakgi)
        {
            if (hakgi == 0)
            {
                OleDbConnection ConnSj1 = new OleDbConnection(ConStr_sj1);
                ConnSj1.Open();
                OleDbConnection ConnSj2 = new OleDbConnection(ConStr_sj2);
                ConnSj2.Open();

                foreach (string ss in subj_list)
                {
                    set_chasi_subj2(ss, ConnSj1);
                    set_chasi_subj2(ss, ConnSj2);
                }
                ConnSj1.Close();
                ConnSj2.Close();
            }
            else if (hakgi == 1)
            {
                OleDbConnection ConnSj1 = new OleDbConnection(ConStr_sj1);
                ConnSj1.Open();
                foreach (string ss in subj_list)
                {
                    set_chasi_subj2(ss, ConnSj1);
                }
                ConnSj1.Close();
            }
            else if (hakgi == 2)
            {
                OleDbConnection ConnSj2 = new OleDbConnection(ConStr_sj2);
                ConnSj2.Open();
                foreach (string ss in subj_list)
                {
                    set_chasi_subj2(ss, ConnSj2);
                }
                ConnSj2.Close();
            }
        }

        /// <summary>
        /// Numbers each listed table on the caller's connection, which is left open.
        /// </summary>
        public void set_chasi_subj2(List<string> subj_list, OleDbConnection Conn)
        {
            foreach (string ss in subj_list)
            {
                set_chasi_subj2(ss, Conn);
            }
        }

        /// <summary>
        /// Numbers a table by sdan in two passes. The first counts the rows of each sdan in sno
        /// order. The second gives each row its running index within its group as scs and the group
        /// size as sct. Example: sdan X at sno 1, 2 and 5 gives 1/3, 2/3 and 3/3. An empty subj
        /// returns at once.
        /// </summary>
        public void set_chasi_subj2(string subj, OleDbConnection Conn)
        {
            if (subj == "") { return; }
            // 창 is grouped by sdan together with sgs, so it is sent to its own routine.
            if (subj == "창")
            {
                set_chasi_subj2_chang(subj, Conn);
                return;
            }
            // alist, alistn and alistf are parallel lists: the distinct sdan values, each group's
            // total, and how many numbers each group has handed out so far.
            List<string> alist = new List<string>(100);
            List<int> alistn = new List<int>(100);
            List<int> alistf = new List<int>(100);

            OleDbCommand cmd = new OleDbCommand("Select sno, sdan From " + subj + " order by sno", Conn);
            OleDbDataReader r;
            r = cmd.ExecuteReader();
            while (r.Read())
            {
                if (alist.Contains(r[1].ToString()))
                {
                    alistn[alist.IndexOf(r[1].ToString())]++;
                }
                else
                {
                    alist.Add(r[1].ToString());
                    alistn.Add(1);
                    alistf.Add(0);
                }
            }
            r.Close();

            OleDbCommand cmd1 = new OleDbCommand("Select sno, sdan From " + subj + " order by sno", Conn);
            r = cmd1.ExecuteReader();
            while (r.Read())
            {
                // Each '학기말 총정리' row stands alone as 1/1. Rows with an empty sdan form one group
                // of their own.
                if ("학기말 총정리" == r[1].ToString())
                {
                    new OleDbCommand("update " + subj + " set scs = '1', sct = '1' Where sno = " + r[0].ToString(), Conn).ExecuteNonQuery();
                }
                else
                {
                    // IndexOf finds the group built in the first pass. Both passes read the same
                    // table in sno order, so every sdan met here was already counted.
                    int aa1 = alist.IndexOf(r[1].ToString());
                    alistf[aa1]++;
                    new OleDbCommand("update " + subj + " set scs = '" + alistf[aa1].ToString() + "', sct = '" + alistn[aa1].ToString() + "' Where sno = " + r[0].ToString(), Conn).ExecuteNonQuery();
                }
            }
            r.Close();
        }


        /// <summary>
        /// Works like set_chasi_subj2, but the group key is sdan followed by sgs, so the same sdan
        /// under two activities forms two groups. It numbers every row whatever its sno, and rows
        /// with an empty sdan are grouped together rather than set to 1/1.
        /// </summary>
        public void set_chasi_subj2_chang(string subj, OleDbConnection Conn)
        {
            if (subj == "") { return; }
            List<string> alist = new List<string>(100);
            List<int> alistn = new List<int>(100);
            List<int> alistf = new List<int>(100);

            OleDbCommand cmd = new OleDbCommand("Select sno, sdan, sgs From " + subj + " order by sno", Conn);
            OleDbDataReader r;
            string ccc;
            r = cmd.ExecuteReader();
            while (r.Read())
            {
                // The key is a plain concatenation with no separator between sdan and sgs.
                ccc = r[1].ToString() + r[2].ToString();
                if (alist.Contains(ccc))
                {
                    alistn[alist.IndexOf(ccc)]++;
                }
                else
                {
                    alist.Add(ccc);
                    alistn.Add(1);
                    alistf.Add(0);
                }
            }
            r.Close();

            OleDbCommand cmd1 = new OleDbCommand("Select sno, sdan, sgs From " + subj + " order by sno", Conn);
            r = cmd1.ExecuteReader();
            while (r.Read())
            {
                if ("학기말 총정리" == r[1].ToString())
                {
                    new OleDbCommand("update " + subj + " set scs = '1', sct = '1' Where sno = " + r[0].ToString(), Conn).ExecuteNonQuery();
                }
                else
                {
                    string ccc1 = r[1].ToString() + r[2].ToString();
                    int aa1 = alist.IndexOf(ccc1);
                    alistf[aa1]++;
                    new OleDbCommand("update " + subj + " set scs = '" + alistf[aa1].ToString() + "', sct = '" + alistn[aa1].ToString() + "' Where sno = " + r[0].ToString(), Conn).ExecuteNonQuery();
                }
            }
            r.Close();
        }

        /// <summary>
        /// Numbers 통 in the chosen database or databases, then copies 통's scs and sct to the
        /// subject tables once for each entry in subj_list. Other hakgi values do nothing.
        /// </summary>
        public void set_chasi_subj2_update_tong_chasi(List<string> subj_list, int hakgi)
        {
            if (hakgi == 0)
            {
                OleDbConnection ConnSj1 = new OleDbConnection(ConStr_sj1);
                ConnSj1.Open();
                OleDbConnection ConnSj2 = new OleDbConnection(ConStr_sj2);
                ConnSj2.Open();

                set_chasi_subj2("통", ConnSj1);
                set_chasi_subj2("통", ConnSj2);

                foreach (string ss in subj_list)
                {
                    update_chasi_tong_selectedsubj(ss, ConnSj1);
                    update_chasi_tong_selectedsubj(ss, ConnSj2);
                }
                ConnSj1.Close();
                ConnSj2.Close();
            }
            else if (hakgi == 1)
            {
                OleDbConnection ConnSj1 = new OleDbConnection(ConStr_sj1);
                ConnSj1.Open();

                set_chasi_subj2("통", ConnSj1);

                foreach (string ss in subj_list)
                {
                    update_chasi_tong_selectedsubj(ss, ConnSj1);
                }
                ConnSj1.Close();
            }
            else if (hakgi == 2)
            {
                OleDbConnection ConnSj2 = new OleDbConnection(ConStr_sj2);
                ConnSj2.Open();

                set_chasi_subj2("통", ConnSj2);

                foreach (string ss in subj_list)
                {
                    update_chasi_tong_selectedsubj(ss, ConnSj2);
                }
                ConnSj2.Close();
            }
        }

        /// <summary>
        /// Loop form of numbering for one table. It runs up to 100 passes, and each pass numbers
        /// the group of the lowest unnumbered sno. Rows with an empty sdan, '학기말 총정리' or '담임 재량'
        /// are each 1/1. Any other sdan groups every row with that text across the whole table.
        /// </summary>
        public void set_chasi_subj(string subj, OleDbConnection Conn)
        {
            string aa = "";
            string bb = "";
            List<string> chasi_list = new List<string>(100);
            int kk = 0;

            // Clearing scs and sct first lets '' mark the rows that still need numbers.
            new OleDbCommand("update " + subj + " set scs ='', sct=''", Conn).ExecuteNonQuery();
            while (true)
            {
                kk++;
                // With the pass cap, a table with more than 100 groups keeps '' on the groups not
                // reached.
                if (kk > 100) { break; }
                OleDbCommand cmd = new OleDbCommand("Select sno, sdan From " + subj + " where scs = '' and sct = '' order by sno", Conn);
                OleDbDataReader r;
                r = cmd.ExecuteReader();
                if (r.HasRows)
                {
                    r.Read();
                    aa = r[1].ToString();
                    bb = r[0].ToString();
                }
                else
                {
                    r.Close();
                    break;
                }                

                r.Close();

                if (aa != "" && aa != "학기말 총정리" && aa != "담임 재량")
                {
                    OleDbCommand cmd1 = new OleDbCommand("Select sno From " + subj + " where sdan = '" + aa.Replace("'", "''") + "'  order by sno", Conn);
                    r = cmd1.ExecuteReader();
                    chasi_list.Clear();
                    while (r.Read())
                    {
                        chasi_list.Add(r[0].ToString());
                    }
                    r.Close();

                    int jcnt = chasi_list.Count;
                    if (jcnt > 0)
                    {
                        for (int i = 1; i <= jcnt; i++)
                        {
                            new OleDbCommand("update " + subj + " set scs = '" + i.ToString() + "', sct = '" + jcnt.ToString() + "' Where sno = " + chasi_list[i - 1], Conn).ExecuteNonQuery();
                        }
                    }
                }
                else
                {
                    new OleDbCommand("update " + subj + " set scs = '1', sct = '1' Where sno = " + bb, Conn).ExecuteNonQuery();                    
                }
            }//while>>
        }//function>>

        /// <summary>
        /// For every 통 row, sets scs and sct on the rows of the table named by its ayoung that
        /// share its sgno. Subject tables filled by the copy step thereby pick up 통's numbering,
        /// and rows with no matching sgno are left unchanged.
        /// </summary>
        public void update_chasi_tong_selectedsubj(string subj, OleDbConnection Conn)
        {
            OleDbCommand cmd;
            OleDbDataReader r;
            cmd = new OleDbCommand("Select ayoung, scs, sct, sgno  From 통 order by sno", Conn);
            r = cmd.ExecuteReader();
            while (r.Read())
            {
                string gtchk = r[3].ToString();
                new OleDbCommand("update " + r[0].ToString() + " set scs = '" + r[1].ToString() + "', sct = '" + r[2].ToString() + "' where sgno = '" + gtchk + "'", Conn).ExecuteNonQuery();
            }
            r.Close();
        }

    }
}
