// Stand-in for DevExpress.XtraRichEdit (the DevExpress WinForms rich-text editor): RichEditControl
// keeps a Document (text, character formatting, bookmarks; see XtraRichEditApi.cs) and shows it in a
// System.Windows.Forms RichTextBox; the user's typing goes back into the document. It loads and saves
// .docx (Open XML, with bookmarks and colours), .rtf (written with bookmarks and colours, read through
// the RichTextBox: text, font sizes and styles, colours),
// .html (save) and plain text; the right-click menu is raised through PopupMenuShowing; the vertical
// scroll bar (a non-public VerticalScrollBar, as DevExpress has it) follows the text's scrolling.
// Mono's RichTextBox does not paint back colours: they are kept in the document and in saved files.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraRichEdit.API.Native;
using W = DocumentFormat.OpenXml.Wordprocessing;
using DocumentFormat.OpenXml.Packaging;

namespace DevExpress.XtraRichEdit
{
    public enum DocumentFormat { Undefined = 0, PlainText = 1, Rtf = 2, Html = 3, OpenXml = 4, Doc = 7 }
    public enum RichEditViewType { Simple = 0, Draft = 1, PrintLayout = 2 }
    public enum RichEditRulerVisibility { Auto = 0, Visible = 1, Hidden = 2 }
    public enum DocumentCapability { Default = 0, Disabled = 1, Enabled = 2, Hidden = 3 }
    public enum DocumentLayoutUnit { Document = 0, Twip = 1, Pixel = 2 }
    public enum DragDropMode { Standard = 0, Manual = 1, Copy = 2 }
    public enum RichEditMenuType { Text = 0, Selection = 1 }

    public class RulerOptions { public RichEditRulerVisibility Visibility { get; set; } }

    public class DocumentCapabilitiesOptions
    {
        internal event EventHandler Changed;
        DocumentCapability undo;
        public DocumentCapability Undo { get => undo; set { undo = value; Changed?.Invoke(this, EventArgs.Empty); } }
    }

    public class DocumentSaveOptions
    {
        public string CurrentFileName { get; set; }
        public DocumentFormat CurrentFormat { get; set; }
    }

    public class RichEditControlOptions
    {
        public RulerOptions HorizontalRuler { get; } = new RulerOptions();
        public RulerOptions VerticalRuler { get; } = new RulerOptions();
        public DocumentCapabilitiesOptions DocumentCapabilities { get; } = new DocumentCapabilitiesOptions();
        public DocumentSaveOptions DocumentSaveOptions { get; } = new DocumentSaveOptions();
    }

    /// <summary>The context menu about to open; handlers change Menu.Items or set Cancel.</summary>
    public class RichEditPopupMenu : DXPopupMenu { }

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(RichEditPopupMenu menu, RichEditMenuType type) { Menu = menu; MenuType = type; }
        public RichEditPopupMenu Menu { get; set; }
        public RichEditMenuType MenuType { get; }
        public bool Cancel { get; set; }
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    [DesignerCategory("")]
    public class RichEditControl : Control, IDocumentView
    {
        readonly RichTextBox box = new RichTextBox { Dock = DockStyle.Fill, BorderStyle = System.Windows.Forms.BorderStyle.None, DetectUrls = false, HideSelection = false, WordWrap = true };
        readonly XtraEditors.VScrollBar verticalScrollBar = new XtraEditors.VScrollBar();
        readonly Dictionary<(string, float, FontStyle), Font> fonts = new Dictionary<(string, float, FontStyle), Font>();
        ScrollBar innerScrollBar;
        string shown = string.Empty;
        bool syncing;
        BorderStyles borderStyle;

        public RichEditControl()
        {
            Document = new Document { View = this };
            Controls.Add(box);
            Size = new Size(300, 200);
            box.TextChanged += (s, e) => OnBoxTextChanged();
            box.SelectionChanged += (s, e) => { if (!syncing) SelectionChanged?.Invoke(this, EventArgs.Empty); };
            box.MouseClick += (s, e) => OnMouseClick(e);
            box.MouseUp += (s, e) => { if (e.Button == MouseButtons.Right) ShowPopupMenu(e.Location); };
            box.GotFocus += (s, e) => OnGotFocus(e);
            // Mono's RichTextBox drops formatting set before its window exists: paint it again then.
            box.HandleCreated += (s, e) => box.BeginInvoke(new Action(() => ((IDocumentView)this).Formatted(0, Document.FormatsOf(Document.Range).Take(Document.Length).ToList())));
            box.KeyDown += (s, e) => OnKeyDown(e);
            Document.ContentChanged += (s, e) => { Modified = true; ContentChanged?.Invoke(this, EventArgs.Empty); };
            Document.Sections[0].Margins.Changed += (s, e) =>
            {
                var m = Document.Sections[0].Margins;
                Padding = new Padding(ToPixels(m.Left), ToPixels(m.Top), ToPixels(m.Right), ToPixels(m.Bottom));
            };
            Options.DocumentCapabilities.Changed += (s, e) => { if (Options.DocumentCapabilities.Undo == DocumentCapability.Disabled) box.ClearUndo(); };
            // Mono's RichTextBox keeps its scroll bar in a non-public field; the exposed bar mirrors it.
            innerScrollBar = typeof(TextBoxBase).GetField("vscroll", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(box) as ScrollBar;
            if (innerScrollBar != null)
            {
                innerScrollBar.ValueChanged += (s, e) => MirrorScrollBar();
                innerScrollBar.Scroll += (s, e) => { MirrorScrollBar(); verticalScrollBar.RaiseScroll(e); };
            }
        }

        public Document Document { get; private set; }
        public RichEditControlOptions Options { get; } = new RichEditControlOptions();
        /// <summary>
        /// ActiveViewType and the ruler options change nothing in this stub; DevExpress switches
        /// its view and shows rulers by them.
        /// </summary>
        public RichEditViewType ActiveViewType { get; set; } = RichEditViewType.PrintLayout;
        public DocumentLayoutUnit LayoutUnit { get; set; }
        public DragDropMode DragDropMode { get; set; }
        public IDXMenuManager MenuManager { get; set; }
        public bool Modified { get; set; }
        public bool ReadOnly { get => box.ReadOnly; set { box.ReadOnly = value; box.BackColor = SystemColors.Window; } }
        public new bool Focused => box.Focused || base.Focused;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event EventHandler ContentChanged;
        public event EventHandler SelectionChanged;

        public BorderStyles BorderStyle
        {
            get => borderStyle;
            set { borderStyle = value; box.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }

        /// <summary>The scroll bar that follows the text (DevExpress keeps it non-public too).</summary>
        protected XtraEditors.VScrollBar VerticalScrollBar => verticalScrollBar;

        void MirrorScrollBar()
        {
            verticalScrollBar.Minimum = innerScrollBar.Minimum;
            verticalScrollBar.Maximum = innerScrollBar.Maximum;
            verticalScrollBar.LargeChange = Math.Max(1, innerScrollBar.LargeChange);
            verticalScrollBar.SmallChange = Math.Max(1, innerScrollBar.SmallChange);
            verticalScrollBar.Value = Math.Max(innerScrollBar.Minimum, Math.Min(innerScrollBar.Maximum, innerScrollBar.Value));
        }

        int ToPixels(float documentUnits) => (int)Math.Round(LayoutUnit == DocumentLayoutUnit.Pixel ? documentUnits : LayoutUnit == DocumentLayoutUnit.Twip ? documentUnits * 96 / 1440 : documentUnits * 96 / 300);

        public override string Text
        {
            get => Document.Text;
            set { Document.Clear(); Document.AppendText(value ?? string.Empty); Modified = false; }
        }

        public void ScrollToCaret() => box.ScrollToCaret();
        public void SelectAll() => box.SelectAll();
        public void Copy() => box.Copy();
        public void Cut() => box.Cut();
        public void Paste() => box.Paste();
        public void Undo() { if (Options.DocumentCapabilities.Undo != DocumentCapability.Disabled) box.Undo(); }
        public void Redo() { if (Options.DocumentCapabilities.Undo != DocumentCapability.Disabled) box.Redo(); }

        public void CreateNewDocument()
        {
            Document.Clear();
            Options.DocumentSaveOptions.CurrentFileName = null;
            Modified = false;
        }

        void ShowPopupMenu(Point location)
        {
            // This stub offers only cut, copy and paste; the default DevExpress menu holds many
            // more commands.
            var menu = new RichEditPopupMenu();
            menu.Items.Add(new DXMenuItem("剪切", (s, e) => Cut()) { Enabled = !ReadOnly });
            menu.Items.Add(new DXMenuItem("复制", (s, e) => Copy()));
            menu.Items.Add(new DXMenuItem("粘贴", (s, e) => Paste()) { Enabled = !ReadOnly });
            var args = new PopupMenuShowingEventArgs(menu, box.SelectionLength > 0 ? RichEditMenuType.Selection : RichEditMenuType.Text);
            PopupMenuShowing?.Invoke(this, args);
            if (args.Cancel || args.Menu == null || args.Menu.Items.Count == 0) return;
            var strip = args.Menu.CreateContextMenuStrip();
            strip.Closed += (s, e) => BeginInvoke(new Action(strip.Dispose));
            strip.Show(box, location);
        }

        #region document <-> RichTextBox

        int IDocumentView.SelectionStart => box.SelectionStart;
        int IDocumentView.SelectionLength => box.SelectionLength;
        void IDocumentView.Select(int start, int length) { syncing = true; try { box.Select(start, length); } finally { syncing = false; } }

        void IDocumentView.TextReplaced(int start, int removed, string text, IList<CharFormat> formats) =>
            OnView(() =>
            {
                int selStart = box.SelectionStart, selLength = box.SelectionLength;
                box.Select(start, removed);
                box.SelectedText = text;
                shown = box.Text;
                Paint(start, formats);
                int Shift(int p) => p >= start + removed ? p + text.Length - removed : p > start ? start : p;
                int newStart = Shift(selStart);
                box.Select(newStart, Math.Max(0, Shift(selStart + selLength) - newStart));
            });

        void IDocumentView.Formatted(int start, IList<CharFormat> formats) =>
            OnView(() =>
            {
                int selStart = box.SelectionStart, selLength = box.SelectionLength;
                Paint(start, formats);
                box.Select(selStart, selLength);
            });

        /// <summary>Runs a view update on the control's thread, with typing detection off.</summary>
        void OnView(Action update)
        {
            if (IsHandleCreated && InvokeRequired) { Invoke(new Action(() => OnView(update))); return; }
            syncing = true;
            try { update(); }
            finally { syncing = false; }
        }

        void Paint(int start, IList<CharFormat> formats)
        {
            int i = 0;
            while (i < formats.Count)
            {
                int j = i + 1;
                while (j < formats.Count && formats[j].Equals(formats[i])) j++;
                var f = formats[i];
                box.Select(start + i, j - i);
                box.SelectionFont = FontOf(f);
                box.SelectionColor = f.ForeColor.IsEmpty ? box.ForeColor : f.ForeColor;
                box.SelectionBackColor = f.BackColor.IsEmpty || f.BackColor.A == 0 ? box.BackColor : f.BackColor;
                i = j;
            }
        }

        Font FontOf(CharFormat f)
        {
            var style = (f.Bold ? FontStyle.Bold : 0) | (f.Italic ? FontStyle.Italic : 0) | (f.Underline != UnderlineType.None ? FontStyle.Underline : 0);
            var key = (f.FontName, f.FontSize, style);
            if (!fonts.TryGetValue(key, out var font)) fonts[key] = font = new Font(f.FontName, f.FontSize, style);
            return font;
        }

        /// <summary>The user typed or deleted: the difference from what was shown goes into the document.</summary>
        void OnBoxTextChanged()
        {
            if (syncing) return;
            var now = box.Text;
            int prefix = 0, max = Math.Min(now.Length, shown.Length);
            while (prefix < max && now[prefix] == shown[prefix]) prefix++;
            int suffix = 0;
            while (suffix < max - prefix && now[now.Length - 1 - suffix] == shown[shown.Length - 1 - suffix]) suffix++;
            string inserted = now.Substring(prefix, now.Length - prefix - suffix);
            int removed = shown.Length - prefix - suffix;
            shown = now;
            var format = prefix > 0 ? Document.FormatAt(prefix - 1) : Document.Length > 0 ? Document.FormatAt(0) : Document.DefaultFormat;
            Document.Change(prefix, removed, inserted, Enumerable.Repeat(format, inserted.Length).ToList(), false);
        }

        #endregion

        #region files

        public byte[] OpenXmlBytes
        {
            get { using (var stream = new MemoryStream()) { SaveDocument(stream, DocumentFormat.OpenXml); return stream.ToArray(); } }
            set { using (var stream = new MemoryStream(value)) LoadDocument(stream, DocumentFormat.OpenXml); }
        }

        public string RtfText
        {
            get { using (var stream = new MemoryStream()) { SaveDocument(stream, DocumentFormat.Rtf); return Encoding.ASCII.GetString(stream.ToArray()); } }
            set { using (var stream = new MemoryStream(Encoding.ASCII.GetBytes(value))) LoadDocument(stream, DocumentFormat.Rtf); }
        }

        /// <summary>
        /// There is only a getter here; DevExpress's HtmlText can also be set, which loads HTML.
        /// </summary>
        public string HtmlText
        {
            get { using (var stream = new MemoryStream()) { SaveDocument(stream, DocumentFormat.Html); return Encoding.UTF8.GetString(stream.ToArray()); } }
        }

        static DocumentFormat FormatOf(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".docx": return DocumentFormat.OpenXml;
                case ".rtf": return DocumentFormat.Rtf;
                case ".htm": case ".html": return DocumentFormat.Html;
                // Any other extension, .doc included, loads and saves as plain text here;
                // DevExpress recognises .doc and several more formats.
                default: return DocumentFormat.PlainText;
            }
        }

        public void LoadDocument(string fileName) => LoadDocument(fileName, DocumentFormat.Undefined);

        public void LoadDocument(string fileName, DocumentFormat format)
        {
            if (format == DocumentFormat.Undefined) format = FormatOf(fileName);
            using (var stream = File.OpenRead(fileName)) LoadDocument(stream, format);
            Options.DocumentSaveOptions.CurrentFileName = fileName;
            Options.DocumentSaveOptions.CurrentFormat = format;
        }

        public void LoadDocument(Stream stream, DocumentFormat format)
        {
            Document.Clear();
            var bytes = new MemoryStream();
            stream.CopyTo(bytes);
            bytes.Position = 0;
            if (bytes.Length > 0)
            {
                // Only Open XML, RTF and plain text load here; HTML and Doc throw
                // NotSupportedException, though DevExpress loads both.
                if (format == DocumentFormat.OpenXml) ReadOpenXml(bytes);
                else if (format == DocumentFormat.Rtf) ReadRtf(Encoding.ASCII.GetString(bytes.ToArray()));
                else if (format == DocumentFormat.PlainText) Document.AppendText(new StreamReader(bytes, Encoding.UTF8, true).ReadToEnd());
                else throw new NotSupportedException("Loading " + format + " documents is not supported.");
            }
            Modified = false;
            box.ClearUndo();
        }

        /// <summary>Saves to the file the document was loaded from or last saved to; asks for one when there is none.</summary>
        public void SaveDocument()
        {
            var options = Options.DocumentSaveOptions;
            if (string.IsNullOrEmpty(options.CurrentFileName))
            {
                using (var dialog = new SaveFileDialog { Filter = "Word (*.docx)|*.docx|RTF (*.rtf)|*.rtf|HTML (*.html)|*.html|Text (*.txt)|*.txt" })
                {
                    if (dialog.ShowDialog(this) != DialogResult.OK) return;
                    options.CurrentFileName = dialog.FileName;
                    options.CurrentFormat = FormatOf(dialog.FileName);
                }
            }
            SaveDocument(options.CurrentFileName, options.CurrentFormat == DocumentFormat.Undefined ? FormatOf(options.CurrentFileName) : options.CurrentFormat);
        }

        public void SaveDocument(string fileName, DocumentFormat format)
        {
            if (format == DocumentFormat.Undefined) format = FormatOf(fileName);
            using (var stream = new MemoryStream())
            {
                SaveDocument(stream, format);
                File.WriteAllBytes(fileName, stream.ToArray());
            }
            if (format != DocumentFormat.Html)
            {
                Options.DocumentSaveOptions.CurrentFileName = fileName;
                Options.DocumentSaveOptions.CurrentFormat = format;
                Modified = false;
            }
        }

        public void SaveDocument(Stream stream, DocumentFormat format)
        {
            byte[] bytes;
            switch (format)
            {
                case DocumentFormat.OpenXml: WriteOpenXml(stream); return;
                case DocumentFormat.Rtf: bytes = Encoding.ASCII.GetBytes(WriteRtf()); break;
                case DocumentFormat.Html: bytes = Encoding.UTF8.GetBytes(WriteHtml()); break;
                case DocumentFormat.PlainText: bytes = Encoding.UTF8.GetBytes(Document.Text); break;
                // Saving Doc throws here, while DevExpress writes that format.
                default: throw new NotSupportedException("Saving " + format + " documents is not supported.");
            }
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>Each paragraph's [start, end) in the text, without its mark.</summary>
        IEnumerable<(int Start, int End)> ParagraphSpans()
        {
            var text = Document.RawText;
            int start = 0;
            for (int i = 0; i <= text.Length; i++)
                if (i == text.Length || text[i] == '\n') { yield return (start, i); start = i + 1; }
        }

        static string Hex(Color c) => $"{c.R:X2}{c.G:X2}{c.B:X2}";

        /// <summary>
        /// Only text, character formatting and bookmarks are written; DevExpress also saves
        /// paragraph formatting, tables, images and section settings.
        /// </summary>
        void WriteOpenXml(Stream stream)
        {
            var text = Document.RawText;
            var bookmarks = Document.Bookmarks.Select((b, i) => (b.Name, Id: i.ToString(), b.Range.Start.Offset, End: b.Range.End.Offset)).ToList();
            using (var package = WordprocessingDocument.Create(stream, global::DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
            {
                var body = new W.Body();
                foreach (var (pStart, pEnd) in ParagraphSpans())
                {
                    var paragraph = new W.Paragraph();
                    // Cut the paragraph at formatting changes and at bookmark ends, which go in between runs.
                    var cuts = new SortedSet<int> { pStart, pEnd };
                    foreach (var b in bookmarks) { if (b.Offset >= pStart && b.Offset <= pEnd) cuts.Add(b.Offset); if (b.End >= pStart && b.End <= pEnd) cuts.Add(b.End); }
                    foreach (var run in pEnd > pStart ? Document.Runs(pStart, pEnd) : Enumerable.Empty<(int, int, CharFormat)>()) cuts.Add(run.Item1);
                    var points = cuts.ToList();
                    for (int k = 0; k < points.Count; k++)
                    {
                        int at = points[k];
                        foreach (var b in bookmarks.Where(b => b.End == at && b.End > b.Offset)) paragraph.Append(new W.BookmarkEnd { Id = b.Id });
                        foreach (var b in bookmarks.Where(b => b.Offset == at)) paragraph.Append(new W.BookmarkStart { Name = b.Name, Id = b.Id });
                        foreach (var b in bookmarks.Where(b => b.End == at && b.End == b.Offset)) paragraph.Append(new W.BookmarkEnd { Id = b.Id });
                        if (k + 1 < points.Count) paragraph.Append(CreateRun(text.Substring(at, points[k + 1] - at), Document.FormatAt(at)));
                    }
                    body.Append(paragraph);
                }
                package.AddMainDocumentPart().Document = new W.Document(body);
            }
        }

        static W.Run CreateRun(string text, CharFormat f)
        {
            var props = new W.RunProperties(new W.RunFonts { Ascii = f.FontName, HighAnsi = f.FontName, EastAsia = f.FontName },
                new W.FontSize { Val = ((int)Math.Round(f.FontSize * 2)).ToString() });
            if (f.Bold) props.Append(new W.Bold());
            if (f.Italic) props.Append(new W.Italic());
            if (f.Underline != UnderlineType.None) props.Append(new W.Underline { Val = f.Underline == UnderlineType.Double ? W.UnderlineValues.Double : W.UnderlineValues.Single });
            if (!f.ForeColor.IsEmpty) props.Append(new W.Color { Val = Hex(f.ForeColor) });
            if (!f.BackColor.IsEmpty && f.BackColor.A != 0) props.Append(new W.Shading { Val = W.ShadingPatternValues.Clear, Fill = Hex(f.BackColor) });
            return new W.Run(props, new W.Text(text) { Space = global::DocumentFormat.OpenXml.SpaceProcessingModeValues.Preserve });
        }

        void ReadOpenXml(Stream stream)
        {
            var starts = new Dictionary<string, (string Name, int Offset)>();
            var found = new List<(string Name, int Start, int End)>();
            var sb = new StringBuilder();
            var runs = new List<(int Start, int Length, CharFormat Format)>();
            using (var package = WordprocessingDocument.Open(stream, false))
            {
                var body = package.MainDocumentPart?.Document?.Body;
                bool first = true;
                // Only paragraphs directly in the body are read, so text inside tables is dropped;
                // DevExpress loads tables too.
                foreach (var paragraph in body?.Elements<W.Paragraph>() ?? Enumerable.Empty<W.Paragraph>())
                {
                    if (!first) { runs.Add((sb.Length, 1, Document.DefaultFormat)); sb.Append('\n'); }
                    first = false;
                    foreach (var element in paragraph.Descendants())
                    {
                        string piece = element is W.Text t ? t.Text : element is W.TabChar ? "\t" : element is W.Break ? "\n" : null;
                        if (piece != null)
                        {
                            runs.Add((sb.Length, piece.Length, FormatOf(element.Ancestors<W.Run>().FirstOrDefault()?.RunProperties)));
                            sb.Append(piece);
                        }
                        else if (element is W.BookmarkStart bs && bs.Id?.Value != null) starts[bs.Id.Value] = (bs.Name?.Value, sb.Length);
                        else if (element is W.BookmarkEnd be && be.Id?.Value != null && starts.TryGetValue(be.Id.Value, out var s))
                            found.Add((s.Name, s.Offset, sb.Length));
                    }
                }
            }
            Document.AppendText(sb.ToString());
            foreach (var run in runs.Where(r => r.Length > 0))
            {
                var props = Document.BeginUpdateCharacters(Document.CreateRange(run.Start, run.Length));
                SetAll(props, run.Format);
                Document.EndUpdateCharacters(props);
            }
            foreach (var b in found.Where(b => !string.IsNullOrEmpty(b.Name) && !b.Name.StartsWith("_") && Document.Bookmarks[b.Name] == null))
                Document.CreateBookmark(Document.CreateRange(b.Start, b.End - b.Start), b.Name);
        }

        static void SetAll(CharacterProperties props, CharFormat f)
        {
            props.FontName = f.FontName;
            props.FontSize = f.FontSize;
            props.Bold = f.Bold;
            props.Italic = f.Italic;
            props.Underline = f.Underline;
            props.ForeColor = f.ForeColor;
            props.BackColor = f.BackColor;
        }

        CharFormat FormatOf(W.RunProperties props)
        {
            var f = Document.DefaultFormat.Clone();
            if (props == null) return f;
            var fontName = props.RunFonts?.EastAsia?.Value ?? props.RunFonts?.Ascii?.Value;
            if (!string.IsNullOrEmpty(fontName)) f.FontName = fontName;
            if (float.TryParse(props.FontSize?.Val?.Value, out var halfPoints)) f.FontSize = halfPoints / 2;
            f.Bold = props.Bold != null && (props.Bold.Val == null || props.Bold.Val.Value);
            f.Italic = props.Italic != null && (props.Italic.Val == null || props.Italic.Val.Value);
            if (props.Underline?.Val != null && props.Underline.Val.Value != W.UnderlineValues.None)
                f.Underline = props.Underline.Val.Value == W.UnderlineValues.Double ? UnderlineType.Double : UnderlineType.Single;
            f.ForeColor = ParseHex(props.Color?.Val?.Value);
            f.BackColor = ParseHex(props.Shading?.Fill?.Value);
            return f;
        }

        static Color ParseHex(string hex) =>
            hex != null && hex.Length == 6 && int.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out var v) ? Color.FromArgb(255, Color.FromArgb(v)) : Color.Empty;

        /// <summary>RTF: font and colour tables, a group per run (font, size, bold, italic, underline,
        /// colour, highlight), \par between paragraphs, {\*\bkmkstart} / {\*\bkmkend} for bookmarks.</summary>
        string WriteRtf()
        {
            var text = Document.RawText;
            var runs = Document.Runs(0, text.Length).ToList();
            var fontNames = runs.Select(r => r.Format.FontName).Append(Document.DefaultFormat.FontName).Distinct().ToList();
            var colors = runs.SelectMany(r => new[] { r.Format.ForeColor, r.Format.BackColor }).Where(c => !c.IsEmpty && c.A != 0).Select(c => c.ToArgb()).Distinct().ToList();
            var rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl");
            for (int i = 0; i < fontNames.Count; i++) rtf.Append(@"{\f").Append(i).Append(' ').Append(Escape(fontNames[i])).Append(";}");
            rtf.Append(@"}{\colortbl;");
            foreach (var c in colors.Select(Color.FromArgb)) rtf.Append($@"\red{c.R}\green{c.G}\blue{c.B};");
            rtf.Append("}\r\n");
            var starts = Document.Bookmarks.ToLookup(b => b.Range.Start.Offset, b => b.Name);
            var ends = Document.Bookmarks.ToLookup(b => b.Range.End.Offset, b => b.Name);
            foreach (var (start, length, f) in runs)
            {
                rtf.Append(@"{\f").Append(fontNames.IndexOf(f.FontName)).Append(@"\fs").Append((int)Math.Round(f.FontSize * 2));
                if (f.Bold) rtf.Append(@"\b");
                if (f.Italic) rtf.Append(@"\i");
                if (f.Underline != UnderlineType.None) rtf.Append(f.Underline == UnderlineType.Double ? @"\uldb" : @"\ul");
                if (!f.ForeColor.IsEmpty) rtf.Append(@"\cf").Append(colors.IndexOf(f.ForeColor.ToArgb()) + 1);
                if (!f.BackColor.IsEmpty && f.BackColor.A != 0) rtf.Append(@"\highlight").Append(colors.IndexOf(f.BackColor.ToArgb()) + 1);
                rtf.Append(' ');
                for (int i = start; i < start + length; i++)
                {
                    foreach (var name in ends[i].Where(n => i > 0)) rtf.Append(@"{\*\bkmkend ").Append(Escape(name)).Append('}');
                    foreach (var name in starts[i]) rtf.Append(@"{\*\bkmkstart ").Append(Escape(name)).Append('}');
                    rtf.Append(text[i] == '\n' ? "\\par\r\n" : Escape(text[i].ToString()));
                }
                rtf.Append('}');
            }
            foreach (var name in ends[text.Length]) rtf.Append(@"{\*\bkmkend ").Append(Escape(name)).Append('}');
            return rtf.Append('}').ToString();
        }

        static string Escape(string value)
        {
            var sb = new StringBuilder();
            foreach (var ch in value)
                if (ch == '\\' || ch == '{' || ch == '}') sb.Append('\\').Append(ch);
                else if (ch == '\t') sb.Append(@"\tab ");
                else if (ch < 128) sb.Append(ch);
                else sb.Append(@"\u").Append((short)ch).Append('?');
            return sb.ToString();
        }

        /// <summary>RTF read by the RichTextBox: its text, fonts and colours go into the document (it keeps no
        /// bookmarks or highlights, and names fonts by the families it found).</summary>
        void ReadRtf(string rtf)
        {
            using (var temp = new RichTextBox())
            {
                temp.Rtf = rtf;
                var text = temp.Text.Replace("\r\n", "\n").Replace('\r', '\n');
                // The RichTextBox ends the text with the last \par; the document's last paragraph has no mark.
                if (text.EndsWith("\n")) text = text.Substring(0, text.Length - 1);
                Document.AppendText(text);
                for (int i = 0; i < text.Length; i++)
                {
                    temp.Select(i, 1);
                    var font = temp.SelectionFont;
                    var props = Document.BeginUpdateCharacters(Document.CreateRange(i, 1));
                    if (font != null)
                    {
                        props.FontName = font.Name;
                        props.FontSize = font.SizeInPoints;
                        props.Bold = font.Bold;
                        props.Italic = font.Italic;
                        props.Underline = font.Underline ? UnderlineType.Single : UnderlineType.None;
                    }
                    if (temp.SelectionColor.ToArgb() != temp.ForeColor.ToArgb()) props.ForeColor = temp.SelectionColor;
                    Document.EndUpdateCharacters(props);
                }
            }
        }

        /// <summary>HTML: a paragraph per paragraph, a styled span per run, an anchor per bookmark.</summary>
        string WriteHtml()
        {
            var html = new StringBuilder("<!DOCTYPE html>\r\n<html><head><meta charset=\"utf-8\"></head><body>\r\n");
            var text = Document.RawText;
            var anchors = Document.Bookmarks.ToLookup(b => b.Range.Start.Offset, b => b.Name);
            foreach (var (pStart, pEnd) in ParagraphSpans())
            {
                html.Append("<p style=\"margin:0\">");
                if (pEnd > pStart)
                    foreach (var (start, length, f) in Document.Runs(pStart, pEnd))
                    {
                        var style = $"font-family:'{f.FontName}';font-size:{f.FontSize}pt";
                        if (f.Bold) style += ";font-weight:bold";
                        if (f.Italic) style += ";font-style:italic";
                        if (f.Underline != UnderlineType.None) style += ";text-decoration:underline";
                        if (!f.ForeColor.IsEmpty) style += ";color:#" + Hex(f.ForeColor);
                        if (!f.BackColor.IsEmpty && f.BackColor.A != 0) style += ";background-color:#" + Hex(f.BackColor);
                        html.Append("<span style=\"").Append(style).Append("\">");
                        for (int i = start; i < start + length; i++)
                        {
                            foreach (var name in anchors[i]) html.Append("<a name=\"").Append(WebUtility.HtmlEncode(name)).Append("\"></a>");
                            html.Append(WebUtility.HtmlEncode(text[i].ToString()));
                        }
                        html.Append("</span>");
                    }
                else
                {
                    foreach (var name in anchors[pStart]) html.Append("<a name=\"").Append(WebUtility.HtmlEncode(name)).Append("\"></a>");
                    html.Append("&nbsp;");
                }
                html.Append("</p>\r\n");
            }
            return html.Append("</body></html>\r\n").ToString();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing) { foreach (var f in fonts.Values) f.Dispose(); verticalScrollBar.Dispose(); }
            base.Dispose(disposing);
        }
    }
}
