/*
 * Ties a bullet toggle to Word: clicking it sends the new state to the WordSelectionManager's
 * ApplyBullet, and each ListChanged event sets the check from that format's list type.
 * ProcessSelectionChange raises that event with the selection range's ListFormat.
 */
using Microsoft.Office.Interop.Word;
using milefen.Court.Client.Core;

namespace milefen.Court.Client.Office.Controls
{
    /// <summary>
    /// 项目符号切换项
    /// </summary>
    public class ChangeBulletsItem : WordBarCheckItemBase
    {        
        /// <summary>
        /// 从UI处理命令
        /// </summary>
        protected override void ProcessChange(bool isChecked)
        {
            this.WordControl.WordSelectionManager.ApplyBullet(isChecked);
        }
        /// <summary>
        /// OnControlPropertyChanged
        /// </summary>
        protected override void OnControlPropertyChanged()
        {
            // Base handling runs first; without a WordControl there is no manager to subscribe to,
            // so the item stays unwired.
            base.OnControlPropertyChanged();
            if (this.WordControl == null) return;
            // The handler is added each time WordControl changes and is never removed.
            this.WordControl.WordSelectionManager.ListChanged += new System.EventHandler<EventArgs<ListFormat>>((s, e) =>
            {
                Microsoft.Office.Interop.Word.ListFormat LF = e.Data;
                if (null != LF)
                {
                    // Checked while the paragraphs carry bullets.
                    if (LF.ListType == WdListType.wdListBullet)
                    {
                        this.Checked = true;
                    }
                    else
                    {
                        // Numbered, outline or unlisted paragraphs all clear it.
                        this.Checked = false;
                    }
                }
                else
                {
                    // No list format also clears it, rather than keeping the last state.
                    this.Checked = false;
                }
            });
        }
    }
}
