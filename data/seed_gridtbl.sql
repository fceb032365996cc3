-- Builds the GridTbl rows of the seeded questions from questions + property_values, as
-- ClsDB.AddGridTbl does: K1015 = series.sort of the file name's key (GetSortNO: part [2] of the
-- file name split at '_') for 収録データ, '9010' otherwise; K<type_id> = the property value.
-- Only questions that have no GridTbl row yet are added. The dates are copied as text
-- (GridTbl.created/modified are nvarchar).
WITH f1 AS (SELECT id, substr(filename, instr(filename, '_') + 1) AS r FROM questions),
     f2 AS (SELECT id, substr(r, instr(r, '_') + 1) AS r FROM f1 WHERE instr(r, '_') > 0),
     k  AS (SELECT id, CASE WHEN instr(r, '_') > 0 THEN substr(r, 1, instr(r, '_') - 1) ELSE r END AS keyid
              FROM f2)
INSERT INTO GridTbl (id, title, category_code, my_flg, filename, created, modified, K1015,
    K1001, K1002, K1003, K1004, K1005, K1006, K1007, K1008, K1009, K1010,
    K1011, K1012, K1013, K1014, K1016, K1017, K1018, K1019, K1020, K1021,
    K1022, K1023, K1024, K1025, K1026, K1027, K1028, K1029, K1030)
SELECT q.id, q.title, q.category_code, q.my_flg, q.filename, q.created, q.modified,
    CASE WHEN q.my_flg = '収録データ'
         THEN (SELECT CAST(s.sort AS TEXT) FROM series s JOIN k ON k.keyid = s.keyid WHERE k.id = q.id)
         ELSE '9010' END,
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1001),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1002),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1003),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1004),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1005),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1006),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1007),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1008),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1009),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1010),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1011),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1012),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1013),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1014),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1016),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1017),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1018),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1019),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1020),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1021),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1022),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1023),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1024),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1025),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1026),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1027),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1028),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1029),
    (SELECT value FROM property_values v WHERE v.question_id = q.id AND v.type_id = 1030)
FROM questions q
WHERE q.id NOT IN (SELECT id FROM GridTbl);
