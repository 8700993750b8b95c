// Stand-in for the speech platform's proxy (/proxy/...) used by the Word add-in parts:
// LicenseSet's licence check and activation (always refused: this stand-in grants no licence) and
// AddInUI's language-model self-training (upload the texts, start a run, poll its status).
// Runs are kept per client (the Author's HostName); uploads and models go under <data>/proxy/lm/<client>/.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace CourtServer
{
    public partial class Server
    {
        /// <summary>Training status per client: 1 running, 0 done, -1 failed (no entry: never trained, -2).</summary>
        private readonly Dictionary<string, int> lmRuns = new Dictionary<string, int>();

        /// <summary>How long a run takes at least, so that a poll can see it running.</summary>
        private const int TrainMilliseconds = 2000;

        partial void RegisterProxyRoutes()
        {
            Route("POST", "/proxy/license/check", r => RefuseLicence(r, "未激活"));
            Route("POST", "/proxy/license/activate", r => RefuseLicence(r, "不予激活"));
            Route("POST", "/proxy/lm/upload", LmUpload);
            Route("POST", "/proxy/lm/train", LmTrain);
            Route("POST", "/proxy/lm/getStatus", r => Reply.Json(new { status = 200, message = "", result = LmStatus(LmClient(JObject.Parse(r.BodyText)["author"])) }));
        }

        private static Reply RefuseLicence(Request r, string verdict)
        {
            var id = (string)JObject.Parse(r.BodyText)["LicenseId"];
            return Reply.Json(new { code = "403", msg = "授权码 " + (string.IsNullOrWhiteSpace(id) ? "(空)" : id) + " " + verdict, success = false });
        }

        private Reply LmUpload(Request r)
        {
            var boundary = Regex.Match(r.Http.ContentType ?? "", "boundary=\"?([^\";]+)\"?").Groups[1].Value;
            var parts = new Dictionary<string, string>();
            foreach (var part in r.BodyText.Split(new[] { "--" + boundary }, System.StringSplitOptions.None))
            {
                int headEnd = part.IndexOf("\r\n\r\n");
                var name = headEnd < 0 ? null : Regex.Match(part.Substring(0, headEnd), "\\bname=\"?([^\";\r\n]+)\"?").Groups[1].Value;
                if (!string.IsNullOrEmpty(name)) parts[name] = part.Substring(headEnd + 4, part.Length - headEnd - 4 - 2);
            }
            if (!parts.ContainsKey("json") || !parts.ContainsKey("file")) return Reply.Json(new { status = 400, message = "缺少 json 或 file" });
            if (parts["file"].Trim().Length == 0) return Reply.Json(new { status = 400, message = "文本内容为空" });
            var dir = LmFolder(LmClient(JObject.Parse(parts["json"])));
            File.WriteAllText(Path.Combine(dir, "study.txt"), parts["file"], Encoding.UTF8);
            return Reply.Json(new { status = 200, message = "上传成功" });
        }

        /// <summary>Starts a run that builds a character-bigram model of the uploaded texts (model.txt).</summary>
        private Reply LmTrain(Request r)
        {
            var client = LmClient(JObject.Parse(r.BodyText)["author"]);
            var dir = LmFolder(client);
            if (!File.Exists(Path.Combine(dir, "study.txt"))) return Reply.Json(new { status = 400, message = "请先上传训练文本" });
            lmRuns[client] = 1;
            new Thread(() =>
            {
                int result = 0;
                try
                {
                    var text = File.ReadAllText(Path.Combine(dir, "study.txt"), Encoding.UTF8);
                    var counts = Enumerable.Range(0, System.Math.Max(0, text.Length - 1)).Select(i => text.Substring(i, 2))
                        .Where(b => !b.Any(char.IsWhiteSpace)).GroupBy(b => b).OrderByDescending(g => g.Count());
                    File.WriteAllLines(Path.Combine(dir, "model.txt"), counts.Select(g => g.Key + "\t" + g.Count()), Encoding.UTF8);
                    Thread.Sleep(TrainMilliseconds);
                }
                catch (System.Exception) { result = -1; }
                lock (this) lmRuns[client] = result;
            }) { IsBackground = true }.Start();
            return Reply.Json(new { status = 200, message = "训练已开始" });
        }

        private int LmStatus(string client)
        {
            int status;
            return lmRuns.TryGetValue(client, out status) ? status : -2;
        }

        private static string LmClient(JToken author)
        {
            var host = author == null ? null : (string)author["HostName"];
            return string.IsNullOrEmpty(host) ? "default" : Regex.Replace(host, "[^A-Za-z0-9_.-]", "_");
        }

        private string LmFolder(string client)
        {
            var dir = Path.Combine(DataFolder, "proxy", "lm", client);
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
