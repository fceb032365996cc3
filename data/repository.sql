-- Repository.sdf of one subject. The same schema serves the provided copy
-- (<root>\SysavelJH\<K>\Repository.sdf, "Teikyo"), Current (<K>\Current\Repository.sdf) and the user's
-- copy (<K>\<UserID>\Repository.sdf): DbMarge/DbMargeCurennt copy rows between them by position
-- (ItemArray), so the column order must be the same in all three.
--
-- Needs a TEMP table env(kyoka) holding the subject code (MATH / SCIENCE); data/setup.sh makes it
-- before reading this file. It is used for the names/templates paths and for the per-subject names
-- of property types 1002 and 1017-1019.
--
-- Types: ids and flags are `int` (INTEGER affinity, so string parameters such as '16100001' match,
-- and Mono.Data.Sqlite returns Int32 for a column declared `int`); text is nvarchar(n); dates are
-- datetime, except GridTbl.created/modified, which the code writes as DataRow.ToString() text
-- (ClsDB.PropertiesAndGrid.cs MakeGridTbl/UppdateGridTbl, ClsDB.QuestionsAndGrid.cs AddGridTbl).
--
-- Id ranges the code relies on: a user's own rows ("マイデータ") have ids <= 10299999 (GetMondaiID2 /
-- GetPrintID2 with "102" -> 102xxxxx); DbMarge/DbMargeCurennt move exactly that range between Current
-- and the user copy. Provided rows ("収録データ") must therefore lie above it: the seeds use the
-- block 161xxxxx (GetMondaiID2's default "16100001", Form_KanriMenu's textBoxCode3 "161").

-- questions: ClsDB.ExcelQuestionSave, ClsWord.SaveQuestion (id, title, category_code, my_flg,
-- created, modified, filename, uppdate). my_flg '収録データ' | 'マイデータ'; category_code = Tag of
-- question_category.xml; filename = Word file whose '_'-split part [2] is a series.keyid (GetSortNO);
-- uppdate 1 = GridTbl row to (re)build, NULL = done, 2 = edited in Form_QuestionMentenance.
CREATE TABLE questions (
    id            int NOT NULL PRIMARY KEY,
    title         nvarchar(200),
    category_code nvarchar(100),
    my_flg        nvarchar(50),
    created       datetime,
    modified      datetime,
    filename      nvarchar(200),
    uppdate       int
);

-- prints: ExcelPrintSave, ClsWord.SavePrint, Form_PrintMentenance.CsvAndWord DbPrintAdd.
-- directory_code: 'default' for provided prints, else a print_directory.xml Tag ('1', '1-1', ...);
-- category_code: a print_category.xml Tag. GetPrintDataSetGrid hides MATH code '1' and, for other
-- subjects, codes starting with 1-4. template_id -> templates.id; name_id / name_col_id /
-- name_ans_id -> names.id (1000 = 指定なし).
CREATE TABLE prints (
    id             int NOT NULL PRIMARY KEY,
    title          nvarchar(200),
    directory_code nvarchar(100),
    category_code  nvarchar(100),
    template_id    int,
    name_id        int,
    name_col_id    int,
    name_ans_id    int,
    my_flg         nvarchar(50),
    created        datetime,
    modified       datetime,
    filename       nvarchar(200)
);

-- print_list: WritePrintList, ClsWord.SavePrintList, Form_PrintMentenance.EditAndExport/.CsvAndWord.
CREATE TABLE print_list (
    print_id    int NOT NULL,
    sort        int,
    question_id int NOT NULL,
    created     datetime,
    modified    datetime
);

-- property_types: GetDataSetPropatys (id, name, input_method, input_option, auth, memo, seq, regist,
-- search, grid WHERE seq > 0 ORDER BY seq), Form_PropatyMnt (SELECT * ... basic = 1|2 ORDER BY sort;
-- reads memo, input_method, input_option, default, distribution, sort, auth; INSERT lists the
-- columns in this order), GetTypeID (id by name), GetSashiBunrui (input_option of 1005).
--   input_method 1 text, 2 check boxes from input_option ('|'-separated, at most 10), 3 combo box,
--   4 check box. auth 4 = user-added (deletable); built-ins 1. basic 1 = built-in, 2 = user-added.
--   seq > 0 (with search 1) puts the item on Form_QuestionMentenance's search panel, in seq order
--   (1017 must come before 1018). distribution 1 <=> regist 1, search 1 (Form_PropatyMnt.DBUpdate).
CREATE TABLE property_types (
    id           int NOT NULL PRIMARY KEY,
    name         nvarchar(100),
    input_method int,
    input_option nvarchar(1000),
    auth         int,
    memo         nvarchar(100),
    created      datetime,
    modified     datetime,
    seq          int,
    regist       int,
    search       int,
    grid         int,
    "default"    nvarchar(100),
    distribution int,
    basic        int,
    sort         int
);

-- property_values: PropertySave/PropertySave2, Form_QuestionMentenance.UpdateDelete. `id` is read by
-- Page3keta/IsInstalProperty; the inserts leave it out (an IDENTITY in SQL Server Compact), so the
-- trigger below numbers rows inserted without one. It is not a key: DbMarge copies rows with their
-- ids from the user copy into Current.
CREATE TABLE property_values (
    id          int,
    question_id int NOT NULL,
    type_id     int NOT NULL,
    value       nvarchar(1000),
    created     datetime,
    modified    datetime
);
CREATE TRIGGER property_values_id AFTER INSERT ON property_values
WHEN NEW.id IS NULL
BEGIN
    UPDATE property_values
       SET id = (SELECT IFNULL(MAX(id), 0) + 1 FROM property_values)
     WHERE rowid = NEW.rowid;
END;

-- templates (print layouts) and names (タイトル・名前欄 / 解答欄 / 名前欄 parts): GetDataSetTemplates
-- (id, title, path ORDER BY sort), GetPTemplateID/GetPNamesID (id by title), GetQTemplatePath
-- (path, '{root}' expanded, then opened in Word), DbMarge (id, title, path, sort, created, modified),
-- IsNameTitleExist (title + path). The files sit in <root>\SysavelJH\<K>\templates|names\, a names
-- file with its preview <name>-0.png.
CREATE TABLE templates (
    id       int NOT NULL PRIMARY KEY,
    title    nvarchar(200),
    path     nvarchar(500),
    sort     int,
    created  datetime,
    modified datetime
);
CREATE TABLE names (
    id       int NOT NULL PRIMARY KEY,
    title    nvarchar(200),
    path     nvarchar(500),
    sort     int,
    created  datetime,
    modified datetime
);

-- GridTbl: the search grid, one row per question with one K<property_types.id> column per property
-- type (MakeGridTbl's CREATE TABLE; Form_PropatyMnt adds/drops K<id> with ALTER TABLE).
-- K1015 holds the sort number (series.sort of the file's key, or '9010' for own questions).
CREATE TABLE GridTbl (
    id            int NOT NULL,
    title         nvarchar(100),
    category_code nvarchar(100),
    my_flg        nvarchar(50),
    filename      nvarchar(200),
    created       nvarchar(50),
    modified      nvarchar(50),
    K1001 nvarchar(300), K1002 nvarchar(300), K1003 nvarchar(300), K1004 nvarchar(300),
    K1005 nvarchar(300), K1006 nvarchar(300), K1007 nvarchar(300), K1008 nvarchar(300),
    K1009 nvarchar(300), K1010 nvarchar(300), K1011 nvarchar(300), K1012 nvarchar(300),
    K1013 nvarchar(300), K1014 nvarchar(300), K1015 nvarchar(300), K1016 nvarchar(300),
    K1017 nvarchar(300), K1018 nvarchar(300), K1019 nvarchar(300), K1020 nvarchar(300),
    K1021 nvarchar(300), K1022 nvarchar(300), K1023 nvarchar(300), K1024 nvarchar(300),
    K1025 nvarchar(300), K1026 nvarchar(300), K1027 nvarchar(300), K1028 nvarchar(300),
    K1029 nvarchar(300), K1030 nvarchar(300)
);

-- series: GetSortNO (sort by keyid), GetDataSetSeriesPropaty[CP] (school, bunrui, instal), IsInstalEX.
-- Columns as Form_KanriMenu.cs creates the table (id was IDENTITY(1001,1)).
CREATE TABLE series (
    id      int NOT NULL PRIMARY KEY,
    sort    int,
    name    nvarchar(300),
    display nvarchar(300),
    bunrui  nvarchar(100),
    simbol  nvarchar(100),
    instal  int,
    school  nvarchar(100),
    keyid   nvarchar(100)
);

-- ---------------------------------------------------------------------------------------------
-- Seed common to both subjects.

-- Property types 1001-1030. Names looked up by GetTypeID in ExcelPropertySave, ids used directly
-- (1004 年度, 1005 収録冊子（分類）, 1007 ページ, 1013, 1015 sort, 1016, 1017-1019, 1021, 1022, 1030 ...),
-- GridTbl columns read by Form_QuestionMentenance.Load/.Csv. "予備" rows: ids no code names; kept so the
-- block and the GridTbl columns are contiguous.
INSERT INTO property_types
    (id, name, input_method, input_option, auth, memo, created, modified,
     seq, regist, search, grid, "default", distribution, basic, sort) VALUES
    (1001, '教科・科目',       1, '', 1, '教科・科目',       '2016-04-01 00:00:00', '2016-04-01 00:00:00', 0, 0, 0, 0, '', 0, 1, 1),
    (1002, '領域',             2, '生命|地球|粒子<物質>|エネルギー|環境|複合',
                                     1, '領域',             '2016-04-01 00:00:00', '2016-04-01 00:00:00', 0, 0, 0, 0, '', 0, 1, 2),
    (1003, '学校種',           1, '', 1, '学校種',           '2016-04-01 00:00:00', '2016-04-01 00:00:00', 0, 0, 0, 0, '', 0, 1, 3),
    (1004, '収録冊子（年度）', 1, '', 1, '年度',             '2016-04-01 00:00:00', '2016-04-01 00:00:00', 0, 0, 0, 1, '', 0, 1, 4),
    (1005, '収録冊子（分類）', 2, '教科書|問題集|入試問題|解説|マイデータ',
                                     1, '収録冊子（分類）', '2016-04-01 00:00:00', '2016-04-01 00:00:00', 0, 0, 0, 0, '', 0, 1, 5),
    (1006, '収録冊子（名称）', 1, '', 1, '収録冊子（名称）', '2016-04-01 00:00:00', '2016-04-01 00:00:00', 0, 0, 0, 0, '', 0, 1, 6),
    (1007, 'ページ',           1, '', 1, 'ページ',           '2016-04-01 00:00:00', '2016-04-01 00:00:00', 9, 1, 1, 0, '', 1, 1, 7),
    (1008, '問題種',           1, '', 1, '問題種',           '2016-04-01 00:00:00', '2016-04-01 00:00:00', 3, 1, 1, 0, '', 1, 1, 8),
    (1009, '予備1009',         1, '', 1, '予備',             '2016-04-01 00:00:00', '2016-04-01 00:00:00', 0, 0, 0, 0, '', 0, 1, 9),
    (1010, '問題番号',         1, '', 1, '問題番号',         '2016-04-01 00:00:00', '2016-04-01 00:00:00', 0, 0, 0, 0, '', 0, 1, 10),
    (1011, '学年・教科',       1, '', 1, '学年・教科',       '2016-04-01 00:00:00', '2016-04-01 00:00:00', 0, 0, 0, 0, '', 0, 1, 11),
    (1012, '著作権',           1, '', 1, '著作権',           '2016-04-01 00:00:00', '2016-04-01 00:00:00', 0, 0, 0, 0, '', 0, 1, 12),
    (1013, '都道府県名',       1, '', 1, '都道府県名',       '2016-04-01 00:00:00', '2016-04-01 00:00:00', 0, 0, 0, 1, '', 0, 1, 13),
    (1014, '予備1014',         1, '', 1, '予備',             '2016-04-01 00:00:00', '2016-04-01 00:00:00', 0, 0, 0, 0, '', 0, 1, 14),
    (1015, '並び順',           1, '', 1, '並び順',           '2016-04-01 00:00:00', '2016-04-01 00:00:00', 0, 0, 0, 0, '', 0, 1, 15),
    (1016, '型',               1, '', 1, '型',               '2016-04-01 00:00:00', '2016-04-01 00:00:00', 8, 1, 1, 1, '', 1, 1, 16),
    (1017, '章名',             3, '', 1, '章名',             '2016-04-01 00:00:00', '2016-04-01 00:00:00', 5, 1, 1, 1, '', 1, 1, 17),
    (1018, '節名',             3, '', 1, '節名',             '2016-04-01 00:00:00', '2016-04-01 00:00:00', 6, 1, 1, 1, '', 1, 1, 18),
    (1019, '項名',             3, '', 1, '項名',             '2016-04-01 00:00:00', '2016-04-01 00:00:00', 7, 1, 1, 1, '', 1, 1, 19),
    (1020, '予備1020',         1, '', 1, '予備',             '2016-04-01 00:00:00', '2016-04-01 00:00:00', 0, 0, 0, 0, '', 0, 1, 20),
    (1021, '備考',             1, '', 1, 'キーワード',       '2016-04-01 00:00:00', '2016-04-01 00:00:00', 10, 1, 1, 1, '', 1, 1, 21),
    (1022, '難易度',           2, '基本|標準|発展',
                                     1, '難易度',           '2016-04-01 00:00:00', '2016-04-01 00:00:00', 2, 1, 1, 1, '', 1, 1, 22),
    (1023, '予備1023',         1, '', 1, '予備',             '2016-04-01 00:00:00', '2016-04-01 00:00:00', 0, 0, 0, 0, '', 0, 1, 23),
    (1024, '予備1024',         1, '', 1, '予備',             '2016-04-01 00:00:00', '2016-04-01 00:00:00', 0, 0, 0, 0, '', 0, 1, 24),
    (1025, '問題著作者',       1, '', 1, '問題著作者',       '2016-04-01 00:00:00', '2016-04-01 00:00:00', 0, 0, 0, 0, '', 0, 1, 25),
    (1026, '著作権備考',       1, '', 1, '著作権備考',       '2016-04-01 00:00:00', '2016-04-01 00:00:00', 0, 0, 0, 0, '', 0, 1, 26),
    (1027, 'データ入力者',     1, '', 1, 'データ入力者',     '2016-04-01 00:00:00', '2016-04-01 00:00:00', 0, 0, 0, 0, '', 0, 1, 27),
    (1028, '図版・写真作成者', 1, '', 1, '図版・写真作成者', '2016-04-01 00:00:00', '2016-04-01 00:00:00', 0, 0, 0, 0, '', 0, 1, 28),
    (1029, '予備1029',         1, '', 1, '予備',             '2016-04-01 00:00:00', '2016-04-01 00:00:00', 0, 0, 0, 0, '', 0, 1, 29),
    (1030, '学年',             3, '', 1, '学年',             '2016-04-01 00:00:00', '2016-04-01 00:00:00', 4, 1, 1, 1, '', 1, 1, 30);

-- SCIENCE: the 4 levels of a path are 学年＞単元名＞章名＞節名 (ExcelPropertySave), MATH's are
-- 学年＞章名＞節名＞項名; 領域 (1002) is a SCIENCE item (NyuryokuCheck, grid column 領域).
UPDATE property_types SET name = '単元名', memo = '単元名'
 WHERE id = 1017 AND (SELECT kyoka FROM env) = 'SCIENCE';
UPDATE property_types SET name = '章名', memo = '章名'
 WHERE id = 1018 AND (SELECT kyoka FROM env) = 'SCIENCE';
UPDATE property_types SET name = '節名', memo = '節名'
 WHERE id = 1019 AND (SELECT kyoka FROM env) = 'SCIENCE';
UPDATE property_types SET seq = 1, regist = 1, search = 1, grid = 1, distribution = 1
 WHERE id = 1002 AND (SELECT kyoka FROM env) = 'SCIENCE';

-- names: 1000 = 指定なし (blank; IsNameTitleExist treats it as always present; Form_PrintMentenance
-- maps an empty id to 1000), 1002 / 1003 = the 解答欄 / 名前欄 ExcelPrintSave falls back to.
INSERT INTO names (id, title, path, sort, created, modified)
SELECT 1000, '指定なし', '', 1, '2016-04-01 00:00:00', '2016-04-01 00:00:00'
UNION ALL SELECT 1001, 'タイトル欄', '{root}\SysavelJH\' || kyoka || '\names\タイトル欄.docx', 2,
                 '2016-04-01 00:00:00', '2016-04-01 00:00:00' FROM env
UNION ALL SELECT 1002, '解答欄',     '{root}\SysavelJH\' || kyoka || '\names\解答欄.docx', 3,
                 '2016-04-01 00:00:00', '2016-04-01 00:00:00' FROM env
UNION ALL SELECT 1003, '名前欄',     '{root}\SysavelJH\' || kyoka || '\names\名前欄.docx', 4,
                 '2016-04-01 00:00:00', '2016-04-01 00:00:00' FROM env;

-- templates: print layouts, chosen by title (Settei.txt PrintTemplate_M / PrintTemplate_S).
INSERT INTO templates (id, title, path, sort, created, modified)
SELECT 1001, '標準A4縦', '{root}\SysavelJH\' || kyoka || '\templates\標準A4縦.docx', 1,
       '2016-04-01 00:00:00', '2016-04-01 00:00:00' FROM env
UNION ALL SELECT 1002, '標準B4横', '{root}\SysavelJH\' || kyoka || '\templates\標準B4横.docx', 2,
       '2016-04-01 00:00:00', '2016-04-01 00:00:00' FROM env;
