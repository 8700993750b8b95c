using System;
using System.Linq;
using System.Net.NetworkInformation;
using CommonTools;
using Newtonsoft.Json.Linq;

namespace LicenseSet
{
    /// <summary>
    /// The addresses the licence calls use: the speech platform (saved in the INI file) and its proxy
    /// (host:port that serves /proxy/...), plus the saved licence id and remark.
    /// </summary>
    public static class LicenseControl
    {
        /// <summary>The saved platform address as host:port ("" when not filled in).</summary>
        public static string PlatformIpAndPort
        {
            get { return HostAndPort(IniRelations.getValueBySecKey(AllSections.autoUpdate_a, AllKeys.a_updateIp)); }
        }

        /// <summary>The proxy's host:port, set by SetProxyUrl.</summary>
        public static string ProxyIpAndPort { get; private set; }

        /// <summary>This machine's first active network card address, logged on activation.</summary>
        public static string machineCode
        {
            get
            {
                var nic = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
                return nic == null ? "" : nic.GetPhysicalAddress().ToString();
            }
        }

        /// <summary>Saves the platform address, licence id and remark to the INI file; the proxy follows the platform.</summary>
        public static void SetPlatformUrlAndLicenseId(string url, string licenseId, string remark)
        {
            IniRelations.setValueBySecKey(AllSections.autoUpdate_a, AllKeys.a_updateIp, url.Trim());
            IniRelations.setValueBySecKey(AllSections.author_u, AllKeys.u_licenseId, licenseId.Trim());
            IniRelations.setValueBySecKey(AllSections.author_u, AllKeys.u_remark, remark);
            SetProxyUrl(url);
        }

        public static void SetProxyUrl(string url)
        {
            ProxyIpAndPort = HostAndPort(url);
        }

        /// <summary>The value of key in a JSON object as text, or "" when the text is no such object.</summary>
        public static string ManageReturnJson(string json, string key)
        {
            try
            {
                JToken value = JObject.Parse(json)[key];
                return value == null ? "" : value.ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>"http://host:port/x" or "host:port" gives "host:port".</summary>
        private static string HostAndPort(string url)
        {
            url = (url ?? "").Trim();
            int scheme = url.IndexOf("://", StringComparison.Ordinal);
            if (scheme >= 0) url = url.Substring(scheme + 3);
            int slash = url.IndexOf('/');
            return slash >= 0 ? url.Substring(0, slash) : url;
        }
    }
}
