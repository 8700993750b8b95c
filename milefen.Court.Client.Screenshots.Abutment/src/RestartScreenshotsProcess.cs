using System.ComponentModel;
namespace milefen.Court.Client.Screenshots.Abutment
{
    /// <summary>
    /// Acts as a one-shot signal: setting true raises PropertyChanged once, then the flag drops
    /// back to false, so readers never observe true outside handlers.
    /// </summary>
    public static class RestartScreenshotsProcess
    {
        /// <summary>
        /// 属性变更事件
        /// </summary>
        public static event PropertyChangedEventHandler PropertyChanged;
        private static bool isRestart = false; 
        /// <summary>
        /// 设置程序开关标志
        /// </summary>
        public static bool IsRestart
        {
            get { return isRestart; }
            set
            {
                if (isRestart != value)
                {
                    lock (syncObject)
                    {
                        isRestart = value;
                        if (PropertyChanged != null)
                        {
                            // Sender is null because the class is static; handlers run inside the
                            // lock.
                            PropertyChanged(null, new PropertyChangedEventArgs("IsRestart"));
                        }
                        // Reset after notifying so the next true assignment differs again and
                        // raises the event anew; setting false never raises anything.
                        isRestart = false;
                    }
                }
            }
        }

        static object syncObject=new object();
    }
}
