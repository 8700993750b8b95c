using AsrProvider.Model;
using CommonTools;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace AddInUI.provider
{
    public class EngineStudyProvider
    {
        string uploadPath = "/proxy/lm/upload";

        string trainPath = "/proxy/lm/train";
        
        string getStatusPath = "/proxy/lm/getStatus";

        /// <summary>
        /// Created eagerly by the static initializer, so every caller shares this one object.
        /// </summary>
        private static EngineStudyProvider instance = new EngineStudyProvider();

        public static EngineStudyProvider Instance { get { return instance; } }

        public async Task<HttpResponse> upload(string url, AsrProvider.Model.Author author)
        {
            url = "http://" + url + uploadPath;
            string content = Dao.EngineStudyDao.getAllContent();
            // An empty or whitespace-only collection returns an error response without contacting
            // the server, shaped like the server's replies ({"status","message"}).
            if (string.IsNullOrWhiteSpace(content))
            {
                return new HttpResponse(JsonConvert.SerializeObject(new { status = 400, message = "文本内容为空" }), HttpResponse.Type.RESTURL);
            }
            // The whole collection is encoded to UTF-8 in memory before it is sent.
            return await HttpHelper.PostHttpFile(url, JsonConvert.SerializeObject(author), new MemoryStream(Encoding.UTF8.GetBytes(content)), "study.txt");
        }

        public async Task<HttpResponse> train(string url, AsrProvider.Model.Author author)
        {
            url = "http://" + url + trainPath;
            JObject req = new JObject();
            req.Add("author", JToken.FromObject(author));
            return await HttpHelper.PostHttpRequestJson(url, JsonConvert.SerializeObject(req), 7);
        }

        public async Task<HttpResponse> getStatus(string url, AsrProvider.Model.Author author)
        {
            url = "http://" + url + getStatusPath;
            JObject req = new JObject();
            req.Add("author", JToken.FromObject(author));
            return await HttpHelper.PostHttpRequestJson(url, JsonConvert.SerializeObject(req), 7);
        }
    }
}
