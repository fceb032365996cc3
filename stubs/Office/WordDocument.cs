// Stand-in for Word/Office/VSTO written for this project: a Word document is its file path plus
// its text, held as Word's own story text: paragraphs end with '\r', a section ends with a
// section break '\f' (Word's character 12), and the last paragraph mark '\r' always stays.
// Tabs are '\t' and line breaks '\v'. Formatting, pictures, tables and headers are not kept.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>The document interface that callers cast to before Close and SaveAs2.</summary>
    public interface _Document
    {
        void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);

        void SaveAs2(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended,
            ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat, ref object SaveFormsData,
            ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks,
            ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks,
            ref object CompatibilityMode);
    }

    public class Document : _Document
    {
        internal readonly Story Main;
        private readonly Window window;
        private bool closed;

        internal Document(Application app, string fullName)
        {
            Application = app;
            Main = new Story(this, "\r");
            window = new Window(this);
            PageSetup = new PageSetup();
            Sections = new Sections(this);
            SetFullName(fullName ?? app.NextDocumentName());
        }

        public Application Application { get; }
        public string FullName { get; private set; }
        /// <summary>The file name with its extension (or "DocumentN" before the first save).</summary>
        public string Name { get; private set; }
        /// <summary>The folder of the file ("" before the first save).</summary>
        public string Path { get; private set; }
        public bool Saved { get; set; }
        public Sections Sections { get; }
        public PageSetup PageSetup { get; }
        public Window ActiveWindow => window;
        /// <summary>The whole main text.</summary>
        public Range Content => new Range(this, Main, 0, Main.Text.Length);

        public void Activate()
        {
            CheckOpen();
            Application.Activate(this);
        }

        public void Save()
        {
            CheckOpen();
            if (Path == "") throw new COMException("The document has no file name yet: use SaveAs.");
            if (!Application.BeforeSave(this)) return;
            DocxFile.Save(FullName, this);
            Saved = true;
        }

        public void SaveAs(ref object FileName)
        {
            SaveTo(FileName, null);
        }

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended,
            ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat, ref object SaveFormsData,
            ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks,
            ref object AllowSubstitutions, ref object LineEnding)
        {
            SaveTo(FileName, FileFormat);
        }

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended,
            ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat, ref object SaveFormsData,
            ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks,
            ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks)
        {
            SaveTo(FileName, FileFormat);
        }

        public void SaveAs2(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended,
            ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat, ref object SaveFormsData,
            ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks,
            ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks,
            ref object CompatibilityMode)
        {
            SaveTo(FileName, FileFormat);
        }

        /// <summary>
        /// wdSaveChanges saves first; any other value (wdDoNotSaveChanges, Missing) closes without
        /// saving. The document that was active before this one becomes active again.
        /// </summary>
        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            CheckOpen();
            if (!Application.BeforeClose(this)) return;
            if (!Application.IsMissing(SaveChanges) && Convert.ToInt32(SaveChanges) == (int)WdSaveOptions.wdSaveChanges)
                Save();
            closed = true;
            Application.Remove(this);
        }

        /// <summary>
        /// Saves as .docx and renames the document to the new path. wdFormatXPS writes an empty
        /// file instead (there is no page renderer here) and keeps the document's name, as Word
        /// does for fixed formats.
        /// </summary>
        private void SaveTo(object fileName, object fileFormat)
        {
            CheckOpen();
            string path = Convert.ToString(fileName);
            if (string.IsNullOrEmpty(path)) throw new COMException("A file name is needed.");
            int format = Application.IsMissing(fileFormat) ? (int)WdSaveFormat.wdFormatDocumentDefault : Convert.ToInt32(fileFormat);
            if (!Application.BeforeSave(this)) return;
            if (format == (int)WdSaveFormat.wdFormatXPS)
            {
                File.WriteAllBytes(path, new byte[0]);
                return;
            }
            if (format != (int)WdSaveFormat.wdFormatDocumentDefault)
                throw new NotSupportedException("The Word stand-in saves .docx and XPS only (format " + format + ").");
            DocxFile.Save(path, this);
            SetFullName(path);
            Saved = true;
        }

        private void SetFullName(string fullName)
        {
            FullName = fullName;
            int cut = Math.Max(fullName.LastIndexOf('\\'), fullName.LastIndexOf('/'));
            Name = cut < 0 ? fullName : fullName.Substring(cut + 1);
            Path = cut < 0 ? "" : fullName.Substring(0, cut);
        }

        private void CheckOpen()
        {
            if (closed) throw new COMException("The object has been deleted (the document is closed).");
        }

        /// <summary>Start of section n (1-based) in the main text.</summary>
        internal int SectionStart(int n)
        {
            string t = Main.Text;
            int pos = 0;
            for (int i = 1; i < n; i++) pos = t.IndexOf('\f', pos) + 1;
            return pos;
        }

        /// <summary>End of section n: just after its section break, or the end of the text for the last one.</summary>
        internal int SectionEnd(int n)
        {
            int brk = Main.Text.IndexOf('\f', SectionStart(n));
            return brk < 0 ? Main.Text.Length : brk + 1;
        }

        /// <summary>The 1-based number of the section holding position pos.</summary>
        internal int SectionAt(int pos)
        {
            string t = Main.Text;
            int n = 1;
            for (int i = 0; i < pos && i < t.Length; i++) if (t[i] == '\f') n++;
            return n;
        }
    }

    /// <summary>A piece of text that ranges point into: a document's main text or a header.</summary>
    internal sealed class Story
    {
        internal readonly Document Doc;
        internal string Text;

        internal Story(Document doc, string text) { Doc = doc; Text = text; }

        /// <summary>
        /// Replaces [start, end) by s and returns where the new text ends. The final paragraph
        /// mark is never removed (end is kept before it). The document's selection moves with the
        /// text.
        /// </summary>
        internal int Replace(ref int start, int end, string s)
        {
            s = s ?? "";
            end = Math.Max(0, Math.Min(end, Text.Length - 1));
            start = Math.Max(0, Math.Min(start, end));
            Text = Text.Substring(0, start) + s + Text.Substring(end);
            int delta = s.Length - (end - start);
            if (this == Doc.Main)
            {
                Doc.Saved = false;
                Selection sel = Doc.ActiveWindow.Selection;
                sel.SetRange(Move(sel.Start, start, end, delta, start), Move(sel.End, start, end, delta, start + s.Length));
            }
            return start + s.Length;
        }

        private static int Move(int p, int start, int end, int delta, int inside)
        {
            if (p <= start) return p;
            if (p >= end) return p + delta;
            return inside;
        }
    }

    public class Window
    {
        internal Window(Document doc)
        {
            Document = doc;
            Selection = new Selection(doc);
            View = new View();
            ActivePane = new Pane(View);
            Visible = true;
        }

        public Document Document { get; }
        public Selection Selection { get; }
        public View View { get; }
        public Pane ActivePane { get; }
        public bool Split { get; set; }
        public bool Visible { get; set; }
    }

    public class Pane
    {
        internal Pane(View view) { View = view; }
        public View View { get; }
    }

    public class View
    {
        public WdViewType Type { get; set; } = WdViewType.wdPrintView;
        public Zoom Zoom { get; } = new Zoom();
    }

    public class Zoom
    {
        public int Percentage { get; set; } = 100;
    }
}
