// Stand-in for Word/Office/VSTO written for this project: reads and writes the text of Word
// files. A .docx is a ZIP package whose main part (word/document.xml) has the paragraphs w:p
// with their text runs w:t; a paragraph whose w:pPr holds a w:sectPr ends a section, and the
// body's last w:sectPr carries the page setup. Flat XML (a pkg:package in one XML file, as
// Range.WordOpenXML gives) holds the same part inline.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Word
{
    internal static class DocxFile
    {
        internal static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        private static readonly XNamespace Mc = "http://schemas.openxmlformats.org/markup-compatibility/2006";
        private static readonly XNamespace Pkg = "http://schemas.microsoft.com/office/2006/xmlPackage";
        private static readonly XNamespace Rels = "http://schemas.openxmlformats.org/package/2006/relationships";
        private const string OfficeDocument = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";
        private const string MainType = "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml";
        private const string RelsType = "application/vnd.openxmlformats-package.relationships+xml";

        internal static bool SamePath(string a, string b) =>
            string.Equals(a.Replace('\\', '/'), b.Replace('\\', '/'), StringComparison.Ordinal);

        /// <summary>Reads a .docx or flat-XML file into doc (text and page setup).</summary>
        internal static void Load(string path, Document doc)
        {
            byte[] bytes = File.ReadAllBytes(path);
            XElement document;
            if (bytes.Length > 1 && bytes[0] == 'P' && bytes[1] == 'K')
                document = MainPartOfZip(bytes);
            else
                using (var stream = new MemoryStream(bytes))
                    document = MainPartOfXml(XDocument.Load(stream).Root);
            doc.Main.Text = ReadBody(document, doc.PageSetup);
        }

        /// <summary>Writes doc as a minimal .docx: [Content_Types].xml, _rels/.rels, word/document.xml.</summary>
        internal static void Save(string path, Document doc)
        {
            var buffer = new MemoryStream();
            using (var zip = new ZipArchive(buffer, ZipArchiveMode.Create, true))
            {
                Entry(zip, "[Content_Types].xml", new XElement(XName.Get("Types", "http://schemas.openxmlformats.org/package/2006/content-types"),
                    new XElement(XName.Get("Default", "http://schemas.openxmlformats.org/package/2006/content-types"),
                        new XAttribute("Extension", "rels"), new XAttribute("ContentType", RelsType)),
                    new XElement(XName.Get("Default", "http://schemas.openxmlformats.org/package/2006/content-types"),
                        new XAttribute("Extension", "xml"), new XAttribute("ContentType", "application/xml")),
                    new XElement(XName.Get("Override", "http://schemas.openxmlformats.org/package/2006/content-types"),
                        new XAttribute("PartName", "/word/document.xml"), new XAttribute("ContentType", MainType))));
                Entry(zip, "_rels/.rels", PackageRels());
                // Only these three parts are written, so styles, fonts, formatting and document
                // properties are lost; a .docx saved by Word also carries parts such as styles and
                // settings.
                Entry(zip, "word/document.xml", DocumentXml(doc.Main.Text, doc.PageSetup));
            }
            File.WriteAllBytes(path, buffer.ToArray());
        }

        /// <summary>The text of a range as a flat-XML package.</summary>
        internal static string FlatXml(string text, PageSetup setup)
        {
            var package = new XElement(Pkg + "package", new XAttribute(XNamespace.Xmlns + "pkg", Pkg.NamespaceName),
                new XElement(Pkg + "part", new XAttribute(Pkg + "name", "/_rels/.rels"), new XAttribute(Pkg + "contentType", RelsType),
                    new XElement(Pkg + "xmlData", PackageRels())),
                new XElement(Pkg + "part", new XAttribute(Pkg + "name", "/word/document.xml"), new XAttribute(Pkg + "contentType", MainType),
                    new XElement(Pkg + "xmlData", DocumentXml(text, setup))));
            var doc = new XDocument(new XDeclaration("1.0", null, "yes"),
                new XProcessingInstruction("mso-application", "progid=\"Word.Document\""), package);
            // The package holds just the relationships part and the document part, while Word's
            // Range.WordOpenXML also carries parts such as styles and the theme.
            return doc.Declaration + "\r\n" + string.Concat(doc.Nodes().Select(n => n.ToString(SaveOptions.DisableFormatting) + "\r\n"));
        }

        /// <summary>
        /// The text that InsertXML puts in: the paragraphs of a flat-XML package (or of a bare
        /// w:document), without the last paragraph's mark.
        /// </summary>
        internal static string TextOfXml(string xml)
        {
            string text = ReadBody(MainPartOfXml(XDocument.Parse(xml).Root), null);
            return text.Substring(0, text.Length - 1);
        }

        private static XElement MainPartOfZip(byte[] bytes)
        {
            using (var zip = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
            {
                string name = "word/document.xml";
                ZipArchiveEntry rels = zip.GetEntry("_rels/.rels");
                if (rels != null)
                    using (Stream s = rels.Open())
                    {
                        XElement main = XDocument.Load(s).Root.Elements(Rels + "Relationship")
                            .FirstOrDefault(r => (string)r.Attribute("Type") == OfficeDocument);
                        if (main != null) name = ((string)main.Attribute("Target")).TrimStart('/');
                    }
                ZipArchiveEntry entry = zip.GetEntry(name);
                if (entry == null) throw new InvalidDataException("Not a Word document: no " + name + ".");
                using (Stream s = entry.Open())
                    return XDocument.Load(s).Root;
            }
        }

        private static XElement MainPartOfXml(XElement root)
        {
            if (root.Name == W + "document") return root;
            if (root.Name == Pkg + "package")
            {
                XElement part = root.Elements(Pkg + "part").FirstOrDefault(p =>
                {
                    string type = (string)p.Attribute(Pkg + "contentType") ?? "";
                    return type.Contains("wordprocessingml") && type.EndsWith(".main+xml", StringComparison.Ordinal);
                });
                XElement document = part?.Element(Pkg + "xmlData")?.Element(W + "document");
                if (document != null) return document;
            }
            throw new XmlException("Not Word XML: no w:document found.");
        }

        /// <summary>The body text: '\r' after each paragraph, '\f' after a paragraph that ends a section, a final '\r'.</summary>
        private static string ReadBody(XElement document, PageSetup setup)
        {
            var sb = new StringBuilder();
            XElement body = document.Element(W + "body");
            if (body != null)
            {
                ReadBlocks(body, sb);
                XElement last = body.Element(W + "sectPr");
                if (last != null && setup != null) setup.Read(last);
            }
            if (sb.Length == 0 || sb[sb.Length - 1] != '\r') sb.Append('\r');
            return sb.ToString();
        }

        private static void ReadBlocks(XElement container, StringBuilder sb)
        {
            foreach (XElement e in container.Elements())
            {
                if (e.Name == W + "p")
                {
                    ReadRuns(e, sb);
                    // A table cell's paragraph ends with a plain '\r' here, with no end-of-cell or
                    // end-of-row mark. Word's text of a table shows '\r' followed by '\a'
                    // (character 7) at each cell end and row end.
                    sb.Append(e.Element(W + "pPr")?.Element(W + "sectPr") != null ? '\f' : '\r');
                }
                else if (e.Name == W + "tbl" || e.Name == W + "tr" || e.Name == W + "tc" || e.Name == W + "sdt"
                         || e.Name == W + "sdtContent" || e.Name == W + "customXml")
                {
                    ReadBlocks(e, sb);
                }
            }
        }

        /// <summary>Text of one paragraph: w:t, w:tab as '\t', w:br/w:cr as '\v'; text boxes are left out.</summary>
        private static void ReadRuns(XElement e, StringBuilder sb)
        {
            foreach (XElement c in e.Elements())
            {
                XName n = c.Name;
                if (n == W + "t") sb.Append(c.Value);
                else if (n == W + "tab") sb.Append('\t');
                else if (n == W + "br" || n == W + "cr") sb.Append('\v');
                else if (n == W + "pPr" || n == W + "rPr" || n == W + "txbxContent" || n == Mc + "Fallback") continue;
                else ReadRuns(c, sb);
            }
        }

        /// <summary>
        /// w:document for a text: a trailing paragraph mark or section break is the end of the
        /// last paragraph; each '\f' inside ends a paragraph with a section break.
        /// </summary>
        private static XElement DocumentXml(string text, PageSetup setup)
        {
            if (text.EndsWith("\r", StringComparison.Ordinal) || text.EndsWith("\f", StringComparison.Ordinal))
                text = text.Substring(0, text.Length - 1);
            var body = new XElement(W + "body");
            var para = new StringBuilder();
            foreach (char c in text)
            {
                if (c == '\r' || c == '\f')
                {
                    body.Add(Paragraph(para.ToString(), c == '\f' ? setup : null));
                    para.Clear();
                }
                else para.Append(c);
            }
            body.Add(Paragraph(para.ToString(), null));
            body.Add(setup.ToXml(W + "sectPr"));
            return new XElement(W + "document", new XAttribute(XNamespace.Xmlns + "w", W.NamespaceName), body);
        }

        private static XElement Paragraph(string text, PageSetup sectionBreak)
        {
            var p = new XElement(W + "p");
            if (sectionBreak != null) p.Add(new XElement(W + "pPr", sectionBreak.ToXml(W + "sectPr")));
            if (text.Length == 0) return p;
            var run = new XElement(W + "r");
            var chunk = new StringBuilder();
            Action flush = () =>
            {
                if (chunk.Length == 0) return;
                run.Add(new XElement(W + "t", new XAttribute(XNamespace.Xml + "space", "preserve"), chunk.ToString()));
                chunk.Clear();
            };
            foreach (char c in text)
            {
                if (c == '\t' || c == '\v')
                {
                    flush();
                    run.Add(new XElement(W + (c == '\t' ? "tab" : "br")));
                }
                else if (char.IsSurrogate(c) || XmlConvert.IsXmlChar(c)) chunk.Append(c);
            }
            flush();
            p.Add(run);
            return p;
        }

        private static XElement PackageRels() =>
            new XElement(Rels + "Relationships", new XAttribute("xmlns", Rels.NamespaceName),
                new XElement(Rels + "Relationship", new XAttribute("Id", "rId1"),
                    new XAttribute("Type", OfficeDocument), new XAttribute("Target", "word/document.xml")));

        private static void Entry(ZipArchive zip, string name, XElement root)
        {
            using (var w = new StreamWriter(zip.CreateEntry(name).Open(), new UTF8Encoding(false)))
                new XDocument(new XDeclaration("1.0", "UTF-8", "yes"), root).Save(w, SaveOptions.DisableFormatting);
        }
    }
}
