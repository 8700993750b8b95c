/*
 * Applies formatting, clipboard and undo actions to the current Selection of the Word application
 * held in app, and publishes the selection's state to toolbar items. Setters check that Selection
 * and the part they touch are non-null, and route any COMException to OnComExceptionOccur instead
 * of throwing. Font toggles raise FontChanged after writing so check items refresh;
 * ProcessSelectionChange raises font, paragraph, list and range events for a new selection. Format
 * painting takes two calls: CopyFormat arms isCopy, and PasteFormat applies the copied format once
 * and disarms it.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Word;
using milefen.Court.Client.Core;

namespace milefen.Court.Client.Office
{
    /// <summary>
    /// 文档区域管理器
    /// </summary>
    public class WordSelectionManager : WordManagerBase
    {        
        // 字体
        public EventHandler<EventArgs<Microsoft.Office.Interop.Word.Font>> FontChanged;
        // 段落
        public EventHandler<EventArgs<Microsoft.Office.Interop.Word.ParagraphFormat>> ParagraphChanged;
        // 列表格式
        public EventHandler<EventArgs<Microsoft.Office.Interop.Word.ListFormat>> ListChanged;
        // 选择范围
        public EventHandler<EventArgs<Microsoft.Office.Interop.Word.Range>> RangeChanged;
        /// <summary>
        /// Raised before clipboard and format-copy actions with a pair of integers: 52 paste, 53
        /// cut, 54 copy, 55 copy format and 56 show clipboard, each paired with 10. It fires even
        /// when the action that follows does nothing or fails.
        /// </summary>
        public event EventHandler<EventArgs<Tuple<int, int>>> UserOperation;
        /// <summary>
        /// Set only by the constructor that takes a WordControl.
        /// </summary>
        private WordControl wordControl;
        private string prefix;
        /// <summary>
        /// Set by CopyFormat and cleared by PasteFormat, so one copy allows one paste.
        /// </summary>
        private bool isCopy;
        /// <summary>
        /// Font size of the selection, read right after CopyFormat has copied the format.
        /// </summary>
        private float fontSize;
        private Microsoft.Office.Interop.Word.Range selection;
        /// <summary>
        /// EditUndo and EditRedo keep stepping while a bookmark with this name exists in the active
        /// document.
        /// </summary>
        public const string BM_IN_MACRO = "_InMacro_";
        public const string BM_DOC_PROP_CHANGE = "_DocPropChange_";
        public const string BM_DOC_PROP_NAME = "_DocPropName_";
        public const string BM_DOC_PROP_OLD_VALUE = "_DocPropOldValue_";
        public const string BM_DOC_PROP_NEW_VALUE = "_DocPropNewValue_";
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="app">Word应用</param>
        public WordSelectionManager(ApplicationClass app, string prefix)
        {
            syncObject = new object();
            // Every selection method reads app, so it must be set, here or through App, before any
            // of them is called.
            this.app = app;
            this.prefix = prefix;
        }

        private object syncObject = new object();

        /// <summary>
        /// WordControl构造函数
        /// </summary>
        /// <param name="wordControl">WordControl</param>
        /// <param name="prefix">表达预前缀</param>
        public WordSelectionManager(WordControl wordControl, String prefix)
        {
            // This constructor stores only the control and the prefix; app must still be available
            // before the selection methods run.
            this.wordControl = wordControl;
            this.prefix = prefix;
        }

        /// <summary>
        /// Word应用
        /// </summary>
        public ApplicationClass App
        {
            get
            {
                return app;
            }
            set
            {
                app = value;
            }
        }

        /// <summary>
        /// 打开剪切板
        /// </summary>
        public void ShowClipBoard()
        {
            try
            {
                UserOperation?.Invoke(this, new EventArgs<Tuple<int, int>>
                {
                    Data = new Tuple<int, int>(56, 10)
                });
                // Opens Word's clipboard pane; a COM failure here is reported after UserOperation
                // has already fired.
                app.ShowClipboard();
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
            }
        }

        /// <summary>
        /// ChangeFontName
        /// </summary>
        public void ChangeFontName(string name)
        {
            try
            {
                if (null != app.Selection && null != app.Selection.Font)
                {
                    // Writes only when the name differs, so choosing the current font again does
                    // nothing.
                    if (app.Selection.Font.Name != name)
                    {
                        app.Selection.Font.Name = name;
                    }
                }
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
            }
        }

        /// <summary>
        /// ChangeFontSize
        /// </summary>
        public void ChangeFontSize(float size)
        {
            try
            {
                if (null != app.Selection && null != app.Selection.Font)
                {
                    // Same guard as the name: an equal size is not written again. Unlike the
                    // toggles below, name and size changes raise no FontChanged.
                    if (app.Selection.Font.Size != size)
                    {
                        app.Selection.Font.Size = size;
                    }
                }
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
            }
        }

        /// <summary>
        /// ChangeFontBold
        /// </summary>
        public void ChangeFontBold(bool bold)
        {
            try
            {
                if (null != app.Selection && null != app.Selection.Font)
                {
                    // Word stores on as -1 and off as 0 in these Font properties; the target value
                    // is written only when the current value differs from it.
                    if (bold)
                    {
                        if (app.Selection.Font.Bold != -1)
                        {
                            app.Selection.Font.Bold = -1;
                        }
                    }
                    else
                    {
                        if (app.Selection.Font.Bold != 0)
                        {
                            app.Selection.Font.Bold = 0;
                        }
                    }
                    // Raised whether or not a write happened, with the live Font object, so
                    // subscribers such as the bold check item re-read the state.
                    OnFontChanged(app.Selection.Font);
                }
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
            }
        }

        /// <summary>
        /// ChangeFontItalic
        /// </summary>
        public void ChangeFontItalic(bool italic)
        {
            try
            {
                if (null != app.Selection && null != app.Selection.Font)
                {
                    // Same -1 on, 0 off pattern as bold, applied to Italic, followed by
                    // FontChanged.
                    if (italic)
                    {
                        if (app.Selection.Font.Italic != -1)
                        {
                            app.Selection.Font.Italic = -1;
                        }
                    }
                    else
                    {
                        if (app.Selection.Font.Italic != 0)
                        {
                            app.Selection.Font.Italic = 0;
                        }
                    }
                    OnFontChanged(app.Selection.Font);
                }
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
            }
        }

        /// <summary>
        /// ChangeFontUnderline
        /// </summary>
        public void ChangeFontUnderline(bool underline)
        {
            try
            {
                if (null != app.Selection && null != app.Selection.Font)
                {
                    if (underline)
                    {
                        // Turning on sets single underline; turning off clears any underline
                        // style, double included, since both share the Underline property.
                        if (app.Selection.Font.Underline != WdUnderline.wdUnderlineSingle)
                        {
                            app.Selection.Font.Underline = WdUnderline.wdUnderlineSingle;
                        }
                    }
                    else
                    {
                        if (app.Selection.Font.Underline != WdUnderline.wdUnderlineNone)
                        {
                            app.Selection.Font.Underline = WdUnderline.wdUnderlineNone;
                        }
                    }
                    OnFontChanged(app.Selection.Font);
                }
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
            }
        }

        /// <summary>
        /// ChangeFontDoubleStrikeThrough
        /// </summary>
        public void ChangeFontDoubleStrikeThrough(bool strike)
        {
            try
            {
                if (null != app.Selection && null != app.Selection.Font)
                {
                    // DoubleStrikeThrough uses the same -1 on, 0 off values; it is a separate
                    // property from StrikeThrough, so the two are set independently.
                    if (strike)
                    {
                        if (app.Selection.Font.DoubleStrikeThrough != -1)
                        {
                            app.Selection.Font.DoubleStrikeThrough = -1;
                        }
                    }
                    else
                    {
                        if (app.Selection.Font.DoubleStrikeThrough != 0)
                        {
                            app.Selection.Font.DoubleStrikeThrough = 0;
                        }
                    }
                    OnFontChanged(app.Selection.Font);
                }
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
            }
        }

        /// <summary>
        /// ChangeFontDoubleUnderline
        /// </summary>
        public void ChangeFontDoubleUnderline(bool underline)
        {
            try
            {
                if (null != app.Selection && null != app.Selection.Font)
                {
                    if (underline)
                    {
                        // Shares the Underline property with single underline, so turning this on
                        // replaces a single underline and turning it off removes either kind.
                        if (app.Selection.Font.Underline != WdUnderline.wdUnderlineDouble)
                        {
                            app.Selection.Font.Underline = WdUnderline.wdUnderlineDouble;
                        }
                    }
                    else
                    {
                        if (app.Selection.Font.Underline != WdUnderline.wdUnderlineNone)
                        {
                            app.Selection.Font.Underline = WdUnderline.wdUnderlineNone;
                        }
                    }
                    OnFontChanged(app.Selection.Font);
                }
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
            }
        }

        /// <summary>
        /// ChangeFontStrikeThrough
        /// </summary>
        public void ChangeFontStrikeThrough(bool strikeThrough)
        {
            try
            {
                if (null != app.Selection && null != app.Selection.Font)
                {
                    if (strikeThrough)
                    {
                        if (app.Selection.Font.StrikeThrough != -1)
                        {
                            app.Selection.Font.StrikeThrough = -1;
                        }
                    }
                    else
                    {
                        if (app.Selection.Font.StrikeThrough != 0)
                        {
                            app.Selection.Font.StrikeThrough = 0;
                        }
                    }
                    OnFontChanged(app.Selection.Font);
                }
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
            }
        }

        /// <summary>
        /// ChangeFontSubscript
        /// </summary>
        public void ChangeFontSubscript(bool subscript)
        {
            try
            {
                if (null != app.Selection && null != app.Selection.Font)
                {
                    // Subscript and Superscript below follow the same toggle pattern, each raising
                    // FontChanged afterwards.
                    if (subscript)
                    {
                        if (app.Selection.Font.Subscript != -1)
                        {
                            app.Selection.Font.Subscript = -1;
                        }
                    }
                    else
                    {
                        if (app.Selection.Font.Subscript != 0)
                        {
                            app.Selection.Font.Subscript = 0;
                        }
                    }
                    OnFontChanged(app.Selection.Font);
                }
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
            }
        }

        /// <summary>
        /// ChangeFontSuperscript
        /// </summary>
        public void ChangeFontSuperscript(bool superscript)
        {
            try
            {
                if (null != app.Selection && null != app.Selection.Font)
                {
                    if (superscript)
                    {
                        if (app.Selection.Font.Superscript != -1)
                        {
                            app.Selection.Font.Superscript = -1;
                        }
                    }
                    else
                    {
                        if (app.Selection.Font.Superscript != 0)
                        {
                            app.Selection.Font.Superscript = 0;
                        }
                    }
                    OnFontChanged(app.Selection.Font);
                }
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
            }
        }

        public void ChangeSelectionHighlightColor(WdColorIndex index)
        {
            try
            {
                // Writes the highlight index directly, without comparing with the current value,
                // and raises no FontChanged.
                if (app.Selection !=null && app.Selection.Range !=null)
                {
                    app.Selection.Range.HighlightColorIndex = index;
                }
            }
            catch (COMException e)
            {
                OnComExceptionOccur(e);
            }
        }

        /// <summary>
        /// ChangeFontColor
        /// </summary>
        public void ChangeFontColor(Color c)
        {
            try
            {
                if (null != app.Selection && null != app.Selection.Font)
                {
                    // ToOle packs the colour as 0x00BBGGRR and drops alpha: Color.FromArgb(255, 0,
                    // 0) becomes 0x0000FF, which the cast reuses as a WdColor value.
                    WdColor wdColor = (WdColor)ColorTranslator.ToOle(c);
                    if (app.Selection.Font.Color != wdColor)
                    {
                        app.Selection.Font.Color = wdColor;
                    }
                }
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
            }
        }

        /// <summary>
        /// ChangeParagraphBackColor
        /// </summary>
        public void ChangeParagraphBackColor(Color c)
        {
            try
            {
                if (null != app.Selection && null != app.Selection.Range)
                {
                    
                    WdColor wdColor = (WdColor)ColorTranslator.ToOle(c);
                    // A fully transparent colour (A of 0) is written as 0xFF000000 instead of its
                    // OLE value; any other colour keeps the ToOle result.
                    if (c.A == 0)
                    {
                        wdColor=unchecked((WdColor)0xFF000000);
                    }
                    else
                    {
                        this.Select(false);
                    }
                    // The colour goes to the character shading of the selected range's font, not
                    // to paragraph formatting.
                    app.Selection.Range.Font.Shading.BackgroundPatternColor = wdColor;
                }
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
            }
        }

        /// <summary>
        /// 应用符号
        /// </summary>
        public void ApplyBullet(bool bullet)
        {
            try
            {
                if (null != app.Selection && null != app.Selection.Range)
                {
                    ListFormat listFormat = app.Selection.Range.ListFormat;
                    // Missing.Value leaves the optional list-behaviour argument to Word's default;
                    // the interop signature takes it by reference.
                    object optional = Missing.Value;
                    listFormat.ApplyBulletDefault(ref optional);
                }
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
            }
        }

        /// <summary>
        /// 应用数字
        /// </summary>
        public void ApplyNumber(bool number)
        {
            try
            {
                if (null != app.Selection && null != app.Selection.Range)
                {
                    // true applies Word's default numbering; false removes numbering from the
                    // selected range.
                    if (number)
                    {
                        ListFormat listFormat = app.Selection.Range.ListFormat;
                        object optional = Missing.Value; listFormat.ApplyNumberDefault(ref optional);
                    }
                    else
                    {
                        ListFormat listFormat = app.Selection.Range.ListFormat;
                        object optional = Missing.Value;
                        listFormat.RemoveNumbers(ref optional);
                    }
                }
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
            }
        }

        public void ApplyOutlineNumber(bool outlineNumber)
        {
            try
            {
                if (null != app.Selection && null != app.Selection.Range)
                {
                    // true applies the default outline numbering; false uses the same
                    // RemoveNumbers call as ApplyNumber.
                    if (outlineNumber)
                    {
                        ListFormat listFormat = app.Selection.Range.ListFormat;
                        object optional = Missing.Value; listFormat.ApplyOutlineNumberDefault(ref optional);
                    }
                    else
                    {
                        ListFormat listFormat = app.Selection.Range.ListFormat;
                        object optional = Missing.Value;
                        listFormat.RemoveNumbers(ref optional);
                    }
                }
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
            }
        }

        /// <summary>
        /// 改变文档对齐
        /// </summary>
        public void ChangeAlignment(WdParagraphAlignment alignment)
        {
            try
            {
                if (null != app.Selection && null != app.Selection.ParagraphFormat)
                {
                    // Written to the selection's ParagraphFormat without comparing with the
                    // current alignment.
                    app.Selection.ParagraphFormat.Alignment = alignment;
                }
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
            }
        }
        
        /// <summary>
        /// 改变文档行行距
        /// </summary>
        public void ChangeSpacingLine(float spacing)
        {
            try
            {
                // Zero or negative spacing is ignored. LinesToPoints converts lines to points at
                // 12 points a line, so 1.5 becomes 18 points.
                if (null != app.Selection && null != app.Selection.ParagraphFormat && spacing > 0)
                {
                    app.Selection.ParagraphFormat.LineSpacing = app.LinesToPoints(spacing);
                }
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
            }
        }

        /// <summary>
        /// 增加缩进
        /// </summary>
        public void IncreaseIndent()
        {
            try
            {
                if (null != app.Selection && null != app.Selection.Paragraphs)
                {
                    // Each selected paragraph gets its own Indent call; DecreaseIndent mirrors
                    // this with Outdent.
                    foreach (Microsoft.Office.Interop.Word.Paragraph ep in app.Selection.Paragraphs)
                    {
                        ep.Indent();
                    }
                }
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
            }
        }

        /// <summary>
        /// 降低缩进
        /// </summary>
        public void DecreaseIndent()
        {
            try
            {
                if (null != app.Selection && null != app.Selection.Paragraphs)
                {
                    foreach (Microsoft.Office.Interop.Word.Paragraph ep in app.Selection.Paragraphs)
                    {
                        ep.Outdent();
                    }
                }
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
            }
        }

        /// <summary>
        /// 复制格式
        /// </summary>
        public void CopyFormat()
        {
            try
            {
                UserOperation?.Invoke(this, new EventArgs<Tuple<int, int>>
                {
                    Data = new Tuple<int, int>(55, 10)
                });
                if (null != app.Selection)
                {
                    this.Select(false);
                    // Word keeps the copied format; isCopy then lets the next PasteFormat apply it
                    // once.
                    app.Selection.CopyFormat();
                    this.Select(true);
                    this.isCopy = true;
                    this.fontSize = app.Selection.Font.Size;
                }
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
            }
        }

        /// <summary>
        /// 剪贴
        /// </summary>
        public void Cut()
        {
            try
            {
                UserOperation?.Invoke(this, new EventArgs<Tuple<int, int>>
                {
                    Data = new Tuple<int, int>(53, 10)
                });
                if (null != app.Selection)
                {
                    // An empty selection, such as a bare insertion point, is not cut, so the
                    // clipboard is left as it was.
                    if (!String.IsNullOrEmpty(app.Selection.Range.Text))
                    {
                        this.Select(false);
                        app.Selection.Range.Cut();
                        this.Select(true);
                    }
                }
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
            }
        }

        /// <summary>
        /// 复制
        /// </summary>
        public void Copy()
        {
            try
            {
                UserOperation?.Invoke(this, new EventArgs<Tuple<int, int>>
                {
                    Data = new Tuple<int, int>(54, 10)
                });
                if (null != app.Selection)
                {
                    // Same empty-text guard as Cut: an insertion point with no text copies
                    // nothing.
                    if (!String.IsNullOrEmpty(app.Selection.Range.Text))
                    {
                        this.Select(false);
                        app.Selection.Range.Copy();
                        this.Select(true);
                    }
                }
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
            }
        }

        /// <summary>
        /// 粘贴
        /// </summary>
        public void Paste()
        {
            try
            {
                UserOperation?.Invoke(this, new EventArgs<Tuple<int, int>>
                {
                    Data = new Tuple<int, int>(52, 10)
                });
                if (null != app.Selection)
                {
                    // No text guard here: Range.Paste replaces the selected text, or inserts at
                    // the insertion point.
                    app.Selection.Range.Paste();
                }
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
            }
        }

        /// <summary>
        /// 得到选择文本
        /// </summary>
        /// <returns></returns>
        public string GetSelectionText()
        {
            try
            {
                // Returns null with no selection, the trimmed text otherwise, and an empty string
                // after a COM error; Trim also drops the paragraph mark Word includes when a whole
                // paragraph is selected.
                if(null==app.Selection)               
                    return null;
                return app.Selection.Text.Trim();
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
                return string.Empty;
            }
        }

        /// <summary>
        /// 得到选择位置
        /// </summary>
        /// <returns></returns>
        public int GetSelectionPosition()
        {
            try
            {
                // Returns the selection's End character position, or -1 when there is no selection
                // or a COM error occurs.
                if (null == app.Selection)
                    return -1;
                return app.Selection.End;
            }
            catch (COMException comex)
            {
                OnComExceptionOccur(comex);
                return -1;
            }
        }

        private void OnFontChanged(Microsoft.Office.Interop.Word.Font f)
        {
            // Exceptions thrown by subscribers are swallowed, so a failing handler never breaks
            // the formatting call that raised the event.
            try
            {
                FontChanged?.Invoke(this, new EventArgs<Microsoft.Office.Interop.Word.Font>
                {
                    Data = f
                });
            }
            catch
            {
            }
        }
        internal void ProcessSelectionChange(Selection selection)
        {
            try
            {
                // Events are raised only when the active document's full path contains the
                // application's base directory; with base C:\App\ a document at C:\App\docs\a.docx
                // passes, while D:\a.docx returns early.
                var path = AppDomain.CurrentDomain.BaseDirectory;
                var docPath = app.ActiveDocument.FullName;
                if (!docPath.Contains(path))
                    return;
                // Raises font, paragraph, list and range events in that order; an exception in any
                // step stops the remaining ones and is swallowed.
                this.OnFontChanged(selection.Font);
                ParagraphChanged?.Invoke(this, new EventArgs<Microsoft.Office.Interop.Word.ParagraphFormat>
                {
                    Data = selection.ParagraphFormat
                });
                ListChanged?.Invoke(this, new EventArgs<Microsoft.Office.Interop.Word.ListFormat>
                {
                    Data = selection.Range.ListFormat
                });
                RangeChanged?.Invoke(this, new EventArgs<Microsoft.Office.Interop.Word.Range>
                {
                    Data = selection.Range
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// ProcessSelectionChange
        /// </summary>
        public void ProcessSelectionChange()
        {
            // Uses the application's current Selection; nothing is raised when there is none.
            if (null != app.Selection)
            {
                ProcessSelectionChange(app.Selection);
            }
        }

        public void PasteFormat(Selection selection)
        {
            // Applies the format only after CopyFormat has armed isCopy, then disarms it, so a
            // second call without a new copy does nothing. The format goes to the selection passed
            // in, not necessarily app.Selection.
            if (isCopy)
            {
                selection.PasteFormat();
                Select(false);
                isCopy = false;
            }
        }

        public void Select(bool update = true)
        {
        }

        public void EditUndo()
        {
            // Screen updating is paused during the loop and then restored to its previous value,
            // not forced on.
            bool saveScreenUpdating = this.app.ScreenUpdating;
            this.app.ScreenUpdating = false;
            // Undo runs at least once and repeats while it succeeds and the BM_IN_MACRO bookmark
            // still exists, so edits made while that bookmark is present undo together. The loop
            // stops when Undo fails or the bookmark is gone.
            for (object loopIndex = 1; this.app.ActiveDocument.Undo() && this.app.ActiveDocument.Bookmarks.Exists(WordSelectionManager.BM_IN_MACRO); )
            {
            }
            this.app.ScreenUpdating = saveScreenUpdating;
        }

        public void EditRedo()
        {
            bool saveScreenUpdating = this.app.ScreenUpdating;
            this.app.ScreenUpdating = false;
            // Mirrors EditUndo with Redo: it redoes while Redo succeeds and the BM_IN_MACRO
            // bookmark exists.
            for (object loopIndex = 1; this.app.ActiveDocument.Redo() && this.app.ActiveDocument.Bookmarks.Exists(WordSelectionManager.BM_IN_MACRO); )
            {
            }
            this.app.ScreenUpdating = saveScreenUpdating;
        }

        #region Interface

        internal static Microsoft.Office.Interop.Word.Paragraph GetParagraphAtRange(Microsoft.Office.Interop.Word.Range range)
        {
            Microsoft.Office.Interop.Word.Paragraph paragraph = null;
            // Returns the first paragraph of the range, or null when the range has none.
            foreach (Microsoft.Office.Interop.Word.Paragraph p in range.Paragraphs)
            {
                paragraph = p;
                break;
            }
            return paragraph;
        }

        #endregion
    }
}
