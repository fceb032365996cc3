-- Configure.sdf  (<root>\SysavelJH\Configure.sdf, ClsDB.GetConnectString)
-- Schema and seed, worked out from the code. Built by data/setup.sh with the sqlite3 CLI.

-- settings: ClsDB.GetSettings/SetSettings (name, value, created, modified), ClsDB.KyokaSave
-- (UPDATE ... SET contents, value WHERE name='CurrentKyoka'), ClsWindowsSize (name, value=width,
-- contents=height, inserted without dates).
CREATE TABLE settings (
    name     nvarchar(100) NOT NULL PRIMARY KEY,
    value    nvarchar(255),
    contents nvarchar(255),
    created  datetime,
    modified datetime
);

-- CurrentGakkou: the school id; ThisAddIn startup reads it (GetSettings) into CurrentGakkouID,
--   which names the folder <root>\<id>\ holding Settei.txt/Users.txt and the school folder on the
--   network share (GetPathNameNew).
-- CurrentKyoka: written by KyokaSave (value = subject code, contents = its title). Nothing in the
--   given code reads it back (CurrentKyokaID comes from Settei.txt).
-- KanriPassWord: administrator password. Nothing in the given code reads one (Form_KanriPassWord
--   is not in the tree); the login form reads this row.
INSERT INTO settings (name, value, contents, created, modified) VALUES
    ('CurrentGakkou', 'G0001',   'サンプル学校',       '2016-04-01 00:00:00', '2016-04-01 00:00:00'),
    ('CurrentKyoka',  'MATH',    '算数・数学',         '2016-04-01 00:00:00', '2016-04-01 00:00:00'),
    ('KanriPassWord', 'sysavel', '管理者パスワード',   '2016-04-01 00:00:00', '2016-04-01 00:00:00');

-- repositories: GetDataSetTextBooks (code, title WHERE installed = 1; binds the subject combos,
-- found by title through ClsDB.GetKyoka: '算数・数学' / '理科'), SetKyokaInstalled, and the
-- *_path columns of SetPathName / GetStoredPathName (no callers; '{root}' = GetSysavelRoot(),
-- GetStoredPathName adds '\MyData' itself when myflg). The paths follow GetPathNameNew's layout
-- for the seeded school G0001 and user U001.
CREATE TABLE repositories (
    code             nvarchar(20) NOT NULL PRIMARY KEY,
    title            nvarchar(100),
    installed        int,
    question_path    nvarchar(255),
    my_question_path nvarchar(255),
    print_path       nvarchar(255),
    my_print_path    nvarchar(255),
    image_path       nvarchar(255)
);

INSERT INTO repositories VALUES
    ('MATH', '算数・数学', 1,
     '{root}\NETWORK\SysavelDB\G0001\MATH\MATH_問題',
     '{root}\DATA\SysavelDB\U001\MATH\MATH_問題',
     '{root}\NETWORK\SysavelDB\G0001\MATH\MATH_プリント',
     '{root}\DATA\SysavelDB\U001\MATH\MATH_マイプリント',
     '{root}\NETWORK\SysavelDB\G0001\MATH\MATH_画像集'),
    ('SCIENCE', '理科', 1,
     '{root}\NETWORK\SysavelDB\G0001\SCIENCE\SCIENCE_問題',
     '{root}\DATA\SysavelDB\U001\SCIENCE\SCIENCE_問題',
     '{root}\NETWORK\SysavelDB\G0001\SCIENCE\SCIENCE_プリント',
     '{root}\DATA\SysavelDB\U001\SCIENCE\SCIENCE_マイプリント',
     '{root}\NETWORK\SysavelDB\G0001\SCIENCE\SCIENCE_画像集');

-- PropertyConv: code <-> display value per property. Read with SELECT * and BY POSITION, so the
-- column order is fixed:
--   [0] id, [1] bunrui (property name, WHERE bunrui = @BUNRUI),
--   [2] kigo  (the CSV code; ClsDB.ConvertItemValue looks up by kigo, Form_QuestionMentenance.Csv
--             ConvertItemValue returns [2] when looking up by value),
--   [3] value (the display value stored in property_values; ClsDB.ConvertItemValue returns "[4]|[3]"),
--   [4] kubun (exactly ONE character: callers cut "[4]|" off with Substring(2); for 問題種 it is the
--             class, where "2"/"3" get the n/m placeholder filled by ExcelPropertySave).
-- 収録冊子（名称）: the CSV code is a 4-character number followed by the name (ExcelPropertySave
-- stores the code minus its first 4 characters; the question CSV export writes the code).
-- 問題種: "Ga" is turned into "Gam" (MATH) / "Gas" (SCIENCE) before the lookup, so there is no "Ga"
-- row; "Ho1" has its text replaced by the code ("n章補充問題" / "n単元補充問題").
CREATE TABLE PropertyConv (
    id     int NOT NULL PRIMARY KEY,
    bunrui nvarchar(50),
    kigo   nvarchar(50),
    value  nvarchar(100),
    kubun  nvarchar(1)
);

INSERT INTO PropertyConv (id, bunrui, kigo, value, kubun) VALUES
    (1,  '教科・科目',       'M',   '数学',                 '1'),
    (2,  '教科・科目',       'S',   '理科',                 '1'),
    (11, '学校種',           'E',   '小学校',               '1'),
    (12, '学校種',           'J',   '中学校',               '1'),
    (21, '収録冊子（分類）', 'TB',  '教科書',               '1'),
    (22, '収録冊子（分類）', 'WB',  '問題集',               '1'),
    (23, '収録冊子（分類）', 'NY',  '入試問題',             '1'),
    (24, '収録冊子（分類）', 'EX',  '解説',                 '1'),
    (31, '収録冊子（名称）', '0001くり返しワーク',       'くり返しワーク',       '1'),
    (32, '収録冊子（名称）', '0002定期テスト対策問題集', '定期テスト対策問題集', '1'),
    (41, '問題種',           'To',  '問',                   '1'),
    (42, '問題種',           'Re',  '練習問題',             '1'),
    (43, '問題種',           'Ki',  '基本の確かめ',         '1'),
    (44, '問題種',           'Sm',  '章末問題',             '1'),
    (45, '問題種',           'Gam', '学年末テスト',         '1'),
    (46, '問題種',           'Gas', '学年末総合問題',       '1'),
    (47, '問題種',           'Ho1', '補充問題',             '2'),
    (48, '問題種',           'St1', '小テストn',            '2'),
    (49, '問題種',           'Ty1', 'n学期中間テスト',      '3'),
    (50, '問題種',           'Kt1', 'n学期期末テスト',      '3'),
    (61, '著作権',           '1',   '自社著作',             '1'),
    (62, '著作権',           '2',   '他社著作',             '1'),
    (71, '難易度',           '1',   '基本',                 '1'),
    (72, '難易度',           '2',   '標準',                 '1'),
    (73, '難易度',           '3',   '発展',                 '1');
