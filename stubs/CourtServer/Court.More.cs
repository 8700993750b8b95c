// Stand-in for the court back end: the service layer's other paths (dossier material, meeting
// screen, evidence and statistics, microphones and sound cards, hot words, versions, e-archive,
// configuration centre, full-link monitor). What it holds under the data folder besides Court.cs's:
//   dossier/<case>/index.json + files/   the case's material (uploaded, stored, loaded from wenshu/<case>/)
//   meetings/<meeting>.json              meetings with their topics and vote options; signs/<meeting>.json
//   records/<topic>_<type>.json          topic transcripts; legal.json: articles {lawName, articleNo, content}
//   soundcards/<court>.json, voices/<court>.json, translations/<type>.json {"word": "translation"}
//   version.json, archive/, config/<project>/<version>/{version,config}.json, stats/, monitor/
//   hotwords/<case>.json (or <court>.json)  a case's hot-word record, tts/ the speech it made
//   fuzzy/<court>.json, fuzzy/<case>.json    fuzzy words {"fuzzyWords": "a,b"}; queryConf answers both, updateConf keeps the case's
// (downloadMark/uploadHtmlMark, the page upload, is PageHtml.cs's; the client's own paths Court.Client.cs's.)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace CourtServer
{
    public partial class Server
    {
        partial void RegisterMoreCourtRoutes()
        {
            // dossier material
            Route("POST", "/dossierMaterial/upload/*", r => DossierUpload(r, Tail(r.Path), true));
            Route("POST", "/caseInfo/uploads/*", r => DossierUpload(r, Tail(r.Path), false));
            Route("GET", "/dossierMaterial/queryCaseTreeById/*", r => Reply.Json(CaseTree(Tail(r.Path))));
            Route("GET", "/dossierMaterial/queryLocalFileTree", r => Ok(TopicMaterial(r, "local")));
            Route("GET", "/dossierMaterial/querySycFileTree", r => Ok(TopicMaterial(r, "wenshu")));
            Route("GET", "/dossierMaterial/querySlbgInfo", r => Ok(TopicMaterial(r, "ppt").LastOrDefault()));
            Route("GET", "/dossierMaterial/getPatchRes", r => Ok(Load(Data("dossier", r.Query("caseId"), "patch.json"), new JObject { ["state"] = -1 })["state"]));
            Route("GET", "/dossierMaterial", r => Ok(Entries().FirstOrDefault(e => (string)e["jzid"] == r.Query("jzid"))));
            Route("GET", "/dossierMaterial/*", DossierPage);
            Route("GET", "/caseInfo/materialPage", r => Page(r.Query("caseInfoId"), int.Parse(r.Query("pageNumber")), int.Parse(r.Query("pageSize"))));
            Route("DELETE", "/dossierMaterial/deleteTempFile/*", r => DeleteMaterial(Tail(r.Path)));
            Route("DELETE", "/dossierMaterial/*", r => DeleteMaterial(Tail(r.Path)));
            Route("DELETE", "/dossierMaterial", r => DeleteMaterial(r.BodyText));
            Route("DELETE", "/dossierMaterial2", r => DeleteMaterial(r.BodyText));
            Route("POST", "/dossierMaterial/patchStatus/*", r => PatchStatus(Tail(r.Path)));
            Route("POST", "/dossierMaterial/patchNote/*", r => PatchNote(Tail(r.Path)));
            Route("GET", "/cases/sync/*", r => Text(Downloadable(Tail(r.Path)) ? "true" : "false"));
            Route("POST", "/dossierMaterial/store", StoreMaterial);
            Route("POST", "/dossierMaterial/loadFromWenshu/*", r => LoadFromWenshu(Tail(r.Path)));
            Route("GET", "/files/*", r => ServeFile("dossier", r.Path.Substring("/files/".Length)));
            // meeting screen
            Route("GET", "/meeting/get/current/*", CurrentMeeting);
            Route("GET", "/meeting/getOfMeetingId", r => Ok(MeetingWithShare(r.Query("meetingId"))));
            Route("POST", "/meeting/queryMeetingDetailInfo", r => Ok(MeetingWithShare(r.Query("meetingId"))));
            Route("GET", "/meeting/save/attandence/*", Attendance);
            Route("GET", "/topic/queryTopicInfo", TopicInfo);
            Route("POST", "/share/startShare", StartShare);
            Route("GET", "/share/getShare", r => File.Exists(Data("shares", r.Query("meetingId") + ".json"))
                ? Ok(Load(Data("shares", r.Query("meetingId") + ".json"), new JObject())) : Reply.Json(new { success = 1, data = (object)null }));
            Route("GET", "/share/cancelShare", CancelShare);
            Route("GET", "/cases/transmitMsg/*", r => Reply.Json(Load(Data("shares", Tail(r.Path) + ".json"), new JObject())));
            Route("POST", "/vote/one", Vote);
            Route("GET", "/vote/list", r => Ok(VoteList(r.Query("topicId"))));
            Route("POST", "/sign/query", r => Ok(new JObject { ["meetingId"] = r.Query("meetingId"), ["signs"] = Signs(r.Query("meetingId"), null) }));
            Route("GET", "/sign/detail/queryOne/*", SignOfTopic);
            Route("GET", "/sign/detail/queryTopicIds/meeting/*", r => SignedTopics(r, true));
            Route("GET", "/sign/detail/queryList/*", r => SignedTopics(r, false));
            Route("GET", "/topic/getSycRecord", Transcript);
            Route("POST", "/legal/query", Legal);
            // evidence, projection, statistics
            Route("POST", "/evidence/collection", Evidence);
            Route("GET", "/evidence/*", r => ServeFile("evidence", r.Path.Substring("/evidence/".Length)));
            Route("POST", "/screen/control", r => ScreenState(r, true));
            Route("POST", "/screen/status", r => ScreenState(r, false));
            Route("POST", "/trial/screen/control", ShowEvidence);
            foreach (var kind in new[] { "behavior", "modelTime", "mac" })
                Route("POST", "/argus/" + kind, r => Record("stats", kind, BodyJson(r)));
            // microphones and sound card
            Route("POST", "/mic/limit/witness", Witness);
            Route("GET", "/soundCardUrl/*", r => Reply.Json(Load(Data("soundcards", Tail(r.Path) + ".json"), new JArray())));
            Route("GET", "/voices/search", r => Ok(new JArray(Load(Data("voices", r.Query("courtId") + ".json"), new JArray()).Where(v => (string)v["sessionId"] == r.Query("sessionId")))));
            Route("POST", "/trans/mic", Translate);
            // hot words, fuzzy words, speech, versions, e-archive
            Route("POST", "/trialMix/hotWord", HotWords);
            Route("POST", "/trialMix/forceHotWord", r => UpdateHotWords(BodyJson(r), "forceHotword"));
            Route("POST", "/trialMix/updateHotWord", r => UpdateHotWords(BodyJson(r), null));
            Route("POST", "/trialMix/dsrHotWord", r => Text((string)HotWordRecord(BodyJson(r))["dsrHotword"] ?? ""));
            Route("POST", "/online/uploadHotwords/*", UploadHotwords);
            Route("GET", "/trialMix/queryConf", r => Ok(new JObject { ["court"] = Load(Data("fuzzy", r.Query("courtId") + ".json"), new JObject()), ["case"] = Load(Data("fuzzy", r.Query("caseId") + ".json"), new JObject()) }));
            Route("POST", "/trialMix/updateConf/*", r => { Save(Data("fuzzy", Tail(r.Path) + ".json"), BodyJson(r)); return Ok(BodyJson(r)); });
            Route("POST", "/tts", Speech);
            Route("GET", "/tts/*", r => ServeFile("tts", Tail(r.Path)));
            Route("POST", "/common/version", r => Ok(Load(Data("version.json"), new JObject())));
            Route("POST", "/common/patchtest", PatchTest);
            Route("GET", "/cases/kdTdh/*", ArchiveNumber);
            Route("POST", "/cases/saveContent", r => Record("archive", "saved", JToken.Parse(r.BodyText)));
            Route("POST", "/upload/archiveImport", r => Record("archive", "imported", JToken.Parse(r.BodyText)));
            Route("POST", "/cases/getCaseNo", r => Text((string)OpenCase(r.BodyText.Trim())?["caseNo"] ?? ""));
            Route("GET", "/thirdCaseInfo/courtTrial/query", r => CourtTrial(r.Query("courtId")));
            // the rest of the back end's paths
            Route("POST", "/sup/user/login", Login);
            Route("POST", "/sup/user/logoutbyaccount", LogoutAccount);
            Route("POST", "/notesVoiceHandle/query/", r => Record("stats", "analysis", BodyJson(r)));
            Route("POST", "/clientLogs/uploadLogsSingle", r => Record("stats", "clientLogs", BodyJson(r)));
            Route("POST", "/clientLogs/uploadLogs", r => StoreUpload(r, "logs", "courtId", true));
            Route("POST", "/argus/problem", r => Record("stats", "problems", JObject.FromObject(ParseForm(r).Fields)));
            Route("POST", "/pqxx/addToPqxx/*", Schedule);
            Route("POST", "/pqxx/list", r => Ok(new JArray(Load(Data("schedule.json"), new JArray())
                .Where(e => BodyJson(r)["userName"] == null || (string)e["userName"] == (string)BodyJson(r)["userName"]))));
            Route("POST", "/trialMixThird/saveCourtIdMapper", r => { Save(Data("courts", (string)BodyJson(r)["courtId"] + ".json"), BodyJson(r)); return Ok(BodyJson(r)); });
            Route("PUT", "/cases/*", ReadyToStore);
            foreach (var step in new[] { "begin", "suspend", "recovery", "end" })
                Route(step == "begin" || step == "end" ? "POST" : "PUT", "/trial/" + step, r => TrialSession(new JObject { ["courtId"] = CourtOf(r) }, step, "trial", CourtOf(r)));
            Route("POST", "/trial/hotWord", r => { Save(Data("hotwords", CourtOf(r) + ".trial.json"), JToken.Parse(r.BodyText)); return Ok(JToken.Parse(r.BodyText)); });
            // configuration centre, full-link monitor
            Route("GET", "/app/*", r => Reply.Json(Profiles(r.Path.Split('/')[2])));
            Route("GET", "/ver/*", r => ConfigFile(r, "version.json"));
            Route("GET", "/cfg/*", r => ConfigFile(r, "config.json"));
            Route("POST", "/monitor/upload", MonitorUpload);
        }

        private static Reply Ok(JToken data) => Reply.Json(new JObject { ["success"] = 0, ["code"] = "0", ["data"] = data });

        private static Reply Text(string text) =>
            new Reply { Body = Encoding.UTF8.GetBytes(text), ContentType = "text/plain; charset=utf-8" };

        /// <summary>Appends the value to folder/kind.json (folder may hold sub-folders, "a/b").</summary>
        private Reply Record(string folder, string kind, JToken value)
        {
            var path = Data(folder.Split('/').Concat(new[] { kind + ".json" }).ToArray());
            var all = Load(path, new JArray());
            all.Add(new JObject { ["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ["value"] = value });
            Save(path, all);
            return Reply.Json(new { success = 0, total = all.Count });
        }

        // ---- dossier material ----

        private IEnumerable<JObject> Entries(string caseId = null) =>
            (caseId != null ? new[] { Data("dossier", caseId) } : Directory.Exists(Data("dossier")) ? Directory.GetDirectories(Data("dossier")) : new string[0])
                .SelectMany(d => Load(Path.Combine(d, "index.json"), new JArray()).Cast<JObject>());

        private JObject AddEntry(string caseId, string name, byte[] content, string source, JObject extra = null)
        {
            var counters = Load(Data("counters.json"), new JObject { ["jzid"] = 0 });
            var jzid = (int)counters["jzid"] + 1;
            counters["jzid"] = jzid;
            Save(Data("counters.json"), counters);
            var file = jzid + "_" + Safe(Path.GetFileName(name));
            if (content != null)
            {
                Directory.CreateDirectory(Data("dossier", caseId, "files"));
                File.WriteAllBytes(Data("dossier", caseId, "files", file), content);
            }
            var entry = new JObject
            {
                ["jzid"] = jzid,
                ["file"] = Path.GetFileName(name),
                ["type"] = Path.GetExtension(name).TrimStart('.').ToLowerInvariant(),
                ["caseInfoId"] = caseId,
                ["source"] = source,
                ["status"] = 0,
                ["url"] = content == null ? null : $"http://127.0.0.1:{Port}/files/{Uri.EscapeDataString(caseId)}/files/{Uri.EscapeDataString(file)}"
            };
            if (extra != null)
                entry.Merge(extra);
            var index = Load(Data("dossier", caseId, "index.json"), new JArray());
            index.Add(entry);
            Save(Data("dossier", caseId, "index.json"), index);
            return entry;
        }

        /// <summary>Files of a multipart upload become material of the case: {success[{jzid,file,type,fileSize}], failed[],
        /// data{caseDocmentList, failedFiles "a,b"}} (the client reads data).</summary>
        private Reply DossierUpload(Request r, string caseId, bool base64Names)
        {
            var form = ParseForm(r);
            caseId = caseId ?? (form.Fields.TryGetValue("caseInfoId", out var id) ? id : "unknown");
            var success = new JArray();
            var failed = new JArray();
            foreach (var file in form.Files)
            {
                var name = base64Names ? Encoding.UTF8.GetString(Convert.FromBase64String(file.Key)) : file.Key;
                if (file.Value.Length == 0)
                    failed.Add(new JObject { ["name"] = name, ["code"] = 400 });
                else
                    success.Add(AddEntry(caseId, name, file.Value, "local", new JObject { ["fileSize"] = file.Value.Length }));
            }
            var data = new JObject { ["caseDocmentList"] = success, ["failedFiles"] = string.Join(",", failed.Select(f => (string)f["name"])) };
            return Reply.Json(new JObject { ["success"] = success, ["failed"] = failed, ["data"] = data });
        }

        private Reply Page(string caseId, int pageNumber, int pageSize)
        {
            var all = Entries(caseId).ToList();
            return Reply.Json(new JObject
            {
                ["pageNumber"] = pageNumber,
                ["pageSize"] = pageSize,
                ["totalSize"] = all.Count,
                ["totalPage"] = (all.Count + pageSize - 1) / pageSize,
                ["pages"] = new JArray(all.Skip((pageNumber - 1) * pageSize).Take(pageSize))
            });
        }

        /// <summary>dossierMaterial/{case}/{page}/{size}.</summary>
        private Reply DossierPage(Request r)
        {
            var parts = r.Path.Split('/');
            return parts.Length == 5 ? Page(Uri.UnescapeDataString(parts[2]), int.Parse(parts[3]), int.Parse(parts[4])) : Error(404, "no such path");
        }

        private JArray CaseTree(string caseId) => new JArray(
            new JObject { ["name"] = "本地材料", ["children"] = new JArray(Entries(caseId).Where(e => (string)e["source"] != "wenshu")) },
            new JObject { ["name"] = "同步材料", ["children"] = new JArray(Entries(caseId).Where(e => (string)e["source"] == "wenshu")) });

        private JObject Topic(string topicId) =>
            Meetings().SelectMany(m => m["topics"] ?? new JArray()).Cast<JObject>().FirstOrDefault(t => (string)t["id"] == topicId);

        /// <summary>The material of the topic's case: local (uploaded or stored), wenshu (loaded) or ppt (slides).</summary>
        private JArray TopicMaterial(Request r, string kind)
        {
            var caseId = (string)Topic(r.Query("topicId"))?["caseId"];
            var entries = caseId == null ? Enumerable.Empty<JObject>() : Entries(caseId);
            return new JArray(entries.Where(e => kind == "ppt" ? ((string)e["type"]).StartsWith("ppt")
                : kind == "wenshu" ? (string)e["source"] == "wenshu" : (string)e["source"] != "wenshu"));
        }

        /// <summary>Removes the material with the ids given ("3,4"), its files too.</summary>
        private Reply DeleteMaterial(string ids)
        {
            var wanted = ids.Split(new[] { ',', '[', ']', '"', ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var deleted = new JArray();
            foreach (var dir in Directory.Exists(Data("dossier")) ? Directory.GetDirectories(Data("dossier")) : new string[0])
            {
                var index = Load(Path.Combine(dir, "index.json"), new JArray());
                foreach (var entry in index.Where(e => wanted.Contains((string)e["jzid"])).ToList())
                {
                    index.Remove(entry);
                    File.Delete(Path.Combine(dir, "files", entry["jzid"] + "_" + Safe((string)entry["file"])));
                    deleted.Add(entry["jzid"]);
                }
                Save(Path.Combine(dir, "index.json"), index);
            }
            return deleted.Count == 0 ? Error(404, "材料不存在：" + ids) : Ok(deleted);
        }

        private Reply PatchStatus(string caseId)
        {
            var index = Load(Data("dossier", caseId, "index.json"), new JArray());
            foreach (var entry in index)
                entry["status"] = 1;
            Save(Data("dossier", caseId, "index.json"), index);
            return Ok(index.Count);
        }

        private Reply PatchNote(string caseId)
        {
            var state = CaseById(caseId) == null ? -1 : 1;
            Save(Data("dossier", caseId, "patch.json"), new JObject { ["state"] = state, ["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
            return state == 1 ? Ok(state) : Error(404, "案件不存在：" + caseId);
        }

        /// <summary>The case's material can be downloaded once it has some and all of it is patched.</summary>
        private bool Downloadable(string caseId)
        {
            var entries = Entries(caseId).ToList();
            return entries.Count > 0 && entries.All(e => (int)e["status"] == 1);
        }

        private Reply StoreMaterial(Request r)
        {
            var body = BodyJson(r);
            var caseId = (string)body["caseInfoId"];
            if (CaseById(caseId) == null)
                return Error(404, "案件不存在：" + caseId);
            return Ok(AddEntry(caseId, (string)body["name"] ?? "material", null, "store", body));
        }

        /// <summary>Copies the case's documents from the court's document system (wenshu/&lt;case&gt;/) into its material, once.</summary>
        private Reply LoadFromWenshu(string caseId)
        {
            var dir = Data("wenshu", caseId);
            if (!Directory.Exists(dir))
                return Error(404, "文书系统中没有此案件：" + caseId);
            var known = Entries(caseId).Where(e => (string)e["source"] == "wenshu").Select(e => (string)e["file"]).ToList();
            var loaded = new JArray();
            foreach (var file in Directory.GetFiles(dir).OrderBy(f => f).Where(f => !known.Contains(Path.GetFileName(f))))
                loaded.Add(AddEntry(caseId, Path.GetFileName(file), File.ReadAllBytes(file), "wenshu"));
            return Ok(loaded);
        }

        // ---- meeting screen ----

        private IEnumerable<JObject> Meetings() =>
            Directory.Exists(Data("meetings"))
                ? Directory.GetFiles(Data("meetings"), "*.json").Select(f => JObject.Parse(File.ReadAllText(f)))
                : Enumerable.Empty<JObject>();

        private void SaveMeeting(JObject meeting) => Save(Data("meetings", (string)meeting["id"] + ".json"), meeting);

        private Reply CurrentMeeting(Request r)
        {
            var meeting = Meetings().FirstOrDefault(m => (string)m["courtId"] == Tail(r.Path) && (int)m["state"] == 1);
            return meeting == null
                ? Reply.Json(new JObject { ["success"] = 1, ["data"] = null, ["message"] = "法庭当前没有会议" })
                : Ok(new JObject { ["id"] = meeting["id"], ["status"] = meeting["state"], ["processTopic"] = meeting["processTopic"] });
        }

        /// <summary>The meeting as held, with who shares a file now.</summary>
        private JObject MeetingWithShare(string meetingId)
        {
            var meeting = Meetings().FirstOrDefault(m => (string)m["id"] == meetingId);
            if (meeting == null)
                return null;
            var share = Load(Data("shares", meetingId + ".json"), new JObject());
            meeting["sharerId"] = share["userId"] ?? "";
            meeting["sharerName"] = share["userName"] ?? "";
            return meeting;
        }

        private Reply Attendance(Request r)
        {
            var parts = r.Path.Split('/').Skip(4).Select(Uri.UnescapeDataString).ToArray();   // court, meeting, user
            var meeting = Meetings().FirstOrDefault(m => (string)m["id"] == parts[1] && (string)m["courtId"] == parts[0]);
            if (meeting == null)
                return Error(404, "会议不存在：" + parts[1]);
            var present = (JArray)(meeting["attendance"] ?? (meeting["attendance"] = new JArray()));
            if (!present.Any(u => (string)u == parts[2]))
                present.Add(parts[2]);
            SaveMeeting(meeting);
            return Ok(present);
        }

        /// <summary>A topic's details for a screen that has logged in (its token in the "token" header).</summary>
        private Reply TopicInfo(Request r)
        {
            var token = r.Http.Headers["token"];
            if (token == null || Load(Data("tokens.json"), new JObject())[token] == null)
                return Error(401, "未登录");
            var topic = Topic(r.Query("topicId"));
            return topic == null ? Reply.Json(new JObject { ["success"] = 1, ["data"] = null }) : Ok(topic);
        }

        private Reply StartShare(Request r)
        {
            var body = BodyJson(r);
            var meetingId = (string)body["meetingId"];
            if (!Meetings().Any(m => (string)m["id"] == meetingId))
                return Reply.Json(new { success = 1, message = "会议不存在：" + meetingId });
            var share = new JObject
            {
                ["courtId"] = body["courtId"], ["meetingId"] = meetingId, ["userId"] = body["userId"], ["userName"] = body["userName"],
                ["picString"] = body["file"], ["page"] = body["page"], ["fileName"] = body["fileName"], ["topicId"] = body["topicId"],
                ["jzId"] = body["jzId"], ["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            };
            Save(Data("shares", meetingId + ".json"), share);
            return Ok(share["time"]);
        }

        private Reply CancelShare(Request r)
        {
            var path = Data("shares", r.Query("meetingId") + ".json");
            var share = Load(path, (JObject)null);
            if (share == null || (string)share["userId"] != r.Query("userId"))
                return Ok("0");
            File.Delete(path);
            return Ok("1");
        }

        private Reply Vote(Request r)
        {
            var body = BodyJson(r);
            var topic = Meetings().SelectMany(m => m["topics"] ?? new JArray())
                .FirstOrDefault(t => (t["voteOptions"] ?? new JArray()).Any(o => (string)o["voteId"] == (string)body["voteId"]));
            if (topic == null)
                return Reply.Json(new { success = 1, message = "投票项不存在" });
            var path = Data("votes", (string)topic["id"] + ".json");
            var votes = Load(path, new JObject());
            foreach (var option in votes.Properties())
                ((JArray)option.Value).Where(u => (string)u == (string)body["userId"]).ToList().ForEach(u => u.Remove());
            var users = (JArray)(votes[(string)body["voteId"]] ?? (votes[(string)body["voteId"]] = new JArray()));
            users.Add(body["userId"]);
            Save(path, votes);
            return Ok(users.Count);
        }

        private JObject VoteList(string topicId)
        {
            var topic = Topic(topicId);
            if (topic == null)
                return null;
            var votes = Load(Data("votes", topicId + ".json"), new JObject());
            return new JObject
            {
                ["topicId"] = topicId,
                ["options"] = new JArray((topic["voteOptions"] ?? new JArray()).Select(o => new JObject
                {
                    ["voteId"] = o["voteId"], ["name"] = o["name"],
                    ["count"] = (votes[(string)o["voteId"]] ?? new JArray()).Count(), ["userIds"] = votes[(string)o["voteId"]] ?? new JArray()
                }))
            };
        }

        private JArray Signs(string meetingId, string userId) =>
            new JArray(Load(Data("signs", meetingId + ".json"), new JArray()).Where(s => userId == null || (string)s["userId"] == userId));

        /// <summary>sign/detail/queryOne/{topic}/{user}: that user's signature on the topic (data null when none).</summary>
        private Reply SignOfTopic(Request r)
        {
            var parts = r.Path.Split('/').Skip(4).Select(Uri.UnescapeDataString).ToArray();   // topic, user
            var meeting = Meetings().FirstOrDefault(m => (m["topics"] ?? new JArray()).Any(t => (string)t["id"] == parts[0]));
            var sign = meeting == null ? null : Signs((string)meeting["id"], parts[1]).FirstOrDefault(s => (string)s["topicId"] == parts[0]);
            return Ok(sign);
        }

        /// <summary>The topics a user signed in a meeting: as {topicIds:{user:[[topicId]]}} entries (the client takes
        /// the first item's first item), or as the records.</summary>
        private Reply SignedTopics(Request r, bool asTopicIds)
        {
            var parts = r.Path.Split('/').Reverse().Take(2).Reverse().Select(Uri.UnescapeDataString).ToArray();   // meeting, user
            var signs = Signs(parts[0], parts[1]);
            return Ok(asTopicIds
                ? new JArray(signs.Select(s => new JObject { ["topicIds"] = new JObject { [parts[1]] = new JArray { new JArray(s["topicId"]) } } }))
                : signs);
        }

        private Reply Transcript(Request r)
        {
            var path = Data("records", r.Query("topicId") + "_" + r.Query("type") + ".json");
            return File.Exists(path)
                ? Ok(new JObject { ["topicId"] = r.Query("topicId"), ["htmlContent"] = File.ReadAllText(path) })
                : Reply.Json(new JObject { ["success"] = 1, ["data"] = "" });
        }

        /// <summary>Articles whose law (and article number) the text names; with start/end a page of them.</summary>
        private Reply Legal(Request r)
        {
            var text = r.BodyText;
            var found = Load(Data("legal.json"), new JArray())
                .Where(a => text.Contains((string)a["lawName"] + (string)a["articleNo"]) || (!text.Contains("第") && text.Contains((string)a["lawName"])))
                .ToList();
            if (r.Query("start") == null)
                return Reply.Json(new JArray(found));
            int start = int.Parse(r.Query("start")), end = int.Parse(r.Query("end"));
            return Reply.Json(new JObject { ["total"] = found.Count, ["start"] = start, ["end"] = end, ["data"] = new JArray(found.Skip(start).Take(end - start)) });
        }

        // ---- evidence, projection, statistics ----

        /// <summary>Keeps the evidence video and names it "&lt;case&gt;-E&lt;n&gt;".</summary>
        private Reply Evidence(Request r)
        {
            var form = ParseForm(r);
            if (form.Files.Count == 0 || !form.Fields.TryGetValue("caseId", out var caseId) || CaseById(caseId) == null)
                return Reply.Json(new { code = "400001", message = "案件或证据文件缺失" });
            var data = new JArray();
            foreach (var file in form.Files)
            {
                var count = Directory.Exists(Data("evidence", caseId)) ? Directory.GetFiles(Data("evidence", caseId)).Length : 0;
                var name = $"{caseId}-E{count + 1}";
                var stored = name + Path.GetExtension(Encoding.UTF8.GetString(Convert.FromBase64String(file.Key)));
                Directory.CreateDirectory(Data("evidence", caseId));
                File.WriteAllBytes(Data("evidence", caseId, stored), file.Value);
                data.Add(new JObject { ["url"] = $"http://127.0.0.1:{Port}/evidence/{Uri.EscapeDataString(caseId)}/{Uri.EscapeDataString(stored)}", ["evidence"] = new JObject { ["name"] = name, ["handlerName"] = form.Fields["handlerName"] } });
            }
            return Reply.Json(new JObject { ["code"] = "000000", ["message"] = "取证成功", ["data"] = data });
        }

        /// <summary>screen/control merges the posted state into the court's screen; screen/status reads it.</summary>
        private Reply ScreenState(Request r, bool control)
        {
            var body = BodyJson(r);
            var path = Data("screens", (string)body["courtId"] + ".json");
            var state = Load(path, new JObject());
            if (control)
            {
                state.Merge(body);
                state["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                Save(path, state);
            }
            return Ok(state);
        }

        private Reply ShowEvidence(Request r)
        {
            var body = BodyJson(r);
            var path = Data("screens", (string)body["courtId"] + ".json");
            var state = Load(path, new JObject());
            state["evidence"] = body;
            Save(path, state);
            return Ok(body);
        }

        // ---- microphones and sound card ----

        private Reply Witness(Request r)
        {
            var body = BodyJson(r);
            Save(Data("mics", (string)body["courtId"] + ".witness.json"), body);
            return Ok(body);
        }

        /// <summary>
        /// Replaces the words of the type's glossary in the text (longest first). It cannot translate
        /// more: for a type it has no glossary of, it answers the text marked with the type. (The notes
        /// send {text, type}, the side panel {Text, Language}.)
        /// </summary>
        private Reply Translate(Request r)
        {
            var body = BodyJson(r);
            var type = (string)(body["type"] ?? body["Language"]);
            var text = (string)(body["text"] ?? body["Text"]) ?? "";
            if (string.IsNullOrEmpty(type))
                return Error(400, "没有翻译类型");
            var glossary = Load(Data("translations", type + ".json"), new JObject());
            if (!glossary.HasValues)
                return Text($"〔{type}〕{text}");
            foreach (var word in glossary.Properties().OrderByDescending(p => p.Name.Length))
                text = text.Replace(word.Name, (string)word.Value);
            return Text(text);
        }

        // ---- hot words ----

        /// <summary>The hot words of the case the body names (caseInfoId or caseId), else of the case on trial in
        /// the court it names, else of the court.</summary>
        private string HotWordPath(JObject body)
        {
            var courtId = (string)body["courtId"] ?? (string)body["Data"]?["courtId"];
            var caseId = (string)body["caseInfoId"] ?? (string)body["caseId"] ?? (courtId == null ? null : (string)OpenCase(courtId)?["caseInfoId"]);
            return Data("hotwords", (caseId ?? courtId ?? "unknown") + ".json");
        }

        private JObject HotWordRecord(JObject body) => Load(HotWordPath(body), new JObject());

        /// <summary>cmd (or type) "update" keeps the posted words (data or hotWords) as the case's hot words; any
        /// call answers what is held, under data and at the top (where the view models read it).</summary>
        private Reply HotWords(Request r)
        {
            var body = BodyJson(r);
            var record = HotWordRecord(body);
            if (((string)body["cmd"] ?? (string)body["type"]) == "update")
            {
                record["hotword"] = body["data"] ?? body["hotWords"];
                Save(HotWordPath(body), record);
            }
            var reply = (JObject)record.DeepClone();
            reply.Merge(new JObject { ["success"] = 0, ["code"] = "0", ["data"] = record });
            return Reply.Json(reply);
        }

        /// <summary>Merges the posted vocabulary fields (forceHotWord sends its words as "data").</summary>
        private Reply UpdateHotWords(JObject body, string dataField)
        {
            var record = HotWordRecord(body);
            foreach (var p in body.Properties().Where(p => p.Name != "caseInfoId" && p.Name != "caseId" && p.Name != "courtId"))
                record[p.Name == "data" && dataField != null ? dataField : p.Name] = p.Value;
            Save(HotWordPath(body), record);
            return Ok(record);
        }

        private Reply UploadHotwords(Request r)
        {
            var parts = r.Path.Split('/');   // /online/uploadHotwords/{court}/{case}
            var body = JToken.Parse(r.BodyText);
            Save(Data("hotwords", Uri.UnescapeDataString(parts[4]) + ".table.json"), new JObject { ["courtId"] = parts[3], ["words"] = body });
            return Ok(body.Count());
        }

        /// <summary>A WAV file for the text (one short tone per character, shorter as speed rises from 0 to 65535),
        /// kept under tts/ and served from there.</summary>
        private Reply Speech(Request r)
        {
            var text = (string)BodyJson(r)["text"];
            if (string.IsNullOrEmpty(text))
                return Error(400, "text为空");
            const int rate = 8000;
            var perChar = 1600 * 49152 / (16384 + ((int?)BodyJson(r)["speed"] ?? 32767));
            var samples = new byte[text.Length * perChar];
            for (var i = 0; i < samples.Length; i++)
                samples[i] = (byte)(128 + 60 * Math.Sin(2 * Math.PI * (300 + text[i / perChar] % 500) * i / rate));
            var wav = new MemoryStream();
            var w = new BinaryWriter(wav);
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples.Length); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate); w.Write((short)1); w.Write((short)8);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples.Length); w.Write(samples);
            var name = NewId() + ".wav";
            Directory.CreateDirectory(Data("tts"));
            File.WriteAllBytes(Data("tts", name), wav.ToArray());
            return Ok(new JObject { ["url"] = $"http://127.0.0.1:{Port}/tts/{name}", ["seconds"] = samples.Length / (double)rate });
        }

        /// <summary>Answers the version it holds to a logged-in client's patch test.</summary>
        private Reply PatchTest(Request r)
        {
            var body = BodyJson(r);
            if (Load(Data("tokens.json"), new JObject())[(string)body["token"] ?? ""] == null)
                return Error(401, "未登录");
            Record("archive", "patchtests", body);
            return Ok(Load(Data("version.json"), new JObject()));
        }

        private Reply ArchiveNumber(Request r)
        {
            var found = Cases().FirstOrDefault(c => (string)c["caseNo"] == Tail(r.Path));
            return found == null || found["tdh"] == null
                ? Error(404, "没有此案件的档案号")
                : Reply.Json(new JObject { ["code"] = "0", ["content"] = new JObject { ["tdh"] = found["tdh"], ["caseNo"] = found["caseNo"] } });
        }

        /// <summary>The case on trial in the court now (an open hearing it began).</summary>
        private JObject OpenCase(string courtId) =>
            Cases().FirstOrDefault(c => Load(Data("trials", (string)c["caseInfoId"] + ".json"), new JArray())
                .Any(t => t["endTime"].Type == JTokenType.Null && (string)t["courtId"] == courtId));

        /// <summary>The hearing open in the court: its case with the open trial's caseNums, trialSessionId and courtId; code "500" when there is none.</summary>
        private Reply CourtTrial(string courtId)
        {
            var found = OpenCase(courtId);
            if (found == null)
                return Reply.Json(new { code = "500", msg = "法庭没有正在进行的庭审：" + courtId });
            found.Merge(Load(Data("trials", (string)found["caseInfoId"] + ".json"), new JArray())
                .Last(t => t["endTime"].Type == JTokenType.Null && (string)t["courtId"] == courtId));
            return Ok(found);
        }

        // ---- the rest ----

        private Reply LogoutAccount(Request r)
        {
            var tokens = Load(Data("tokens.json"), new JObject());
            var mine = tokens.Properties().Where(p => (string)p.Value == (string)BodyJson(r)["userName"]).ToList();
            mine.ForEach(p => p.Remove());
            Save(Data("tokens.json"), tokens);
            return Ok(mine.Count);
        }

        /// <summary>pqxx/addToPqxx/{user}/{trial number}?ah={case}: puts the hearing on the schedule.</summary>
        private Reply Schedule(Request r)
        {
            var parts = r.Path.Split('/').Select(Uri.UnescapeDataString).ToArray();
            var entry = new JObject { ["userName"] = parts[3], ["serialNumber"] = int.Parse(parts[4]), ["ah"] = r.Query("ah") };
            var all = Load(Data("schedule.json"), new JArray());
            all.Add(entry);
            Save(Data("schedule.json"), all);
            return Ok(entry);
        }

        /// <summary>cases/{case}/macReadyToStore: the files named must all be in the case's material; the missing ones are refused.</summary>
        private Reply ReadyToStore(Request r)
        {
            var parts = r.Path.Split('/');
            if (parts.Length != 4 || parts[3] != "macReadyToStore")
                return Error(404, "no such path");
            var caseId = Uri.UnescapeDataString(parts[2]);
            var held = Entries(caseId).Select(e => (string)e["file"]).ToList();
            var missing = JArray.Parse(r.BodyText).Select(n => (string)n).Where(n => !held.Contains(n)).ToList();
            if (missing.Count > 0)
                return Error(400, string.Join(",", missing));
            var index = Load(Data("dossier", caseId, "index.json"), new JArray());
            foreach (var entry in index)
                entry["stored"] = true;
            Save(Data("dossier", caseId, "index.json"), index);
            return Ok(index.Count);
        }

        /// <summary>The court of a single-judge call: its JSON body's courtId, or the body itself (trial/suspend sends the bare id).</summary>
        private static string CourtOf(Request r)
        {
            var text = r.BodyText.Trim();
            return text.StartsWith("{") ? (string)JObject.Parse(text)["courtId"] : text;
        }

        // ---- configuration centre, monitor ----

        private JArray Profiles(string project)
        {
            var dir = Data("config", project);
            return new JArray((Directory.Exists(dir) ? Directory.GetDirectories(dir).OrderBy(d => d) : Enumerable.Empty<string>())
                .Select(d => Load(Path.Combine(d, "version.json"), new JObject())));
        }

        private Reply ConfigFile(Request r, string file)
        {
            var parts = r.Path.Split('/').Select(Uri.UnescapeDataString).ToArray();   // /ver|cfg/{project}/{version}
            var path = Data("config", parts[2], parts[3], file);
            return File.Exists(path) ? Reply.Json(JObject.Parse(File.ReadAllText(path))) : Error(404, "没有此版本：" + parts[3]);
        }

        private Reply MonitorUpload(Request r)
        {
            var form = ParseForm(r);
            if (form.Files.Count == 0)
                return Reply.Json(new { msg = "没有监控文件" }, 400);
            var file = form.Files[0];
            Directory.CreateDirectory(Data("monitor"));
            File.WriteAllBytes(Data("monitor", file.Key), file.Value);
            var lines = Encoding.UTF8.GetString(file.Value).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Length;
            return Reply.Json(new { msg = $"已接收{file.Key}，{lines}条" });
        }
    }
}
