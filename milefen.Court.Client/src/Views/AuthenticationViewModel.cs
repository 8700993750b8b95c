namespace milefen.Court.Client.Views
{
    using DevExpress.Mvvm.DataAnnotations;
    using milefen.Court.Client.Service.Entity;
    using System;
    using DevExpress.Mvvm;
    using System.Configuration;
    using System.Threading;
    using System.Threading.Tasks;

    [POCOViewModel]
    public class AuthenticationViewModel : ViewModelBase
    {
        private string bystanderUrl;
        private string litigantUrl;
        /// <summary>
        /// Null when the thread's principal is not a LoginPrincipal, because the conditional cast
        /// yields null.
        /// </summary>
        private TrialInfoObject currentTrial;

        public AuthenticationViewModel()
        {
            this.currentTrial = (Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo;
            bystanderUrl = ConfigurationManager.AppSettings["BystanderUrl"];
            litigantUrl = ConfigurationManager.AppSettings["LitigantUrl"];
        }

        /// <summary>
        /// Plain auto-property with no notification of its own, so ShowWeb and HideWeb raise the
        /// change themselves.
        /// </summary>
        public bool BystanderVisible { get; set; }

        public Uri BystanderUrl { get; set; }

        public Uri LitigantUrl { get; set; }

        public void ShowWeb()
        {
            this.BystanderVisible = true;
            this.RaisePropertyChanged(() => this.BystanderVisible);
        }

        public void HideWeb()
        {
            this.BystanderVisible = false;
            this.RaisePropertyChanged(() => this.BystanderVisible);
        }

        public void InitWeb()
        {
            // Runs on a thread-pool task, so InitWeb returns before the URIs exist and the change
            // notice comes from that task's thread.
            Task.Factory.StartNew(() =>
            {
                // Plain string concatenation adds no separator: a base ending in "/" plus trial
                // code "T1" gives ".../T1", but a base without it joins them directly.
                this.LitigantUrl = new Uri(this.litigantUrl + this.currentTrial.TrialCode);
                this.BystanderUrl = new Uri(this.bystanderUrl + this.currentTrial.TrialCode);
                this.RaisePropertiesChanged(() => this.LitigantUrl, () => this.BystanderUrl);
            });
        }
    }
}
