-- Provided data ("収録データ") for MATH, read after repository.sql into MATH\Repository.sdf
-- (Current and the user copy start as copies of it). GridTbl rows are made from these rows by
-- seed_gridtbl.sql. The files of these questions and prints are written by setup.sh:
--   <NetworkPath>\SysavelDB\<Gakkou>\MATH\MATH_問題\161\00000\<id>-Que.xml, <id>-Ans.xml, <id>-Que-0.png
--   <NetworkPath>\SysavelDB\<Gakkou>\MATH\MATH_プリント\161\00000\<id>.docx, <id>-Prn-0.png
-- (GetPathNameNew(k, .., false) + GetSaveFolder(id) = "161\00000").

-- series: keyid = part [2] of questions.filename split at '_' (GetSortNO) -> GridTbl.K1015.
INSERT INTO series (id, sort, name, display, bunrui, simbol, instal, school, keyid) VALUES
    (1001, 1010, '正の数・負の数', '正の数・負の数', 'TB', 'S01', 1, '中学校', 'S01'),
    (1002, 1020, '文字の式',       '文字の式',       'TB', 'S02', 1, '中学校', 'S02');

-- category_code = Tag in MATH\question_category.xml of the path 学年＞章＞節＞項.
INSERT INTO questions (id, title, category_code, my_flg, created, modified, filename, uppdate) VALUES
    (16100001, '正負の数の加法', '1-1-2-1', '収録データ', '2016-04-01 09:00:00', '2016-04-01 09:00:00', 'M_2016_S01_001.docx', NULL),
    (16100002, '正負の数の減法', '1-1-2-2', '収録データ', '2016-04-01 09:00:00', '2016-04-01 09:00:00', 'M_2016_S01_002.docx', NULL),
    (16100003, '文字式の表し方', '1-2-1',   '収録データ', '2016-04-01 09:00:00', '2016-04-01 09:00:00', 'M_2016_S02_001.docx', NULL);

-- property_values: what ExcelPropertySave stores for a CSV row (display values from PropertyConv).
INSERT INTO property_values (id, question_id, type_id, value, created, modified)
SELECT NULL, q, t, v, '2016-04-01 09:00:00', '2016-04-01 09:00:00' FROM (
              SELECT 16100001 AS q, 1001 AS t, '数学' AS v
    UNION ALL SELECT 16100001, 1003, '中学校'
    UNION ALL SELECT 16100001, 1004, '2016'
    UNION ALL SELECT 16100001, 1005, '教科書'
    UNION ALL SELECT 16100001, 1006, 'くり返しワーク'
    UNION ALL SELECT 16100001, 1007, '012'
    UNION ALL SELECT 16100001, 1008, '練習問題'
    UNION ALL SELECT 16100001, 1010, '1'
    UNION ALL SELECT 16100001, 1011, '1年数学'
    UNION ALL SELECT 16100001, 1012, '自社著作'
    UNION ALL SELECT 16100001, 1030, '１年'
    UNION ALL SELECT 16100001, 1017, '１．正の数・負の数'
    UNION ALL SELECT 16100001, 1018, '加法と減法'
    UNION ALL SELECT 16100001, 1019, '加法'
    UNION ALL SELECT 16100001, 1016, '計算'
    UNION ALL SELECT 16100001, 1021, '正負の数 加法'
    UNION ALL SELECT 16100001, 1022, '基本'
    UNION ALL SELECT 16100002, 1001, '数学'
    UNION ALL SELECT 16100002, 1003, '中学校'
    UNION ALL SELECT 16100002, 1004, '2016'
    UNION ALL SELECT 16100002, 1005, '教科書'
    UNION ALL SELECT 16100002, 1006, 'くり返しワーク'
    UNION ALL SELECT 16100002, 1007, '013'
    UNION ALL SELECT 16100002, 1008, '練習問題'
    UNION ALL SELECT 16100002, 1010, '2'
    UNION ALL SELECT 16100002, 1011, '1年数学'
    UNION ALL SELECT 16100002, 1012, '自社著作'
    UNION ALL SELECT 16100002, 1030, '１年'
    UNION ALL SELECT 16100002, 1017, '１．正の数・負の数'
    UNION ALL SELECT 16100002, 1018, '加法と減法'
    UNION ALL SELECT 16100002, 1019, '減法'
    UNION ALL SELECT 16100002, 1016, '計算'
    UNION ALL SELECT 16100002, 1021, '正負の数 減法'
    UNION ALL SELECT 16100002, 1022, '標準'
    UNION ALL SELECT 16100003, 1001, '数学'
    UNION ALL SELECT 16100003, 1003, '中学校'
    UNION ALL SELECT 16100003, 1004, '2016'
    UNION ALL SELECT 16100003, 1005, '問題集'
    UNION ALL SELECT 16100003, 1006, '定期テスト対策問題集'
    UNION ALL SELECT 16100003, 1007, '020'
    UNION ALL SELECT 16100003, 1008, '問'
    UNION ALL SELECT 16100003, 1010, '1'
    UNION ALL SELECT 16100003, 1011, '1年数学'
    UNION ALL SELECT 16100003, 1012, '自社著作'
    UNION ALL SELECT 16100003, 1030, '１年'
    UNION ALL SELECT 16100003, 1017, '２．文字の式'
    UNION ALL SELECT 16100003, 1018, '文字を使った式'
    UNION ALL SELECT 16100003, 1016, '表現'
    UNION ALL SELECT 16100003, 1021, '文字式 積の表し方'
    UNION ALL SELECT 16100003, 1022, '基本'
);

-- prints: filename = title + ".docx" (ExcelPrintSave), directory 'default', category = Tag in
-- MATH\print_category.xml, template 1001 標準A4縦, name_id 1001 タイトル欄; MATH has no 解答欄
-- (name_col_id 1000 = 指定なし), name_ans_id 1003 名前欄.
INSERT INTO prints (id, title, directory_code, category_code, template_id, name_id, name_col_id, name_ans_id,
                    my_flg, created, modified, filename) VALUES
    (16100001, '正負の数小テスト１', 'default', '1-1', 1001, 1001, 1000, 1003,
     '収録データ', '2016-04-01 09:00:00', '2016-04-01 09:00:00', '正負の数小テスト１.docx'),
    (16100002, '文字の式小テスト１', 'default', '1-1', 1001, 1001, 1000, 1003,
     '収録データ', '2016-04-01 09:00:00', '2016-04-01 09:00:00', '文字の式小テスト１.docx');

INSERT INTO print_list (print_id, sort, question_id, created, modified) VALUES
    (16100001, 1, 16100001, '2016-04-01 09:00:00', '2016-04-01 09:00:00'),
    (16100001, 2, 16100002, '2016-04-01 09:00:00', '2016-04-01 09:00:00'),
    (16100002, 1, 16100003, '2016-04-01 09:00:00', '2016-04-01 09:00:00');
