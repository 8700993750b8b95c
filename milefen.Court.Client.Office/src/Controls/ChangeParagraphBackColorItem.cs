/*
 * Applies the color from the DevExpress paragraph shading picker to the paragraphs of the Word
 * selection. This happens both when the item is clicked and when a color is chosen.
 */
using System.ComponentModel;

namespace milefen.Court.Client.Office.Controls
{
    /// <summary>
    /// 段落底纹颜色
    /// </summary>
    [DesignerCategory("")]
    public class ChangeParagraphBackColorItem : DevExpress.XtraRichEdit.UI.ChangeParagraphBackColorItem
    {
        WordControl wordControl;

        public ChangeParagraphBackColorItem()
        {
        }

        protected override void OnClick(DevExpress.XtraBars.BarItemLink link)
        {
            base.OnClick(link);

            ProcessChange();
        }

        protected override void OnInternalColorChanged()
        {
            base.OnInternalColorChanged();

            ProcessChange();
        }

        /// <summary>
        /// Left empty, so assigning WordControl does not change Enabled for this item.
        /// </summary>
        protected void OnControlPropertyChanged()
        {

        }


        /// <summary>
        /// Reads WordControl with no null check and no catch, so WordControl must be set before the
        /// item is clicked or its color changes.
        /// </summary>
        protected void ProcessChange()
        {
            this.WordControl.WordSelectionManager.ChangeParagraphBackColor(this.SelectedColor);
        }
        

        public WordControl WordControl
        {
            get
            {
                return wordControl;
            }
            set
            {
                if (wordControl != value)
                {
                    wordControl = value;
                    this.OnControlPropertyChanged();
                }
            }
        }
    }
}
