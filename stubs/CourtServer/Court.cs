// Stand-in for the court back end (the client's `URL` setting): the paths BusinessService calls.
// Everything it answers comes from what it holds under the data folder:
//   users.json             {"userName": "password"}  accounts that may log in (put there by whoever runs it)
//   tokens.json            tokens of accepted logins
//   cases/*.json           the cases it knows (one object each, with caseInfoId and caseNo)
//   trials/<case>.json     the hearings it opened for a case (cases/beginTrial, cases/endTrial)
//   trialMix/<case>.json   the panel-hearing session it made for a case (trialMix/*)
//   notes/<case>/...       uploaded notes and their form fields (a trial's under <case>/<caseNum>/, Court.Client.cs)
//   templates/*            template files it lists and serves
//   mics/<court>.json      the court's microphones (each may carry its "language", e.g. "uygur")
//   logs/<court>/...       uploaded log archives
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CourtServer
{
    public partial class Server
    {
        partial void RegisterCourtRoutes()
        {
            Route("POST", "/users/login", Login);
            Route("GET", "/users/logout", Logout);
            Route("POST", "/cases/accurate", FindCase);
            Route("POST", "/cases/beginTrial/", BeginTrial);
            Route("POST", "/cases/endTrial/*", EndTrial);
            Route("POST", "/trialMix/begin", r => MixTrial(r, "begin"));
            Route("PUT", "/trialMix/suspend", r => MixTrial(r, "suspend"));
            Route("PUT", "/trialMix/recovery", r => MixTrial(r, "recovery"));
            Route("PUT", "/trialMix/end", r => MixTrial(r, "end"));
            Route("POST", "/caseInfo/notes/uploads", r => StoreUpload(r, "notes", "caseInfoId", false, trialField: "caseNum"));
            Route("POST", "/notesVoiceHandle/uploadNotes/", r => StoreUpload(r, "notes", "caseInfoId", true, trialField: "caseNum"));
            Route("POST", "/upload/daily/log", r => StoreUpload(r, "logs", "courtId", false));
            Route("GET", "/cases/getTemplate", Templates);
            Route("GET", "/templates/*", r => ServeFile("templates", r.Path.Substring("/templates/".Length)));
            Route("GET", "/mic/*", Microphones);
            Route("PUT", "/mic/batch/*", r => SaveMicrophones(Tail(r.Path), JArray.Parse(r.BodyText)));
            Route("POST", "/mic/rename", RenameMicrophone);
            RegisterMoreCourtRoutes();
        }

        /// <summary>The rest of the back end's paths (Court.More.cs).</summary>
        partial void RegisterMoreCourtRoutes();

        // ---- storage ----

        private string Data(params string[] parts) =>
            Path.Combine(new[] { DataFolder }.Concat(parts.Select(Safe)).ToArray());

        /// <summary>A path part that cannot leave its folder.</summary>
        private static string Safe(string part)
        {
            var clean = string.Concat((part ?? "").Select(c => Path.GetInvalidFileNameChars().Contains(c) || c == ':' ? '_' : c));
            return clean == "" || clean == "." || clean == ".." ? "_" : clean;
        }

        private T Load<T>(string path, T empty) where T : JToken =>
            File.Exists(path) ? (T)JToken.Parse(File.ReadAllText(path)) : empty;

        private void Save(string path, JToken value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, value.ToString(Formatting.Indented));
        }

        private static string Tail(string path) => Uri.UnescapeDataString(path.TrimEnd('/').Split('/').Last());

        private static string NewId() => Guid.NewGuid().ToString("N");

        private static Reply Error(int status, string message) =>
            Reply.Json(new { code = status.ToString(), msg = message, message }, status);

        private static JObject BodyJson(Request r) =>
            r.Body.Length == 0 ? new JObject() : JObject.Parse(r.BodyText);

        // ---- users ----

        private Reply Login(Request r)
        {
            var body = BodyJson(r);
            var users = Load(Data("users.json"), new JObject());
            var name = (string)body["userName"];
            if (name == null || users[name] == null || (string)users[name] != (string)body["passWord"])
                return Error(401, "用户名或密码错误");
            var tokens = Load(Data("tokens.json"), new JObject());
            var token = NewId();
            tokens[token] = name;
            Save(Data("tokens.json"), tokens);
            return Reply.Json(new { token });
        }

        private Reply Logout(Request r)
        {
            var tokens = Load(Data("tokens.json"), new JObject());
            var token = r.Query("token") ?? r.Http.Headers["token"] ?? "";
            if (!tokens.Remove(token))
                return Error(401, "token无效");
            Save(Data("tokens.json"), tokens);
            return Reply.Json(new { success = 0 });
        }

        // ---- cases and hearings ----

        private IEnumerable<JObject> Cases() =>
            Directory.Exists(Data("cases"))
                ? Directory.GetFiles(Data("cases"), "*.json").Select(f => JObject.Parse(File.ReadAllText(f)))
                : Enumerable.Empty<JObject>();

        private JObject CaseById(string caseInfoId) =>
            Cases().FirstOrDefault(c => (string)c["caseInfoId"] == caseInfoId);

        /// <summary>The case with the number sent (as raw text or {caseNumber}), with the hearings held for it.</summary>
        private Reply FindCase(Request r)
        {
            var text = r.BodyText.Trim();
            var caseNo = text.StartsWith("{") ? (string)JObject.Parse(text)["caseNumber"] : text;
            var found = Cases().FirstOrDefault(c => (string)c["caseNo"] == caseNo);
            if (found == null)
                return Error(404, "案件不存在：" + caseNo);
            found["caseTrialList"] = Load(Data("trials", (string)found["caseInfoId"] + ".json"), new JArray());
            return Reply.Json(found);
        }

        private Reply BeginTrial(Request r)
        {
            var body = BodyJson(r);
            // The client's launch names the case as caseKey (with caseType 2: a case id).
            var caseInfoId = (string)body["caseInfoId"] ?? (string)body["caseKey"];
            if (CaseById(caseInfoId) == null)
                return Error(404, "案件不存在：" + caseInfoId);
            var path = Data("trials", caseInfoId + ".json");
            var trials = Load(path, new JArray());
            var open = trials.FirstOrDefault(t => t["endTime"].Type == JTokenType.Null);
            if (open != null)
                return Reply.Json(new { status = 1, caseInfoId, processMsg = "案件已经开庭，SessionId已存在", trialSessionId = open["trialSessionId"] });
            var trial = new JObject
            {
                ["caseNums"] = trials.Count + 1,
                ["trialSessionId"] = NewId(),
                ["courtId"] = body["courtId"],
                ["beginTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                ["endTime"] = null
            };
            trials.Add(trial);
            Save(path, trials);
            return Reply.Json(new { status = 0, caseInfoId, trialCode = trial["caseNums"], trialSessionId = trial["trialSessionId"] });
        }

        /// <summary>Ends the open hearing of the case (body caseInfoId, or cases/endTrial/{case}/{meeting}).</summary>
        private Reply EndTrial(Request r)
        {
            var parts = r.Path.Substring("/cases/endTrial/".Length).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            var caseInfoId = parts.Length > 0 ? Uri.UnescapeDataString(parts[0]) : (string)BodyJson(r)["caseInfoId"];
            var path = Data("trials", caseInfoId + ".json");
            var trials = Load(path, new JArray());
            var open = trials.FirstOrDefault(t => t["endTime"].Type == JTokenType.Null);
            if (open == null)
                return Error(400, "案件未开庭：" + caseInfoId);
            open["endTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            if (parts.Length > 1)
                open["meetingId"] = Uri.UnescapeDataString(parts[1]);
            Save(path, trials);
            return Reply.Json(new { status = 0, caseInfoId, trialSessionId = open["trialSessionId"] });
        }

        /// <summary>
        /// Panel hearing: begin makes a session (sid, deputySid) for the case; suspend, recovery and
        /// end move it on and answer its ids. A step its state does not allow is refused.
        /// </summary>
        private Reply MixTrial(Request r, string step) => TrialSession(BodyJson(r), step, "trialMix", (string)BodyJson(r)["caseInfoId"]);

        /// <summary>The session of a case (panel hearing, trialMix/) or of a court (single judge, trial/).</summary>
        private Reply TrialSession(JObject body, string step, string folder, string key)
        {
            var path = Data(folder, key + ".json");
            var session = Load(path, new JObject());
            var state = (string)session["state"];
            var allowed = new Dictionary<string, string[]>
            {
                ["begin"] = new[] { null, "end" },
                ["suspend"] = new[] { "begin", "recovery" },
                ["recovery"] = new[] { "suspend" },
                ["end"] = new[] { "begin", "suspend", "recovery" }
            };
            if (!allowed[step].Contains(state))
                return Error(409, $"庭审状态为{state ?? "未开庭"}，不能{step}");
            if (step == "begin")
            {
                session = new JObject { ["sid"] = NewId(), ["deputySid"] = NewId(), ["courtId"] = body["courtId"], ["steps"] = new JArray() };
            }
            session["state"] = step;
            ((JArray)session["steps"]).Add(new JObject { ["step"] = step, ["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
            Save(path, session);
            return Reply.Json(new { success = 0, result = new { sid = session["sid"], deputySid = session["deputySid"], state = step, msg = "" } });
        }

        // ---- uploads ----

        /// <summary>A multipart body: its fields and its files (name as sent).</summary>
        public class Form
        {
            public Dictionary<string, string> Fields = new Dictionary<string, string>();
            public List<KeyValuePair<string, byte[]>> Files = new List<KeyValuePair<string, byte[]>>();
        }

        public static Form ParseForm(Request r)
        {
            var form = new Form();
            var type = r.Http.ContentType ?? "";
            var at = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (at < 0)
                return form;
            var boundary = Encoding.ASCII.GetBytes("--" + type.Substring(at + 9).Trim('"'));
            var body = r.Body;
            var start = IndexOf(body, boundary, 0);
            while (start >= 0)
            {
                var partStart = start + boundary.Length + 2;
                var next = IndexOf(body, boundary, partStart);
                if (next < 0)
                    break;
                var headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), partStart);
                var headers = Encoding.UTF8.GetString(body, partStart, headerEnd - partStart);
                var content = body.Skip(headerEnd + 4).Take(next - 2 - headerEnd - 4).ToArray();
                var name = HeaderValue(headers, "name");
                var fileName = HeaderValue(headers, "filename");
                if (fileName != null)
                    form.Files.Add(new KeyValuePair<string, byte[]>(fileName, content));
                else if (name != null)
                    form.Fields[name] = Encoding.UTF8.GetString(content);
                start = next;
            }
            return form;
        }

        private static string HeaderValue(string headers, string key)
        {
            foreach (var piece in headers.Split(';', '\r', '\n'))
            {
                var kv = piece.Trim().Split(new[] { '=' }, 2);
                if (kv.Length == 2 && kv[0].Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                    return kv[1].Trim().Trim('"');
            }
            return null;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (var i = from; i <= data.Length - pattern.Length; i++)
            {
                var j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Keeps the files of a multipart upload under folder/&lt;key field&gt;/ (names sent as
        /// Base64 where the client encodes them; in a sub-folder named by the trial field when it is
        /// sent) and records the form fields beside them.
        /// </summary>
        private Reply StoreUpload(Request r, string folder, string keyField, bool base64Names, string key = null, string trialField = null)
        {
            var form = ParseForm(r);
            if (form.Files.Count == 0)
                return Error(400, "没有上传文件");
            key = key ?? (form.Fields.TryGetValue(keyField, out var k) && k != "" ? k : "unknown");
            var trial = trialField != null && form.Fields.TryGetValue(trialField, out var t) && t != "" ? t : null;
            var names = new JArray();
            foreach (var file in form.Files)
            {
                var name = base64Names ? Encoding.UTF8.GetString(Convert.FromBase64String(file.Key)) : file.Key;
                var path = trial == null ? Data(folder, key, Path.GetFileName(name)) : Data(folder, key, trial, Path.GetFileName(name));
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, file.Value);
                names.Add(Path.GetFileName(name));
            }
            var record = Data(folder, key, "uploads.json");
            var uploads = Load(record, new JArray());
            uploads.Add(new JObject { ["fields"] = JObject.FromObject(form.Fields), ["files"] = names, ["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
            Save(record, uploads);
            return Reply.Json(new { code = "0", success = 0, message = "上传成功", files = names });
        }

        // ---- templates ----

        private Reply Templates(Request r)
        {
            var dir = Data("templates");
            var files = Directory.Exists(dir) ? Directory.GetFiles(dir).OrderBy(f => f) : Enumerable.Empty<string>();
            var data = files.Select(f => new
            {
                templateName = Path.GetFileName(f),
                templateUrl = $"http://127.0.0.1:{Port}/templates/{Uri.EscapeDataString(Path.GetFileName(f))}"
            });
            return Reply.Json(new { success = 0, data });
        }

        /// <summary>A file under the folder; name may hold sub-folders ("a/b.txt").</summary>
        private Reply ServeFile(string folder, string name)
        {
            var path = Data(new[] { folder }.Concat(name.Split('/').Select(Uri.UnescapeDataString)).ToArray());
            return File.Exists(path) ? Reply.Bytes(File.ReadAllBytes(path)) : Error(404, "文件不存在：" + name);
        }

        // ---- microphones ----

        /// <summary>mic/{court}, mic/{court}/ and mic/courtId/{court}/: the court's microphones as an array.</summary>
        private Reply Microphones(Request r) =>
            Reply.Json(Load(Data("mics", Tail(r.Path) + ".json"), new JArray()));

        /// <summary>Keeps the posted list; a microphone keeps what the server holds of it and the client does not send (its language).</summary>
        private Reply SaveMicrophones(string courtId, JArray mics)
        {
            var held = Load(Data("mics", courtId + ".json"), new JArray());
            foreach (var mic in mics.OfType<JObject>())
                foreach (var p in (held.FirstOrDefault(m => (string)m["micId"] == (string)mic["micId"]) as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                    if (mic[p.Name] == null)
                        mic[p.Name] = p.Value;
            Save(Data("mics", courtId + ".json"), mics);
            return Reply.Json(new { success = 0, count = mics.Count });
        }

        private Reply RenameMicrophone(Request r)
        {
            var body = BodyJson(r);
            var dir = Data("mics");
            foreach (var file in Directory.Exists(dir) ? Directory.GetFiles(dir, "*.json") : new string[0])
            {
                var mics = JArray.Parse(File.ReadAllText(file));
                var mic = mics.FirstOrDefault(m => (string)m["micId"] == (string)body["micId"]);
                if (mic == null)
                    continue;
                mic["micName"] = body["name"];
                Save(file, mics);
                return Reply.Json(new { success = 0 });
            }
            return Error(404, "话筒不存在：" + body["micId"]);
        }
    }
}
