// Stand-in for Word's document engine: the in-memory text model behind the interop interfaces.
// A story (the main text, a header, a footer or a comment) is a string whose paragraphs end in
// '\r' (the last one always stays), with one character format per character; the paragraph
// format rides on the paragraph mark. Ranges, the selection, bookmarks, comments and fields are
// live positions that move with every edit as Word's do: text inserted at a range's start joins
// the range, text inserted at its end does not. '\f' is a manual page break; pages are laid out
// at CharsPerLine characters a line and LinesPerPage lines a page.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    internal sealed class Para
    {
        public WdParagraphAlignment Align;
        public float LineSpacing = 12f, Indent;
        public WdListType List;
        public bool NoBottomBorder;
        public Para Clone() => (Para)MemberwiseClone();
    }

    internal sealed class Fmt
    {
        public string Name = "宋体";
        public float Size = 10.5f;
        public bool Bold, Italic, Strike, DStrike, Sub, Sup;
        public WdUnderline Underline;
        public WdColor Color = WdColor.wdColorAutomatic, Shade = WdColor.wdColorAutomatic;
        public WdColorIndex Highlight;
        public Para P;   // set on paragraph marks only
        public Fmt Clone() => (Fmt)MemberwiseClone();
        public bool SameRun(Fmt o) => o != null && Name == o.Name && Size == o.Size && Bold == o.Bold && Italic == o.Italic && Strike == o.Strike
            && DStrike == o.DStrike && Sub == o.Sub && Sup == o.Sup && Underline == o.Underline && Color == o.Color && Shade == o.Shade && Highlight == o.Highlight;
    }

    internal sealed class Story
    {
        public const int CharsPerLine = 40, LinesPerPage = 40;
        public readonly DocumentImpl Doc;
        public readonly StringBuilder T = new StringBuilder("\r");
        public List<Fmt> F = new List<Fmt> { new Fmt { P = new Para() } };
        private readonly List<WeakReference> live = new List<WeakReference>();
        public Story(DocumentImpl doc) { Doc = doc; }
        public int Length => T.Length;

        public void Track(RangeImpl r)
        {
            lock (live)
            {
                if (live.Count > 512) live.RemoveAll(w => !w.IsAlive);
                live.Add(new WeakReference(r));
            }
        }

        private IEnumerable<RangeImpl> Live()
        {
            lock (live) return live.Select(w => w.Target as RangeImpl).Where(r => r != null).ToList();
        }

        private Fmt BaseFormat(int s, int e) => s < e ? F[s] : (s > 0 && T[s - 1] != '\r' ? F[s - 1] : F[Math.Min(s, F.Count - 1)]);

        /// <summary>Replaces [s,e) with text; the range self then covers the new text.</summary>
        public void Replace(int s, int e, string text, RangeImpl self, List<Fmt> formats = null)
        {
            lock (Doc) ReplaceLocked(s, e, text, self, formats);   // Word serves one call at a time
        }

        private void ReplaceLocked(int s, int e, string text, RangeImpl self, List<Fmt> formats)
        {
            text = (text ?? "").Replace("\r\n", "\r").Replace('\n', '\r').Replace('\v', '\r');
            Clamp(ref s, ref e);
            if (e == T.Length && e > 0) e--;   // the last paragraph mark stays (text goes before it, as in Word)
            if (s > e) s = e;
            Doc.BeforeEdit(this);
            var baseF = BaseFormat(s, e).Clone();
            baseF.P = null;
            var markP = F[ParaEnd(e) - 1].P;
            var nf = new List<Fmt>(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                var f = formats != null && i < formats.Count ? formats[i].Clone() : baseF;
                if (text[i] == '\r') { f = f.Clone(); f.P = (f.P ?? markP).Clone(); }
                else if (f.P != null) { f = f.Clone(); f.P = null; }
                nf.Add(f);
            }
            T.Remove(s, e - s).Insert(s, text);
            F.RemoveRange(s, e - s);
            F.InsertRange(s, nf);
            Shift(s, e, text.Length, self);
            if (self != null) { self.S = this; self.s = s; self.e = s + text.Length; }
            Doc.Changed(this);
        }

        internal void Shift(int s, int e, int n, RangeImpl self)
        {
            int delta = n - (e - s);
            Func<int, int> map = x => x <= s ? x : x > e ? x + delta : x == e ? s + n : s;
            foreach (var r in Live())
            {
                if (r == self || r.S != this) continue;
                r.s = map(r.s);
                r.e = Math.Max(r.s, map(r.e));
            }
        }

        public void Format(int s, int e, Action<Fmt> change)
        {
            lock (Doc) FormatLocked(s, e, change);
        }

        private void FormatLocked(int s, int e, Action<Fmt> change)
        {
            Clamp(ref s, ref e);
            if (s >= e) return;
            var changed = F.GetRange(s, e - s).Select(f => { var c = f.Clone(); change(c); return c; }).ToList();
            if (changed.Select((c, i) => c.SameRun(F[s + i])).All(same => same)) return;   // no change, no undo step
            Doc.BeforeEdit(this);
            for (int i = s; i < e; i++) F[i] = changed[i - s];
            Doc.Changed(this);
        }

        public void ParaFormat(int s, int e, Action<Para> change)
        {
            lock (Doc)
            {
                Doc.BeforeEdit(this);
                foreach (var p in Paras(s, e)) { var m = p.Item2 - 1; var f = F[m].Clone(); f.P = f.P.Clone(); change(f.P); F[m] = f; }
                Doc.Changed(this);
            }
        }

        public void Clamp(ref int s, ref int e)
        {
            s = Math.Max(0, Math.Min(s, T.Length));
            e = Math.Max(s, Math.Min(e, T.Length));
        }

        public int ParaStart(int pos)
        {
            pos = Math.Min(pos, T.Length - 1);
            while (pos > 0 && T[pos - 1] != '\r') pos--;
            return pos;
        }

        public int ParaEnd(int pos)
        {
            pos = Math.Max(0, Math.Min(pos, T.Length - 1));
            while (T[pos] != '\r') pos++;
            return pos + 1;
        }

        /// <summary>The paragraphs [start,end) that [s,e) touches; a collapsed range touches the one it stands in.</summary>
        public List<Tuple<int, int>> Paras(int s, int e)
        {
            var list = new List<Tuple<int, int>>();
            int p = ParaStart(s);
            do
            {
                int pe = ParaEnd(p);
                list.Add(Tuple.Create(p, pe));
                p = pe;
            } while (p < e && p < T.Length);
            return list;
        }

        /// <summary>Start offsets of the pages, laid out line by line.</summary>
        public List<int> PageStarts()
        {
            var starts = new List<int> { 0 };
            int line = 0, col = 0;
            for (int i = 0; i < T.Length; i++)
            {
                char c = T[i];
                if (c == '\f') { starts.Add(i + 1); line = 0; col = 0; continue; }
                if (c == '\r') { line++; col = 0; }
                else if (++col > CharsPerLine) { line++; col = 1; }
                if (line >= LinesPerPage && i + 1 < T.Length) { starts.Add(c == '\r' ? i + 1 : i); line = 0; col = c == '\r' ? 0 : 1; }
            }
            return starts;
        }

        public int PageOf(int pos) => PageStarts().Count(p => p <= pos);

        public string Text(int s, int e) { lock (Doc) { Clamp(ref s, ref e); return T.ToString(s, e - s); } }
    }

    internal class RangeImpl : Range
    {
        internal Story S;
        internal int s, e;
        internal RangeImpl(Story story, int start, int end)
        {
            S = story;
            story.Clamp(ref start, ref end);
            s = start; e = end;
            story.Track(this);
        }
        protected DocumentImpl Doc => S.Doc;
        public int Start { get => s; set { s = Math.Max(0, Math.Min(value, S.Length)); if (e < s) e = s; } }
        public int End { get => e; set { e = Math.Max(0, Math.Min(value, S.Length)); if (s > e) s = e; } }
        public string Text { get => S.Text(s, e); set => S.Replace(s, e, value, this); }
        /// <summary>
        /// Assigning a Font is ignored in this stub; in Word it applies that font's formatting to
        /// the range.
        /// </summary>
        public Font Font { get => new FontImpl(this); set { } }
        /// <summary>
        /// Assigning a ParagraphFormat is ignored in this stub; in Word it applies that formatting
        /// to the range's paragraphs.
        /// </summary>
        public ParagraphFormat ParagraphFormat { get => new ParaFormatImpl(this); set { } }
        public Paragraphs Paragraphs => new ParagraphsImpl(S, s, e);
        public ListFormat ListFormat => new ListFormatImpl(this);
        public Fields Fields => new FieldsImpl(this);
        public Borders Borders => new BordersImpl(this);
        public Find Find => new FindImpl(this);
        public WdColorIndex HighlightColorIndex
        {
            get => (WdColorIndex)FontImpl.Get(this, f => (int)f.Highlight);
            set => S.Format(s, e, f => f.Highlight = value);
        }
        public int NoProofing { get; set; }
        /// <summary>
        /// Every information type other than the page count gives the page of the range's end in
        /// this stub; Word answers each type with its own value.
        /// </summary>
        public object get_Information(WdInformation Type) =>
            Type == WdInformation.wdNumberOfPagesInDocument ? Doc.Main.PageStarts().Count : S.PageOf(e);
        public Range GoTo(ref object What, ref object Which, ref object Count, ref object Name)
        {
            var pages = Doc.Main.PageStarts();
            int count = Arg.Int(Count, 1);
            // What and Name are ignored, so this stub always goes to a page; Word goes to the kind
            // of item What names, such as a line or a bookmark.
            int page = Arg.Int(Which, 1) == (int)WdGoToDirection.wdGoToNext ? Doc.Main.PageOf(s) + count : count;
            int at = pages[Math.Max(1, Math.Min(page, pages.Count)) - 1];
            return new RangeImpl(Doc.Main, at, at);
        }
        public void Select() => Doc.Sel.Set(S, s, e);
        public void SetRange(int Start, int End) { S.Clamp(ref Start, ref End); s = Start; e = End; }
        public void Copy() => Clip.Set(S, s, e);
        public void Cut() { Copy(); Text = ""; }
        public void Paste() { var c = Clip.Get(); if (c != null) S.Replace(s, e, c.Item1, this, c.Item2); }
    }

    /// <summary>The clipboard shared by every Word stand-in in the process.</summary>
    internal static class Clip
    {
        /// <summary>
        /// Copy and Paste use only this field, not the system clipboard that Word uses, so other
        /// programs never see what is copied here.
        /// </summary>
        private static Tuple<string, List<Fmt>> held;
        public static void Set(Story s, int a, int b) { s.Clamp(ref a, ref b); held = Tuple.Create(s.T.ToString(a, b - a), s.F.GetRange(a, b - a)); }
        public static Tuple<string, List<Fmt>> Get() => held;
    }

    internal static class Arg
    {
        public static bool Given(object o) => o != null && !(o is Missing);
        public static int Int(object o, int def) => Given(o) ? Convert.ToInt32(o) : def;
        public static bool Bool(object o, bool def) => Given(o) ? Convert.ToBoolean(o) : def;
        public static string Str(object o) => Given(o) ? o.ToString() : null;
    }

    internal class FontImpl : Font, Shading
    {
        private readonly RangeImpl r;
        internal FontImpl(RangeImpl r) { this.r = r; }

        /// <summary>One value for the range, wdUndefined if its characters differ; a collapsed range reads the format it would type with.</summary>
        internal static int Get(RangeImpl r, Func<Fmt, int> read)
        {
            var S = r.S;
            if (r.s >= r.e) return read(r.s > 0 && S.T[r.s - 1] != '\r' ? S.F[r.s - 1] : S.F[Math.Min(r.s, S.Length - 1)]);
            int v = read(S.F[r.s]);
            for (int i = r.s + 1; i < r.e; i++) if (read(S.F[i]) != v) return (int)WdConstants.wdUndefined;
            return v;
        }
        private int B(Func<Fmt, bool> read) => Get(r, f => read(f) ? -1 : 0);
        private void Set(Action<Fmt> change) => r.S.Format(r.s, r.e, change);

        public string Name
        {
            get { var v = Get(r, f => f.Name.GetHashCode()); return v == (int)WdConstants.wdUndefined ? "" : r.S.F[Math.Min(r.s, r.S.Length - 1)].Name; }
            set => Set(f => f.Name = value);
        }
        public float Size
        {
            get { var v = Get(r, f => (int)(f.Size * 10)); return v == (int)WdConstants.wdUndefined ? v : v / 10f; }
            set => Set(f => f.Size = value);
        }
        public int Bold { get => B(f => f.Bold); set => Set(f => f.Bold = value != 0); }
        public int Italic { get => B(f => f.Italic); set => Set(f => f.Italic = value != 0); }
        public int StrikeThrough { get => B(f => f.Strike); set => Set(f => f.Strike = value != 0); }
        public int DoubleStrikeThrough { get => B(f => f.DStrike); set => Set(f => f.DStrike = value != 0); }
        public int Subscript { get => B(f => f.Sub); set => Set(f => { f.Sub = value != 0; if (f.Sub) f.Sup = false; }); }
        public int Superscript { get => B(f => f.Sup); set => Set(f => { f.Sup = value != 0; if (f.Sup) f.Sub = false; }); }
        public WdUnderline Underline { get => (WdUnderline)Get(r, f => (int)f.Underline); set => Set(f => f.Underline = value); }
        public WdColor Color { get => (WdColor)Get(r, f => (int)f.Color); set => Set(f => f.Color = value); }
        public Shading Shading => this;
        public WdColor BackgroundPatternColor { get => (WdColor)Get(r, f => (int)f.Shade); set => Set(f => f.Shade = value); }
    }

    internal class ParaFormatImpl : ParagraphFormat, Borders, Border
    {
        private readonly RangeImpl r;
        internal ParaFormatImpl(RangeImpl r) { this.r = r; }
        private int Get(Func<Para, int> read)
        {
            var ps = r.S.Paras(r.s, r.e).Select(p => read(r.S.F[p.Item2 - 1].P)).Distinct().ToList();
            return ps.Count == 1 ? ps[0] : (int)WdConstants.wdUndefined;
        }
        private void Set(Action<Para> change) => r.S.ParaFormat(r.s, r.e, change);
        public WdParagraphAlignment Alignment { get => (WdParagraphAlignment)Get(p => (int)p.Align); set => Set(p => p.Align = value); }
        public float LineSpacing { get => Get(p => (int)(p.LineSpacing * 100)) / 100f; set => Set(p => p.LineSpacing = value); }
        public float LeftIndent { get => Get(p => (int)(p.Indent * 100)) / 100f; set => Set(p => p.Indent = Math.Max(0, value)); }
        public Border this[WdBorderType Index] => this;
        public WdLineStyle LineStyle
        {
            get => Get(p => p.NoBottomBorder ? 0 : 1) == 0 ? WdLineStyle.wdLineStyleNone : WdLineStyle.wdLineStyleSingle;
            set => Set(p => p.NoBottomBorder = value == WdLineStyle.wdLineStyleNone);
        }
    }

    internal class BordersImpl : ParaFormatImpl { internal BordersImpl(RangeImpl r) : base(r) { } }

    internal class ListFormatImpl : ListFormat
    {
        private readonly RangeImpl r;
        internal ListFormatImpl(RangeImpl r) { this.r = r; }
        public WdListType ListType => r.S.F[r.S.Paras(r.s, r.e)[0].Item2 - 1].P.List;
        // As in Word, applying the list type the paragraphs already have takes it off again.
        private void Toggle(WdListType t) { var cur = ListType; r.S.ParaFormat(r.s, r.e, p => p.List = cur == t ? WdListType.wdListNoNumbering : t); }
        public void ApplyBulletDefault(ref object DefaultListBehavior) => Toggle(WdListType.wdListBullet);
        public void ApplyNumberDefault(ref object DefaultListBehavior) => Toggle(WdListType.wdListSimpleNumbering);
        public void ApplyOutlineNumberDefault(ref object DefaultListBehavior) => Toggle(WdListType.wdListOutlineNumbering);
        public void RemoveNumbers(ref object NumberType) => r.S.ParaFormat(r.s, r.e, p => p.List = WdListType.wdListNoNumbering);
    }

    internal class ParagraphImpl : Paragraph
    {
        private readonly RangeImpl at;   // follows the paragraph's start
        internal ParagraphImpl(Story s, int start) { at = new RangeImpl(s, start, start); }
        public Range Range => new RangeImpl(at.S, at.S.ParaStart(at.s), at.S.ParaEnd(at.s));
        public Paragraph Previous(ref object Count)
        {
            int p = at.S.ParaStart(at.s);
            for (int n = Arg.Int(Count, 1); n > 0; n--) { if (p == 0) return null; p = at.S.ParaStart(p - 1); }
            return new ParagraphImpl(at.S, p);
        }
        public void Indent() => at.S.ParaFormat(at.s, at.s, p => p.Indent += 21f);
        public void Outdent() => at.S.ParaFormat(at.s, at.s, p => p.Indent = Math.Max(0, p.Indent - 21f));
    }

    internal class ParagraphsImpl : Paragraphs
    {
        private readonly List<Paragraph> list;
        internal ParagraphsImpl(Story s, int a, int b) { list = s.Paras(a, b).Select(p => (Paragraph)new ParagraphImpl(s, p.Item1)).ToList(); }
        public int Count => list.Count;
        public Paragraph First => list.FirstOrDefault();
        public Paragraph Last => list.LastOrDefault();
        public Paragraph this[int Index] => Index >= 1 && Index <= list.Count ? list[Index - 1] : throw new COMException("集合中所需的成员不存在。", unchecked((int)0x800A16B1));
        public IEnumerator GetEnumerator() => list.GetEnumerator();
    }

    internal class FieldImpl : Field
    {
        internal FieldImpl(WdFieldType type, RangeImpl result) { Type = type; Result = result; }
        public WdFieldType Type { get; }
        public Range Result { get; }
        internal RangeImpl R => (RangeImpl)Result;
    }

    internal class FieldsImpl : Fields
    {
        private readonly RangeImpl r;
        internal FieldsImpl(RangeImpl r) { this.r = r; }
        private List<FieldImpl> Mine => r.S.Doc.Fields.Where(f => f.R.S == r.S && f.R.s >= r.s && f.R.e <= r.e && (f.R.e > f.R.s || r.s == r.e)).ToList();
        public int Count => Mine.Count;
        public IEnumerator GetEnumerator() => Mine.GetEnumerator();
        /// <summary>Puts the field's result (the page number or the page count) in place of the range.</summary>
        public Field Add(Range Range, ref object Type, ref object Text, ref object PreserveFormatting)
        {
            var at = (RangeImpl)Range;
            // Text and PreserveFormatting are ignored in this stub; in Word, Text adds to the
            // field code.
            var type = (WdFieldType)Arg.Int(Type, (int)WdFieldType.wdFieldPage);
            var result = new RangeImpl(at.S, at.s, at.e);
            result.Text = at.S.Doc.FieldText(type, result);
            var field = new FieldImpl(type, result);
            at.S.Doc.Fields.Add(field);
            at.S.Doc.Sel.AfterField(result);
            return field;
        }
    }

    internal class FindImpl : Find
    {
        private readonly RangeImpl r;
        internal FindImpl(RangeImpl r) { this.r = r; }
        /// <summary>Finds FindText from the range's start to its end; without replacing, the range then covers the match.</summary>
        public bool Execute(ref object FindText, ref object MatchCase, ref object MatchWholeWord, ref object MatchWildcards, ref object MatchSoundsLike,
            ref object MatchAllWordForms, ref object Forward, ref object Wrap, ref object Format, ref object ReplaceWith, ref object Replace,
            ref object MatchKashida, ref object MatchDiacritics, ref object MatchAlefHamza, ref object MatchControl)
        {
            string what = Arg.Str(FindText);
            if (string.IsNullOrEmpty(what)) return false;
            var cmp = Arg.Bool(MatchCase, false) ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            // MatchWildcards, MatchSoundsLike, Forward, Wrap and Format are ignored in this stub,
            // so the search is always literal and runs forward within the range; Word honors them.
            int mode = Arg.Int(Replace, 0), from = r.s, end = r.e, hits = 0;
            bool whole = Arg.Bool(MatchWholeWord, false);
            string with = Arg.Str(ReplaceWith) ?? "";
            r.S.Doc.BeginGroup();
            try
            {
                while (true)
                {
                    int i = r.S.T.ToString(0, end).IndexOf(what, Math.Min(from, end), cmp);
                    if (i >= 0 && whole && (IsWord(i - 1) || IsWord(i + what.Length))) { from = i + 1; continue; }
                    if (i < 0) return hits > 0;
                    hits++;
                    if (mode == 0) { r.s = i; r.e = i + what.Length; return true; }
                    var m = new RangeImpl(r.S, i, i + what.Length);
                    m.Text = with;
                    end += with.Length - what.Length;
                    from = i + with.Length;
                    if (mode == 1) return true;
                }
            }
            finally { r.S.Doc.EndGroup(); }
        }
        private bool IsWord(int i) => i >= 0 && i < r.S.Length && char.IsLetterOrDigit(r.S.T[i]) && r.S.T[i] < 0x2E80;
    }
}
