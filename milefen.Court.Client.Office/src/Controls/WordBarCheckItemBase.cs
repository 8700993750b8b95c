/*
 * Abstract DevExpress bar check item that stays disabled until a WordControl is attached. On each
 * click with a control attached, it hands the work to a subclass's ProcessChange on a separate
 * task.
 */
using DevExpress.XtraBars;
using System.ComponentModel;
using System.Threading.Tasks;

namespace milefen.Court.Client.Office.Controls
{
    /// <summary>
    /// DevExpress CheckBox基类
    /// </summary>
    [DesignerCategory("")]
    public abstract class WordBarCheckItemBase : BarCheckItem
    {
        private WordControl wordControl;

        public WordBarCheckItemBase()
        {
            Enabled = false;
        }

        /// <summary>
        /// 编辑器
        /// </summary>
        public WordControl WordControl
        {
            get { return wordControl; }
            set
            {
                // Reference comparison skips the notification when the same instance is
                // reassigned; assigning null later disables the item again.
                if (!object.ReferenceEquals(wordControl, value))
                {
                    wordControl = value;
                    OnControlPropertyChanged();
                }
            }
        }

        /// <summary>
        /// 当WordControl发生改变是触发
        /// </summary>
        protected virtual void OnControlPropertyChanged()
        {
            if (wordControl == null)
                Enabled = false;
            else
                Enabled = true;
        }

        /// <summary>
        /// 重写点击事件
        /// </summary>
        /// <param name="link"></param>
        protected override void OnClick(BarItemLink link)
        {
            base.OnClick(link);
            if (wordControl != null)
            {
                // Checked is read inside the task, so ProcessChange gets the value at the time the
                // task runs. Any exception it throws is caught and dropped, so it never surfaces
                // in the click handler.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        ProcessChange(this.Checked);
                    }
                    catch
                    {
                    }
                });
            }
        }

        protected abstract void ProcessChange(bool isChecked);
    }
}
