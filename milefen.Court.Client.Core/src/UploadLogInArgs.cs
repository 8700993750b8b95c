using System;
using System.Diagnostics;
using System.Text;
using Newtonsoft.Json;

namespace milefen.Court.Client.Core
{
    /// <summary>
    /// Command-line argument of the log-upload program (milefen.Court.Client.UploadLog.exe): the
    /// back end's address and the id of the process whose end it waits for, as Base64 of UTF-8 JSON.
    /// A new instance names the process that creates it, so the launching client need set only the URL.
    /// </summary>
    public class UploadLogInArgs
    {
        public string ControlCenterURL { get; set; }

        public int ProcessId { get; set; } = Process.GetCurrentProcess().Id;

        public string ToBase64()
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(this)));
        }

        public static UploadLogInArgs ParseBase64(string base64)
        {
            return JsonConvert.DeserializeObject<UploadLogInArgs>(Encoding.UTF8.GetString(Convert.FromBase64String(base64)));
        }
    }
}
