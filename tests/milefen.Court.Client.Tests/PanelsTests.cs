using System;
using System.Collections.Generic;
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
            ConfigurationService.CourtId = "P1";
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
            return File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
        }

        private static void WaitFor(Func<bool> done, string what)
        {
            var deadline = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < deadline) Thread.Sleep(100);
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
    }
}
