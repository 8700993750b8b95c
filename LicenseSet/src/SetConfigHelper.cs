using System.Threading.Tasks;

namespace LicenseSet
{
    public static class SetConfigHelper
    {
        /// <summary>
        /// Brings the addresses in line with the saved settings before a licence call: with no proxy set yet,
        /// the proxy is the saved platform.
        /// </summary>
        public static Task asyncInitConfig()
        {
            return Task.Run(() =>
            {
                if (string.IsNullOrEmpty(LicenseControl.ProxyIpAndPort))
                {
                    LicenseControl.SetProxyUrl(LicenseControl.PlatformIpAndPort);
                }
            });
        }
    }
}
