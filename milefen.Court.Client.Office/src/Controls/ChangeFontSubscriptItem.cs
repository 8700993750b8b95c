/*
 * Mirrors the subscript state of the Word selection in a toggle button and applies the button's
 * checked state to the selection.
 */
using M = Microsoft.Office.Interop.Word;

namespace milefen.Court.Client.Office.Controls
{
    public class ChangeFontSubscriptItem : WordBarCheckItemBase
    {
        protected override void OnControlPropertyChanged()
        {
            base.OnControlPropertyChanged();
            if (this.WordControl == null) return;
            // Exceptions while reading the COM font are swallowed, leaving Checked as it was.
            this.WordControl.WordSelectionManager.FontChanged += (s, e) =>
            {
                try
                {
                    M.Font font = e.Data;

                    // 如果多选，则不设置状态
                    if (font.Subscript == (int)M.WdConstants.wdUndefined) return;

                    if (font != null)
                    {
                        // Word reports true as a negative value (-1), so a negative Subscript
                        // means the selection is subscript.
                        this.Checked = font.Subscript < 0;
                    }
                }
                catch
                {
                }
            };
        }

        protected override void ProcessChange(bool isChecked)
        {
            this.WordControl.WordSelectionManager.ChangeFontSubscript(this.Checked);
        }
    }
}
