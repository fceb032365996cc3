using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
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

    /// <summary>Real mouse input on the test display (XTest), handled by the message loop as a user's is.</summary>
    public static class Mouse
    {
        [DllImport("libX11.so.6")] private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11.so.6")] private static extern int XFlush(IntPtr display);
        [DllImport("libXtst.so.6")] private static extern int XTestFakeMotionEvent(IntPtr display, int screen, int x, int y, UIntPtr delay);
        [DllImport("libXtst.so.6")] private static extern int XTestFakeButtonEvent(IntPtr display, uint button, bool press, UIntPtr delay);
        private static readonly Lazy<IntPtr> Display = new Lazy<IntPtr>(() => XOpenDisplay(IntPtr.Zero));

        /// <summary>Presses the left button at screen point a, moves to b, and lets go.</summary>
        public static void Drag(Point a, Point b)
        {
            XTestFakeMotionEvent(Display.Value, -1, a.X, a.Y, UIntPtr.Zero);
            XTestFakeButtonEvent(Display.Value, 1, true, (UIntPtr)100);
            for (int i = 1; i <= 8; i++)
                XTestFakeMotionEvent(Display.Value, -1, a.X + (b.X - a.X) * Math.Min(i, 5) / 5, a.Y + (b.Y - a.Y) * Math.Min(i, 5) / 5 + i % 2, (UIntPtr)150);
            XTestFakeButtonEvent(Display.Value, 1, false, (UIntPtr)500);
            XFlush(Display.Value);
        }

        /// <summary>A left click at the centre of a control.</summary>
        public static void Click(Control c)
        {
            Point p = c.PointToScreen(new Point(c.Width / 2, c.Height / 2));
            XTestFakeMotionEvent(Display.Value, -1, p.X, p.Y, UIntPtr.Zero);
            XTestFakeButtonEvent(Display.Value, 1, true, (UIntPtr)100);
            XTestFakeButtonEvent(Display.Value, 1, false, (UIntPtr)100);
            XFlush(Display.Value);
        }
    }
}
