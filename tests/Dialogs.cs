using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace CalriTix.Tests
{
    /// <summary>
    /// Answers the dialogs that the code under test opens, as a user would: message boxes get
    /// Answer (Yes/OK or No/Cancel) and their texts are kept; any other modal form goes to OnForm.
    /// </summary>
    public sealed class Dialogs : IDisposable
    {
        public readonly List<string> Messages = new List<string>();
        public bool Answer = true;
        public Action<Form> OnForm;
        private readonly Timer timer = new Timer { Interval = 30 };

        public Dialogs()
        {
            timer.Tick += Tick;
            timer.Start();
        }

        private void Tick(object sender, EventArgs e)
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!f.Visible || !f.Modal) continue;
                FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text == null)
                {
                    if (OnForm != null) OnForm(f);
                    continue;
                }
                Messages.Add((string)text.GetValue(f));
                var buttons = (MessageBoxButtons)f.GetType().GetField("msgbox_buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                bool yesNo = buttons == MessageBoxButtons.YesNo || buttons == MessageBoxButtons.YesNoCancel;
                if (Answer) f.DialogResult = yesNo ? DialogResult.Yes : DialogResult.OK;
                else f.DialogResult = yesNo ? DialogResult.No : (buttons == MessageBoxButtons.OK ? DialogResult.OK : DialogResult.Cancel);
            }
        }

        /// <summary>Every control inside parent, at any depth.</summary>
        public static IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in All(c)) yield return d;
            }
        }

        /// <summary>Answers a file dialog as a user does: the path typed as the file name, then Open or Save.</summary>
        public static void TypeFileName(Form f, string path)
        {
            All(f).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            ((Button)f.AcceptButton).PerformClick();
        }

        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
        }
    }
}
