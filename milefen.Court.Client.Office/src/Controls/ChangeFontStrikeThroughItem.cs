/*
 * Toolbar check item that keeps its mark in step with strikethrough on the Word selection and
 * applies it when toggled. Binding a control hooks the selection manager's font notifications, and
 * each notification sets Checked from the reported font. A user toggle reaches ProcessChange,
 * which sends the new state back to the selection.
 */
using M = Microsoft.Office.Interop.Word;

namespace milefen.Court.Client.Office.Controls
{
    public class ChangeFontStrikeThroughItem : WordBarCheckItemBase
    {
        /// <summary>
        /// Subscribes on every rebinding; handlers from earlier bindings stay attached.
        /// </summary>
        protected override void OnControlPropertyChanged()
        {
            base.OnControlPropertyChanged();
            // The base call runs even when the control is cleared; only a bound control gets a
            // handler.
            if (this.WordControl == null) return;

            this.WordControl.WordSelectionManager.FontChanged += (s, e) =>
            {
                try
                {
                    M.Font font = e.Data;
                    
                    // 如果多选，则不设置状态
                    if (font.StrikeThrough == (int)M.WdConstants.wdUndefined) return;

                    if (font != null)
                    {
                        // Word reports true as a negative value.
                        this.Checked = font.StrikeThrough < 0;
                    }
                }
                catch
                {
                }
            };
        }

        protected override void ProcessChange(bool isChecked)
        {
            this.WordControl.WordSelectionManager.ChangeFontStrikeThrough(isChecked);
        }
    }
}
