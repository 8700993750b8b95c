using System;
using System.IO;

namespace milefen.Court.Client.Service
{
    /// <summary>Local folders of the HTTP calls: EvidenceFile receives the evidence videos (BusinessService.QueryEvidence).</summary>
    public class HttpCommunicationConfig
    {
        private static readonly HttpCommunicationConfig instance = new HttpCommunicationConfig();

        public static HttpCommunicationConfig GetWebParamInstance()
        {
            return instance;
        }

        public string EvidenceFile { get; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempFile", "Evidence");
    }
}
