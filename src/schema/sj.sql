-- sj1.mdb and sj2.mdb: the lesson plans of semester 1 and semester 2.
create table 창 (sno integer, sgs text, sdan text, ssub text, sjun text, stjun text, scs text, sct text);
create table 통 (sno2 integer primary key autoincrement, sno integer, ayoung text, sdan text, ssub text, sgs text, sgt text, sjun text, stjun text, sil text, scs text, sct text, sp_t text, sp_i numeric, sp3 text, sp2 text, sp1 text, sgno text);
create table 바 (sno integer, sdan text, ssub text, sgs text, sgt text, sjun text, stjun text, sil text, scs text, sct text, sp_t text, sp_i numeric, sp3 text, sp2 text, sp1 text, sgno text);
create table 슬 (sno integer, sdan text, ssub text, sgs text, sgt text, sjun text, stjun text, sil text, scs text, sct text, sp_t text, sp_i numeric, sp3 text, sp2 text, sp1 text, sgno text);
create table 즐 (sno integer, sdan text, ssub text, sgs text, sgt text, sjun text, stjun text, sil text, scs text, sct text, sp_t text, sp_i numeric, sp3 text, sp2 text, sp1 text, sgno text);
create table tongnae (sgno text, subj text);
