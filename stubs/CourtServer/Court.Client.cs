// Stand-in for the court back end: the paths the client (milefen.Court.Client) calls whose answers it reads in its own
// way (the notes of a trial, the hearing's audio, chunked audio material, feedback). What it holds
// besides Court.cs's and Court.More.cs's:
//   notes/<case>/<trial>/<file>   notes uploaded with their trial number (caseNum); notesType 0 is the
//                                 hearing's audio, 1 the full transcript, 2 the summary record, 3 and 4
//                                 their HTML pages (notes/<case>/uploads.json records each upload)
//   dossier/<case>/uploading/     audio material arriving in chunks, until its last chunk makes it material
//   feedback/feedback.json, feedback/<n>/   the users' feedback and its attachments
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
        partial void RegisterClientRoutes()
        {
            Route("POST", "/caseInfo/notesList", r => Ok(new JArray(Notes((string)BodyJson(r)["caseInfoId"], (string)BodyJson(r)["caseNums"], (string)BodyJson(r)["notesType"]))));
            Route("GET", "/notes/*", r => ServeFile("notes", r.Path.Substring("/notes/".Length)));
            Route("GET", "/thirdcommon/getNotesByCaseId", NoteOfTrial);
            Route("POST", "/caseInfo/notes/upload", AudioChunk);
            Route("POST", "/caseInfo/files/uploads", Feedback);
        }

        /// <summary>
        /// The notes held for a case, oldest upload first, of one trial and one type when these are given
        /// (an upload that names no trial belongs to every trial): {notesType, caseNum, time, url, size}.
        /// size is the length in seconds of a WAV (the player's length of the hearing's audio), else bytes.
        /// </summary>
        private IEnumerable<JObject> Notes(string caseId, string trial, string type) =>
            from upload in Load(Data("notes", caseId, "uploads.json"), new JArray())
            let num = (string)upload["fields"]?["caseNum"]
            let notesType = (string)upload["fields"]?["notesType"]
            where (trial == null || string.IsNullOrEmpty(num) || num == trial) && (type == null || notesType == type)
            from name in upload["files"].Select(f => (string)f)
            let parts = string.IsNullOrEmpty(num) ? new[] { caseId, name } : new[] { caseId, num, name }
            let path = Data(new[] { "notes" }.Concat(parts).ToArray())
            where File.Exists(path)
            select new JObject
            {
                ["notesType"] = notesType,
                ["caseNum"] = num,
                ["time"] = upload["time"],
                ["url"] = $"http://127.0.0.1:{Port}/notes/" + string.Join("/", parts.Select(Uri.EscapeDataString)),
                ["size"] = Size(path)
            };

        private static long Size(string path)
        {
            using (var file = File.OpenRead(path))
            {
                var head = new byte[44];
                var wav = file.Read(head, 0, 44) == 44 && Encoding.ASCII.GetString(head, 0, 4) == "RIFF" && BitConverter.ToInt32(head, 28) > 0;
                return wav ? (file.Length - 44) / BitConverter.ToInt32(head, 28) : file.Length;
            }
        }

        /// <summary>thirdcommon/getNotesByCaseId?caseId&amp;trilNum&amp;type: the file of the trial's latest note of that type
        /// (the links the client pushes to the host system).</summary>
        private Reply NoteOfTrial(Request r)
        {
            var note = Notes(r.Query("caseId"), r.Query("trilNum"), r.Query("type")).LastOrDefault();
            return note == null
                ? Error(404, $"没有此笔录：{r.Query("caseId")} 第{r.Query("trilNum")}次 类型{r.Query("type")}")
                : ServeFile("notes", new Uri((string)note["url"]).AbsolutePath.Substring("/notes/".Length));
        }

        /// <summary>
        /// Audio material in chunks {caseId, fileName, fileSize, fileData (Base64), filePath, type}: type 0
        /// starts a file, 1 adds to the one filePath names, 2 ends it and the whole file becomes material of
        /// the case. Answers {success: 1, filePath}, or success 0 and a message.
        /// </summary>
        private Reply AudioChunk(Request r)
        {
            var body = BodyJson(r);
            var caseId = (string)body["caseId"];
            var type = (int?)body["type"];
            var filePath = type == 0 ? NewId() : (string)body["filePath"] ?? "";
            var path = Data("dossier", caseId, "uploading", filePath);
            if (type == null || (type != 0 && !File.Exists(path)))
                return Reply.Json(new { success = 0, filePath, message = "没有正在上传的文件：" + filePath });
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var data = Convert.FromBase64String((string)body["fileData"] ?? "");
            using (var file = new FileStream(path, type == 0 ? FileMode.Create : FileMode.Append))
                file.Write(data, 0, data.Length);
            if (type != 2)
                return Reply.Json(new { success = 1, filePath });
            var content = File.ReadAllBytes(path);
            File.Delete(path);
            if (content.Length != ((long?)body["fileSize"] ?? content.Length))
                return Reply.Json(new { success = 0, filePath, message = $"文件不完整：收到{content.Length}字节，应为{body["fileSize"]}字节" });
            var entry = AddEntry(caseId, (string)body["fileName"], content, "local", new JObject { ["fileSize"] = content.Length });
            return Reply.Json(new JObject { ["success"] = 1, ["filePath"] = filePath, ["data"] = entry });
        }

        /// <summary>A user's feedback (its form fields, e.g. problemDescribe, tel, account) and its attachments: {code "0", data: its number}.</summary>
        private Reply Feedback(Request r)
        {
            var form = ParseForm(r);
            var all = Load(Data("feedback", "feedback.json"), new JArray());
            var id = (all.Count + 1).ToString();
            foreach (var file in form.Files)
            {
                Directory.CreateDirectory(Data("feedback", id));
                File.WriteAllBytes(Data("feedback", id, Path.GetFileName(file.Key)), file.Value);
            }
            all.Add(new JObject
            {
                ["id"] = id,
                ["fields"] = JObject.FromObject(form.Fields),
                ["files"] = new JArray(form.Files.Select(f => Path.GetFileName(f.Key))),
                ["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
            });
            Save(Data("feedback", "feedback.json"), all);
            return Reply.Json(new { code = "0", message = "反馈已提交", data = id });
        }
    }
}
