-- Provided data ("収録データ") for SCIENCE, read after repository.sql into SCIENCE\Repository.sdf.
-- Same layout as seed_math.sql. SCIENCE questions have three parts (Que, Col = 解答欄, Ans), and its
-- paths are 学年＞単元名＞章名＞節名 (property types 1030, 1017, 1018, 1019), plus 領域 (1002).
-- GetPrintDataSetGrid hides SCIENCE prints whose category code starts with 1-4, so the print
-- categories of the junior-high grades are 5, 6, 7 (Form_PrintMentenance opens "6-1" on load).

INSERT INTO series (id, sort, name, display, bunrui, simbol, instal, school, keyid) VALUES
    (1001, 1010, '生物の観察と分類', '生物の観察と分類', 'TB', 'R01', 1, '中学校', 'R01'),
    (1002, 1020, '物質の性質',       '物質の性質',       'TB', 'R02', 1, '中学校', 'R02');

INSERT INTO questions (id, title, category_code, my_flg, created, modified, filename, uppdate) VALUES
    (16100001, '花のつくり',     '1-1-1-1', '収録データ', '2016-04-01 09:00:00', '2016-04-01 09:00:00', 'S_2016_R01_001.docx', NULL),
    (16100002, '植物の分類',     '1-1-1-2', '収録データ', '2016-04-01 09:00:00', '2016-04-01 09:00:00', 'S_2016_R01_002.docx', NULL),
    (16100003, '密度の求め方',   '1-2-1-1', '収録データ', '2016-04-01 09:00:00', '2016-04-01 09:00:00', 'S_2016_R02_001.docx', NULL);

INSERT INTO property_values (id, question_id, type_id, value, created, modified)
SELECT NULL, q, t, v, '2016-04-01 09:00:00', '2016-04-01 09:00:00' FROM (
              SELECT 16100001 AS q, 1001 AS t, '理科' AS v
    UNION ALL SELECT 16100001, 1002, '生命'
    UNION ALL SELECT 16100001, 1003, '中学校'
    UNION ALL SELECT 16100001, 1004, '2016'
    UNION ALL SELECT 16100001, 1005, '教科書'
    UNION ALL SELECT 16100001, 1006, 'くり返しワーク'
    UNION ALL SELECT 16100001, 1007, '008'
    UNION ALL SELECT 16100001, 1008, '練習問題'
    UNION ALL SELECT 16100001, 1010, '1'
    UNION ALL SELECT 16100001, 1011, '1年理科'
    UNION ALL SELECT 16100001, 1012, '自社著作'
    UNION ALL SELECT 16100001, 1030, '１年'
    UNION ALL SELECT 16100001, 1017, '単元１　いろいろな生物とその共通点'
    UNION ALL SELECT 16100001, 1018, '１章　生物の観察と分類'
    UNION ALL SELECT 16100001, 1019, '花のつくり'
    UNION ALL SELECT 16100001, 1016, '知識'
    UNION ALL SELECT 16100001, 1021, '花 めしべ おしべ'
    UNION ALL SELECT 16100001, 1022, '基本'
    UNION ALL SELECT 16100002, 1001, '理科'
    UNION ALL SELECT 16100002, 1002, '生命'
    UNION ALL SELECT 16100002, 1003, '中学校'
    UNION ALL SELECT 16100002, 1004, '2016'
    UNION ALL SELECT 16100002, 1005, '教科書'
    UNION ALL SELECT 16100002, 1006, 'くり返しワーク'
    UNION ALL SELECT 16100002, 1007, '010'
    UNION ALL SELECT 16100002, 1008, '練習問題'
    UNION ALL SELECT 16100002, 1010, '2'
    UNION ALL SELECT 16100002, 1011, '1年理科'
    UNION ALL SELECT 16100002, 1012, '自社著作'
    UNION ALL SELECT 16100002, 1030, '１年'
    UNION ALL SELECT 16100002, 1017, '単元１　いろいろな生物とその共通点'
    UNION ALL SELECT 16100002, 1018, '１章　生物の観察と分類'
    UNION ALL SELECT 16100002, 1019, '植物の分類'
    UNION ALL SELECT 16100002, 1016, '知識'
    UNION ALL SELECT 16100002, 1021, '種子植物 分類'
    UNION ALL SELECT 16100002, 1022, '標準'
    UNION ALL SELECT 16100003, 1001, '理科'
    UNION ALL SELECT 16100003, 1002, '粒子<物質>'
    UNION ALL SELECT 16100003, 1003, '中学校'
    UNION ALL SELECT 16100003, 1004, '2016'
    UNION ALL SELECT 16100003, 1005, '問題集'
    UNION ALL SELECT 16100003, 1006, '定期テスト対策問題集'
    UNION ALL SELECT 16100003, 1007, '031'
    UNION ALL SELECT 16100003, 1008, '問'
    UNION ALL SELECT 16100003, 1010, '1'
    UNION ALL SELECT 16100003, 1011, '1年理科'
    UNION ALL SELECT 16100003, 1012, '自社著作'
    UNION ALL SELECT 16100003, 1030, '１年'
    UNION ALL SELECT 16100003, 1017, '単元２　身のまわりの物質'
    UNION ALL SELECT 16100003, 1018, '１章　物質の性質'
    UNION ALL SELECT 16100003, 1019, '密度'
    UNION ALL SELECT 16100003, 1016, '計算'
    UNION ALL SELECT 16100003, 1021, '密度 質量 体積'
    UNION ALL SELECT 16100003, 1022, '発展'
);

-- name_col_id 1002 解答欄, name_ans_id 1003 名前欄 (SCIENCE shows the 解答欄 choice).
INSERT INTO prints (id, title, directory_code, category_code, template_id, name_id, name_col_id, name_ans_id,
                    my_flg, created, modified, filename) VALUES
    (16100001, '生物の観察小テスト１', 'default', '5-1', 1001, 1001, 1002, 1003,
     '収録データ', '2016-04-01 09:00:00', '2016-04-01 09:00:00', '生物の観察小テスト１.docx'),
    (16100002, '物質の性質小テスト１', 'default', '5-1', 1001, 1001, 1002, 1003,
     '収録データ', '2016-04-01 09:00:00', '2016-04-01 09:00:00', '物質の性質小テスト１.docx');

INSERT INTO print_list (print_id, sort, question_id, created, modified) VALUES
    (16100001, 1, 16100001, '2016-04-01 09:00:00', '2016-04-01 09:00:00'),
    (16100001, 2, 16100002, '2016-04-01 09:00:00', '2016-04-01 09:00:00'),
    (16100002, 1, 16100003, '2016-04-01 09:00:00', '2016-04-01 09:00:00');
