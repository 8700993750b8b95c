using System;
using Apache.NMS;
using Apache.NMS.ActiveMQ;
using Apache.NMS.Util;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Mvvm.POCO;
using DevExpress.Utils.MVVM;
using milefen.Court.Client.Events;
using milefen.Court.Client.Messages;
using milefen.Court.Client.Service;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Local;
using milefen.Court.Client.Service.MQ;
using milefen.Court.Client.Views;
using Newtonsoft.Json.Linq;
using Xunit;

namespace milefen.Court.Client.Tests
{
    /// <summary>
    /// The side panels' view models (issue 14) as the client makes them, with the services Program
    /// registers, the hearing's case as the current principal and a CourtServer on a free port.
    /// Their file dialogs can't be driven here, so the chosen files are handed on where the dialog would.
    /// </summary>
    public class PanelsTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "panels-" + Guid.NewGuid().ToString("N"));
        private readonly CourtServer.Server court;
        private readonly EventAggregator events = new EventAggregator();
        private readonly List<string> notices = new List<string>();

        public PanelsTests()
        {
            int port;
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            court = new CourtServer.Server(port, Path.Combine(dir, "court"));
            court.Start();
            ConfigurationService.ControlCenterURL = $"http://127.0.0.1:{port}/";
            ConfigurationService.CourtId = "P" + Guid.NewGuid().ToString("N").Substring(0, 8);
            ConfigurationService.CourtCode = "PC";
            MVVMContext.RegisterDefaultService(events);
            events.Subscribe<NotificationMessage>(n => { lock (notices) notices.Add(n.Text); });
            Thread.CurrentPrincipal = new LoginPrincipal { TrialInfo = new TrialInfoObject { CaseInfoId = "C1", CaseNo = "(2026)1号", TrialCode = "T7" } };
        }

        public void Dispose()
        {
            court.Stop();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        private JObject Held(params string[] path)
        {
            var file = Path.Combine(new[] { dir, "court" }.Concat(path).ToArray());
            try { return JObject.Parse(File.ReadAllText(file)); }
            catch (Exception ex) when (ex is IOException || ex is Newtonsoft.Json.JsonException) { return new JObject(); } // not there yet, or being written
        }

        private static bool Answers(int port)
        {
            try { using (new TcpClient("127.0.0.1", port)) return true; }
            catch (SocketException) { return false; }
        }

        private static void Script(string name)
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "ActiveMQ", name))) dir = Path.GetDirectoryName(dir);
            using (var p = Process.Start(new ProcessStartInfo("bash", Path.Combine(dir, "stubs", "ActiveMQ", name)) { UseShellExecute = false }))
            {
                Assert.True(p.WaitForExit(90000), name + " did not finish");
                Assert.Equal(0, p.ExitCode);
            }
        }

        private static void WaitFor(Func<bool> done, string what)
        {
            var deadline = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < deadline) { Application.DoEvents(); Thread.Sleep(100); }
            Assert.True(done(), what);
        }

        [Fact]
        public async System.Threading.Tasks.Task TheCaseHotWordsComeFromTheServerWhenTheHearingLoadsAndEveryChangeIsSyncedAndSaved()
        {
            Directory.CreateDirectory(Path.Combine(dir, "court", "hotwords"));
            File.WriteAllText(Path.Combine(dir, "court", "hotwords", "C1.json"), "{\"hotword\":\"原告,被告\",\"foeHotword\":\"误词\"}");
            var inserted = new List<string>();
            events.Subscribe<InsertTextMessage>(m => inserted.Add(m.Text));
            var vm = ViewModelSource.Create<PersonalityConfigViewModel>();

            events.Notify(new DoInitializationMessage());
            WaitFor(() => vm.HotWords.Count == 3, "the case's hot words were not listed");
            Assert.Equal(new[] { "原告", "被告", "误词" }, vm.HotWords.Select(w => w.Hotword));
            Assert.True(vm.HotWords[2].IsFoeHotword);

            // An imported .txt gives its trimmed, distinct, non-blank lines (Import adds them space-joined).
            var txt = Path.Combine(dir, "词.txt");
            File.WriteAllText(txt, " 鉴定人 \r\n\r\n鉴定人\r\n书记员\r\n", System.Text.Encoding.UTF8);
            var read = typeof(PersonalityConfigViewModel).GetMethod("ReadText", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal(new[] { "鉴定人", "书记员" }, (List<string>)read.Invoke(vm, new object[] { txt }));

            // A word already held is refused with its message; the new one is added, synced and saved.
            vm.Add("证人 原告");
            Assert.Contains("原告 已经存在！", notices);
            await vm.SaveHotWords();
            Assert.Contains("证人", (string)Held("hotwords", "C1.json")["hotword"]);
            Assert.Contains("证人", HotWordManager.GetHotText());

            vm.BringToFront("证人");
            await vm.Change("被告", "被告人");
            await vm.Remove("原告");
            Assert.Equal(new[] { "证人", "被告人", "误词" }, vm.HotWords.Select(w => w.Hotword));
            Assert.Equal("证人,被告人,误词", (string)Held("hotwords", "C1.json")["hotword"]);

            vm.ToFoeHotword("被告人");
            WaitFor(() => (string)Held("hotwords", "C1.json")["foeHotword"] == "被告人,误词", "the foe word was not synced");

            // F1 inserts the first word and keeps it as a force word on the server.
            events.Notify(new KeyboardHookMessage { Key = Keys.F1 });
            Assert.Equal("证人", inserted.Last());
            WaitFor(() => (string)Held("hotwords", "C1.json")["forceHotword"] == "证人", "the force word was not synced");
        }

        [Fact]
        public void TheTrainedHotWordsAreShownAndTheKeptOnesGoUpWithTheCaseHotWords()
        {
            Directory.CreateDirectory(Path.Combine(dir, "court", "hotwords"));
            File.WriteAllText(Path.Combine(dir, "court", "hotwords", "C1.json"), "{\"hotword\":\"原告\",\"personNameAuto\":\"张三,李四\",\"placeNameAuto\":\"北京\"}");
            var personality = ViewModelSource.Create<PersonalityConfigViewModel>();
            var caseConfig = ViewModelSource.Create<CaseConfigViewModel>();
            events.Notify(new DoInitializationMessage());
            WaitFor(() => personality.HotWords.Count == 1, "the case's hot words were not listed");

            string kept;
            using (var view = new PatchResultView())
            {
                WaitFor(() => view.HotWord != "", "the trained words were not shown");
                kept = view.HotWord;
            }
            Assert.Equal("张三,李四,北京", kept);
            caseConfig.SendPatchResultMessage(kept);
            WaitFor(() => (string)Held("hotwords", "C1.json")["hotword"] == "原告,张三,李四,北京", "the trained words were not sent on");
            WaitFor(() => HotWordManager.GetHotText() == "原告,张三,李四,北京", "the trained words were not saved");
        }

        [Fact]
        public async System.Threading.Tasks.Task FeedbackWithAttachmentsReachesTheServerAndTheLimitsAreRefusedWithTheirMessages()
        {
            Directory.CreateDirectory(dir);
            var files = Enumerable.Range(1, 4).Select(i => Path.Combine(dir, i + ".txt")).ToArray();
            foreach (var f in files) File.WriteAllText(f, "附件" + f);
            var big = Path.Combine(dir, "big.txt");
            File.WriteAllBytes(big, new byte[11 * 1024 * 1024]);
            var vm = ViewModelSource.Create<UserCenterViewModel>();
            var check = typeof(UserCenterViewModel).GetMethod("CheckValidate", BindingFlags.NonPublic | BindingFlags.Instance);
            Func<string[], bool> choose = chosen => (bool)check.Invoke(vm, new object[] { chosen });

            Assert.False(choose(files));
            Assert.Equal("最多可以导入3个文件,已达上限!", vm.ErrorText);
            Assert.False(choose(new[] { big }));
            Assert.Equal("最多可以导入文件大小为10M,现已达到上限!", vm.ErrorText);
            Assert.True(choose(files.Take(2).ToArray()));
            foreach (var f in files.Take(2)) vm.CaseDocments.Add(f);

            vm.Description = new string('问', 600);
            vm.Phone = "13800000000";
            await vm.Commit();
            Assert.True(vm.IsSuccess, vm.ErrorText);
            var sent = (JObject)JArray.Parse(File.ReadAllText(Path.Combine(dir, "court", "feedback", "feedback.json")))[0];
            Assert.Equal(500, ((string)sent["fields"]["problemDescribe"]).Length);
            Assert.Equal(new[] { "1.txt", "2.txt" }, sent["files"].Select(f => (string)f));
            Assert.Equal(File.ReadAllText(files[1]), File.ReadAllText(Path.Combine(dir, "court", "feedback", "1", "2.txt")));
        }

        [Fact]
        public async System.Threading.Tasks.Task ThePersonVocabularyIsListedFromTheCaseHotWordsAndKeepsItsAdditions()
        {
            Directory.CreateDirectory(Path.Combine(dir, "court", "hotwords"));
            File.WriteAllText(Path.Combine(dir, "court", "hotwords", "C1.json"), "{\"personName\":\"张三\",\"personNameAuto\":\"李四,李四\",\"placeName\":\"北京\"}");
            ViewModelSource.Create<PersonalityConfigViewModel>();
            var persons = ViewModelSource.Create<ForeverPersonalityConfigViewModel>();
            persons.EnumType = EnumHelper.HotwordsEunmType.PersonName;
            events.Notify(new DoInitializationMessage());
            WaitFor(() => persons.HotWords.Count == 2, "the person names were not listed");
            Assert.Equal(new[] { ("张三", false), ("李四", true) }, persons.HotWords.Select(w => (w.Hotword, w.IsAuto)));
            await persons.Add("王五");
            Assert.Equal("王五", persons.HotWords.Last().Hotword);
        }

        [Fact]
        public void TheLitigantAndBystanderPagesAreTheSettingsAddressesWithTheTrialCode()
        {
            // The tests run with the client's settings (App.config).
            var settings = System.Configuration.ConfigurationManager.AppSettings;
            var vm = ViewModelSource.Create<AuthenticationViewModel>();
            vm.InitWeb();
            WaitFor(() => vm.BystanderUrl != null, "the pages' addresses were not made");
            Assert.Equal(settings["LitigantUrl"] + "T7", vm.LitigantUrl.ToString());
            Assert.Equal(settings["BystanderUrl"] + "T7", vm.BystanderUrl.ToString());
        }

        [Fact]
        public void TheCaseEarlierSummaryRecordsAreListed()
        {
            var court = Path.Combine(dir, "court");
            foreach (var d in new[] { "cases", "trials", Path.Combine("notes", "C1", "1") }) Directory.CreateDirectory(Path.Combine(court, d));
            File.WriteAllText(Path.Combine(court, "cases", "C1.json"), "{\"caseInfoId\":\"C1\",\"caseNo\":\"(2026)1号\"}");
            File.WriteAllText(Path.Combine(court, "trials", "C1.json"), "[{\"caseInfoId\":\"C1\",\"caseNums\":1}]");
            File.WriteAllText(Path.Combine(court, "notes", "C1", "uploads.json"), "[{\"fields\":{\"caseNum\":\"1\",\"notesType\":\"2\"},\"files\":[\"summary.docx\"]}]");
            File.WriteAllText(Path.Combine(court, "notes", "C1", "1", "summary.docx"), "笔录");
            var vm = ViewModelSource.Create<AssistEditViewModel>();
            vm.DownloadFile();
            WaitFor(() => vm.SummaryUrl.Count == 1, "the earlier record was not listed");
            Assert.EndsWith("/notes/C1/1/summary.docx", vm.SummaryUrl[0]);
        }

        [Fact]
        public async System.Threading.Tasks.Task CaseMaterialGoesUpWholeOrInChunksAndAFileOverTheLimitIsRefused()
        {
            Directory.CreateDirectory(dir);
            string doc = Path.Combine(dir, "起诉状.pdf"), audio = Path.Combine(dir, "庭审.mp3"), huge = Path.Combine(dir, "huge.mp4");
            File.WriteAllText(doc, "起诉状");
            var sound = new byte[25 * 1024 * 1024 + 7];
            new Random(1).NextBytes(sound);
            File.WriteAllBytes(audio, sound);
            using (var f = new FileStream(huge, FileMode.Create)) f.SetLength(6L * 1024 * 1024 * 1024);
            var vm = ViewModelSource.Create<CaseConfigViewModel>();
            Func<string, object[], object> call = (name, args) =>
                typeof(CaseConfigViewModel).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, args);

            Assert.False((bool)call("checkValidate", new object[] { new[] { doc, huge } }));
            Assert.Contains("单个文件大小不可超过5G，请重新导入!", notices);
            Assert.True((bool)call("checkValidate", new object[] { new[] { doc, audio } }));
            await (System.Threading.Tasks.Task)call("upLoadDoc", new object[] { new[] { doc } });
            Assert.Equal(1, await (System.Threading.Tasks.Task<int>)call("UploadAudio", new object[] { new List<string> { audio } }));
            var held = Path.Combine(dir, "court", "dossier", "C1", "files");
            Assert.Equal("起诉状", File.ReadAllText(Path.Combine(held, "1_起诉状.pdf")));
            Assert.Equal(sound, File.ReadAllBytes(Path.Combine(held, "2_庭审.mp3")));
        }

        [Fact]
        public void AfterAnUploadTheCaseMaterialListIsRefreshedOnTheCourtsPsTopic()
        {
            bool brokerStartedHere = !Answers(61613);
            if (brokerStartedHere) Script("start.sh");
            var mq = new ActiveMQMessageService();
            var connection = new ConnectionFactory("tcp://127.0.0.1:61613").CreateConnection();
            try
            {
                mq.Open("tcp://127.0.0.1:61613");
                MVVMContext.RegisterDefaultService(mq);
                ConfigurationService.IsInitCourtId = true;
                var vm = ViewModelSource.Create<CaseConfigViewModel>();
                var got = new System.Collections.Concurrent.BlockingCollection<string>();
                var session = connection.CreateSession();
                session.CreateConsumer(SessionUtil.GetDestination(session, "topic://" + ConfigurationService.CourtId + "PS")).Listener += m => got.Add(((ITextMessage)m).Text);
                connection.Start();
                string text = null;
                for (int i = 0; i < 10 && text == null; i++)
                {
                    vm.SendRefreshListMessage();
                    got.TryTake(out text, 1000);
                }
                Assert.Equal(("Communication", "C1"), ((string)JObject.Parse(text)["messageType"], (string)JObject.Parse(text)["messageMap"]["CommunicationContent"]));
            }
            finally
            {
                ConfigurationService.IsInitCourtId = false;
                connection.Close();
                mq.Close();
                if (brokerStartedHere) Script("stop.sh");
            }
        }

        [Fact]
        public void TheModeSwitchesKeepTheTimeInEachModeWhichIsReportedAndTheTtsSpeedFollowsTheSettings()
        {
            var temp = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempFile");
            Directory.CreateDirectory(temp);
            File.WriteAllText(Path.Combine(temp, "broadcast.json"), "[{\"Type\":3,\"Value\":\"4\"}]");
            var vm = ViewModelSource.Create<MainViewModel>();
            var fields = typeof(MainViewModel);
            Action<string, object> set = (name, value) => fields.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(vm, value);
            Func<string, double> minutes = name => (double)fields.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(vm);
            set("currentTrial", new TrialInfoObject { CaseNo = "(2026)1号", CaseNums = 2 });

            // 30 minutes in learning mode, then skilled; 15 minutes later back to learning.
            set("dateTimeNow", DateTime.Now.AddMinutes(-30));
            events.Notify(new SystemSettingsChangedMessage { Message = new SystemSettings { Pattern = 0 }, IsSkilled = true });
            Assert.False(vm.IsPatternVisible);
            WaitFor(() => minutes("learningTime") > 29, "the learning time was not kept");
            set("dateTimeNow", DateTime.Now.AddMinutes(-15));
            events.Notify(new SystemSettingsChangedMessage { Message = new SystemSettings { Pattern = 1 }, IsLearning = true });
            Assert.True(vm.IsPatternVisible);
            WaitFor(() => minutes("skilledTime") > 14, "the skilled time was not kept");
            fields.GetMethod("UploadPartternTime", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, null);
            var sent = JArray.Parse(File.ReadAllText(Path.Combine(dir, "court", "stats", "modelTime.json")))[0]["value"];
            Assert.Equal(("(2026)1号", 2, 30.0, 15.0), ((string)sent["caseNo"], (int)sent["caseNums"], Math.Round((double)sent["learningTime"]), Math.Round((double)sent["skilledTime"])));

            events.Notify(new MicLanguageMessage { MicLanguage = new Dictionary<string, string> { ["m1"] = "english" } });
            WaitFor(() => TtsService.Speed == 4 * 6553, "the TTS speed did not follow the settings");
        }

        [Fact]
        public void TheCollapseStripFoldsTheLeftColumnsAwayAndBack()
        {
            var vm = ViewModelSource.Create<MainViewModel>();
            using (var strip = new Html.BtnControl())
            {
                var click = typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance);
                click.Invoke(strip, new object[] { EventArgs.Empty });
                Assert.True(vm.IsVisible);
                click.Invoke(strip, new object[] { EventArgs.Empty });
                Assert.False(vm.IsVisible);
            }
        }
    }
}
