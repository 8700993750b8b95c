/*
 * Common base for Word ribbon buttons. Each button stays disabled until a WordControl is assigned.
 * A click runs the subclass's ProcessChange on a thread-pool task, so the click handler returns
 * without waiting for Word.
 */
using DevExpress.XtraBars;
using System.ComponentModel;
using System.Threading.Tasks;

namespace milefen.Court.Client.Office.Controls
{
    [DesignerCategory("")]
    public abstract class WordBarButtonItemBase : BarButtonItem
    {
        WordControl wordControl;

        public WordBarButtonItemBase()
        {
            this.Enabled = false;

            this.ItemClick += (s, e) =>
            {
                if (wordControl != null)
                {
                    // ProcessChange therefore runs off the UI thread, and any exception it throws
                    // is swallowed inside the task.
                    Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                ProcessChange();
                            }
                            catch { }
                        });
                }
            };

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

        /// <summary>
        /// Virtual so subclasses can add work; overrides that call the base keep Enabled in step
        /// with WordControl.
        /// </summary>
        protected virtual void OnControlPropertyChanged()
        {
            if (wordControl == null)
                this.Enabled = false;
            else
                this.Enabled = true;
        }

        protected abstract void ProcessChange();

    }
}
