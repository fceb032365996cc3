/*
 * Tests the question maintenance form and the Word update pane it opens. Open goes through the
 * ribbon's admin menu and leaves the form open for the test, so Dispose disposes every open form
 * after each test. Tests find controls by name, or property controls in flowLayoutPanel2 by the
 * type id in their Tag, and raise clicks through protected On methods. Message and file dialogs
 * are answered with Dialogs, and the results are checked in the MATH repository through
 * TestRoot.Sql and in the question files under Store. Get, grid and every helper that uses them
 * need Open to have run first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using CalriTix.UserForms;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace CalriTix.Tests
{
    public class QuestionMentenanceTests : IDisposable
    {
        /// <summary>
        /// The MATH repository the form edits; every database check reads it.
        /// </summary>
        private static readonly string Provided = TestRoot.JH + "/MATH/Repository.sdf";
        /// <summary>
        /// Folder of question files, each named by question id with a -Que.xml, -Ans.xml or
        /// -Que-0.png ending.
        /// </summary>
        private static readonly string Store = TestRoot.Root + "/NETWORK/SysavelDB/G0001/MATH/MATH_問題/161/00000";
        /// <summary>
        /// Export target; export writes the CSV here and copies question files below it under the
        /// same 161/00000 tail.
        /// </summary>
        private static readonly string Out = TestRoot.Root + "/OUT";
        private readonly ThisAddIn addIn = TestRoot.Start();
        private Form_QuestionMentenance form;
        private DataGridView grid;

        public void Dispose()
        {
            // OpenForms is copied first, because disposing a form removes it from that collection
            // while it is being walked.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
        }

        /// <summary>Opens 問題メンテナンス as the admin menu does (ribbon 管理メニュー, then its button).</summary>
        private void Open()
        {
            ((Ribbon)addIn.RequestRibbon()).button_KanriMenu_Click(null);
            // Single throws unless exactly one menu is open.
            Form menu = Application.OpenForms.OfType<Form_KanriMenu>().Single();
            Find<Button>(menu, "buttonQuestionMnt").PerformClick();
            // The click returns with the maintenance form still open, so the test can go on
            // driving it.
            form = Application.OpenForms.OfType<Form_QuestionMentenance>().Single();
            grid = Get<DataGridView>("dataGridView1");
        }

        /// <summary>
        /// Single also fails when the name matches more than one control anywhere below parent.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        private T Get<T>(string name) where T : Control => Find<T>(form, name);

        /// <summary>Raises a control's Click or MouseClick, as the mouse does.</summary>
        private static void Raise(Control c, string method, EventArgs e) =>
            c.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { e });

        /// <summary>A click on a row's header: Mono's grid raises MouseClick there.</summary>
        private void ClickRowHeader(int row)
        {
            // Column index -1 gives the row header's rectangle; the click lands on its centre with
            // the left button, one click and no wheel delta.
            Rectangle header = grid.GetCellDisplayRectangle(-1, row, false);
            Raise(grid, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, header.X + header.Width / 2, header.Y + header.Height / 2, 0));
        }

        private void ClickLabel(Control label) => Raise(label, "OnClick", EventArgs.Empty);

        /// <summary>
        /// Property controls carry the property type id as a string Tag; Single fails if none or
        /// several match.
        /// </summary>
        private Label PropertyLabel(string tag) => Get<FlowLayoutPanel>("flowLayoutPanel2").Controls.OfType<Label>().Single(l => (string)l.Tag == tag);

        private TextBox PropertyBox(string tag) => Get<FlowLayoutPanel>("flowLayoutPanel2").Controls.OfType<TextBox>().Single(t => (string)t.Tag == tag);

        /// <summary>Answers the file dialog by typing path as the file name and pressing its OK button.</summary>
        private static void AnswerFileDialog(Dialogs d, string path)
        {
            d.OnForm = f =>
            {
                // Only a form whose AcceptButton is a Button gets the path typed in; this handler
                // passes every other form over.
                if (f.AcceptButton is Button) Dialogs.TypeFileName(f, path);
            };
        }

        /// <summary>Ticks the rows and exports them with CSV出力 to OUT/数学_問題DB.csv.</summary>
        private string ExportRows(params int[] rows)
        {
            Directory.CreateDirectory(Out);
            string csv = Out + "/数学_問題DB.csv";
            // Column 0 holds the tick boxes that choose the rows to export.
            foreach (int r in rows) grid[0, r].Value = true;
            using (var d = new Dialogs())
            {
                AnswerFileDialog(d, csv);
                Get<Button>("buttonCsvOut").PerformClick();
                // Exactly one message, the completion notice, so no error box appeared during the
                // export.
                Assert.Equal(new[] { "CSVファイル書き出し完了！" }, d.Messages);
            }
            return csv;
        }

        /// <summary>Imports csv with CSV取込 and expects it to report completion.</summary>
        private void ImportCsv(string csv)
        {
            using (var d = new Dialogs())
            {
                AnswerFileDialog(d, csv);
                Get<Button>("buttonCsvIn").PerformClick();
                Assert.Equal(new[] { "CSVインポート完了しました！" }, d.Messages);
            }
        }

        [Fact]
        public void OpeningListsSubjectsCategoriesQuestionsAndSearchItemsAndShowsTheFirstQuestion()
        {
            Open();

            Assert.Equal("MATH", Get<ComboBox>("comboBox_DataSelect").SelectedValue);
            // The category tree's root holds the three grades.
            TreeNode root = Get<TreeView>("treeView_Categories").Nodes[0];
            Assert.Equal(new[] { "１年", "２年", "３年" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(new[] { "16100001", "16100002", "16100003" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value.ToString()));
            var search = Get<FlowLayoutPanel>("flowLayoutPanel1");
            Assert.Equal(new[] { "●収録：", "●冊子学年：", "●難易度：", "●問題種：", "●学年：", "●章名：", "●節名：", "●項名：", "●型：", "●ページ：", "●キーワード：" },
                Dialogs.All(search).OfType<Label>().Select(l => l.Text));
            // The search box tagged 1030 offers the same three grades.
            Assert.Equal(new[] { "１年", "２年", "３年" }, search.Controls.OfType<ComboBox>().Single(c => (string)c.Tag == "1030").Items.Cast<string>());
            // The first question is shown without any click.
            Assert.Equal("正負の数の加法", Get<TextBox>("textBoxTitle").Text);
        }

        [Fact]
        public void ClickingARowHeaderShowsThatQuestionsFieldsPropertiesAndPageImage()
        {
            // Removing 16100003's page image checks how a question with no stored image is shown.
            File.Delete(Store + "/16100003-Que-0.png");
            Open();

            // Row 1 is question 16100002: page 013, 難易度 標準, property 1019 減法 and a page image 1
            // pixel wide.
            ClickRowHeader(1);
            Assert.Equal("正負の数の減法", Get<TextBox>("textBoxTitle").Text);
            Assert.Equal("013", Get<TextBox>("textBoxK1007").Text);
            Assert.Equal("１．正の数・負の数", Get<ComboBox>("comboBoxK1017").Text);
            Assert.Equal("標準", Dialogs.All(Get<FlowLayoutPanel>("flowLayoutPanel2")).OfType<RadioButton>().Single(r => r.Checked).Text);
            Assert.Equal("減法", PropertyBox("1019").Text);
            Assert.Equal(1, Get<PictureBox>("pictureBox1").Image.Width);

            // Row 2 has no stored image, so the image shown is 16 pixels wide, and its property
            // 1019 is empty.
            ClickRowHeader(2);
            Assert.Equal("文字式の表し方", Get<TextBox>("textBoxTitle").Text);
            Assert.Equal("", PropertyBox("1019").Text);
            Assert.Equal(16, Get<PictureBox>("pictureBox1").Image.Width);
        }

        [Fact]
        public void ChoosingAChapterListsItsSectionsUnderTheGradeShown()
        {
            Open();
            ClickRowHeader(0);
            // Choosing 1年 in the search grade box limits the chapter box K1017 to that grade's
            // chapters.
            Get<FlowLayoutPanel>("flowLayoutPanel1").Controls.OfType<ComboBox>().Single(c => (string)c.Tag == "1030").SelectedItem = "１年";
            ComboBox chapter = Get<ComboBox>("comboBoxK1017");
            Assert.Equal(new[] { "１．正の数・負の数", "２．文字の式" }, chapter.Items.Cast<string>());

            // Choosing a chapter fills the section box K1018 with its sections.
            chapter.SelectedItem = "２．文字の式";
            Assert.Equal(new[] { "文字を使った式", "文字式の計算" }, Get<ComboBox>("comboBoxK1018").Items.Cast<string>());
        }

        [Fact]
        public void BulkUpdateWritesTheMarkedFieldsToEveryListedQuestion()
        {
            Open();
            ClickRowHeader(0);
            using (var d = new Dialogs())
            {
                // Clicking a field's label marks it for bulk update; the year, the title and
                // property 1019 are marked and then given new values.
                ClickLabel(Get<Label>("label10"));
                Get<TextBox>("textBoxK1004").Text = "2017";
                ClickLabel(Get<Label>("label2"));
                Get<TextBox>("textBoxTitle").Text = "まとめ";
                ClickLabel(PropertyLabel("1019"));
                PropertyBox("1019").Text = "共通";
                Get<Button>("buttonUpdateAll").PerformClick();
                Assert.Equal("データベースを一括更新しました！", d.Messages.Last());
            }

            // Every listed question, not only the one shown, gets the three values in GridTbl.
            Assert.Equal("2017|まとめ|共通;2017|まとめ|共通;2017|まとめ|共通", TestRoot.Sql(Provided, "SELECT K1004, title, K1019 FROM GridTbl ORDER BY id"));
            Assert.Equal("まとめ|2;まとめ|2;まとめ|2", TestRoot.Sql(Provided, "SELECT title, uppdate FROM questions ORDER BY id"));
            // property_values gets both the year (type 1004) and property 1019 for each question.
            Assert.Equal("2017|共通;2017|共通;2017|共通", TestRoot.Sql(Provided,
                "SELECT a.value, b.value FROM property_values a JOIN property_values b ON a.question_id = b.question_id WHERE a.type_id = 1004 AND b.type_id = 1019 ORDER BY a.question_id"));
        }

        [Fact]
        public void BulkUpdateNeedsAMarkedChangeAndAYearAndPageInRange()
        {
            Open();
            ClickRowHeader(0);
            using (var d = new Dialogs())
            {
                Button update = Get<Button>("buttonUpdateAll");
                TextBox year = Get<TextBox>("textBoxK1004"), page = Get<TextBox>("textBoxK1007");
                // Changing the year without marking it gives no update data.
                year.Text = "2017";
                update.PerformClick();
                // A second click on the label unmarks it, so the next click again finds nothing to
                // update.
                ClickLabel(Get<Label>("label10"));
                ClickLabel(Get<Label>("label10"));
                update.PerformClick();
                ClickLabel(Get<Label>("label10"));
                // 1999 is refused as a year; 2016 is then put back and passes.
                year.Text = "1999";
                update.PerformClick();
                year.Text = "2016";
                ClickLabel(Get<Label>("label13"));
                // 1000 gets the three-digit message and 十 is refused as a wrong page; an empty
                // page reaches the confirmation, which is declined.
                page.Text = "1000";
                update.PerformClick();
                page.Text = "十";
                update.PerformClick();
                page.Text = "";
                d.Answer = false;
                update.PerformClick();

                Assert.Equal(new[] { "更新データが有りません！", "更新データが有りません！", "年度が間違っています！",
                    "ページは３桁以内の数字で入力してください！", "ページが間違っています！",
                    "問題リスト表の全てのピンク表示された項目が一括更新されます。更新しますか？" }, d.Messages);
            }
            // Every attempt was refused or declined, so question 16100001 keeps year 2016 and page
            // 012.
            Assert.Equal("2016|012", TestRoot.Sql(Provided, "SELECT K1004, K1007 FROM GridTbl WHERE id = 16100001"));
        }

        [Fact]
        public void DeletingIsRefusedForAQuestionInAPrintAndOtherwiseRemovesItsFilesRowsAndGridLine()
        {
            // Afterwards only 16100001 is still used by a print, so deleting it is refused while
            // 16100002 can go.
            TestRoot.Sql(Provided, "DELETE FROM print_list WHERE question_id IN (16100002, 16100003)");
            // A 2×2 image for 16100003, which becomes the row shown once 16100002 is deleted.
            using (var b = new Bitmap(2, 2)) b.Save(Store + "/16100003-Que-0.png");
            Open();
            ToolStripItem delete = grid.ContextMenuStrip.Items["問題削除ToolStripMenuItem"];
            using (var d = new Dialogs())
            {
                // Deleting acts on the current row: row 0 (16100001) is refused and the grid keeps
                // its three rows.
                grid.CurrentCell = grid[2, 0];
                delete.PerformClick();
                Assert.Equal(new[] { "この問題は既にプリントに使用されているので削除できません！" }, d.Messages);
                Assert.Equal(3, grid.RowCount);

                grid.CurrentCell = grid[2, 1];
                delete.PerformClick();
            }

            // Only 16100002's three files are gone from Store.
            Assert.Equal(new[] { "16100001-Ans.xml", "16100001-Que-0.png", "16100001-Que.xml", "16100003-Ans.xml", "16100003-Que-0.png", "16100003-Que.xml" },
                Directory.GetFiles(Store).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
            Assert.Equal(new[] { "16100001", "16100003" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value.ToString()));
            // 2 pixels wide: 16100003's image, the question now shown.
            Assert.Equal(2, Get<PictureBox>("pictureBox1").Image.Width);
            // The question row, its GridTbl row and its property values are all removed.
            Assert.Equal("0|0|0", TestRoot.Sql(Provided, "SELECT (SELECT COUNT(*) FROM questions WHERE id = 16100002), " +
                "(SELECT COUNT(*) FROM GridTbl WHERE id = 16100002), (SELECT COUNT(*) FROM property_values WHERE question_id = 16100002)"));

            // Mono's row header click selects its row and leaves the current row where it was.
            grid.CurrentCell = grid[2, 0];
            // With the current cell on row 0 and row 1 selected, the selected row (16100003) is
            // the one deleted.
            grid.Rows[1].Selected = true;
            using (new Dialogs()) delete.PerformClick();
            Assert.Equal(new[] { "16100001" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[1].Value.ToString()));
        }

        [Fact]
        public void CsvExportWritesTheTickedQuestionsInShiftJisAndCopiesTheirFiles()
        {
            Open();
            // Ticking and then unticking row 1 leaves it out of the export.
            grid[0, 1].Value = true;
            grid[0, 1].Value = false;
            string csv = ExportRows(0, 2);

            // The file is written in Shift_JIS; only lines that start with "M," are question rows.
            string[] rows = File.ReadAllLines(csv, Encoding.GetEncoding("Shift_JIS")).Where(l => l.StartsWith("M,")).ToArray();
            Assert.Equal(2, rows.Length);
            // The first row holds year 2016, page 012, the type codes Re,Re, file name, title, the
            // quoted category path, category and keywords.
            Assert.StartsWith("M,,J,2016,TB,0001くり返しワーク,012,Re,Re,1,1年数学,1,M_2016_S01_001.docx,正負の数の加法,\"１年＞１．正の数・負の数＞加法と減法＞加法\",\"計算\",\"正負の数 加法\",1,", rows[0]);
            Assert.EndsWith(",\"16100001\"", rows[0]);
            Assert.EndsWith(",\"16100003\"", rows[1]);
            // Each exported question's three files are copied below OUT under the same folder tail
            // they have in Store.
            Assert.Equal(new[] { "16100001-Ans.xml", "16100001-Que-0.png", "16100001-Que.xml", "16100003-Ans.xml", "16100003-Que-0.png", "16100003-Que.xml" },
                Directory.GetFiles(Out + "/161/00000").Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
        }

        [Fact]
        public void CsvExportWritesAQuestionOfATypeWithNoCodeWithItsTypeColumnsEmpty()
        {
            // Gives 16100001 a type, 発展問題, that has no code.
            TestRoot.Sql(Provided, "UPDATE GridTbl SET K1008 = '発展問題' WHERE id = 16100001");
            Open();
            string csv = ExportRows(0);

            string row = File.ReadAllLines(csv, Encoding.GetEncoding("Shift_JIS")).Single(l => l.StartsWith("M,"));
            // Where a normal row has ,012,Re,Re, both type columns after the page are now empty.
            Assert.Contains(",012,,,1,1年数学,", row);
        }

        [Fact]
        public void CsvExportAndImportKeepATitleWithACommaInItsOwnColumn()
        {
            // A comma inside the title must not split the row into extra columns.
            TestRoot.Sql(Provided, "UPDATE GridTbl SET title = '正負の数の加法, まとめ' WHERE id = 16100001");
            Open();
            string csv = ExportRows(0);

            ImportCsv(csv);
            // After the export and import, the title comes back whole and the category code and
            // file name are unchanged.
            Assert.Equal("正負の数の加法, まとめ|1-1-2-1|M_2016_S01_001.docx", TestRoot.Sql(Provided, "SELECT title, category_code, filename FROM questions WHERE id = 16100001"));
        }

        [Fact]
        public void CsvExportAndImportOfAQuestionWithNoBookletNameKeepItsOtherProperties()
        {
            // Removes the booklet name (type 1006) from both property_values and its GridTbl
            // column.
            TestRoot.Sql(Provided, "DELETE FROM property_values WHERE question_id = 16100001 AND type_id = 1006; UPDATE GridTbl SET K1006 = NULL WHERE id = 16100001");
            const string others = "SELECT type_id, value FROM property_values WHERE question_id = 16100001 AND type_id <> 1006 ORDER BY type_id";
            // The other properties before the round trip; they must read the same afterwards.
            string before = TestRoot.Sql(Provided, others);
            Open();
            string csv = ExportRows(0);

            ImportCsv(csv);
            Assert.Equal(before, TestRoot.Sql(Provided, others));
        }

        [Fact]
        public void CsvImportBringsQuestionsWithTheirPropertiesGridRowsAndFilesIn()
        {
            Open();
            string csv = ExportRows(0);
            Encoding sjis = Encoding.GetEncoding("Shift_JIS");
            string row = File.ReadAllLines(csv, sjis).Single(l => l.StartsWith("M,"));
            // Appends a copy of the row with another file name and title, which import adds as a
            // new question.
            File.AppendAllText(csv, row.Replace("M_2016_S01_001.docx,正負の数の加法", "M_2016_S01_009.docx,新しい問題") + "\r\n", sjis);
            // The appended row's title was already changed, so this Replace renames only the
            // original row's title, which import then writes to 16100001.
            File.WriteAllText(csv, File.ReadAllText(csv, sjis).Replace(",正負の数の加法,", ",正負の数の加法（改）,"), sjis);

            ImportCsv(csv);

            // The added row gets the next id, 16100004, and the same category as the row it was
            // copied from.
            Assert.Equal("16100001|正負の数の加法（改）|1-1-2-1;16100004|新しい問題|1-1-2-1",
                TestRoot.Sql(Provided, "SELECT id, title, category_code FROM questions WHERE id IN (16100001, 16100004) ORDER BY id"));
            // The new question carries the same property values as 16100001.
            Assert.Equal(TestRoot.Sql(Provided, "SELECT type_id, value FROM property_values WHERE question_id = 16100001 ORDER BY type_id"),
                TestRoot.Sql(Provided, "SELECT type_id, value FROM property_values WHERE question_id = 16100004 ORDER BY type_id"));
            Assert.Equal("新しい問題|2016|１．正の数・負の数|基本", TestRoot.Sql(Provided, "SELECT title, K1004, K1017, K1022 FROM GridTbl WHERE id = 16100004"));
            // Its question XML matches 16100001's, so the exported files were brought in under the
            // new id.
            Assert.Equal(File.ReadAllText(Store + "/16100001-Que.xml"), File.ReadAllText(Store + "/16100004-Que.xml"));
            Assert.True(File.Exists(Store + "/16100004-Ans.xml"));
        }

        [Fact]
        public void OpenInWordAddsAnUpdatePaneThatSavesTheSectionsBackAndClosesTheDocument()
        {
            Open();
            ClickRowHeader(1);
            Get<Button>("buttonOpenWord").PerformClick();

            Word.Document doc = addIn.Application.ActiveDocument;
            Assert.Equal("新規問題_1.docx", doc.Name);
            // The document holds the question section and then the answer section.
            Assert.Equal(2, doc.Sections.Count);
            Assert.Contains("正負の数の減法（Que）", doc.Sections[1].Range.Text);
            Assert.Contains("正負の数の減法（Ans）", doc.Sections[2].Range.Text);
            // Exactly one task pane, numbered like the new document.
            var pane = addIn.CustomTaskPanes.Single();
            Assert.Equal("問題作成_1", pane.Title);
            Assert.True(pane.Visible);
            var control = (UserControl_UpdateQuestion)pane.Control;
            new Form { Controls = { control } }.Show();   // Word shows the visible pane
            Assert.Equal("16100002", Find<TextBox>(control, "textBoxID").Text);
            Assert.Equal("正負の数の減法", Find<TextBox>(control, "textBoxTitle").Text);

            Word.Selection sel = addIn.Application.Selection;
            sel.Find.Text = "正負の数の減法（Que）";
            sel.Find.Execute();
            sel.Range.Text = "書き直した問題";
            // The stored question XML is read before saving, so that its restore after the failed
            // save can be checked.
            string que = Store + "/16100002-Que.xml", oldQue = File.ReadAllText(que);
            var messages = new List<string>();
            var questionFiles = new List<string>();
            // Polls every 30 ms for modal boxes while the save runs.
            using (var answer = new Timer { Interval = 30 })
            {
                // Answers the message boxes as Dialogs does, reading the question's XML while each is up.
                answer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                    {
                        // The message text is read from the box form's private msgbox_text field
                        // through reflection.
                        messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                        // Records the question XML as it stands while each box is up, so its state
                        // in the middle of the save can be checked.
                        questionFiles.Add(File.ReadAllText(que));
                        // Answering Yes closes the box and the save goes on.
                        box.DialogResult = DialogResult.Yes;
                    }
                };
                answer.Start();
                Find<Button>(control, "buttonSave").PerformClick();
            }
            // The save is first confirmed; the second message names ReachFramework, and by then
            // the question XML already held the rewritten text.
            Assert.Equal("データベースに保存しますか？", messages[0]);
            Assert.Contains("ReachFramework", messages[1]);
            Assert.Contains("書き直した問題", questionFiles[1]);
            // The save ends in failure, and the question XML is put back to its content before the
            // save.
            Assert.Equal("問題の保存に失敗しました！", messages.Last());
            Assert.Equal(oldQue, File.ReadAllText(que));
            // The document was saved to TEMP under the question id, and the three question files
            // were backed up in TEMP/BACK.
            Assert.True(File.Exists(TestRoot.JH + "/TEMP/16100002.docx"));
            Assert.Equal(new[] { "16100002-Ans.xml", "16100002-Que-0.png", "16100002-Que.xml" },
                Directory.GetFiles(TestRoot.JH + "/TEMP/BACK").Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));

            // Ending closes the document and removes the pane.
            Find<Button>(control, "buttonEnd").PerformClick();
            Assert.Equal(0, addIn.Application.Documents.Count);
            Assert.Equal(0, addIn.CustomTaskPanes.Count);
        }

        [Fact]
        public void UpdatePaneThatCannotSaveInTheTempFolderPutsTheQuestionFilesBack()
        {
            Directory.CreateDirectory(TestRoot.JH + "/TEMP/16100002.docx");   // in the way of the save, as a locked file is
            Open();
            ClickRowHeader(1);
            Get<Button>("buttonOpenWord").PerformClick();
            var control = (UserControl_UpdateQuestion)addIn.CustomTaskPanes.Single().Control;
            // Puts the pane's control on a shown form, as in the previous test.
            new Form { Controls = { control } }.Show();

            using (var d = new Dialogs())
            {
                Find<Button>(control, "buttonSave").PerformClick();
                // Three messages, the last a save failure.
                Assert.Equal(3, d.Messages.Count);
                Assert.Equal("問題の保存に失敗しました！", d.Messages.Last());
            }
            // After the failure, all three of 16100002's files are back in Store.
            Assert.Equal(new[] { "16100002-Ans.xml", "16100002-Que-0.png", "16100002-Que.xml" },
                Directory.GetFiles(Store, "16100002-*").Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
        }
    }
}
