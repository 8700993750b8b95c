// Stand-in for DevExpress.XtraRichEdit.API.Native (the DevExpress rich-edit document API): a
// document of text with per-character formatting (font, size, bold, italic, underline, fore and back
// colour) and named bookmarks. Paragraphs are the pieces between paragraph marks (one position each,
// "\r\n" in text read out). Positions and ranges handed out follow later edits: text inserted before
// a position moves it, text deleted around it pulls it to the deletion point, and a bookmark whose
// whole text is deleted is dropped. RichEditControl shows the document and passes the user's typing
// back into it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;

namespace DevExpress.XtraRichEdit.API.Native
{
    public enum UpdateDocVariablesBeforePrint { Auto = 0, Always = 1, Never = 2 }
    public enum UnderlineType { None = 0, Single = 1, Double = 3 }

    /// <summary>A place in the document; moves with edits before it.</summary>
    public class DocumentPosition : IComparable<DocumentPosition>
    {
        internal int Offset;
        /// <summary>True for a range's start: text inserted exactly here goes before it and moves it.</summary>
        internal readonly bool MovesWithInsert;

        internal DocumentPosition(int offset, bool movesWithInsert) { Offset = offset; MovesWithInsert = movesWithInsert; }

        public int ToInt() => Offset;
        public int CompareTo(DocumentPosition other) => Offset.CompareTo(other.Offset);
        public override string ToString() => Offset.ToString();
        public static bool operator <(DocumentPosition a, DocumentPosition b) => a.Offset < b.Offset;
        public static bool operator >(DocumentPosition a, DocumentPosition b) => a.Offset > b.Offset;
        public static bool operator <=(DocumentPosition a, DocumentPosition b) => a.Offset <= b.Offset;
        public static bool operator >=(DocumentPosition a, DocumentPosition b) => a.Offset >= b.Offset;
    }

    public class DocumentRange
    {
        internal DocumentRange(DocumentPosition start, DocumentPosition end) { Start = start; End = end; }
        public DocumentPosition Start { get; }
        public DocumentPosition End { get; }
        public int Length => Math.Max(0, End.Offset - Start.Offset);
        public bool Contains(DocumentPosition pos) => pos.Offset >= Start.Offset && pos.Offset <= End.Offset;
        public override string ToString() => $"[{Start}, {End})";
    }

    public class Bookmark
    {
        internal Bookmark(string name, DocumentRange range) { Name = name; Range = range; }
        public string Name { get; }
        public DocumentRange Range { get; }
    }

    public class BookmarkCollection : IEnumerable<Bookmark>
    {
        readonly Document document;
        internal readonly List<Bookmark> List = new List<Bookmark>();
        internal BookmarkCollection(Document document) { this.document = document; }

        public int Count => List.Count;
        public Bookmark this[int index] => List[index];
        /// <summary>The bookmark of that name, or null.</summary>
        public Bookmark this[string name] => List.FirstOrDefault(b => b.Name == name);
        public Bookmark Create(DocumentRange range, string name) => document.CreateBookmark(range, name);
        public void Remove(Bookmark bookmark) => List.Remove(bookmark);
        public IEnumerator<Bookmark> GetEnumerator() => List.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The formatting of one character; equal formats make one run.</summary>
    internal sealed class CharFormat : IEquatable<CharFormat>
    {
        public string FontName = "Microsoft Sans Serif";
        public float FontSize = 10F;
        public bool Bold, Italic;
        public UnderlineType Underline;
        public Color ForeColor = Color.Empty, BackColor = Color.Empty;

        public CharFormat Clone() => (CharFormat)MemberwiseClone();

        public bool Equals(CharFormat o) => o != null && FontName == o.FontName && FontSize == o.FontSize && Bold == o.Bold
            && Italic == o.Italic && Underline == o.Underline && ForeColor.ToArgb() == o.ForeColor.ToArgb() && BackColor.ToArgb() == o.BackColor.ToArgb();
        public override bool Equals(object obj) => Equals(obj as CharFormat);
        public override int GetHashCode() => (FontName?.GetHashCode() ?? 0) ^ FontSize.GetHashCode() ^ ForeColor.ToArgb() ^ (BackColor.ToArgb() << 1) ^ (Bold ? 1 : 0);
    }

    /// <summary>Formatting of a range (or the document's default): read gives the range's common value or null;
    /// what is set applies at Document.EndUpdateCharacters (at once for the defaults).</summary>
    public class CharacterProperties
    {
        readonly Document document;
        internal readonly DocumentRange Range;
        internal readonly CharFormat Changes = new CharFormat();
        internal readonly HashSet<string> Set = new HashSet<string>();

        internal CharacterProperties(Document document, DocumentRange range) { this.document = document; Range = range; }

        T? Common<T>(Func<CharFormat, T> read) where T : struct
        {
            var values = document.FormatsOf(Range).Select(read).Distinct().Take(2).ToList();
            return values.Count == 1 ? values[0] : (T?)null;
        }

        void Change(string name, Action<CharFormat> apply)
        {
            apply(Changes);
            Set.Add(name);
            if (Range == null) apply(document.DefaultFormat);
        }

        public string FontName
        {
            get { var v = document.FormatsOf(Range).Select(f => f.FontName).Distinct().Take(2).ToList(); return v.Count == 1 ? v[0] : null; }
            set => Change(nameof(FontName), f => f.FontName = value);
        }
        public float? FontSize { get => Common(f => f.FontSize); set => Change(nameof(FontSize), f => f.FontSize = value ?? f.FontSize); }
        public bool? Bold { get => Common(f => f.Bold); set => Change(nameof(Bold), f => f.Bold = value ?? false); }
        public bool? Italic { get => Common(f => f.Italic); set => Change(nameof(Italic), f => f.Italic = value ?? false); }
        public UnderlineType? Underline { get => Common(f => f.Underline); set => Change(nameof(Underline), f => f.Underline = value ?? UnderlineType.None); }
        public Color? ForeColor { get => Common(f => f.ForeColor); set => Change(nameof(ForeColor), f => f.ForeColor = value ?? Color.Empty); }
        public Color? BackColor { get => Common(f => f.BackColor); set => Change(nameof(BackColor), f => f.BackColor = value ?? Color.Empty); }

        internal CharFormat ApplyTo(CharFormat format)
        {
            var f = format.Clone();
            foreach (var name in Set)
                switch (name)
                {
                    case nameof(FontName): f.FontName = Changes.FontName; break;
                    case nameof(FontSize): f.FontSize = Changes.FontSize; break;
                    case nameof(Bold): f.Bold = Changes.Bold; break;
                    case nameof(Italic): f.Italic = Changes.Italic; break;
                    case nameof(Underline): f.Underline = Changes.Underline; break;
                    case nameof(ForeColor): f.ForeColor = Changes.ForeColor; break;
                    case nameof(BackColor): f.BackColor = Changes.BackColor; break;
                }
            return f;
        }
    }

    public class Paragraph
    {
        internal Paragraph(int index, DocumentRange range) { Index = index; Range = range; }
        public int Index { get; }
        /// <summary>The paragraph's text, without its paragraph mark.</summary>
        public DocumentRange Range { get; }
    }

    public class ParagraphCollection : IEnumerable<Paragraph>
    {
        readonly Document document;
        internal ParagraphCollection(Document document) { this.document = document; }

        public Paragraph this[int index] => this.ElementAt(index);

        /// <summary>Adds a paragraph mark at the end: a new, empty last paragraph.</summary>
        public Paragraph Append()
        {
            document.AppendText("\n");
            return this.Last();
        }

        public IEnumerator<Paragraph> GetEnumerator()
        {
            var text = document.RawText;
            int start = 0, index = 0;
            for (int i = 0; i <= text.Length; i++)
            {
                if (i < text.Length && text[i] != '\n') continue;
                yield return new Paragraph(index++, document.CreateRange(start, i - start));
                start = i + 1;
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SectionMargins
    {
        internal event EventHandler Changed;
        float left, top, right, bottom;
        public float Left { get => left; set { left = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public float Top { get => top; set { top = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public float Right { get => right; set { right = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public float Bottom { get => bottom; set { bottom = value; Changed?.Invoke(this, EventArgs.Empty); } }
    }

    public class Section
    {
        public SectionMargins Margins { get; } = new SectionMargins();
    }

    /// <summary>What shows a document: it is told of every change made through the API.</summary>
    internal interface IDocumentView
    {
        void TextReplaced(int start, int removed, string text, IList<CharFormat> formats);
        void Formatted(int start, IList<CharFormat> formats);
        int SelectionStart { get; }
        int SelectionLength { get; }
        void Select(int start, int length);
    }

    public class Document
    {
        readonly StringBuilder text = new StringBuilder();
        readonly List<CharFormat> formats = new List<CharFormat>();
        readonly List<WeakReference<DocumentPosition>> positions = new List<WeakReference<DocumentPosition>>();
        int pruneAt = 256;
        int selectionStart, selectionLength;
        internal IDocumentView View;
        internal CharFormat DefaultFormat = new CharFormat();

        /// <summary>
        /// In this stub Document is a class that any code can construct with new, unlike
        /// DevExpress, where Document is an interface and a document is only obtained from a
        /// control or a document server.
        /// </summary>
        public Document()
        {
            Bookmarks = new BookmarkCollection(this);
            Paragraphs = new ParagraphCollection(this);
            Sections = new List<Section> { new Section() };
            DefaultCharacterProperties = new CharacterProperties(this, null);
        }

        public BookmarkCollection Bookmarks { get; }
        public ParagraphCollection Paragraphs { get; }
        public IList<Section> Sections { get; }
        public CharacterProperties DefaultCharacterProperties { get; }
        public UpdateDocVariablesBeforePrint UpdateDocVariablesBeforePrint { get; set; }
        /// <summary>Raised after every change of the text.</summary>
        public event EventHandler ContentChanged;

        internal string RawText => text.ToString();
        public int Length => text.Length;
        /// <summary>The whole text, paragraph marks as "\r\n".</summary>
        public string Text => RawText.Replace("\n", "\r\n");
        public DocumentRange Range => CreateRange(0, text.Length);

        public DocumentRange Selection
        {
            get => View != null ? CreateRange(View.SelectionStart, View.SelectionLength) : CreateRange(selectionStart, selectionLength);
            set { selectionStart = value.Start.Offset; selectionLength = value.Length; View?.Select(selectionStart, selectionLength); }
        }

        public DocumentPosition CaretPosition
        {
            get => CreatePosition(View != null ? View.SelectionStart + View.SelectionLength : selectionStart + selectionLength, false);
            set { selectionStart = Clamp(value.Offset); selectionLength = 0; View?.Select(selectionStart, 0); }
        }

        public DocumentPosition CreatePosition(int offset) => CreatePosition(offset, false);

        internal DocumentPosition CreatePosition(int offset, bool movesWithInsert)
        {
            var p = new DocumentPosition(Clamp(offset), movesWithInsert);
            positions.Add(new WeakReference<DocumentPosition>(p));
            if (positions.Count > pruneAt)
            {
                positions.RemoveAll(w => !w.TryGetTarget(out _));
                pruneAt = Math.Max(256, positions.Count * 2);
            }
            return p;
        }

        /// <summary>A range that follows edits; an empty one stays where it is when text is inserted at it.</summary>
        public DocumentRange CreateRange(int start, int length)
        {
            start = Clamp(start);
            int end = Clamp(start + Math.Max(0, length));
            return new DocumentRange(CreatePosition(start, end > start), CreatePosition(end, false));
        }

        public DocumentRange CreateRange(DocumentPosition start, int length) => CreateRange(start.Offset, length);

        int Clamp(int offset) => Math.Max(0, Math.Min(text.Length, offset));

        public string GetText(DocumentRange range)
        {
            int start = Clamp(range.Start.Offset), end = Math.Max(start, Clamp(range.End.Offset));
            return text.ToString(start, end - start).Replace("\n", "\r\n");
        }

        public DocumentRange AppendText(string value) => Insert(text.Length, value, DefaultFormat);

        /// <summary>Inserts text at a position; it takes the formatting of the character before it.</summary>
        public DocumentRange InsertText(DocumentPosition pos, string value)
        {
            int at = Clamp(pos.Offset);
            return Insert(at, value, at > 0 ? formats[at - 1] : DefaultFormat);
        }

        public void Delete(DocumentRange range) => Replace(range, string.Empty);

        /// <summary>Puts text in place of the range's text, formatted as the range's first character;
        /// the range then covers the new text.</summary>
        public DocumentRange Replace(DocumentRange range, string value)
        {
            int start = Clamp(range.Start.Offset), end = Math.Max(start, Clamp(range.End.Offset));
            var format = start < formats.Count && end > start ? formats[start] : start > 0 ? formats[start - 1] : DefaultFormat;
            value = Normalize(value);
            Change(start, end - start, value, Enumerable.Repeat(format, value.Length).ToList(), true);
            range.Start.Offset = start;
            range.End.Offset = start + value.Length;
            return range;
        }

        public Bookmark CreateBookmark(DocumentRange range, string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("A bookmark needs a name.", nameof(name));
            if (Bookmarks[name] != null) throw new ArgumentException("A bookmark named '" + name + "' already exists.", nameof(name));
            var bookmark = new Bookmark(name, CreateRange(range.Start.Offset, range.Length));
            Bookmarks.List.Add(bookmark);
            return bookmark;
        }

        public CharacterProperties BeginUpdateCharacters(DocumentRange range) => new CharacterProperties(this, range);
        public CharacterProperties BeginUpdateCharacters(DocumentPosition start, int length) => BeginUpdateCharacters(CreateRange(start.Offset, length));

        public void EndUpdateCharacters(CharacterProperties properties)
        {
            if (properties.Range == null) return;
            int start = Clamp(properties.Range.Start.Offset), end = Clamp(properties.Range.End.Offset);
            for (int i = start; i < end; i++) formats[i] = properties.ApplyTo(formats[i]);
            if (end > start) View?.Formatted(start, formats.GetRange(start, end - start));
        }

        internal IEnumerable<CharFormat> FormatsOf(DocumentRange range)
        {
            if (range == null) return new[] { DefaultFormat };
            int start = Clamp(range.Start.Offset), end = Clamp(range.End.Offset);
            return end > start ? formats.GetRange(start, end - start) : new List<CharFormat> { start > 0 ? formats[start - 1] : DefaultFormat };
        }

        /// <summary>Runs of equal formatting: (start, length, format).</summary>
        internal IEnumerable<(int Start, int Length, CharFormat Format)> Runs(int from, int to)
        {
            int start = from;
            for (int i = from + 1; i <= to; i++)
                if (i == to || !formats[i].Equals(formats[start]))
                {
                    yield return (start, i - start, formats[start]);
                    start = i;
                }
        }

        internal CharFormat FormatAt(int offset) => formats[offset];

        static string Normalize(string value) => (value ?? string.Empty).Replace("\r\n", "\n").Replace('\r', '\n');

        DocumentRange Insert(int at, string value, CharFormat format)
        {
            value = Normalize(value);
            Change(at, 0, value, Enumerable.Repeat(format, value.Length).ToList(), true);
            return CreateRange(at, value.Length);
        }

        /// <summary>Replaces [start, start+removed) by text: model, positions, bookmarks, then the view when asked.</summary>
        internal void Change(int start, int removed, string value, IList<CharFormat> newFormats, bool toView)
        {
            var emptied = Bookmarks.List.Where(b => b.Range.Length > 0).ToList();
            text.Remove(start, removed).Insert(start, value);
            formats.RemoveRange(start, removed);
            formats.InsertRange(start, newFormats);
            foreach (var weak in positions)
            {
                if (!weak.TryGetTarget(out var p)) continue;
                if (p.Offset > start + removed || (p.Offset == start + removed && removed > 0 && p.MovesWithInsert) || (p.Offset == start && removed == 0 && p.MovesWithInsert))
                    p.Offset += value.Length - removed;
                else if (p.Offset > start) p.Offset = start;
            }
            if (removed > 0) Bookmarks.List.RemoveAll(b => b.Range.Length == 0 && emptied.Contains(b));
            if (toView) View?.TextReplaced(start, removed, value, newFormats);
            ContentChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Empties the document: text, formatting, bookmarks.</summary>
        internal void Clear()
        {
            Bookmarks.List.Clear();
            if (text.Length > 0) Change(0, text.Length, string.Empty, new CharFormat[0], true);
        }
    }
}
