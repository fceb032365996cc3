/*
 * Drives the print-making pane and the マイプリント folder dialog, then checks the rows in the current
 * repository, the files in the my-print and print folders and the folder XML. NewPrintPane clicks
 * the ribbon, takes the task pane just added and shows it in a plain Form. Modal choosers are
 * answered through Dialogs.OnForm. For the folder dialog, steps are posted with BeginInvoke so
 * they run inside its modal loop, where the timer can still answer the message boxes they raise.
 * Drag and drop uses real mouse input, and WaitFor pumps messages until a condition holds.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using CalriTix.UserForms;
using Xunit;

namespace CalriTix.Tests
{
    public class MakePrintTests : IDisposable
    {
        /// <summary>
        /// A new add-in per test instance, since xUnit constructs the class for each Fact.
        /// </summary>
        private readonly ThisAddIn addIn = TestRoot.Start();
        private readonly Form window = new Form { Width = 400, Height = 700 };
        private static readonly string Current = TestRoot.JH + "/MATH/Current/Repository.sdf";
        /// <summary>
        /// Folder that receives the replaced files and the backup database when a print is
        /// overwritten.
        /// </summary>
        private static readonly string Back = TestRoot.JH + "/TEMP/BACK";
        private static readonly string MyPrint = TestRoot.Root + "/DATA/SysavelDB/U001/MATH/MATH_マイプリント/マイプリント";
        private static readonly string PrintStore = TestRoot.Root + "/DATA/SysavelDB/U001/MATH/MATH_プリント/MyData/00000";

        private static T Find<T>(Control root, string name) where T : Control
        {
            // Searches every depth and takes the first match; [0] throws when no control has the
            // name.
            return (T)root.Controls.Find(name, true)[0];
        }

        // The pane that the ribbon's プリント作成 adds, shown in a window as Word shows its task panes.
        private UserControl_MakePrint NewPrintPane()
        {
            ((Ribbon)addIn.RequestRibbon()).button_MakePrint_Click(null);
            // The newest entry in CustomTaskPanes is the pane this click just added.
            var pane = (UserControl_MakePrint)addIn.CustomTaskPanes[addIn.CustomTaskPanes.Count - 1].Control;
            window.Controls.Add(pane);
            window.Show();
            return pane;
        }

        public void Dispose()
        {
            window.Dispose();
        }

        private static void Pick(ComboBox combo, string text)
        {
            // FindStringExact returns -1 for an unknown text, which clears the selection rather
            // than failing.
            combo.SelectedIndex = combo.FindStringExact(text);
        }

        // Real mouse input on the test display: Form_FolderChange moves prints by drag and drop.
        private static void Drag(Control from, Rectangle start, Control to, Rectangle end)
        {
            // Converts each rectangle's centre to screen points; a start of (0, 80, 60, 20) gives
            // (30, 90) in the control.
            Mouse.Drag(from.PointToScreen(new Point(start.X + start.Width / 2, start.Y + start.Height / 2)),
                to.PointToScreen(new Point(end.X + end.Width / 2, end.Y + end.Height / 2)));
        }

        private static void WaitFor(Func<bool> done)
        {
            // At most 500 rounds of 20 ms, about ten seconds; on timeout it returns quietly and
            // the caller's next assertion reports the failure.
            for (int i = 0; i < 500 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void PaneComposesAPrintAndRegistersItUpToThePreviews()
        {
            UserControl_MakePrint pane = NewPrintPane();
            Assert.Equal("プリント作成_1", addIn.CustomTaskPanes[0].Title);
            // Both the pane title and the new document carry the suffix _1.
            Assert.Equal("新規プリント_1.docx", addIn.Application.ActiveDocument.Name);

            Find<TextBox>(pane, "textBox_Title").Text = "正負の数まとめ";
            Pick(Find<ComboBox>(pane, "comboBox_Template"), "標準B4横");
            Pick(Find<ComboBox>(pane, "comboBox_NameQ"), "タイトル欄");
            Pick(Find<ComboBox>(pane, "comboBox_NameA"), "名前欄");
            Pick(Find<ComboBox>(pane, "comboBox_NameC"), "解答欄");
            DataGridView grid = Find<DataGridView>(pane, "dataGridView1");
            // Rows are added as 16100003 then 16100001, and the saved list keeps this grid order.
            grid.Rows.Add("16100003");
            grid.Rows.Add("16100001");
            Exception thrown;
            using (var d = new Dialogs())
            {
                // ２年>小テスト in the category dialog, 宿題 in the folder dialog.
                d.OnForm = f =>
                {
                    // One handler serves both choosers, telling them apart by form type to pick
                    // the tree and the node.
                    TreeView tree = Find<TreeView>(f, f is Form_CategoryChange ? "treeView_Categories" : "treeView_MyPrint");
                    tree.SelectedNode = f is Form_CategoryChange ? tree.Nodes[0].Nodes[1].Nodes[0] : tree.Nodes[0].Nodes[1];
                    Find<Button>(f, "button_Update").PerformClick();
                };
                Find<Button>(pane, "button_Category").PerformClick();
                Find<Button>(pane, "button_Folder").PerformClick();
                Assert.Equal("提供プリント>２年>小テスト", Find<TextBox>(pane, "textBox_Category").Text);
                Assert.Equal("マイプリント>宿題", Find<TextBox>(pane, "textBox_Folder").Text);

                // Record.Exception catches the failure so the checks that follow still run.
                thrown = Record.Exception(() => Find<Button>(pane, "button_Save").PerformClick());
            }
            // The page previews need WPF: the save stops there, after the rows and the files.
            Assert.IsType<FileNotFoundException>(thrown);
            string row = TestRoot.Sql(Current, "SELECT id, title, directory_code, category_code, template_id, name_id, name_col_id, name_ans_id, my_flg, filename FROM prints WHERE my_flg = 'マイデータ'");
            // The file name is the title followed by eight digits, a dash and six digits.
            Assert.Matches(@"^10200001\|正負の数まとめ\|1-2\|2-1\|1002\|1001\|1002\|1003\|マイデータ\|正負の数まとめ_\d{8}-\d{6}\.docx$", row);
            Assert.Equal("1|16100003;2|16100001", TestRoot.Sql(Current, "SELECT sort, question_id FROM print_list WHERE print_id = 10200001 ORDER BY sort"));
            // The backup database has no row for the new print.
            Assert.Equal("0", TestRoot.Sql(Back + "/MATH/Repository.sdf", "SELECT COUNT(*) FROM prints WHERE id = 10200001"));
            Assert.True(File.Exists(MyPrint + "/宿題/" + row.Split('|').Last()));
            Assert.True(File.Exists(PrintStore + "/10200001.docx"));
            // After the save the active document lives under TEMP.
            Assert.Equal(TestRoot.JH + "/TEMP/新規プリント_1.docx", addIn.Application.ActiveDocument.FullName.Replace('\\', '/'));
        }

        [Fact]
        public void AnExistingTitleIsOverwrittenAfterAskingAndAFailedListTakesTheRowsBack()
        {
            UserControl_MakePrint pane = NewPrintPane();
            TextBox title = Find<TextBox>(pane, "textBox_Title");
            DataGridView grid = Find<DataGridView>(pane, "dataGridView1");
            Button save = Find<Button>(pane, "button_Save");
            title.Text = "小テスト";
            grid.Rows.Add("16100001");
            using (var d = new Dialogs())
            {
                // The first save creates print 10200001 titled 小テスト.
                Assert.IsType<FileNotFoundException>(Record.Exception(() => save.PerformClick()));
                string first = TestRoot.Sql(Current, "SELECT filename FROM prints WHERE id = 10200001");
                grid.Rows.Clear();
                grid.Rows.Add("16100002");
                grid.Rows.Add("16100003");
                // into another my-print folder, 宿題
                d.OnForm = f =>
                {
                    TreeView tree = Find<TreeView>(f, "treeView_MyPrint");
                    tree.SelectedNode = tree.Nodes[0].Nodes[1];
                    Find<Button>(f, "button_Update").PerformClick();
                };
                Find<Button>(pane, "button_Folder").PerformClick();
                // The second save reuses the title, so the code asks, and Dialogs answers Yes
                // because Answer is still true.
                Assert.IsType<FileNotFoundException>(Record.Exception(() => save.PerformClick()));

                Assert.Equal("タイトル[小テスト]は既にファイル名 [" + first + "]で登録されています。\n上書き登録しますか?", d.Messages[2]);
                // The overwrite keeps the id 10200001 and replaces its list with the new rows.
                Assert.Equal("10200001", TestRoot.Sql(Current, "SELECT id FROM prints WHERE title = '小テスト'"));
                Assert.Equal("1|16100002;2|16100003", TestRoot.Sql(Current, "SELECT sort, question_id FROM print_list WHERE print_id = 10200001 ORDER BY sort"));
                // The replaced file and the docx copy both land in Back.
                Assert.True(File.Exists(Back + "/" + first) && File.Exists(Back + "/10200001.docx"));
                // The root my-print folder is now empty, since the file was moved to 宿題.
                Assert.Empty(Directory.GetFiles(MyPrint));
                Assert.Single(Directory.GetFiles(MyPrint + "/宿題"));

                // The trigger aborts every insert into print_list, so the list step fails.
                TestRoot.Sql(Current, "CREATE TRIGGER list_full BEFORE INSERT ON print_list BEGIN SELECT RAISE(ABORT, 'print_list is full'); END");
                title.Text = "小テスト２";
                // No exception escapes; the failure shows up only as messages.
                Assert.Null(Record.Exception(() => save.PerformClick()));
                Assert.Contains(d.Messages, m => m.Contains("print_list is full"));
                Assert.Equal("プリントの登録に失敗しました！", d.Messages.Last());
                Assert.Single(Directory.GetFiles(MyPrint + "/宿題"));
                // The prints row of 10200002 was taken back as well, and 宿題 still holds a single
                // file.
                Assert.Equal("0|0", TestRoot.Sql(Current, "SELECT (SELECT COUNT(*) FROM prints WHERE id = 10200002), (SELECT COUNT(*) FROM print_list WHERE print_id = 10200002)"));
            }
        }

        [Fact]
        public void MyPrintFoldersListMoveDeleteAndAddFolders()
        {
            // Seeds a print in folder 1-1 with its file in 授業用.
            TestRoot.Sql(Current, "INSERT INTO prints (id, title, directory_code, category_code, template_id, name_id, name_col_id, name_ans_id, my_flg, filename) VALUES (10200001, 'きょうの宿題', '1-1', '1-1', 1001, 1001, 1000, 1003, 'マイデータ', 'きょうの宿題_20260401-120000.docx')");
            File.WriteAllText(MyPrint + "/授業用/きょうの宿題_20260401-120000.docx", "x");
            string listed = null, declined = null, tags = null;
            Exception error = null;
            // The timer calls OnForm on every tick while the dialog is open, so step lets only the
            // first call post the steps.
            int step = 0;
            using (var d = new Dialogs())
            {
                // The steps run from the dialog's own message loop, where the message boxes they
                // open are answered.
                d.OnForm = f =>
                {
                    // BeginInvoke queues the steps on the dialog's own loop; the ribbon click
                    // below blocks in that modal loop while they run.
                    if (step++ == 0) f.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            TreeView tree = Find<TreeView>(f, "treeView_MyPrint");
                            CheckedListBox list = Find<CheckedListBox>(f, "checkedListBox1");
                            TreeNode lesson = tree.Nodes[0].Nodes[0], homework = tree.Nodes[0].Nodes[1];
                            // Pressing and releasing on 授業用 selects it, which fills the list with
                            // its prints.
                            Drag(tree, lesson.Bounds, tree, lesson.Bounds);
                            WaitFor(() => list.Items.Count > 0);
                            listed = string.Join(",", list.Items.Cast<object>());

                            // Tick the print and drag it onto 宿題: first declined, then accepted.
                            list.SetItemChecked(0, true);
                            // A 60×20 area along the bottom edge of the list's client area, where
                            // the drag starts.
                            var below = new Rectangle(0, list.ClientSize.Height - 20, 60, 20);
                            // With Answer false the move question is answered No, or Cancel.
                            d.Answer = false;
                            Drag(list, below, tree, homework.Bounds);
                            // Waits for the question, then pumps once more so the declined move
                            // has finished before the row is read.
                            WaitFor(() => d.Messages.Count == 1);
                            Thread.Sleep(500);
                            Application.DoEvents();
                            declined = TestRoot.Sql(Current, "SELECT directory_code FROM prints WHERE id = 10200001");
                            d.Answer = true;
                            Drag(list, below, tree, homework.Bounds);
                            // Waits until the second question and its result make three messages
                            // in all.
                            WaitFor(() => d.Messages.Count == 3);

                            tree.SelectedNode = lesson;
                            Find<Button>(f, "button_Delete").PerformClick();
                            tree.SelectedNode = tree.Nodes[0];
                            Find<Button>(f, "button_NewFolder").PerformClick();
                            Find<TextBox>(f, "textBox_NewFolderName").Text = "小テスト";
                            Find<Button>(f, "button_NewFolderAdd").PerformClick();
                            tags = string.Join(",", tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text + "=" + n.Tag));
                        }
                        catch (Exception e)
                        {
                            error = e;
                        }
                        // Cancel is pressed even after an exception, so the modal loop ends and
                        // the ribbon click returns.
                        Find<Button>(f, "button_Cancel").PerformClick();
                    }));
                };
                ((Ribbon)addIn.RequestRibbon()).button_MyPrint_Click(null);
                // Four messages in all: the two questions, the move result and one more after it.
                Assert.Equal(4, d.Messages.Count);
                Assert.Equal("選択したプリント1件を [宿題] に移動しました！", d.Messages[2]);
            }
            Assert.Null(error);
            Assert.Equal("きょうの宿題", listed);
            Assert.Equal("1-1", declined);
            Assert.Equal("1-2", TestRoot.Sql(Current, "SELECT directory_code FROM prints WHERE id = 10200001"));
            Assert.True(File.Exists(MyPrint + "/宿題/きょうの宿題_20260401-120000.docx"));
            Assert.False(Directory.Exists(MyPrint + "/授業用"));
            Assert.True(Directory.Exists(MyPrint + "/小テスト"));
            // 小テスト takes a tag past 宿題's, not the count's 1-2 again.
            Assert.Equal("宿題=1-2,小テスト=1-3", tags);
            var xml = new XmlDocument();
            xml.Load(TestRoot.JH + "/MATH/print_directory.xml");
            // The saved XML lists the folders in the same order and with the same tags as the
            // tree.
            Assert.Equal(tags, string.Join(",", xml.DocumentElement.ChildNodes.Cast<XmlElement>().Select(e => e.GetAttribute("Text") + "=" + e.GetAttribute("Tag"))));
        }

        /// <summary>Opens マイプリント as the ribbon does and runs steps in the dialog's own loop (once the
        /// given number of messages is answered), then cancels it.</summary>
        private Exception InMyPrintFolders(Dialogs d, Action<Form> steps, int after = 0)
        {
            Exception error = null;
            int step = 0;
            d.OnForm = f =>
            {
                // Runs the steps once only, and only after the given number of messages, so they
                // start after any message box the dialog shows while loading.
                if (d.Messages.Count >= after && step++ == 0) f.BeginInvoke(new Action(() =>
                {
                    try { steps(f); }
                    catch (Exception e) { error = e; }
                    Find<Button>(f, "button_Cancel").PerformClick();
                }));
            };
            // The ribbon click's own exception is returned first, otherwise one raised in the
            // steps.
            return Record.Exception(() => ((Ribbon)addIn.RequestRibbon()).button_MyPrint_Click(null)) ?? error;
        }

        [Fact]
        public void AFolderWithoutItsDirectoryIsDeletedTheRootIsNotAndStudentModeKeepsUpdateOff()
        {
            // Both subfolder directories are removed first, and PrintFolderMode 1 is set before
            // the dialog opens.
            Directory.Delete(MyPrint + "/授業用");
            Directory.Delete(MyPrint + "/宿題");
            addIn.PrintFolderMode = 1;
            string tags = null;
            bool update = true;
            using (var d = new Dialogs())
            {
                Assert.Null(InMyPrintFolders(d, f =>
                {
                    TreeView tree = Find<TreeView>(f, "treeView_MyPrint");
                    tree.SelectedNode = tree.Nodes[0].Nodes[0];
                    // Deleting the folder whose directory is gone is asked once and then goes
                    // ahead.
                    Find<Button>(f, "button_Delete").PerformClick();
                    tree.SelectedNode = tree.Nodes[0];
                    // The root folder refuses deletion with a message and stays.
                    Find<Button>(f, "button_Delete").PerformClick();
                    Find<Button>(f, "button_NewFolder").PerformClick();
                    Find<TextBox>(f, "textBox_NewFolderName").Text = "小テスト";
                    Find<Button>(f, "button_NewFolderAdd").PerformClick();
                    update = Find<Button>(f, "button_Update").Enabled;
                    tags = string.Join(",", tree.Nodes.Cast<TreeNode>().Select(n => n.Text + ":" + string.Join(",", n.Nodes.Cast<TreeNode>().Select(c => c.Text + "=" + c.Tag))));
                }));
                Assert.Equal(new[] { "このフォルダを削除しますか？", "マイプリントフォルダは削除できません！" }, d.Messages);
            }
            // 授業用 is gone, 宿題 is kept, and 小テスト gets the tag 1-3.
            Assert.Equal("マイプリント:宿題=1-2,小テスト=1-3", tags);
            Assert.False(update);
            Assert.True(Directory.Exists(MyPrint + "/小テスト"));
        }

        [Fact]
        public void MyPrintFoldersLoadWholeAfterTheMessageWhenThePrintsCannotBeRead()
        {
            // Moving the database away makes the prints unreadable, so loading shows one message.
            File.Move(Current, Current + ".away");
            addIn.PrintFolderMode = 1;
            int nodes = 0;
            bool update = true;
            using (var d = new Dialogs())
            {
                Assert.Null(InMyPrintFolders(d, f =>
                {
                    nodes = Find<TreeView>(f, "treeView_MyPrint").Nodes[0].Nodes.Count;
                    update = Find<Button>(f, "button_Update").Enabled;
                }, 1));
                Assert.Single(d.Messages);
            }
            // Load ran to its end: the student mode's 変更 is off.
            Assert.Equal(2, nodes);
            Assert.False(update);
        }
    }
}
