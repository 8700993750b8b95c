/*
 * Grow button that steps the linked font-size box up one listed size. It does not call Word
 * itself; it only changes that box's EditValue through IncreaseFontSize.
 */
using DevExpress.XtraBars;
using System.ComponentModel;

namespace milefen.Court.Client.Office.Controls
{
    [DesignerCategory("")]
    public class FontSizeIncreaseItem : BarButtonItem
    {
        public FontSizeIncreaseItem()
        {
            ItemClick += (s, e) =>
            {
                // With no linked size box the click does nothing.
                if (this.ChangeFontSizeItem != null)
                {
                    changeFontSizeItem.IncreaseFontSize();
                }
            };
        }

        private ChangeFontSizeItem changeFontSizeItem;


        
        /// <summary>
        /// 用于下拉显示框
        /// </summary>
        public ChangeFontSizeItem ChangeFontSizeItem
        {
            get
            {
                return changeFontSizeItem;
            }
            set
            {
                if (changeFontSizeItem != value)
                {
                    changeFontSizeItem = value;
                }

                // Enabled is recomputed on every assignment, even when the same item is assigned
                // again; null disables the button and any item enables it.
                if (changeFontSizeItem == null)
                {
                    this.Enabled = false;
                }
                else
                {
                    this.Enabled = true;
                }
            }
        }

    }
}
