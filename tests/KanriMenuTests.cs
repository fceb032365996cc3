/*
 * Drives the admin menu through its buttons and checks the outcome in the subject databases, in
 * the files written under the network store and in the message-box texts. xUnit builds a new
 * instance for each test, so every Fact starts its own add-in and opens a fresh Form_KanriMenu
 * from the ribbon. Click wraps each button press in a Dialogs object, which answers message boxes
 * and hands file and folder pickers to Choose. Results are read back with TestRoot.Sql, and the
 * assertions expect rows joined by ';' and columns by '|'. Dispose closes every open form and
 * removes the temporary folder and the fixed database copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using CalriTix.UserForms;
using Xunit;

namespace CalriTix.Tests
{
    /// <summary>
    /// The admin menu (管理メニュー), opened from the ribbon, with its CSV registrations on the files in
    /// tests/data/kanri and its maintenance tools. The page previews need WPF: here the imports stop there.
    /// </summary>
    public class KanriMenuTests : IDisposable
    {
        /// <summary>
        /// Folder holding the CSV and docx inputs that the import tests pick through the file
        /// dialog.
        /// </summary>
        private static readonly string Data = Path.Combine(TestRoot.Repo, "tests", "data", "kanri");
        private static readonly string MathDb = TestRoot.JH + "/MATH/Repository.sdf";
        private static readonly string ScienceDb = TestRoot.JH + "/SCIENCE/Repository.sdf";
        /// <summary>
        /// Root of the stored question and print files; the tests build paths below it as
        /// subject/subject_問題/block/00000/id.
        /// </summary>
        private static readonly string Store = TestRoot.Root + "/NETWORK/SysavelDB/G0001/";
        /// <summary>
        /// Only this prefix is compared (Substring or StartsWith), because the rest of the
        /// exception text follows it.
        /// </summary>
        private const string NoWpf = "Could not load file or assembly 'ReachFramework";
        // The fixed database of DBクリア, カテゴリー変換 and データコンバート, D:\renlabex\TEST\Repository.sdf,
        // as the database stand-in opens it (without the drive letter).
        private const string FixedDb = "/renlabex/TEST/Repository.sdf";
        /// <summary>
        /// A separate add-in for each test instance, since xUnit constructs the class once per
        /// Fact.
        /// </summary>
        private readonly ThisAddIn addIn = TestRoot.Start();
        private readonly Form_KanriMenu form;
        private string work;
        /// <summary>
        /// Set by PlaceFixedDb so that Dispose knows the fixed database folders exist and must go.
        /// </summary>
        private bool placed;

        public KanriMenuTests()
        {
            // KanrishaMode is set first, ahead of the ribbon click that opens the menu.
            addIn.KanrishaMode = true;
            ((Ribbon)addIn.RequestRibbon()).button_KanriMenu_Click(null);
            // Single throws if the click opened no menu or more than one, so a test never runs
            // against the wrong form.
            form = Application.OpenForms.OfType<Form_KanriMenu>().Single();
        }

        public void Dispose()
        {
            // The list is copied first because disposing a form takes it out of
            // Application.OpenForms, which would change the collection during the loop.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
            // work stays null unless the test called Work, so tests without a temporary folder
            // skip this.
            if (work != null) Directory.Delete(work, true);
            if (placed)
            {
                // Removes /renlabex/TEST with its contents; the next call removes /renlabex itself
                // and is not recursive, so it throws if anything else was left there.
                Directory.Delete(Path.GetDirectoryName(FixedDb), true);
                Directory.Delete(Path.GetDirectoryName(Path.GetDirectoryName(FixedDb)));
            }
        }

        /// <summary>
        /// Controls.Find with true searches every depth; [0] throws IndexOutOfRangeException when
        /// no control has that name.
        /// </summary>
        private T Find<T>(string name) where T : Control => (T)form.Controls.Find(name, true)[0];

        /// <summary>Clicks a menu button; a file or folder dialog it opens is answered with path.</summary>
        private List<string> Click(string button, string path = null)
        {
            // A new Dialogs for each click keeps its timer running only while the button's handler
            // runs, modal loops included; the Messages list returned after Dispose still holds
            // every text collected.
            using (var d = new Dialogs())
            {
                d.OnForm = f => Choose(f, path);
                // PerformClick runs the handler synchronously; a modal dialog it opens runs its
                // own message loop, and that loop is where the Dialogs timer ticks and answers it.
                Find<Button>(button).PerformClick();
                return d.Messages;
            }
        }

        // As a user does: the path typed as file name and Open, or the folder opened in the tree and OK.
        private static void Choose(Form f, string path)
        {
            // The control tree is walked once and the array serves both the button check and the
            // tree lookup.
            Control[] all = Dialogs.All(f).ToArray();
            TreeView tree = all.OfType<TreeView>().FirstOrDefault();
            // A button labelled Open marks a file dialog; otherwise a TreeView marks a folder
            // browser, and a form with neither is left alone.
            if (all.OfType<Button>().Any(b => b.Text == "Open"))
            {
                Dialogs.TypeFileName(f, path);
            }
            else if (tree != null)
            {
                TreeNode node = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "My Computer");
                node.Expand();
                // For a path such as /tmp/kanri.x, Split gives "", "tmp", "kanri.x", so [1] is
                // "tmp"; each candidate is expanded so its children exist before the test, and the
                // first one holding "tmp" is taken. The path must therefore start with '/'.
                node = node.Nodes.Cast<TreeNode>().First(n => { n.Expand(); return n.Nodes.Cast<TreeNode>().Any(c => c.Text == path.Split('/')[1]); });
                // Walks down from that node through every non-empty segment, expanding each level
                // first so its child nodes are loaded.
                foreach (string name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    node.Expand();
                    node = node.Nodes.Cast<TreeNode>().First(n => n.Text == name);
                }
                // The selection is what the dialog returns when OK is clicked, so it has to be set
                // before the click.
                tree.SelectedNode = node;
                all.OfType<Button>().First(b => b.Text == "OK").PerformClick();
            }
        }

        /// <summary>
        /// All property rows of one question as a single string ordered by type_id; id goes into
        /// the SQL unquoted, so callers pass plain numbers.
        /// </summary>
        private static string Props(string db, string id) =>
            TestRoot.Sql(db, "SELECT type_id || '=' || value FROM property_values WHERE question_id = " + id + " ORDER BY type_id");

        private string Work()
        {
            // The "N" format gives 32 hex digits without hyphens, so the folder name is unique and
            // free of separators; the field keeps it for Dispose and for tests that read files
            // back.
            work = Path.Combine(Path.GetTempPath(), "kanri." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(work);
            return work;
        }

        private void PlaceFixedDb(string from)
        {
            // Set before the folder and copy are made, so Dispose also removes folders left by a
            // copy that failed; File.Copy without overwrite throws if FixedDb already exists.
            placed = true;
            Directory.CreateDirectory(Path.GetDirectoryName(FixedDb));
            File.Copy(from, FixedDb);
        }

        [Fact]
        public void QuestionCsvSavesTheFirstRowAndItsSectionXmlsUntilThePreviewStops()
        {
            // The CSV path reaches the code through the file dialog, typed as the file name by
            // Choose.
            List<string> messages = Click("button_CSV", Data + "/question.csv");

            // Columns are title, category_code, my_flg, filename and uppdate; the trailing '|'
            // shows uppdate is empty.
            Assert.Equal("正負の数の乗法|1-1-2-1|収録データ|M_2016_S01_004.docx|",
                TestRoot.Sql(MathDb, "SELECT title, category_code, my_flg, filename, uppdate FROM questions WHERE id = 16100004"));
            Assert.Equal("1001=数学;1003=中学校;1004=2016;1005=教科書;1006=くり返し_1年_TB;1007=012;1008=小テスト3;1010=1;1011=1年数学;"
                + "1012=自社著作;1016=計算;1017=１．正の数・負の数;1018=加法と減法;1019=加法;1021=正負の数, 乗法;1022=標準;1025=山田;1027=佐藤;1030=１年",
                Props(MathDb, "16100004"));
            Assert.Equal("正負の数の乗法|1010|標準", TestRoot.Sql(MathDb, "SELECT title, K1015, K1022 FROM GridTbl WHERE id = 16100004"));
            string dir = Store + "MATH/MATH_問題/161/00000/16100004";
            Assert.Contains("正負の数の乗法（問題）", File.ReadAllText(dir + "-Que.xml"));
            // The question XML holds only the question section, and the answer section goes to its
            // own -Ans.xml file.
            Assert.DoesNotContain("（解答）", File.ReadAllText(dir + "-Que.xml"));
            Assert.Contains("正負の数の乗法（解答）", File.ReadAllText(dir + "-Ans.xml"));
            // CreatePreview needs WPF: each section's preview fails, the row counts as failed and the run stops.
            Assert.Equal(new[] { NoWpf, NoWpf }, messages.Take(2).Select(m => m.Substring(0, NoWpf.Length)));
            // After the two preview failures come exactly the error for the Word file and the
            // completion count.
            Assert.Equal(new[] { "M_2016_S01_004.docx　でエラーが発生しました！", "2 件登録完了しました！" }, messages.Skip(2));
            // The science row of the same CSV was never registered, since the run stopped at the
            // first row.
            Assert.Equal("0", TestRoot.Sql(ScienceDb, "SELECT COUNT(*) FROM questions WHERE filename = 'S_2016_R01_003.docx'"));
        }

        [Fact]
        public void ScienceQuestionsSplitIntoQuestionColumnAndAnswer()
        {
            Click("button_CSV", Data + "/science.csv");

            // 冊子名称 ..._CPH puts the question into block 16 + 4.
            Assert.Equal("葉のつくり|1-1-1-2", TestRoot.Sql(ScienceDb, "SELECT title, category_code FROM questions WHERE id = 16400001"));
            // Science rows get a third file, -Col.xml, for the answer column besides the question
            // and answer files.
            string dir = Store + "SCIENCE/SCIENCE_問題/164/00000/16400001";
            Assert.Contains("葉のつくり（問題）", File.ReadAllText(dir + "-Que.xml"));
            Assert.Contains("葉のつくり（解答欄）", File.ReadAllText(dir + "-Col.xml"));
            Assert.DoesNotContain("（問題）", File.ReadAllText(dir + "-Ans.xml"));
            Assert.Contains("葉のつくり（解答）", File.ReadAllText(dir + "-Ans.xml"));
            Assert.Equal("生命|単元１　いろいろな生物とその共通点|１章　生物の観察と分類|植物の分類",
                TestRoot.Sql(ScienceDb, "SELECT K1002, K1017, K1018, K1019 FROM GridTbl WHERE id = 16400001"));
        }

        [Fact]
        public void PropertyOnlyRegistersEveryRowWithoutWordAndKeepsIdsOnReimport()
        {
            // checkBoxPonly switches the import to properties only, with no Word file opened and
            // no XML written.
            Find<CheckBox>("checkBoxPonly").Checked = true;
            Assert.Equal(new[] { "2 件登録完了しました！" }, Click("button_CSV", Data + "/question.csv"));
            // An extra property row is added between the two runs; the expected list below has no
            // 1013, so the reimport replaces the question's property rows rather than adding to
            // them.
            TestRoot.Sql(ScienceDb, "INSERT INTO property_values (question_id, type_id, value) VALUES (16400001, 1013, '古い値')");
            Assert.Equal(new[] { "2 件登録完了しました！" }, Click("button_CSV", Data + "/question.csv"));

            // id > 16100003 returns one row, so the second run reused the id instead of adding a
            // new question.
            Assert.Equal("16100004|正負の数の乗法", TestRoot.Sql(MathDb, "SELECT id, title FROM questions WHERE id > 16100003"));
            Assert.Equal("16400001|葉のつくり", TestRoot.Sql(ScienceDb, "SELECT id, title FROM questions WHERE id > 16100003"));
            Assert.Equal("1001=理科;1002=生命;1003=中学校;1004=2016;1005=問題集;1006=くり返し_1年_CPH;1007=008;1008=練習問題;1010=2;"
                + "1011=1年理科;1012=他社著作;1016=知識;1017=単元１　いろいろな生物とその共通点;1018=１章　生物の観察と分類;1019=植物の分類;"
                + "1021=葉;1022=基本;1025=鈴木;1026=転載許可済;1027=佐藤;1028=田中;1030=１年", Props(ScienceDb, "16400001"));
            // The math question still has exactly 19 property pairs after two runs.
            Assert.Equal(19, Props(MathDb, "16100004").Split(';').Length);
            // One GridTbl row for each question after two imports, with no duplicate added.
            Assert.Equal("1", TestRoot.Sql(ScienceDb, "SELECT COUNT(*) FROM GridTbl WHERE id = 16400001"));
            Assert.Equal("1", TestRoot.Sql(MathDb, "SELECT COUNT(*) FROM GridTbl WHERE id = 16100004"));
            // Neither subject gets question XML files in property-only mode.
            Assert.False(File.Exists(Store + "MATH/MATH_問題/161/00000/16100004-Que.xml"));
            Assert.Empty(Directory.GetFiles(Store + "SCIENCE/SCIENCE_問題/164/00000"));
        }

        [Fact]
        public void AMissingWordFileOrAShortRowStopsTheImport()
        {
            List<string> messages = Click("button_CSV", Data + "/bad.csv");
            // With Word on, the run stops at the missing docx and shows only that one message.
            Assert.Single(messages);
            Assert.Contains("M_2016_S01_009.docx", messages[0]);
            Assert.Equal("3", TestRoot.Sql(MathDb, "SELECT COUNT(*) FROM questions"));

            Find<CheckBox>("checkBoxPonly").Checked = true;
            // In property-only mode the same file ends in the IndexOutOfRangeException message
            // from the short row.
            messages = Click("button_CSV", Data + "/bad.csv");
            Assert.Equal(new[] { "Index was outside the bounds of the array." }, messages);
            // Even so, id 16100004 holds the ない問題 row with uppdate 1.
            Assert.Equal("ない問題|1", TestRoot.Sql(MathDb, "SELECT title, uppdate FROM questions WHERE id = 16100004"));
        }

        [Fact]
        public void PrintCsvSavesThePrintUnderTheGivenCodeUntilThePreviewStops()
        {
            // The typed code sets the id block: the saved print gets id 17100001 and its folder is
            // named 171.
            Find<TextBox>("textBoxCode3").Text = "171";
            List<string> messages = Click("buttonPrintAdd", Data + "/print.csv");

            Assert.Equal("正負の数小テスト２|default|1-1|1001|1001|1002|1003|収録データ|正負の数小テスト２.docx",
                TestRoot.Sql(MathDb, "SELECT title, directory_code, category_code, template_id, name_id, name_col_id, name_ans_id, my_flg, filename FROM prints WHERE id = 17100001"));
            // The print folder exists, so it is created before the preview step that fails.
            Assert.True(Directory.Exists(Store + "MATH/MATH_プリント/171/00000"));
            // CreatePrintPreview needs WPF: the copy <id>.docx and the question list come after it.
            Assert.StartsWith(NoWpf, messages.Single());
            Assert.False(File.Exists(Store + "MATH/MATH_プリント/171/00000/17100001.docx"));
        }

        [Fact]
        public void PrintListIsReadFromTheListFileIntoTheProvidedDatabase()
        {
            // The property-only import registers the questions, then the print CSV registers the
            // print before its preview stops.
            Find<CheckBox>("checkBoxPonly").Checked = true;
            Click("button_CSV", Data + "/question.csv");
            Click("buttonPrintAdd", Data + "/print.csv");
            // The step after the preview, called as buttonPrintAdd_Click calls it for the row.
            MethodInfo listAdd = typeof(Form_KanriMenu).GetMethod("ExcelPrintListAdd", BindingFlags.NonPublic | BindingFlags.Instance);
            using (var d = new Dialogs())
            {
                // The private method is called by reflection with the data folder, the subject and
                // the row; Invoke wraps anything it throws in TargetInvocationException.
                object rtn = listAdd.Invoke(form, new object[] { Data, "MATH", new[] { "M", "正負の数小テスト２" } });
                Assert.Empty(d.Messages);
                // The boxed return value is the int 0, and no message box was shown.
                Assert.Equal(0, rtn);
            }
            // The list rows follow the order in the list file, sort 1 then 2.
            Assert.Equal("1|16100002;2|16100004", TestRoot.Sql(MathDb, "SELECT sort, question_id FROM print_list WHERE print_id = 16100003 ORDER BY sort"));
        }

        [Fact]
        public void ChugakuCsvTakesFileNamesWithTheirExtensionAndNoTitleColumn()
        {
            Assert.StartsWith(NoWpf, Click("button_Shougakou", Data + "/chugaku.csv").Single());
            // A second run of the same CSV again stops at the preview; the query below returns a
            // single row, so it added no second print.
            Assert.StartsWith(NoWpf, Click("button_Shougakou", Data + "/chugaku.csv").Single());

            Assert.Equal("16100003|正負の数小テスト２|1-2|1002|1000|1000|1000|正負の数小テスト２.docx", TestRoot.Sql(MathDb,
                "SELECT id, title, category_code, template_id, name_id, name_col_id, name_ans_id, filename FROM prints WHERE id > 16100002"));
        }

        [Fact]
        public void MaintenanceButtonsOpenTheirFormsAndButton6ShowsTheNextOwnId()
        {
            // These maintenance forms open without blocking, so their visibility is checked
            // directly.
            Find<Button>("buttonQuestionMnt").PerformClick();
            Assert.True(Application.OpenForms.OfType<Form_QuestionMentenance>().Single().Visible);
            Find<Button>("buttonPrintMnt").PerformClick();
            Assert.True(addIn.formPrintMnt.Visible);
            var modal = new List<string>();
            // Form_PropatyMnt opens modally, so OnForm records its Name and closes it to let
            // PerformClick return.
            using (var d = new Dialogs { OnForm = f => { modal.Add(f.Name); f.Close(); } })
                Find<Button>("buttonPropaty").PerformClick();
            Assert.Equal(new[] { "Form_PropatyMnt" }, modal);

            // button6 reports the next own id as its only message.
            Assert.Equal(new[] { "10200001" }, Click("button6"));
        }

        [Fact]
        public void FileConvertCopiesEachFolderIntoTheNewLayout()
        {
            string root = Work();
            // Each file holds its own relative path as content, so a copy can later be traced to
            // its source.
            foreach (string f in new[] { "1/300-Que.xml", "1/300-Que-0.png", "1/300.docx", "1/memo.txt", "1/300-Ans.PNG", "1/sub/301-Que.xml", "MyData/0000/5-Que.xml" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(root + "/" + f));
                File.WriteAllText(root + "/" + f, f);
            }

            // Choose answers the folder browser by walking the tree to root.
            Assert.Equal(new[] { "完了！" }, Click("buttonFileCnv", root));

            // Only files under 2012 and MyData/00000 are listed, sorted ordinally, and the
            // expected set shows exactly which sources were copied and under what names.
            Assert.Equal(new[] { "2012/01/12300-Que-0.png", "2012/01/12300-Que.xml", "2012/01/12300.docx", "MyData/00000/105-Que.xml" },
                Directory.GetFiles(root, "*", SearchOption.AllDirectories).Select(f => f.Substring(root.Length + 1))
                    .Where(f => f.StartsWith("2012") || f.StartsWith("MyData/00000")).OrderBy(f => f, StringComparer.Ordinal));
            // The content proves that 12300-Que.xml is the copy of 1/300-Que.xml.
            Assert.Equal("1/300-Que.xml", File.ReadAllText(root + "/2012/01/12300-Que.xml"));
        }

        // Word取り込み (a hidden button) writes each section of the document beside it, the last one too.
        [Fact]
        public void WordExportWritesEverySectionAsXml()
        {
            // The document is copied into the work folder so that the XMLs written beside it land
            // there and Dispose removes them.
            string doc = Path.Combine(Work(), "M_2016_S01_004.docx");
            File.Copy(Data + "/M_2016_S01_004.docx", doc);
            // GetWord is private, so it is called by reflection on the open menu.
            typeof(Form_KanriMenu).GetMethod("GetWord", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { doc });
            Assert.Contains("正負の数の乗法（問題）", File.ReadAllText(work + "/M_2016_S01_004-Mon.xml"));
            Assert.Contains("正負の数の乗法（解答）", File.ReadAllText(work + "/M_2016_S01_004-AnR.xml"));
        }

        [Fact]
        public void DbClearEmptiesTheFixedDatabase()
        {
            PlaceFixedDb(MathDb);
            Assert.Equal(new[] { "削除完了しました！" }, Click("button5"));
            // All data tables are empty afterwards while property_types keeps its 30 rows.
            Assert.Equal("0|0|0|0|0|30", TestRoot.Sql(FixedDb, "SELECT (SELECT COUNT(*) FROM GridTbl), (SELECT COUNT(*) FROM property_values), "
                + "(SELECT COUNT(*) FROM questions), (SELECT COUNT(*) FROM print_list), (SELECT COUNT(*) FROM prints), (SELECT COUNT(*) FROM property_types)"));
        }

        [Fact]
        public void CategoryConvertPadsEachPartOfTheCodes()
        {
            PlaceFixedDb(MathDb);
            // Adds codes with three parts and with one part beside the four-part codes already
            // present.
            TestRoot.Sql(FixedDb, "INSERT INTO questions (id, category_code) VALUES (16100009, '3-1-12'), (16100010, '5')");
            Assert.Equal(new[] { "完了" }, Click("buttonCategory"));
            // Each part is padded to two digits: '3-1-12' becomes '03-01-12' and '5' becomes '05'.
            Assert.Equal("01-01-02-01;01-01-02-02;01-02-01;03-01-12;05", TestRoot.Sql(FixedDb, "SELECT category_code FROM questions ORDER BY id"));
            Assert.Equal("01-01-02-01;01-01-02-02;01-02-01", TestRoot.Sql(FixedDb, "SELECT category_code FROM GridTbl ORDER BY id"));
        }

        [Fact]
        public void DataConvertShiftsIdsAndMapsTheCategories()
        {
            PlaceFixedDb(ScienceDb);
            // series is dropped here; the last check counts its rows, so the conversion creates
            // that table again, empty.
            TestRoot.Sql(FixedDb, "DROP TABLE series; "
                + "INSERT INTO questions (id, title, category_code, filename) VALUES (150, 'ばねののび', '2-3-2', 'S_2012_R05_001.docx'), (250000, '速さ', '2-3-3', 'S_2012_R05_002.docx'); "
                + "INSERT INTO GridTbl (id, title, category_code) VALUES (150, 'ばねののび', '2-3-2'), (250000, '速さ', '2-3-3'); "
                + "INSERT INTO property_values (question_id, type_id, value) VALUES (150, 1017, '旧'), (150, 1019, '旧'), (250000, 1018, '旧'), (250000, 1019, '旧'); "
                + "INSERT INTO prints (id, title) VALUES (150, 'テスト'); INSERT INTO print_list (print_id, sort, question_id) VALUES (150, 1, 250000);");
            // The mapping file at the fixed path D:\renlabex\..., a path below the working folder here.
            string cwd = Environment.CurrentDirectory;
            // With a relative D:/ path on this platform, the mapping file is written inside the
            // work folder.
            Environment.CurrentDirectory = Work();
            string map = "D:/renlabex/中学校Net対応ソース/入力マクロ/理科カテゴリ変更.TXT";
            Directory.CreateDirectory(Path.GetDirectoryName(map));
            // Written in code page 932 with CRLF line ends; the values after a code reach K1017 to
            // K1019 of the converted rows, as the GridTbl check below expects.
            File.WriteAllText(map, "2-3-2|単元３|１章　力|力の大きさ\r\n2-3-3|単元３|２章　運動\r\n\r\n1-1-1-1|読まれない\r\n", Encoding.GetEncoding(932));
            // The finally restores the working folder even when the assertion fails, so later
            // tests see the usual one.
            try { Assert.Equal(new[] { "完了！" }, Click("buttonCnv")); }
            finally { Environment.CurrentDirectory = cwd; }

            // The inserted ids 150 and 250000 become 12000150 and 10250000, while the rows already
            // in the copy keep their 161 ids.
            Assert.Equal("16100001|1-1-1-1;16100002|1-1-1-2;16100003|1-2-1-1;12000150|2-3-3;10250000|2-3-4",
                TestRoot.Sql(FixedDb, "SELECT id, category_code FROM questions"));
            Assert.Equal("12000150|2-3-3|単元３|１章　力|力の大きさ;10250000|2-3-4|単元３|２章　運動|",
                TestRoot.Sql(FixedDb, "SELECT id, category_code, K1017, K1018, K1019 FROM GridTbl WHERE id < 16100000"));
            Assert.Equal("1017=単元３;1019=力の大きさ", Props(FixedDb, "12000150"));
            // The 2-3-3 line has no fourth value, so 1019 is saved empty, and this question has no
            // 1017 row.
            Assert.Equal("1018=２章　運動;1019=", Props(FixedDb, "10250000"));
            // Print and list ids are shifted like the question ids, the list row pointing at the
            // shifted question.
            Assert.Equal("12000150|1|10250000", TestRoot.Sql(FixedDb, "SELECT print_id, sort, question_id FROM print_list WHERE print_id < 16100000"));
            Assert.Equal("12000150", TestRoot.Sql(FixedDb, "SELECT id FROM prints WHERE id < 16100000"));
            Assert.Equal("0", TestRoot.Sql(FixedDb, "SELECT COUNT(*) FROM series"));
            // Lines after the first empty one are not read.
            Assert.Equal("単元１　いろいろな生物とその共通点", TestRoot.Sql(FixedDb, "SELECT K1017 FROM GridTbl WHERE id = 16100001"));
        }
    }
}
