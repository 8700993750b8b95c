/*
 * Keeps a bold check item in step with the Word selection's font, and forwards the user's toggle
 * to the selection manager, whose FontChanged event then refreshes the item.
 */
using Microsoft.Office.Interop.Word;
using milefen.Court.Client.Core;

namespace milefen.Court.Client.Office.Controls
{
    /// <summary>
    /// 黑体切换项
    /// </summary>
    public class ChangeFontBoldItem : WordBarCheckItemBase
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
                try
                {
                    Microsoft.Office.Interop.Word.Font f = e.Data;
                    if (null != f)
                    {
                        // A Bold value of 9999999 leaves Checked as it is.
                        if (9999999 == f.Bold) return;
                        // Word reports bold as -1 and not bold as 0, so any negative value means
                        // checked.
                        this.Checked = f.Bold < 0 ? true : false;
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
            this.WordControl.WordSelectionManager.ChangeFontBold(this.Checked);
        }
    }
}
