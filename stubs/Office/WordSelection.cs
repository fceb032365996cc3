// Stand-in for Word/Office/VSTO written for this project: the selection of a document window
// (a start and an end in the main text) and Find. There is no page layout here: Information
// lays the text out as one line per paragraph with the page setup's line pitch.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    public class Selection
    {
        private readonly Document doc;
        private int start, end;

        internal Selection(Document doc)
        {
            this.doc = doc;
            Find = new Find(this);
            Fields = new Fields(doc);
            Information = new InformationValues(this);
        }

        public int Start => start;
        public int End => end;
        public Document Document => doc;
        public Find Find { get; }
        public Fields Fields { get; }
        public InformationValues Information { get; }

        /// <summary>A range with the selection's extent (it does not follow later moves of the selection).</summary>
        public Range Range => new Range(doc, doc.Main, start, end);

        internal void SetRange(int s, int e)
        {
            int last = doc.Main.Text.Length;
            start = Math.Max(0, Math.Min(s, last));
            end = Math.Max(start, Math.Min(e, last));
        }

        /// <summary>wdStory: to the start of the document. Returns the distance moved.</summary>
        public int HomeKey(ref object Unit, ref object Extend)
        {
            CheckStory(Unit);
            int moved = start;
            SetRange(0, 0);
            return moved;
        }

        /// <summary>wdStory: to the end of the document, before its final paragraph mark.</summary>
        public int EndKey(ref object Unit, ref object Extend)
        {
            CheckStory(Unit);
            int last = doc.Main.Text.Length - 1;
            int moved = last - end;
            SetRange(last, last);
            return moved;
        }

        /// <summary>Inserts a paragraph mark before the selection; the selection then includes the new paragraph.</summary>
        public void InsertParagraphBefore()
        {
            int s = start, e = end;
            int at = s;
            doc.Main.Replace(ref at, s, "\r");
            SetRange(s, e + 1);
        }

        /// <summary>Replaces the selection by the paragraphs of the XML; the selection then covers them.</summary>
        public void InsertXML(string XML)
        {
            var r = Range;
            r.InsertXML(XML);
            SetRange(r.Start, r.End);
        }

        public void InsertXML(string XML, ref object Transform)
        {
            InsertXML(XML);
        }

        /// <summary>wdGoToSection: to the start of the next section (stays in the last one).</summary>
        public Range GoToNext(WdGoToItem What) => GoToSection(+1);

        /// <summary>wdGoToSection: to the start of the previous section (stays in the first one).</summary>
        public Range GoToPrevious(WdGoToItem What) => GoToSection(-1);

        private Range GoToSection(int step)
        {
            int n = Math.Max(1, Math.Min(doc.SectionAt(start) + step, doc.Sections.Count));
            int p = doc.SectionStart(n);
            SetRange(p, p);
            return Range;
        }

        private static void CheckStory(object unit)
        {
            if (!Application.IsMissing(unit) && Convert.ToInt32(unit) != (int)WdUnits.wdStory)
                throw new NotSupportedException("The Word stand-in moves the selection by wdStory only.");
        }

        /// <summary>Selection.Information[...]: page and vertical position with one line per paragraph.</summary>
        public sealed class InformationValues
        {
            private readonly Selection sel;
            internal InformationValues(Selection sel) { this.sel = sel; }

            public object this[WdInformation Type]
            {
                get
                {
                    PageSetup ps = sel.doc.PageSetup;
                    int lines = Math.Max(1, (int)ps.LinesPage);
                    switch (Type)
                    {
                        case WdInformation.wdVerticalPositionRelativeToPage:
                            return ps.TopMargin + (ParagraphIndex(sel.start) % lines) * ps.LinePitch;
                        case WdInformation.wdActiveEndAdjustedPageNumber:
                            return ParagraphIndex(sel.end) / lines + 1;   // an int, as Word gives it
                        default:
                            throw new NotSupportedException("Information " + Type + " is not kept by the Word stand-in.");
                    }
                }
            }

            private int ParagraphIndex(int pos)
            {
                string t = sel.doc.Main.Text;
                int n = 0;
                for (int i = 0; i < pos && i < t.Length; i++) if (t[i] == '\r' || t[i] == '\f') n++;
                return n;
            }
        }
    }

    /// <summary>
    /// Selection.Find: Execute() looks for Text from the selection (forward to the end of the
    /// document, or backward to its start), ignoring case as Word does by default, and selects
    /// the match. ^p, ^t, ^l and ^^ stand for paragraph mark, tab, line break and ^.
    /// </summary>
    public class Find
    {
        private readonly Selection sel;
        internal Find(Selection sel) { this.sel = sel; }

        public string Text { get; set; } = "";
        public bool Forward { get; set; } = true;

        public bool Execute()
        {
            string what = Special(Text ?? "");
            if (what.Length == 0) return false;
            string t = sel.Document.Main.Text;
            // A selection that is itself a match (the last one found) is searched past.
            bool onMatch = sel.End - sel.Start == what.Length
                && string.Compare(t, sel.Start, what, 0, what.Length, StringComparison.OrdinalIgnoreCase) == 0;
            int at;
            if (Forward)
                at = t.IndexOf(what, onMatch ? sel.End : sel.Start, StringComparison.OrdinalIgnoreCase);
            else
            {
                int from = (onMatch ? sel.Start : sel.End) - 1;
                at = from < 0 ? -1 : t.LastIndexOf(what, from, StringComparison.OrdinalIgnoreCase);
            }
            if (at < 0) return false;
            sel.SetRange(at, at + what.Length);
            return true;
        }

        private static string Special(string text)
        {
            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '^' && i + 1 < text.Length && "ptl^".IndexOf(text[i + 1]) >= 0)
                {
                    char k = text[++i];
                    sb.Append(k == 'p' ? '\r' : k == 't' ? '\t' : k == 'l' ? '\v' : '^');
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
