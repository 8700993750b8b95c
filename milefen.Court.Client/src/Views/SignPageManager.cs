using System.ComponentModel;
namespace milefen.Court.Client.Views
{

    public class SignPageManager : INotifyPropertyChanged
    {
        private System.Drawing.Image _signImage;
        public SignPageManager()
        {
        }
        /// <summary>
        /// Unlike SignImage, assigning this raises no PropertyChanged.
        /// </summary>
        public string PageText { get; set; }
        public System.Drawing.Image SignImage { 
            get {
                return _signImage;
            }
            set 
            {
                _signImage = value;
                // Raised on every assignment, even when the same image is set again; the
                // null-conditional skips the call when nothing has subscribed.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SignImage"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

}
