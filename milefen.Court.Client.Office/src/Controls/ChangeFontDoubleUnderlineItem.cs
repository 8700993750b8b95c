/*
 * Keeps a double-underline toggle in step with Word. Clicks go to ChangeFontDoubleUnderline, which
 * then raises FontChanged, and each FontChanged event resets the check from the font's Underline
 * value.
 */
using Microsoft.Office.Interop.Word;
using milefen.Court.Client.Core;

namespace milefen.Court.Client.Office.Controls
{
    /// <summary>
    /// 双下划线切换项
    /// </summary>
    public class ChangeFontDoubleUnderlineItem : WordBarCheckItemBase
    {
        /// <summary>
        /// OnControlPropertyChanged
        /// </summary>
        protected override void OnControlPropertyChanged()
        {
            base.OnControlPropertyChanged();
            if (this.WordControl == null) return;
            this.WordControl.WordSelectionManager.FontChanged += new System.EventHandler<EventArgs<Font>>((s, e) =>
            {
                // Errors reading the font are swallowed, so the button keeps its state.
                try
                {
                    Microsoft.Office.Interop.Word.Font f = e.Data;
                    // Leaves the button unchanged for this value.
                    if (9999999 == (int)f.Underline) return;
                    if (null != f)
                    {
                        // Checked only for double underline; single underline counts as off.
                        this.Checked = Microsoft.Office.Interop.Word.WdUnderline.wdUnderlineDouble == f.Underline ? true : false;
                    }
                }
                catch
                { }
            });
        }

        /// <summary>
        /// 从UI处理命令
        /// </summary>
        protected override void ProcessChange(bool isChecked)
        {
            // Unchecking sets no underline at all, so a single underline is removed too; checking
            // replaces any other underline style with double.
            this.WordControl.WordSelectionManager.ChangeFontDoubleUnderline(isChecked);
        }
    }
}
