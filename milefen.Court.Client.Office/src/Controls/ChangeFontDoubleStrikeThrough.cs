/*
 * Keeps a double-strikethrough toggle in step with Word. Clicks go to
 * ChangeFontDoubleStrikeThrough, which writes -1 or 0 and then raises FontChanged. Each
 * FontChanged event resets the check from the font, so the button ends up showing the value Word
 * holds.
 */
using Microsoft.Office.Interop.Word;
using milefen.Court.Client.Core;

namespace milefen.Court.Client.Office.Controls
{
    /// <summary>
    /// 双删除线切换项
    /// </summary>
    public class ChangeFontDoubleStrikeThrough : WordBarCheckItemBase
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
                // Errors reading the font are swallowed, leaving the check state unchanged.
                try
                {
                    Microsoft.Office.Interop.Word.Font f = e.Data;
                    if (null != f)
                    {
                        // Word reports true as -1, so any negative value checks the button.
                        this.Checked = f.DoubleStrikeThrough < 0 ? true : false;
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
            this.WordControl.WordSelectionManager.ChangeFontDoubleStrikeThrough(isChecked);
        }
    }
}
