using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalriTix.UserForms;
using Xunit;

namespace CalriTix.Tests
{
    public class SettingsTests
    {
        private readonly ThisAddIn addIn = TestRoot.Start();
        private readonly string backup = Path.GetTempPath() + "h5backup";
        private readonly string userDb = TestRoot.JH + "/MATH/U001/Repository.sdf";
        private readonly string current = TestRoot.JH + "/MATH/Current/Repository.sdf";
        private readonly string store = TestRoot.Root + "/DATA/SysavelDB/U001/MATH";

        public SettingsTests()
        {
            if (Directory.Exists(backup)) Directory.Delete(backup, true);
            Directory.CreateDirectory(backup);
        }

        // The 設定 button opens the form as the ribbon does.
        private Form_Settings Open()
        {
            ((Ribbon)addIn.RequestRibbon()).button_Settings_Click(null);
            return addIn.formSettings;
        }

        private static void Click(Form form, string name)
        {
            ((Button)form.Controls.Find(name, true)[0]).PerformClick();
        }

        // The folder picker is a modal form under Mono: the folder is put in the form's dialog and its OK button pressed.
        private static Action<Form> Pick(Form_Settings form, string folder)
        {
            var dialog = (FolderBrowserDialog)typeof(Form_Settings).GetField("folderBrowserDialog1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            return f =>
            {
                dialog.SelectedPath = folder;
                f.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
            };
        }

        [Fact]
        public void BackUpCopiesTheUsersStoreAndEachSubjectsDatabaseFolder()
        {
            File.WriteAllText(store + "/MATH_問題/MyData/00000/10200001.docx", "q");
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
            TestRoot.Sql(db, "INSERT INTO questions (id, title, category_code, my_flg, filename) VALUES (" + id + ", '" + title + "', '1-1', 'マイデータ', '" + id + ".docx');"
                + "INSERT INTO property_values (question_id, type_id, value) VALUES (" + id + ", 1022, '基本');"
                + "INSERT INTO GridTbl (id, title, category_code, my_flg) VALUES (" + id + ", '" + title + "', '1-1', 'マイデータ');"
                + "INSERT INTO prints (id, title, directory_code, category_code, template_id, name_id, name_col_id, name_ans_id, my_flg, filename) VALUES (" + id + ", '" + title + "P', '1-1', '1-1', 1001, 1001, 1000, 1003, 'マイデータ', '" + id + ".docx');"
                + "INSERT INTO print_list (print_id, sort, question_id) VALUES (" + id + ", 1, " + id + ")");
        }

        private static void WriteFile(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        private void BackUp(Form_Settings form)
        {
            using (new Dialogs { OnForm = Pick(form, backup) }) Click(form, "buttonMydataSave");
        }

        [Fact]
        public void RestorePutsTheBackupBackAndRebuildsCurrent()
        {
            AddOwn(userDb, 10200001, "mine");
            WriteFile(store + "/MATH_問題/MyData/00000/10200001-Que.xml", "mine");
            Form_Settings form = Open();
            BackUp(form);
            TestRoot.Sql(userDb, "DELETE FROM questions WHERE id = 10200001");
            File.Delete(store + "/MATH_問題/MyData/00000/10200001-Que.xml");

            using (var d = new Dialogs { OnForm = Pick(form, backup) })
            {
                Click(form, "buttonMydataFukki");
                Assert.Equal("復旧完了しました！", d.Messages.Last());
            }
            Assert.Equal("mine", TestRoot.Sql(userDb, "SELECT title FROM questions WHERE id = 10200001"));
            Assert.Equal("mine", TestRoot.Sql(current, "SELECT title FROM questions WHERE id = 10200001"));
            Assert.Equal("10200001", TestRoot.Sql(current, "SELECT print_id FROM print_list WHERE question_id = 10200001"));
            Assert.True(File.Exists(store + "/MATH_問題/MyData/00000/10200001-Que.xml"));
        }
    
        [Fact]
        public void RestoreConvertsAnOldVersionBackupAndRefusesAFolderWithout()
        {
            Form_Settings form = Open();
            using (var d = new Dialogs { OnForm = Pick(form, backup) })
            {
                Click(form, "buttonMydataFukki");
                Assert.Equal("退避データがありません！", d.Messages.Last());
            }

            string old = backup + "/MATH_退避";
            WriteFile(old + "/問題/MyData/0000/200001-Que.xml", "old");
            WriteFile(old + "/プリント/MyData/0000/200001.docx", "old");
            WriteFile(old + "/マイプリント/授業用/a.docx", "old");
            Directory.CreateDirectory(old + "/MATH");
            File.Copy(userDb, old + "/MATH/Repository.sdf");
            TestRoot.Sql(old + "/MATH/Repository.sdf", "DELETE FROM questions; DELETE FROM property_values; DELETE FROM GridTbl; DELETE FROM prints; DELETE FROM print_list");
            AddOwn(old + "/MATH/Repository.sdf", 200001, "old");
            File.WriteAllText(TestRoot.JH + "/MATH/数学カテゴリ変更.TXT", "1-1|章1|旧節|旧項\n");

            using (var d = new Dialogs { OnForm = Pick(form, backup) })
            {
                Click(form, "buttonMydataFukki");
                Assert.Equal(new[] { "旧バージョンの退避データを取り込みます！", "復旧完了しました！" }, d.Messages.Skip(1));
            }
            Assert.Equal("old|章1|旧節", TestRoot.Sql(current, "SELECT title, K1017, K1018 FROM GridTbl WHERE id = 10200001"));
            Assert.Equal("10200001", TestRoot.Sql(current, "SELECT question_id FROM print_list WHERE print_id = 10200001"));
            Assert.True(File.Exists(store + "/MATH_問題/MyData/00000/10200001-Que.xml"));
            Assert.True(File.Exists(store + "/MATH_プリント/MyData/00000/10200001.docx"));
            Assert.True(File.Exists(store + "/MATH_マイプリント/授業用/a.docx"));
        }
    
        [Fact]
        public void ImportAddsAnotherUsersBackupAfterTheCurrentUsersIds()
        {
            string sciDb = TestRoot.JH + "/SCIENCE/U001/Repository.sdf";
            AddOwn(userDb, 10200001, "mine");
            WriteFile(store + "/MATH_問題/MyData/00000/10200001-Que.xml", "mine");
            Form_Settings form = Open();
            BackUp(form);
            // The backup becomes another user's: U002, with a template of their own and a science question.
            foreach (string dir in new[] { "/DATA/", "/DB/MATH/", "/DB/SCIENCE/" }) Directory.Move(backup + dir + "U001", backup + dir + "U002");
            TestRoot.Sql(backup + "/DB/MATH/U002/Repository.sdf", "INSERT INTO templates (id, title, path, sort) VALUES (1003, 'U2書式', '{root}\\SysavelJH\\MATH\\templates\\U2書式.docx', 3)");
            WriteFile(backup + "/DB/MATH/U002/templates/U2書式.docx", "t");
            AddOwn(backup + "/DB/SCIENCE/U002/Repository.sdf", 10200001, "sci");

            using (var d = new Dialogs { OnForm = Pick(form, backup) })
            {
                Click(form, "buttonInport");
                Assert.Equal(new[] { "U002さんの データをインポートしますか？", "インポート完了しました！" }, d.Messages.Skip(1));
            }
            Assert.Equal("10200001|mine;10200002|mine(U002)", TestRoot.Sql(userDb, "SELECT id, title FROM questions WHERE id < 10300000 ORDER BY id"));
            Assert.Equal("10200002|10200002", TestRoot.Sql(userDb, "SELECT print_id, question_id FROM print_list WHERE print_id = 10200002"));
            Assert.Equal("mineP(U002)", TestRoot.Sql(current, "SELECT title FROM prints WHERE id = 10200002"));
            Assert.True(File.Exists(store + "/MATH_問題/MyData/00000/10200002-Que.xml"));
            Assert.Equal("1003|U2書式", TestRoot.Sql(userDb, "SELECT id, title FROM templates WHERE id > 1002"));
            Assert.True(File.Exists(TestRoot.JH + "/MATH/templates/U2書式.docx"));
            Assert.Equal("sci", TestRoot.Sql(sciDb, "SELECT title FROM questions WHERE id = 10200001"));
            Assert.Equal("sci", TestRoot.Sql(TestRoot.JH + "/SCIENCE/Current/Repository.sdf", "SELECT title FROM questions WHERE id = 10200001"));
        }
    }
}
