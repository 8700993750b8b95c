using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Enums;
using Newtonsoft.Json.Linq;
using Xunit;

namespace milefen.Court.Client.Service.Tests
{
    /// <summary>The client's calls answered by the back-end stand-in.</summary>
    public class BackEndTests : IClassFixture<CourtServerFixture>
    {
        /// <summary>
        /// One server and data folder serve every test in this class, so state one test leaves,
        /// such as trials on c1, is there for the next.
        /// </summary>
        private readonly CourtServerFixture court;
        private readonly BusinessService service;

        public BackEndTests(CourtServerFixture court)
        {
            this.court = court;
            // xUnit builds a new instance per test, so each test gets its own client over the
            // shared server.
            service = new BusinessService(court.Url);
        }

        [Fact]
        public async Task LogInAndOut()
        {
            // A wrong password is expected back as a failed result with code "401" and a message,
            // not as an exception.
            var refused = await service.Login("judge", "wrong", 2000, 0);
            Assert.False(refused.Result);
            Assert.Equal("401", refused.Error.code);
            Assert.False(string.IsNullOrEmpty(refused.Error.msg));

            var login = await service.Login("judge", "secret", 2000, 0);
            Assert.True(login.Result);
            // The server keeps live tokens in tokens.json as token to user name, so reading the
            // file shows whether the login was recorded.
            var tokens = JObject.Parse(File.ReadAllText(court.Path_("tokens.json")));
            Assert.Equal("judge", (string)tokens[login.Token.token]);

            Assert.True(await service.Logout(login.Token.token));
            tokens = JObject.Parse(File.ReadAllText(court.Path_("tokens.json")));
            Assert.Null(tokens[login.Token.token]);
        }

        [Fact]
        public async Task FindACase()
        {
            // Both lookups are expected to give the same case for one case number.
            var found = await service.QueryCase("(2024)京0101民初1号");
            Assert.Equal("c1", (string)found["caseInfoId"]);
            Assert.Equal("借款合同纠纷", (string)found["caseName"]);
            Assert.Equal("c1", (string)(await service.QueryCaseByNo("(2024)京0101民初1号"))["caseInfoId"]);

            // An unknown case number raises rather than returning null, and carries the back-end
            // status, not the connection status a down server gives.
            var missing = await Assert.ThrowsAsync<RalraTecException>(() => service.QueryCase("(2024)京0101民初999号"));
            Assert.Equal(OpStatusType.后台服务异常, missing.status);
        }

        [Fact]
        public async Task BeginAndEndATrial()
        {
            var begun = await service.BeginCasesTrial(new { caseInfoId = "c1", courtId = "court1" });
            Assert.Equal(0, (int)begun["status"]);
            // A second begin while the first trial is still open answers status 1 instead of 0.
            var again = await service.BeginCasesTrial(new { caseInfoId = "c1", courtId = "court1" });
            Assert.Equal(1, (int)again["status"]);

            var ended = JObject.Parse(await service.EndTrial(new { caseInfoId = "c1", courtId = "court1", token = "t", caseNums = 1 }));
            Assert.Equal((string)begun["trialSessionId"], (string)ended["trialSessionId"]);

            // Last is the newest trial of the case, the one just ended.
            var trial = (await service.QueryCase("(2024)京0101民初1号"))["caseTrialList"].Last;
            Assert.Equal((string)begun["trialSessionId"], (string)trial["trialSessionId"]);
            Assert.NotEqual(JTokenType.Null, trial["endTime"].Type);

            // A meeting's hearing ends through cases/endTrial/{case}/{meeting}.
            var second = await service.BeginCasesTrial(new { caseInfoId = "c1", courtId = "court1" });
            Assert.Contains((string)second["trialSessionId"], await service.EndTrial("c1", "m1"));
        }

        [Fact]
        public async Task PanelTrialKeepsItsSession()
        {
            var param = new { appId = "court200", caseInfoId = "mix1", courtId = "court1", caseNo = "(2024)京0101民初2号", courtCode = "220", trialSessionId = "", sid = "", mac = "", caseNums = 1 };
            var begun = await service.BeginTrialMix(param);
            var sid = (string)begun["result"]["sid"];
            Assert.False(string.IsNullOrEmpty(sid));
            Assert.False(string.IsNullOrEmpty((string)begun["result"]["deputySid"]));

            // The sid from the begin must stay the same through suspend, recovery and end.
            Assert.Equal(sid, (string)(await service.SuspendTrialMix(param))["result"]["sid"]);
            Assert.Equal(sid, (string)(await service.RecoveryTrialMixAsync(param))["result"]["sid"]);
            Assert.Equal(sid, (string)(await service.EndTrialMixAsync(param))["result"]["sid"]);

            // After the end the server refuses a suspend; the client reports a back-end fault.
            var refused = await Assert.ThrowsAsync<RalraTecException>(() => service.SuspendTrialMix(param));
            Assert.Equal(OpStatusType.后台服务异常, refused.status);
        }

        [Fact]
        public async Task NotesAreUploadedAndStored()
        {
            // The note is written beside the data folder, not in it, so the stored copy can only
            // come from the upload.
            var note = Path.Combine(court.Folder, "..", Guid.NewGuid().ToString("N") + ".html");
            File.WriteAllText(note, "<p>笔录</p>");
            var map = new Dictionary<string, string> { { "caseInfoId", "c1" }, { "notesType", "1" }, { "sessionId", "s1" } };

            var answer = JObject.Parse(await service.uploadNotes(map, new[] { note }));

            Assert.Equal("0", (string)answer["code"]);
            Assert.Equal("<p>笔录</p>", File.ReadAllText(court.Path_("notes", "c1", Path.GetFileName(note))));
            // uploads.json lists upload records; Last is the one just made.
            var upload = JArray.Parse(File.ReadAllText(court.Path_("notes", "c1", "uploads.json"))).Last;
            Assert.Equal("1", (string)upload["fields"]["notesType"]);
            File.Delete(note);
        }

        [Fact]
        public async Task TemplatesAreListedAndDownloaded()
        {
            var list = await service.GetTemplates();
            Assert.Equal("庭审笔录.docx", (string)list["data"][0]["templateName"]);

            var target = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempFile", "Templates", "庭审笔录.docx");
            // DownloadTemplates is not awaited, so the file is polled for up to 100 × 100 ms = 10
            // s until it exists and is not empty.
            TemplateManager.DownloadTemplates(list);
            for (var i = 0; i < 100 && !(File.Exists(target) && new FileInfo(target).Length > 0); i++)
                Thread.Sleep(100);
            Assert.Equal("template body", File.ReadAllText(target));
        }

        [Fact]
        public async Task MicrophonesAreSavedReadAndRenamed()
        {
            var mics = new[] { new Microphone("m1", "审判长", "1"), new Microphone("m2", "书记员", "1") };
            await service.PutMicrPhoneInfo("court9", mics);

            var read = await service.GetMicrPhoneInfo("court9");
            Assert.Equal(new[] { "审判长", "书记员" }, read.Select(m => (string)m["micName"]));

            // RenameMicName is not awaited either, so the name is polled for up to 50 × 100 ms = 5
            // s; index 1 is m2 because the list reads back in saved order.
            service.RenameMicName("m2", "原告");
            for (var i = 0; i < 50 && (string)(await service.GetMicrPhoneInfo("court9"))[1]["micName"] != "原告"; i++)
                Thread.Sleep(100);
            Assert.Equal("原告", (string)(await service.GetMicrPhoneInfo("court9"))[1]["micName"]);
        }

        [Fact]
        public async Task AServerThatIsDownIsReportedAsAConnectionFault()
        {
            // Nothing listens on a port just handed out as free, so the call cannot connect.
            var down = new BusinessService($"http://127.0.0.1:{CourtServerFixture.FreePort()}/");
            var ex = await Assert.ThrowsAsync<RalraTecException>(() => down.QueryCase("(2024)京0101民初1号"));
            Assert.Equal(OpStatusType.服务连接异常, ex.status);
        }
    }
}
