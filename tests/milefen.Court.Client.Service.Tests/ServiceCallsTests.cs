/*
 * Exercises BusinessService's remaining calls, plus the configuration centre and monitor, against
 * the court server fixture. MeetingCourtFixture writes a meeting, signatures, transcript, laws,
 * devices, translations, versions and a case through Put before any test runs. Each test builds a
 * BusinessService on the fixture's Url, so its calls share that fixture's files, and what a call
 * writes is read back through court.Path_. Several tests set static client state
 * (ScreenConfigService, DataCenter.Instance.CurrentToken) that later calls depend on, and a few
 * spin up their own listener or use a free port with nothing behind it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Enums;
using Newtonsoft.Json.Linq;
using Xunit;

namespace milefen.Court.Client.Service.Tests
{
    /// <summary>The back end's holdings for the service layer's other calls: a meeting with a topic, signatures, transcripts, laws, devices, versions.</summary>
    public class MeetingCourtFixture : CourtServerFixture
    {
        /// <summary>
        /// The files written here are what the tests below read through the service, so the names
        /// and ids in them are tied to the assertions.
        /// </summary>
        public MeetingCourtFixture()
        {
            // Meeting m1's state 1 and processTopic t1 are what GetFirstLoginMeetInfo returns;
            // vote options v1 and v2 are the only ones VotingLink accepts.
            Put("meetings/m1.json", @"{""id"":""m1"",""courtId"":""court1"",""courtName"":""第一法庭"",""state"":1,""processTopic"":""t1"",
                ""userLst"":[{""userId"":""u1"",""userName"":""张法官""}],""happenTime"":""2024-05-01 09:00"",""caseReason"":""借款合同纠纷"",
                ""caseId"":""c1"",""userNames"":""张法官"",""judge"":""张法官"",""caseClerk"":""李书记员"",""shareResoucerId"":"""",
                ""clerkList"":[],""judgeList"":[""u1""],""recordState"":""0"",""recorderId"":"""",""recorderName"":"""",""modifyTime"":"""",
                ""recordTime"":"""",""flag"":2,""caseReasonId"":""r1"",""causeType"":""民事"",
                ""topics"":[{""id"":""t1"",""name"":""第一议题"",""status"":1,""voteState"":0,""caseId"":""c1"",
                            ""voteOptions"":[{""voteId"":""v1"",""name"":""同意""},{""voteId"":""v2"",""name"":""反对""}]}]}");
            // One signature only, for u1 on t1, so a query for u2 on that topic returns null.
            Put("signs/m1.json", @"[{""userId"":""u1"",""topicId"":""t1"",""image"":""aW1n"",""time"":""2024-05-01 10:00""}]");
            // Read by QueryMeetTransfrom("t1", 1); there is no t1_2, so asking for 2 returns null.
            Put("records/t1_1.json", @"{""paragraphs"":[""审判长：现在开庭。""]}");
            // Two laws: free text naming one article finds one row, and a query naming both laws
            // reports a total of 2.
            Put("legal.json", @"[{""lawName"":""民法典"",""articleNo"":""第六百六十七条"",""content"":""借款合同是借款人向贷款人借款……""},
                                  {""lawName"":""民事诉讼法"",""articleNo"":""第六十七条"",""content"":""当事人对自己提出的主张……""}]");
            // The document that LoadFromWenshu lists and that shows as the second branch of the
            // case tree.
            Put("wenshu/c1/起诉状.pdf", "complaint");
            Put("soundcards/court1.json", @"[{""mac"":""00:11:22:33:44:55"",""url"":""ws://127.0.0.1:9/card""}]");
            // Two voice sessions, so SearchVoices must pick k2 by the session id s2.
            Put("voices/court1.json", @"[{""sessionId"":""s1"",""keyGroup"":""k1""},{""sessionId"":""s2"",""keyGroup"":""k2""}]");
            // The word table TransMicLanguage applies word by word, keeping the spaces between the
            // words.
            Put("translations/ugcn.json", @"{""ياخشى"":""好"",""رەھمەت"":""谢谢""}");
            // The version PatchTest and PatchResult return, but only with a valid login token.
            Put("version.json", @"{""version"":""2.1.0"",""notes"":""修复""}");
            // Two config versions for the client app; only 1.0.1 holds a config.json, and 9.9.9
            // has none.
            Put("config/client/1.0.0/version.json", @"{""version"":""1.0.0""}");
            Put("config/client/1.0.1/version.json", @"{""version"":""1.0.1""}");
            Put("config/client/1.0.1/config.json", @"{""MQHost"":""tcp://127.0.0.1:61613""}");
            // Case c2 has an archive number, so QuerykdTdh succeeds for its case number and fails
            // for another.
            Put("cases/c2.json", @"{""caseInfoId"":""c2"",""caseNo"":""(2024)京0101民初2号"",""tdh"":""1100000000202400002""}");
        }
    }

    /// <summary>The service layer's other calls against the back-end stand-in.</summary>
    public class ServiceCallsTests : IClassFixture<MeetingCourtFixture>
    {
        private readonly MeetingCourtFixture court;
        /// <summary>
        /// Built per test over the one fixture, so files written by one test stay in place for the
        /// next in this class; tests keep to separate cases (c1, c2) so counts don't mix.
        /// </summary>
        private readonly BusinessService service;

        public ServiceCallsTests(MeetingCourtFixture court)
        {
            this.court = court;
            service = new BusinessService(court.Url);
        }

        /// <summary>
        /// Each file gets its own GUID-named folder, so equal names never collide and the exact
        /// name, which uploads report back, is kept.
        /// </summary>
        private string TempFile(string name, string content)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        /// <summary>
        /// Polls at most 100 times, 100 ms apart, about 10 s in all; on timeout it returns silently
        /// and the caller's next assertion reports the failure.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(100);
        }

        [Fact]
        public async Task DossierMaterial()
        {
            // Both uploads are reported by file name in order, with none failed.
            var uploaded = await service.UploadDossierMaterialAsync("c1", new[] { TempFile("判决书.pdf", "pdf"), TempFile("审理报告.pptx", "ppt") });
            Assert.Equal(new[] { "判决书.pdf", "审理报告.pptx" }, uploaded.success.Select(s => s.file));
            Assert.Empty(uploaded.failed);
            await service.UploadFile("c1", new[] { TempFile("证据目录.docx", "doc") });

            // Three files in all, page 2 of size 2: totalPage is 2 (3 / 2 rounded up) and the page
            // holds only the third file.
            var page = await service.QueryDossierByPagation("c1", 2, 2);
            Assert.Equal(3, page.totalSize);
            Assert.Equal(2, page.totalPage);
            Assert.Equal("证据目录.docx", page.pages.Single().file);

            Assert.Contains("起诉状.pdf", await service.LoadFromWenshu("c1"));
            // The first branch holds the three uploaded files; the second holds the court
            // document.
            var tree = service.QueryCaseTreeById("c1");
            Assert.Equal(3, tree[0]["children"].Count());
            Assert.Equal("起诉状.pdf", (string)tree[1]["children"][0]["file"]);
            Assert.Equal(3, (await service.QueryLocalTreeByTopicIdForMeeting("t1", ""))["data"].Count());
            Assert.Single((await service.QuerySycTreeByTopicIdForMeeting("t1", ""))["data"]);
            Assert.Equal("审理报告.pptx", (string)(await service.QueryMeetReport("t1"))["file"]);

            // The download state flips to true only after PatchStatusMaterial.
            Assert.False(await service.CaseDownloadState("c1"));
            await service.PatchStatusMaterial("c1");
            Assert.True(await service.CaseDownloadState("c1"));
            await service.PatchNote("c1");
            Assert.Equal(1, (int)(await service.GetPatchNoteResult("c1"))["data"]);

            // Stores a named entry and returns its jzid, which QueryCaseUrl then resolves back to
            // that entry.
            var stored = await service.GetCaseInfo(new { caseInfoId = "c1", name = "庭审提纲" });
            var jzid = (int)stored["data"]["jzid"];
            Assert.Equal("庭审提纲", (string)(await service.QueryCaseUrl(jzid))["data"]["file"]);

            var first = uploaded.success[0].jzid.ToString();
            Assert.NotNull(await service.DeledossierMaterial(first));
            Assert.Null(await service.DeledossierMaterial(first));   // already gone: the member's error path answers null
            Assert.Equal(4, (await service.QueryDossierByPagation("c1", 1, 10)).totalSize);
        }

        [Fact]
        public async Task MeetingScreen()
        {
            // These static settings stand for the signed-in user; the share calls below take the
            // sharer's name and id from them, since their arguments carry neither.
            ScreenConfigService.SessionId = (await service.Login("judge", "secret", 2000, 0)).Token.token;
            ScreenConfigService.MeetingId = "m1";
            ScreenConfigService.CourtId = "court1";
            ScreenConfigService.UserId = "u1";
            ScreenConfigService.UserName = "张法官";

            var current = await service.GetFirstLoginMeetInfo("court1");
            Assert.Equal(("m1", 1, "t1"), (current.MeetingId, current.State, current.TopicId));
            var meeting = await service.GetCoutrtMeetingInfo("court1");
            Assert.Equal(("第一法庭", "张法官", 2), (meeting.courtName, meeting.judge, meeting.flag));
            Assert.Equal("m1", (string)(await service.QueryMeetInfo("m1"))["id"]);
            Assert.Equal("第一议题", await service.QueryTopicInfo("t1"));
            Assert.Equal(1, await service.GetMeetingStatus("t1"));
            Assert.Equal(0, await service.QueryTopicInfoState("t1"));

            // Returns nothing and the write shows up later, so the meeting file is polled until it
            // names u2.
            service.SetMeetLoginInfo("court1", "m1", "u2");
            WaitFor(() => File.ReadAllText(court.Path_("meetings", "m1.json")).Contains("u2"));
            Assert.Contains("\"u2\"", File.ReadAllText(court.Path_("meetings", "m1.json")));

            Assert.True(await service.StartMeetShare("cGFnZQ==", "3", "判决书.pdf", "t1", "7"));
            Assert.Equal("张法官", (await service.QueryMeetShare("m1")).UserName);
            Assert.Equal("判决书.pdf", (await service.QueryScreenShareMsg("m1")).FileName);
            Assert.Equal("u1", (await service.GetCoutrtMeetingInfo("court1")).sharerId);
            // The first cancel ends the share; the second finds none and reports false.
            Assert.True(await service.CancelMeetingShare());
            Assert.Null(await service.QueryMeetShare("m1"));
            Assert.False(await service.CancelMeetingShare());

            // Votes: u1 v1, u2 v1, then u1 v2 moves u1's vote, and v9 is refused, leaving one vote
            // on each option.
            Assert.True(await service.VotingLink("court1", "u1", "v1"));
            Assert.True(await service.VotingLink("court1", "u2", "v1"));
            Assert.True(await service.VotingLink("court1", "u1", "v2"));   // a second vote replaces the first
            Assert.False(await service.VotingLink("court1", "u1", "v9"));
            var votes = (await service.QueryVoteResult("t1"))["options"];
            Assert.Equal(new[] { 1, 1 }, votes.Select(o => (int)o["count"]));

            Assert.Single((await service.QuerySignInfo("m1"))["signs"]);
            Assert.Equal("aW1n", (string)(await service.QuerySignatureResult("t1", "u1"))["image"]);
            Assert.Null(await service.QuerySignatureResult("t1", "u2"));
            Assert.Equal(new[] { "t1" }, await service.QueryTopicIds("m1", "u1"));
            Assert.Equal(new[] { "t1" }, await service.QuerySignatureResultHistoryList("m1", "u1"));

            Assert.Equal("审判长：现在开庭。", (string)(await service.QueryMeetTransfrom("t1", 1))["paragraphs"][0]);
            Assert.Null(await service.QueryMeetTransfrom("t1", 2));

            // The law and article number are picked out of free text.
            var laws = await service.QueryLegal("依据民法典第六百六十七条判决");
            Assert.Equal("第六百六十七条", (string)laws.Single()["articleNo"]);
            // Page 0 of size 1 reports total 2 but carries one row.
            var paged = (JObject)await service.QueryLegal("民法典 民事诉讼法", 0, 1);
            Assert.Equal(2, (int)paged["total"]);
            Assert.Single(paged["data"]);
        }

        [Fact]
        public async Task EvidenceProjectionAndStatistics()
        {
            var video = TempFile("取证.mp4", "video");
            // The folder of a fresh empty temp file, used as an empty target directory.
            var toPath = Path.GetDirectoryName(TempFile("x", ""));
            var evidence = new JObject
            {
                ["sourceFilePath"] = video, ["caseId"] = "c1", ["handlerCode"] = "h1", ["handlerName"] = "王法警",
                ["mimeType"] = "video/mp4", ["name"] = "取证", ["oldFileName"] = "取证.mp4", ["toPath"] = toPath
            };
            // The evidence file is copied under the name caseId-E1 with its extension, both to
            // toPath and to the server's evidence folder.
            Assert.Equal("000000", await service.QueryEvidence(evidence));
            Assert.Equal("video", File.ReadAllText(Path.Combine(toPath, "c1-E1.mp4")));
            Assert.Equal("video", File.ReadAllText(court.Path_("evidence", "c1", "c1-E1.mp4")));
            evidence["caseId"] = "none";
            // An unknown case makes the call throw with the evidence-service status.
            Assert.Equal(OpStatusType.证据取证服务异常, (await Assert.ThrowsAsync<RalraTecException>(() => service.QueryEvidence(evidence))).status);

            // Power set here is reported back by ProjectionScreenStatus, and shown evidence is
            // added to that same status.
            service.ProjectionScreenControl(new { courtId = "court1", screenId = "s1", power = "on" });
            Assert.Equal("on", (string)service.ProjectionScreenStatus(new { courtId = "court1" })["data"]["power"]);
            Assert.Contains("c1-E1", service.ShowEvidence(new { courtId = "court1", evidenceName = "c1-E1" }));
            Assert.Equal("c1-E1", (string)service.ProjectionScreenStatus(new { courtId = "court1" })["data"]["evidence"]["evidenceName"]);

            // Each upload answers with its running total, 1 on the first call against this
            // fixture.
            Assert.Equal(1, (int)(await service.UploadUserOperation(new { userId = "u1", operation = "Click" }))["total"]);
            Assert.Equal(1, (int)(await service.UploadPartternTime(new { userId = "u1", mode = "庭审", seconds = 30 }))["total"]);
            Assert.Equal(1, (int)service.UploadMacAddress(new { courtId = "court1", mac = "00:11:22:33:44:55" })["total"]);
            // The page HTML travels Base64-encoded and is stored decoded.
            var html = Convert.ToBase64String(Encoding.UTF8.GetBytes("<p>第1页</p>"));
            await service.UploadPageHtmlAndMark(new { caseId = "c1", pageHtml = new[] { html }, pagesMarks = new[] { new { page = "1", mark = "重点" } }, trialNum = "1", docType = "notes" });
            Assert.Equal("<p>第1页</p>", File.ReadAllText(court.Path_("pages", "c1", "1", "1.html")));
        }

        [Fact]
        public async Task MicrophonesAndSoundCard()
        {
            // Written once, then read by both GetMicrPhoneInfo2 and GetMicrPhoneInfo3.
            await service.PutMicrPhoneInfo("court1", new[] { new Microphone("m1", "审判长", "1") });
            Assert.Equal("审判长", (string)service.GetMicrPhoneInfo2("court1")[0]["micName"]);
            Assert.Equal("m1", (string)service.GetMicrPhoneInfo3("court1")[0]["micId"]);
            Assert.Equal(1, (int)(await service.MicRoleControl(new { courtId = "court1", operationType = 1 }))["data"]["operationType"]);
            Assert.Equal("00:11:22:33:44:55", (string)(await service.SoundCardUrl("court1"))[0]["mac"]);
            Assert.Equal("k2", (string)(await service.SearchVoices("court1", "s2"))["data"].Single()["keyGroup"]);
            Assert.Equal("好 谢谢", service.TransMicLanguage(new { text = "ياخشى رەھمەت", type = "ugcn" }));
        }

        [Fact]
        public async Task HotWordsFuzzyWordsSpeechVersionsAndArchive()
        {
            // The update command stores data as the case's hotword.
            var updated = await service.GetHotWordTrialMix(new { appId = "court200", caseInfoId = "c1", courtId = "court1", data = "借款,利息", cmd = "update" });
            Assert.Equal("借款,利息", (string)updated["data"]["hotword"]);
            await service.SyncHotWordsTrialMix(new { caseInfoId = "c1", courtId = "court1", foeHotword = "利率", dsrHotword = "张三,李四" });
            await service.SyncForceHotWordsTrialMix(new { caseInfoId = "c1", data = "本金" });
            // Answers with the dsrHotword list set just above.
            Assert.Equal("张三,李四", await service.SearchDefaultHotWordTrailMix(new { appId = "court200", caseInfoId = "c1", courtId = "court1", cmd = "update" }));
            var held = (await service.GetHotWordTrialMix(new { caseInfoId = "c1" }))["data"];
            // Case hotwords are kept in three separate fields, each set by its own call.
            Assert.Equal(("借款,利息", "利率", "本金"), ((string)held["hotword"], (string)held["foeHotword"], (string)held["forceHotword"]));
            // Without a caseInfoId the hotword is held for the court and fetched by court id.
            await service.SyncHotWordsTrialMix(new { courtId = "court1", hotword = "法院" });
            Assert.Equal("法院", (string)(await service.GetHotWordTrialMix("court1"))["data"]["hotword"]);
            // Answers with the number of words uploaded.
            Assert.Equal(2, (int)(await service.UploadHotwordsAsync("court1", "c1", new[] { "甲", "乙" }))["data"]);

            await service.UpdateFuzzyWords("c1", new { fuzzyWords = "原稿,原告" });
            Assert.Equal("原稿,原告", (string)(await service.GetFuzzyWords("court1", "c1"))["data"]["case"]["fuzzyWords"]);

            var speech = await service.GetTTSAudioUrl(new { text = "现在开庭" });
            var wav = new WebClient().DownloadData((string)speech["data"]["url"]);
            // The fetched audio must start with "RIFF", the WAV file header.
            Assert.Equal("RIFF", Encoding.ASCII.GetString(wav, 0, 4));

            // PatchTest uses the token held in DataCenter; a stale one makes it throw.
            DataCenter.Instance.CurrentToken = (await service.Login("judge", "secret", 2000, 0)).Token.token;
            Assert.Contains("2.1.0", await service.PatchTest("c1"));
            Assert.Equal("2.1.0", (string)(await service.PatchResult("{}"))["data"]["version"]);
            DataCenter.Instance.CurrentToken = "stale";
            await Assert.ThrowsAsync<WebException>(() => service.PatchTest("c1"));

            await service.QuerykdTdh("(2024)京0101民初2号");
            await Assert.ThrowsAsync<WebException>(() => service.QuerykdTdh("(2024)京0101民初1号"));   // no archive number
            Assert.Equal(1, (int)(await service.SaveContent("{\"caseNo\":\"(2024)京0101民初2号\"}"))["total"]);
            // Binds case c2 to court7, so the two lookups by court7 below return c2's number and
            // id.
            await service.BeginCasesTrial(new { caseInfoId = "c2", courtId = "court7" });
            Assert.Equal("(2024)京0101民初2号", await service.GetKDCaseNoAsync("court7"));
            Assert.Equal("c2", (string)(await service.GetTDWYCaseNoAsync("court7"))["data"]["caseInfoId"]);
        }

        [Fact]
        public void ConfigurationCentreAndMonitor()
        {
            var centre = new ConfigurationCenterService(court.Url, "client");
            // Both versions are listed, in order.
            Assert.Equal(new[] { "1.0.0", "1.0.1" }, centre.VersionList().Select(v => (string)v["version"]));
            Assert.Equal("1.0.1", (string)centre.UpdateInfo("1.0.1")["version"]);
            Assert.Equal("tcp://127.0.0.1:61613", (string)centre.ConfigurationInfo("1.0.1")["MQHost"]);
            Assert.Throws<WebException>(() => centre.ConfigurationInfo("9.9.9"));

            // The client starts the monitor with its FullLinkPath setting; every 5 s it writes what it
            // holds to Monitor/monitor<ticks>.json, and the send (every FileTimeInterval) uploads that file and deletes it.
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Monitor");
            // Old monitor files are removed first so a file from an earlier run cannot match the
            // search below.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            MonitorService.Start(court.Url + "monitor/upload");
            MonitorService.CacheData("{\"step\":1}");
            MonitorService.CacheData("{\"step\":2}");
            WaitFor(() => Directory.Exists(folder) && Directory.GetFiles(folder).Any(f => File.ReadAllText(f).Contains("step\":2")));
            // The one file holding the second cached entry, which must be gone after the send.
            var written = Directory.GetFiles(folder).Single(f => File.ReadAllText(f).Contains("step\":2"));
            MonitorService.SendFileData();
            WaitFor(() => !File.Exists(written));
            MonitorService.stop();
            Assert.False(File.Exists(written));
            // The uploaded file holds each cached entry on its own line, each ending in \n.
            Assert.Equal("{\"step\":1}\n{\"step\":2}\n", File.ReadAllText(court.Path_("monitor", Path.GetFileName(written))));
        }

        [Fact]
        public async Task TheOtherCalls()
        {
            // Logging out removes the token from tokens.json.
            var token = (string)service.Login(new { userName = "judge", passWord = "secret" })["token"];
            Assert.Equal(1, (int)service.LogoutCurrent(new { userName = "judge" })["data"]);
            Assert.Null(JObject.Parse(File.ReadAllText(court.Path_("tokens.json")))[token]);

            await service.uploadNotes(new Dictionary<string, string> { { "caseInfoId", "c2" } }, new[] { TempFile("笔录.html", "n") });
            // The stored note's URL ends with the case folder and the escaped file name.
            Assert.EndsWith("/notes/c2/" + Uri.EscapeDataString("笔录.html"), (string)(await service.QueryNotes(new { caseInfoId = "c2" }))["data"][0]["url"]);
            Assert.Equal(1, (int)(await service.CourtAnalysis(new { finishTime = "10:00", cost = 3 }))["total"]);
            // Only the existence of the server's client log file is checked.
            service.WriteLogToServer(new WriteLogToServerEntity());
            Assert.True(File.Exists(court.Path_("stats", "clientLogs.json")));
            await service.UploadLogFile(new[] { TempFile("client.log", "log") }, new Dictionary<string, string> { { "courtId", "court1" } });
            Assert.Equal("log", File.ReadAllText(court.Path_("logs", "court1", "client.log")));
            await service.UploadToKonwlage("t1", "", new Dictionary<string, string> { { "problem", "话筒无声" } }, new string[0]);
            Assert.Contains("话筒无声", File.ReadAllText(court.Path_("stats", "problems.json")));

            await service.AddScheduling("judge", 2, "(2024)京0101民初2号");
            // The scheduled serial number 2 comes back on the user's case list.
            Assert.Equal(2, (int)(await service.QueryCaseList(new { userName = "judge" }))["data"].Single()["serialNumber"]);
            await service.UploadHYCourtId(new { courtId = "court1", courtNo = "01", courtName = "第一法庭" });
            Assert.True(File.Exists(court.Path_("courts", "court1.json")));

            await service.UploadDossierMaterialAsync("c2", new[] { TempFile("a.wav", "a") });
            // Restoring succeeds when every name is held; with one unknown name it fails and names
            // that file.
            Assert.True((await service.ReStoreDossier("c2", new[] { "a.wav" })).Result);
            var refused = await service.ReStoreDossier("c2", new[] { "a.wav", "b.wav" });
            Assert.Equal((false, "b.wav"), (refused.Result, refused.FailedFileNameString));

            // The same sid runs through suspend and recover; once closed, suspending the court
            // throws.
            var sid = (string)(await service.BeginTrial("{\"courtId\":\"court5\"}"))["result"]["sid"];
            Assert.Equal(sid, (string)(await service.SuspendTrial("court5"))["result"]["sid"]);
            Assert.Equal(sid, (string)(await service.RecoveryTrial("{\"courtId\":\"court5\"}"))["result"]["sid"]);
            Assert.Equal("end", (string)(await service.CloseTrial("{\"courtId\":\"court5\"}"))["result"]["state"]);
            await Assert.ThrowsAsync<WebException>(() => service.SuspendTrial("court5"));
            Assert.Equal("甲", (string)(await service.HotWordTrial("{\"courtId\":\"court5\",\"words\":\"甲\"}"))["data"]["words"]);
        }

        [Fact]
        public async Task ADownServerEndsAsEachMemberSays()
        {
            // A free port with nothing listening, so every call on this service meets a refused
            // connection.
            var down = new BusinessService($"http://127.0.0.1:{CourtServerFixture.FreePort()}/");
            Assert.Equal(OpStatusType.服务连接异常, Assert.Throws<RalraTecException>(() => down.TestServerConnect()).status);
            service.TestServerConnect();
            // A meeting query's own service address serves that call alone: the court's stays for the next.
            await Assert.ThrowsAnyAsync<WebException>(() => service.QueryLocalTreeByTopicIdForMeeting("t1", $"http://127.0.0.1:{CourtServerFixture.FreePort()}/"));
            service.TestServerConnect();
            // Each member answers a down server in its own way: null, false, an empty meeting with
            // a null id, or an exception with the connection status.
            Assert.Null(await down.QueryDossierByPagation("c1", 1, 10));
            Assert.Null(await down.UploadDossierMaterialAsync("c1", new[] { TempFile("a.pdf", "a") }));
            Assert.False(await down.StartMeetShare("", "1", "a", "t1", "1"));
            Assert.Null((await down.GetCoutrtMeetingInfo("court1")).id);
            Assert.Null(await down.QueryCaseUrl(1));
            var mic = await Assert.ThrowsAsync<RalraTecException>(() => down.GetMicrPhoneInfo("court1"));
            Assert.Equal(OpStatusType.服务连接异常, mic.status);
        }

        /// <summary>The handler that finds a page's charset: a GET passes, a quoted meta charset is read, a reply with no content type passes.</summary>
        [Fact]
        public async Task TheCharsetHandlerReadsAQuotedMetaCharsetAndPassesBodilessMessages()
        {
            // The listener answers exactly two requests, matching the two GETs below; more
            // requests would leave a call waiting, fewer would leave the server task blocked.
            var site = $"http://127.0.0.1:{CourtServerFixture.FreePort()}/";
            var listener = new HttpListener();
            listener.Prefixes.Add(site);
            listener.Start();
            var serve = Task.Run(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    var context = listener.GetContext();
                    if (context.Request.Url.AbsolutePath == "/page")
                    {
                        // The content type carries no charset, so the handler must find it in the
                        // page's quoted meta tag.
                        context.Response.ContentType = "text/html";
                        var body = Encoding.UTF8.GetBytes("<html><head><meta charset=\"utf-8\"></head><body>现在开庭</body></html>");
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    context.Response.Close();
                }
            });
            // The handler type is not public, so it is created by reflection with non-public
            // constructors allowed.
            var handler = (System.Net.Http.HttpMessageHandler)Activator.CreateInstance(typeof(BusinessService).Assembly.GetType("milefen.Court.Client.Service.HtmlTextHandler"), true);
            using (var client = new System.Net.Http.HttpClient(handler))
            {
                var page = await client.GetAsync(site + "page");
                Assert.Equal("utf-8", page.Content.Headers.ContentType.CharSet);
                Assert.Contains("现在开庭", await page.Content.ReadAsStringAsync());
                // The empty reply has no body and no content type, and the handler passes it
                // without adding one.
                Assert.Null((await client.GetAsync(site + "empty")).Content.Headers.ContentType);
            }
            // Awaited so both requests are served before the listener stops.
            await serve;
            listener.Stop();
        }
    }
}
