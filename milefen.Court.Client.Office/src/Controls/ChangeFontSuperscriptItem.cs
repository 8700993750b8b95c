/*
 * Toolbar check item that mirrors superscript on the Word selection and sets it when toggled. Each
 * binding hooks the selection manager's font notifications, which update Checked from the reported
 * font, while ProcessChange sends a user toggle back to the selection.
 */
using M = Microsoft.Office.Interop.Word;

namespace milefen.Court.Client.Office.Controls
{
    public class ChangeFontSuperscriptItem : WordBarCheckItemBase
    {
        /// <summary>
        /// Syncs the check mark with superscript state; mixed selections leave it unchanged.
        /// </summary>
        protected override void OnControlPropertyChanged()
        {
            base.OnControlPropertyChanged();
            if (this.WordControl == null) return;

            this.WordControl.WordSelectionManager.FontChanged += (s, e) =>
            {
                try
                {
                    M.Font font = e.Data;

                    // 如果多选，则不设置状态
                    if (font.Superscript == (int)M.WdConstants.wdUndefined) return;

                    if (font != null)
                    {
                        // Word reports true as a negative value.
                        this.Checked = font.Superscript < 0;
                    }
                }
                catch
                {
                }
            };
        }

        protected override void ProcessChange(bool isChecked)
        {
            // Passes the toggle argument straight through, whereas the subscript item reads
            // Checked instead.
            this.WordControl.WordSelectionManager.ChangeFontSuperscript(isChecked);
        }
    }
}
