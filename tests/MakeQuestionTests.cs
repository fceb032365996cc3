/*
 * Tests for the question-authoring pane that the ribbon opens beside a new Word document. Open
 * clicks the ribbon button, puts the newest pane's control in a real Form so its controls become
 * visible, and types the question text into the active document. The tests then drive controls
 * found by name, or by the Tag on each input in the pane's flow panel. Filled prepares a question
 * that passes the save checks. Dialogs answers and records message boxes, while Watch reads each
 * open box first, so a test can query the databases in the middle of a save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalriTix.UserForms;
using Microsoft.Office.Tools;
using Xunit;

namespace CalriTix.Tests
{
    /// <summary>問題作成: the pane the ribbon opens beside a new question document, and its saves.</summary>
    public class MakeQuestionTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each Fact, so each test gets its own add-in
        /// from TestRoot.Start.
        /// </summary>
        private readonly ThisAddIn addIn = TestRoot.Start();
        /// <summary>
        /// Every Form that Open creates to host a pane is collected here so that Dispose can close
        /// all of them after the test.
        /// </summary>
        private readonly List<Form> hosts = new List<Form>();
        private const string NoGrade = "カテゴリのフォルダアイコンをクリックして\n学年や単元名を指定してください！";

        public void Dispose()
        {
            // Disposing a host form also disposes the pane control that Open moved into it.
            foreach (Form f in hosts) f.Dispose();
        }

        /// <summary>
        /// Path of a subject database under TestRoot.JH; the tests pass "Current" for the working
        /// copy and "U001" for the user's own database.
        /// </summary>
        private string Db(string who) => TestRoot.JH + "/MATH/" + who + "/Repository.sdf";
        /// <summary>
        /// Folder in the user's store where a registered question's section XML files are written,
        /// named by id with -Que.xml and -Ans.xml.
        /// </summary>
        private string Store => TestRoot.Root + "/DATA/SysavelDB/U001/MATH/MATH_問題/MyData/00000/";

        /// <summary>The ribbon's 問題作成, with the new pane shown beside the document as the host shows visible panes.</summary>
        private UserControl_MakeQuestion Open(string text)
        {
            ((Ribbon)addIn.RequestRibbon()).button_MakeQuestion_Click(null);
            // The pane just created is the last one in the collection, so a second Open in the
            // same test gets its own new pane and not the first.
            CustomTaskPane pane = addIn.CustomTaskPanes[addIn.CustomTaskPanes.Count - 1];
            Assert.True(pane.Visible);
            var host = new Form { Text = pane.Title, Width = pane.Width + 20, Height = 700 };
            // Docking and showing the host form make the pane's child controls Visible, and
            // assertions such as the tree view's Visible depend on that.
            pane.Control.Dock = DockStyle.Fill;
            host.Controls.Add(pane.Control);
            host.Show();
            hosts.Add(host);
            // A \f in the text separates sections, for example question and answer; the style and
            // save tests rely on that split.
            addIn.Application.ActiveDocument.Content.Text = text;   // what the teacher types in Word
            return (UserControl_MakeQuestion)pane.Control;
        }

        /// <summary>
        /// Searches all descendants and takes the first match; if no control has that name,
        /// indexing [0] throws.
        /// </summary>
        private static T Find<T>(Control c, string name) where T : Control => (T)c.Controls.Find(name, true)[0];

        private static ComboBox Combo(UserControl_MakeQuestion uc, string tag) =>
            uc.GetFlowPanel().Controls.OfType<ComboBox>().Single(c => (string)c.Tag == tag);

        private static string Items(ComboBox c) => string.Join(",", c.Items.Cast<object>());

        /// <summary>A click on a tree node as Mono's tree gives it: the node is selected, then NodeMouseClick is raised.</summary>
        private static void Click(TreeView tv, string path)
        {
            // The walk starts under the root node, so a path starts at the first level (a grade)
            // and each part must match exactly one child by Text.
            TreeNode node = tv.Nodes[0];
            foreach (string part in path.Split('\\')) node = node.Nodes.Cast<TreeNode>().Single(n => n.Text == part);
            tv.SelectedNode = node;
            // OnNodeMouseClick is protected, so it is called through reflection to raise
            // NodeMouseClick with the node already selected.
            typeof(TreeView).GetMethod("OnNodeMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(tv, new object[] { new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0) });
        }

        /// <summary>A grade-to-section question with a title, ready to register.</summary>
        private UserControl_MakeQuestion Filled(string title)
        {
            // The two sections are checked later: Que.xml must hold 問題文 and Ans.xml must hold 解答文,
            // and neither may hold the other.
            UserControl_MakeQuestion uc = Open("問題文\f解答文");
            Find<TextBox>(uc, "textBox_Title").Text = title;
            // Clicking this leaf sets grade, chapter and section, which the save stores as
            // category code 2-1-1.
            Click(Find<TreeView>(uc, "treeView_Categories"), @"２年\１．式の計算\式の計算");
            uc.GetFlowPanel().Controls.OfType<TextBox>().Single(c => (string)c.Tag == "1008").Text = "文章題";
            // Tag 1022 is a container of check boxes (基本, 標準, 発展), and the check box whose text is
            // 基本 is ticked.
            uc.GetFlowPanel().Controls.Cast<Control>().Single(c => (string)c.Tag == "1022").Controls.OfType<CheckBox>().Single(c => c.Text == "基本").Checked = true;
            return uc;
        }

        [Fact]
        public void FillingInTheQuestionKeepsTreeAndCategoryCombosInStep()
        {
            UserControl_MakeQuestion uc = Open("問題文");
            // The pane title and the temp document both carry the suffix _1 for the first new
            // question.
            Assert.Equal("問題作成_1", addIn.CustomTaskPanes[0].Title);
            Assert.Same(uc, addIn.userControlMakeQuestion);
            Assert.Equal(TestRoot.JH + "/TEMP/新規問題_1.docx", addIn.Application.ActiveDocument.FullName.Replace('\\', '/'));
            Assert.True(File.Exists(TestRoot.JH + "/TEMP/新規問題_1.docx"));

            // the title and one input per registered property type, in property_types' seq order
            Assert.Equal("title,1022,1008,1030,1017,1018,1019,1016,1007,1021",
                string.Join(",", uc.GetFlowPanel().Controls.Cast<Control>().Where(c => c.Tag != null).Select(c => c.Tag)));
            Assert.Equal("基本,標準,発展", string.Join(",", uc.GetFlowPanel().Controls.Cast<Control>()
                .Single(c => (string)c.Tag == "1022").Controls.Cast<Control>().Select(c => c.Text)));

            TreeView tv = Find<TreeView>(uc, "treeView_Categories");
            Assert.Equal("１年,２年,３年", Items(Combo(uc, "1030")));
            // Choosing a grade fills the next level's combo and also selects the matching tree
            // node.
            Combo(uc, "1030").SelectedItem = "１年";
            Assert.Equal("１．正の数・負の数,２．文字の式", Items(Combo(uc, "1017")));
            Assert.Equal(@"カテゴリ\１年", tv.SelectedNode.FullPath);
            Combo(uc, "1017").SelectedItem = "１．正の数・負の数";
            Assert.Equal("正の数・負の数,加法と減法", Items(Combo(uc, "1018")));
            Combo(uc, "1018").SelectedItem = "加法と減法";
            Assert.Equal("加法,減法", Items(Combo(uc, "1019")));

            // A click on a three-level node fills the first three combos and clears the fourth,
            // leaving it with no items.
            Click(tv, @"２年\１．式の計算\式の計算");
            Assert.Equal("２年|１．式の計算|式の計算|", string.Join("|", new[] { "1030", "1017", "1018", "1019" }.Select(t => Combo(uc, t).Text)));
            Assert.Equal(0, Combo(uc, "1019").Items.Count);
        }

        [Fact]
        public void StyleMovesTheSelectionToTwoOrThreeSections()
        {
            var views = new List<string>();
            // Each entry records the style, the Word selection's start offset after the change,
            // and /split when the window is split.
            void See(UserControl_MakeQuestion uc, string style)
            {
                Find<ComboBox>(uc, "comboBox_Style").SelectedItem = style;
                views.Add(style + ":" + addIn.Application.Selection.Start + (addIn.Application.ActiveWindow.Split ? "/split" : ""));
            }

            UserControl_MakeQuestion math = Open("問題\f解答");
            Assert.Equal(3, Find<ComboBox>(math, "comboBox_Style").Items.Count);
            foreach (string s in new[] { "解答･解説", "問題", "問題／解答･解説" }) See(math, s);

            // Changing the subject before the second Open gives that pane the science layout with
            // five styles and an answer-field section.
            addIn.CurrentKyokaID = "SCIENCE";
            UserControl_MakeQuestion science = Open("問題\f解答欄\f解答");
            Assert.Equal(5, Find<ComboBox>(science, "comboBox_Style").Items.Count);
            foreach (string s in new[] { "解答欄", "解答･解説", "問題", "問題／解答欄", "問題／解答･解説" }) See(science, s);

            // Offsets come from the section texts: in 問題\f解答 the answer starts at 2 + 1 = 3, and
            // in 問題\f解答欄\f解答 the answer field starts at 3 and the answer at 3 + 3 + 1 = 7, while
            // the combined styles split the window.
            Assert.Equal(new[] { "解答･解説:3", "問題:0", "問題／解答･解説:3/split",
                                 "解答欄:3", "解答･解説:7", "問題:0", "問題／解答欄:3/split", "問題／解答･解説:7/split" }, views);
        }

        [Fact]
        public void RegisteringWritesTheQuestionUpToThePreviewsThenTheBackupComesBack()
        {
            UserControl_MakeQuestion uc = Filled("一次式の計算");
            string current = Db("Current"), questions = null, values = null, grid = null;
            Dialogs d = null;
            using (new Watch(text =>
            {
                // The callback acts only once, at the first box that mentions ReachFramework, and
                // reads the rows before the save puts the backup back.
                if (questions != null || !text.Contains("ReachFramework")) return;
                // SaveQuestion's page previews need WPF: the first section's preview fails here
                questions = TestRoot.Sql(current, "SELECT id, title, category_code, my_flg, filename, uppdate FROM questions WHERE id < 10300000");
                values = TestRoot.Sql(current, "SELECT type_id, value FROM property_values WHERE question_id = 10200001 ORDER BY type_id");
                grid = TestRoot.Sql(current, "SELECT title, category_code, my_flg, K1008, K1022, K1030, K1017, K1018, K1015 FROM GridTbl WHERE id = 10200001");
            }))
            using (d = new Dialogs())
                Find<Button>(uc, "button_DBSave").PerformClick();

            // The stored file name is the title, then _, an 8-digit and a 6-digit stamp, then
            // .docx; the trailing empty field is uppdate, which is empty at this point.
            Assert.Matches(@"^10200001\|一次式の計算\|2-1-1\|マイデータ\|一次式の計算_\d{8}-\d{6}\.docx\|$", questions);
            Assert.Equal("1005|マイデータ;1008|文章題;1017|１．式の計算;1018|式の計算;1022|基本;1030|２年", values);
            Assert.Equal("一次式の計算|2-1-1|マイデータ|文章題|基本|２年|１．式の計算|式の計算|9010", grid);
            Assert.Contains("問題文", File.ReadAllText(Store + "10200001-Que.xml"));
            Assert.DoesNotContain("解答文", File.ReadAllText(Store + "10200001-Que.xml"));
            Assert.Contains("解答文", File.ReadAllText(Store + "10200001-Ans.xml"));
            // The save copies the subject database to TEMP/BACK before writing.
            Assert.True(File.Exists(TestRoot.JH + "/TEMP/BACK/MATH/Repository.sdf"));

            // the save reports the failure; Current is the backup again and the user database was not touched
            Assert.Equal("データベースに登録しますか？", d.Messages[0]);
            Assert.Equal("問題の登録に失敗しました！", d.Messages.Last());
            // An empty result means that none of the three tables holds a row in this id range
            // after the failed save.
            Assert.Equal("", TestRoot.Sql(current, "SELECT id FROM questions WHERE id < 10300000 UNION SELECT id FROM GridTbl WHERE id < 10300000 UNION SELECT question_id FROM property_values WHERE question_id < 10300000"));
            Assert.Equal("", TestRoot.Sql(Db("U001"), "SELECT id FROM questions WHERE id < 10300000"));
            // After the failure the pane is back in its editing state, and the temp document is
            // still the active one.
            Assert.True(Find<TreeView>(uc, "treeView_Categories").Visible);
            Assert.EndsWith("新規問題_1.docx", addIn.Application.ActiveDocument.FullName);
        }

        [Fact]
        public void AFailedQuestionsRowOrSectionXmlIsReportedAsAFailedRegistration()
        {
            UserControl_MakeQuestion uc = Filled("一次式の計算");
            // The trigger makes every insert into questions fail; the error text then has to show
            // up in one of the messages.
            TestRoot.Sql(Db("Current"), "CREATE TRIGGER questions_full BEFORE INSERT ON questions BEGIN SELECT RAISE(ABORT, 'questions is full'); END");
            using (var d = new Dialogs())
            {
                Find<Button>(uc, "button_DBSave").PerformClick();
                Assert.Contains(d.Messages, m => m.Contains("questions is full"));
                Assert.Equal("問題の登録に失敗しました！", d.Messages.Last());
            }
            // When the row insert fails, no section XML is written.
            Assert.False(File.Exists(Store + "10200001-Que.xml"));

            // the first section's XML can't be written: a folder stands at its path
            TestRoot.Sql(Db("Current"), "DROP TRIGGER questions_full");
            // A directory with the file's name stops the XML write while the database rows still
            // go in.
            Directory.CreateDirectory(Store + "10200001-Que.xml");
            using (var d = new Dialogs())
            {
                Find<Button>(uc, "button_DBSave").PerformClick();
                Assert.Contains(d.Messages, m => m.Contains("10200001-Que.xml"));
                Assert.Equal("問題の登録に失敗しました！", d.Messages.Last());
            }
        }

        [Fact]
        public void AMissingGradeOrRyoikiIsRefusedBeforeAnythingIsWritten()
        {
            UserControl_MakeQuestion math = Open("問題文");
            Find<TextBox>(math, "textBox_Title").Text = "学年なし";
            using (var d = new Dialogs())
            {
                Find<Button>(math, "button_DBSave").PerformClick();
                // A missing grade stops the save before the confirmation question, so this is the
                // only message.
                Assert.Equal(new[] { NoGrade }, d.Messages);
            }

            addIn.CurrentKyokaID = "SCIENCE";
            UserControl_MakeQuestion science = Open("問題文\f解答欄\f解答文");
            Find<TextBox>(science, "textBox_Title").Text = "領域なし";
            Combo(science, "1030").SelectedItem = "１年";
            using (var d = new Dialogs())
            {
                Find<Button>(science, "button_DBSave").PerformClick();
                // Tag 1002 is the science area group of radio buttons; the first click is refused
                // because none of them is chosen yet.
                Control ryoiki = science.GetFlowPanel().Controls.Cast<Control>().Single(c => (string)c.Tag == "1002");
                ryoiki.Controls.OfType<RadioButton>().Single(r => r.Text == "生命").Checked = true;
                // With an area chosen, the second click reaches the confirmation and answers no,
                // so nothing is written.
                d.Answer = false;
                Find<Button>(science, "button_DBSave").PerformClick();
                Assert.Equal(new[] { "領域を選択してください！", "データベースに登録しますか？" }, d.Messages);
            }
            // No backup folder for either subject proves that both refusals stopped before the
            // backup step.
            Assert.False(Directory.Exists(TestRoot.JH + "/TEMP/BACK/MATH"));
            Assert.False(Directory.Exists(TestRoot.JH + "/TEMP/BACK/SCIENCE"));
        }

        [Fact]
        public void AnExistingTitleAsksBeforeOverwritingAndAFailedOverwriteBringsTheOldFilesBack()
        {
            // a question registered earlier (on Word with previews): its rows and its file in the user's store
            foreach (string db in new[] { Db("Current"), Db("U001") })
                TestRoot.Sql(db, "INSERT INTO questions VALUES (10200001, '一次式の計算', '1-2', 'マイデータ', '2020-01-01 00:00:00', '2020-01-01 00:00:00', '一次式の計算_20200101-000000.docx', NULL);" +
                                 "INSERT INTO GridTbl (id, title, category_code, my_flg) VALUES (10200001, '一次式の計算', '1-2', 'マイデータ');");
            // Old section content in the store, used to tell whether the overwrite was rolled
            // back.
            File.WriteAllText(Store + "10200001-Que.xml", "前の問題");

            UserControl_MakeQuestion uc = Filled("一次式の計算");
            Dialogs d = null;
            // Answers no only to the overwrite question and yes to every other box; d is read when
            // the timer ticks, which is after it has been assigned.
            using (new Watch(text => d.Answer = !text.Contains("上書き登録しますか")))
            using (d = new Dialogs())
                Find<Button>(uc, "button_DBSave").PerformClick();
            // The confirmation and the overwrite question are the only messages, and declining
            // leaves the old file and OverWrite_F false.
            Assert.Equal(2, d.Messages.Count);
            Assert.Contains("ファイル名 [一次式の計算_20200101-000000.docx]で登録されています。", d.Messages[1]);
            Assert.Equal("前の問題", File.ReadAllText(Store + "10200001-Que.xml"));
            Assert.False(addIn.OverWrite_F);

            string written = null;
            // Takes a copy of the XML at the moment the save fails, before the old file is
            // restored.
            using (new Watch(text => { if (text.Contains("ReachFramework") && written == null) written = File.ReadAllText(Store + "10200001-Que.xml"); }))
            using (d = new Dialogs())
                Find<Button>(uc, "button_DBSave").PerformClick();
            Assert.Contains("問題文", written);
            Assert.True(addIn.OverWrite_F);
            Assert.Equal("問題の登録に失敗しました！", d.Messages.Last());
            // After the failure both the old XML and the old row come back, so the title and the
            // category 1-2 are unchanged.
            Assert.Equal("前の問題", File.ReadAllText(Store + "10200001-Que.xml"));
            Assert.Equal("一次式の計算|1-2", TestRoot.Sql(Db("Current"), "SELECT title, category_code FROM questions WHERE id = 10200001"));
        }

        [Fact]
        public void SavingAsAWordFileWritesTheChosenFileAndKeepsTheWorkingCopyOpen()
        {
            UserControl_MakeQuestion uc = Open("問題文\f解答文");
            string chosen = TestRoot.Root + "/DATA/一次式.docx";
            using (var d = new Dialogs())
            {
                // Fills the save dialog's file-name combo with the chosen path and presses Save.
                d.OnForm = f =>
                {
                    f.Controls.OfType<ComboBox>().Single(c => c.Text == "名前を付けてください.docx").Text = chosen;
                    f.Controls.OfType<Button>().Single(c => c.Text == "Save").PerformClick();
                };
                Find<Button>(uc, "buttonSaveAs").PerformClick();
                Assert.Equal(new[] { "Word文書として保存しました。" }, d.Messages);
            }
            Assert.True(new FileInfo(chosen).Length > 0);
            // Save As writes a copy and keeps the temp document active, and Word ends the text
            // with \r.
            Assert.Equal(TestRoot.JH + "/TEMP/新規問題_1.docx", addIn.Application.ActiveDocument.FullName.Replace('\\', '/'));
            Assert.Equal("問題文\f解答文\r", addIn.Application.ActiveDocument.Content.Text);
        }

        /// <summary>
        /// Sees the text of each open message box before Dialogs answers it (its timer is started
        /// first, so it ticks first): for answers that differ per message and for looking at the
        /// data at that moment.
        /// </summary>
        private sealed class Watch : IDisposable
        {
            /// <summary>
            /// Interval 1 lets the timer tick as soon as the modal message loop runs.
            /// </summary>
            private readonly Timer timer = new Timer { Interval = 1 };

            public Watch(Action<string> seen)
            {
                timer.Tick += (s, e) =>
                {
                    // The forms are copied with ToList first, so the loop does not run over
                    // OpenForms while the callback's work changes it.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                    {
                        // Only message-box forms have the private msgbox_text field; other modal
                        // forms, such as file dialogs, get null here and are skipped.
                        FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        if (text != null) seen((string)text.GetValue(f));
                    }
                };
                timer.Start();
            }

            public void Dispose() => timer.Dispose();
        }
    }
}
