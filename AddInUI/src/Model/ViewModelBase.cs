/*
 * Base class that raises INotifyPropertyChanged for a property name that subclasses pass in.
 */
using System.ComponentModel;

namespace AddInUI.Model
{
    public class ViewModelBase:INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot cause a null invocation.
            System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }  
    }
}
