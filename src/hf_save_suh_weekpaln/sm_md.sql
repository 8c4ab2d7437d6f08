CREATE TABLE ypone(pw INTEGER, pd TEXT, pm TEXT);
INSERT INTO ypone VALUES(1, '3.2~3.6', '3'), (2, '3.9~3.13', '3'), (3, '3.30~4.3', '4');
CREATE TABLE yptwo(pw INTEGER, pd TEXT, pm TEXT);
INSERT INTO yptwo VALUES(20, '8.24~8.28', '8'), (21, '8.31~9.4', '9'), (22, '9.7~9.11', '9');
