using System.Windows.Forms;
using DevExpress.Mvvm;
using milefen.Court.Client.Events;
using milefen.Court.Client.Messages;

namespace milefen.Court.Client.Html
{
    /// <summary>
    /// The collapse strip of the main window's layout: a click folds the left columns away or
    /// brings them back (OpenOrClosedLeftMessage, which MainViewModel turns into IsVisible).
    /// </summary>
    public class BtnControl : DevExpress.XtraEditors.XtraUserControl
    {
        private bool isClosed;

        public BtnControl()
        {
            Cursor = Cursors.Hand;
            Click += (s, e) => ServiceContainer.Default.GetService<IEventAggregator>()?.Notify(new OpenOrClosedLeftMessage { IsClosed = isClosed = !isClosed });
        }
    }
}
