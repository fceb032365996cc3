// Stand-in for Word/Office/VSTO written for this project: Word's Application and its Documents
// collection. Documents live in memory as text (see WordDocument.cs); files are read and written
// by DocxFile.cs. Errors that Word reports as COM errors are thrown as COMException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    public class Application
    {
        private readonly List<Document> activation = new List<Document>();   // least recent first
        private int newDocumentNumber;

        public Application()
        {
            Documents = new Documents(this);
            WordBasic = new WordBasicObject(this);
            Visible = true;
            ScreenUpdating = true;
        }

        public Documents Documents { get; }
        public bool Visible { get; set; }
        public bool ScreenUpdating { get; set; }
        public WordBasicObject WordBasic { get; }

        /// <summary>Raised whenever another document becomes the active one (open, add, activate, close).</summary>
        public event ApplicationEvents4_DocumentChangeEventHandler DocumentChange;
        /// <summary>Raised before a document closes; setting Cancel keeps it open.</summary>
        public event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
        /// <summary>Raised before every save (Save, SaveAs, SaveAs2); setting Cancel skips the save.</summary>
        public event ApplicationEvents4_DocumentBeforeSaveEventHandler DocumentBeforeSave;

        public Document ActiveDocument
        {
            get
            {
                if (activation.Count == 0)
                    throw new COMException("This command is not available because no document is open.");
                return activation[activation.Count - 1];
            }
        }

        public Window ActiveWindow => ActiveDocument.ActiveWindow;

        public Selection Selection => ActiveDocument.ActiveWindow.Selection;

        internal string NextDocumentName() => "Document" + (++newDocumentNumber);

        internal void Activate(Document doc)
        {
            bool changed = activation.Count == 0 || activation[activation.Count - 1] != doc;
            activation.Remove(doc);
            activation.Add(doc);
            if (changed) DocumentChange?.Invoke();
        }

        internal bool BeforeClose(Document doc)
        {
            bool cancel = false;
            DocumentBeforeClose?.Invoke(doc, ref cancel);
            return !cancel;
        }

        internal bool BeforeSave(Document doc)
        {
            bool saveAsUI = false, cancel = false;
            DocumentBeforeSave?.Invoke(doc, ref saveAsUI, ref cancel);
            return !cancel;
        }

        /// <summary>Takes a closed document out; the one active before it (else the last opened) becomes active.</summary>
        internal void Remove(Document doc)
        {
            bool wasActive = activation.Count > 0 && activation[activation.Count - 1] == doc;
            activation.Remove(doc);
            Documents.List.Remove(doc);
            if (activation.Count == 0 && Documents.List.Count > 0) activation.Add(Documents.List[Documents.List.Count - 1]);
            if (wasActive) DocumentChange?.Invoke();
        }

        internal static bool IsMissing(object value) => value == null || value is Missing;

        /// <summary>WordBasic as the code uses it: PageSetupMargins.HeaderDistance on the active document.</summary>
        public sealed class WordBasicObject
        {
            private readonly Application app;
            internal WordBasicObject(Application app) { this.app = app; PageSetupMargins = new PageSetupMarginsStatement(app); }
            public PageSetupMarginsStatement PageSetupMargins { get; }

            public sealed class PageSetupMarginsStatement
            {
                private readonly Application app;
                internal PageSetupMarginsStatement(Application app) { this.app = app; }
                public float HeaderDistance
                {
                    get => app.ActiveDocument.PageSetup.HeaderDistance;
                    set => app.ActiveDocument.PageSetup.HeaderDistance = value;
                }
            }
        }
    }

    public class Documents : IEnumerable<Document>
    {
        private readonly Application app;
        internal readonly List<Document> List = new List<Document>();

        internal Documents(Application app) { this.app = app; }

        public int Count => List.Count;

        /// <summary>1-based number, or the document's Name or FullName.</summary>
        public Document this[object index]
        {
            get
            {
                if (index is int i)
                {
                    if (i < 1 || i > List.Count) throw new COMException("The requested member of the collection does not exist.");
                    return List[i - 1];
                }
                string s = Convert.ToString(index);
                Document d = List.Find(x => x.Name == s || x.FullName == s);
                if (d == null) throw new COMException("The requested member of the collection does not exist.");
                return d;
            }
        }

        public IEnumerator<Document> GetEnumerator() => List.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => List.GetEnumerator();

        /// <summary>
        /// Opens a .docx (or a flat-XML Word file) and makes it active unless Visible is false.
        /// A file that is already open is not read again: that document is returned.
        /// </summary>
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly,
            ref object AddToRecentFiles, ref object PasswordDocument, ref object PasswordTemplate,
            ref object Revert, ref object WritePasswordDocument, ref object WritePasswordTemplate,
            ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair,
            ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            return OpenFile(Convert.ToString(FileName), Visible);
        }

        /// <summary>The same call with the options passed by value (as Form_PrintMentenance.CsvAndWord does).</summary>
        public Document Open(ref object FileName, object ConfirmConversions, object ReadOnly,
            object AddToRecentFiles, object PasswordDocument, object PasswordTemplate,
            object Revert, object WritePasswordDocument, object WritePasswordTemplate,
            object Format, object Encoding, object Visible, object OpenAndRepair,
            object DocumentDirection, object NoEncodingDialog, object XMLTransform)
        {
            return OpenFile(Convert.ToString(FileName), Visible);
        }

        /// <summary>A new document, empty or with the text of the Template file; it becomes active.</summary>
        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            var doc = new Document(app, null);
            if (!Application.IsMissing(Template) && Convert.ToString(Template) != "")
                DocxFile.Load(Convert.ToString(Template), doc);
            doc.Saved = true;
            List.Add(doc);
            if (Application.IsMissing(Visible) || Convert.ToBoolean(Visible)) app.Activate(doc);
            else doc.ActiveWindow.Visible = false;
            return doc;
        }

        private Document OpenFile(string fileName, object visible)
        {
            bool show = Application.IsMissing(visible) || Convert.ToBoolean(visible);
            Document open = List.Find(x => DocxFile.SamePath(x.FullName, fileName));
            if (open != null)
            {
                if (show) app.Activate(open);
                return open;
            }
            var doc = new Document(app, fileName);
            DocxFile.Load(fileName, doc);
            doc.Saved = true;
            doc.ActiveWindow.Visible = show;
            List.Add(doc);
            if (show) app.Activate(doc);
            return doc;
        }
    }
}
