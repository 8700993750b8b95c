// Stand-in for Word's file formats (Microsoft.Office.Interop.Word SaveAs/Open): documents are
// written and read back as real .docx packages with DocumentFormat.OpenXml (text, character and
// paragraph formats, lists, page breaks, bookmarks, comments, PAGE/NUMPAGES fields, header and
// footer), whatever the extension (.doc too, which Word would write in its binary format).
// Exports: filtered HTML is one UTF-8 page of <p>/<span> with inline styles; PDF is text only,
// laid out with the stand-in's pages in the STSong-Light font every PDF reader has; RTF is plain
// formatted text. A file that is not a package opens as plain UTF-8 text, one paragraph a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    internal static class WordFiles
    {
        public static WdSaveFormat FormatOf(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".htm": case ".html": return WdSaveFormat.wdFormatFilteredHTML;
                case ".pdf": return WdSaveFormat.wdFormatPDF;
                case ".rtf": return WdSaveFormat.wdFormatRTF;
                case ".doc": return WdSaveFormat.wdFormatDocument;
                default: return WdSaveFormat.wdFormatDocumentDefault;
            }
        }

        public static void Save(DocumentImpl d, string path, WdSaveFormat format)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            switch (format)
            {
                case WdSaveFormat.wdFormatFilteredHTML: File.WriteAllText(path, Html(d), new UTF8Encoding(false)); break;
                case WdSaveFormat.wdFormatPDF: File.WriteAllBytes(path, Pdf(d)); break;
                case WdSaveFormat.wdFormatRTF: File.WriteAllText(path, Rtf(d), Encoding.ASCII); break;
                // Every other format, plain text included, is written as a .docx package in this
                // stub, while Word writes each format as itself.
                default:
                    using (var pkg = WordprocessingDocument.Create(path, WordprocessingDocumentType.Document)) WriteDocx(d, pkg);
                    break;
            }
        }

        public static string MainXml(DocumentImpl d)
        {
            using (var ms = new MemoryStream())
            using (var pkg = WordprocessingDocument.Create(ms, WordprocessingDocumentType.Document))
            {
                WriteDocx(d, pkg);
                return pkg.MainDocumentPart.Document.OuterXml;
            }
        }

        // ---- .docx writing ----
        private static readonly WdListType[] Lists = { WdListType.wdListNoNumbering, WdListType.wdListBullet, WdListType.wdListSimpleNumbering, WdListType.wdListOutlineNumbering };

        private static void WriteDocx(DocumentImpl d, WordprocessingDocument pkg)
        {
            var main = pkg.AddMainDocumentPart();
            var body = new W.Body();
            int id = 0;
            var marks = d.Marks.Select(b => Tuple.Create(b.R.s, b.R.e, (Func<int, OpenXmlElement>)(i => new W.BookmarkStart { Id = i.ToString(), Name = b.Name }),
                (Func<int, OpenXmlElement>)(i => new W.BookmarkEnd { Id = i.ToString() }), b.R.S)).ToList();
            var notes = d.Notes.OrderBy(c => c.R.s).ToList();
            foreach (var c in notes)
                marks.Add(Tuple.Create(c.R.s, c.R.e, (Func<int, OpenXmlElement>)(i => new W.CommentRangeStart { Id = i.ToString() }),
                    (Func<int, OpenXmlElement>)(i => new W.CommentRangeEnd { Id = i.ToString() }), c.R.S));
            foreach (var p in Paragraphs(d, d.Main, marks, ref id)) body.Append(p);
            if (notes.Count > 0)
            {
                var part = main.AddNewPart<WordprocessingCommentsPart>();
                part.Comments = new W.Comments(notes.Select((c, i) =>
                {
                    int n = 0;
                    var cm = new W.Comment { Id = (d.Marks.Count + i).ToString(), Author = c.Author, Initials = c.Author.Length > 0 ? c.Author.Substring(0, 1) : "" };
                    cm.Append(Paragraphs(d, c.Text, null, ref n));
                    return cm;
                }));
            }
            if (d.Main.F.Any(f => f.P != null && f.P.List != WdListType.wdListNoNumbering))
            {
                var part = main.AddNewPart<NumberingDefinitionsPart>();
                part.Numbering = new W.Numbering(Enumerable.Range(1, 3).Select(i => (OpenXmlElement)new W.AbstractNum(new W.Level(
                        new W.NumberingFormat { Val = i == 1 ? W.NumberFormatValues.Bullet : W.NumberFormatValues.Decimal },
                        new W.LevelText { Val = i == 1 ? "•" : "%1." }) { LevelIndex = 0 }) { AbstractNumberId = i })
                    .Concat(Enumerable.Range(1, 3).Select(i => new W.NumberingInstance(new W.AbstractNumId { Val = i }) { NumberID = i })));
            }
            var sect = new W.SectionProperties();
            foreach (var hf in new[] { Tuple.Create(d.Header, true), Tuple.Create(d.Footer, false) })
            {
                if (hf.Item1.Length <= 1) continue;
                int n = 0;
                var paras = Paragraphs(d, hf.Item1, null, ref n);
                if (hf.Item2)
                {
                    var part = main.AddNewPart<HeaderPart>();
                    part.Header = new W.Header(paras);
                    sect.Append(new W.HeaderReference { Type = W.HeaderFooterValues.Default, Id = main.GetIdOfPart(part) });
                }
                else
                {
                    var part = main.AddNewPart<FooterPart>();
                    part.Footer = new W.Footer(paras);
                    sect.Append(new W.FooterReference { Type = W.HeaderFooterValues.Default, Id = main.GetIdOfPart(part) });
                }
            }
            body.Append(sect);
            main.Document = new W.Document(body);
        }

        private static List<W.Paragraph> Paragraphs(DocumentImpl d, Story s, List<Tuple<int, int, Func<int, OpenXmlElement>, Func<int, OpenXmlElement>, Story>> marks, ref int id)
        {
            // Elements that stand before the character at a position: bookmark and comment starts and ends.
            var before = new Dictionary<int, List<OpenXmlElement>>();
            Action<int, OpenXmlElement> at = (pos, el) => { if (!before.ContainsKey(pos)) before[pos] = new List<OpenXmlElement>(); before[pos].Add(el); };
            int commentBase = d.Marks.Count;
            if (marks != null)
                foreach (var m in marks.Where(m => m.Item5 == s))
                {
                    int i = id++;
                    at(m.Item1, m.Item3(i));
                    at(Math.Min(m.Item2, s.Length - 1), m.Item4(i));
                    if (i >= commentBase) at(Math.Min(m.Item2, s.Length - 1), new W.Run(new W.CommentReference { Id = i.ToString() }));
                }
            var fields = d.Fields.Where(f => f.R.S == s && f.R.e > f.R.s).ToList();
            var result = new List<W.Paragraph>();
            foreach (var pr in s.Paras(0, s.Length))
            {
                var para = new W.Paragraph();
                var pf = s.F[pr.Item2 - 1].P;
                var ppr = new W.ParagraphProperties();
                if (pf.List != WdListType.wdListNoNumbering)
                    ppr.Append(new W.NumberingProperties(new W.NumberingLevelReference { Val = 0 }, new W.NumberingId { Val = Array.IndexOf(Lists, pf.List) }));
                ppr.Append(new W.SpacingBetweenLines { Line = ((int)Math.Round(pf.LineSpacing * 20)).ToString(), LineRule = W.LineSpacingRuleValues.Exact });
                if (pf.Indent > 0) ppr.Append(new W.Indentation { Left = ((int)Math.Round(pf.Indent * 20)).ToString() });
                if (pf.Align != WdParagraphAlignment.wdAlignParagraphLeft)
                    ppr.Append(new W.Justification { Val = new[] { W.JustificationValues.Left, W.JustificationValues.Center, W.JustificationValues.Right, W.JustificationValues.Both }[(int)pf.Align] });
                para.Append(ppr);
                OpenXmlElement into = para;
                for (int i = pr.Item1; i < pr.Item2; )
                {
                    if (before.TryGetValue(i, out var els)) { foreach (var el in els) para.Append(el); before.Remove(i); }
                    var field = fields.FirstOrDefault(f => f.R.s == i);
                    if (field != null)
                    {
                        into = new W.SimpleField { Instruction = field.Type == WdFieldType.wdFieldPage ? " PAGE " : " NUMPAGES " };
                        para.Append(into);
                    }
                    if (s.T[i] == '\r') break;
                    int j = i + 1;
                    while (j < pr.Item2 - 1 && s.F[j].SameRun(s.F[i]) && !before.ContainsKey(j) && !fields.Any(f => f.R.s == j || f.R.e == j)) j++;
                    into.Append(Run(s.T.ToString(i, j - i), s.F[i]));
                    if (fields.Any(f => f.R.e == j)) into = para;
                    i = j;
                }
                result.Add(para);
            }
            return result;
        }

        private static W.Run Run(string text, Fmt f)
        {
            var rp = new W.RunProperties(new W.RunFonts { Ascii = f.Name, HighAnsi = f.Name, EastAsia = f.Name });
            if (f.Bold) rp.Append(new W.Bold());
            if (f.Italic) rp.Append(new W.Italic());
            if (f.Strike) rp.Append(new W.Strike());
            if (f.DStrike) rp.Append(new W.DoubleStrike());
            if (f.Color != WdColor.wdColorAutomatic) rp.Append(new W.Color { Val = Hex(f.Color) });
            rp.Append(new W.FontSize { Val = ((int)Math.Round(f.Size * 2)).ToString() });
            if (f.Highlight != WdColorIndex.wdNoHighlight) rp.Append(new W.Highlight { Val = new W.HighlightColorValues(HighlightNames[(int)f.Highlight]) });
            if (f.Underline != WdUnderline.wdUnderlineNone) rp.Append(new W.Underline { Val = f.Underline == WdUnderline.wdUnderlineDouble ? W.UnderlineValues.Double : W.UnderlineValues.Single });
            if (f.Shade != WdColor.wdColorAutomatic) rp.Append(new W.Shading { Val = W.ShadingPatternValues.Clear, Fill = Hex(f.Shade) });
            if (f.Sub || f.Sup) rp.Append(new W.VerticalTextAlignment { Val = f.Sub ? W.VerticalPositionValues.Subscript : W.VerticalPositionValues.Superscript });
            var run = new W.Run(rp);
            var sb = new StringBuilder();
            Action flush = () => { if (sb.Length > 0) { run.Append(new W.Text(sb.ToString()) { Space = SpaceProcessingModeValues.Preserve }); sb.Clear(); } };
            foreach (var c in text)
            {
                if (c == '\f') { flush(); run.Append(new W.Break { Type = W.BreakValues.Page }); }
                else if (c == '\t') { flush(); run.Append(new W.TabChar()); }
                else if (c >= ' ') sb.Append(c);
            }
            flush();
            return run;
        }

        private static readonly string[] HighlightNames = { "none", "black", "blue", "cyan", "green", "magenta", "red", "yellow", "white", "darkBlue", "darkCyan", "darkGreen", "darkMagenta", "darkRed", "darkYellow", "darkGray", "lightGray" };
        // WdColor is 0x00BBGGRR; OOXML writes RRGGBB.
        private static string Hex(WdColor c) { int v = (int)c; return $"{v & 0xFF:X2}{(v >> 8) & 0xFF:X2}{(v >> 16) & 0xFF:X2}"; }
        private static WdColor FromHex(string s) => s == null || s == "auto" || s.Length != 6 ? WdColor.wdColorAutomatic
            : (WdColor)(int.Parse(s.Substring(0, 2), NumberStyles.HexNumber) | int.Parse(s.Substring(2, 2), NumberStyles.HexNumber) << 8 | int.Parse(s.Substring(4, 2), NumberStyles.HexNumber) << 16);

        // ---- reading ----
        public static void Load(DocumentImpl d, string path)
        {
            var head = new byte[2];
            using (var fs = File.OpenRead(path)) fs.Read(head, 0, 2);
            if (head[0] != 'P' || head[1] != 'K')
            {
                var text = File.ReadAllText(path).Replace("\r\n", "\r").Replace('\n', '\r');
                d.Main.T.Clear().Append(text.EndsWith("\r") ? text : text + "\r");
                d.Main.F = d.Main.T.ToString().Select(c => new Fmt { P = c == '\r' ? new Para() : null }).ToList();
                return;
            }
            using (var pkg = WordprocessingDocument.Open(path, false))
            {
                var main = pkg.MainDocumentPart;
                var marks = new Dictionary<string, Tuple<string, int>>();
                var commentAt = new Dictionary<string, int>();
                var comments = new List<Tuple<string, int, int>>();
                var fields = new List<Tuple<WdFieldType, Story, int, int>>();
                // Only paragraphs directly under the body are read in this stub, so a table's text
                // is dropped, while Word opens tables as well.
                Read(d.Main, main.Document.Body.Elements<W.Paragraph>(), el =>
                {
                    if (el is W.BookmarkStart bs) marks[bs.Id] = Tuple.Create(bs.Name.Value, d.Main.T.Length);
                    else if (el is W.BookmarkEnd be && marks.TryGetValue(be.Id, out var m))
                        d.Marks.Add(new BookmarkImpl(d, m.Item1, new RangeImpl(d.Main, m.Item2, d.Main.T.Length)));
                    else if (el is W.CommentRangeStart cs) commentAt[cs.Id] = d.Main.T.Length;
                    else if (el is W.CommentRangeEnd ce && commentAt.TryGetValue(ce.Id, out var c0)) comments.Add(Tuple.Create(ce.Id.Value, c0, d.Main.T.Length));
                }, fields);
                var texts = main.WordprocessingCommentsPart?.Comments.Elements<W.Comment>().ToDictionary(c => c.Id.Value, c => c) ?? new Dictionary<string, W.Comment>();
                foreach (var c in comments)
                {
                    var note = new CommentImpl(d, new RangeImpl(d.Main, c.Item2, c.Item3));
                    if (texts.TryGetValue(c.Item1, out var w)) { note.Author = w.Author?.Value ?? ""; Read(note.Text, w.Elements<W.Paragraph>(), null, fields); }
                    d.Notes.Add(note);
                }
                var hr = main.Document.Body.Elements<W.SectionProperties>().FirstOrDefault();
                // Only the first header and footer reference of the body's section properties is
                // read, whatever its type. Word also reads the first-page and even-page headers
                // and footers, and those of earlier sections.
                var h = hr?.Elements<W.HeaderReference>().FirstOrDefault();
                if (h != null) Read(d.Header, ((HeaderPart)main.GetPartById(h.Id)).Header.Elements<W.Paragraph>(), null, fields);
                var f = hr?.Elements<W.FooterReference>().FirstOrDefault();
                if (f != null) Read(d.Footer, ((FooterPart)main.GetPartById(f.Id)).Footer.Elements<W.Paragraph>(), null, fields);
                foreach (var fl in fields) d.Fields.Add(new FieldImpl(fl.Item1, new RangeImpl(fl.Item2, fl.Item3, fl.Item4)));
            }
        }

        private static void Read(Story s, IEnumerable<W.Paragraph> paras, Action<OpenXmlElement> onMark, List<Tuple<WdFieldType, Story, int, int>> fields)
        {
            s.T.Clear();
            s.F = new List<Fmt>();
            foreach (var p in paras)
            {
                foreach (var el in p.ChildElements) ReadInline(s, el, onMark, fields);
                var pp = p.ParagraphProperties;
                var para = new Para();
                var num = pp?.NumberingProperties?.NumberingId?.Val?.Value ?? 0;
                if (num > 0 && num < Lists.Length) para.List = Lists[num];
                if (pp?.SpacingBetweenLines?.Line != null) para.LineSpacing = int.Parse(pp.SpacingBetweenLines.Line.Value) / 20f;
                if (pp?.Indentation?.Left != null) para.Indent = int.Parse(pp.Indentation.Left.Value) / 20f;
                var jc = pp?.Justification?.Val?.Value;
                if (jc != null) para.Align = jc == W.JustificationValues.Center ? WdParagraphAlignment.wdAlignParagraphCenter : jc == W.JustificationValues.Right ? WdParagraphAlignment.wdAlignParagraphRight
                    : jc == W.JustificationValues.Both ? WdParagraphAlignment.wdAlignParagraphJustify : WdParagraphAlignment.wdAlignParagraphLeft;
                s.T.Append('\r');
                s.F.Add(new Fmt { P = para });
            }
            if (s.T.Length == 0) { s.T.Append('\r'); s.F.Add(new Fmt { P = new Para() }); }
        }

        private static void ReadInline(Story s, OpenXmlElement el, Action<OpenXmlElement> onMark, List<Tuple<WdFieldType, Story, int, int>> fields)
        {
            if (el is W.Run run)
            {
                var f = ReadFormat(run.RunProperties);
                foreach (var c in run.ChildElements)
                {
                    // Field characters and instruction text give no text here. So a PAGE or
                    // NUMPAGES field written as a complex field keeps only its shown result as
                    // plain text and does not become a field. Word reads complex fields as well as
                    // simple ones.
                    string t = c is W.Text tx ? tx.Text : c is W.TabChar ? "\t" : c is W.Break br && br.Type?.Value == W.BreakValues.Page ? "\f" : c is W.Break ? "\v" : "";
                    s.T.Append(t.Replace('\v', '\r'));
                    foreach (var ch in t) s.F.Add(ch == '\v' ? new Fmt { P = new Para() } : f);
                }
            }
            else if (el is W.SimpleField sf)
            {
                int at = s.T.Length;
                foreach (var c in sf.ChildElements) ReadInline(s, c, onMark, fields);
                var instr = sf.Instruction?.Value?.Trim().Split(' ')[0].ToUpperInvariant();
                if (instr == "PAGE" || instr == "NUMPAGES") fields.Add(Tuple.Create(instr == "PAGE" ? WdFieldType.wdFieldPage : WdFieldType.wdFieldNumPages, s, at, s.T.Length));
            }
            else if (el is W.Hyperlink || el is W.InsertedRun) foreach (var c in el.ChildElements) ReadInline(s, c, onMark, fields);
            else onMark?.Invoke(el);
        }

        private static Fmt ReadFormat(W.RunProperties rp)
        {
            var f = new Fmt();
            if (rp == null) return f;
            f.Name = rp.RunFonts?.EastAsia?.Value ?? rp.RunFonts?.Ascii?.Value ?? f.Name;
            if (rp.FontSize?.Val != null) f.Size = int.Parse(rp.FontSize.Val.Value) / 2f;
            f.Bold = On(rp.Bold); f.Italic = On(rp.Italic); f.Strike = On(rp.Strike); f.DStrike = On(rp.DoubleStrike);
            f.Color = FromHex(rp.Color?.Val?.Value);
            f.Shade = FromHex(rp.Shading?.Fill?.Value);
            var hl = rp.Highlight?.Val?.ToString();
            if (hl != null) f.Highlight = (WdColorIndex)Math.Max(0, Array.IndexOf(HighlightNames, hl));
            var u = rp.Underline?.Val?.Value;
            if (u != null) f.Underline = u == W.UnderlineValues.Double ? WdUnderline.wdUnderlineDouble : u == W.UnderlineValues.None ? WdUnderline.wdUnderlineNone : WdUnderline.wdUnderlineSingle;
            var va = rp.VerticalTextAlignment?.Val?.Value;
            f.Sub = va == W.VerticalPositionValues.Subscript; f.Sup = va == W.VerticalPositionValues.Superscript;
            return f;
        }
        private static bool On(W.OnOffType o) => o != null && (o.Val == null || o.Val.Value);

        // ---- exports ----
        private static string Esc(string t) => t.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        private static string Css(WdColor c) => "#" + Hex(c);

        private static string Html(DocumentImpl d)
        {
            var s = d.Main;
            var sb = new StringBuilder("<html>\r\n<head>\r\n<meta http-equiv=Content-Type content=\"text/html; charset=utf-8\">\r\n<title>")
                .Append(Esc(Path.GetFileNameWithoutExtension(d.FullName))).Append("</title>\r\n</head>\r\n<body lang=ZH-CN>\r\n");
            int number = 0;
            foreach (var pr in s.Paras(0, s.Length))
            {
                var pf = s.F[pr.Item2 - 1].P;
                number = pf.List == WdListType.wdListNoNumbering ? 0 : number + 1;
                sb.Append("<p style=\"text-align:").Append(new[] { "left", "center", "right", "justify" }[(int)pf.Align])
                  .Append($";line-height:{pf.LineSpacing.ToString(CultureInfo.InvariantCulture)}pt;margin-left:{pf.Indent.ToString(CultureInfo.InvariantCulture)}pt\">");
                if (pf.List == WdListType.wdListBullet) sb.Append("•&nbsp;");
                else if (pf.List != WdListType.wdListNoNumbering) sb.Append(number).Append(".&nbsp;");
                for (int i = pr.Item1; i < pr.Item2 - 1; )
                {
                    int j = i + 1;
                    while (j < pr.Item2 - 1 && s.F[j].SameRun(s.F[i])) j++;
                    var f = s.F[i];
                    sb.Append($"<span style=\"font-family:{f.Name};font-size:{f.Size.ToString(CultureInfo.InvariantCulture)}pt");
                    if (f.Bold) sb.Append(";font-weight:bold");
                    if (f.Italic) sb.Append(";font-style:italic");
                    if (f.Underline != WdUnderline.wdUnderlineNone || f.Strike || f.DStrike)
                        sb.Append(";text-decoration:").Append(f.Underline != WdUnderline.wdUnderlineNone ? "underline" : "line-through");
                    if (f.Sub || f.Sup) sb.Append(";vertical-align:").Append(f.Sub ? "sub" : "super");
                    if (f.Color != WdColor.wdColorAutomatic) sb.Append(";color:").Append(Css(f.Color));
                    if (f.Shade != WdColor.wdColorAutomatic) sb.Append(";background:").Append(Css(f.Shade));
                    sb.Append("\">").Append(Esc(new string(s.T.ToString(i, j - i).Where(c => c >= ' ' || c == '\t').ToArray()))).Append("</span>");
                    if (s.T.ToString(i, j - i).Contains('\f')) sb.Append("<br clear=all style='page-break-before:always'>");
                    i = j;
                }
                sb.Append("</p>\r\n");
            }
            return sb.Append("</body>\r\n</html>\r\n").ToString();
        }

        private static string Rtf(DocumentImpl d)
        {
            var s = d.Main;
            var sb = new StringBuilder(@"{\rtf1\ansi\ansicpg936\deff0{\fonttbl{\f0 \u23435?\u20307?;}}" + "\r\n");
            for (int i = 0; i < s.Length; i++)
            {
                var f = s.F[i];
                char c = s.T[i];
                if (c == '\r') { sb.Append("\\par\r\n"); continue; }
                if (c == '\f') { sb.Append("\\page "); continue; }
                sb.Append("{").Append(f.Bold ? "\\b" : "").Append(f.Italic ? "\\i" : "").Append(f.Underline != WdUnderline.wdUnderlineNone ? "\\ul" : "").Append($"\\fs{(int)(f.Size * 2)} ");
                if (c == '\\' || c == '{' || c == '}') sb.Append('\\').Append(c);
                else if (c < 128) sb.Append(c);
                else sb.Append("\\u").Append((short)c).Append('?');
                sb.Append("}");
            }
            return sb.Append("}").ToString();
        }

        /// <summary>Header and footer text for one page, with its PAGE fields showing that page.</summary>
        private static string StoryText(DocumentImpl d, Story s, int page)
        {
            var t = s.T.ToString();
            foreach (var f in d.Fields.Where(f => f.R.S == s && f.Type == WdFieldType.wdFieldPage).OrderByDescending(f => f.R.s))
                t = t.Remove(f.R.s, f.R.e - f.R.s).Insert(f.R.s, page.ToString());
            return t.Replace('\r', ' ').Trim();
        }

        private static byte[] Pdf(DocumentImpl d)
        {
            d.UpdateFields();
            var s = d.Main;
            var starts = s.PageStarts();
            var objs = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>", null,
                "<< /Type /Font /Subtype /Type0 /BaseFont /STSong-Light /Encoding /UniGB-UCS2-H /DescendantFonts [4 0 R] >>",
                "<< /Type /Font /Subtype /CIDFontType0 /BaseFont /STSong-Light /CIDSystemInfo << /Registry (Adobe) /Ordering (GB1) /Supplement 2 >> /FontDescriptor 5 0 R /DW 1000 /W [1 95 500] >>",
                "<< /Type /FontDescriptor /FontName /STSong-Light /Flags 6 /FontBBox [-25 -254 1000 880] /ItalicAngle 0 /Ascent 880 /Descent -120 /CapHeight 880 /StemV 93 >>"
            };
            var kids = new List<string>();
            for (int p = 0; p < starts.Count; p++)
            {
                int end = p + 1 < starts.Count ? starts[p + 1] : s.Length;
                var lines = new List<string> { StoryText(d, d.Header, p + 1), "" };
                foreach (var para in s.Text(starts[p], end).Replace("\f", "").TrimEnd('\r').Split('\r'))
                    for (int i = 0; i == 0 || i < para.Length; i += Story.CharsPerLine) lines.Add(para.Substring(i, Math.Min(Story.CharsPerLine, para.Length - i)));
                lines.Add(""); lines.Add(StoryText(d, d.Footer, p + 1));
                var content = new StringBuilder("BT /F1 10.5 Tf 18 TL 72 790 Td\n");
                foreach (var l in lines)
                    content.Append('<').Append(string.Concat(l.Select(c => ((int)c).ToString("X4")))).Append("> Tj T*\n");
                content.Append("ET");
                objs.Add($"<< /Length {Encoding.ASCII.GetByteCount(content.ToString())} >>\nstream\n{content}\nendstream");
                objs.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {objs.Count} 0 R >>");
                kids.Add($"{objs.Count} 0 R");
            }
            objs[1] = $"<< /Type /Pages /Kids [{string.Join(" ", kids)}] /Count {kids.Count} >>";
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objs.Count; i++) { offsets.Add(pdf.Length); pdf.Append($"{i + 1} 0 obj\n{objs[i]}\nendobj\n"); }
            int xref = pdf.Length;
            pdf.Append($"xref\n0 {objs.Count + 1}\n0000000000 65535 f \n");
            foreach (var o in offsets) pdf.Append($"{o:D10} 00000 n \n");
            pdf.Append($"trailer\n<< /Size {objs.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }
    }
}
