using System;
using System.Reflection;
using System.Threading.Tasks;
using CommonTools;
using MyLog;
using Newtonsoft.Json;

namespace LicenseSet
{
    /// <summary>The kinds of client the platform keeps versions for.</summary>
    public enum ClientTypeCode
    {
        AddIn
    }

    /// <summary>Asks the platform for the latest version of a client and calls the update handler when it is newer than this one.</summary>
    public class VersionControl
    {
        public static VersionControl Instance { get; } = new VersionControl();

        /// <summary>POST /proxy/version/check {"clientType"} → {"version":"x.y.z"}; no answer or no newer version: nothing to do.</summary>
        public async Task checkUpdate(ClientTypeCode clientType, Action updateHandle)
        {
            string url = "http://" + LicenseControl.PlatformIpAndPort + "/proxy/version/check";
            HttpResponse response = await HttpHelper.PostHttpRequestJson(url, JsonConvert.SerializeObject(new { clientType = clientType.ToString() }), 7);
            Version latest;
            if (response.type != HttpResponse.Type.RESTURL || !Version.TryParse(LicenseControl.ManageReturnJson(response.message, "version"), out latest))
            {
                Log4.Log.Info("无可用更新", response.message);
                return;
            }
            if (latest > Assembly.GetExecutingAssembly().GetName().Version && updateHandle != null)
            {
                updateHandle();
            }
        }
    }
}
