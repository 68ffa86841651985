-- changche.mdb: the source rows of the four creative activities.
create table 자율활동 (sno integer, sdan text, ssub text, sjun text, stjun text, sgt text, y_h text, y_r text, y_st text, y1 text, y2 text, y3 text, y4 text, y5 text, y6 text);
create table 동아리활동 (sno integer, sdan text, ssub text, sjun text, stjun text, sgt text, y_h text, y_r text, y_st text, y1 text, y2 text, y3 text, y4 text, y5 text, y6 text);
create table 봉사활동 (sno integer, sdan text, ssub text, sjun text, stjun text, sgt text, y_h text, y_r text, y_st text, y1 text, y2 text, y3 text, y4 text, y5 text, y6 text);
create table 진로활동 (sno integer, sdan text, ssub text, sjun text, stjun text, sgt text, y_h text, y_r text, y_st text, y1 text, y2 text, y3 text, y4 text, y5 text, y6 text);
