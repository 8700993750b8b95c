using System.ComponentModel;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 属性变更通知基类
    /// </summary>
    public abstract class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers the ?. makes raising a no-op.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
