// Part of the report engine stand-in: a small writer of plain-text PDF files (the export of a report).
// Lines of text in Helvetica / Helvetica-Bold (standard fonts, not embedded), wrapped to the page width,
// split into pages with a page-number footer. Characters beyond ASCII (Slovak, Czech, German …) get
// codes 128-255 through a font encoding with glyph names, plus a ToUnicode map so text extraction
// gives back the same characters. Objects, stream lengths and the xref table carry exact byte offsets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// Turns lines of text into the bytes of a PDF file. AddLine takes font size, leading and
    /// weight from the style, splits the text at line breaks, turns tabs into spaces and drops
    /// control characters, then wraps each part to the width left of the right margin and indents
    /// continuation lines by one step. ToBytes splits the collected lines into pages that end above
    /// the footer. It gives each character outside printable ASCII that has a glyph name a code
    /// from 128 up while codes last. It then writes the catalog, the page tree, a regular and a
    /// bold font sharing one encoding and ToUnicode map, and the info object, followed by a page
    /// object and content stream per page with a numbered footer. PdfOut records each object's byte
    /// offset as it is written, so Finish can build the xref table. Set Title before calling
    /// ToBytes or Save, because the info object and every footer read it there.
    /// </summary>
    internal enum PdfLineStyle
    {
        Title,
        Heading,
        Bold,
        Body
    }

    internal sealed class PdfTextDocument
    {
        private const double IndentStep = 14;
        private const double FooterSize = 8;

        private struct Line
        {
            public string Text;
            public bool Bold;
            public double Size;
            public double Leading;
            public double X;
        }

        private readonly double pageWidth;
        private readonly double pageHeight;
        private readonly double left;
        private readonly double top;
        private readonly double right;
        private readonly double bottom;
        private readonly List<Line> lines = new List<Line>();

        /// <summary>Page size and margins in points (1/72 inch).</summary>
        public PdfTextDocument(double pageWidth, double pageHeight, double left, double top, double right, double bottom)
        {
            this.pageWidth = pageWidth;
            this.pageHeight = pageHeight;
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = Math.Max(bottom, 18);
        }

        public string Title { get; set; } = "";

        /// <summary>Adds a line (or several, if the text holds line breaks), wrapped to the page width.</summary>
        public void AddLine(string text, PdfLineStyle style, int indent)
        {
            double size;
            double leading;
            bool bold;
            switch (style)
            {
                case PdfLineStyle.Title:
                    size = 14; leading = 20; bold = true;
                    break;
                case PdfLineStyle.Heading:
                    size = 11; leading = 16; bold = true;
                    break;
                case PdfLineStyle.Bold:
                    size = 10; leading = 13; bold = true;
                    break;
                default:
                    size = 10; leading = 13; bold = false;
                    break;
            }
            double x = left + indent * IndentStep;
            string[] parts = (text ?? "").Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            foreach (string part in parts)
            {
                string clean = Clean(part);
                bool first = true;
                foreach (string piece in Wrap(clean, bold, size, pageWidth - right - x, pageWidth - right - x - IndentStep))
                {
                    lines.Add(new Line { Text = piece, Bold = bold, Size = size, Leading = leading, X = first ? x : x + IndentStep });
                    first = false;
                }
            }
        }

        public void Save(string path)
        {
            File.WriteAllBytes(path, ToBytes());
        }

        public byte[] ToBytes()
        {
            List<List<Line>> pages = Paginate();
            Dictionary<char, byte> codes = BuildEncoding(pages, out List<KeyValuePair<byte, char>> extra);

            PdfOut pdf = new PdfOut();
            int pageCount = pages.Count;
            // Object numbers: 1 catalog, 2 pages, 3 font, 4 bold font, 5 encoding, 6 ToUnicode, 7 info,
            // then for each page its page object and its content stream.
            int firstPage = 8;

            pdf.BeginObject(1);
            pdf.Write("<< /Type /Catalog /Pages 2 0 R >>\n");
            pdf.EndObject();

            pdf.BeginObject(2);
            StringBuilder kids = new StringBuilder();
            for (int i = 0; i < pageCount; i++)
            {
                kids.Append(firstPage + 2 * i).Append(" 0 R ");
            }
            pdf.Write("<< /Type /Pages /Kids [ " + kids + "] /Count " + pageCount + " /MediaBox [0 0 " + Num(pageWidth) + " " + Num(pageHeight) + "] >>\n");
            pdf.EndObject();

            pdf.BeginObject(3);
            pdf.Write("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding 5 0 R /ToUnicode 6 0 R >>\n");
            pdf.EndObject();

            pdf.BeginObject(4);
            pdf.Write("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica-Bold /Encoding 5 0 R /ToUnicode 6 0 R >>\n");
            pdf.EndObject();

            pdf.BeginObject(5);
            StringBuilder differences = new StringBuilder();
            if (extra.Count > 0)
            {
                differences.Append(" /Differences [ ").Append(extra[0].Key);
                foreach (KeyValuePair<byte, char> pair in extra)
                {
                    differences.Append(" /").Append(GlyphName(pair.Value));
                }
                differences.Append(" ]");
            }
            pdf.Write("<< /Type /Encoding /BaseEncoding /WinAnsiEncoding" + differences + " >>\n");
            pdf.EndObject();

            pdf.BeginObject(6);
            pdf.WriteStream(ToUnicodeCMap(extra));
            pdf.EndObject();

            pdf.BeginObject(7);
            pdf.Write("<< /Title " + TextString(Title) + " /Producer (report engine stand-in) /CreationDate (D:" + DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + ") >>\n");
            pdf.EndObject();

            for (int i = 0; i < pageCount; i++)
            {
                int pageObj = firstPage + 2 * i;
                pdf.BeginObject(pageObj);
                pdf.Write("<< /Type /Page /Parent 2 0 R /Resources << /Font << /F1 3 0 R /F2 4 0 R >> >> /Contents " + (pageObj + 1) + " 0 R >>\n");
                pdf.EndObject();

                StringBuilder content = new StringBuilder();
                double y = pageHeight - top;
                foreach (Line line in pages[i])
                {
                    y -= line.Leading;
                    if (line.Text.Length == 0)
                    {
                        continue;
                    }
                    content.Append("BT /").Append(line.Bold ? "F2 " : "F1 ").Append(Num(line.Size)).Append(" Tf ")
                        .Append(Num(line.X)).Append(' ').Append(Num(y)).Append(" Td ")
                        .Append(PdfString(line.Text, codes)).Append(" Tj ET\n");
                }
                string footer = "Page " + (i + 1) + " of " + pageCount + (string.IsNullOrEmpty(Title) ? "" : " - " + Clean(Title));
                content.Append("BT /F1 ").Append(Num(FooterSize)).Append(" Tf ").Append(Num(left)).Append(' ').Append(Num(bottom)).Append(" Td ")
                    .Append(PdfString(footer, codes)).Append(" Tj ET\n");
                pdf.BeginObject(pageObj + 1);
                pdf.WriteStream(content.ToString());
                pdf.EndObject();
            }

            return pdf.Finish(firstPage + 2 * pageCount, 1, 7);
        }

        /// <summary>Splits the lines into pages; the body ends above the footer. Blank lines at a page top are dropped.</summary>
        private List<List<Line>> Paginate()
        {
            List<List<Line>> pages = new List<List<Line>>();
            List<Line> page = new List<Line>();
            double limit = bottom + FooterSize + 10;
            double y = pageHeight - top;
            foreach (Line line in lines)
            {
                if (page.Count == 0 && line.Text.Length == 0)
                {
                    continue;
                }
                if (y - line.Leading < limit && page.Count > 0)
                {
                    pages.Add(page);
                    page = new List<Line>();
                    y = pageHeight - top;
                    if (line.Text.Length == 0)
                    {
                        continue;
                    }
                }
                page.Add(line);
                y -= line.Leading;
            }
            if (page.Count > 0 || pages.Count == 0)
            {
                pages.Add(page);
            }
            return pages;
        }

        /// <summary>Tabs become spaces, other control characters are dropped.</summary>
        private static string Clean(string text)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text ?? "")
            {
                if (c == '\t')
                {
                    sb.Append("    ");
                }
                else if (!char.IsControl(c))
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>Breaks text at spaces (or inside a word too long for a line) to fit the width.</summary>
        private static IEnumerable<string> Wrap(string text, bool bold, double size, double firstWidth, double nextWidth)
        {
            if (text.Length == 0)
            {
                yield return "";
                yield break;
            }
            double width = firstWidth;
            int start = 0;
            while (start < text.Length)
            {
                double used = 0;
                int end = start;
                int lastSpace = -1;
                while (end < text.Length)
                {
                    double w = CharWidth(text[end], bold) * size;
                    if (used + w > width && end > start)
                    {
                        break;
                    }
                    if (text[end] == ' ')
                    {
                        lastSpace = end;
                    }
                    used += w;
                    end++;
                }
                if (end < text.Length && lastSpace > start)
                {
                    end = lastSpace;
                }
                yield return text.Substring(start, end - start).TrimEnd();
                start = end;
                while (start < text.Length && text[start] == ' ')
                {
                    start++;
                }
                width = nextWidth;
            }
        }

        /// <summary>A generous estimate of a Helvetica glyph's width in ems, so wrapped lines never overrun.</summary>
        private static double CharWidth(char c, bool bold)
        {
            double w;
            if ("il.,;:'|!ijtfI[]() ".IndexOf(c) >= 0)
            {
                w = 0.34;
            }
            else if (c == '@')
            {
                w = 1.02;
            }
            else if ("mwMW%".IndexOf(c) >= 0)
            {
                w = 0.95;
            }
            else if (char.IsUpper(c) || c == '&')
            {
                w = 0.78;
            }
            else
            {
                w = 0.6;
            }
            return bold ? w * 1.06 : w;
        }

        /// <summary>ASCII keeps its code; each other character used gets a code from 128 up while codes last.</summary>
        private Dictionary<char, byte> BuildEncoding(List<List<Line>> pages, out List<KeyValuePair<byte, char>> extra)
        {
            Dictionary<char, byte> codes = new Dictionary<char, byte>();
            extra = new List<KeyValuePair<byte, char>>();
            int next = 128;
            List<string> texts = new List<string> { Clean(Title) };
            foreach (List<Line> page in pages)
            {
                foreach (Line line in page)
                {
                    texts.Add(line.Text);
                }
            }
            foreach (string text in texts)
            {
                foreach (char c in text)
                {
                    if ((c >= 32 && c < 127) || codes.ContainsKey(c) || next > 255 || GlyphName(c) == null)
                    {
                        continue;
                    }
                    codes[c] = (byte)next;
                    extra.Add(new KeyValuePair<byte, char>((byte)next, c));
                    next++;
                }
            }
            return codes;
        }

        /// <summary>A literal string in the font's codes; characters without a code fall back to their base letter or '?'.</summary>
        private static string PdfString(string text, Dictionary<char, byte> codes)
        {
            StringBuilder sb = new StringBuilder("(");
            foreach (char c in text)
            {
                int code;
                if (c >= 32 && c < 127)
                {
                    code = c;
                }
                else if (codes.TryGetValue(c, out byte b))
                {
                    code = b;
                }
                else
                {
                    string baseLetter = c.ToString().Normalize(NormalizationForm.FormD);
                    code = baseLetter.Length > 0 && baseLetter[0] >= 32 && baseLetter[0] < 127 ? baseLetter[0] : '?';
                }
                if (code == '(' || code == ')' || code == '\\')
                {
                    sb.Append('\\').Append((char)code);
                }
                else if (code < 32 || code > 126)
                {
                    sb.Append('\\').Append(Convert.ToString(code, 8).PadLeft(3, '0'));
                }
                else
                {
                    sb.Append((char)code);
                }
            }
            return sb.Append(')').ToString();
        }

        /// <summary>A text string for the document info: plain if ASCII, else UTF-16BE in hex with a byte-order mark.</summary>
        private static string TextString(string text)
        {
            text = text ?? "";
            bool ascii = true;
            foreach (char c in text)
            {
                if (c < 32 || c > 126)
                {
                    ascii = false;
                }
            }
            if (ascii)
            {
                return PdfString(text, new Dictionary<char, byte>());
            }
            StringBuilder sb = new StringBuilder("<FEFF");
            foreach (char c in text)
            {
                sb.Append(((int)c).ToString("X4"));
            }
            return sb.Append('>').ToString();
        }

        private static string ToUnicodeCMap(List<KeyValuePair<byte, char>> extra)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("/CIDInit /ProcSet findresource begin\n12 dict begin\nbegincmap\n");
            sb.Append("/CIDSystemInfo << /Registry (Adobe) /Ordering (UCS) /Supplement 0 >> def\n");
            sb.Append("/CMapName /Adobe-Identity-UCS def\n/CMapType 2 def\n");
            sb.Append("1 begincodespacerange\n<00> <FF>\nendcodespacerange\n");
            sb.Append("1 beginbfrange\n<20> <7E> <0020>\nendbfrange\n");
            for (int i = 0; i < extra.Count; i += 100)
            {
                int n = Math.Min(100, extra.Count - i);
                sb.Append(n).Append(" beginbfchar\n");
                for (int j = i; j < i + n; j++)
                {
                    sb.Append('<').Append(extra[j].Key.ToString("X2")).Append("> <").Append(((int)extra[j].Value).ToString("X4")).Append(">\n");
                }
                sb.Append("endbfchar\n");
            }
            sb.Append("endcmap\nCMapName currentdict /CIDInit /ProcSet findresource /defineresource pop\nend\nend\n");
            return sb.ToString();
        }

        private static readonly Dictionary<char, string> Glyphs = new Dictionary<char, string>
        {
            { '\u00A0', "space" }, { '\u00A1', "exclamdown" }, { '\u00A2', "cent" }, { '\u00A3', "sterling" },
            { '\u00A4', "currency" }, { '\u00A5', "yen" }, { '\u00A6', "brokenbar" }, { '\u00A7', "section" },
            { '\u00A8', "dieresis" }, { '\u00A9', "copyright" }, { '\u00AA', "ordfeminine" }, { '\u00AB', "guillemotleft" },
            { '\u00AC', "logicalnot" }, { '\u00AD', "hyphen" }, { '\u00AE', "registered" }, { '\u00AF', "macron" },
            { '\u00B0', "degree" }, { '\u00B1', "plusminus" }, { '\u00B2', "twosuperior" }, { '\u00B3', "threesuperior" },
            { '\u00B4', "acute" }, { '\u00B5', "mu" }, { '\u00B6', "paragraph" }, { '\u00B7', "periodcentered" },
            { '\u00B8', "cedilla" }, { '\u00B9', "onesuperior" }, { '\u00BA', "ordmasculine" }, { '\u00BB', "guillemotright" },
            { '\u00BC', "onequarter" }, { '\u00BD', "onehalf" }, { '\u00BE', "threequarters" }, { '\u00BF', "questiondown" },
            { '\u00C6', "AE" }, { '\u00D0', "Eth" }, { '\u00D7', "multiply" }, { '\u00D8', "Oslash" }, { '\u00DE', "Thorn" },
            { '\u00DF', "germandbls" }, { '\u00E6', "ae" }, { '\u00F0', "eth" }, { '\u00F7', "divide" }, { '\u00F8', "oslash" },
            { '\u00FE', "thorn" }, { '\u0110', "Dcroat" }, { '\u0111', "dcroat" }, { '\u0131', "dotlessi" },
            { '\u0141', "Lslash" }, { '\u0142', "lslash" }, { '\u0152', "OE" }, { '\u0153', "oe" }, { '\u0192', "florin" },
            { '\u02C6', "circumflex" }, { '\u02C7', "caron" }, { '\u02D8', "breve" }, { '\u02D9', "dotaccent" },
            { '\u02DB', "ogonek" }, { '\u02DC', "tilde" }, { '\u02DD', "hungarumlaut" }, { '\u2013', "endash" },
            { '\u2014', "emdash" }, { '\u2018', "quoteleft" }, { '\u2019', "quoteright" }, { '\u201A', "quotesinglbase" },
            { '\u201C', "quotedblleft" }, { '\u201D', "quotedblright" }, { '\u201E', "quotedblbase" }, { '\u2020', "dagger" },
            { '\u2021', "daggerdbl" }, { '\u2022', "bullet" }, { '\u2026', "ellipsis" }, { '\u2030', "perthousand" },
            { '\u2039', "guilsinglleft" }, { '\u203A', "guilsinglright" }, { '\u20AC', "Euro" }, { '\u2122', "trademark" }
        };

        private static readonly Dictionary<char, string> Accents = new Dictionary<char, string>
        {
            { '\u0300', "grave" }, { '\u0301', "acute" }, { '\u0302', "circumflex" }, { '\u0303', "tilde" },
            { '\u0304', "macron" }, { '\u0306', "breve" }, { '\u0307', "dotaccent" }, { '\u0308', "dieresis" },
            { '\u030A', "ring" }, { '\u030B', "hungarumlaut" }, { '\u030C', "caron" }, { '\u0326', "commaaccent" },
            { '\u0327', "cedilla" }, { '\u0328', "ogonek" }
        };

        /// <summary>The glyph name of a character: from the table, or a letter plus its one accent (c + caron = ccaron); null if none.</summary>
        private static string GlyphName(char c)
        {
            if (Glyphs.TryGetValue(c, out string name))
            {
                return name;
            }
            string d = c.ToString().Normalize(NormalizationForm.FormD);
            if (d.Length == 2 && ((d[0] >= 'A' && d[0] <= 'Z') || (d[0] >= 'a' && d[0] <= 'z')) && Accents.TryGetValue(d[1], out string accent))
            {
                return d[0] + accent;
            }
            return null;
        }

        private static string Num(double value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }

        /// <summary>Writes the objects and records their byte offsets for the xref table.</summary>
        private sealed class PdfOut
        {
            private readonly MemoryStream stream = new MemoryStream();
            private readonly Dictionary<int, long> offsets = new Dictionary<int, long>();

            public PdfOut()
            {
                Write("%PDF-1.4\n");
                // A comment with bytes above 127 marks the file as binary for transfer programs.
                stream.Write(new byte[] { (byte)'%', 0xE2, 0xE3, 0xCF, 0xD3, (byte)'\n' }, 0, 6);
            }

            public void Write(string text)
            {
                byte[] bytes = Encoding.ASCII.GetBytes(text);
                stream.Write(bytes, 0, bytes.Length);
            }

            public void BeginObject(int number)
            {
                offsets[number] = stream.Position;
                Write(number + " 0 obj\n");
            }

            public void EndObject()
            {
                Write("endobj\n");
            }

            public void WriteStream(string content)
            {
                byte[] bytes = Encoding.ASCII.GetBytes(content);
                Write("<< /Length " + bytes.Length + " >>\nstream\n");
                stream.Write(bytes, 0, bytes.Length);
                Write("\nendstream\n");
            }

            /// <summary>Adds the xref table (objects 0 to size-1) and the trailer.</summary>
            public byte[] Finish(int size, int root, int info)
            {
                long xref = stream.Position;
                Write("xref\n0 " + size + "\n");
                Write("0000000000 65535 f\r\n");
                for (int i = 1; i < size; i++)
                {
                    Write(offsets[i].ToString("D10", CultureInfo.InvariantCulture) + " 00000 n\r\n");
                }
                Write("trailer\n<< /Size " + size + " /Root " + root + " 0 R /Info " + info + " 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
                return stream.ToArray();
            }
        }
    }
}
