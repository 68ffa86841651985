-- year_table.mdb: the year timetable, one row a period in ano order, and the semester boundary.
create table year_table (ano integer primary key, asubj text, ailsu text, anow text);
create table time_table (u1 text, st2 text);
