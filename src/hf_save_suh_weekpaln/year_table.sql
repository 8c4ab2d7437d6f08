CREATE TABLE time_table(u1 TEXT, stw INTEGER);
INSERT INTO time_table VALUES('2', 20);
CREATE TABLE year_table(ano INTEGER, aweekt INTEGER, ailsu TEXT);
INSERT INTO year_table VALUES(1, 1, '1'), (2, 2, '1'), (3, 2, '2'), (4, 3, '4'), (5, 20, '5'), (6, 21, '2'), (7, 22, '1');
