/*
 * Tests for the print maintenance form, which opens from the admin menu that the ribbon shows.
 * Open stores the form in a field, and C, Prints and List look up controls in it, so Open must run
 * first. Raise calls protected On... methods through reflection so that grid, tree and link events
 * fire as they would from the mouse. One Dialogs per test class answers message boxes and collects
 * their texts, and hands each new form to OnForm, which AddFromSearch and FileDialogAnswers set
 * for a single form only. Results are checked through grid columns, SQL on the Current and
 * provided databases, and files in PrintDir and export folders.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalriTix.UserForms;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace CalriTix.Tests
{
    /// <summary>
    /// Print maintenance (プリントメンテナンス), opened from the admin menu as the ribbon opens it, on the
    /// seeded MATH prints 16100002 文字の式小テスト１ (row 0) and 16100001 正負の数小テスト１ (row 1).
    /// </summary>
    public class PrintMentenanceTests : IDisposable
    {
        /// <summary>
        /// The working MATH database that the form reads and writes.
        /// </summary>
        private static readonly string Current = TestRoot.JH + "/MATH/Current/Repository.sdf";
        /// <summary>
        /// Folder holding each print's id.docx and its page images id-Prn-n.png, with n counting
        /// from 0.
        /// </summary>
        private static readonly string PrintDir = TestRoot.Root + "/NETWORK/SysavelDB/G0001/MATH/MATH_プリント/161/00000";
        private readonly ThisAddIn addIn = TestRoot.Start();
        /// <summary>
        /// Shared by all actions in a test, so Messages keeps growing; tests either Clear it or
        /// read Last or Single.
        /// </summary>
        private readonly Dialogs dialogs = new Dialogs();
        /// <summary>
        /// Set by Open; C falls back to it when no parent is given.
        /// </summary>
        private Form_PrintMentenance form;

        public void Dispose()
        {
            dialogs.Dispose();
            // Every open form is disposed, including the search and menu forms the test opened.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
        }

        private Form_PrintMentenance Open()
        {
            ((Ribbon)addIn.RequestRibbon()).button_KanriMenu_Click(null);
            // Last picks the newest menu, because a test that calls Open twice leaves two menus
            // open.
            Form menu = Application.OpenForms.OfType<Form_KanriMenu>().Last();
            C<Button>("buttonPrintMnt", menu).PerformClick();
            return form = addIn.formPrintMnt;
        }

        /// <summary>
        /// Finds by name in all descendants; Single throws if the name is missing or matched twice.
        /// </summary>
        private T C<T>(string name, Control parent = null) where T : Control => (T)(parent ?? form).Controls.Find(name, true).Single();
        private DataGridView Prints => C<DataGridView>("dataGridView1");
        private DataGridView List => C<DataGridView>("dataGridView2");
        /// <summary>
        /// The grid's empty new row is skipped, and "" + turns a null cell into an empty string.
        /// </summary>
        private string[] Column(DataGridView g, int col) => g.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => "" + r.Cells[col].Value).ToArray();

        /// <summary>Raises a control's event as a user's action would (a protected On... method).</summary>
        private static void Raise(Control c, string on, EventArgs e) =>
            c.GetType().GetMethod(on, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });

        /// <summary>A click on a row's header: Mono's grid raises MouseClick there.</summary>
        private void ClickRowHeader(int row)
        {
            // Column index -1 gives the row header cell, and the click lands in its centre.
            Rectangle header = Prints.GetCellDisplayRectangle(-1, row, false);
            Raise(Prints, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, header.X + header.Width / 2, header.Y + header.Height / 2, 0));
        }

        private Point RowCentre(DataGridView g, int row)
        {
            Rectangle r = g.GetRowDisplayRectangle(row, false);
            return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        /// <summary>Drags row from onto row to as the mouse does (MouseDown, then the drop).</summary>
        private void Drag(DataGridView g, int from, int to)
        {
            Point p = RowCentre(g, from);
            Raise(g, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
            // DragEventArgs carries screen coordinates, so the target row's centre is converted
            // from client coordinates.
            Point drop = g.PointToScreen(RowCentre(g, to));
            // The dragged row is wrapped in a DataObject as its data, with Move as both the
            // allowed and the chosen effect.
            Raise(g, "OnDragDrop", new DragEventArgs(new DataObject(g.Rows[from]), 1, drop.X, drop.Y, DragDropEffects.Move, DragDropEffects.Move));
        }

        /// <summary>Answers Form_QuestionSearch: adds the listed questions with the given ids, then closes it.</summary>
        private string[] AddFromSearch(Action open, params string[] ids)
        {
            string[] listed = null;
            // The handler records the ids in column 0 that the search lists, selects only the rows
            // whose id is in ids, adds them, then closes the form.
            dialogs.OnForm = f =>
            {
                DataGridView g = C<DataGridView>("dataGridView1", f);
                listed = Column(g, 0);
                foreach (DataGridViewRow r in g.Rows) r.Selected = ids.Contains("" + r.Cells[0].Value);
                C<Button>("buttonAdd", f).PerformClick();
                C<Button>("buttonClose", f).PerformClick();
            };
            open();
            // Reset after open returns, so later forms are not answered by this handler.
            dialogs.OnForm = null;
            return listed;
        }

        /// <summary>Answers the next file dialog with the given path.</summary>
        private void FileDialogAnswers(string path)
        {
            dialogs.OnForm = f =>
            {
                // The handler clears itself before typing, so only the next file dialog gets this
                // path.
                dialogs.OnForm = null;
                Dialogs.TypeFileName(f, path);
            };
        }

        /// <summary>Ticks print 16100001 (row 1) and exports the ticked prints to dir.</summary>
        private void Export(string dir)
        {
            Directory.CreateDirectory(dir);
            // Column 0 is the tick box; only ticked prints are exported.
            Prints.Rows[1].Cells[0].Value = true;
            FileDialogAnswers(dir + "/数学_プリントDB.csv");
            C<Button>("buttonCsvOut").PerformClick();
        }

        private void Import(string dir)
        {
            FileDialogAnswers(dir + "/数学_プリントDB.csv");
            C<Button>("buttonCsvIn").PerformClick();
        }

        private void ClickNode(string tag)
        {
            TreeView tree = C<TreeView>("treeView_Categories");
            // A null tag means the root; otherwise the first two levels are searched, each node
            // ahead of its children, for the first node whose Tag text equals tag.
            TreeNode node = tag == null ? tree.Nodes[0] : tree.Nodes[0].Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>().Prepend(n)).First(n => "" + n.Tag == tag);
            Raise(tree, "OnNodeMouseClick", new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0));
        }

        private void Search(string words)
        {
            C<TextBox>("textBox_TitleSearch").Text = words;
            C<Button>("button_Search").PerformClick();
        }

        [Fact]
        public void OpensWithTheProvidedPrintsAndBrowsesByCategoryAndTitle()
        {
            Open();
            Assert.Same(form, Application.OpenForms.OfType<Form_PrintMentenance>().Single());
            // Column 1 holds the id, and the rows start in the order 16100002, then 16100001.
            Assert.Equal(new[] { "16100002", "16100001" }, Column(Prints, 1));
            Assert.Equal("提供プリント", C<TreeView>("treeView_Categories").Nodes[0].Text);

            // Category 1-2 has no prints, which empties the grid; toggling preview changes the
            // button text.
            ClickNode("1-2");
            Assert.Empty(Column(Prints, 1));
            C<Button>("buttonPreview").PerformClick();
            Assert.Equal("プリント画像表示", C<Button>("buttonPreview").Text);
            ClickNode(null);
            Assert.Equal(2, Prints.RowCount);
            ClickNode("1");
            Assert.Equal(2, Prints.RowCount);

            // The search splits words on a full-width space here and on a full-width comma below.
            Search("小テスト　正負");
            Assert.Equal(new[] { "正負の数小テスト１" }, Column(Prints, 2));
            Search("正負，文字");
            Assert.Equal(2, Prints.RowCount);
            // Mixing a half-width space and a comma is refused with one message, and the grid
            // keeps its 2 rows.
            Search("小テスト 正負,文字");
            Assert.Equal(2, Prints.RowCount);
            Assert.Equal("「スペース」か「カンマ」のどちらか１つにしてください！", dialogs.Messages.Single());
        }

        [Fact]
        public void ASearchOrCategoryWhoseQueryFailsEmptiesTheListAfterItsMessage()
        {
            Open();
            // With the database file moved away, each query fails; the search and the category
            // click each give one message and empty the grid.
            File.Move(Current, Current + ".away");
            Search("正負");
            Assert.Empty(Column(Prints, 1));
            Assert.Equal("", C<TextBox>("textBoxTitle").Text);
            ClickNode("1-1");
            Assert.Empty(Column(Prints, 1));
            Assert.Equal(2, dialogs.Messages.Count);
        }

        [Fact]
        public void ARowHeaderClickShowsThePrintWithItsQuestionListAndFirstPage()
        {
            Open();
            // A header click makes row 1, print 16100001, current and loads its settings, list and
            // page.
            ClickRowHeader(1);
            Assert.Equal(1, Prints.CurrentRow.Index);
            Assert.Equal("正負の数小テスト１", C<TextBox>("textBoxTitle").Text);
            Assert.Equal("標準A4縦", C<ComboBox>("comboBoxShoshiki").Text);
            Assert.Equal("タイトル欄", C<ComboBox>("comboBoxMondai").Text);
            Assert.Equal("名前欄", C<ComboBox>("comboBoxKaito").Text);
            // The answer-field combo is hidden for MATH and shown for SCIENCE, as the subject test
            // checks.
            Assert.False(C<ComboBox>("comboBoxKaitoran").Visible);
            Assert.Equal("１年", C<ComboBox>("comboBoxCatego1").Text);
            Assert.Equal("小テスト", C<ComboBox>("comboBoxCatego2").Text);
            Assert.Equal("1-1", C<TextBox>("textBoxCategoCode").Text);
            Assert.Equal("正負の数小テスト１.docx", C<TextBox>("textBoxFileName").Text);
            Assert.Equal(new[] { "16100001", "16100002" }, Column(List, 0));
            Assert.Equal(new[] { "正負の数の加法", "正負の数の減法" }, Column(List, 1));
            // A 1×1 image here is the print's page 0, which comes from the test data.
            Assert.Equal(new Size(1, 1), C<PictureBox>("pictureBox1").Image.Size);
            Assert.Empty(dialogs.Messages);
        }

        [Fact]
        public void PageLinksShowTheFirstPreviousNextAndLastPage()
        {
            // Each page image is saved page + 1 pixels wide (1×1 for page 0 from the test data, 2
            // and 3 here), so page() reads back the page number from the width.
            using (var b = new Bitmap(2, 2)) b.Save(PrintDir + "/16100002-Prn-1.png");
            using (var b = new Bitmap(3, 3)) b.Save(PrintDir + "/16100002-Prn-2.png");
            Open();
            PictureBox picture = C<PictureBox>("pictureBox1");
            Button preview = C<Button>("buttonPreview");
            Func<int> page = () => picture.Image.Width - 1;
            Action<string> link = name => Raise(C<LinkLabel>(name), "OnClick", EventArgs.Empty);

            preview.PerformClick();
            Assert.True(picture.Visible && C<Panel>("panelNext").Visible);
            Assert.False(C<SplitContainer>("splitContainer3").Visible);
            Assert.Equal(0, page());
            // linkLabel2 is the previous page and stays at 0 on the first page; linkLabel3 is
            // next, linkLabel4 is last and linkLabel1 is first.
            link("linkLabel2");
            Assert.Equal(0, page());
            link("linkLabel3");
            Assert.Equal(1, page());
            link("linkLabel4");
            Assert.Equal(2, page());
            // Next on the last page (2) stays on that page.
            link("linkLabel3");
            Assert.Equal(2, page());
            link("linkLabel2");
            Assert.Equal(1, page());
            link("linkLabel1");
            Assert.Equal(0, page());

            preview.PerformClick();
            Assert.Equal("プリント画像表示", preview.Text);
            Assert.True(C<SplitContainer>("splitContainer3").Visible);
            Assert.False(picture.Visible);
        }

        [Fact]
        public void APrintWithoutPageImagesShowsTheBlankImageAndNoPageOfThePrintBefore()
        {
            // With its page 0 deleted, print 16100001 has no page images at all.
            File.Delete(PrintDir + "/16100001-Prn-0.png");
            using (var b = new Bitmap(2, 2)) b.Save(PrintDir + "/16100002-Prn-1.png");
            Open();
            PictureBox picture = C<PictureBox>("pictureBox1");
            C<Button>("buttonPreview").PerformClick();
            Assert.Equal(new Size(1, 1), picture.Image.Size);
            Prints.CurrentCell = Prints[2, 1];
            // A print with no page file shows a 16×16 blank image.
            Assert.Equal(new Size(16, 16), picture.Image.Size);
            Raise(C<LinkLabel>("linkLabel3"), "OnClick", EventArgs.Empty);
            // Next still shows the blank, so 16100002-Prn-1.png, the earlier print's page, is not
            // picked up.
            Assert.Equal(new Size(16, 16), picture.Image.Size);
        }

        [Fact]
        public void SwitchingTheSubjectShowsThatSubjectsPrints()
        {
            Open();
            C<ComboBox>("comboBox_DataSelect").SelectedValue = "SCIENCE";
            Assert.Equal("SCIENCE", addIn.CurrentKyokaID);
            // The choice is saved as the CurrentKyoka setting in Configure.sdf.
            Assert.Equal("SCIENCE", TestRoot.Sql(TestRoot.JH + "/Configure.sdf", "SELECT value FROM settings WHERE name = 'CurrentKyoka'"));
            Assert.Equal(2, addIn.kyoukaSentaku);
            Assert.Equal(new[] { "物質の性質小テスト１", "生物の観察小テスト１" }, Column(Prints, 2));
            Assert.Equal("物質の性質小テスト１", C<TextBox>("textBoxTitle").Text);
            Assert.Equal(new[] { "密度の求め方" }, Column(List, 1));
            Assert.True(C<ComboBox>("comboBoxKaitoran").Visible);
            Assert.Equal("解答欄", C<ComboBox>("comboBoxKaitoran").Text);
            // Category tag 5 holds both science prints.
            ClickNode("5");
            Assert.Equal(2, Prints.RowCount);
        }

        [Fact]
        public void QuestionListIsReorderedCutAndExtendedBySearchAndSimilarSearch()
        {
            // An extra provided question under 1-1-2-1 gives the similar-question search a result
            // that is not yet in the list.
            TestRoot.Sql(TestRoot.JH + "/MATH/Repository.sdf", "INSERT INTO GridTbl (id, title, category_code, my_flg) VALUES (16100004, '正負の数の加法２', '1-1-2-1', '収録データ')");
            Open();
            Prints.CurrentCell = Prints[2, 1];
            // Dropping row 0 onto row 1 swaps the two questions.
            Drag(List, 0, 1);
            Assert.Equal(new[] { "16100002", "16100001" }, Column(List, 0));

            List.CurrentCell = List[1, 0];
            ((ToolStripMenuItem)List.ContextMenuStrip.Items["toolStripMenuItem2"]).PerformClick();
            Assert.Equal(new[] { "16100001" }, Column(List, 0));
            // The only message is the confirmation, which Dialogs answers yes.
            Assert.Equal("選択した問題をリストから取り除きますか？", dialogs.Messages.Single());

            string[] listed = AddFromSearch(C<Button>("button_QuestionAdd").PerformClick, "16100001", "16100003");
            // The search lists all four questions, but adding 16100001 again does not duplicate
            // it, so only 16100003 is appended.
            Assert.Equal(new[] { "16100001", "16100002", "16100003", "16100004" }, listed);
            Assert.Equal(new[] { "16100001", "16100003" }, Column(List, 0));

            List.CurrentCell = List[1, 0];
            // The similar search runs from the current row 16100001; its pick 16100004 goes in
            // right after that row, ahead of 16100003.
            listed = AddFromSearch(((ToolStripMenuItem)List.ContextMenuStrip.Items["類題検索ToolStripMenuItem"]).PerformClick, "16100004");
            Assert.Equal(new[] { "16100001", "16100004" }, listed);
            Assert.Equal(new[] { "16100001", "16100004", "16100003" }, Column(List, 0));
            Assert.Equal(new[] { "正負の数の加法", "正負の数の加法２", "文字式の表し方" }, Column(List, 1));
        }

        [Fact]
        public void UpdateSavesThePrintAndItsListAndBulkUpdateSavesTheMarkedField()
        {
            Open();
            Prints.CurrentCell = Prints[2, 1];
            C<TextBox>("textBoxTitle").Text = "正負の数小テスト２";
            C<ComboBox>("comboBoxMondai").SelectedValue = 1003;
            Drag(List, 0, 1);
            C<Button>("buttonUpdate").PerformClick();
            Assert.Equal("データベースを更新しました！", dialogs.Messages.Last());
            // name_id takes the chosen 1003 while template_id stays at 1001.
            Assert.Equal("正負の数小テスト２|1003|1001", TestRoot.Sql(Current, "SELECT title, name_id, template_id FROM prints WHERE id = 16100001"));
            // The sort values start at 1 and follow the dragged order.
            Assert.Equal("16100002|1;16100001|2", TestRoot.Sql(Current, "SELECT question_id, sort FROM print_list WHERE print_id = 16100001 ORDER BY sort"));

            // Moving to another row and back reloads the print from the database, which proves the
            // update was stored.
            Prints.CurrentCell = Prints[2, 0];
            Prints.CurrentCell = Prints[2, 1];
            Assert.Equal("正負の数小テスト２", C<TextBox>("textBoxTitle").Text);
            Assert.Equal("名前欄", C<ComboBox>("comboBoxMondai").Text);
            Assert.Equal(new[] { "16100002", "16100001" }, Column(List, 0));

            // Clicking label4 marks the format field in violet; the bulk update then writes only
            // marked fields to every print, so the unmarked title change is not saved.
            Raise(C<Label>("label4"), "OnClick", EventArgs.Empty);
            Assert.Equal(Color.Violet, C<ComboBox>("comboBoxShoshiki").BackColor);
            C<ComboBox>("comboBoxShoshiki").SelectedValue = 1002;
            C<TextBox>("textBoxTitle").Text = "unmarked";
            C<Button>("buttonUpdateAll").PerformClick();
            Assert.Equal("データベースを更新しました！", dialogs.Messages.Last());
            Assert.Equal("16100001|正負の数小テスト２|1002;16100002|文字の式小テスト１|1002", TestRoot.Sql(Current, "SELECT id, title, template_id FROM prints ORDER BY id"));

            // Switching the subject away and back reloads the grid from the database with the new
            // title.
            ComboBox subject = C<ComboBox>("comboBox_DataSelect");
            subject.SelectedValue = "SCIENCE";
            subject.SelectedValue = "MATH";
            Assert.Equal(new[] { "文字の式小テスト１", "正負の数小テスト２" }, Column(Prints, 2));
        }

        [Fact]
        public void DeleteRemovesThePrintsRowsAndFiles()
        {
            // A 3×3 page 0 for 16100001 shows later that the remaining print's own page is
            // displayed.
            using (var b = new Bitmap(3, 3)) b.Save(PrintDir + "/16100001-Prn-0.png");
            Open();
            Prints.CurrentCell = Prints[2, 0];
            ((ToolStripMenuItem)Prints.ContextMenuStrip.Items["toolStripMenuItem1"]).PerformClick();
            // The delete asks twice, and Dialogs says yes both times.
            Assert.Equal(new[] { "選択したプリントを削除しますか？", "本当に削除しますか？" }, dialogs.Messages);
            Assert.Equal("0|0", TestRoot.Sql(Current, "SELECT (SELECT COUNT(*) FROM prints WHERE id = 16100002), (SELECT COUNT(*) FROM print_list WHERE print_id = 16100002)"));
            // Only the other print's files are left, sorted by name length so the .docx comes
            // first.
            Assert.Equal(new[] { "16100001.docx", "16100001-Prn-0.png" }, Directory.GetFiles(PrintDir).Select(Path.GetFileName).OrderBy(n => n.Length).ToArray());
            Assert.Equal(new[] { "16100001" }, Column(Prints, 1));
            // After the delete, the remaining print becomes current with its page, title and list.
            Assert.Equal(new Size(3, 3), C<PictureBox>("pictureBox1").Image.Size);
            Assert.Equal("正負の数小テスト１", C<TextBox>("textBoxTitle").Text);
            Assert.Equal(new[] { "16100001", "16100002" }, Column(List, 0));

            // Opening the form again shows the deletion was stored.
            Open();
            Assert.Equal(new[] { "16100001" }, Column(Prints, 1));
        }

        [Fact]
        public void CsvExportWritesTheTickedPrintsAndImportBringsThemBack()
        {
            string dir = TestRoot.Root + "/export";
            Directory.CreateDirectory(dir + "/DBデータ");
            // The stale file in DBデータ is gone after the export, since only two files are expected
            // there.
            File.WriteAllText(dir + "/DBデータ/old.csv", "");
            Open();
            // Ticking and then unticking row 0 leaves only the row that Export ticks.
            Prints.Rows[0].Cells[0].Value = true;
            Prints.Rows[0].Cells[0].Value = false;
            Export(dir);
            Assert.Equal("CSVファイル書き出し完了！", dialogs.Messages.Single());
            var sjis = System.Text.Encoding.GetEncoding("shift_jis");
            // The summary CSV is Shift_JIS with a header and one row per exported print.
            Assert.Equal(new[] { "ファイル名,プリントタイトル,カテゴリ,プリント書式,名前欄", "M,正負の数小テスト１,１年>小テスト,標準A4縦,タイトル欄," }, File.ReadAllLines(dir + "/数学_プリントDB.csv", sjis));
            // Each print also gets a CSV named by its title that lists its question ids.
            Assert.Equal(new[] { "問題ID", "M_2016_S01_001", "M_2016_S01_002" }, File.ReadAllLines(dir + "/正負の数小テスト１.csv", sjis));
            Assert.True(File.Exists(dir + "/正負の数小テスト１.docx"));
            Assert.Equal(new[] { "16100001.csv", "prints.csv" }, Directory.GetFiles(dir + "/DBデータ").Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray());
            Assert.StartsWith("16100001,\"正負の数小テスト１\",\"default\",\"1-1\",1001,1001,収録データ,", File.ReadAllText(dir + "/DBデータ/prints.csv", sjis));
            Assert.Equal(2, File.ReadAllLines(dir + "/DBデータ/16100001.csv").Length);
            // The print's files are copied under the same 161/00000 layout as in PrintDir.
            Assert.Equal(new[] { "16100001-Prn-0.png", "16100001.docx" }, Directory.GetFiles(dir + "/161/00000").Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray());

            // The print is deleted first, so the import has to rebuild its rows and files.
            Prints.CurrentCell = Prints[2, 1];
            ((ToolStripMenuItem)Prints.ContextMenuStrip.Items["toolStripMenuItem1"]).PerformClick();
            dialogs.Messages.Clear();
            Import(dir);
            // A second import does not add rows, as the counts of 2 prints and 3 list rows show.
            Import(dir);
            Assert.Equal("正負の数小テスト１|1-1|1001|1001|1000|1003|正負の数小テスト１.docx", TestRoot.Sql(Current, "SELECT title, category_code, template_id, name_id, name_col_id, name_ans_id, filename FROM prints WHERE id = 16100001"));
            Assert.Equal("1|16100001;2|16100002", TestRoot.Sql(Current, "SELECT sort, question_id FROM print_list WHERE print_id = 16100001 ORDER BY sort"));
            Assert.Equal("2|3", TestRoot.Sql(Current, "SELECT (SELECT COUNT(*) FROM prints), (SELECT COUNT(*) FROM print_list)"));
            // The provided Repository database holds the same counts.
            Assert.Equal("2|3", TestRoot.Sql(TestRoot.JH + "/MATH/Repository.sdf", "SELECT (SELECT COUNT(*) FROM prints), (SELECT COUNT(*) FROM print_list)"));
            Assert.True(File.Exists(PrintDir + "/16100001.docx") && File.Exists(PrintDir + "/16100001-Prn-0.png"));
            ClickNode(null);
            Prints.CurrentCell = Prints[2, 1];
            Assert.Equal(new[] { "16100001", "16100002" }, Column(List, 0));
            Assert.Equal(new[] { "CSVインポート完了しました！", "CSVインポート完了しました！" }, dialogs.Messages);
        }

        [Fact]
        public void CsvExportNamesTheFilesOfATitleWithASlashWithoutIt()
        {
            TestRoot.Sql(Current, "UPDATE prints SET title = '正負の数 1/2' WHERE id = 16100001");
            string dir = TestRoot.Root + "/export";
            Open();
            Export(dir);
            Assert.Equal("CSVファイル書き出し完了！", dialogs.Messages.Single());
            Assert.Equal("M,正負の数 1/2,１年>小テスト,標準A4縦,タイトル欄,", File.ReadAllLines(dir + "/数学_プリントDB.csv", System.Text.Encoding.GetEncoding("shift_jis"))[1]);
            Assert.True(File.Exists(dir + "/正負の数 1_2.csv") && File.Exists(dir + "/正負の数 1_2.docx"));
        }

        [Fact]
        public void CsvImportOfPrintsNewHereGivesEachTheNextIdWithItsListAndTheyExportAsListed()
        {
            string dir = TestRoot.Root + "/export";
            Open();
            Prints.Rows[0].Cells[0].Value = true;
            Export(dir);
            // The provided database here lacks both prints, so they come in under new ids.
            TestRoot.Sql(TestRoot.JH + "/MATH/Repository.sdf", "DELETE FROM prints");
            dialogs.Messages.Clear();
            Import(dir);
            Assert.Equal("CSVインポート完了しました！", dialogs.Messages.Single());
            Assert.Equal("16100001|正負の数小テスト１;16100002|文字の式小テスト１;16100003|文字の式小テスト１;16100004|正負の数小テスト１", TestRoot.Sql(Current, "SELECT id, title FROM prints ORDER BY id"));
            Assert.Equal("16100003|1|16100003;16100004|1|16100001;16100004|2|16100002", TestRoot.Sql(Current, "SELECT print_id, sort, question_id FROM print_list WHERE print_id > 16100002 ORDER BY print_id, sort"));
            Assert.True(File.Exists(PrintDir + "/16100004.docx") && File.Exists(PrintDir + "/16100004-Prn-0.png"));

            ClickNode(null);
            // Only the imported 16100004 is ticked, so the second export contains just that print.
            foreach (DataGridViewRow r in Prints.Rows) r.Cells[0].Value = "" + r.Cells[1].Value == "16100004";
            FileDialogAnswers(dir + "2/数学_プリントDB.csv");
            Directory.CreateDirectory(dir + "2");
            C<Button>("buttonCsvOut").PerformClick();
            Assert.Equal("CSVファイル書き出し完了！", dialogs.Messages.Last());
            // The export keeps the print's new id.
            Assert.StartsWith("16100004,\"正負の数小テスト１\",", File.ReadAllText(dir + "2/DBデータ/prints.csv", System.Text.Encoding.GetEncoding("shift_jis")));
        }

        [Fact]
        public void CsvImportRefusesUnknownQuestionsAndNamesTheRowThatFails()
        {
            string dir = TestRoot.Root + "/export";
            Open();
            Export(dir);
            string list = dir + "/DBデータ/16100001.csv";
            string text = File.ReadAllText(list);
            // Replacing one question file name with an unknown one makes the import stop with a
            // list of the unknown names and write no list rows.
            File.WriteAllText(list, text.Replace("M_2016_S01_002.docx", "M_9999.docx"));
            TestRoot.Sql(Current, "DELETE FROM print_list");
            Import(dir);
            Assert.Equal("以下の問題が登録されていません。\n\nM_9999.docx\n\nこれらの問題を先にインポートしてください！", dialogs.Messages.Last());
            Assert.Equal("0", TestRoot.Sql(Current, "SELECT COUNT(*) FROM print_list"));

            File.WriteAllText(list, text);
            // Without the exported print files, the import names the failing print's .docx and
            // still reports completion.
            Directory.Delete(dir + "/161", true);
            dialogs.Messages.Clear();
            Import(dir);
            Assert.Equal(new[] { "正負の数小テスト１.docx　でエラーが発生しました！", "CSVインポート完了しました！" }, dialogs.Messages);
        }

        [Fact]
        public void WordButtonOpensThePrintWithAnUpdatePaneThatSavesItsFileAndCloses()
        {
            Open();
            Prints.CurrentCell = Prints[2, 1];
            C<Button>("buttonWordUpdate").PerformClick();
            Word.Document doc = addIn.Application.ActiveDocument;
            // The print opens as a new temp document with the update pane beside it.
            Assert.Equal(TestRoot.JH + "/TEMP/新規プリント_1.docx", doc.FullName.Replace('\\', '/'));
            Assert.Equal("正負の数小テスト１\r", doc.Content.Text);
            Microsoft.Office.Tools.CustomTaskPane pane = addIn.CustomTaskPanes.Single();
            Assert.Equal("プリント作成_1", pane.Title);
            Assert.True(pane.Visible);
            Assert.Equal("16100001", C<TextBox>("textBoxID", pane.Control).Text);
            Assert.Equal("正負の数小テスト１", C<TextBox>("textBoxTitle", pane.Control).Text);

            // The pane control is hosted in a shown form so its buttons act as on screen.
            var host = new Form();
            host.Controls.Add(pane.Control);
            host.Show();
            doc.Content.Text = "正負の数小テスト１（改）";
            C<Button>("buttonSave", pane.Control).PerformClick();
            // The confirmation is answered yes; a failure is reported, yet the file below holds
            // the edited text and no page image is written.
            Assert.Equal(new[] { "データベースに保存しますか？", "プリントの保存に失敗しました！" }, dialogs.Messages);
            object saved = PrintDir + "/16100001.docx";
            // The saved file is read through a separate Word.Application so the open temp document
            // stays as it is.
            Assert.Equal("正負の数小テスト１（改）\r", new Word.Application().Documents.Open(ref saved, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null).Content.Text);
            Assert.False(File.Exists(PrintDir + "/16100001-Prn-0.png"));
            Assert.Equal("新規プリント_1.docx", addIn.Application.ActiveDocument.Name);

            // The end button closes the document and removes the pane.
            C<Button>("buttonEnd", pane.Control).PerformClick();
            Assert.Equal(0, addIn.Application.Documents.Count);
            Assert.Equal(0, addIn.CustomTaskPanes.Count);
        }
    }
}
