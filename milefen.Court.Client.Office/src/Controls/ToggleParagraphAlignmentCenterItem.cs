/*
 * Toolbar check item for centered paragraphs. Binding a control hooks the selection manager's
 * paragraph notifications, which set the mark from the reported alignment, and checking the item
 * centers the selection through ChangeAlignment.
 */
using M = Microsoft.Office.Interop.Word;

namespace milefen.Court.Client.Office.Controls
{
    public class ToggleParagraphAlignmentCenterItem : WordBarCheckItemBase
    {
        protected override void OnControlPropertyChanged()
        {
            base.OnControlPropertyChanged();
            if (this.WordControl == null) return;
            // Any alignment other than center, or no paragraph data, clears the mark.
            this.WordControl.WordSelectionManager.ParagraphChanged += (s, e) =>
            {
                // Unlike the font items, this handler has no try/catch, so an exception while
                // reading the format reaches whatever raised the event.
                M.ParagraphFormat pf = e.Data;
                if (pf != null && pf.Alignment == M.WdParagraphAlignment.wdAlignParagraphCenter)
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
            // Unchecking does not restore a previous alignment.
            if (isChecked)
            {
                this.WordControl.WordSelectionManager.ChangeAlignment(M.WdParagraphAlignment.wdAlignParagraphCenter);
            }
        }
    }
}
