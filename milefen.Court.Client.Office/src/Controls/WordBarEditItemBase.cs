/*
 * Abstract DevExpress bar edit item that works like the check item base. It stays disabled until a
 * WordControl is attached, and each edit value change triggers the subclass's ProcessChange on a
 * separate task.
 */
using DevExpress.XtraBars;
using System.ComponentModel;
using System.Threading.Tasks;

namespace milefen.Court.Client.Office.Controls
{
    /// <summary>
    /// DevExpress EditItem基类
    /// </summary>
    [DesignerCategory("")]
    public abstract class WordBarEditItemBase : BarEditItem
    {
        private WordControl wordControl;

        public WordBarEditItemBase()
        {
            Enabled = false;
            // Subscribed once in the constructor; the null check inside means changes made before
            // a WordControl is attached are ignored rather than queued.
            base.EditValueChanged += (s, e) =>
                {
                    if (wordControl != null)
                    {
                        // ProcessChange takes no arguments, so overrides must read EditValue
                        // themselves from inside the task; exceptions are caught and discarded.
                        Task.Factory.StartNew(() =>
                             {
                                 try
                                 {
                                     ProcessChange();
                                 }
                                 catch
                                 {
                                 }
                             });
                    }
                };
        }

        /// <summary>
        /// 编辑器
        /// </summary>
        public WordControl WordControl
        {
            get { return wordControl; }
            set
            {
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

        protected abstract void ProcessChange();
    }
}
