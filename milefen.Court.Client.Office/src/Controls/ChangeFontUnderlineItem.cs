/*
 * Mirrors whether the Word selection is underlined in a toggle button and applies the toggle to
 * the selection.
 */
using M = Microsoft.Office.Interop.Word;

namespace milefen.Court.Client.Office.Controls
{
    public class ChangeFontUnderlineItem : WordBarCheckItemBase
    {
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
                    if ((int)font.Underline == (int)M.WdConstants.wdUndefined) return;

                    if (font != null)
                    {
                        // Only single underline counts as checked; double, dotted or any other
                        // style shows the button unchecked.
                        this.Checked = font.Underline == (M.WdUnderline.wdUnderlineSingle);
                    }
                }
                catch
                {
                }
            };
        }

        protected override void ProcessChange(bool isChecked)
        {
            // Applies the isChecked argument as the new underline state.
            this.WordControl.WordSelectionManager.ChangeFontUnderline(isChecked);
        }
    }
}
