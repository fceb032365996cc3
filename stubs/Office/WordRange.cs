// Stand-in for Word/Office/VSTO written for this project: Range, Sections, headers, paragraphs,
// fields and page setup over the document text held in WordDocument.cs. A Range is a start and
// an end position in a story, as in Word.
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Word
{
    public class Range
    {
        internal readonly Story Story;
        private int start, end;

        internal Range(Document doc, Story story, int start, int end)
        {
            Document = doc;
            Story = story;
            this.start = start;
            this.end = end;
        }

        public Document Document { get; }
        public int Start => start;
        public int End => end;

        /// <summary>The text between Start and End; setting it replaces that text and the range then covers the new text.</summary>
        public string Text
        {
            get
            {
                string t = Story.Text;
                int s = Math.Min(start, t.Length), e = Math.Min(end, t.Length);
                return t.Substring(s, Math.Max(0, e - s));
            }
            set { end = Story.Replace(ref start, end, value); }
        }

        public Paragraphs Paragraphs => new Paragraphs(this);

        /// <summary>This range as a flat-XML Word package (pkg:package with word/document.xml).</summary>
        public string WordOpenXML => DocxFile.FlatXml(Text, Document.PageSetup);

        /// <summary>Replaces the range's text by the paragraphs of a flat-XML Word package (or a bare w:document).</summary>
        public void InsertXML(string XML)
        {
            Text = DocxFile.TextOfXml(XML);
        }

        public void InsertXML(string XML, ref object Transform)
        {
            InsertXML(XML);
        }

        /// <summary>Deletes the range's text; returns 1 if anything was deleted, else 0.</summary>
        public int Delete()
        {
            int before = Story.Text.Length;
            Text = "";
            return Story.Text.Length < before ? 1 : 0;
        }

        public int Delete(object Unit, object Count) => Delete();

        public int Delete(ref object Unit, ref object Count) => Delete();

        /// <summary>Makes this range the selection of its document's window.</summary>
        public void Select()
        {
            if (Story != Document.Main) throw new COMException("Only the main text can be selected in this stand-in.");
            Document.ActiveWindow.Selection.SetRange(start, end);
        }
    }

    public class Sections
    {
        private readonly Document doc;
        internal Sections(Document doc) { this.doc = doc; }

        public int Count
        {
            get
            {
                int n = 1;
                foreach (char c in doc.Main.Text) if (c == '\f') n++;
                return n;
            }
        }

        /// <summary>1-based.</summary>
        public Section this[int Index]
        {
            get
            {
                if (Index < 1 || Index > Count) throw new COMException("The requested member of the collection does not exist.");
                return new Section(doc, Index);
            }
        }

        /// <summary>
        /// Inserts a section break before Range, or at the end of the document when Range is
        /// missing, and returns the new section (the one after the break).
        /// </summary>
        public Section Add(ref object Range, ref object Start)
        {
            int pos = Range is Microsoft.Office.Interop.Word.Range r ? r.Start : doc.Main.Text.Length - 1;
            int at = pos;
            doc.Main.Replace(ref at, pos, "\f");
            return new Section(doc, doc.SectionAt(at + 1));
        }
    }

    public class Section
    {
        private readonly Document doc;
        private readonly int index;

        internal Section(Document doc, int index)
        {
            this.doc = doc;
            this.index = index;
        }

        /// <summary>The section's text including its section break (the last section: up to the final paragraph mark).</summary>
        public Range Range => new Range(doc, doc.Main, doc.SectionStart(index), doc.SectionEnd(index));

        /// <summary>Headers are not kept in this stand-in: each header is an empty text of its own, not saved.</summary>
        public HeadersFooters Headers => new HeadersFooters(doc);
    }

    public class HeadersFooters
    {
        private readonly Document doc;
        internal HeadersFooters(Document doc) { this.doc = doc; }
        public HeaderFooter this[WdHeaderFooterIndex Index] => new HeaderFooter(doc);
    }

    public class HeaderFooter
    {
        internal HeaderFooter(Document doc)
        {
            Range = new Range(doc, new Story(doc, "\r"), 0, 1);
        }

        public Range Range { get; }
    }

    public class Paragraphs
    {
        private readonly Range range;
        internal Paragraphs(Range range) { this.range = range; }

        /// <summary>Number of paragraphs that the range touches.</summary>
        public int Count
        {
            get
            {
                int n = 0;
                for (int p = ParagraphStart(range.Start); p < Math.Max(range.End, range.Start + 1) && p < range.Story.Text.Length; p = ParagraphEnd(p))
                    n++;
                return n;
            }
        }

        /// <summary>1-based.</summary>
        public Paragraph this[int Index]
        {
            get
            {
                if (Index < 1 || Index > Count) throw new COMException("The requested member of the collection does not exist.");
                int p = ParagraphStart(range.Start);
                for (int i = 1; i < Index; i++) p = ParagraphEnd(p);
                return new Paragraph(new Range(range.Document, range.Story, p, ParagraphEnd(p)));
            }
        }

        private int ParagraphStart(int pos)
        {
            string t = range.Story.Text;
            int p = Math.Min(pos, t.Length) - 1;
            while (p >= 0 && t[p] != '\r' && t[p] != '\f') p--;
            return p + 1;
        }

        private int ParagraphEnd(int start)
        {
            string t = range.Story.Text;
            int e = t.IndexOfAny(new[] { '\r', '\f' }, start);
            return e < 0 ? t.Length : e + 1;
        }
    }

    public class Paragraph
    {
        internal Paragraph(Range range) { Range = range; }
        public Range Range { get; }
    }

    public class Fields
    {
        private readonly Document doc;
        internal Fields(Document doc) { this.doc = doc; }

        /// <summary>
        /// Puts a field in place of Range. Fields are not evaluated here: the range's text becomes
        /// the field code (Text).
        /// </summary>
        public Field Add(Range Range, ref object Type, ref object Text, ref object PreserveFormatting)
        {
            string code = Application.IsMissing(Text) ? "" : Convert.ToString(Text);
            Range.Text = code;
            return new Field(Range);
        }
    }

    public class Field
    {
        internal Field(Range code) { Code = code; }
        public Range Code { get; }
    }

    /// <summary>
    /// Page size and margins in points, read from and written to the document's last w:sectPr.
    /// A new document has Word's A4 defaults (35/30/30/30 mm margins, 18 pt line pitch).
    /// LinesPage and CharsLine follow from the text area, the line pitch and the 10.5 pt default
    /// font plus the grid's character spacing.
    /// </summary>
    public class PageSetup
    {
        public float PageWidth { get; set; } = 595.3f;
        public float PageHeight { get; set; } = 841.9f;
        public float TopMargin { get; set; } = 99.25f;
        public float BottomMargin { get; set; } = 85.05f;
        public float LeftMargin { get; set; } = 85.05f;
        public float RightMargin { get; set; } = 85.05f;
        public float HeaderDistance { get; set; } = 42.55f;
        public float FooterDistance { get; set; } = 49.6f;
        internal float LinePitch = 18f;      // points (w:docGrid w:linePitch / 20)
        internal float CharSpace;            // w:docGrid w:charSpace (1/4096 pt)

        public float LinesPage => (float)Math.Floor((PageHeight - TopMargin - BottomMargin) / LinePitch);
        public float CharsLine => (float)Math.Floor((PageWidth - LeftMargin - RightMargin) / (10.5f + CharSpace / 4096f));

        internal void Read(XElement sectPr)
        {
            XNamespace w = DocxFile.W;
            XElement sz = sectPr.Element(w + "pgSz"), mar = sectPr.Element(w + "pgMar"), grid = sectPr.Element(w + "docGrid");
            PageWidth = Twips(sz, "w", PageWidth);
            PageHeight = Twips(sz, "h", PageHeight);
            TopMargin = Twips(mar, "top", TopMargin);
            BottomMargin = Twips(mar, "bottom", BottomMargin);
            LeftMargin = Twips(mar, "left", LeftMargin);
            RightMargin = Twips(mar, "right", RightMargin);
            HeaderDistance = Twips(mar, "header", HeaderDistance);
            FooterDistance = Twips(mar, "footer", FooterDistance);
            float pitch = Twips(grid, "linePitch", LinePitch);
            if (pitch > 0) LinePitch = pitch;
            CharSpace = Number(grid, "charSpace") ?? CharSpace;
        }

        internal XElement ToXml(XName name)
        {
            XNamespace w = DocxFile.W;
            return new XElement(name,
                new XElement(w + "pgSz", Tw(w + "w", PageWidth), Tw(w + "h", PageHeight)),
                new XElement(w + "pgMar", Tw(w + "top", TopMargin), Tw(w + "right", RightMargin), Tw(w + "bottom", BottomMargin),
                    Tw(w + "left", LeftMargin), Tw(w + "header", HeaderDistance), Tw(w + "footer", FooterDistance), Tw(w + "gutter", 0)),
                new XElement(w + "docGrid", new XAttribute(w + "type", "lines"), Tw(w + "linePitch", LinePitch),
                    new XAttribute(w + "charSpace", ((int)CharSpace).ToString(CultureInfo.InvariantCulture))));
        }

        private static XAttribute Tw(XName name, float points) =>
            new XAttribute(name, ((int)Math.Round(points * 20)).ToString(CultureInfo.InvariantCulture));

        private static float Twips(XElement e, string attr, float fallback)
        {
            float? v = Number(e, attr);
            return v.HasValue ? v.Value / 20f : fallback;
        }

        private static float? Number(XElement e, string attr)
        {
            string s = (string)e?.Attribute(DocxFile.W + attr);
            float v;
            return s != null && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : (float?)null;
        }
    }
}
