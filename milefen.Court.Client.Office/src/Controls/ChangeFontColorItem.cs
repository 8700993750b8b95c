/*
 * Font colour picker built on the rich-edit colour item that sends the chosen colour to the Word
 * selection whenever the colour changes or the item is clicked. Both paths call ProcessChange,
 * which reads WordControl, so WordControl must be assigned before the item is used.
 */
using System.ComponentModel;
using Microsoft.Office.Interop.Word;
using DevExpress.XtraBars;
using DevExpress.XtraRichEdit.UI;

namespace milefen.Court.Client.Office.Controls
{
	/// <summary>
	/// 词块颜色选择器,继承RE的改变词块颜色
	/// </summary>
	[DesignerCategory("")]
	public class ChangeFontColorItem : DevExpress.XtraRichEdit.UI.ChangeFontColorItem
    {
        private WordControl wordControl;
        /// <summary>
        /// ChangeFontColorItem
        /// </summary>
        public ChangeFontColorItem()
        {
        }
        /// <summary>
        /// OnInternalColorChanged
        /// </summary>
        protected override void OnInternalColorChanged()
        {
            base.OnInternalColorChanged();
            this.ProcessChange();
        }

        /// <summary>
        /// OnClick
        /// </summary>
        protected override void OnClick(BarItemLink link)
        {
            base.OnClick(link);
            this.ProcessChange();
        }
        /// <summary>
        /// OnControlPropertyChanged
        /// </summary>
        protected void OnControlPropertyChanged()
        {
   
        }

        /// <summary>
        /// WordControl的对象
        /// </summary>
        public WordControl WordControl
        {
            get { return this.wordControl; }
            set
            {
                // Assigning the same instance again does nothing; a different one calls
                // OnControlPropertyChanged, which is empty here.
                if (this.wordControl != value)
                {
                    this.wordControl = value;
                    OnControlPropertyChanged();
                }
            }
        }

        /// <summary>
        /// 从UI处理命令
        /// </summary>
        protected void ProcessChange()
        {
            // ChangeFontColor converts the colour to Word's OLE form and writes it only if it
            // differs from the current font colour.
            this.WordControl.WordSelectionManager.ChangeFontColor(this.SelectedColor);
        }
    }
}
