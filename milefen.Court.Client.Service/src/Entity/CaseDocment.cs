/*
 * Holds one case document entry read from a JSON token. The constructor reads jzid, file and
 * fileSize as strings, and a missing key makes it throw.
 */
using Newtonsoft.Json.Linq;
namespace milefen.Court.Client.Service.Entity
{
    public class CaseDocment
    {
        public CaseDocment(JToken jToken)
        {
            jzid = jToken["jzid"].Value<string>();
            file = jToken["file"].Value<string>();
            fileSize = jToken["fileSize"].Value<string>();
        }

        /// <summary>
        /// 文档id
        /// </summary>
        public string jzid { get; set; }

        public string file { get; set; }

        /// <summary>
        /// 文档大小
        /// </summary>
        public string fileSize { get; set; }
    }
}
