/*
 * Keeps a toggle button in step with the italic state of the Word selection and applies the
 * button's checked state back to the selection.
 */
using M = Microsoft.Office.Interop.Word;

namespace milefen.Court.Client.Office.Controls
{
    public class ChangeFontItalicItem : WordBarCheckItemBase
    {
        protected override void OnControlPropertyChanged()
        {
            base.OnControlPropertyChanged();
            if (this.WordControl == null) return;

            // Runs on each FontChanged from the selection manager; a failure reading the COM font
            // is swallowed and leaves Checked unchanged.
            this.WordControl.WordSelectionManager.FontChanged += (s, e) =>
            {
                try
                {
                    M.Font font = e.Data;

                    // 如果多选，则不设置状态
                    if (font.Italic == (int)M.WdConstants.wdUndefined) return;

                    if (font != null)
                    {
                        // Word reports a true font flag as a negative value (-1), so a negative
                        // Italic means the whole selection is italic.
                        this.Checked = font.Italic < 0;
                    }
                }
                catch
                {
                }
            };
        }

        protected override void ProcessChange(bool isChecked)
        {
            this.WordControl.WordSelectionManager.ChangeFontItalic(this.Checked);
        }
    }
}
