// The host program of this example: it plays Word's part for the add-in. It creates the Word
// stand-in and the add-in, runs the add-in's startup, asks it for its ribbon and shows one button
// per ribbon button, shows the visible task panes beside the active document's text.
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Word = Microsoft.Office.Interop.Word;

namespace CalriTix.Example
{
    public class HostWindow : Form, IRibbonUI
    {
        private readonly Word.Application word = new Word.Application();
        private readonly ThisAddIn addIn;
        private readonly IRibbonExtensibility ribbon;
        private readonly FlowLayoutPanel ribbonBar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 40 };
        private readonly TextBox documentView = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both };
        private readonly Panel paneArea = new Panel { Dock = DockStyle.Right, Width = 360 };
        private readonly Timer refresh = new Timer { Interval = 500 };

        public HostWindow()
        {
            Text = "CalriTix (Word played by the example host)";
            Width = 1200;
            Height = 860;
            Controls.Add(documentView);
            Controls.Add(paneArea);
            Controls.Add(ribbonBar);

            addIn = new ThisAddIn(word);
            addIn.Start();
            ribbon = addIn.RequestRibbon();
            XElement customUI = XElement.Parse(ribbon.GetCustomUI("Microsoft.Word.Document"));
            Callback(customUI.Attribute("onLoad").Value, this);
            foreach (XElement button in customUI.Descendants().Where(e => e.Name.LocalName == "button"))
            {
                Button b = new Button { Text = (string)button.Attribute("label"), AutoSize = true, Tag = button };
                b.Click += (s, e) => Callback((string)button.Attribute("onAction"), new Control(button));
                ribbonBar.Controls.Add(b);
            }
            Invalidate();
            refresh.Tick += (s, e) => ShowDocumentAndPanes();
            refresh.Start();
        }

        private object Callback(string name, params object[] args)
        {
            return ribbon.GetType().GetMethod(name).Invoke(ribbon, args);
        }

        // The ribbon's getVisible callbacks are asked again.
        public new void Invalidate()
        {
            foreach (Button b in ribbonBar.Controls)
            {
                XElement button = (XElement)b.Tag;
                if (button.Attribute("getVisible") != null)
                    b.Visible = (bool)Callback((string)button.Attribute("getVisible"), new Control(button));
            }
        }

        public void InvalidateControl(string ControlID)
        {
            BeginInvoke(new MethodInvoker(Invalidate));
        }

        private void ShowDocumentAndPanes()
        {
            string text = word.Documents.Count == 0 ? "" :
                word.ActiveDocument.Name + "\r\n\r\n" + word.ActiveDocument.Content.Text.Replace("\f", "\r\n----\r\n").Replace("\r", "\r\n");
            if (documentView.Text != text) documentView.Text = text;
            var visible = addIn.CustomTaskPanes.Where(p => p.Visible).Select(p => p.Control).ToList();
            if (!visible.SequenceEqual(paneArea.Controls.Cast<System.Windows.Forms.Control>()))
            {
                paneArea.Controls.Clear();
                foreach (UserControl control in visible)
                {
                    control.Dock = DockStyle.Fill;
                    paneArea.Controls.Add(control);
                }
            }
        }

        private class Control : IRibbonControl
        {
            private readonly XElement button;
            public Control(XElement button) { this.button = button; }
            public string Id { get { return (string)button.Attribute("id"); } }
            public object Context { get { return null; } }
            public string Tag { get { return (string)button.Attribute("tag"); } }
        }

        [STAThread]
        public static void Main()
        {
            // As Word does, an exception that an add-in's handler lets out is reported and the host keeps running.
            System.Threading.ThreadExceptionEventHandler report = (s, e) =>
                MessageBox.Show((e.Exception is TargetInvocationException ? e.Exception.InnerException : e.Exception).Message, "CalriTix");
            Application.ThreadException += report;
            Application.Run(new HostWindow());
            Application.ThreadException -= report;
        }
    }
}
