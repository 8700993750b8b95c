// Stand-in for DevExpress.XtraRichEdit.UI (DevExpress rich-edit ribbon items, pages, groups and the bar
// controller) and DevExpress.XtraRichEdit.Design (its font-size editor). The colour buttons keep the
// colour last picked; picking a new one (setting SelectedColor, as the drop-down palette does) calls
// OnInternalColorChanged, and a click on the button applies it again. The command items act on the
// RichEditControl that a RichEditBarController hands them: undo/redo, paste, letter case, clearing
// formatting, new/open/save/save-as. The rest (printing, tables, pictures, headers and footers,
// paragraph spacing, the style gallery) have no counterpart on this editor and only raise ItemClick.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraRichEdit.API.Native;

namespace DevExpress.XtraRichEdit.UI
{
    [DesignerCategory("")]
    public abstract class ChangeColorItemBase : BarButtonItem
    {
        private Color selectedColor;
        protected ChangeColorItemBase(Color initial) { selectedColor = initial; ButtonStyle = BarButtonStyle.DropDown; }

        public Color SelectedColor
        {
            get => selectedColor;
            set
            {
                if (selectedColor.ToArgb() == value.ToArgb() && selectedColor.A == value.A) return;
                selectedColor = value;
                OnInternalColorChanged();
            }
        }

        protected virtual void OnInternalColorChanged() { }

        /// <summary>A split button: the button applies the colour, the arrow opens a colour dialog.</summary>
        protected override ToolStripItem CreateView(BarItemLink link)
        {
            var view = new ToolStripSplitButton();
            view.ButtonClick += (s, e) => { if (Enabled) OnClick(link); };
            view.DropDownOpening += (s, e) =>
            {
                using (var dialog = new ColorDialog { Color = SelectedColor })
                    if (dialog.ShowDialog() == DialogResult.OK) SelectedColor = dialog.Color;
            };
            view.DropDownItems.Add(new ToolStripSeparator());
            return view;
        }
    }

    [DesignerCategory("")]
    public class ChangeFontColorItem : ChangeColorItemBase { public ChangeFontColorItem() : base(Color.Red) { } }

    [DesignerCategory("")]
    public class ChangeFontHighlightColorItem : ChangeColorItemBase { public ChangeFontHighlightColorItem() : base(Color.Yellow) { } }

    [DesignerCategory("")]
    public class ChangeParagraphBackColorItem : ChangeColorItemBase { public ChangeParagraphBackColorItem() : base(Color.Transparent) { } }
}

namespace DevExpress.XtraRichEdit.UI
{
    /// <summary>An item that acts on the RichEditControl its bar controller gives it.</summary>
    [DesignerCategory("")]
    public class RichEditCommandBarButtonItem : BarButtonItem
    {
        readonly Action<RichEditControl> command;
        protected RichEditCommandBarButtonItem(Action<RichEditControl> command = null) { this.command = command; }
        public RichEditControl RichEditControl { get; set; }

        protected internal override void OnClick(BarItemLink link)
        {
            base.OnClick(link);
            if (RichEditControl != null) command?.Invoke(RichEditControl);
        }

        /// <summary>Puts changed text in place of the selection (each word's formatting stays with its first letter).</summary>
        internal static void ChangeSelection(RichEditControl control, Func<string, string> change)
        {
            var selection = control.Document.Selection;
            if (selection.Length == 0) return;
            control.Document.Replace(selection, change(control.Document.GetText(selection)));
        }

        internal static void SaveAs(RichEditControl control)
        {
            using (var dialog = new SaveFileDialog { Filter = "Word (*.docx)|*.docx|RTF (*.rtf)|*.rtf|HTML (*.html)|*.html|Text (*.txt)|*.txt" })
                if (dialog.ShowDialog(control) == DialogResult.OK) control.SaveDocument(dialog.FileName, DocumentFormat.Undefined);
        }
    }

    [DesignerCategory("")] public class UndoItem : RichEditCommandBarButtonItem { public UndoItem() : base(c => c.Undo()) { } }
    [DesignerCategory("")] public class RedoItem : RichEditCommandBarButtonItem { public RedoItem() : base(c => c.Redo()) { } }
    /// <summary>
    /// This pastes straight away; DevExpress's PasteSpecialItem opens the Paste Special dialog
    /// instead.
    /// </summary>
    [DesignerCategory("")] public class PasteSpecialItem : RichEditCommandBarButtonItem { public PasteSpecialItem() : base(c => c.Paste()) { } }
    [DesignerCategory("")] public class MakeTextUpperCaseItem : RichEditCommandBarButtonItem { public MakeTextUpperCaseItem() : base(c => ChangeSelection(c, t => t.ToUpper())) { } }
    [DesignerCategory("")] public class MakeTextLowerCaseItem : RichEditCommandBarButtonItem { public MakeTextLowerCaseItem() : base(c => ChangeSelection(c, t => t.ToLower())) { } }
    [DesignerCategory("")] public class CapitalizeEachWordCaseItem : RichEditCommandBarButtonItem { public CapitalizeEachWordCaseItem() : base(c => ChangeSelection(c, t => CultureInfo.CurrentCulture.TextInfo.ToTitleCase(t.ToLower()))) { } }
    [DesignerCategory("")] public class ToggleTextCaseItem : RichEditCommandBarButtonItem { public ToggleTextCaseItem() : base(c => ChangeSelection(c, t => new string(t.Select(ch => char.IsUpper(ch) ? char.ToLower(ch) : char.ToUpper(ch)).ToArray()))) { } }
    [DesignerCategory("")] public class FileNewItem : RichEditCommandBarButtonItem { public FileNewItem() : base(c => c.CreateNewDocument()) { } }
    [DesignerCategory("")] public class FileSaveItem : RichEditCommandBarButtonItem { public FileSaveItem() : base(c => c.SaveDocument()) { } }
    [DesignerCategory("")] public class FileSaveAsItem : RichEditCommandBarButtonItem { public FileSaveAsItem() : base(SaveAs) { } }

    [DesignerCategory("")]
    public class FileOpenItem : RichEditCommandBarButtonItem
    {
        public FileOpenItem() : base(c =>
        {
            using (var dialog = new OpenFileDialog { Filter = "Documents (*.docx;*.rtf;*.txt)|*.docx;*.rtf;*.txt" })
                if (dialog.ShowDialog(c) == DialogResult.OK) c.LoadDocument(dialog.FileName);
        }) { }
    }

    [DesignerCategory("")]
    public class ClearFormattingItem : RichEditCommandBarButtonItem
    {
        public ClearFormattingItem() : base(c =>
        {
            var d = c.Document;
            var props = d.BeginUpdateCharacters(d.Selection);
            var f = d.DefaultFormat;
            props.FontName = f.FontName; props.FontSize = f.FontSize; props.Bold = f.Bold; props.Italic = f.Italic;
            props.Underline = f.Underline; props.ForeColor = f.ForeColor; props.BackColor = f.BackColor;
            d.EndUpdateCharacters(props);
        }) { }
    }

    [DesignerCategory("")] public class ChangeTextCaseItem : BarSubItem { }
    [DesignerCategory("")] public class ToggleShowWhitespaceItem : BarCheckItem { }
    [DesignerCategory("")] public class GalleryChangeStyleItem : BarItem { }
    /// <summary>
    /// These items pass no command, so a click only raises ItemClick; DevExpress's own items run
    /// their command (printing, inserting a table, changing spacing and so on) on the rich edit
    /// control.
    /// </summary>
    [DesignerCategory("")] public class SetSingleParagraphSpacingItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class SetSesquialteralParagraphSpacingItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class SetDoubleParagraphSpacingItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class ShowLineSpacingFormItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class AddSpacingBeforeParagraphItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class RemoveSpacingBeforeParagraphItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class AddSpacingAfterParagraphItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class RemoveSpacingAfterParagraphItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class ReplaceItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class QuickPrintItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class PrintItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class PrintPreviewItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class ShowDocumentPropertiesFormItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class InsertPageBreakItem2 : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class InsertTableItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class InsertPictureItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class InsertFloatingPictureItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class InsertBookmarkItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class InsertHyperlinkItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class InsertTextBoxItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class InsertSymbolItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class GoToPageHeaderItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class GoToPageFooterItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class GoToNextHeaderFooterItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class GoToPreviousHeaderFooterItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class ToggleLinkToPreviousItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class ToggleDifferentFirstPageItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class ToggleDifferentOddAndEvenPagesItem : RichEditCommandBarButtonItem { }
    [DesignerCategory("")] public class ClosePageHeaderFooterItem : RichEditCommandBarButtonItem { }

    [DesignerCategory("")] public class FileRibbonPage : RibbonPage { }
    [DesignerCategory("")] public class HomeRibbonPage : RibbonPage { }
    [DesignerCategory("")] public class CommonRibbonPageGroup : RibbonPageGroup { }
    [DesignerCategory("")] public class ClipboardRibbonPageGroup : RibbonPageGroup { }
    [DesignerCategory("")] public class EditingRibbonPageGroup : RibbonPageGroup { }
    [DesignerCategory("")] public class HeaderFooterRibbonPageGroup : RibbonPageGroup { }

    /// <summary>Hands its rich edit control to the command items it holds.</summary>
    [DesignerCategory("")]
    public class RichEditBarController : Component, ISupportInitialize
    {
        RichEditControl control;
        public RichEditBarController() { }
        public RichEditBarController(IContainer container) { container.Add(this); }

        public List<BarItem> BarItems { get; } = new List<BarItem>();

        public RichEditControl Control
        {
            get => control;
            set { control = value; EndInit(); }
        }

        public void BeginInit() { }
        public void EndInit()
        {
            foreach (var item in BarItems.OfType<RichEditCommandBarButtonItem>()) item.RichEditControl = control;
        }
    }
}

namespace DevExpress.XtraRichEdit.Design
{
    /// <summary>Settings of the font-size box of the rich-edit ribbon.</summary>
    [DesignerCategory("")]
    public class RepositoryItemRichEditFontSizeEdit : DevExpress.XtraEditors.Repository.RepositoryItemTextEdit
    {
        public RichEditControl Control { get; set; }
    }
}
