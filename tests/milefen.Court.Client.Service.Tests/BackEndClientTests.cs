using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json.Linq;
using Xunit;

namespace milefen.Court.Client.Service.Tests
{
    /// <summary>The back-end paths the client (milefen.Court.Client) calls, with what its managers and view models send and read.</summary>
    public class BackEndClientTests : IClassFixture<CourtServerFixture>
    {
        private readonly CourtServerFixture court;
        private readonly BusinessService service;

        public BackEndClientTests(CourtServerFixture court)
        {
            this.court = court;
            service = new BusinessService(court.Url);
        }

        private static string TempFile(string name, byte[] content)
        {
            // A fresh subfolder per file lets the same file name be used more than once.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, content);
            return path;
        }

        private void Case(string id) => court.Put($"cases/{id}.json", $"{{\"caseInfoId\":\"{id}\",\"caseNo\":\"(2024)京0101民初{id}号\"}}");

        /// <summary>Fields of an upload as FileUpLoadService and CommonService send them.</summary>
        private static Dictionary<string, string> NoteFields(string caseNum, string notesType) => new Dictionary<string, string>
        {
            { "sessionId", "s" + caseNum }, { "courtId", "court1" }, { "caseInfoId", "n1" }, { "caseNum", caseNum }, { "notesType", notesType }, { "isArchive", "False" }
        };

        [Fact]
        public async Task NotesAndTheHearingsAudioOfEachTrialAreListedAndServed()
        {
            // Both trials upload their record under the same name; trial 1 also has the hearing's audio (3 s of 8 kHz WAV).
            var record = TempFile("upload_Summary.docx", new byte[0]);
            foreach (var trial in new[] { "1", "2" })
            {
                // The same path is rewritten for each trial, so the server must keep each upload
                // separately by trial.
                File.WriteAllText(record, $"第{trial}次庭审笔录");
                await service.uploadNotes(NoteFields(trial, "2"), new[] { record });
            }
            // 44-byte RIFF header plus 24000 data bytes. Offset 28 is the header's byte rate: 8000
            // bytes/s, so 24000 / 8000 = 3 s, the size asserted below.
            var wav = new byte[44 + 24000];
            Encoding.ASCII.GetBytes("RIFF").CopyTo(wav, 0);
            BitConverter.GetBytes(8000).CopyTo(wav, 28);
            await service.UploadNotes(NoteFields("1", "0"), new[] { TempFile("hearing.wav", wav) });

            // TrialNotesManager.GetNote's request; it takes the last of the type asked for.
            Func<string, Task<JToken>> note = async type => (await service.QueryNotes(new { courtId = "court1", caseInfoId = "n1", caseNums = 1, trialSessionId = "s1", notesType = type }))["data"].Last;
            var summary = await note("2");
            Assert.Equal("第1次庭审笔录", Encoding.UTF8.GetString(new WebClient().DownloadData((string)summary["url"])));
            var audio = await note("0");
            Assert.Equal(3, (int)audio["size"]);
            Assert.Equal(wav, new WebClient().DownloadData((string)audio["url"]));
            // With no notes of type "1" the data array is empty, and Last of an empty JArray is
            // null.
            Assert.Null(await note("1"));

            // The links MainViewModel.SendFilesUrl pushes to the host system.
            var link = court.Url + "thirdcommon/getNotesByCaseId?caseId=n1&trilNum={0}&type={1}";
            Assert.Equal("第2次庭审笔录", Encoding.UTF8.GetString(new WebClient().DownloadData(string.Format(link, 2, 2))));
            // A trial with no notes of the type asked for must answer with an HTTP error.
            Assert.Throws<WebException>(() => new WebClient().DownloadData(string.Format(link, 2, 1)));
        }

        [Fact]
        public async Task SpeechLastsAsTheTextAndItsSpeedSay()
        {
            Func<string, int, Task<byte[]>> speak = async (text, speed) =>
                new WebClient().DownloadData((string)(await service.GetTTSAudioUrl(new { text, speed }))["data"]["url"]);
            var normal = await speak("现在开庭", 32767);
            Assert.Equal("RIFF", Encoding.ASCII.GetString(normal, 0, 4));
            // Twice the characters must give twice the audio after the 44-byte header. A speed of
            // 65535 must give less audio than 32767.
            Assert.Equal(2 * (normal.Length - 44), (await speak("现在开庭请坐下来", 32767)).Length - 44);
            Assert.True((await speak("现在开庭", 65535)).Length < normal.Length);
        }

        [Fact]
        public async Task MicrophonesKeepTheirLanguage()
        {
            // The stored microphone carries a language. Putting it under another name must keep
            // that language by micId, and the new microphone has none.
            court.Put("mics/court3.json", "[{\"micId\":\"m-1-1\",\"micName\":\"审判长\",\"micType\":1,\"language\":\"uygur\"}]");
            await service.PutMicrPhoneInfo("court3", new[] { new Microphone("m-1-1", "原告", "1"), new Microphone("m-1-2", "被告", "1") });
            var mics = await service.GetMicrPhoneInfo("court3");
            Assert.Equal(("原告", "uygur"), ((string)mics[0]["micName"], (string)mics[0]["language"]));
            Assert.Null(mics[1]["language"]);
        }

        [Fact]
        public async Task APanelHearingAnswersWithAnEmptyMessage()
        {
            // MainViewModel.OpenCourt_Inner: a non-empty result.msg is a refusal.
            dynamic begun = await service.BeginTrialMix(new { appId = "court200", caseInfoId = "mix3", caseNO = "(2024)京0101民初3号", courtId = "court1", courtCode = "220", trialSessionId = "", sid = "", caseNums = 1, soundCardMac = "", micLanguage = "{}" });
            Assert.Equal("", begun.result.msg.ToString());
        }

        [Fact]
        public async Task TheHearingOpenInACourtIsFound()
        {
            // Before any trial is begun in the court, the code is "500".
            Assert.Equal("500", (string)(await service.GetTDWYCaseNoAsync("court4"))["code"]);
            Case("t4");
            var begun = await service.BeginCasesTrial(new { caseInfoId = "t4", courtId = "court4" });
            // MainViewModel.UploadHYCourtId reads data as the trial.
            var trial = (await service.GetTDWYCaseNoAsync("court4")).SelectToken("data").ToObject<TrialInfoObject>();
            Assert.Equal(("t4", (string)begun["trialSessionId"], 1, "court4"), (trial.CaseInfoId, trial.TrialSessionId, trial.CaseNums, trial.CourtId));
        }

        [Fact]
        public void MicrophoneSpeechIsTranslatedWhereTheServerCanAndMarkedWhereItCannot()
        {
            court.Put("translations/encn.json", "{\"good\":\"好\"}");
            Assert.Equal("好", service.TransMicLanguage(new { text = "good", type = "encn" }));
            // The side panel's form of the request; no Uyghur glossary is held.
            Assert.Equal("〔ugcn〕ياخشى", service.TransMicLanguage(new { Text = "ياخشى", Language = "ugcn" }));
        }

        [Fact]
        public async Task HotWordsAsTheViewModelsSendAndReadThem()
        {
            Case("h1");
            await service.BeginCasesTrial(new { caseInfoId = "h1", courtId = "court6" });
            // PersonalityConfigViewModel: add, the foe words (naming only the court), then its read.
            var added = await service.GetHotWordTrialMix(new { appId = "court200", caseInfoId = "h1", courtId = "court6", data = "借款,利息", cmd = "update" });
            // The request succeeds when the reply has no "error" property.
            Assert.Null(added.Property("error"));
            await service.SyncHotWordsTrialMix(new { courtId = "court6", foeHotword = "利率" });
            await service.SyncHotWordsTrialMix(new { caseInfoId = "h1", courtId = "court6", dsrHotword = "张三", personNameAuto = "李四" });
            dynamic held = await service.GetHotWordTrialMix(new { caseInfoId = "h1", caseNo = "", courtCode = "220", courtId = "court6" });
            Assert.Equal(("借款,利息", "利率"), ((string)held.hotword, (string)held.foeHotword));
            // PatchResultViewModel and ForeverPersonalityConfigViewModel name the case caseId.
            dynamic patch = await service.GetHotWordTrialMix(new { caseId = "h1", caseNo = "", courtNum = "220", courtId = "court6" });
            Assert.Equal("李四", (string)patch.personNameAuto);
            Assert.Equal("张三", await service.SearchDefaultHotWordTrailMix(new { appId = "court200", caseId = "h1", courtId = "court6", type = "update" }));
            // An update carrying hotWords replaces the case's hotword, as the read below checks.
            await service.GetHotWordTrialMix(new { appId = "court200", caseId = "h1", courtId = "court6", hotWords = "王五", type = "update" });
            Assert.Equal("王五", (string)(await service.GetHotWordTrialMix(new { caseInfoId = "h1" }))["hotword"]);
        }

        [Fact]
        public async Task CaseMaterialUploadAnswersItsDocuments()
        {
            var result = await service.UploadFiles("c1", new[] { TempFile("起诉状.pdf", Encoding.UTF8.GetBytes("complaint")), TempFile("空.txt", new byte[0]) });
            // CaseConfigViewModel: CasesObject reads data.caseDocmentList and data.failedFiles.
            var doc = new CaseDocment(result["data"]["caseDocmentList"].Single());
            // "complaint" is 9 UTF-8 bytes, so fileSize is "9". The empty file is reported in
            // failedFiles instead.
            Assert.Equal(("起诉状.pdf", "9"), (doc.file, doc.fileSize));
            Assert.Equal("空.txt", (string)result["data"]["failedFiles"]);
        }

        [Fact]
        public async Task AudioMaterialArrivesInChunks()
        {
            // As CaseConfigViewModel.UploadAudio sends a file: chunks (type 0, then 1) passing on filePath, then type 2.
            var audio = Enumerable.Range(0, 25).Select(i => (byte)i).ToArray();
            JObject result = null;
            foreach (var offset in new[] { 0, 10, 20, audio.Length })
            {
                var last = offset == audio.Length;
                result = await service.UploadAudios(new
                {
                    caseId = "c1", fileName = "庭审录音.mp3", fileSize = (long)audio.Length,
                    fileData = last ? "" : Convert.ToBase64String(audio, offset, Math.Min(10, audio.Length - offset)),
                    filePath = result == null ? "" : (string)result["filePath"],
                    type = last ? 2 : offset > 0 ? 1 : 0
                });
                Assert.Equal(1, (int)result["success"]);
            }
            Assert.Equal(audio, new WebClient().DownloadData((string)result["data"]["url"]));

            // A chunk naming an unknown filePath must be refused with success 0.
            var stray = await service.UploadAudios(new { caseId = "c1", fileName = "x.mp3", fileSize = 1L, fileData = "AA==", filePath = "none", type = 1 });
            Assert.Equal(0, (int)stray["success"]);
        }

        [Fact]
        public async Task FeedbackIsKeptWithItsAttachments()
        {
            // UserCenterViewModel.Commit: success is code "0".
            var fields = new Dictionary<string, string> { { "problemDescribe", "话筒没有声音" }, { "tel", "123" }, { "account", "niming" } };
            var answer = JObject.Parse(await service.UploadUserFiles(fields, new List<string> { TempFile("截图.png", Encoding.UTF8.GetBytes("png")) }));
            Assert.Equal("0", (string)answer["code"]);
            // Feedback entries are appended, so the last one is this test's.
            var kept = JArray.Parse(File.ReadAllText(court.Path_("feedback", "feedback.json"))).Last;
            Assert.Equal("话筒没有声音", (string)kept["fields"]["problemDescribe"]);
            // Attachments are kept in a folder named by the reply's data.
            Assert.Equal("png", File.ReadAllText(court.Path_("feedback", (string)answer["data"], "截图.png")));
        }
    }
}
