/*
 * Tests the property-item maintenance form end to end. Each test may first seed an added item into
 * the MATH repository, then opens the form through the ribbon's admin menu with Run and drives its
 * lists, boxes and buttons by control name. It checks the form's state and the messages that a
 * Dialogs records. Run closes the form before it returns, so assertions after Run read the rows
 * the form left, through Row or TestRoot.Sql, whose text joins columns with '|'. Seeding has to
 * come before Run, because the form reads the repository when it opens.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using CalriTix.UserForms;
using Xunit;

namespace CalriTix.Tests
{
    public class PropatyMntTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so TestRoot.Start runs once per test and
        /// each test works on the add-in it returns.
        /// </summary>
        private readonly ThisAddIn addIn = TestRoot.Start();
        /// <summary>
        /// The MATH subject's repository; MATH is the subject selected when the form opens, and all
        /// seeding and row checks use this file.
        /// </summary>
        private static readonly string Current = TestRoot.JH + "/MATH/Current/Repository.sdf";
        private static readonly string NL = Environment.NewLine;   // what the choices box holds after Enter

        /// <summary>An item added earlier (basic 2, auth 4, text form) with its GridTbl column and a value.</summary>
        private static void SeedAddedItem()
        {
            // One call runs three statements: the property_types row (id 1031, sort 31, one past
            // the 30 basic items), a GridTbl column named K plus that id, and one value for
            // question 16100001. The delete test expects all three to be removed.
            TestRoot.Sql(Current, "INSERT INTO property_types (id, name, input_method, input_option, auth, memo, seq, regist, search, grid, [default], distribution, basic, sort)"
                + " VALUES (1031, '出典', 1, '', 4, '出典', 0, 0, 0, 0, '', 0, 2, 31);"
                + " ALTER TABLE GridTbl ADD K1031 nvarchar(300);"
                + " INSERT INTO property_values (question_id, type_id, value) VALUES (16100001, 1031, '教科書')");
        }

        /// <summary>
        /// Returns the chosen columns of one property_types row as the text TestRoot.Sql gives;
        /// when the id has no row the result is the empty string.
        /// </summary>
        private static string Row(int id, string columns)
        {
            return TestRoot.Sql(Current, "SELECT " + columns + " FROM property_types WHERE id = " + id);
        }

        /// <summary>
        /// Opens プロパティ管理 from the admin menu as the ribbon does and runs job on it once. The
        /// job runs in the outer Dialogs' timer tick, so its own message boxes go to a second Dialogs.
        /// </summary>
        private void Run(Action<Form, Dialogs> job)
        {
            ((Ribbon)addIn.RequestRibbon()).button_KanriMenu_Click(null);
            // Last takes the newest menu, the one the ribbon click just opened.
            Form menu = Application.OpenForms.OfType<Form_KanriMenu>().Last();
            // The job runs inside the outer Dialogs' handler, so an exception there would not
            // reach the test; it is kept here and rethrown at the end through
            // ExceptionDispatchInfo, which keeps its original stack trace.
            Exception error = null;
            // Set once the job has run, so it runs only once and the test can fail if the form
            // never appeared.
            bool ran = false;
            using (Dialogs outer = new Dialogs())
            {
                outer.OnForm = f =>
                {
                    // Any form other than the property form, and every call after the job has run,
                    // is passed over.
                    if (ran || !(f is Form_PropatyMnt)) return;
                    ran = true;
                    using (Dialogs d = new Dialogs())
                        try { job(f, d); } catch (Exception e) { error = e; }
                    // The form is closed whether or not the job threw, so checks after Run see
                    // what it wrote and no form is left open.
                    f.Close();
                };
                Get<Button>(menu, "buttonPropaty").PerformClick();
            }
            menu.Close();
            // Fails the test when the property form never reached the handler; this check comes
            // before any error from the job is rethrown.
            Assert.True(ran);
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        private static T Get<T>(Form f, string name) where T : Control
        {
            // Find with true also searches nested containers; the first match is taken, and a name
            // with no match throws IndexOutOfRangeException.
            return (T)f.Controls.Find(name, true)[0];
        }

        private static void Click(Form f, string name) { Get<Button>(f, name).PerformClick(); }

        /// <summary>Clicks the item of a list (the lists answer Click, which has no PerformClick).</summary>
        private static void Pick(Form f, string list, string item)
        {
            ListBox box = Get<ListBox>(f, list);
            box.SelectedItem = item;
            // OnClick is protected on Control, so reflection reaches it; the item is selected
            // first so the list's Click handler reads the new selection.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void OpenListsTheSubjectsAndItsBasicAndAddedItemsAndShowsGrade()
        {
            SeedAddedItem();
            Run((f, d) =>
            {
                ComboBox subjects = Get<ComboBox>(f, "comboBox_DataSelect");
                Assert.Equal(2, subjects.Items.Count);
                Assert.Equal("MATH", subjects.SelectedValue);
                ListBox basic = Get<ListBox>(f, "listBox1");
                Assert.Equal(30, basic.Items.Count);
                Assert.Equal("教科・科目", basic.Items[0]);
                Assert.Equal(new[] { "出典" }, Get<ListBox>(f, "listBox2").Items.Cast<string>());
                // On opening, the form shows the 学年 item, whose sort is 30.
                Assert.Equal("学年", Get<TextBox>(f, "textBoxName").Text);
                Assert.Equal("30", Get<TextBox>(f, "textBoxSeq").Text);
                Assert.Empty(d.Messages);
            });
        }

        [Fact]
        public void SwitchingTheSubjectListsItsItemsAndMakesItCurrent()
        {
            SeedAddedItem();
            Run((f, d) =>
            {
                // Setting SelectedValue switches the subject as a user's choice would; the seed
                // went only to MATH, so SCIENCE's added list is empty.
                Get<ComboBox>(f, "comboBox_DataSelect").SelectedValue = "SCIENCE";
                ListBox basic = Get<ListBox>(f, "listBox1");
                Assert.Equal(30, basic.Items.Count);
                Assert.Contains("単元名", basic.Items.Cast<string>());
                Assert.Empty(Get<ListBox>(f, "listBox2").Items);
                Assert.Equal("学年", Get<TextBox>(f, "textBoxName").Text);
            });
            // The switch outlasts the form: the add-in's current subject and the CurrentKyoka
            // settings row both name SCIENCE.
            Assert.Equal("SCIENCE", addIn.CurrentKyokaID);
            Assert.Equal(2, addIn.kyoukaSentaku);
            Assert.Equal("SCIENCE|理科", TestRoot.Sql(TestRoot.JH + "/Configure.sdf", "SELECT value, contents FROM settings WHERE name = 'CurrentKyoka'"));
        }

        [Fact]
        public void ShowingAnItemFillsItsFieldsAndOnlyAddedItemsCanBeDeletedOrReformed()
        {
            SeedAddedItem();
            Run((f, d) =>
            {
                // A basic item in choice form (format index 1) lists its choices one per line,
                // each followed by a newline, and its sort, format and delete are locked.
                Pick(f, "listBox1", "難易度");
                Assert.Equal("難易度", Get<TextBox>(f, "textBoxDisplay").Text);
                Assert.Equal(1, Get<ComboBox>(f, "comboBoxKeisiki").SelectedIndex);
                Assert.Equal("基本" + NL + "標準" + NL + "発展" + NL, Get<TextBox>(f, "textBoxSentaku").Text);
                Assert.True(Get<CheckBox>(f, "checkBoxHaifu").Checked);
                Assert.Equal("22", Get<TextBox>(f, "textBoxSeq").Text);
                Assert.True(Get<TextBox>(f, "textBoxSeq").ReadOnly);
                Assert.False(Get<ComboBox>(f, "comboBoxKeisiki").Enabled);
                Assert.False(Get<Button>(f, "buttonDelete").Enabled);

                // The added item is in free form (index 0), which hides the choices box and
                // unlocks sort, format and delete.
                Pick(f, "listBox2", "出典");
                Assert.Equal(0, Get<ComboBox>(f, "comboBoxKeisiki").SelectedIndex);
                Assert.False(Get<TextBox>(f, "textBoxSentaku").Visible);
                Assert.False(Get<TextBox>(f, "textBoxSeq").ReadOnly);
                Assert.True(Get<ComboBox>(f, "comboBoxKeisiki").Enabled);
                Assert.True(Get<Button>(f, "buttonDelete").Enabled);
            });
        }

        [Fact]
        public void UpdateMarksTheChangedFieldsAndWritesThem()
        {
            SeedAddedItem();
            Run((f, d) =>
            {
                Pick(f, "listBox2", "出典");
                Get<TextBox>(f, "textBoxDisplay").Text = "出典名";
                Get<ComboBox>(f, "comboBoxKeisiki").SelectedIndex = 1;
                Get<TextBox>(f, "textBoxSentaku").Text = "教科書" + NL + "問題集" + NL;
                Get<CheckBox>(f, "checkBoxHaifu").Checked = true;

                // Declining the confirmation marks each changed field OrangeRed, leaves an
                // unchanged one such as the default White, and writes nothing.
                d.Answer = false;
                Click(f, "buttonUpdate");
                Assert.Equal(Color.OrangeRed, Get<TextBox>(f, "textBoxDisplay").BackColor);
                Assert.Equal(Color.OrangeRed, Get<ComboBox>(f, "comboBoxKeisiki").BackColor);
                Assert.Equal(Color.White, Get<TextBox>(f, "textBoxDefault").BackColor);
                Assert.Equal("出典|1|", Row(1031, "memo, input_method, input_option"));

                d.Answer = true;
                Click(f, "buttonUpdate");
                Assert.Equal("データベースに書き込みました！", d.Messages.Last());
            });
            // input_method is the format index plus one (index 1 gives 2, index 0 gave 1), the
            // choices read 教科書|問題集 without the trailing newline, and the ticked box gives
            // distribution 1; regist, search and seq, seeded 0, now read 1, 1 and 31.
            Assert.Equal("出典名|2|教科書|問題集|1|1|1|31|31", Row(1031, "memo, input_method, input_option, distribution, regist, search, seq, sort"));
        }

        [Fact]
        public void UpdateRefusesAnEmptySortAndWritesNoChoicesOfAnItemShownBefore()
        {
            SeedAddedItem();
            Run((f, d) =>
            {
                Pick(f, "listBox2", "出典");
                // Nothing has been edited yet, so update only reports that no data changed.
                Click(f, "buttonUpdate");
                Assert.Equal("データが変更されていません！", d.Messages.Last());

                Get<TextBox>(f, "textBoxSeq").Text = "";
                Click(f, "buttonUpdate");
                Assert.Equal("並び順を入力してください！", d.Messages.Last());

                // Showing 難易度 and then the added item again reloads its fields and restores the
                // sort, although 難易度's choices had just filled the choices box.
                Pick(f, "listBox1", "難易度");
                Pick(f, "listBox2", "出典");
                Get<TextBox>(f, "textBoxDefault").Text = "教科書";
                Click(f, "buttonUpdate");
                Assert.Equal("データベースに書き込みました！", d.Messages.Last());
            });
            // Only the default is written: input_option stays empty, so the choices of the item
            // shown before did not carry over.
            Assert.Equal("教科書|1||31", Row(1031, "[default], input_method, input_option, sort"));
        }

        [Fact]
        public void AddingAnItemWritesItWithTheNextIdAndItsGridColumn()
        {
            Run((f, d) =>
            {
                // A new item is prefilled with sort 31, one past the 30 basic items.
                Click(f, "buttonAddNew");
                Assert.Equal("31", Get<TextBox>(f, "textBoxSeq").Text);
                Get<TextBox>(f, "textBoxName").Text = "出典";
                Get<ComboBox>(f, "comboBoxKeisiki").SelectedIndex = 1;
                Get<TextBox>(f, "textBoxSentaku").Text = "教科書" + NL + "問題集";
                Click(f, "buttonUpdate");
                Assert.Equal("データベースに書き込みました！", d.Messages.Last());
                Assert.Equal(new[] { "出典" }, Get<ListBox>(f, "listBox2").Items.Cast<string>());
            });
            // The row gets id 1031 and keeps the display box's prefilled 新規項目名 as memo, with auth
            // 4, basic 2, distribution 0, seq 0 and sort 31.
            Assert.Equal("出典|新規項目名|2|教科書|問題集|4|2|0|0|31", Row(1031, "name, memo, input_method, input_option, auth, basic, distribution, seq, sort"));
            Assert.Contains("K1031", TestRoot.Sql(Current, "SELECT name FROM pragma_table_info('GridTbl')"));
        }

        [Fact]
        public void AddingRefusesAMissingOrTakenNameAMissingDisplayABadSortAndMissingChoices()
        {
            Run((f, d) =>
            {
                Click(f, "buttonAddNew");
                // Puts text in one box, clicks update and checks the last message, then restores
                // the box so each later check starts from an otherwise valid form.
                Action<string, string, string> refused = (box, text, message) =>
                {
                    string old = Get<TextBox>(f, box).Text;
                    Get<TextBox>(f, box).Text = text;
                    Click(f, "buttonUpdate");
                    Assert.Equal(message, d.Messages.Last());
                    Get<TextBox>(f, box).Text = old;
                };
                refused("textBoxName", "", "項目名を入力してください！");
                refused("textBoxName", "学年", "この項目名は既に存在しています。別の名前に変更してください！");
                refused("textBoxDisplay", "", "項目名を入力してください！");
                // 100 is outside the sort values the form accepts.
                refused("textBoxSeq", "100", "並び順が間違っています！");
                // Choices are needed only in choice form, so the format is switched before the
                // empty-choices check.
                Get<ComboBox>(f, "comboBoxKeisiki").SelectedIndex = 1;
                refused("textBoxSentaku", "", "選択肢を入力してください！");
                // After every refusal the button still reads 登録, so the form is still adding a new
                // item.
                Assert.Equal("登　録", Get<Button>(f, "buttonUpdate").Text);
            });
            // Still 30 rows: none of the refused attempts wrote an item.
            Assert.Equal("30", TestRoot.Sql(Current, "SELECT COUNT(*) FROM property_types"));
        }

        [Fact]
        public void DeletingAnAddedItemDropsItsRowValuesAndGridColumn()
        {
            SeedAddedItem();
            Run((f, d) =>
            {
                Pick(f, "listBox2", "出典");
                Click(f, "buttonDelete");
                Assert.Equal("削除しました！", d.Messages.Last());
                Assert.Empty(Get<ListBox>(f, "listBox2").Items);
            });
            // Deleting drops the property_types row, the item's stored values and its GridTbl
            // column.
            Assert.Equal("", Row(1031, "id"));
            Assert.Equal("0", TestRoot.Sql(Current, "SELECT COUNT(*) FROM property_values WHERE type_id = 1031"));
            Assert.DoesNotContain("K1031", TestRoot.Sql(Current, "SELECT name FROM pragma_table_info('GridTbl')"));
        }
    }
}
