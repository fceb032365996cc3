/*
 * xUnit tests that start the Word add-in on seeded data and drive it through its ribbon handlers,
 * task panes and forms, much as a user would. xUnit makes a new class instance for each test, so
 * each test gets its own add-in from TestRoot.Start, on a data root restored from the pristine
 * copy. The tests check the settings read at start, the panes and documents that ribbon buttons
 * create, that panes follow their documents, that the host keeps running after a handler's
 * exception, and that each form and control opens. Dialogs collects messages and hands shown forms
 * to the test.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CalriTix.Example;
using CalriTix.UserForms;
using Microsoft.Office.Tools;
using Xunit;

namespace CalriTix.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Built again for each test, so no test sees files or panes left by another.
        /// </summary>
        private readonly ThisAddIn addIn = TestRoot.Start();

        [Fact]
        public void AddInStartsWithTheSchoolsSettingsAndUsers()
        {
            Assert.Equal("G0001", addIn.CurrentGakkouID);
            Assert.Equal("U001", addIn.UserID);
            Assert.Equal("MATH", addIn.CurrentKyokaID);
            Assert.Equal(TestRoot.Root + "/NETWORK", addIn.NetworkPath);
            // Both sides are turned to backslashes, so the check holds whichever separator
            // LocalPath uses.
            Assert.Equal(TestRoot.Root.Replace('/', '\\'), addIn.LocalPath.Replace('/', '\\'));
            Assert.Equal("先生", addIn.UsersDic["U001"]);
        }

        [Fact]
        public void RibbonButtonsOpenTheirDocumentsPanesAndForms()
        {
            // The cast gives direct access to the ribbon's handlers, which the tests call with a
            // null control.
            Ribbon ribbon = (Ribbon)addIn.RequestRibbon();
            Assert.Contains("onAction=\"button_MakeQuestion_Click\"", ribbon.GetCustomUI("Microsoft.Word.Document"));
            Assert.False(ribbon.button_KanriMenu_GetVisible(null));

            ribbon.button_MakeQuestion_Click(null);
            ribbon.button_MakeQuestion_Click(null);
            ribbon.button_MakePrint_Click(null);
            // Titles are numbered per kind and in creation order: two question panes give _1 and
            // _2, and the first print pane gives _1.
            Assert.Equal(new[] { "問題作成_1", "問題作成_2", "プリント作成_1" }, addIn.CustomTaskPanes.Select(p => p.Title));
            Assert.IsType<UserControl_MakePrint>(addIn.CustomTaskPanes[2].Control);
            // The add-in's field holds the most recently made question pane, index 1 here, not the
            // first.
            Assert.Same(addIn.CustomTaskPanes[1].Control, addIn.userControlMakeQuestion);
            Assert.Equal("新規プリント_1.docx", addIn.Application.ActiveDocument.Name);
            Assert.True(System.IO.File.Exists(TestRoot.JH + "/TEMP/新規問題_2.docx"));

            ribbon.button_Settings_Click(null);
            Assert.True(addIn.formSettings.Visible);
            ribbon.button_KanriMenu_Click(null);
            Assert.Contains(Application.OpenForms.Cast<Form>(), f => f is Form_KanriMenu);
            using (Dialogs dialogs = new Dialogs())
            {
                Form shown = null;
                // Closing the form at once lets button_MyPrint_Click return to the test, and the
                // captured form is checked afterwards.
                dialogs.OnForm = f => { shown = f; f.Close(); };
                ribbon.button_MyPrint_Click(null);
                Assert.IsType<Form_FolderChange>(shown);
            }
            // Closes every form still open so that later tests do not find these windows.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Close();
        }

        [Fact]
        public void PanesFollowTheirDocuments()
        {
            Ribbon ribbon = (Ribbon)addIn.RequestRibbon();
            ribbon.button_MakeQuestion_Click(null);
            ribbon.button_MakeQuestion_Click(null);
            CustomTaskPane first = addIn.CustomTaskPanes[0], second = addIn.CustomTaskPanes[1];

            // Activating the first document shows its pane and hides the second document's pane.
            addIn.Application.Documents["新規問題_1.docx"].Activate();
            Assert.True(first.Visible);
            Assert.False(second.Visible);

            object missing = Type.Missing;
            // Type.Missing fills the optional COM arguments; closing the document also removes its
            // pane, leaving only the second.
            addIn.Application.ActiveDocument.Close(ref missing, ref missing, ref missing);
            Assert.Equal(new[] { second }, addIn.CustomTaskPanes.ToArray());
            Assert.True(second.Visible);
        }

        [Fact]
        public void TheHostReportsAnExceptionThatAnAddInsHandlerLetsOutAndKeepsRunning()
        {
            // asked marks the click on プリント作成, saved the click on save, and closed that the
            // ReachFramework message was seen.
            bool asked = false, saved = false, closed = false;
            int ticks = 0;
            // The host starts as a program does, with no window of an earlier test left open to keep its loop running.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Dispose();
            using (var d = new Dialogs())
            using (var user = new Timer { Interval = 100 })
            {
                // プリント作成, a title and a question, then プリント登録 (its page previews need WPF).
                user.Tick += (s, e) =>
                {
                    // The timer ticks on the UI thread inside the host's loop, and it does nothing
                    // while a modal form is open.
                    HostWindow host = Application.OpenForms.OfType<HostWindow>().SingleOrDefault();
                    if (host == null || Application.OpenForms.Cast<Form>().Any(f => f.Modal)) return;
                    // After 300 ticks, about 30 seconds at 100 ms, the host is closed so that a
                    // stuck run cannot hang the test.
                    if (++ticks > 300) host.Close();
                    UserControl_MakePrint pane = Dialogs.All(host).OfType<UserControl_MakePrint>().SingleOrDefault();
                    if (d.Messages.Any(m => m.Contains("ReachFramework")))
                    {
                        // Closed a tick later: a close from inside the message box's own loop would end that loop, not the host's.
                        if (closed) host.Close();
                        closed = true;
                    }
                    else if (pane == null && !asked)
                    {
                        asked = true;
                        host.Location = Point.Empty;   // the whole window on the test display
                        // First step: with no pane yet, click プリント作成 on the host.
                        Dialogs.All(host).OfType<Button>().Single(b => b.Text == "プリント作成").PerformClick();
                    }
                    else if (pane != null && !saved)
                    {
                        saved = true;
                        // Second step: fill the title and one question row, then press save.
                        pane.Controls.Find("textBox_Title", true)[0].Text = "小テスト";
                        ((DataGridView)pane.Controls.Find("dataGridView1", true)[0]).Rows.Add("16100001");
                        Mouse.Click(pane.Controls.Find("button_Save", true)[0]);
                    }
                };
                user.Start();
                // Main runs the host's message loop and returns only once the host window closes,
                // so closed is set by then unless the 300-tick limit ended the run.
                HostWindow.Main();
                Assert.True(closed);
            }
        }

        [Fact]
        public void EveryFormAndPaneOpensOnTheSeededData()
        {
            Ribbon ribbon = (Ribbon)addIn.RequestRibbon();
            ribbon.button_Settings_Click(null);
            Func<Control>[] makers =
            {
                () => new Form_KanriMenu(), () => new Form_QuestionMentenance(), () => new Form_PrintMentenance(),
                () => new Form_PropatyMnt(), () => new Form_FolderChange(), () => new Form_CategoryChange(),
                () => new Form_InputTitleName(), () => new Form_KanriPassWord(), () => new Form_QuestionSearch(),
                () => new Form_QuestionSavedMess(), () => new Form_PrintSavedMess(),
                () => new UserControl_MakeQuestion(), () => new UserControl_MakePrint(),
                () => new UserControl_UpdateQuestion(), () => new UserControl_UpdatePrint(),
            };
            using (new Dialogs())
            {
                foreach (Func<Control> make in makers)
                {
                    Control control = make();
                    // A user control is placed on a new Form so that it can be shown like the
                    // forms.
                    Form form = control as Form ?? new Form { Controls = { control } };
                    // This form is set on the add-in before it is shown.
                    if (control is Form_PrintMentenance) addIn.formPrintMnt = (Form_PrintMentenance)control;
                    form.Show();
                    // The type name labels the failure, so a failing control is named in the
                    // output.
                    Assert.True(control.Visible, control.GetType().Name);
                    form.Close();
                }
            }
            // Closes the settings form opened at the start of the test.
            addIn.formSettings.Close();
        }
    }
}
