// Stand-in for Microsoft.Office.Interop.Word (Word's primary interop assembly): the interfaces,
// enums and event delegates the code calls. Like the real assembly the interfaces are [ComImport],
// so callers may leave out `ref` and optional arguments; new Application() makes an ApplicationClass.
// The objects behind them are managed (WordModel.cs), so Marshal.IsComObject is false for them.
// No type here is named Task or System.
using System.Collections;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using Microsoft.Vbe.Interop;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Word's Application interface raises these as events, but the Application interface below
    /// declares no events, so code cannot subscribe to them through this stub.
    /// </summary>
    public delegate void ApplicationEvents4_DocumentChangeEventHandler();
    public delegate void ApplicationEvents4_DocumentOpenEventHandler(Document Doc);
    public delegate void ApplicationEvents4_WindowSelectionChangeEventHandler(Selection Sel);
    public delegate void ApplicationEvents4_DocumentBeforeSaveEventHandler(Document Doc, ref bool SaveAsUI, ref bool Cancel);

    /// <summary>
    /// These GUIDs are not Word's interface IDs, so code that looks the interfaces up by Word's
    /// IIDs will not find them here.
    /// </summary>
    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A001"), CoClass(typeof(ApplicationClass))]
    public interface Application
    {
        Application Application { get; }
        string Name { get; }
        string Version { get; }
        bool Visible { get; set; }
        Documents Documents { get; }
        Document ActiveDocument { get; }
        Selection Selection { get; }
        Window ActiveWindow { get; }
        Options Options { get; }
        bool ScreenUpdating { get; set; }
        void ScreenRefresh();
        int BuildKeyCode(WdKey Arg1, [Optional] ref object Arg2, [Optional] ref object Arg3, [Optional] ref object Arg4);
        KeyBinding get_FindKey(int KeyCode, [Optional] ref object KeyCode2);
        void Quit([Optional] ref object SaveChanges, [Optional] ref object OriginalFormat, [Optional] ref object RouteDocument);
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A002")]
    public interface Documents : IEnumerable
    {
        int Count { get; }
        Document Open(ref object FileName, [Optional] ref object ConfirmConversions, [Optional] ref object ReadOnly, [Optional] ref object AddToRecentFiles,
            [Optional] ref object PasswordDocument, [Optional] ref object PasswordTemplate, [Optional] ref object Revert, [Optional] ref object WritePasswordDocument,
            [Optional] ref object WritePasswordTemplate, [Optional] ref object Format, [Optional] ref object Encoding, [Optional] ref object Visible,
            [Optional] ref object OpenAndRepair, [Optional] ref object DocumentDirection, [Optional] ref object NoEncodingDialog, [Optional] ref object XMLTransform);
        Document Add([Optional] ref object Template, [Optional] ref object NewTemplate, [Optional] ref object DocumentType, [Optional] ref object Visible);
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A003")]
    public interface Document
    {
        string Name { get; }
        string FullName { get; }
        Application Application { get; }
        Range Content { get; }
        Range Range([Optional] ref object Start, [Optional] ref object End);
        Paragraphs Paragraphs { get; }
        Characters Characters { get; }
        Bookmarks Bookmarks { get; }
        Comments Comments { get; }
        Sections Sections { get; }
        InlineShapes InlineShapes { get; }
        Window ActiveWindow { get; }
        CommandBars CommandBars { get; }
        PageSetup PageSetup { get; }
        WebOptions WebOptions { get; }
        VBProject VBProject { get; }
        WdSaveFormat SaveFormat { get; }
        string WordOpenXML { get; }
        bool SpellingChecked { get; set; }
        bool ShowSpellingErrors { get; set; }
        bool GrammarChecked { get; set; }
        ProofreadingErrors SpellingErrors { get; }
        ContentControls ContentControls { get; }
        void Select();
        void Repaginate();
        int ComputeStatistics(WdStatistic Statistic, [Optional] ref object IncludeFootnotesAndEndnotes);
        void SaveAs([Optional] ref object FileName, [Optional] ref object FileFormat, [Optional] ref object LockComments, [Optional] ref object Password,
            [Optional] ref object AddToRecentFiles, [Optional] ref object WritePassword, [Optional] ref object ReadOnlyRecommended, [Optional] ref object EmbedTrueTypeFonts,
            [Optional] ref object SaveNativePictureFormat, [Optional] ref object SaveFormsData, [Optional] ref object SaveAsAOCELetter, [Optional] ref object Encoding,
            [Optional] ref object InsertLineBreaks, [Optional] ref object AllowSubstitutions, [Optional] ref object LineEnding, [Optional] ref object AddBiDiMarks);
        void Save();
        void Close([Optional] ref object SaveChanges, [Optional] ref object OriginalFormat, [Optional] ref object RouteDocument);
        bool Undo([Optional] ref object Times);
        bool Redo([Optional] ref object Times);
        void UndoClear();
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A004")]
    public interface Range
    {
        int Start { get; set; }
        int End { get; set; }
        string Text { get; set; }
        Font Font { get; set; }
        ParagraphFormat ParagraphFormat { get; set; }
        Paragraphs Paragraphs { get; }
        ListFormat ListFormat { get; }
        Fields Fields { get; }
        Borders Borders { get; }
        Find Find { get; }
        WdColorIndex HighlightColorIndex { get; set; }
        int NoProofing { get; set; }
        object get_Information(WdInformation Type);
        Range GoTo([Optional] ref object What, [Optional] ref object Which, [Optional] ref object Count, [Optional] ref object Name);
        void Select();
        void SetRange(int Start, int End);
        void Copy();
        void Cut();
        void Paste();
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A005")]
    public interface Selection
    {
        Range Range { get; }
        int Start { get; set; }
        int End { get; set; }
        string Text { get; set; }
        Font Font { get; set; }
        ParagraphFormat ParagraphFormat { get; set; }
        Paragraphs Paragraphs { get; }
        Fields Fields { get; }
        WdLanguageID LanguageID { get; set; }
        void SetRange(int Start, int End);
        void TypeText(string Text);
        void CopyAsPicture();
        void CopyFormat();
        void PasteFormat();
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A006")]
    public interface Font
    {
        string Name { get; set; }
        float Size { get; set; }
        int Bold { get; set; }
        int Italic { get; set; }
        int StrikeThrough { get; set; }
        int DoubleStrikeThrough { get; set; }
        int Subscript { get; set; }
        int Superscript { get; set; }
        WdUnderline Underline { get; set; }
        WdColor Color { get; set; }
        Shading Shading { get; }
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A007")]
    public interface Shading { WdColor BackgroundPatternColor { get; set; } }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A008")]
    public interface Paragraphs : IEnumerable
    {
        int Count { get; }
        Paragraph First { get; }
        Paragraph Last { get; }
        Paragraph this[int Index] { get; }
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A009")]
    public interface Paragraph
    {
        Range Range { get; }
        Paragraph Previous([Optional] ref object Count);
        void Indent();
        void Outdent();
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A00A")]
    public interface ParagraphFormat
    {
        WdParagraphAlignment Alignment { get; set; }
        float LineSpacing { get; set; }
        float LeftIndent { get; set; }
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A00B")]
    public interface ListFormat
    {
        WdListType ListType { get; }
        void ApplyBulletDefault([Optional] ref object DefaultListBehavior);
        void ApplyNumberDefault([Optional] ref object DefaultListBehavior);
        void ApplyOutlineNumberDefault([Optional] ref object DefaultListBehavior);
        void RemoveNumbers([Optional] ref object NumberType);
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A00C")]
    public interface Fields : IEnumerable
    {
        int Count { get; }
        Field Add(Range Range, [Optional] ref object Type, [Optional] ref object Text, [Optional] ref object PreserveFormatting);
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A00D")]
    public interface Field
    {
        WdFieldType Type { get; }
        Range Result { get; }
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A00E")]
    public interface Borders { Border this[WdBorderType Index] { get; } }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A00F")]
    public interface Border { WdLineStyle LineStyle { get; set; } }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A010")]
    public interface Find
    {
        bool Execute([Optional] ref object FindText, [Optional] ref object MatchCase, [Optional] ref object MatchWholeWord, [Optional] ref object MatchWildcards,
            [Optional] ref object MatchSoundsLike, [Optional] ref object MatchAllWordForms, [Optional] ref object Forward, [Optional] ref object Wrap,
            [Optional] ref object Format, [Optional] ref object ReplaceWith, [Optional] ref object Replace, [Optional] ref object MatchKashida,
            [Optional] ref object MatchDiacritics, [Optional] ref object MatchAlefHamza, [Optional] ref object MatchControl);
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A011")]
    public interface Bookmarks : IEnumerable
    {
        int Count { get; }
        Bookmark this[object Index] { get; }
        Bookmark Add(string Name, [Optional] ref object Range);
        bool Exists(string Name);
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A012")]
    public interface Bookmark
    {
        string Name { get; }
        int Start { get; set; }
        int End { get; set; }
        Range Range { get; }
        void Delete();
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A013")]
    public interface Comments : IEnumerable
    {
        int Count { get; }
        Comment Add(Range Range, [Optional] ref object Text);
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A014")]
    public interface Comment
    {
        Range Range { get; }
        Range Scope { get; }
        string Author { get; set; }
        void Delete();
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A015")]
    public interface Sections : IEnumerable
    {
        int Count { get; }
        Section this[int Index] { get; }
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A016")]
    public interface Section
    {
        HeadersFooters Headers { get; }
        HeadersFooters Footers { get; }
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A017")]
    public interface HeadersFooters { HeaderFooter this[WdHeaderFooterIndex Index] { get; } }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A018")]
    public interface HeaderFooter
    {
        Range Range { get; }
        Shapes Shapes { get; }
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A019")]
    public interface InlineShapes : IEnumerable
    {
        int Count { get; }
        InlineShape AddPicture(string FileName, [Optional] ref object LinkToFile, [Optional] ref object SaveWithDocument, [Optional] ref object Range);
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A01A")]
    public interface InlineShape
    {
        Range Range { get; }
        void Select();
        Shape ConvertToShape();
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A01B")]
    public interface Shapes
    {
        int Count { get; }
        Shape AddPicture(string FileName, [Optional] ref object LinkToFile, [Optional] ref object SaveWithDocument, [Optional] ref object Left,
            [Optional] ref object Top, [Optional] ref object Width, [Optional] ref object Height, [Optional] ref object Anchor);
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A01C")]
    public interface Shape { WrapFormat WrapFormat { get; } }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A01D")]
    public interface WrapFormat { WdWrapType Type { get; set; } }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A01E")]
    public interface Window
    {
        Selection Selection { get; }
        View View { get; }
        Pane ActivePane { get; }
        void ScrollIntoView(object obj, [Optional] ref object Start);
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A01F")]
    public interface Pane { View View { get; } }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A020")]
    public interface View
    {
        WdViewType Type { get; set; }
        WdSeekView SeekView { get; set; }
        bool ShowComments { get; set; }
        float RevisionsBalloonWidth { get; set; }
        Zoom Zoom { get; }
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A021")]
    public interface Zoom { int Percentage { get; set; } }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A022")]
    public interface Options { bool Pagination { get; set; } }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A023")]
    public interface KeyBinding
    {
        string Command { get; }
        void Disable();
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A024")]
    public interface Dialogs { Dialog this[WdWordDialog Index] { get; } }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A025")]
    public interface Dialog { int Show([Optional] ref object TimeOut); }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A026")]
    public interface PageSetup
    {
        float LeftMargin { get; set; }
        float PageWidth { get; set; }
    }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A027")]
    public interface WebOptions { MsoEncoding Encoding { get; set; } }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A028")]
    public interface Characters : IEnumerable { int Count { get; } }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A029")]
    public interface ProofreadingErrors : IEnumerable { int Count { get; } }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A02A")]
    public interface ContentControls : IEnumerable { int Count { get; } }

    [ComImport, Guid("6D5E0001-0000-4000-8000-00000000A02B")]
    public interface ContentControl { Range Range { get; } }

    /// <summary>
    /// Each enum declares only some of Word's members, at Word's values. A number Word defines but
    /// this stub omits still casts to the enum; it just has no name here.
    /// </summary>
    public enum WdColor { wdColorAutomatic = -16777216, wdColorBlack = 0, wdColorRed = 255, wdColorWhite = 16777215 }
    public enum WdColorIndex
    {
        wdNoHighlight = 0, wdBlack = 1, wdBlue = 2, wdTurquoise = 3, wdBrightGreen = 4, wdPink = 5, wdRed = 6, wdYellow = 7, wdWhite = 8,
        wdDarkBlue = 9, wdTeal = 10, wdGreen = 11, wdViolet = 12, wdDarkRed = 13, wdDarkYellow = 14, wdGray50 = 15, wdGray25 = 16
    }
    public enum WdConstants { wdUndefined = 9999999 }
    public enum WdUnderline { wdUnderlineNone = 0, wdUnderlineSingle = 1, wdUnderlineDouble = 3 }
    public enum WdParagraphAlignment { wdAlignParagraphLeft = 0, wdAlignParagraphCenter = 1, wdAlignParagraphRight = 2, wdAlignParagraphJustify = 3 }
    public enum WdListType { wdListNoNumbering = 0, wdListBullet = 2, wdListSimpleNumbering = 3, wdListOutlineNumbering = 4 }
    public enum WdInformation { wdActiveEndPageNumber = 3, wdNumberOfPagesInDocument = 4 }
    public enum WdGoToItem { wdGoToPage = 1 }
    public enum WdGoToDirection { wdGoToAbsolute = 1, wdGoToNext = 2 }
    public enum WdStatistic { wdStatisticPages = 2 }
    public enum WdFieldType { wdFieldPage = 33, wdFieldNumPages = 26 }
    public enum WdHeaderFooterIndex { wdHeaderFooterPrimary = 1 }
    public enum WdBorderType { wdBorderBottom = -3 }
    public enum WdLineStyle { wdLineStyleNone = 0, wdLineStyleSingle = 1 }
    public enum WdSeekView { wdSeekMainDocument = 0, wdSeekCurrentPageHeader = 9, wdSeekCurrentPageFooter = 10 }
    public enum WdWrapType { wdWrapSquare = 0, wdWrapInline = 7, wdWrapNone = 3 }
    public enum WdSaveFormat { wdFormatDocument = 0, wdFormatRTF = 6, wdFormatFilteredHTML = 10, wdFormatDocumentDefault = 16, wdFormatPDF = 17 }
    public enum WdViewType { wdNormalView = 1, wdPrintView = 3, wdPrintPreview = 4, wdWebView = 6, wdReadingView = 7 }
    public enum WdWindowState { wdWindowStateNormal = 0, wdWindowStateMaximize = 1 }
    public enum WdLanguageID { wdSimplifiedChinese = 2052, wdEnglishUS = 1033 }
    public enum WdWordDialog
    {
        wdDialogEditFind = 112, wdDialogEditReplace = 117, wdDialogEditGoTo = 896, wdDialogFilePrint = 88,
        wdDialogFileSaveAs = 84, wdDialogFormatFont = 174, wdDialogFormatParagraph = 175
    }
    public enum WdKey
    {
        wdKeyN = 78, wdKeyW = 87, wdKeyEsc = 27, wdKeyShift = 256, wdKeyControl = 512,
        wdKeyF1 = 112, wdKeyF2, wdKeyF3, wdKeyF4, wdKeyF5, wdKeyF6, wdKeyF7, wdKeyF8, wdKeyF9, wdKeyF10, wdKeyF11, wdKeyF12
    }
}
