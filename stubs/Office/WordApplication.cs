// Stand-in for Word's application, documents, selection and window (Microsoft.Office.Interop.Word):
// Word itself is a host program that cannot run here, so ApplicationClass keeps its documents in
// this process (WordModel.cs) and reads and writes real files (WordFiles.cs). Its window is a
// WinForms control (DocumentView) whose handle ApplicationClass.Hwnd gives, as Word's frame window
// handle would; it shows the active document's text and hands the user's selection back to Word.
// Undo keeps a snapshot of the main text before each change; an API call is one step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Vbe.Interop;

namespace Microsoft.Office.Interop.Word
{
    public class ApplicationClass : Application, Options, Dialogs
    {
        internal readonly List<DocumentImpl> Docs = new List<DocumentImpl>();
        internal DocumentImpl Active;
        private readonly CommandBarsImpl bars;
        private DocumentView view;
        private int created;
        internal Fmt CopiedFormat;
        /// <summary>What the print dialog printed, one entry a print-out (WordDialogs.cs).</summary>
        internal readonly List<string> PrintOuts = new List<string>();

        public ApplicationClass() { bars = new CommandBarsImpl(ExecuteMso); }

        public event ApplicationEvents4_DocumentChangeEventHandler DocumentChange;
        public event ApplicationEvents4_DocumentOpenEventHandler DocumentOpen;
        public event ApplicationEvents4_WindowSelectionChangeEventHandler WindowSelectionChange;
        public event ApplicationEvents4_DocumentBeforeSaveEventHandler DocumentBeforeSave;

        public Application Application => this;
        public string Name => "Microsoft Word";
        /// <summary>
        /// Version is a fixed value in this stub, while Word reports the version that is installed.
        /// </summary>
        public string Version => "16.0";
        public bool Visible { get; set; }
        public bool ScreenUpdating { get; set; } = true;
        public WdWindowState WindowState { get; set; }
        public Documents Documents => new DocumentsImpl(this);
        public Document ActiveDocument => Active ?? throw NoDocument();
        public Selection Selection => Active?.Sel;
        public Window ActiveWindow => (Active ?? throw NoDocument()).Win;
        public Options Options => this;
        public bool Pagination { get; set; } = true;
        public CommandBars CommandBars => bars;
        public Dialogs Dialogs => this;
        public Dialog this[WdWordDialog Index] => new WordDialog(this, Index);

        /// <summary>The handle of the window that shows the active document (created on first use, on the caller's thread).</summary>
        public int Hwnd
        {
            get
            {
                if (view == null) view = new DocumentView(this);
                return view.Handle.ToInt32();
            }
        }

        internal static COMException NoDocument() => new COMException("命令无效，因为没有打开的文档。", unchecked((int)0x800A1098));

        /// <summary>
        /// Activate does nothing in this stub, while Word's Activate brings Word's window to the
        /// front.
        /// </summary>
        public void Activate() { }
        public void ScreenRefresh() => Refresh();
        /// <summary>
        /// ShowClipboard does nothing in this stub, while Word shows its Clipboard pane.
        /// </summary>
        public void ShowClipboard() { }
        public float LinesToPoints(float Lines) => Lines * 12f;
        /// <summary>
        /// Run always throws in this stub, even for a macro that exists, while Word runs the named
        /// macro and returns its result.
        /// </summary>
        public object Run(string MacroName, params object[] args) =>
            throw new COMException("无法运行指定的宏: " + MacroName, unchecked((int)0x800A9C68));

        public int BuildKeyCode(WdKey Arg1, ref object Arg2, ref object Arg3, ref object Arg4) =>
            (int)Arg1 | Arg.Int(Arg2, 0) | Arg.Int(Arg3, 0) | Arg.Int(Arg4, 0);
        public int BuildKeyCode(WdKey Arg1, object Arg2 = null, object Arg3 = null, object Arg4 = null) =>
            BuildKeyCode(Arg1, ref Arg2, ref Arg3, ref Arg4);

        private readonly HashSet<int> disabledKeys = new HashSet<int>();
        private static readonly Dictionary<int, string> keyCommands = new Dictionary<int, string>
        {
            { (int)WdKey.wdKeyF1, "Help" }, { (int)WdKey.wdKeyF5, "EditGoTo" }, { (int)WdKey.wdKeyF7, "ToolsProofing" },
            { (int)WdKey.wdKeyF12, "FileSaveAs" }, { (int)WdKey.wdKeyEsc, "Cancel" }, { (int)WdKey.wdKeyW | (int)WdKey.wdKeyControl, "FileClose" },
            { (int)WdKey.wdKeyN | (int)WdKey.wdKeyControl | (int)WdKey.wdKeyShift, "NormalStyle" }
        };
        /// <summary>
        /// KeyCode2 is ignored in this stub, while Word uses it as the second key of a two-key
        /// shortcut. Command comes only from the small keyCommands table, so any other key gives an
        /// empty string here, unlike in Word.
        /// </summary>
        public KeyBinding get_FindKey(int KeyCode, ref object KeyCode2) => new KeyBindingImpl(this, KeyCode);
        public KeyBinding get_FindKey(int KeyCode) { object m = null; return get_FindKey(KeyCode, ref m); }

        private class KeyBindingImpl : KeyBinding
        {
            private readonly ApplicationClass app; private readonly int code;
            public KeyBindingImpl(ApplicationClass app, int code) { this.app = app; this.code = code; }
            public string Command => app.disabledKeys.Contains(code) || !keyCommands.TryGetValue(code, out var c) ? "" : c;
            public void Disable() => app.disabledKeys.Add(code);
        }

        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            foreach (var d in Docs.ToList()) d.Close(ref SaveChanges, ref OriginalFormat, ref RouteDocument);
            if (view != null) view.Gone();
        }
        public void Quit(ref object SaveChanges) { object m = null; Quit(ref SaveChanges, ref m, ref m); }
        public void Quit(object SaveChanges = null, object OriginalFormat = null, object RouteDocument = null) => Quit(ref SaveChanges, ref OriginalFormat, ref RouteDocument);

        private void ExecuteMso(string id)
        {
            var sel = (Active ?? throw NoDocument()).Sel;
            switch (id)
            {
                case "Copy": sel.Range.Copy(); break;
                case "Cut": sel.Range.Cut(); break;
                case "Paste": sel.Range.Paste(); break;
                case "FormatPainter": sel.CopyFormat(); break;
                default: throw new COMException("未知的命令: " + id, unchecked((int)0x80070057));
            }
        }

        internal DocumentImpl Open(string path, bool add)
        {
            var doc = new DocumentImpl(this, add ? null : Path.GetFullPath(path), ++created);
            if (!add) WordFiles.Load(doc, doc.FullName);
            doc.UndoClear();
            doc.Saved = true;
            Docs.Add(doc);
            Active = doc;
            if (!add) DocumentOpen?.Invoke(doc);
            DocumentChange?.Invoke();
            Refresh();
            return doc;
        }

        internal void Closed(DocumentImpl doc)
        {
            Docs.Remove(doc);
            if (Active == doc) Active = Docs.LastOrDefault();
            DocumentChange?.Invoke();
            Refresh();
        }

        internal bool BeforeSave(DocumentImpl doc)
        {
            bool ui = false, cancel = false;
            DocumentBeforeSave?.Invoke(doc, ref ui, ref cancel);
            return !cancel;
        }

        internal void SelectionChanged(DocumentImpl doc) { if (doc == Active) { WindowSelectionChange?.Invoke(doc.Sel); Refresh(); } }
        /// <summary>Runs a dialog on the thread of the form that shows Word's window (on the caller's while no form holds it).</summary>
        internal T OnUi<T>(Func<T> run) => view?.FindForm() != null && view.InvokeRequired ? (T)view.Invoke(run) : run();
        internal void Refresh() => view?.Show(Active);
        internal void Scroll(int pos) => view?.ScrollTo(pos);
    }

    internal class DocumentsImpl : Documents
    {
        private readonly ApplicationClass app;
        internal DocumentsImpl(ApplicationClass app) { this.app = app; }
        public int Count => app.Docs.Count;
        public IEnumerator GetEnumerator() => app.Docs.ToList().GetEnumerator();
        /// <summary>
        /// Of all these arguments, the stub reads only FileName. ReadOnly, the passwords, Visible,
        /// Format and the rest are ignored, while Word honours them.
        /// </summary>
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles, ref object PasswordDocument,
            ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument, ref object WritePasswordTemplate, ref object Format,
            ref object Encoding, ref object Visible, ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            var path = Arg.Str(FileName);
            if (path == null || !File.Exists(path)) throw new COMException("找不到文件: " + path, unchecked((int)0x800A1436));
            var full = Path.GetFullPath(path);
            return (Document)app.Docs.FirstOrDefault(d => d.FullName == full) ?? app.Open(full, false);
        }
        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible) => app.Open(null, true);
    }

    internal class DocumentImpl : Document, PageSetup, WebOptions
    {
        internal readonly ApplicationClass App;
        internal readonly Story Main, Header, Footer;
        internal readonly SelectionImpl Sel;
        internal readonly WindowImpl Win;
        internal readonly List<BookmarkImpl> Marks = new List<BookmarkImpl>();
        internal readonly List<CommentImpl> Notes = new List<CommentImpl>();
        internal readonly List<FieldImpl> Fields = new List<FieldImpl>();
        private readonly Stack<Tuple<string, List<Fmt>>> undo = new Stack<Tuple<string, List<Fmt>>>(), redo = new Stack<Tuple<string, List<Fmt>>>();
        private int group; private bool grouped, restoring;

        internal DocumentImpl(ApplicationClass app, string path, int number)
        {
            App = app;
            FullName = path ?? "文档" + number;
            Main = new Story(this); Header = new Story(this); Footer = new Story(this);
            Sel = new SelectionImpl(this);
            Win = new WindowImpl(this);
        }

        public string Name => Path.GetFileName(FullName);
        public string FullName { get; private set; }
        public Application Application => App;
        public Range Content => new RangeImpl(Main, 0, Main.Length);
        public Range Range(ref object Start, ref object End) => new RangeImpl(Main, Arg.Int(Start, 0), Arg.Int(End, Main.Length));
        public Paragraphs Paragraphs => new ParagraphsImpl(Main, 0, Main.Length);
        public Characters Characters => new ListColl(Enumerable.Range(0, Main.Length).Select(i => new RangeImpl(Main, i, i + 1)).ToList());
        public Bookmarks Bookmarks => new BookmarksImpl(this);
        public Comments Comments => new CommentsImpl(this);
        public Sections Sections => new SectionsImpl(this);
        public InlineShapes InlineShapes => new InlineShapesImpl(this);
        public Window ActiveWindow => Win;
        public CommandBars CommandBars => App.CommandBars;
        public PageSetup PageSetup => this;
        public WebOptions WebOptions => this;
        /// <summary>
        /// VBProject always throws in this stub, while Word throws this error only when
        /// programmatic access to the VBA project is not trusted.
        /// </summary>
        public VBProject VBProject => throw new COMException("不信任到 Visual Basic Project 的程序访问", unchecked((int)0x800A17EC));
        public WdSaveFormat SaveFormat { get; private set; } = WdSaveFormat.wdFormatDocumentDefault;
        public string WordOpenXML => WordFiles.MainXml(this);
        public bool Saved { get; set; }
        public bool SpellingChecked { get; set; }
        public bool ShowSpellingErrors { get; set; }
        public bool GrammarChecked { get; set; }
        /// <summary>
        /// SpellingErrors is always empty in this stub, while Word lists the misspelt ranges.
        /// </summary>
        public ProofreadingErrors SpellingErrors => new ListColl(new Range[0]);
        public ContentControls ContentControls => new ListColl(new ContentControl[0]);
        public float LeftMargin { get; set; } = 90f;
        public float PageWidth { get; set; } = 595.3f;
        public MsoEncoding Encoding { get; set; } = MsoEncoding.msoEncodingUTF8;

        public void Select() => Sel.Set(Main, 0, Main.Length);
        public void Repaginate() => UpdateFields();
        /// <summary>
        /// Statistic is ignored and the page count is always returned in this stub, while Word
        /// returns the statistic asked for, such as words or lines.
        /// </summary>
        public int ComputeStatistics(WdStatistic Statistic, ref object IncludeFootnotesAndEndnotes) => Main.PageStarts().Count;

        internal string FieldText(WdFieldType type, RangeImpl at) =>
            (type == WdFieldType.wdFieldNumPages ? Main.PageStarts().Count : at.S == Main ? Main.PageOf(at.s) : 1).ToString();

        internal void UpdateFields()
        {
            BeginGroup();
            foreach (var f in Fields.Where(f => f.R.e > f.R.s).ToList())
            {
                var text = FieldText(f.Type, f.R);
                if (f.R.Text != text) f.R.Text = text;
            }
            EndGroup();
        }

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password, ref object AddToRecentFiles,
            ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat,
            ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding, ref object InsertLineBreaks, ref object AllowSubstitutions,
            ref object LineEnding, ref object AddBiDiMarks)
        {
            var path = Path.GetFullPath(Arg.Str(FileName) ?? FullName);
            var format = Arg.Given(FileFormat) ? (WdSaveFormat)Convert.ToInt32(FileFormat) : WordFiles.FormatOf(path);
            if (!App.BeforeSave(this)) return;
            UpdateFields();
            WordFiles.Save(this, path, format);
            if (format == WdSaveFormat.wdFormatPDF) return;   // an export: the document keeps its name
            FullName = path;
            SaveFormat = format;
            Saved = true;
        }

        public void Save()
        {
            if (!File.Exists(FullName) && !Path.IsPathRooted(FullName)) throw new COMException("文档尚未保存过，没有文件名。", unchecked((int)0x800A11FD));
            object path = FullName, format = SaveFormat, m = null;
            SaveAs(ref path, ref format, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m);
        }

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            if (Arg.Bool(SaveChanges, false) && !Saved && Path.IsPathRooted(FullName)) Save();
            App.Closed(this);
        }

        // Undo: each API call that changes the main text or its formats is one step.
        internal void BeforeEdit(Story s)
        {
            Saved = false;
            // Only changes to the main text are recorded for undo in this stub. Edits to the
            // header, footer or comments cannot be undone here, while Word's undo covers them as
            // well.
            if (s != Main || restoring || (group > 0 && grouped)) return;
            grouped = group > 0;
            undo.Push(Snapshot());
            redo.Clear();
        }
        internal void BeginGroup() { if (group++ == 0) grouped = false; }
        internal void EndGroup() => group--;
        internal void Changed(Story s) { if (s == Main) App.Refresh(); }
        private Tuple<string, List<Fmt>> Snapshot() => Tuple.Create(Main.T.ToString(), new List<Fmt>(Main.F));

        private void Restore(Tuple<string, List<Fmt>> snap)
        {
            restoring = true;
            try
            {
                string cur = Main.T.ToString(), old = snap.Item1;
                int p = 0, max = Math.Min(cur.Length, old.Length);
                while (p < max && cur[p] == old[p]) p++;
                int q = 0;
                while (q < max - p && cur[cur.Length - 1 - q] == old[old.Length - 1 - q]) q++;
                Main.T.Remove(p, cur.Length - q - p).Insert(p, old.Substring(p, old.Length - q - p));
                Main.Shift(p, cur.Length - q, old.Length - q - p, null);
                Main.F = new List<Fmt>(snap.Item2);
                Saved = false;
                Changed(Main);
            }
            finally { restoring = false; }
        }

        private bool Step(Stack<Tuple<string, List<Fmt>>> from, Stack<Tuple<string, List<Fmt>>> to, object times)
        {
            int n = Arg.Int(times, 1);
            bool any = false;
            for (; n > 0 && from.Count > 0; n--) { to.Push(Snapshot()); Restore(from.Pop()); any = true; }
            return any;
        }
        public bool Undo(ref object Times) => Step(undo, redo, Times);
        public bool Redo(ref object Times) => Step(redo, undo, Times);
        public void UndoClear() { undo.Clear(); redo.Clear(); }
    }

    internal class ListColl : Characters, ProofreadingErrors, ContentControls
    {
        private readonly IList items;
        internal ListColl(IList items) { this.items = items; }
        public int Count => items.Count;
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    /// <summary>Bookmarks, listed by name as Word lists them.</summary>
    internal class BookmarksImpl : Bookmarks
    {
        private readonly DocumentImpl d;
        internal BookmarksImpl(DocumentImpl d) { this.d = d; }
        public int Count => d.Marks.Count;
        public Bookmark this[object Index] =>
            Index is int i ? Sorted()[i - 1] : d.Marks.FirstOrDefault(b => b.Name == (string)Index) ?? throw new COMException("集合中所需的成员不存在。", unchecked((int)0x800A16B1));
        public Bookmark Add(string Name, ref object Range)
        {
            var r = Range as RangeImpl ?? (RangeImpl)d.Sel.Range;
            d.Marks.RemoveAll(b => b.Name == Name);
            var b2 = new BookmarkImpl(d, Name, new RangeImpl(r.S, r.s, r.e));
            d.Marks.Add(b2);
            return b2;
        }
        public bool Exists(string Name) => d.Marks.Any(b => b.Name == Name);
        private List<BookmarkImpl> Sorted() => d.Marks.OrderBy(b => b.Name, StringComparer.Ordinal).ToList();
        public IEnumerator GetEnumerator() => Sorted().GetEnumerator();
    }

    /// <summary>Comments, listed by position.</summary>
    internal class CommentsImpl : Comments
    {
        private readonly DocumentImpl d;
        internal CommentsImpl(DocumentImpl d) { this.d = d; }
        public int Count => d.Notes.Count;
        public Comment Add(Range Range, ref object Text)
        {
            var r = (RangeImpl)Range;
            var c = new CommentImpl(d, new RangeImpl(d.Main, r.s, r.e));
            c.Range.Text = Arg.Str(Text) ?? "";
            d.Notes.Add(c);
            return c;
        }
        public IEnumerator GetEnumerator() => d.Notes.OrderBy(c => c.R.s).ToList().GetEnumerator();
    }

    /// <summary>One section, with one header and one footer.</summary>
    internal class SectionsImpl : Sections, Section
    {
        private readonly DocumentImpl d;
        internal SectionsImpl(DocumentImpl d) { this.d = d; }
        /// <summary>
        /// There is always exactly one section in this stub, while Word counts the sections that
        /// section breaks make.
        /// </summary>
        public int Count => 1;
        public Section this[int Index] => Index == 1 ? this : throw new COMException("集合中所需的成员不存在。", unchecked((int)0x800A16B1));
        public IEnumerator GetEnumerator() => new Section[] { this }.GetEnumerator();
        public HeadersFooters Headers => new HeaderFooterImpl(d.Header);
        public HeadersFooters Footers => new HeaderFooterImpl(d.Footer);
    }

    /// <summary>Pictures stand in the text as one character, U+0001, as inline objects do in Word's text.</summary>
    internal class InlineShapesImpl : InlineShapes
    {
        private readonly DocumentImpl d;
        internal InlineShapesImpl(DocumentImpl d) { this.d = d; }
        private List<PictureImpl> All => Enumerable.Range(0, d.Main.Length).Where(i => d.Main.T[i] == '\u0001').Select(i => new PictureImpl(new RangeImpl(d.Main, i, i + 1))).ToList();
        public int Count => All.Count;
        public IEnumerator GetEnumerator() => All.GetEnumerator();
        public InlineShape AddPicture(string FileName, ref object LinkToFile, ref object SaveWithDocument, ref object Range)
        {
            if (!File.Exists(FileName)) throw new COMException("找不到文件: " + FileName, unchecked((int)0x800A1436));
            var at = Range as RangeImpl ?? (RangeImpl)d.Sel.Range;
            return new PictureImpl(new RangeImpl(at.S, at.s, at.e) { Text = "\u0001" });
        }
    }

    internal class BookmarkImpl : Bookmark
    {
        private readonly DocumentImpl doc;
        internal readonly RangeImpl R;
        internal BookmarkImpl(DocumentImpl doc, string name, RangeImpl r) { this.doc = doc; Name = name; R = r; }
        public string Name { get; }
        public int Start { get => R.Start; set => R.Start = value; }
        public int End { get => R.End; set => R.End = value; }
        public Range Range => new RangeImpl(R.S, R.s, R.e);
        public void Delete() => doc.Marks.Remove(this);
    }

    internal class CommentImpl : Comment
    {
        private readonly DocumentImpl doc;
        internal readonly RangeImpl R;
        internal readonly Story Text;
        internal CommentImpl(DocumentImpl doc, RangeImpl scope) { this.doc = doc; R = scope; Text = new Story(doc); }
        /// <summary>The comment's own text, without its closing paragraph mark.</summary>
        public Range Range => new RangeImpl(Text, 0, Text.Length - 1);
        public Range Scope => new RangeImpl(R.S, R.s, R.e);
        public string Author { get; set; } = Environment.UserName;
        public void Delete() => doc.Notes.Remove(this);
    }

    internal class HeaderFooterImpl : HeadersFooters, HeaderFooter, Shapes
    {
        private readonly Story story;
        internal HeaderFooterImpl(Story story) { this.story = story; }
        /// <summary>
        /// Index is ignored in this stub, so the first-page, even-page and primary header or footer
        /// are all one story, while Word keeps them apart.
        /// </summary>
        public HeaderFooter this[WdHeaderFooterIndex Index] => this;
        /// <summary>The header or footer text, without its closing paragraph mark.</summary>
        public Range Range => new RangeImpl(story, 0, story.Length - 1);
        public Shapes Shapes => this;
        public int Count => story.T.ToString().Count(c => c == '\u0001');
        public Shape AddPicture(string FileName, ref object LinkToFile, ref object SaveWithDocument, ref object Left, ref object Top,
            ref object Width, ref object Height, ref object Anchor)
        {
            if (!File.Exists(FileName)) throw new COMException("找不到文件: " + FileName, unchecked((int)0x800A1436));
            return new PictureImpl(new RangeImpl(story, story.Length - 1, story.Length - 1) { Text = "\u0001" });
        }
    }

    internal class PictureImpl : InlineShape, Shape, WrapFormat
    {
        private readonly RangeImpl r;
        internal PictureImpl(RangeImpl r) { this.r = r; }
        public Range Range => new RangeImpl(r.S, r.s, r.e);
        public void Select() => r.Select();
        public Shape ConvertToShape() { Type = WdWrapType.wdWrapSquare; return this; }
        public WrapFormat WrapFormat => this;
        public WdWrapType Type { get; set; } = WdWrapType.wdWrapInline;
    }

    internal class SelectionImpl : Selection
    {
        private readonly DocumentImpl doc;
        internal RangeImpl R;
        internal SelectionImpl(DocumentImpl doc) { this.doc = doc; R = new RangeImpl(doc.Main, 0, 0); }

        internal void Set(Story s, int a, int b)
        {
            if (R.S != s) R = new RangeImpl(s, a, b); else R.SetRange(a, b);
            doc.App.SelectionChanged(doc);
        }
        /// <summary>A field put where the cursor stands leaves the cursor after it, as when typed.</summary>
        internal void AfterField(RangeImpl field)
        {
            if (R.S == field.S && R.s == field.s && R.e <= field.e) { R.s = R.e = field.e; }
        }

        public Range Range => new RangeImpl(R.S, R.s, R.e);
        public int Start { get => R.s; set => Set(R.S, value, Math.Max(value, R.e)); }
        public int End { get => R.e; set => Set(R.S, Math.Min(R.s, value), value); }
        public string Text { get => R.Text; set => R.Text = value; }
        /// <summary>
        /// Assigning Font or ParagraphFormat to the selection does nothing in this stub, while Word
        /// applies the assigned formats to it.
        /// </summary>
        public Font Font { get => new FontImpl(R); set { } }
        public ParagraphFormat ParagraphFormat { get => new ParaFormatImpl(R); set { } }
        public Paragraphs Paragraphs => R.Paragraphs;
        public Fields Fields => new FieldsImpl(R);
        public WdLanguageID LanguageID { get; set; } = WdLanguageID.wdSimplifiedChinese;
        public void SetRange(int Start, int End) => Set(R.S, Start, End);
        public void TypeText(string Text) { R.Text = Text; R.s = R.e; doc.App.SelectionChanged(doc); }
        public void CopyAsPicture() => R.Copy();
        public void CopyFormat() => doc.App.CopiedFormat = R.S.F[Math.Min(R.s, R.S.Length - 1)].Clone();
        public void PasteFormat()
        {
            var f = doc.App.CopiedFormat;
            if (f == null) return;
            R.S.Format(R.s, R.e, c => { var p = c.P; f.P = null; CopyInto(f, c); c.P = p; });
        }
        private static void CopyInto(Fmt from, Fmt to)
        {
            to.Name = from.Name; to.Size = from.Size; to.Bold = from.Bold; to.Italic = from.Italic; to.Strike = from.Strike; to.DStrike = from.DStrike;
            to.Sub = from.Sub; to.Sup = from.Sup; to.Underline = from.Underline; to.Color = from.Color; to.Shade = from.Shade; to.Highlight = from.Highlight;
        }
    }

    internal class WindowImpl : Window, View, Pane, Zoom
    {
        private readonly DocumentImpl doc;
        private int mainStart, mainEnd;
        private WdSeekView seek;
        internal WindowImpl(DocumentImpl doc) { this.doc = doc; }
        public Selection Selection => doc.Sel;
        public View View => this;
        public Pane ActivePane => this;
        public void ScrollIntoView(object obj, ref object Start) { if (obj is RangeImpl r && r.S == doc.Main) doc.App.Scroll(r.s); }
        public WdViewType Type { get; set; } = WdViewType.wdPrintView;
        public bool ShowComments { get; set; } = true;
        public float RevisionsBalloonWidth { get; set; } = 180f;
        public Zoom Zoom => this;
        public int Percentage { get; set; } = 100;
        /// <summary>Moves the cursor into the header, the footer or back to where it was in the main text.</summary>
        public WdSeekView SeekView
        {
            get => seek;
            set
            {
                if (seek == WdSeekView.wdSeekMainDocument) { mainStart = doc.Sel.R.s; mainEnd = doc.Sel.R.e; }
                seek = value;
                if (value == WdSeekView.wdSeekCurrentPageHeader) doc.Sel.Set(doc.Header, 0, 0);
                else if (value == WdSeekView.wdSeekCurrentPageFooter) doc.Sel.Set(doc.Footer, 0, 0);
                else doc.Sel.Set(doc.Main, mainStart, mainEnd);
            }
        }
    }

    /// <summary>Word's window: the active document's text, read-only; clicking or selecting in it moves Word's selection.</summary>
    internal class DocumentView : TextBox
    {
        private readonly ApplicationClass app;
        private DocumentImpl shown;
        internal DocumentView(ApplicationClass app)
        {
            this.app = app;
            Multiline = true; ReadOnly = true; ScrollBars = ScrollBars.Both; WordWrap = true;
            MouseUp += (s, e) => Pick();
            KeyUp += (s, e) => Pick();
        }
        private void OnUi(Action a) { if (!IsHandleCreated || IsDisposed) return; if (InvokeRequired) BeginInvoke(a); else a(); }
        // The box shows "\r" as a line break of two characters, so offsets are mapped both ways.
        private int ToBox(string t, int pos) => pos + t.Take(Math.Min(pos, t.Length)).Count(c => c == '\r');
        private int FromBox(string t, int pos) { int i = 0, b = 0; while (i < t.Length && b < pos) { b += t[i] == '\r' ? 2 : 1; i++; } return i; }
        internal void Show(DocumentImpl doc)
        {
            var text = doc?.Main.T.ToString() ?? "";
            var sel = doc?.Sel.R;
            OnUi(() =>
            {
                shown = doc;
                Text = text.Replace("\r", "\r\n");
                if (sel != null && sel.S == doc.Main) Select(ToBox(text, sel.s), ToBox(text, sel.e) - ToBox(text, sel.s));
            });
        }
        internal void ScrollTo(int pos) => OnUi(() => { if (shown != null) { SelectionStart = ToBox(shown.Main.T.ToString(), pos); ScrollToCaret(); } });
        internal void Gone() => OnUi(() => { shown = null; Text = ""; });
        private void Pick()
        {
            if (shown == null || shown.Sel.R.S != shown.Main) return;
            var t = shown.Main.T.ToString();
            int a = FromBox(t, SelectionStart), b = FromBox(t, SelectionStart + SelectionLength);
            if (a != shown.Sel.R.s || b != shown.Sel.R.e) shown.Sel.Set(shown.Main, a, b);
        }
    }
}
