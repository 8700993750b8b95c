/*
 * Drives one Word document through COM interop for a transcription client: it opens, saves,
 * converts and closes the document, writes incoming text in front of a shaded mark that holds the
 * insertion point, and reports paragraph text and positions as snapshot objects. The mark lives in
 * rangeMark; GetTransformRange rewrites it when its text was typed over, and the insertion and
 * reporting methods find it through that call. Colored marks keyed by an integer are kept in
 * marks, copied to plain offsets in marksTemp on SaveAs and CloseDocument, and rebuilt after
 * saving and loading. LoadDocument has to run first, and syncObject serializes loading, closing,
 * saving and mark insertion.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using milefen.Court.Client.Core;
using milefen.Court.Client.Office.CloudSynchronization;
using Vbe = Microsoft.Vbe.Interop;

namespace milefen.Court.Client.Office
{
    public partial class DocumentManager : WordManagerBase
    {
        /// <summary>
        /// The open Word document; null before LoadDocument and after CloseDocument. Many public
        /// methods return early, return a default value or throw InvalidOperationException while it
        /// is null, so check each one before calling it in that state.
        /// </summary>
        private Document document { get; set; }

        /// <summary>
        /// Passed by reference for each optional COM argument that should keep Word's default.
        /// </summary>
        private object missing = System.Reflection.Missing.Value;

        /// <summary>
        /// Separator between a speaker name and what was said in a paragraph. InsertText appends it
        /// to transformed text and ParagraphStartWith appends it to the speaker.
        /// GetSpeakerByParagraph, MergeParagraph and ChangeParagraphFormat split paragraph text at
        /// its first occurrence, and a null value makes those string calls throw.
        /// </summary>
        private string prefix = null;

        /// <summary>
        /// When true, AddBookmark2 and InsertTextAtTransformMark scroll the window to the text they
        /// bookmark, and setting IsFolow to true scrolls to the mark at once.
        /// </summary>
        private bool isFolow = false;

        /// <summary>
        /// Last value set through ChangeCommentsShow; AddComment applies it to the view before each
        /// comment it adds.
        /// </summary>
        private bool isCommentShow = false;

        /// <summary>
        /// Shading that HighligtText applies when isClear is false; the constructor parses an HTML
        /// hex string and converts it to the OLE color value Word expects.
        /// </summary>
        private WdColor highligtColor;

        /// <summary>
        /// Font color that Mark and RestoreMark give marked text; ClearMark and MarkCancel put the
        /// automatic color back.
        /// </summary>
        private WdColor markColor;

        private string CharacterRegEx = "[一-龥]";

        private const string Transform = "Transform";

        /// <summary>
        /// Text of the in-document mark. It is eight characters long (a space, four CJK characters
        /// and three dots), which is why InsertText, ResetPgsRange, GetTransformRange and the
        /// rangeMark resets all work with End - 8 or a length of 8.
        /// </summary>
        private const string TransformMark = " 正在转写...";

        /// <summary>
        /// Shading that sets the mark apart from transcribed text; GetTransformRange compares the
        /// document's last eight characters against it.
        /// </summary>
        private WdColor TransformMarkColor;

        /// <summary>
        /// Word range over the mark. Word shifts a live range as the text around it changes, so the
        /// code re-anchors it to its last eight characters after inserting text.
        /// InsertTransformMark sets it, ClearTransformMark nulls it, and GetTransformRange rewrites
        /// it when its text is gone.
        /// </summary>
        private Range rangeMark { get; set; }

        private InlineShape transformMark { get; set; }

        public bool IsWordAvailable { get; set; } = false;
        /// <summary>
        /// 菜单栏文本菜单功能handlers
        /// </summary>
        private Dictionary<string, CommandBarButtonWrapper> textButtons = null;

        /// <summary>
        /// 菜单栏列表菜单功能handlers
        /// </summary>
        private Dictionary<string, CommandBarButtonWrapper> listButtons = null;

        /// <summary>
        /// 菜单栏标题菜单功能handlers
        /// </summary>
        private Dictionary<string, CommandBarButtonWrapper> headingButtons = null;

        /// <summary>
        /// Colored marks by integer key, each holding a live range. Mark refuses a key that is
        /// already present, MarkCancel removes by key, and MarkTimes exposes the keys. TryAdd and
        /// TryRemove report duplicates and absent keys through their return values instead of
        /// throwing.
        /// </summary>
        private ConcurrentDictionary<int, Range> marks;

        /// <summary>
        /// Start and end offsets of each mark. markToTemp fills it before SaveAs or CloseDocument,
        /// and markFromTemp reads it to build fresh ranges on the current document.
        /// </summary>
        private ConcurrentDictionary<int, Tuple<int, int>> marksTemp;

        /// <summary>
        /// Last snapshot built by GetFullTransformerText; each call replaces it.
        /// </summary>
        private milefen.Court.Client.Office.CloudSynchronization.FullTransformer fullTransformer;
        /// <summary>
        /// Last result of GetHighFrequencyParagraphText; each call replaces it.
        /// </summary>
        private milefen.Court.Client.Office.CloudSynchronization.HighFrequencyParagraph highFrequencyParagraph;
        /// <summary>
        /// Last snapshot built by GetFullTransformerText3; each call replaces it.
        /// </summary>
        private milefen.Court.Client.Office.CloudSynchronization.FullTransformer2 fullTransformer2;
        /// <summary>
        /// Last result of GetHighFrequencyParagraphText3; each call replaces it.
        /// </summary>
        private milefen.Court.Client.Office.CloudSynchronization.HighFrequencyParagraph2 highFrequencyParagraph2;

        private string sPreBookMarkName;

        private Dictionary<string, ClsBooKMark> dicPreBookMarkByRole = new Dictionary<string, ClsBooKMark>();

        /// <summary>
        /// Raised with a pair of integer codes as header, footer, undo and redo actions run; the
        /// codes are handed to subscribers unchanged.
        /// </summary>
        public event EventHandler<EventArgs<Tuple<int, int>>> UserOperation;

        /// <summary>
        /// Raised by CheckTransformMark when there is no mark, carrying the range where a new mark
        /// can be placed.
        /// </summary>
        public EventHandler<EventArgs<RangeWrapper>> MarkDeleted;

        /// <summary>
        /// Raised with the loaded file's path by LoadDocument and with null by CloseDocument.
        /// </summary>
        public EventHandler<EventArgs<string>> FileChanged;

        /// <summary>
        /// Raised each time InsertTransformMark has written and shaded the mark.
        /// </summary>
        public EventHandler<EventArgs> InsertedTransformMark;

        /// <summary>
        /// Lock shared by LoadDocument, CloseDocument, Save, InsertTransformMark,
        /// ClearHighlightParagraph and RegistDocumentTextHandler. The background tasks started by
        /// AddBookmark, MergeParagraph and ChangeDocumentTextMenu do not take it.
        /// </summary>
        object syncObject = new object();

        Range range = null;


        /// <summary>
        /// Exposes the Word application that LoadDocument opens documents in.
        /// </summary>
        public ApplicationClass App
        {
            get { return app; }
        }

        /// <summary>
        /// Stores the speaker separator and prepares colors and empty collections. No document
        /// exists until LoadDocument runs, so the instance can be built before Word has a file
        /// open.
        /// </summary>
        public DocumentManager(string prefix)
        {
            this.prefix = prefix;
            this.isFolow = false;
            this.highligtColor = (WdColor)System.Drawing.ColorTranslator.ToOle(System.Drawing.ColorTranslator.FromHtml("0xfedeae"));
            this.TransformMarkColor = (WdColor)System.Drawing.ColorTranslator.ToOle(System.Drawing.ColorTranslator.FromHtml("0xa1d6f8"));
            this.markColor = (WdColor)255;
            textButtons = new Dictionary<string, CommandBarButtonWrapper>();
            listButtons = new Dictionary<string, CommandBarButtonWrapper>();
            headingButtons = new Dictionary<string, CommandBarButtonWrapper>();
            marks = new ConcurrentDictionary<int, Range>();
            marksTemp = new ConcurrentDictionary<int, Tuple<int, int>>();
        }

        public void PauseOrStartTransform()
        {
            try
            {
                Range range = GetTransformRange();
                Range selectRange = app.Selection.Range;
                if (range != null && selectRange != null && selectRange.Start == range.Start && selectRange.End == range.End)
                {
                    lock (syncObject)
                    {
                    }
                }
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }

        /// <summary>
        /// Trims the Text, Lists and Headings context menus of the active document. Every control
        /// is deleted unless its caption is a key of textButtons or contains one of the copy, cut
        /// or paste captions, so registered commands and the clipboard items remain.
        /// </summary>
        public void ClearDocumentCommandButton()
        {
            try
            {
                if (document == null) return;
                CommandBar textCommandBar = app.ActiveDocument.CommandBars["Text"];
                CommandBar listCommandBar = app.ActiveDocument.CommandBars["Lists"];
                CommandBar headingCommandBar = app.ActiveDocument.CommandBars["Headings"];
                ClearDocumentCommandButton(textCommandBar);
                ClearDocumentCommandButton(listCommandBar);
                ClearDocumentCommandButton(headingCommandBar);
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }


        /// <summary>
        /// Joins the paragraph at the cursor to the one before it when both start with the same
        /// speaker. MergeParagraph does the work and returns if either paragraph is null.
        /// </summary>
        public void CheckMerge()
        {
            try
            {
                if (document == null) return;
                if (app.Selection == null) return;
                var p = WordSelectionManager.GetParagraphAtRange(app.Selection.Range);

                var item = p.Previous(1);
                MergeParagraph(p, item);
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }

        /// <summary>
        /// Replaces the characters from start up to end with text; MergeParagraph calls it without
        /// text for the spans it removes. A COM failure is reported through OnComExceptionOccur
        /// rather than thrown.
        /// </summary>
        public void ClearRang(int start, int end, string text = null)
        {
            try
            {
                Range range = document.Range(start, end);
                range.Text = text;
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }

        /// <summary>
        /// Moves the mark under the lock. The old mark text is emptied first so only one copy stays
        /// in the document. The mark is then written over rng, or over the current selection when
        /// rng is null, replacing whatever that range held. Failures while emptying the old mark
        /// are ignored; any later exception is logged and gives null instead of the wrapper.
        /// </summary>
        public RangeWrapper InsertTransformMark(RangeWrapper rng)
        {
            try
            {
                lock (syncObject)
                {
                    if (document == null) return null;
                    try
                    {
                        if (rangeMark != null)
                        {
                            rangeMark.Text = string.Empty;
                            rangeMark = null;
                        }
                    }
                    catch
                    {
                    }
                    this.rangeMark = rng == null ? app.Selection.Range : rng.Range;
                    this.rangeMark.Text = TransformMark;
                    this.rangeMark.Font.Shading.BackgroundPatternColor = TransformMarkColor;
                    this.InsertedTransformMark?.Invoke(this, new EventArgs());
                    return new RangeWrapper(this.rangeMark);
                }
            }
            catch (System.Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "转写图标插入异常！---DocumentManager");
                return null;
            }
        }

        /// <summary>
        /// Places the picture at path on each page whose 1-based number is in pages, as a floating
        /// shape with no text wrap. Pages are walked by jumping to the start of the following page,
        /// so each iteration's range covers one page, and the last page runs to the document end. A
        /// failure on one page skips only that page.
        /// </summary>
        public void InsertSignPages(string path, List<int> pages)
        {
            try
            {
                if (document == null)
                    return;
                var pageCount = (int)document.Range().get_Information(WdInformation.wdNumberOfPagesInDocument);
                int start = 0;
                for (int i = 1; i <= pageCount; i++)
                {
                    var range = document.Range(start);
                    if (i < pageCount)
                    {
                        // The page ends one character before the next page starts, and start moves
                        // past that point: when the next page starts at 500, this page ends at 499
                        // and the next range begins at 500.
                        range.End = range.GoTo(WdGoToItem.wdGoToPage, WdGoToDirection.wdGoToAbsolute, i + 1).Start - 1;
                    }
                    else
                    {
                        range.End = document.Range().End;
                    }
                    start = range.End + 1;
                    if (pages.Contains(i))
                    {
                        try
                        {
                            // The anchor sits 35 characters before the page end when that stays
                            // above 0 and inside the page, else one character before the end, else
                            // 0. A page 0..499 anchors at 464; a short page 480..499 fails the
                            // first test and anchors at 498.
                            var t = range.End - 35;
                            var b = range.End - 1;
                            var pos = t > 0 && t > range.Start ? t : (b > 0 ? b : 0);
                            object r = document.Range(pos, pos);
                            // AddPicture inserts the picture inline at the anchor. Converting it
                            // to a shape with wdWrapNone takes it out of the text flow, so the
                            // surrounding text does not wrap around it.
                            var image = document.InlineShapes.AddPicture(path, ref missing, ref missing, ref r);
                            image.Select();
                            var shape = image.ConvertToShape();
                            shape.WrapFormat.Type = WdWrapType.wdWrapNone;
                        }
                        catch(Exception)
                        {
                        }
                    }
                }
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }

        /// <summary>
        /// Removes the mark. The cursor is put where the mark started and rangeMark is dropped.
        /// Every other occurrence of the mark text in the content is then replaced by nothing,
        /// which also catches copies that rangeMark does not cover.
        /// </summary>
        public void ClearTransformMark()
        {
            try
            {
                if (document == null) return;
                try
                {
                    if (rangeMark != null)
                    {
                        // The collapsed range is taken before the text is emptied so the cursor
                        // can go back to where the mark began. Errors here are ignored so the
                        // document-wide replace still runs.
                        var t = document.Range(rangeMark.Start, rangeMark.Start);
                        rangeMark.Text = string.Empty;
                        rangeMark = null;
                        t?.Select();
                    }
                }
                catch { }
                if (document.Content.Text.Contains(TransformMark))
                    ReplaceTextBySearchText(TransformMark, string.Empty);
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }

        /// <summary>
        /// Replaces every occurrence of oldText with newText over the whole content in one
        /// Find.Execute call, and writes start and end timestamps and the paragraph count to the
        /// debug log.
        /// </summary>
        private void ReplaceTextBySearchText(string oldText, string newText)
        {
            LogManager.SystemLogger.Debug($"开始替换文本 {DateTime.Now:HH:mm:ss.ffff} 段落数量：{document.Paragraphs.Count}");

            // match = false makes the search ignore case, and loop = true fills the MatchWholeWord
            // slot, following the argument labels below.
            bool loop = true, match = false;
            document.Content.Find.Execute(
                    oldText, // FindText
                    match, // MatchCase
                    loop, // MatchWholeWord
                    null, // MatchWildcards
                    null, // MatchSoundsLike
                    null, // MatchAllWordForms
                    null, // Forward
                    null, // Wrap
                    null, // Format
                    newText, // ReplaceWith
                    2, // Replace: wdReplaceAll
                    null, // MatchKana
                    null, // MatchKashida
                    null, // MatchDiacritics
                    null  // MatchAlefHamza
                  );

            LogManager.SystemLogger.Debug($"结束替换文本 {DateTime.Now:HH:mm:ss.ffff}");
        }

        /// <summary>
        /// Replaces the current selection with text, adding the speaker separator when isTransform
        /// is set. The shading on the new text is cleared, and the cursor collapses to its end so
        /// typing continues after it.
        /// </summary>
        public void InsertText(string text, bool isTransform = false)
        {
            try
            {
                if (app.Selection != null)
                {
                    if (isTransform)
                    {
                        text += prefix;
                    }

                    var range = ReplaceText(text, app.Selection.Range);

                    var r = document.Range(range.End, range.End);
                    r.Select();
                }
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }

        public WdLanguageID GetLanguage()
        {
            return this.document.Application.Selection.LanguageID;
        }

        /// <summary>
        /// Selects a random span ending at the mark's start. Random.Next(1, offset) excludes its
        /// upper bound, so with offset 5 the span is 1 to 4 characters long: a mark at 100 gives a
        /// selection starting between 96 and 99. An offset of 1 always gives 1, and an offset below
        /// 1 makes Next throw; the exception is rethrown.
        /// </summary>
        public void WordRangeSelect(int offset)
        {
            try
            {
                if (document == null) throw new InvalidOperationException();
                var rg = GetTransformRange();
                if (rg != null)
                {
                    Random ra = new Random();
                    int c = ra.Next(1, offset);
                    document.Application.Selection.SetRange(rg.Start - c, rg.Start);
                    LogManager.SystemLogger.Info($"当前位置为：{rg.Start - c}：{rg.End}");
                }
              
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Inserts text directly before the mark (at transRange when given, else at the mark from
        /// GetTransformRange) and returns the inserted span. With a bookmark name the span is
        /// bookmarked in the background and scrolled to when following. No document, no mark or any
        /// exception gives null.
        /// </summary>
        public RangeWrapper InsertTextAtTransformMark(string text, string bookMark = null, RangeWrapper transRange = null)
        {
            try
            {
                if (document == null) throw new InvalidOperationException();
                var range = transRange == null ? GetTransformRange() : transRange.Range;
                if (range == null) return null;
                var r = InsertText(text, range);
                if (!string.IsNullOrEmpty(bookMark))
                {
                    AddBookmark(r, bookMark);
                    if (isFolow) document.ActiveWindow.ScrollIntoView(r);
                }
                //插入文本后移动标记位置
                this.rangeMark = document.Range(this.rangeMark.End - 8, this.rangeMark.End);
                return new RangeWrapper(r);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Bookmarks an existing range under bookMark and scrolls to it when following; an empty
        /// name does nothing.
        /// </summary>
        public void AddBookmark2(RangeWrapper range, string bookMark)
        {
            if (!string.IsNullOrEmpty(bookMark))
            {
                AddBookmark(range.Range, bookMark);
                if (isFolow) document.ActiveWindow.ScrollIntoView(range.Range);
            }
        }

        /// <summary>
        /// Returns a collapsed range at the mark's start and re-anchors rangeMark to its last eight
        /// characters; a mark at 120..128 gives 120..120. With no mark, reading the null range
        /// throws inside and null is returned.
        /// </summary>
        public RangeWrapper ResetPgsRange()
        {
            try
            {
                var range = GetTransformRange();
                var p = range.End - 8;
                var range2 = document.Range(p, p);
                this.rangeMark = document.Range(this.rangeMark.End - 8, this.rangeMark.End);
                return new RangeWrapper(range2);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Page number that holds the mark's end. With no mark the page count is returned instead;
        /// no document or a failure gives 0.
        /// </summary>
        public int GetPageAtTransformMark()
        {
            try
            {
                if (document == null) throw new InvalidOperationException();
                var range = GetTransformRange();
                if (range == null) return GetPagesCount();
                return (int)range.get_Information(WdInformation.wdActiveEndPageNumber);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Page count from Word's statistics; 0 with no document or on any failure.
        /// </summary>
        public int GetPagesCount()
        {
            try
            {
                if (document == null) throw new InvalidOperationException();
                WdStatistic stat = WdStatistic.wdStatisticPages;
                return document.ComputeStatistics(stat, ref missing);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Inserts text before the mark, clears its shading and returns a collapsed range just past
        /// it: inserting three characters at 100 returns 103..103. Returns null when the insertion
        /// returned null.
        /// </summary>
        public RangeWrapper InsertTextOfPosition(string text, RangeWrapper transRange = null)
        {
            //添加内容
            var rangWrapper = InsertTextAtTransformMark(text, null, transRange);
            if (rangWrapper == null) return null;
            //高亮
            HighligtText(rangWrapper, true);
            int end = rangWrapper.End;
            int start = rangWrapper.End;
            var range = document.Range(end, start);
            return new RangeWrapper(range);
        }

        /// <summary>
        /// Adds the bookmark on a background task after a 2-second pause. The offsets are read now,
        /// so the bookmark covers the positions the range had at call time even if text moves in
        /// between. Failures inside the task are only logged; the caller is not told.
        /// </summary>
        public void AddBookmark(Range range, string name)
        {
            try
            {
                var start = range.Start;
                var end = range.End;

                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        var r = document.Range(start, end);
                        System.Threading.Thread.Sleep(2000);
                        var b = document.Bookmarks.Add(name, r);
                        var check = Regex.Match(b.Range.Text, "\u0001");
                        if (check.Index > 0)
                        {
                            var r2 = document.Range(b.Start, check.Index);
                            b.Delete();
                            document.Bookmarks.Add(name, r2);
                        }
                        Console.WriteLine($"{b.Name}：{b.Start}，{b.End}");
                    }
                    catch (Exception ex)
                    {
                        LogManager.SystemLogger.Error(ex, $"书签插入失败！");
                    }
                });
            }
            catch (Exception e)
            {
                LogManager.SystemLogger.Error(e);
            }
        }

        /// <summary>
        /// For each paragraph, bolds the text before the first separator and rewrites it as four
        /// spaces plus that text with its leading whitespace removed. With ':' as separator, the
        /// paragraph '  A: hi' has index 3, and its first three characters become '    A'. An
        /// exception on one paragraph is logged and the loop moves on.
        /// </summary>
        public void ChangeParagraphFormat()
        {
            try
            {
                if (document == null) return;
                foreach (Paragraph p in document.Paragraphs)
                {
                    try
                    {
                        int index = p.Range.Text.IndexOf(prefix);
                        int start = p.Range.Start;
                        var range = document.Range(start, start + index);
                        range.Font.Bold = 1;
                        var str = range.Text;
                        range.Text = "    " + str.TrimStart();
                    }
                    catch (Exception e)
                    {
                        LogManager.SystemLogger.Error(e);
                    }
                }
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }

        /// <summary>
        /// Reports whether the paragraph at the mark, or at rng, already starts with speaker,
        /// comparing after trimming. If not, speaker is rewritten for the caller: the separator is
        /// appended, and a line break is put in front when the paragraph's trimmed text is longer
        /// than 7 characters. Any exception returns false and leaves speaker unchanged.
        /// </summary>
        public bool ParagraphStartWith(ref string speaker, RangeWrapper rng = null)
        {
            try
            {
                if (document == null) return false;

                var rg = rng == null ? GetTransformRange() : document.Range(rng.Start, rng.End);


                if (rg == null) return false;
                var prg = WordSelectionManager.GetParagraphAtRange(rg);
                var prgs = GetSpeakerByParagraph(prg);
                // With ':' as separator, the paragraph 'A:hello' yields 'A', so the speaker ' A '
                // also matches after trimming.
                if (prgs != null && speaker != null && prgs.Trim() == speaker.Trim())
                {
                    return true;
                }
                var prgsCunt = prg?.Range.Text.Trim().Length;
                if (prg != null && prgsCunt > 7)
                {
                    speaker = Environment.NewLine + speaker + prefix;
                }
                else
                {
                    speaker = speaker + prefix;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Works on each section's primary header. The bottom border is removed. With a field type,
        /// that field is added over the header range. Without one, an empty header gets placeholder
        /// text, and the view moves into the header and selects it for typing. Each header is
        /// centered; with several sections, the last one's header ends up selected.
        /// </summary>
        public void InsertHeader(WdFieldType? type = null)
        {
            try
            {                
                UserOperation?.Invoke(this, new EventArgs<Tuple<int, int>>() { Data = new Tuple<int, int>(59, 10) });
                foreach (Section section in document.Sections)
                {
                    var header = section.Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range;
                    header.Borders[WdBorderType.wdBorderBottom].LineStyle = WdLineStyle.wdLineStyleNone;
                    if (type != null)
                    {
                        header.Fields.Add(header, type.Value);
                        UserOperation?.Invoke(this, new EventArgs<Tuple<int, int>>() { Data = new Tuple<int, int>(61, 10) });
                    }
                    else
                    {
                        if(string.IsNullOrEmpty(header.Text.Trim()))
                        {
                            header.Text = "在此键入";
                        }
                        document.ActiveWindow.View.SeekView = WdSeekView.wdSeekCurrentPageHeader;

                        header.Select();
                    }
                    header.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                }
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }


        /// <summary>
        /// 页脚非空时插入页码，并将页脚居中
        /// </summary>
        public void CheckFooter()
        {
            // A footer that holds only whitespace gets no field but is still centered.
            try
            {
                foreach (Section section in document.Sections)
                {
                    var footer = section.Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range;
                    if (!string.IsNullOrEmpty(footer.Text.Trim()))
                    {
                        footer.Fields.Add(footer, WdFieldType.wdFieldPage);
                    }
                    footer.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                }
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }


        /// <summary>
        /// Works on each section's footer. With a field type, existing footer text is cleared, and
        /// the field, ' / ' and a NUMPAGES field are typed at the selection in footer view, so
        /// wdFieldPage on page 3 of 10 shows '3 / 10'; the view then returns to the main document.
        /// Without a type, an empty footer gets placeholder text and is selected in footer view.
        /// The header's bottom border is removed only when the header is empty.
        /// </summary>
        public void InsertFooter(WdFieldType? type = null)
        {
            try
            {
                UserOperation?.Invoke(this, new EventArgs<Tuple<int, int>>() { Data = new Tuple<int, int>(60, 10) });
                foreach (Section section in document.Sections)
                {
                    object n = WdFieldType.wdFieldNumPages;
                    var footer = section.Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range;
                    try
                    {
                        if (!string.IsNullOrEmpty(footer.Text.Trim()) && type != null)
                            footer.Text = string.Empty;
                    }
                    catch
                    {
                    }
                    var header = section.Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range;
                    if (string.IsNullOrEmpty(header.Text.Trim()))
                        header.Borders[WdBorderType.wdBorderBottom].LineStyle = WdLineStyle.wdLineStyleNone;
                    if (type != null)
                    {
                        UserOperation?.Invoke(this, new EventArgs<Tuple<int, int>>() { Data = new Tuple<int, int>(62, 10) });
                        object p = type.Value;
                        document.ActiveWindow.View.SeekView = WdSeekView.wdSeekCurrentPageFooter;
                        document.ActiveWindow.Selection.Fields.Add(document.ActiveWindow.Selection.Range, ref p, ref missing, ref missing);
                        document.ActiveWindow.Selection.TypeText(" / ");
                        document.ActiveWindow.Selection.Fields.Add(document.ActiveWindow.Selection.Range, ref n, ref missing, ref missing);
                        document.ActiveWindow.View.SeekView = WdSeekView.wdSeekMainDocument;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(footer.Text.Trim()))
                        {
                            footer.Text = "在此键入";
                        }
                        document.ActiveWindow.View.SeekView = WdSeekView.wdSeekCurrentPageFooter;
                        footer.Select();
                    }
                    footer.ParagraphFormat.Alignment = WdParagraphAlignment.wdAlignParagraphCenter;
                }
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }

        /// <summary>
        /// Adds a PAGE field at the selection; nothing happens when there is no selection.
        /// </summary>
        public void InsertPageNumber()
        {
            try
            {
                if (app.Selection != null)
                {
                    object p = WdFieldType.wdFieldPage;
                    app.Selection.Range.Fields.Add(app.Selection.Range, ref p, ref missing, ref missing);
                }
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }

        /// <summary>
        /// Adds a NUMPAGES field at the selection, which shows the total page count at the cursor.
        /// </summary>
        public void InsertPageCount()
        {
            try
            {
                if (app.Selection != null)
                {
                    object p = WdFieldType.wdFieldNumPages;
                    app.Selection.Range.Fields.Add(app.Selection.Range, ref p, ref missing, ref missing);
                }
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }

        /// <summary>
        /// Saves under fileName, picking the format from its extension. The match is
        /// case-sensitive, so '.DOCX' or '.txt' keep the document's current SaveFormat. Marks are
        /// copied to offsets first and rebuilt as new ranges after the save. Nothing happens with
        /// no document or an empty name.
        /// </summary>
        public void SaveAs(string fileName)
        {
            try
            {
                if (document != null && !string.IsNullOrEmpty(fileName))
                {
                    string ext = System.IO.Path.GetExtension(fileName);
                    object type = document.SaveFormat;
                    object filePath = fileName;
                    switch (ext)
                    {
                        case ".doc":
                            type = WdSaveFormat.wdFormatDocument;
                            break;
                        case ".docx":
                            type = WdSaveFormat.wdFormatDocumentDefault;
                            break;
                        case ".rtf":
                            type = WdSaveFormat.wdFormatRTF;
                            break;
                        case ".pdf":
                            type = WdSaveFormat.wdFormatPDF;
                            break;
                        case ".html":
                        case ".htm":
                            type = WdSaveFormat.wdFormatFilteredHTML;
                            break;
                    }

                    this.markToTemp();
                    this.document.SaveAs(ref filePath, ref type, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);

                    this.markFromTemp();
                }
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }

        public void SaveAsHtml(string wordFullFileName)
        {
            try
            {
                // A separate hidden Word instance opens the file, so the open document is not
                // changed. The instance is quit also when opening or saving throws.
                Application word = new ApplicationClass();
                word.Visible = false;
                try
                {
                    Documents documents = word.Documents;
                    object filePath = wordFullFileName;
                    Document doc = documents.Open(ref filePath,
                        ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
                    doc.WebOptions.Encoding = Microsoft.Office.Core.MsoEncoding.msoEncodingUTF8;
                    // The HTML file sits beside the source with the extension swapped: report.docx
                    // becomes report.html, saved as filtered HTML in UTF-8.
                    var htmlFilePth = Path.ChangeExtension(wordFullFileName, ".html");
                    doc.SaveAs(htmlFilePth, WdSaveFormat.wdFormatFilteredHTML, missing, missing, missing, missing, missing, missing, missing, missing, missing, Microsoft.Office.Core.MsoEncoding.msoEncodingUTF8);
                    doc.Close(missing, missing, missing);
                }
                finally
                {
                    word.Quit(missing, missing, missing);
                }
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }

        /// <summary>
        /// Converts wordSourceFileName to PDFFileName in a hidden Word instance and leaves the open
        /// document alone. Quit runs in finally, even when opening or saving throws.
        /// </summary>
        public void SaveAsPDF(string wordSourceFileName, string PDFFileName)
        {
            try
            {
                Application word = new ApplicationClass();
                word.Visible = false;
                try
                {
                    Documents documents = word.Documents;
                    object filePath = wordSourceFileName;
                    Document doc = documents.Open(ref filePath, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
                    doc.WebOptions.Encoding = Microsoft.Office.Core.MsoEncoding.msoEncodingUTF8;
                    doc.SaveAs(PDFFileName, WdSaveFormat.wdFormatPDF, missing, missing, missing, missing, missing, missing, missing, missing, missing, Microsoft.Office.Core.MsoEncoding.msoEncodingUTF8);
                    doc.Close(missing, missing, missing);
                    // FinalReleaseComObject drops the runtime's references to the closed document
                    // before the instance quits.
                    if (Marshal.IsComObject(doc)) Marshal.FinalReleaseComObject(doc);
                }
                finally
                {
                    word.Quit(missing, missing, missing);
                }
                if (Marshal.IsComObject(word)) Marshal.FinalReleaseComObject(word);
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }

        /// <summary>
        /// Splits the open document into one HTML file per page. A temporary VBA module is added to
        /// the document's project, its macro is run through the application, and the module is
        /// removed in finally. The macro walks the pages, copies each page's \Page bookmark range
        /// into a new document, and saves it beside the source as &lt;name&gt;_&lt;n&gt;.html. A
        /// document holding only paragraph marks is skipped.
        /// </summary>
        public void WordPageSaveAsHtml()
        {
            try
            {
                // Removing \r and finding nothing left means the body holds only paragraph marks.
                if (document == null || string.IsNullOrEmpty(document.Content.Text.Replace("\r", ""))) return;
                Microsoft.Vbe.Interop.VBComponent com = document.VBProject.VBComponents.Add(Vbe.vbext_ComponentType.vbext_ct_StdModule);
                var content = string.Format(@"Sub SavePagesToMultipleHTMLFiles()

                      Dim oSourceDoc As Document
                      Dim oNewDoc As Document
                      Dim strBaseName As String, strTargetFileName As String
                      Dim nIndex As Integer
                      Dim fs As Object

                      Set oSourceDoc = ActiveDocument
                      Set fs = CreateObject(""Scripting.FileSystemObject"")
                      strBaseName = fs.BuildPath(fs.GetParentFolderName(oSourceDoc.FullName), fs.GetBaseName(oSourceDoc.FullName))

                      Application.Browser.Target = wdBrowsePage
                      Selection.GoTo What:= wdGoToPage, Which:= Word.wdGoToFirst

                      For nIndex = 1 To oSourceDoc.BuiltInDocumentProperties(""Number of Pages"")
                          ActiveDocument.Bookmarks(""\Page"").Range.Copy
                          Set oNewDoc = Documents.Add
                          oNewDoc.Range.Paste
                          strTargetFileName = strBaseName & ""_"" & nIndex & "".html""
                          oNewDoc.SaveAs strTargetFileName, wdFormatHTML
                          oNewDoc.Close
                          Application.Browser.Next
                      Next

                 End Sub");
                try
                {
                    com.CodeModule.AddFromString(content);
                    // Run takes the macro name followed by optional arguments; all of them are
                    // passed as Missing, since the macro takes none.
                    app.Run("SavePagesToMultipleHTMLFiles", missing, missing, missing, missing, missing,
                        missing, missing, missing, missing, missing, missing, missing, missing, missing, missing,
                        missing, missing, missing, missing, missing, missing, missing, missing, missing,
                        missing, missing, missing, missing);
                }
                finally
                {
                    document.VBProject.VBComponents.Remove(com);
                }
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }

        /// <summary>
        /// Splits the document into one HTML file per page like WordPageSaveAsHtml, but without
        /// VBA. The target name loses its extension first, so wordFullFileName 'dir/report.docx'
        /// yields 'dir/report_1.html', 'dir/report_2.html' and so on.
        /// </summary>
        public void WordPageSaveAsHtml2(string wordFullFileName)
        {
            try
            {
                if (document == null || string.IsNullOrEmpty(document.Content.Text.Replace("\r", ""))) return;
                Application word = new ApplicationClass();
                word.Visible = false;

                int pageCount = (int)document.Range().get_Information(WdInformation.wdNumberOfPagesInDocument);
                int start = 0;
                wordFullFileName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(wordFullFileName), System.IO.Path.GetFileNameWithoutExtension(wordFullFileName));
                for (int i = 1; i <= pageCount; i++)
                {
                    var range = document.Range(start);
                    if (i < pageCount)
                    {
                        // Each page runs from where the last one stopped to where the next starts
                        // (the end is exclusive), so no character is lost. Each page is copied into a
                        // new document in a hidden Word instance and saved as <name>_<page>.html.
                        range.End = range.GoTo(WdGoToItem.wdGoToPage, WdGoToDirection.wdGoToAbsolute, i + 1).Start;
                    }
                    else
                    {
                        range.End = document.Range().End;
                    }
                    start = range.End;
                    // Copy and Paste go through the system clipboard, so whatever it held before
                    // is replaced.
                    range.Copy();
                    var doc = word.Documents.Add();
                    doc.Range().Paste();
                    var htmlFilePth = $"{wordFullFileName}_{i}{".html"}";
                    doc.SaveAs(htmlFilePth, WdSaveFormat.wdFormatFilteredHTML, missing, missing, missing, missing, missing, missing, missing, missing, missing, Microsoft.Office.Core.MsoEncoding.msoEncodingUTF8);
                    doc.Close();
                }
                word.Quit();
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }

        /// <summary>
        /// Saves under the lock. Spelling and grammar display is turned off first, the document is
        /// repaginated with background pagination off, and the screen is refreshed; failures in
        /// these steps are only logged. A failed save is logged and rethrown, and is also reported
        /// through OnComExceptionOccur unless its error code is -2146823683.
        /// </summary>
        public void Save()
        {
            if (document != null)
            {
                lock (syncObject)
                {
                    try
                    {
                        this.document.SpellingChecked = false;
                        this.document.ShowSpellingErrors = false;
                        this.document.GrammarChecked = false;
                    }
                    catch (Exception ex)
                    {
                        LogManager.SystemLogger.Error(ex);
                    }
                    try
                    {
                        this.document.Application.Options.Pagination = false;
                        this.document.Repaginate();
                        this.document.Application.ScreenUpdating = true;
                        this.document.Application.ScreenRefresh();
                    }
                    catch (Exception ex)
                    {
                        LogManager.SystemLogger.Error(ex);
                    }
                    try
                    {
                        this.document.Save();
                    }
                    catch (COMException co)
                    {
                        LogManager.SystemLogger.Error(co, $"保存失败！");
                        if (co.ErrorCode != -2146823683)
                        {
                            OnComExceptionOccur(co);
                        }
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Full path of the open document, or null with no document or on failure.
        /// </summary>
        public string GetFullName()
        {
            try
            {
                if (document != null)
                {
                    return document.FullName;
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Raises MarkDeleted with range, or with the current selection, when GetTransformRange
        /// finds no mark. GetTransformRange rewrites a mark whose text is gone and returns null
        /// only while rangeMark is null. So this fires only when no mark has been set or
        /// ClearTransformMark removed it, and it stays silent when neither range nor a selection is
        /// available.
        /// </summary>
        public void CheckTransformMark(RangeWrapper range)
        {
            if (GetTransformRange() != null)
                return;
            if (range == null)
            {
                if (app.Selection != null)
                {
                    range = new RangeWrapper(app.Selection.Range);
                }
                else
                {
                    return;
                }
            }
            MarkDeleted?.Invoke(this, new EventArgs<RangeWrapper>() { Data = range });
        }

        /// <summary>
        /// 清除高亮
        /// </summary>
        public void ClearHighlightParagraph()
        {
            // Clears the shading of the first paragraph in the selection. When that paragraph
            // contains the mark text, only the spans before and after rangeMark are cleared, so
            // the mark keeps its own shading.
            lock (syncObject)
            {
                try
                {
                    if (app?.Selection != null)//如果有选择区域
                    {
                        var range = app.Selection.Range;
                        if (range.Paragraphs.First != null && !range.Paragraphs.First.Range.Text.Contains(TransformMark))
                        {
                            // (WdColor)(-16777216) is Word's wdColorAutomatic; this class uses it
                            // to remove shading or font color.
                            range.Paragraphs.First.Range.Font.Shading.BackgroundPatternColor = (Microsoft.Office.Interop.Word.WdColor)(-16777216);
                        }
                        else if (range.Paragraphs.First != null && range.Paragraphs.First.Range.Text.Contains(TransformMark))
                        {
                            document.Range(range.Paragraphs.First.Range.Start, rangeMark.Start).Font.Shading.BackgroundPatternColor = (Microsoft.Office.Interop.Word.WdColor)(-16777216);
                            document.Range(rangeMark.End, range.Paragraphs.First.Range.End).Font.Shading.BackgroundPatternColor = (Microsoft.Office.Interop.Word.WdColor)(-16777216);
                        }
                    }
                }
                catch (COMException ex)
                {
                    OnComExceptionOccur(ex);
                }
            }
        }

        /// <summary>
        /// Wraps a collapsed range just before the document's final paragraph mark; null with no
        /// document.
        /// </summary>
        public RangeWrapper GetEndRange()
        {
            var range = GetEndRange2();
            if (range != null)
            {
                return new RangeWrapper(range);
            }
            return null;
        }

        internal Range GetEndRange2()
        {
            if (document == null) return null;
            var range = document.Content;
            if (range != null)
            {
                // Content ends with a paragraph mark, so End - 1 is the last place text can go:
                // Content.End 51 gives 50..50, and an empty document's End of 1 gives 0..0.
                var start = range.End > 0 ? range.End - 1 : 0;
                var end = range.End > 0 ? range.End - 1 : 0;
                return document.Range(start, end);
            }
            return null;
        }

        /// <summary>
        /// Returns a separate range with the same offsets. Content gives a new Range object on each
        /// call, so SetRange changes only that copy and not the caller's range.
        /// </summary>
        public RangeWrapper Clone(RangeWrapper range)
        {
            var p = document.Content;
            p.SetRange(range.Start, range.End);
            return new RangeWrapper(p);
        }

        /// <summary>
        /// Finds the mark and repairs it in place. If rangeMark no longer contains the mark text,
        /// its paragraph's shading is cleared and the mark text and shading are written back. If
        /// reading rangeMark throws, a new mark is written at the selection. Returns rangeMark,
        /// which is null only when no mark was set or it was cleared.
        /// </summary>
        private Range GetTransformRange()
        {
            try
            {
                if (rangeMark != null && !rangeMark.Text.Contains(TransformMark))
                {
                    rangeMark.Paragraphs.First.Range.Font.Shading.BackgroundPatternColor = (Microsoft.Office.Interop.Word.WdColor)(-16777216);
                    rangeMark.Text = TransformMark;
                    rangeMark.Font.Shading.BackgroundPatternColor = TransformMarkColor;
                }
            }
            catch
            {
                rangeMark = app.Selection.Range;
                rangeMark.SetRange(rangeMark.Start, rangeMark.End);
                rangeMark.Text = TransformMark;
                rangeMark.Font.Shading.BackgroundPatternColor = TransformMarkColor;
            }

            try
            {
                // When rangeMark holds more than the eight mark characters, the last eight
                // characters of the whole document, not those of rangeMark, are tested for the
                // mark shading. If they lack it, all of rangeMark is shaded again; errors in this
                // check are ignored.
                if (rangeMark != null && rangeMark.Text.Length > 8)
                {
                    var t = document.Range();
                    t.SetRange(t.End - 8, t.End);
                    if (t.Font.Shading.BackgroundPatternColor != TransformMarkColor)
                    {
                        rangeMark.Font.Shading.BackgroundPatternColor = TransformMarkColor;
                    }
                }
            }
            catch
            {

            }

            return rangeMark;
        }

        public RangeWrapper GetTransformRange2()
        {
            var range = GetTransformRange();
            if (range != null)
            {
                return new RangeWrapper(range);
            }
            return null;
        }

        /// <summary>
        /// Wraps the bookmark around the selection start, found by GetBookMark, which may shorten
        /// long bookmarks on the way; null when there is none or on failure.
        /// </summary>
        public BookMarkWrapper GetCurrentBookMark()
        {
            try
            {
                if (app != null && app.Selection != null && app.Selection.Range != null)
                {
                    var bookMark = GetBookMark(app.Selection.Range);
                    if (bookMark != null)
                    {
                        return new BookMarkWrapper(bookMark);
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Colors the bookmark's text, minus its last character, in markColor and stores it under
        /// key: a bookmark at 10..20 becomes mark 10..19. A negative start is raised to 0. Returns
        /// null on success. Otherwise it returns a message when start equals the trimmed end, when
        /// the range is empty, when key is already used, or when anything throws.
        /// </summary>
        public string Mark(int key, BookMarkWrapper wrapper)
        {
            try
            {
                if (wrapper != null)
                {
                    int start = wrapper.Start;
                    int end = wrapper.End - 1;
                    if (start < 0) start = 0;
                    if (start == end) return "当前位置不支持标记";
                    object _start = start;
                    object _end = end;
                    Range range = document.Range(ref _start, ref _end);
                    // An empty range falls through to the unsupported-position message below.
                    if (range.End - range.Start < 1) { }
                    else if (marks.TryAdd(key, range))
                    {
                        range.Font.Color = markColor;
                        return null;
                    }
                    else
                    {
                        return "当前音频位置已标记";
                    }
                }
                return "当前位置不支持标记";
            }
            catch
            {
                return "标记异常";
            }
        }

        /// <summary>
        /// Removes the mark stored under key and restores the automatic font color on the stored
        /// range. TryRemove's out value overwrites the range built from wrapper, so wrapper only
        /// serves to reject an empty span. A missing key returns the unsupported-position message.
        /// </summary>
        public string MarkCancel(int key, BookMarkWrapper wrapper)
        {
            try
            {
                if (wrapper != null)
                {
                    int start = wrapper.Start;
                    int end = wrapper.End - 1;
                    if (start < 0) start = 0;
                    if (start == end) return "当前位置不支持取消标记";
                    object _start = start;
                    object _end = end;
                    Range range = document.Range(ref _start, ref _end);
                    if (marks.TryRemove(key, out range))
                    {
                        range.Font.Color = (Microsoft.Office.Interop.Word.WdColor)(-16777216);
                        return null;
                    }
                }
                return "当前位置不支持取消标记";
            }
            catch
            {
                return "取消标记异常";
            }
        }

        /// <summary>
        /// Groups bookmark names by the text up to and including their last underscore and collects
        /// the number after it. Names are grouped in the order the collection returns them: 'a_1',
        /// 'a_2', 'b_5' give {'a_': [1, 2], 'b_': [5]}. A suffix that is not a number is stored as
        /// 0, and a prefix that comes back after a different one makes Dictionary.Add throw. With
        /// no bookmarks, DicBooKMark keeps its old contents.
        /// </summary>
        public void GetBookMarkDicByMicName()
        {
           
            Dictionary<string, List<int>> DicBooKMark = new Dictionary<string, List<int>>();
            List<int> listbookmarkKey = new List<int>();
            Bookmarks bookmarks = this.GetAllBookMarks();

            string preChar = string.Empty;
            string currentChar = string.Empty;
            string remainChar = string.Empty;
            int index = 0;

            if (bookmarks == null)
                return;
            foreach (Bookmark bookmark in bookmarks)
            {
                index = bookmark.Name.LastIndexOf("_")+1;
                preChar = bookmark.Name.Substring(0, index);
                if (currentChar.Length > 0 && preChar!= currentChar)
                {
                    // The list is copied before Clear so the stored group keeps its values while
                    // the next group is collected.
                    List<int> listbookmarkTmp = new List<int>(listbookmarkKey);
                    DicBooKMark.Add(currentChar, listbookmarkTmp);
                    listbookmarkKey.Clear();
                }
               
                remainChar = bookmark.Name.Substring(index);
                int bookmarkKey;  //3_10_15340633843610_1  3_10_15340633843610_2
                Int32.TryParse(remainChar, out bookmarkKey);
                listbookmarkKey.Add(bookmarkKey);
                currentChar = preChar;
            }

            if (currentChar.Length > 0)
            {
                DicBooKMark.Add(currentChar, listbookmarkKey);
            }

            this.DicBooKMark = DicBooKMark;

        }


        /// <summary>
        /// Bookmark number groups by name prefix, built by GetBookMarkDicByMicName and read by
        /// HighlightBookmark, which leaves each list sorted.
        /// </summary>
        public Dictionary<string, List<int>> DicBooKMark = new Dictionary<string, List<int>>();
        /// <summary>
        /// File that LoadDocument uses when no name is given; any non-empty name passed to
        /// LoadDocument replaces it.
        /// </summary>
        private string defaultDocumentPath = AppDomain.CurrentDomain.BaseDirectory + "TempFile/Summary/" + "default" + ".doc";
        /// <summary>
        /// With 0, goes to the bookmark named 'stop'. Otherwise, for each prefix, picks the
        /// bookmark with the greatest number not above data and passes its name to GotoBookMark. To
        /// do so, data is added to the list, which is sorted and searched, and the value before
        /// data is used unless the next value equals data. With [1, 3, 5], data 4 gives 3, data 3
        /// gives 3 and data 6 gives 5; with [3, 5], data 2 selects nothing for that prefix.
        /// </summary>
        public void HighlightBookmark(int data) {
            if (data.Equals(0))
                GotoBookMark("stop");
            else
            {
                int bookkey = -1;
                int bookValue = -1;
                List<string> bookMarkRange = new List<string>();

                foreach (var dic in DicBooKMark)
                {
                    dic.Value.Add(data);
                    dic.Value.Sort();
                    bookkey = dic.Value.FindIndex(v => v.Equals(data));

                    // Index 0 means no smaller value exists, unless the next value equals data; a
                    // prefix in that case gets no bookmark.
                    if (bookkey < 0 || (bookkey == 0 && !(data.Equals(dic.Value[bookkey + 1])))) //bookkey == 0 代表没有前一个书签,bookkey+1书签错乱，未找到对应书签
                    { dic.Value.Remove(data); }
                    else
                    {
                        if (bookkey.Equals(dic.Value.Count - 1))
                            bookkey--;
                        else if (bookkey!=0 && !(data.Equals(dic.Value[bookkey + 1])))  //防止书签数据错乱
                            bookkey--;

                        bookValue = dic.Value[bookkey];
                        bookMarkRange.Add(dic.Key + bookValue);
                        // Remove deletes the first entry equal to data, which leaves the original
                        // values, now sorted.
                        dic.Value.Remove(data);
                    }              
                }

                foreach (var th in bookMarkRange)
                {
                    GotoBookMark(th);
                }
            }
            
        }

        /// <summary>
        /// Returns the collection, or null when there is no document or no bookmark; callers treat
        /// null as nothing to do.
        /// </summary>
        private Bookmarks GetAllBookMarks()
        {
            if(document!=null && document.Bookmarks.Count>0)
            {
              return  document.Bookmarks;
            }
            return null;
        }

        /// <summary>
        /// Resets every mark to the automatic font color but keeps it in marks, so RestoreMark can
        /// color it again; non-COM errors are ignored.
        /// </summary>
        public void ClearMark()
        {
            try
            {
                foreach (var mark in marks)
                {
                    mark.Value.Font.Color = (WdColor)(-16777216);
                }
            }
            catch (COMException ex)
            {
                this.OnComExceptionOccur(ex);
            }
            catch
            {

            }
        }

        /// <summary>
        /// The live collection is copied to a list first, so deleting bookmarks does not change the
        /// collection being walked.
        /// </summary>
        public void ClearBookMark()
        {
            foreach (Bookmark bookmark in document.Bookmarks.Cast<Bookmark>().ToList())
            {
                bookmark.Delete();
            }
        }

        /// <summary>
        /// Scrolls to the mark stored under mark; an unknown key does nothing.
        /// </summary>
        public void GotoMark(int mark)
        {
            Range range;
            if (marks.TryGetValue(mark, out range))
            {
                try
                {
                    document.ActiveWindow.ScrollIntoView(range);
                }
                catch (COMException ex)
                {
                    this.OnComExceptionOccur(ex);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Shades or clears a span given by offsets; the range is rebuilt on the current document.
        /// </summary>
        public void HighligtText(RangeWrapper range, bool isClear = false)
        {
            try
            {
                var r = document.Range(range.Start, range.End);
                HighligtText(r, isClear);
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }

        /// <summary>
        /// Colors all marks again when range is null, or only those fully inside range.
        /// </summary>
        public void RestoreMark(RangeWrapper range = null)
        {
            try
            {
                Range r = null;
                if (range != null)
                {
                    r = document.Range(range.Start, range.End);
                }
                RestoreMark(r);
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }

        /// <summary>
        /// Shades or clears the span between raw offsets; non-COM errors are swallowed.
        /// </summary>
        public void HighligtText(int start, int end, bool isClear = false)
        {
            object _start = start;
            object _end = end;
            try
            {
                var range = document.Range(ref _start, ref _end);
                HighligtText(range, isClear);
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Raises UserOperation, then undoes with Word's default count.
        /// </summary>
        public void Undo()
        {
            try
            {
                UserOperation?.Invoke(this, new EventArgs<Tuple<int, int>>() { Data = new Tuple<int, int>(66, 10) });
                object p = System.Type.Missing;
                document.Undo(ref p);
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }

        /// <summary>
        /// Raises UserOperation, then redoes one step.
        /// </summary>
        public void Redo()
        {
            try
            {
                UserOperation?.Invoke(this, new EventArgs<Tuple<int, int>>() { Data = new Tuple<int, int>(67, 10) });
                object _times = 1;
                document.Redo(ref _times);
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }

        /// <summary>
        /// Empties the undo history; failures are ignored.
        /// </summary>
        public void ClearUodo()
        {
            try
            {
                document.UndoClear();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Feeds the document to fuzzySearchFunc in 180-character windows. Every window but the
        /// last is stretched by searchIndex - 1 characters, so a match of up to searchIndex
        /// characters that crosses a window edge is still seen. For a body 0..400 and searchIndex 5
        /// the windows are 0..184, 180..364 and 360..400. Any exception ends the scan silently.
        /// </summary>
        public void Search(Action<RangeWrapper> fuzzySearchFunc, int searchIndex)
        {
            try
            {
                int start = document.Paragraphs.First.Range.Start;
                int end = document.Paragraphs.Last.Range.End;
                for (int i = start; i < end; i += 180)
                {
                    var realEnd = i + 180;
                    if (realEnd > end)
                        realEnd = end;
                    object _start = i;
                    object _end = realEnd;
                    if (realEnd < end)
                        _end = realEnd + searchIndex - 1;
                    Range range = document.Range(ref _start, ref _end);
                    fuzzySearchFunc.Invoke(new RangeWrapper(range));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 获取转写的文档
        /// </summary>
        /// <returns></returns>
        public string GetDocumentXml()
        {
            try
            {
                if (this.document != null)
                {
                    return this.document.WordOpenXML;
                }
                return null;
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// 获取转写位置之前的转写文本
        /// </summary>
        /// <param name="messageLength"></param>
        /// <returns></returns>
        public string GetTransformerText(int messageLength, RangeWrapper pos = null)
        {
            try
            {
                if (GetTransformRange() == null) return null;
                var range = pos == null ? new RangeWrapper(GetTransformRange()) : new RangeWrapper(document.Range(pos.Start, pos.Start));
                // Start is rounded down to a multiple of messageLength and then moved back half a
                // length, so the text reaches into the block before. With messageLength 100 and
                // the mark at 250, the text runs from 150 to 250; a mark at 80 rounds to 0 and
                // gives 0..80. A messageLength of 0 divides by zero and returns null, as do no
                // mark and any other failure.
                int start = range.Start / messageLength * messageLength;
                if (start > 0)
                {
                    start -= (messageLength / 2);
                }

                object _start = start;
                object _end = range.Start;
                Range r;
                if (_start is int && (int)_start >= 0)

                {
                    r = document.Range(ref _start, ref _end);
                }
                else
                {
                    object _zero = 0;
                    r = document.Range(ref _zero, ref _end);

                }
                return r.Text;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 获取文档宽度
        /// </summary>
        /// <returns></returns>
        public float GetPageWidth()
        {
            // Width in points of the page plus twice the left margin, plus the revision balloon
            // width when the document has comments: PageWidth 600 and LeftMargin 90 give 780.
            try
            {
                if (document == null)
                {
                    return 0;
                }
                var marginLeft = document.PageSetup.LeftMargin;
                if (document.Comments != null && document.Comments.Count > 0)
                {
                    return document.PageSetup.PageWidth + this.app.ActiveWindow.View.RevisionsBalloonWidth + marginLeft * 2;
                }
                return document.PageSetup.PageWidth + marginLeft * 2;
            }
            catch (COMException ex)
            {
                this.OnComExceptionOccur(ex);
                return 0;
            }
        }

        /// <summary>
        /// 获取文档百分比
        /// </summary>
        /// <returns></returns>
        public float GetPercentage()
        {
            // Zoom percentage as a fraction, so 120 becomes 1.2; 0 with no document or on COM
            // failure.
            try
            {
                if (document == null)
                {
                    return 0;
                }
                return (float)this.app.ActiveWindow.ActivePane.View.Zoom.Percentage / 100;
            }
            catch (COMException ex)
            {
                this.OnComExceptionOccur(ex);
                return 0;
            }
        }
        /// <summary>
        /// 整篇文本
        /// </summary>
        /// <returns></returns>
        public object GetFullTransformerText2(RangeWrapper pgsRange = null)
        {
            if (document == null) return null;
            int pCount = document.Paragraphs.Count;
            var list = new List<object>();
            int i = 1;
            int index = 0;
            if(pgsRange != null)
            {
                var p = WordSelectionManager.GetParagraphAtRange(pgsRange.Range);
                index = this.GetParagraphIndex(p);
            }
            foreach (Paragraph item in document.Paragraphs)
            {
                list.Add(new { paragraph = i, content = i == index ? GetParagraphTextWithoutPgs(pgsRange, item) : item.Range.Text.Replace("\u0001", "") });
                i++;
            }
            return new { allparagraph = pCount, allpage = 1, pages = new { pageList = list } };
        }

        /// <summary>
        /// Builds the same snapshot as GetFullTransformerText2 as a FullTransformer and also keeps
        /// it in fullTransformer.
        /// </summary>
        public milefen.Court.Client.Office.CloudSynchronization.FullTransformer GetFullTransformerText(RangeWrapper pgsRange = null)
        {
            if (document == null) return null;
            int pCount = document.Paragraphs.Count;
            fullTransformer = new milefen.Court.Client.Office.CloudSynchronization.FullTransformer();
            int i = 1;
            int index = 0;
            if (pgsRange != null)
            {
                var p = WordSelectionManager.GetParagraphAtRange(pgsRange.Range);
                index = this.GetParagraphIndex(p);
            }
            foreach (Paragraph item in document.Paragraphs)
            {
                milefen.Court.Client.Office.CloudSynchronization.ParagraphInfo paragraphInfo = new milefen.Court.Client.Office.CloudSynchronization.ParagraphInfo();
                paragraphInfo.paragraph = i;
                paragraphInfo.content = i == index ? GetParagraphTextWithoutPgs(pgsRange, item) : item.Range.Text.Replace("\u0001", "");
                fullTransformer.pages.pageList.Add(paragraphInfo);
                i++;
            }
            fullTransformer.allparagraph = pCount;
            fullTransformer.allpage = 1;
            return fullTransformer;
        }

        /// <summary>
        /// Builds the snapshot from the whole text split at \r, with the mark text removed, instead
        /// of walking paragraph objects. The pgsRange paragraph number is the count of paragraphs
        /// in 0..pgsRange.End, and every copy of pgsRange's text is removed from that line.
        /// </summary>
        public milefen.Court.Client.Office.CloudSynchronization.FullTransformer2 GetFullTransformerText3(RangeWrapper pgsRange = null, bool cloud = true)
        {
            if (document == null) return default(milefen.Court.Client.Office.CloudSynchronization.FullTransformer2);
            int pCount = document.Paragraphs.Count;
            fullTransformer2 = new milefen.Court.Client.Office.CloudSynchronization.FullTransformer2();
            int i = 1;
            int index = 0;
            if (pgsRange != null)
            {
                index = document.Range(0, pgsRange.End).Paragraphs.Count;
            }

            fullTransformer2.pages = new AllParagraphs2() { pageList = new List<ParagraphInfo2>() };
            var textWithoutPgs = document.Content.Text.Replace(TransformMark,"");
            var textList = new List<string>();
            // With cloud set, empty lines are kept so numbers line up with paragraphs, and the
            // final \r leaves one empty last entry: 'a\rb\r' gives ['a', 'b', '']. Otherwise empty
            // lines are dropped, giving ['a', 'b'], and numbers count only non-empty lines, while
            // allparagraph still counts every paragraph.
            if (cloud)
                textList = textWithoutPgs.Split(new string[] { "\r" }, StringSplitOptions.None).ToList();
            else
                textList = textWithoutPgs.Split(new string[] { "\r" }, StringSplitOptions.RemoveEmptyEntries).ToList();

            for (int m = 0; m < textList.Count; m++)
            {
                var info = default(ParagraphInfo2);
                info.paragraph = m + 1;
                info.content = m + 1 == index ? (string.IsNullOrEmpty(pgsRange.Text) ? textList[m] : textList[m].Replace(pgsRange.Text,"")) : textList[m];
                fullTransformer2.pages.pageList.Add(info);
            }

            fullTransformer2.allparagraph = pCount;
            fullTransformer2.allpage = 1;
            textList.Clear();
            textList = null;
            return fullTransformer2;
        }
        /// <summary>
        /// Whole text with the mark text removed, packed with fixed message type and tag values.
        /// </summary>
        public milefen.Court.Client.Office.CloudSynchronization.FullTransformerNew GetFullTransformerTextNew()
        {
            if (document == null) return default(milefen.Court.Client.Office.CloudSynchronization.FullTransformerNew);
            return new milefen.Court.Client.Office.CloudSynchronization.FullTransformerNew()
            {
                messageText = document.Content.Text.Replace(TransformMark, ""),
                messageType = "sendNote",
                messageTag = "0"
            };
        }

        /// <summary>
        /// Whole text with the mark text removed; null with no document.
        /// </summary>
        public string GetFullTransformerTextNew2()
        {
            if (document == null) return null;
            return document.Content.Text.Replace(TransformMark, "");
        }

        /// <summary>
        /// 1.当前光标处所在段落 and 2.拖拽区所在段落
        /// </summary>
        /// <returns></returns>
        public object GetHighFrequencyParagraphText2(RangeWrapper selection = null, RangeWrapper pgsRange = null)
        {
            // The cursor location is the selection's offset from its paragraph start, or
            // GetLocation's adjusted offset when the cursor shares the pgsRange paragraph. The
            // icon location is the offset of the mark, or of pgsRange when given, inside the
            // mark's paragraph. isSameparagraph is 1 when both paragraph numbers match, including
            // when both are 0 because there is neither a selection nor a mark.
            if (document == null) return null;
            object cursorLocation = null;
            object iconLocaion = null;
            int sp = 0;
            int ip = 0;
            int pageIndex = -1;
            int allLines = document.Paragraphs.Count;
            if (pgsRange != null)
            {
                var p = WordSelectionManager.GetParagraphAtRange(pgsRange.Range);
                pageIndex = this.GetParagraphIndex(p);
            }
            if (selection != null)
            {
                var p = WordSelectionManager.GetParagraphAtRange(selection.Range);
                sp = this.GetParagraphIndex(p);
                int sL = pageIndex == sp ? GetLocation(selection, pgsRange, p) : selection.Start - p.Range.Start;
                cursorLocation = new { pageOfLocation = sp, pageCount = 1, location = sL, pageOfContent = pageIndex == sp ? GetParagraphTextWithoutPgs(pgsRange, p) : p.Range.Text.Replace("\u0001", "") };
            }
            var r = GetTransformRange();
            if (r != null)
            {
                var p = WordSelectionManager.GetParagraphAtRange(r);
                ip = this.GetParagraphIndex(p);
                int iL = pgsRange == null ? r.Start - p.Range.Start : pgsRange.Start - p.Range.Start;
                iconLocaion = new { pageOfLocation = ip, pageCount = 1, location = iL, pageOfContent = pgsRange == null ? p.Range.Text.Replace("\u0001", "") : GetParagraphTextWithoutPgs(pgsRange, p) };
            }

            var result = new
            { allparagraph = allLines, allpage = 1, isSameparagraph = sp == ip ? 1 : 0, cursorLocation = cursorLocation, iconLocaion = iconLocaion };

            return result;
        }
        /// <summary>
        /// Fills the same values as GetHighFrequencyParagraphText2 into a HighFrequencyParagraph
        /// and also keeps it in highFrequencyParagraph.
        /// </summary>
        public milefen.Court.Client.Office.CloudSynchronization.HighFrequencyParagraph GetHighFrequencyParagraphText(RangeWrapper selection = null, RangeWrapper pgsRange = null)
        {
            if (document == null) return null;
            int sp = 0;
            int ip = 0;
            int pageIndex = -1;
            int allLines = document.Paragraphs.Count;
            highFrequencyParagraph = new milefen.Court.Client.Office.CloudSynchronization.HighFrequencyParagraph();
            if (pgsRange != null)
            {
                var p = WordSelectionManager.GetParagraphAtRange(pgsRange.Range);
                pageIndex = this.GetParagraphIndex(p);
            }
            if (selection != null)
            {
                var p = WordSelectionManager.GetParagraphAtRange(selection.Range);
                sp = this.GetParagraphIndex(p);
                int sL = pageIndex == sp ? GetLocation(selection, pgsRange, p) : selection.Start - p.Range.Start;
                highFrequencyParagraph.cursorLocation.paragraph = sp;
                highFrequencyParagraph.cursorLocation.page = 1;
                highFrequencyParagraph.cursorLocation.location = sL;
                highFrequencyParagraph.cursorLocation.content = pageIndex == sp ? GetParagraphTextWithoutPgs(pgsRange, p) : p.Range.Text.Replace("\u0001", "");
            }
            var r = GetTransformRange();
            if (r != null)
            {
                var p = WordSelectionManager.GetParagraphAtRange(r);
                ip = this.GetParagraphIndex(p);
                int iL = pgsRange == null ? r.Start - p.Range.Start : pgsRange.Start - p.Range.Start;
                highFrequencyParagraph.iconLocaion.paragraph = ip;
                highFrequencyParagraph.iconLocaion.page = 1;
                highFrequencyParagraph.iconLocaion.location = iL;
                highFrequencyParagraph.iconLocaion.content = pgsRange == null ? p.Range.Text.Replace("\u0001", "") : GetParagraphTextWithoutPgs(pgsRange, p);
            }
            highFrequencyParagraph.allparagraph = allLines;
            highFrequencyParagraph.allpage = 1;
            highFrequencyParagraph.isSameparagraph = sp == ip ? 1 : 0;
            return highFrequencyParagraph;
        }

        /// <summary>
        /// Works like GetHighFrequencyParagraphText, but numbers paragraphs by counting the
        /// paragraphs in the range from 0 to a position, and adds the selected length. When a
        /// comment's text equals the cursor paragraph's text without \r, the whole result is reset.
        /// The cursor location then stays at its default, while the icon location and counts are
        /// filled in afterwards.
        /// </summary>
        public milefen.Court.Client.Office.CloudSynchronization.HighFrequencyParagraph2 GetHighFrequencyParagraphText3(RangeWrapper selection = null, RangeWrapper pgsRange = null)
        {
            if (document == null) return default(milefen.Court.Client.Office.CloudSynchronization.HighFrequencyParagraph2);
            int sp = 0;
            int ip = 0;
            int pageIndex = -1;
            int allLines = document.Paragraphs.Count;
            highFrequencyParagraph2 = default(milefen.Court.Client.Office.CloudSynchronization.HighFrequencyParagraph2);
            if (pgsRange != null)
            {
                pageIndex = document.Range(0, pgsRange.End).Paragraphs.Count;
            }
            if (selection != null)
            {
                var p = WordSelectionManager.GetParagraphAtRange(selection.Range);
                // A collapsed selection counts one character further. At the start of paragraph 3,
                // the range 0..pos holds only paragraphs 1 and 2, while 0..pos + 1 reaches into
                // paragraph 3.
                sp = document.Range(0, string.IsNullOrEmpty(selection.Range.Text) ? selection.End + 1 : selection.End).Paragraphs.Count;
                int sL = pageIndex == sp ? GetLocation(selection, pgsRange, p) : selection.Start - p.Range.Start;
                highFrequencyParagraph2.cursorLocation = default(milefen.Court.Client.Office.CloudSynchronization.Location2);
                highFrequencyParagraph2.cursorLocation.paragraph = sp;
                highFrequencyParagraph2.cursorLocation.page = 1;
                highFrequencyParagraph2.cursorLocation.location = sL;
                highFrequencyParagraph2.cursorLocation.SelectionLength = string.IsNullOrEmpty(selection.Range.Text) ? 0 : selection.Range.Text.Length;
                highFrequencyParagraph2.cursorLocation.content = pageIndex == sp ? GetParagraphTextWithoutPgs(pgsRange, p) : p.Range.Text.Replace("\u0001", "");

                if (document.Comments!=null)
                {
                    foreach (Comment comment in document.Comments)
                    {
                        if(comment.Range.Text == highFrequencyParagraph2.cursorLocation.content.Replace("\r",""))
                        {
                            highFrequencyParagraph2 = default(milefen.Court.Client.Office.CloudSynchronization.HighFrequencyParagraph2);
                        }
                    }
                }
            }
            var r = GetTransformRange();
            if (r != null)
            {
                var p = WordSelectionManager.GetParagraphAtRange(r);
                ip = document.Range(0, r.End).Paragraphs.Count;
                int iL = pgsRange == null ? r.Start - p.Range.Start : pgsRange.Start - p.Range.Start;
                highFrequencyParagraph2.iconLocaion = default(milefen.Court.Client.Office.CloudSynchronization.Location2);
                highFrequencyParagraph2.iconLocaion.paragraph = ip;
                highFrequencyParagraph2.iconLocaion.page = 1;
                highFrequencyParagraph2.iconLocaion.location = iL;
                highFrequencyParagraph2.iconLocaion.content = pgsRange == null ? p.Range.Text.Replace(TransformMark, "") : GetParagraphTextWithoutPgs(pgsRange, p);
            }
            highFrequencyParagraph2.allparagraph = allLines;
            highFrequencyParagraph2.allpage = 1;
            highFrequencyParagraph2.isSameparagraph = sp == ip ? 1 : 0;
            return highFrequencyParagraph2;
        }

        /// <summary>
        /// Returns the paragraph text with pgsRange cut out and any mark text removed: a paragraph
        /// 100..130 with pgsRange 110..118 yields the text of 100..110 plus 118..130.
        /// </summary>
        private string GetParagraphTextWithoutPgs(RangeWrapper pgsRange, Paragraph item)
        {
            var range = document.Range(item.Range.Start, pgsRange.Start);
            var end = document.Range(pgsRange.End, item.Range.End);
            var text = range.Text + end.Text;
            return text.Replace(TransformMark,"");
        }

        /// <summary>
        /// Gives the 1-based position of p among all paragraphs, matched by start offset, or 0 when
        /// none matches. It walks the paragraphs from the top, so its cost grows with the document.
        /// </summary>
        private int GetParagraphIndex(Paragraph p)
        {
            int index = 0;
            int i = 1;
            foreach (Paragraph item in document.Paragraphs)
            {
                if (p.Range.Start == item.Range.Start)
                {
                    index = i;
                    break;
                }
                i++;
            }
            return index;
        }

        /// <summary>
        /// Wraps the current selection; null only when app is null.
        /// </summary>
        public RangeWrapper GetSelection()
        {
            if (app != null)
                return new RangeWrapper(app.Selection.Range);
            return null;
        }

        public int GetParagraphsCount()
        {
            if (document == null) return 0;
            return document.Paragraphs.Count;
        }

        /// <summary>
        /// Cursor offset within its paragraph less one, and also less the mark's length when the
        /// mark ends before the cursor. Paragraph at 100, mark 105..113 and cursor 120 give 120 -
        /// 100 - 8 - 1 = 11. Any failure, such as rangeMark being null, gives 0.
        /// </summary>
        private int GetLocation(RangeWrapper selection, RangeWrapper pgsRange, Paragraph selectionp)
        {
            try
            {
                return rangeMark.End < selection.Start ? (selection.Start - selectionp.Range.Start - rangeMark.Text.Length - 1) : (selection.Start - selectionp.Range.Start - 1);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// 获取摘要文本
        /// </summary>
        /// <returns></returns>
        public string GetDigestText()
        {
            try
            {
                return document.Content.Text;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 获取字数
        /// </summary>
        /// <returns></returns>
        public int GetTransformerCount()
        {
            // Length of the whole text, counting paragraph marks and the mark text.
            if (document == null) return 0;
            return document.Content.Text.Length;
        }

        /// <summary>
        /// Comments a span of the paragraph numbered countp (1-based), where start is 1-based
        /// inside the paragraph: paragraph at 200, start 3 and length 4 cover 202..206. The stored
        /// comment visibility is applied before the comment is added, and author is set on the new
        /// comment.
        /// </summary>
        public void AddComment(int countp,int start, int length,string content = null,string author = null)
        {
            if (document == null) return;
            int startIndex = document.Paragraphs[countp].Range.Start + start - 1;
            int endIndex = startIndex + length;
            var range = document.Range(startIndex, endIndex);
            document.ActiveWindow.View.ShowComments = isCommentShow;
            var comment = document.Comments.Add(range, content);
            comment.Author = author;
        }

        /// <param name="countp">段落索引</param>
        /// <param name="start">评注在对应段落的起始位置</param>
        /// <returns>偏移量</returns>
        public int CommentOffset(int countp,int start,out int length)
        {
            int offset = 0;
            length = 0;
            if (document == null) return offset;
            int startIndex = document.Paragraphs[countp].Range.Start;
            int endIndex = document.Paragraphs[countp].Range.End;
            // With the paragraph at 100 and start 10, a comment over 102..105 ends at 5 and adds
            // to offset, while one over 105..112 starts at 5 and ends at 12, so it adds to length.
            foreach (Comment comment in document.Comments)
            {
                // offset counts the comments that end at or before start. length counts the
                // comments whose scope spans start. Both only count comments whose scope starts
                // in paragraph countp.
                if (comment.Scope.Start >= startIndex && comment.Scope.Start < endIndex && comment.Scope.End - startIndex <= start)
                {
                    offset++;
                }
                if (comment.Scope.Start >= startIndex && comment.Scope.Start < endIndex && comment.Scope.Start - startIndex <= start && comment.Scope.End - startIndex >= start)
                {
                    length = length + 1;
                }
            }
            return offset;
        }

        /// <summary>
        /// Shows or hides comments and stores the choice for AddComment.
        /// </summary>
        public void ChangeCommentsShow(bool isShow)
        {
            if (document == null) return;
            isCommentShow = isShow;
            document.ActiveWindow.View.ShowComments = isShow;
        }

        /// <summary>
        /// Deletes every comment whose text equals oldContent; the collection is copied first, so
        /// deletions do not change what is being walked.
        /// </summary>
        public void RemoveComment(string oldContent)
        {
            if (document == null) return;
            foreach (Comment comment in document.Comments.Cast<Comment>().ToList())
            {
                if (comment.Range.Text == oldContent)
                {
                    comment.Delete();
                }
            }
        }

        /// <summary>
        /// Sets the text of every comment whose text equals oldContent.
        /// </summary>
        public void UpdateComment(string oldContent, string content = null)
        {
            if (document == null) return;
            foreach (Comment comment in document.Comments)
            {
                if (comment.Range.Text == oldContent)
                {
                    comment.Range.Text = content;
                }
            }
        }

        /// <summary>
        /// 解析笔录前面书记员审判长信息
        /// </summary>
        /// <returns></returns>
        public Tuple<string,string,string> AnalysisNotes()
        {
            // Runs only on documents with more than nine paragraphs and reads paragraphs 1 to 9,
            // split at full-width or ASCII colons. A line counts when it gives exactly two
            // non-empty parts and the value, trimmed of its trailing paragraph mark, is at most 40
            // characters; spaces are removed from the key. 'K：V' qualifies and 'K：V：W' does not. A
            // later matching line overwrites an earlier one, and fields with no match stay empty.
            string thje = string.Empty;
            string clie = string.Empty;
            string accusation = string.Empty;
            try
            {
                if (document.Paragraphs.Count > 9)//检查前X个段落
                {
                    for (int mm = 1; mm < 10; mm++)
                    {
                        var para = document.Paragraphs[mm];
                        string[] texts = para.Range.Text.Split(new char[] { '：', ':' },StringSplitOptions.RemoveEmptyEntries);
                        if (texts.Length == 2)
                        {
                            string key = texts[0].Replace(" ", "");
                            string value = texts[1].Trim();
                            if (value.Length > 40) 
                                continue;
                            if (key == "审判长" || key == "审判员")
                            {
                                thje = value;
                            }
                            else if (key == "书记员")
                            {
                                clie = value;
                            }
                            else if (key == "案由")
                            {
                                accusation = value;
                            }
                        }
                    }
                }
                return new Tuple<string, string, string>(thje, clie, accusation);
            }
            catch (COMException ex)
            {
                this.OnComExceptionOccur(ex);
                return new Tuple<string, string, string>(thje, clie, accusation);
            }
        }

        /// <summary>
        /// Wraps the range between the offsets; null when Word rejects them or no document is open.
        /// </summary>
        public RangeWrapper GetRange(int start, int end)
        {
            try
            {
                return new RangeWrapper(document.Range(start, end));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Word's character count, which includes paragraph marks.
        /// </summary>
        public int GetCharacterNumbers()
        {
            if (document == null) return 0;
            return document.Characters.Count;
        }


        /// <summary>
        /// Setting true scrolls to the mark right away; setting false only stores the flag. Errors
        /// are ignored.
        /// </summary>
        public bool IsFolow
        {
            get
            {
                return isFolow;
            }
            set
            {
                try
                {
                    if (isFolow != value)
                        isFolow = value;
                    if (value)
                    {
                        var range = GetTransformRange();
                        if (range != null)
                            document.ActiveWindow.ScrollIntoView(range);
                    }
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Moves the cursor to just before the final paragraph mark and scrolls there.
        /// </summary>
        public void ScrollToCurrentPosition()
        {
            if (document != null)
            {
                var range = GetEndRange2();
                if (range != null)
                {
                    range.Select();
                    document.ActiveWindow.ScrollIntoView(range);
                }
            }
        }

        /// <summary>
        /// Closes the current document, saving its changes. It then opens fileName if that file
        /// exists, or creates a new document and saves it there. With no name, it creates one and
        /// saves it over defaultDocumentPath after deleting the old file. Afterwards proofing marks
        /// and one key binding are turned off, Word is made visible, undo history is cleared,
        /// FileChanged is raised and print view is set. A null app or one with no Documents returns
        /// quietly; a failed load throws.
        /// </summary>
        public void LoadDocument(string fileName = null)
        {
            if (!string.IsNullOrEmpty(fileName))
                defaultDocumentPath = fileName;
            try
            {
                CloseDocument();
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, $"文档关闭失败！");
            }
            object oldVisible;
            object fileNameReference;
            object writePassword;
            object passwordDocument;
            object addToRecentFiles;
            object readOnly;
            oldVisible = false;
            writePassword = 0;
            passwordDocument = false;
            readOnly = true;
            addToRecentFiles = true;
            object missing = Missing.Value;
            fileNameReference = fileName;
            if (app != null)
            {
                if (app.Documents == null)
                {
                    return;
                }
                if (app != null && app.Documents != null)
                {
                    lock (syncObject)
                    {
                        if (fileNameReference != null)
                        {
                            if (File.Exists(fileName))
                            {
                                this.document = app.Documents.Open(ref fileNameReference, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref addToRecentFiles, ref missing, ref missing, ref missing, ref missing);
                            }
                            else
                            {
                                // Documents.Add takes Template, NewTemplate, DocumentType and
                                // Visible in that order, so the true value named addToRecentFiles
                                // lands in Visible.
                                this.document = app.Documents.Add(ref missing, ref missing, ref missing, ref addToRecentFiles);
                                if (File.Exists(fileName))
                                    File.Delete(fileName);
                                this.document.SaveAs(ref fileNameReference,
                                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                                    ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                                    ref missing, ref missing, ref missing);
                            }
                        }
                        else
                        {
                            this.document = app.Documents.Add(ref missing, ref missing, ref missing, ref addToRecentFiles);
                            fileName = this.defaultDocumentPath;
                            object tempFileNameReference = fileName;
                            if (File.Exists(fileName))
                                File.Delete(fileName);

                            this.document.SaveAs(ref tempFileNameReference,
                                ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                                ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                                ref missing, ref missing, ref missing);
                        }
                        try
                        {
                            this.document.SpellingChecked = false;
                            this.document.ShowSpellingErrors = false;
                            this.document.GrammarChecked = false;
                            // The key binding for Ctrl+Shift+N is looked up and disabled; errors
                            // in these settings are ignored.
                            int keyCode = this.document.Application.BuildKeyCode(WdKey.wdKeyControl, WdKey.wdKeyShift, WdKey.wdKeyN);
                            this.document.Application.get_FindKey(keyCode).Disable();
                        }
                        catch { }
                        LogManager.SystemLogger.Debug("LoadFile,File Path:{0}", fileName);
                        this.app.Visible = true;
                        this.document.UndoClear();

                        FileChanged?.Invoke(this, new EventArgs<string>() { Data = fileName });
                    }
                    ChangeViewType(WdViewType.wdPrintView);
                }
                if (document == null)
                {
                    LogManager.SystemLogger.Error("打开文件失败！");
                    throw new Exception();
                }
                // Rebuilds marks from the offsets markToTemp kept when the previous document
                // closed, applied to whichever document is now open.
                markFromTemp();
            }
        }

        /// <summary>
        /// Closes the document under the lock, saving changes, and releases its COM wrapper. Mark
        /// offsets are copied first, and marks keeps its old ranges until markFromTemp replaces
        /// them. The text and list button maps are emptied, and FileChanged is raised with null.
        /// </summary>
        public void CloseDocument()
        {
            if (document != null)
            {
                lock (syncObject)
                {
                    this.markToTemp();
                    object saveChanges = true;
                    document.Close(ref saveChanges, ref missing, ref missing);
                    if (Marshal.IsComObject(document)) Marshal.FinalReleaseComObject(document);
                    document = null;
                    listButtons.Clear();
                    textButtons.Clear();
                    FileChanged?.Invoke(this, new EventArgs<string>() { Data = null });
                }
            }
        }

        /// <summary>
        /// Adds the handler to the Text, Lists and Headings context menus under the lock, with one
        /// button map per menu; throws InvalidOperationException with no document.
        /// </summary>
        public void RegistDocumentTextHandler(string name, Action handler)
        {
            if (document == null) throw new InvalidOperationException();
            CommandBar textCommandBar = document.CommandBars["Text"];
            CommandBar listCommandBar = document.CommandBars["Lists"];
            CommandBar headingCommandBar = document.CommandBars["Headings"];

            lock (syncObject)
            {
                RegistDocumentTextHandler(textCommandBar, name, handler, textButtons);
                RegistDocumentTextHandler(listCommandBar, name, handler, listButtons);
                RegistDocumentTextHandler(headingCommandBar, name, handler, headingButtons);
            }
        }

        /// <summary>
        /// Removes the registered buttons from the three menus and empties their maps.
        /// </summary>
        public void UnRegistDocumentTextHandler()
        {
            try
            {
                if (document == null) return;
                CommandBar textCommandBar = document.CommandBars["Text"];
                CommandBar listCommandBar = document.CommandBars["Lists"];
                CommandBar headingCommandBar = document.CommandBars["Headings"];
                UnRegistDocumentTextHandler(textCommandBar, textButtons);
                UnRegistDocumentTextHandler(listCommandBar, listButtons);
                UnRegistDocumentTextHandler(headingCommandBar, headingButtons);
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }

        /// <summary>
        /// Returns the three menus to Word's built-in state.
        /// </summary>
        internal void ResetCommandBars()
        {
            if (document == null) return;
            CommandBar textCommandBar = document.CommandBars["Text"];
            CommandBar listCommandBar = document.CommandBars["Lists"];
            CommandBar headingCommandBar = document.CommandBars["Headings"];
            textCommandBar.Reset();
            listCommandBar.Reset();
            headingCommandBar.Reset();
        }

        /// <summary>
        /// Returns the speaker name: the trimmed paragraph text before the first separator, or null
        /// when there is none. With ':' as separator, 'A:hello' gives 'A'.
        /// </summary>
        private string GetSpeakerByParagraph(Paragraph p)
        {
            string text = p.Range.Text.Trim();
            if (text.Contains(prefix))
            {
                return text.Substring(0, text.IndexOf(prefix));
            }
            return null;
        }

        /// <summary>
        /// 添加水印
        /// </summary>
        /// <param name="filename"></param>
        public void AddWatermark(string filename, int imageHeight)
        {
            // Adds the picture to the primary footer of each section as a shape saved with the
            // document rather than linked; a missing file does nothing. A COM failure on any
            // section is rethrown to the outer handler, which reports it and skips the remaining
            // sections.
            try
            {
                object missing = System.Reflection.Missing.Value;

                string readFileName = filename;

                if (File.Exists(readFileName))
                {
                    object linkToFile = false;
                    object saveWithDocument = true;
                    WdHeaderFooterIndex index = WdHeaderFooterIndex.wdHeaderFooterPrimary;

                    HeaderFooter header = null;
                    for (int i = 1; i < document.Sections.Count + 1; i++)
                    {
                        if (document.Sections[i].Footers != null)
                        {
                            header = document.Sections[i].Footers[index];
                        }

                        if (header != null)
                        {
                            try
                            {
                                Microsoft.Office.Interop.Word.Shape headerShape = header.Shapes.AddPicture(readFileName, ref linkToFile, ref saveWithDocument, ref missing, ref missing, ref missing, ref missing, ref missing);
                            }
                            catch (COMException ex)
                            {
                                throw ex;
                            }
                        }
                    }
                }
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }

        /// <summary>
        /// True when target lies fully inside content by offsets; equal ranges count.
        /// </summary>
        private bool Contains(Range content, Range target)
        {
            return content.Start <= target.Start && content.End >= target.End;
        }

        /// <summary>
        /// Replaces marksTemp with the current start and end of each mark; an error ends the copy
        /// silently.
        /// </summary>
        private void markToTemp()
        {
            try
            {
                this.marksTemp.Clear();
                foreach (var mark in this.marks)
                {
                    this.marksTemp.TryAdd(mark.Key, new Tuple<int, int>((int)mark.Value.Start, (int)mark.Value.End));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Rebuilds marks as fresh ranges on the current document from marksTemp. An exception
        /// stops the rebuild and keeps only the marks added so far.
        /// </summary>
        private void markFromTemp()
        {
            try
            {
                this.marks.Clear();
                foreach (var markTemp in this.marksTemp)
                {
                    var range = document.Range(markTemp.Value.Item1, markTemp.Value.Item2);
                    if (range != null)
                    {
                        this.marks.TryAdd(markTemp.Key, range);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 高亮设置当前文本
        /// </summary>
        /// <param name="range"></param>
        private void HighligtText(Microsoft.Office.Interop.Word.Range range, bool isClear = false)
        {
            // isClear sets the automatic color; otherwise highligtColor is used. A null range is
            // ignored.
            Range r = range;
            if (r != null)
            {
                if (isClear)
                {
                    r.Font.Shading.BackgroundPatternColor = (WdColor)(-16777216);
                }
                else
                {
                    r.Font.Shading.BackgroundPatternColor = highligtColor;
                }
            }
        }

        /// <summary>
        /// Colors marks with markColor: every mark when range is null, otherwise only those that
        /// Contains finds fully inside range.
        /// </summary>
        private void RestoreMark(Range range = null)
        {
            foreach (var mark in marks)
            {
                if (range != null && Contains(range, mark.Value))
                {
                    mark.Value.Font.Color = markColor;
                }
                else if (range == null)
                {
                    mark.Value.Font.Color = markColor;
                }
            }
        }

        /// <summary>
        /// Finds the bookmark that holds the selection start, with start inclusive and end
        /// exclusive. On the way, any bookmark longer than 50 characters is recreated over its
        /// first 50 and is not tested in this pass: a bookmark 10..80 becomes 10..60. The
        /// collection is copied to a list so these changes do not alter the walk.
        /// </summary>
        private Bookmark GetBookMark(Range range)
        {
            int index = app.Selection.Range.Start;
            foreach (Bookmark mark in document.Bookmarks.Cast<Bookmark>().ToList())
            {
                if (mark.End - mark.Start > 50)
                {
                    var r = document.Range(mark.Start, mark.Start + 50);
                    var name = mark.Name;
                    mark.Delete();
                    document.Bookmarks.Add(name, r);
                }
                else if (index >= mark.Start && index < mark.End)
                {
                    return mark;
                }
            }
          
            return null;
        }

        /// <summary>
        /// Writes text at End - 8 of range, which is the mark's start when range is exactly the
        /// mark, and returns the inserted span: a mark at 100..108 with 'abc' yields 100..103. When
        /// text starts with a line break, the returned span is one character shorter.
        /// </summary>
        private Range InsertText(string text, Microsoft.Office.Interop.Word.Range range)
        {
            object start = range.End - 8;
            object end = range.End - 8;
            int originalEnd = range.End;
            Range rg = document.Range(ref start, ref end);
            rg.Text = text;
            end = rg.Start + text.Length;
            if (text.StartsWith(Environment.NewLine))
            {
                end = (int)end - 1;
            }
            return document.Range(ref start, ref end);
        }

        /// <summary>
        /// Replaces the selection range with text and re-anchors rangeMark to its last eight
        /// characters.
        /// </summary>
        public void InsertText(string text, RangeWrapper selection)
        {
            try
            {
                if (selection != null)
                {
                    var range = ReplaceText(text, selection.Range);
                    this.rangeMark = document.Range(rangeMark.End - 8, rangeMark.End);
                }
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }


        /// <summary>
        /// Writes text over range and returns start..start + length with its shading cleared, so
        /// the inserted text carries no highlight.
        /// </summary>
        private Range ReplaceText(string text, Range range)
        {
            object start = range.Start;
            object end = range.End;
            Range rg = document.Range(ref start, ref end);
            rg.Text = text;
            end = rg.Start + text.Length;

            Range r = document.Range(ref start, ref end);
            r.Font.Shading.BackgroundPatternColor = (WdColor)(-16777216);
            return r;
        }

        /// <summary>
        /// Marks every spelling-error range and every content control as NoProofing before saving,
        /// so Word stops flagging them; errors are ignored.
        /// </summary>
        private void OnDocumentBeforeSave(Document doc, ref bool saveAsUi, ref bool cancel)
        {
            try
            {
                foreach (Range r in this.document.SpellingErrors)
                {
                    r.NoProofing = 1;
                }
                foreach (ContentControl r in this.document.ContentControls)
                {
                    r.Range.NoProofing = 1;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Joins p to the preceding lastP when both start with the same speaker, taken as the text
        /// through the first separator character and compared after trimming. p's speaker is
        /// deleted before lastP's paragraph mark: p lies after lastP, so removing its text leaves
        /// lastP's offsets unchanged. With ':' as separator, 'A:x' then 'A:y' becomes 'A:xy'. p is
        /// highlighted while merging, and three seconds later a background task clears the
        /// highlight on the joined paragraph and recolors the marks inside it.
        /// </summary>
        private void MergeParagraph(Paragraph p, Paragraph lastP)
        {
            if (p == null || lastP == null) return;
            var startText = p.Range.Text;
            var lastText = lastP.Range.Text;

            if (startText.Contains(prefix) && lastText.Contains(prefix))
            {
                string startSpeaker = startText.Substring(0, startText.IndexOf(prefix) + 1);
                string lastSpeaker = lastText.Substring(0, lastText.IndexOf(prefix) + 1);
                if (startSpeaker.Trim() == lastSpeaker.Trim())
                {
                    var rangeMark = GetTransformRange();
                    var hasMark = false;
                    // hasMark is decided before the edits, since the mark may sit in either
                    // paragraph. When it is set, the spot just before the joined paragraph's end
                    // has its shading cleared afterwards.
                    if (rangeMark != null && (Contains(p.Range, rangeMark) || Contains(lastP.Range, rangeMark)))
                    {
                        hasMark = true;
                    }
                    HighligtText(p.Range);
                    int index = p.Range.Start + p.Range.Text.IndexOf(startSpeaker);
                    ClearRang(index, index + startSpeaker.Length);
                    int lastStart = lastP.Range.Start + lastP.Range.Text.LastIndexOf('\r');
                    ClearRang(lastStart, lastStart + 1);
                    Task.Factory.StartNew(() =>
                    {
                        System.Threading.Thread.Sleep(3000);
                        try
                        {
                            HighligtText(lastP.Range, true);
                            RestoreMark(lastP.Range);
                        }
                        catch
                        {
                        }
                    });
                    if (hasMark)
                    {
                        var markR = document.Range(lastP.Range.End - 1, lastP.Range.End - 1);
                        HighligtText(markR, true);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the controls from the last index down to 1, so deleting one does not shift the
        /// indexes still to visit; an error on one control is ignored.
        /// </summary>
        private void ClearDocumentCommandButton(CommandBar cb)
        {
            var index = cb.Controls.Count;
            while (index > 0)
            {
                try
                {
                    var bar = cb.Controls[index];
                    if (!textButtons.ContainsKey(bar.Caption) && !bar.Caption.Contains("复制") && !bar.Caption.Contains("剪切") && !bar.Caption.Contains("粘贴"))
                    {
                        bar.Delete(Missing.Value);
                    }
                }
                catch
                {
                }
                index--;
            }
        }

        /// <summary>
        /// Deletes every control whose caption is a key of buttons, walking backward for the same
        /// reason, then empties buttons.
        /// </summary>
        private void UnRegistDocumentTextHandler(CommandBar cb, Dictionary<string, CommandBarButtonWrapper> buttons)
        {
            var index = cb.Controls.Count;
            while (index > 0)
            {
                try
                {
                    var bar = cb.Controls[index];
                    if (bar != null && buttons.ContainsKey(bar.Caption))
                    {
                        bar.Delete(Missing.Value);
                    }
                }
                catch
                {
                }
                index--;
            }
            buttons.Clear();
        }

        /// <summary>
        /// Deletes every control captioned name and drops name from buttons.
        /// </summary>
        private void UnRegistDocumentTextHandler(CommandBar cb, string name, Dictionary<string, CommandBarButtonWrapper> buttons)
        {
            var index = cb.Controls.Count;
            while (index > 0)
            {
                try
                {
                    var bar = cb.Controls[index];
                    if (bar != null && bar.Caption == name)
                    {
                        bar.Delete(Missing.Value);
                    }
                }
                catch
                {
                }
                index--;
            }
            if (buttons.ContainsKey(name))
            {
                buttons.Remove(name);
            }
        }

        /// <summary>
        /// Runs the handler of each textButtons entry whose key equals the clicked caption; the
        /// list and heading maps are not consulted.
        /// </summary>
        private void Control_Click(CommandBarButton ctrl, ref bool cancelDefault)
        {
            foreach (var button in textButtons)
            {
                if (button.Key == ctrl.Caption)
                {
                    button.Value.Handler();
                }
            }
        }

        /// <summary>
        /// Enables or disables every control captioned name on the three menus in a background
        /// task. The call returns before the change is made, and errors inside the task are
        /// ignored.
        /// </summary>
        public void ChangeDocumentTextMenu(string name, bool isEnable)
        {
            if (document == null) return;
            try
            {
                CommandBar textCommandBar = document.CommandBars["Text"];
                CommandBar listCommandBar = document.CommandBars["Lists"];
                CommandBar headingCommandBar = document.CommandBars["Headings"];
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        ChangeDocumentTextMenu(textCommandBar, name, isEnable);
                        ChangeDocumentTextMenu(listCommandBar, name, isEnable);
                        ChangeDocumentTextMenu(headingCommandBar, name, isEnable);
                    }
                    catch
                    {
                    }
                });
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
            catch
            {
            }
        }

        private void ChangeDocumentTextMenu(CommandBar cb, string name, bool isEnable)
        {
            var length = cb.Controls.Count;
            foreach (CommandBarControl bar in cb.Controls)
            {
                if (bar != null && bar.Caption == name)
                {
                    bar.Enabled = isEnable;
                }
            }
        }

        /// <summary>
        /// Snapshot of the mark keys, in whatever order the ConcurrentDictionary yields them, not
        /// sorted.
        /// </summary>
        public IList<int> MarkTimes
        {
            get
            {
                return marks.Keys.ToList();
            }
        }
    }
}
