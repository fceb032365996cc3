/*
 * xUnit tests that drive the add-in's settings, ID numbering, settings files, category XML, window
 * sizes, database merges, grid table and Word line counting against the folders TestRoot prepares.
 * Each test checks its results through return values, through raw SQL on the .sdf files via
 * TestRoot.Sql, and through the messages a Dialogs scope gathers. Several tests first insert rows
 * straight into the MATH databases and then read them back both ways. Their expectations also rest
 * on rows the setup already holds, such as the MATH and SCIENCE subjects and questions numbered
 * above 16100000.
 */
using System.Data;
using System.Linq;
using System.IO;
using System.Text;
using System.Windows.Forms;
using CalriTix.MyClass;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace CalriTix.Tests
{
    public class ClsDBTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for every test, so this initializer runs
        /// TestRoot.Start once before each test body.
        /// </summary>
        private readonly ThisAddIn addIn = TestRoot.Start();

        [Fact]
        public void SettingsRowsRoundTripAndKyokaSaveUpdatesTheCurrentSubject()
        {
            ClsDB.SetSettings("TestKey", "v1");
            // Writing the same key twice must replace the first value rather than keep it or add a
            // second row.
            ClsDB.SetSettings("TestKey", "v2");
            Assert.Equal("v2", ClsDB.GetSettings("TestKey"));

            ClsDB.KyokaSave("理科", "SCIENCE");
            Assert.Equal("SCIENCE", ClsDB.GetSettings("CurrentKyoka"));
        }

        [Fact]
        public void InstalledSubjectsAreListed()
        {
            DataTable dt = ClsDB.GetDataSetTextBooks();
            // Only the first two rows are checked, and in this order, so the subject list is
            // expected to begin with MATH and then SCIENCE.
            Assert.Equal(new[] { "MATH", "SCIENCE" }, new[] { (string)dt.Rows[0]["code"], (string)dt.Rows[1]["code"] });
        }

        [Fact]
        public void NewIdsFollowTheBlockOrStartIt()
        {
            // Each ID is the three-digit block followed by a five-digit sequence, so "161" plus
            // "00004" gives 16100004. Block 161 already holds rows, so the next question ID is
            // 00004 and the next print ID is 00003. Block 102 is empty, so both kinds start at
            // 00001.
            Assert.Equal("16100004", ClsDB.GetMondaiID2("MATH", "161", 2));
            Assert.Equal("10200001", ClsDB.GetMondaiID2("MATH", "102", 1));
            Assert.Equal("16100003", ClsDB.GetPrintID2("MATH", "161", 2));
            Assert.Equal("10200001", ClsDB.GetPrintID2("MATH", "102", 1));
        }

        [Fact]
        public void SchoolSettingsFilesRoundTripInShiftJis()
        {
            addIn.UserName = "山田";
            addIn.UsersDic.Add("U002", "鈴木");
            // An empty string is what the test treats as success for both writing and reading the
            // file.
            Assert.Equal("", ClsDB.SetSettei("Settei.txt"));
            // Clearing the name and the dictionary before reading back makes the asserts below
            // prove the values came from the file and not from memory.
            addIn.UserName = null;
            addIn.UsersDic.Clear();
            Assert.Equal("", ClsDB.GetSettei("Settei.txt"));

            Assert.Equal("山田", addIn.UserName);
            Assert.Equal("鈴木", addIn.UsersDic["U002"]);
            // Reading the file as Shift_JIS checks the stored encoding. It also checks the
            // full-width "＝" written between key and value.
            string text = File.ReadAllText(TestRoot.Root + "/G0001/Settei.txt", Encoding.GetEncoding("Shift_JIS"));
            Assert.Contains("UserName＝山田", text);
        }

        [Fact]
        public void CategoryTreesAndPathsComeFromTheXml()
        {
            string xml = TestRoot.JH + "/MATH/print_directory.xml";
            ClsXml clsXml = new ClsXml(xml);
            TreeNode root = clsXml.TNode;
            Assert.Equal("授業用", root.Nodes[0].Text);
            // Paths are built from node texts joined by ">" under the root "マイプリント", so the tag ID
            // "1-1" maps to 授業用 and "1-2" to 宿題.
            Assert.Equal("1-1", clsXml.GetXmlTagID("マイプリント>授業用", "マイプリント"));
            Assert.Equal("マイプリント>宿題", clsXml.GetXmlFullPath("1-2", "マイプリント"));
        }

        [Fact]
        public void WindowSizesAreKeptWithAMinimumWidth()
        {
            ClsWindowsSize.SetSize("Form_Test", 300, 500);
            // The second call for the same form replaces the stored height (600 wins over 500).
            // The requested width of 300 comes back as 380, the minimum the test expects.
            ClsWindowsSize.SetSize("Form_Test", 300, 600);
            Assert.Equal(380, ClsWindowsSize.GetWidth("Form_Test"));
            Assert.Equal(600, ClsWindowsSize.GetHeight("Form_Test"));
            // A form that was never saved reads as 0.
            Assert.Equal(0, ClsWindowsSize.GetWidth("Form_NeverShown"));
        }

        [Fact]
        public void MergingMovesTheUsersRowsBetweenCurrentAndTheUserDatabase()
        {
            string current = TestRoot.JH + "/MATH/Current/Repository.sdf";
            string user = TestRoot.JH + "/MATH/U001/Repository.sdf";
            // The row carries the マイデータ flag. The merge into the user database below is expected
            // to copy this flagged row, together with the property value saved next.
            TestRoot.Sql(current, "INSERT INTO questions (id, title, my_flg, filename) VALUES (10200001, 'mine', 'マイデータ', '10200001.docx')");
            Assert.Equal(0, ClsDB.PropertySave2("MATH", "10200001", "1004", "2020"));

            Assert.Equal("", ClsDB.DbMargeCurennt());
            Assert.Equal("mine", TestRoot.Sql(user, "SELECT title FROM questions WHERE id = 10200001"));
            Assert.Equal("2020", TestRoot.Sql(user, "SELECT value FROM property_values WHERE question_id = 10200001"));

            // Deleting the row from Current proves the following DbMarge brings it back from the
            // user database.
            TestRoot.Sql(current, "DELETE FROM questions WHERE id = 10200001");
            Assert.Equal("", ClsDB.DbMarge());
            Assert.Equal("mine", TestRoot.Sql(current, "SELECT title FROM questions WHERE id = 10200001"));
            // This test did not insert these IDs, so the count of three rests on the seeded rows
            // surviving the merge back.
            Assert.Equal("3", TestRoot.Sql(current, "SELECT COUNT(*) FROM questions WHERE id > 16100000"));
        }

        [Fact]
        public void AMergeReportsEachTableItCouldNotWriteAndEachMissingNameFile()
        {
            string current = TestRoot.JH + "/MATH/Current/Repository.sdf";
            string user = TestRoot.JH + "/MATH/U001/Repository.sdf";
            TestRoot.Sql(current, "INSERT INTO questions (id, title, my_flg) VALUES (10200001, 'mine', 'マイデータ');" +
                "INSERT INTO property_values (question_id, type_id, value) VALUES (10200001, 1004, '2020');" +
                "INSERT INTO GridTbl (id, title) VALUES (10200001, 'mine');" +
                "INSERT INTO prints (id, title, my_flg) VALUES (10200001, 'my print', 'マイデータ');" +
                "INSERT INTO print_list (print_id, sort, question_id) VALUES (10200001, 1, 10200001);");
            // RAISE(ABORT, ...) makes SQLite fail every insert into these five user tables with
            // the message "no room".
            foreach (string table in new[] { "questions", "property_values", "GridTbl", "prints", "print_list" })
                TestRoot.Sql(user, "CREATE TRIGGER full_" + table + " BEFORE INSERT ON " + table + " BEGIN SELECT RAISE(ABORT, 'no room'); END");
            using (Dialogs dialogs = new Dialogs())
            {
                // The merge still returns an empty string, but reports every table it could not
                // write. One message per table gives five.
                Assert.Equal("", ClsDB.DbMargeCurennt());
                Assert.Equal(5, dialogs.Messages.Count(m => m.Contains("no room")));
            }

            // the user's names: the first one's file is missing, the second one's is there
            string names = TestRoot.JH + "/MATH/U001/names/";
            File.Copy(TestRoot.JH + "/MATH/templates/問題.docx", names + "自分の欄.docx");
            File.Copy(TestRoot.JH + "/MATH/templates/問題.docx", names + "自分の欄-0.png");
            // The stored paths point at the subject's names folder, while the files sit in the
            // user's. The merge is expected to copy the present file across and to report the
            // absent one exactly once.
            TestRoot.Sql(user, "DELETE FROM names; INSERT INTO names (id, title, path, sort) VALUES (2001, 'なくした欄', '{root}\\SysavelJH\\MATH\\names\\なくした欄.docx', 1), (2002, '自分の欄', '{root}\\SysavelJH\\MATH\\names\\自分の欄.docx', 2)");
            using (Dialogs dialogs = new Dialogs())
            {
                Assert.Equal("", ClsDB.DbMarge());
                Assert.Single(dialogs.Messages, m => m.Contains("なくした欄"));
            }
            Assert.Equal("1", TestRoot.Sql(current, "SELECT COUNT(*) FROM names WHERE title = '自分の欄'"));
            Assert.True(File.Exists(TestRoot.JH + "/MATH/names/自分の欄.docx"));
        }

        [Fact]
        public void GridTableFollowsQuestionsAndTheirProperties()
        {
            string provided = TestRoot.JH + "/MATH/Repository.sdf";
            TestRoot.Sql(provided, "INSERT INTO questions (id, title, category_code, my_flg, filename, uppdate) VALUES (16100004, 'new', '1-1', '収録データ', 'M_2016_S01_004.docx', 1)");
            ClsDB.PropertySave2("MATH", "16100004", "1022", "x");
            TestRoot.Sql(provided, "INSERT INTO property_values (question_id, type_id, value) VALUES (16100004, 1022, '発展')");

            // a value of a type that has no grid column (K1099) is left out of the row
            TestRoot.Sql(provided, "INSERT INTO property_values (question_id, type_id, value) VALUES (16100004, 1099, 'z')");

            // AddGridTbl may show messages, so a Dialogs scope is opened here even though none is
            // checked.
            using (new Dialogs()) Assert.Equal(0, ClsDB.AddGridTbl("MATH"));
            DataTable grid = ClsDB.GetDataSetGrid("MATH", "16100004", 2);
            Assert.Equal("発展", grid.Rows[0]["K1022"]);
            Assert.Equal("1010", grid.Rows[0]["K1015"]);

            // a second flagged question (16100001) is refreshed once along with it and loses its flag
            TestRoot.Sql(provided, "UPDATE questions SET title = 'renamed', uppdate = 1 WHERE id IN (16100004, 16100001)");
            // UppdateGridTbl is called for 16100004 only. It must still refresh every flagged
            // question and clear each flag. group_concat would join duplicate rows as
            // "renamed,renamed", so a bare "renamed" also proves 16100001 has a single grid row.
            Assert.Equal(0, ClsDB.UppdateGridTbl("MATH", "16100004", 2));
            grid = ClsDB.GetDataSetGrid("MATH", "16100004", 2);
            Assert.Equal(1, grid.Rows.Count);
            Assert.Equal("renamed", grid.Rows[0]["title"]);
            Assert.Equal("renamed", TestRoot.Sql(provided, "SELECT group_concat(title) FROM GridTbl WHERE id = 16100001"));
            Assert.Equal("0", TestRoot.Sql(provided, "SELECT COUNT(*) FROM questions WHERE uppdate = 1"));

            // The string "ment" is passed as it stands. Two print rows are expected for it.
            DataTable prints = ClsDB.GetPrintDataSetGrid("MATH", "ment", 2);
            Assert.Equal(2, prints.Rows.Count);
        }

        [Fact]
        public void TheLastLineOfTheFirstSectionCountsThePagesBeforeIt()
        {
            object missing = System.Type.Missing;
            Word.Document doc = addIn.Application.Documents.Add(ref missing, ref missing, ref missing, ref missing);
            // Word ends each paragraph with "\r", so this gives 41 one-line paragraphs, more than
            // the 36 that fit on one page.
            doc.Content.Text = string.Join("\r", Enumerable.Range(1, 41).Select(i => "line " + i));   // 36 lines a page
            Assert.Equal(40, ClsWord.GetMondaiLineCnt(doc));
        }

        [Fact]
        public void EngineErrorsReachTheCodesHandler()
        {
            using (Dialogs dialogs = new Dialogs())
            {
                // The subject "NOPE" does not exist. The engine error is expected to end in a null
                // result and exactly one shown message, not an exception.
                Assert.Null(ClsDB.GetDataSetGrid("NOPE", "16100001", 2));
                Assert.Single(dialogs.Messages);
            }
        }
    }
}
