/*
 * Toolbar check item for justified paragraphs, built the same way as the other alignment items.
 * Paragraph notifications from the selection manager set the mark from the reported alignment, and
 * checking it justifies the selection.
 */
using M= Microsoft.Office.Interop.Word;

namespace milefen.Court.Client.Office.Controls
{
    public class ToggleParagraphAlignmentJustifyItem : WordBarCheckItemBase
    {
        protected override void OnControlPropertyChanged()
        {
            base.OnControlPropertyChanged();
            if (this.WordControl == null) return;
            // Any alignment other than justify clears the mark.
            this.WordControl.WordSelectionManager.ParagraphChanged += (s, e) =>
            {
                M.ParagraphFormat pf = e.Data;
                // A null format also unchecks the item, so a notification without format data
                // still clears a mark left over from an earlier selection.
                if (pf != null && pf.Alignment == M.WdParagraphAlignment.wdAlignParagraphJustify)
                {
                    this.Checked = true;
                }
                else
                {
                    this.Checked = false;
                }
            };
        }

        protected override void ProcessChange(bool isChecked)
        {
            // Unchecking leaves the alignment unchanged.
            if (isChecked)
            {
                this.WordControl.WordSelectionManager.ChangeAlignment(M.WdParagraphAlignment.wdAlignParagraphJustify);
            }
        }
    }
}
