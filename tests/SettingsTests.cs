/*
 * Tests that drive the settings form through its buttons, as the ribbon opens it, and judge each
 * feature by the files and database rows it leaves behind. A Dialogs scope answers each modal form
 * through its OnForm handler and records message-box texts in order in Messages. The features
 * covered are backup, restore (including conversion of an old-layout backup), import of another
 * user's backup, moving an image collection, saving templates and name fields, and unlocking the
 * administrator menu. The fields fix paths under the TestRoot folders, and helpers insert a user's
 * own records by SQL. Other helpers make a backup look like another user's by renaming its
 * folders, or send raw X11 events for a Ctrl double-click.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using CalriTix.UserForms;
using Xunit;

namespace CalriTix.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each Fact, so every field initializer below, TestRoot.Start
    /// included, runs once per test.
    /// </summary>
    public class SettingsTests
    {
        private readonly ThisAddIn addIn = TestRoot.Start();
        /// <summary>
        /// Pick hands this same folder to the form both as the backup target and as the restore or
        /// import source, so a test can back up and then read back from it.
        /// </summary>
        private readonly string backup = TestRoot.Root + "/BK"; // the chosen folder
        /// <summary>
        /// The user U001's database for the MATH subject; the Current database beside it is the one
        /// restore and import are expected to rebuild.
        /// </summary>
        private readonly string userDb = TestRoot.JH + "/MATH/U001/Repository.sdf";
        private readonly string current = TestRoot.JH + "/MATH/Current/Repository.sdf";
        /// <summary>
        /// The user's data store for MATH: subfolders are named subject plus kind, and the files in
        /// them are named by record id.
        /// </summary>
        private readonly string store = TestRoot.Root + "/DATA/SysavelDB/U001/MATH";

        // The 設定 button opens the form as the ribbon does.
        private Form_Settings Open()
        {
            ((Ribbon)addIn.RequestRibbon()).button_Settings_Click(null);
            // The click handler stores the form it opens on the add-in, so the test works on the
            // very instance the ribbon shows.
            return addIn.formSettings;
        }

        /// <summary>
        /// Find searches nested controls too; indexing the result throws if no control has that
        /// name. PerformClick runs the handler synchronously, so any dialog it shows is answered
        /// inside the caller's Dialogs scope.
        /// </summary>
        private static void Click(Form form, string name)
        {
            ((Button)form.Controls.Find(name, true)[0]).PerformClick();
        }

        // The folder picker is a modal form under Mono: the folder is put in the form's dialog and its OK button pressed.
        private static Action<Form> Pick(Form_Settings form, string folder)
        {
            // The private dialog field is read from this form instance, so the path set in the
            // action is the one the form reads after its ShowDialog returns.
            var dialog = (FolderBrowserDialog)typeof(Form_Settings).GetField("folderBrowserDialog1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            return f =>
            {
                dialog.SelectedPath = folder;
                // First throws if the picker form has no button labelled OK.
                f.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
            };
        }

        /// <summary>
        /// Backup must cover the store and every subject's database folder, SCIENCE as well as
        /// MATH, with exactly one message box.
        /// </summary>
        [Fact]
        public void BackUpCopiesTheUsersStoreAndEachSubjectsDatabaseFolder()
        {
            // File.WriteAllText creates no folders, so this path must already exist in the tree
            // TestRoot sets up.
            File.WriteAllText(store + "/MATH_問題/MyData/00000/10200001.docx", "q");
            Directory.CreateDirectory(backup);
            Form_Settings form = Open();
            using (var d = new Dialogs { OnForm = Pick(form, backup) })
            {
                Click(form, "buttonMydataSave");
                Assert.Equal(new[] { "退避完了しました！" }, d.Messages);
            }
            Assert.True(File.Exists(backup + "/DATA/U001/MATH/MATH_問題/MyData/00000/10200001.docx"));
            Assert.True(File.Exists(backup + "/DB/MATH/U001/Repository.sdf"));
            Assert.True(File.Exists(backup + "/DB/SCIENCE/U001/Repository.sdf"));
            // Folders the copy makes are as writable as their sources.
            Assert.Equal(FileAttributes.Directory, File.GetAttributes(backup + "/DATA/U001/MATH"));
        }

        // A question and a print of the user's own (ids 102xxxxx, 2xxxxx in the old version).
        private static void AddOwn(string db, int id, string title)
        {
            // Five INSERTs joined by semicolons go in one Sql call, all with the same id for the
            // question, its grid row, its print, the print's list entry and the id.docx file name.
            // Values are pasted into the SQL text, so a title must hold no single quote.
            TestRoot.Sql(db, "INSERT INTO questions (id, title, category_code, my_flg, filename) VALUES (" + id + ", '" + title + "', '1-1', 'マイデータ', '" + id + ".docx');"
                + "INSERT INTO property_values (question_id, type_id, value) VALUES (" + id + ", 1022, '基本');"
                + "INSERT INTO GridTbl (id, title, category_code, my_flg) VALUES (" + id + ", '" + title + "', '1-1', 'マイデータ');"
                + "INSERT INTO prints (id, title, directory_code, category_code, template_id, name_id, name_col_id, name_ans_id, my_flg, filename) VALUES (" + id + ", '" + title + "P', '1-1', '1-1', 1001, 1001, 1000, 1003, 'マイデータ', '" + id + ".docx');"
                + "INSERT INTO print_list (print_id, sort, question_id) VALUES (" + id + ", 1, " + id + ")");
        }

        private static void WriteFile(string path, string text)
        {
            // CreateDirectory makes every missing parent and is harmless when the folder exists.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        private void BackUp(Form_Settings form)
        {
            // A backup to the chosen folder whose messages are not checked.
            using (new Dialogs { OnForm = Pick(form, backup) }) Click(form, "buttonMydataSave");
        }

        /// <summary>
        /// Only the questions row and the XML file are removed after the backup, so a restore must
        /// bring them back into the user's database and also rebuild Current, print_list included.
        /// </summary>
        [Fact]
        public void RestorePutsTheBackupBackAndRebuildsCurrent()
        {
            AddOwn(userDb, 10200001, "mine");
            WriteFile(store + "/MATH_問題/MyData/00000/10200001-Que.xml", "mine");
            Directory.CreateDirectory(backup);
            Form_Settings form = Open();
            BackUp(form);
            TestRoot.Sql(userDb, "DELETE FROM questions WHERE id = 10200001");
            File.Delete(store + "/MATH_問題/MyData/00000/10200001-Que.xml");

            using (var d = new Dialogs { OnForm = Pick(form, backup) })
            {
                Click(form, "buttonMydataFukki");
                // Only the last message is checked.
                Assert.Equal("復旧完了しました！", d.Messages.Last());
            }
            // From the expected values here and below, TestRoot.Sql returns columns joined by '|'
            // and rows joined by ';'.
            Assert.Equal("mine", TestRoot.Sql(userDb, "SELECT title FROM questions WHERE id = 10200001"));
            Assert.Equal("mine", TestRoot.Sql(current, "SELECT title FROM questions WHERE id = 10200001"));
            Assert.Equal("10200001", TestRoot.Sql(current, "SELECT print_id FROM print_list WHERE question_id = 10200001"));
            Assert.True(File.Exists(store + "/MATH_問題/MyData/00000/10200001-Que.xml"));
        }

        /// <summary>
        /// An empty backup folder is refused first; then an old-layout backup is built by hand and
        /// must be converted during the restore.
        /// </summary>
        [Fact]
        public void RestoreConvertsAnOldVersionBackupAndRefusesAFolderWithNone()
        {
            Directory.CreateDirectory(backup);
            Form_Settings form = Open();
            using (var d = new Dialogs { OnForm = Pick(form, backup) })
            {
                Click(form, "buttonMydataFukki");
                Assert.Equal("退避データがありません！", d.Messages.Last());
            }

            // The old layout keeps one folder per subject, with separate subfolders for questions,
            // prints and my prints, plus a copy of the database.
            string old = backup + "/MATH_退避";
            WriteFile(old + "/問題/MyData/0000/200001-Que.xml", "old");
            WriteFile(old + "/プリント/MyData/0000/200001.docx", "old");
            WriteFile(old + "/マイプリント/授業用/a.docx", "old");
            Directory.CreateDirectory(old + "/MATH");
            File.Copy(userDb, old + "/MATH/Repository.sdf");
            // The old database starts as an empty copy of the user's schema so that only the one
            // old-style record is imported.
            TestRoot.Sql(old + "/MATH/Repository.sdf", "DELETE FROM questions; DELETE FROM property_values; DELETE FROM GridTbl; DELETE FROM prints; DELETE FROM print_list");
            AddOwn(old + "/MATH/Repository.sdf", 200001, "old");
            // The category file maps code 1-1 to chapter, section and item names; the assert below
            // expects the chapter and section in K1017 and K1018.
            File.WriteAllText(TestRoot.JH + "/MATH/数学カテゴリ変更.TXT", "1-1|章1|旧節|旧項\n");

            using (var d = new Dialogs { OnForm = Pick(form, backup) })
            {
                Click(form, "buttonMydataFukki");
                // The first message is skipped; the rest must be the conversion notice followed by
                // completion.
                Assert.Equal(new[] { "旧バージョンの退避データを取り込みます！", "復旧完了しました！" }, d.Messages.Skip(1));
            }
            // Worked case: old id 200001 becomes 10200001, and the four-digit folder 0000 becomes
            // the five-digit 00000 in the new store paths.
            Assert.Equal("old|章1|旧節", TestRoot.Sql(current, "SELECT title, K1017, K1018 FROM GridTbl WHERE id = 10200001"));
            Assert.Equal("10200001", TestRoot.Sql(current, "SELECT question_id FROM print_list WHERE print_id = 10200001"));
            Assert.True(File.Exists(store + "/MATH_問題/MyData/00000/10200001-Que.xml"));
            Assert.True(File.Exists(store + "/MATH_プリント/MyData/00000/10200001.docx"));
            Assert.True(File.Exists(store + "/MATH_マイプリント/授業用/a.docx"));
        }

        // The image collection found in the given folder (no system CD needed) is moved into the target; the rest stays.
        [Fact]
        public void ALocalImageCollectionIsMovedAloneAsFromTheCd()
        {
            WriteFile(store + "/MATH_画像集/図1.png", "img");
            WriteFile(store + "/MATH_問題/MyData/00000/10200001-Que.xml", "mine");
            Form_Settings form = Open();
            MethodInfo copy = typeof(Form_Settings).GetMethod("CopyGazouData", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal("", copy.Invoke(form, new object[] { store, backup }));
            // The image lands directly in the target, without the subject folder, and it is the
            // only file there.
            Assert.Equal(new[] { backup + "/図1.png" }, Directory.GetFiles(backup, "*", SearchOption.AllDirectories));
            // The source copy is gone, so the image is moved rather than copied, while the
            // question file beside it stays.
            Assert.False(File.Exists(store + "/MATH_画像集/図1.png"));
            Assert.True(File.Exists(store + "/MATH_問題/MyData/00000/10200001-Que.xml"));
        }

        /// <summary>
        /// Worked case: the user already has 10200001, so the imported MATH question and its print
        /// take the next id, 10200002, get "(U002)" appended to their titles, and have their file
        /// renamed to match.
        /// </summary>
        [Fact]
        public void ImportAddsAnotherUsersBackupAfterTheCurrentUsersIds()
        {
            string sciDb = TestRoot.JH + "/SCIENCE/U001/Repository.sdf";
            AddOwn(userDb, 10200001, "mine");
            WriteFile(store + "/MATH_問題/MyData/00000/10200001-Que.xml", "mine");
            Form_Settings form = Open();
            // The backup becomes another user's, with a template of their own and a science question.
            BackUpAsAnotherUser(form);
            // Template paths are stored with a {root} placeholder and backslashes.
            TestRoot.Sql(backup + "/DB/MATH/U002/Repository.sdf", "INSERT INTO templates (id, title, path, sort) VALUES (1003, 'U2書式', '{root}\\SysavelJH\\MATH\\templates\\U2書式.docx', 3)");
            WriteFile(backup + "/DB/MATH/U002/templates/U2書式.docx", "t");
            // In SCIENCE the user has no 10200001, so the imported question keeps that id and its
            // title unchanged.
            AddOwn(backup + "/DB/SCIENCE/U002/Repository.sdf", 10200001, "sci");

            using (var d = new Dialogs { OnForm = Pick(form, backup) })
            {
                Click(form, "buttonInport");
                Assert.Equal(new[] { "U002さんの データをインポートしますか？", "インポート完了しました！" }, d.Messages.Skip(1));
            }
            // The id bound keeps the query to the user's own id range.
            Assert.Equal("10200001|mine;10200002|mine(U002)", TestRoot.Sql(userDb, "SELECT id, title FROM questions WHERE id < 10300000 ORDER BY id"));
            Assert.Equal("10200002|10200002", TestRoot.Sql(userDb, "SELECT print_id, question_id FROM print_list WHERE print_id = 10200002"));
            Assert.Equal("mineP(U002)", TestRoot.Sql(current, "SELECT title FROM prints WHERE id = 10200002"));
            Assert.True(File.Exists(store + "/MATH_問題/MyData/00000/10200002-Que.xml"));
            Assert.Equal("1003|U2書式", TestRoot.Sql(userDb, "SELECT id, title FROM templates WHERE id > 1002"));
            // An imported template's file is copied to the subject's templates folder.
            Assert.True(File.Exists(TestRoot.JH + "/MATH/templates/U2書式.docx"));
            Assert.Equal("sci", TestRoot.Sql(sciDb, "SELECT title FROM questions WHERE id = 10200001"));
            Assert.Equal("sci", TestRoot.Sql(TestRoot.JH + "/SCIENCE/Current/Repository.sdf", "SELECT title FROM questions WHERE id = 10200001"));
        }

        // The user's backup, made another user's: U002.
        private void BackUpAsAnotherUser(Form_Settings form)
        {
            Directory.CreateDirectory(backup);
            BackUp(form);
            // The user folder is renamed under DATA and under both subject database folders;
            // Directory.Move throws if a U002 folder already exists.
            foreach (string dir in new[] { "/DATA/", "/DB/MATH/", "/DB/SCIENCE/" }) Directory.Move(backup + dir + "U001", backup + dir + "U002");
        }

        // The other user's template has the id and title of one of the user's own, but another folder.
        [Fact]
        public void ImportAddsATemplateOfTheSameIdAndTitleFromAnotherFolderUnderTitleMinus2()
        {
            TestRoot.Sql(userDb, "INSERT INTO templates (id, title, path, sort) VALUES (1003, '自作', '{root}\\SysavelJH\\MATH\\templates\\自作.docx', 3)");
            WriteFile(TestRoot.JH + "/MATH/U001/templates/自作.docx", "mine");
            Form_Settings form = Open();
            BackUpAsAnotherUser(form);
            TestRoot.Sql(backup + "/DB/MATH/U002/Repository.sdf", "UPDATE templates SET path = '{root}\\SysavelJH\\MATH\\U002\\自作.docx' WHERE id = 1003");
            WriteFile(backup + "/DB/MATH/U002/templates/自作.docx", "t");

            using (var d = new Dialogs { OnForm = Pick(form, backup) })
            {
                Click(form, "buttonInport");
                Assert.Equal("インポート完了しました！", d.Messages.Last());
            }
            Assert.Equal("1003|自作;1004|自作-2", TestRoot.Sql(userDb, "SELECT id, title FROM templates WHERE id > 1002 ORDER BY id"));
        }

        /// <summary>
        /// Only a Ctrl double-click on the panel shows the administrator button; the password then
        /// decides both the add-in's mode flag and the ribbon's visibility callback.
        /// </summary>
        [Fact]
        public void CtrlDoubleClickAndThePasswordUnlockTheAdministratorMenu()
        {
            Form_Settings form = Open();
            Control panel = form.Controls.Find("panel1", true)[0];
            Control kanrisha = form.Controls.Find("buttonKanrisha", true)[0];
            DoubleClick(panel, false);
            Assert.False(kanrisha.Visible);
            DoubleClick(panel, true);
            Assert.True(kanrisha.Visible);

            // A wrong password: the dialog says so, and is then cancelled.
            using (var d = new Dialogs { OnForm = f => Password(f, "wrong") })
            {
                Click(form, "buttonKanrisha");
                Assert.Equal(new[] { "パスワードが違います。" }, d.Messages);
            }
            // After the wrong password, both the mode flag and the ribbon button stay off.
            Assert.False(addIn.KanrishaMode);
            Assert.False(((Ribbon)addIn.RequestRibbon()).button_KanriMenu_GetVisible(null));

            using (var d = new Dialogs { OnForm = f => Password(f, "sysavel") })
            {
                Click(form, "buttonKanrisha");
                Assert.Equal(new[] { "アドインメニューの「管理メニュー」が使用可能となりました。" }, d.Messages);
            }
            Assert.True(addIn.KanrishaMode);
            Assert.True(((Ribbon)addIn.RequestRibbon()).button_KanriMenu_GetVisible(null));
        }

        // Form_KanriPassWord: the password typed and OK pressed; asked again, it is cancelled. The buttons are pressed
        // after the dialog answerer returns, so that it can answer the message box they may show.
        private static void Password(Form f, string password)
        {
            TextBox box = (TextBox)f.Controls.Find("textBox_PassWord", true)[0];
            // The button is chosen from the box before it is written, so a fresh empty form gets
            // OK, while a form that still holds the earlier entry gets Cancel.
            string button = box.Text == "" ? "button_OK" : "button_Cancel";
            box.Text = password;
            f.BeginInvoke((Action)(() => Click(f, button)));
        }

        // Form_InputTitleName: the name typed and OK pressed.
        private static Action<Form> Name(string name) => f =>
        {
            // The name goes into the text box before OK is pressed, so the save handler reads it.
            f.Controls.Find("textBox_Name", true)[0].Text = name;
            Click(f, "button_OK");
        };

        [Fact]
        public void TemplatesAreListedMadeSavedAndOpenedForEditing()
        {
            Form_Settings form = Open();
            var grid = (DataGridView)form.Controls.Find("dataGridView1", true)[0];
            // The second listed template's path is stored in backslash form under the root the
            // database class reports.
            Assert.Equal(CalriTix.MyClass.ClsDB.GetSysavelRoot() + "\\SysavelJH\\MATH\\templates\\標準B4横.docx", grid.Rows[1].Cells[1].Value);

            Click(form, "buttonNew1");
            addIn.Application.ActiveDocument.Content.Text = "my layout";
            using (new Dialogs { OnForm = Name("自作") }) Click(form, "buttonSave1");
            string saved = TestRoot.JH + "/MATH/templates/自作.docx";
            // A .docx is a zip archive whose word/document.xml holds the body text, so a match
            // there shows the typed text was saved.
            Assert.Contains("my layout", Encoding.UTF8.GetString(ZipEntry(saved, "word/document.xml")));
            Assert.Equal("自作", grid.Rows[2].Cells[0].Value);

            // The listed one opened, edited and saved over itself; a copy goes to the user's folder.
            grid.CurrentCell = grid.Rows[2].Cells[0];
            Click(form, "buttonOpen1");
            Assert.Equal("自作", addIn.OldTitleName);
            // FullName is compared after turning backslashes into slashes, to match the path built
            // here.
            Assert.Equal(saved, addIn.Application.ActiveDocument.FullName.Replace('\\', '/'));
            addIn.Application.ActiveDocument.Content.Text = "changed";
            // With no OnForm handler, only the overwrite question is recorded, and the save goes
            // on.
            using (var d = new Dialogs()) { Click(form, "buttonSave1"); Assert.Equal(new[] { "書式[自作]に上書きしますか？" }, d.Messages); }
            // The assert reads the copy in the user's U001 folder, not the listed template file.
            Assert.Contains("changed", Encoding.UTF8.GetString(ZipEntry(TestRoot.JH + "/MATH/U001/自作.docx", "word/document.xml")));
        }

        private static byte[] ZipEntry(string zip, string entry)
        {
            using (var archive = Ionic.Zip.ZipFile.Read(zip))
            using (var stream = new MemoryStream())
            {
                archive[entry].Extract(stream);
                // ToArray returns the whole buffer whatever the stream position after extraction.
                return stream.ToArray();
            }
        }

        [Fact]
        public void ANameFieldIsSavedUpToItsPagePreview()
        {
            Form_Settings form = Open();
            var grid = (DataGridView)form.Controls.Find("dataGridView2", true)[0];
            // The name-field grid lists the four expected rows, in this order, before anything is
            // added.
            Assert.Equal(new object[] { "指定なし", "タイトル欄", "解答欄", "名前欄" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));
            Click(form, "buttonNew2");
            using (new Dialogs { OnForm = Name("自作欄") })
                Assert.Throws<FileNotFoundException>(() => Click(form, "buttonSave2")); // the preview needs WPF
            // The file exists although saving threw, so it is written before the preview step.
            Assert.True(File.Exists(TestRoot.JH + "/MATH/names/自作欄.docx"));
        }

        /// <summary>
        /// Sequential layout keeps Xlib's field order; IntPtr stands for the C long-sized fields
        /// (serial, display, window ids, time), matching their size on 64-bit Unix.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct XEvent // XKeyEvent / XButtonEvent, padded to the size of an XEvent
        {
            public int type; public IntPtr serial; public int send_event; public IntPtr display, window, root, subwindow, time;
            public int x, y, x_root, y_root; public uint state, code; public int same_screen;
            /// <summary>
            /// XSendEvent reads a full XEvent, which is 24 longs, so the array keeps the marshalled
            /// struct at least that large.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)] public IntPtr[] pad;
        }
        [DllImport("libX11")] private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11")] private static extern int XCloseDisplay(IntPtr display);
        [DllImport("libX11")] private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, ref XEvent e);
        [DllImport("libX11")] private static extern int XFlush(IntPtr display);
        [DllImport("libX11")] private static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);

        // A double-click from the X server on the control, with the Ctrl key held down or not.
        private static void DoubleClick(Control control, bool ctrl)
        {
            // A null name makes Xlib open the display named by the DISPLAY environment variable.
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            // Keycodes vary by server, so the keysym is mapped on this display.
            uint key = XKeysymToKeycode(display, (IntPtr)0xffe3); // Control_L
            Action<int, uint, uint> send = (type, code, state) =>
            {
                // The control's Handle is used as the target X window, and the point (5, 5) lies
                // inside the control.
                var e = new XEvent { type = type, code = code, state = state, display = display, window = control.Handle, x = 5, y = 5, same_screen = 1, pad = new IntPtr[24] };
                // With an empty event mask, Xlib delivers the event to the client that created the
                // window, which is this process.
                XSendEvent(display, control.Handle, true, IntPtr.Zero, ref e);
                XFlush(display);
                // Each event is followed by ten rounds of a 10 ms sleep and a message pump, so the
                // form handles it before the next one arrives.
                for (int i = 0; i < 10; i++) { Thread.Sleep(10); Application.DoEvents(); }
            };
            if (ctrl) send(2, key, 0); // KeyPress
            // Two press and release pairs close together form a double-click; state 4 marks Ctrl
            // as held on each of them.
            foreach (int type in new[] { 4, 5, 4, 5 }) send(type, 1, ctrl ? 4u : 0u); // ButtonPress/Release of button 1, ControlMask
            if (ctrl) send(3, key, 4); // KeyRelease
            // The display opened for these events is closed after the last one has been flushed.
            XCloseDisplay(display);
        }
    }
}
