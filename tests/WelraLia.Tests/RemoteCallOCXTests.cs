using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using milefen.Court.Client.Service;
using milefen.Court.Client.Service.Abutment;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Enums;
using WelraLia;
using Xunit;

namespace WelraLia.Tests
{
    public class RemoteCallOCXTests
    {
        /// <summary>
        /// The example host (as the court's page) starts a hearing with its case data, then opens, pauses, resumes and
        /// closes the court and quits the client, each command after the last one's answer (here 300 ms late).
        /// </summary>
        [Fact]
        public void TheExampleHostSendsEachCommandAfterTheLastAnswer()
        {
            var service = new PreposeService { IsServiceStart = true };
            service.Open();
            var log = new List<string>();
            var starts = new List<StartMessage>();
            // Logs the command at once and answers 300 ms later. A host that sent its next command
            // early would put that name before "answer" in the log.
            Action<string, Action> later = (command, answer) =>
            {
                lock (log) log.Add(command);
                Task.Delay(300).ContinueWith(_ => { lock (log) log.Add("answer"); answer(); });
            };
            EventHandler<ProcessControlEventArgs> onProcess = (s, e) => later("process" + (int)e.ProcessControlType, () =>
            {
                ((Action<WsProcessOpRes>)s)(new WsProcessOpRes(OpStatusType.成功, "执行成功", new WsProcessControlResEntity(e.ProcessControlType, "1")));
                // After answering a start command, a viewLoadStatus success message is also sent
                // to the host.
                if (e.StartMessage != null) { starts.Add(e.StartMessage); service.SendMessage("{\"type\":\"viewLoadStatus\",\"status\":\"success\"}"); }
            });
            EventHandler<CourtControlEventArgs> onCourt = (s, e) => later("court" + (int)e.ControlCourtType,
                () => ((Action<WsCourtOpRes>)s)(new WsCourtOpRes(OpStatusType.成功, "执行成功", new WsCourtControlResEntity(e.ControlCourtType))));
            MessageReceived.OnProcessControlEvent += onProcess;
            MessageReceived.OnCourtControlEvent += onCourt;
            try
            {
                // The host is its own program, started as the README starts it.
                using (var host = Process.Start(new ProcessStartInfo("mono", "RemoteCallHost.exe 127.0.0.1 47821 (2024)民初1号 x1 00-11-22-33-44-55")
                { WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false }))
                {
                    // A host still running after 30 s is killed, and the assert below then fails
                    // and shows the log.
                    if (!host.WaitForExit(30000)) host.Kill();
                    Assert.True(host.HasExited && host.ExitCode == 0, string.Join(",", log));
                }
                Assert.Equal("process1,answer,court1,answer,court2,answer,court3,answer,court4,answer,process2,answer", string.Join(",", log));
                // The host's command-line arguments must come back unchanged in the first
                // StartMessage.
                Assert.Equal(("(2024)民初1号", "x1", "00-11-22-33-44-55"), (starts[0].CaseName, starts[0].CaseData.xyId, starts[0].CaseData.soundCardMac));
            }
            finally
            {
                // The events are static. Removing the handlers keeps later tests from calling into
                // this test's lists.
                MessageReceived.OnProcessControlEvent -= onProcess;
                MessageReceived.OnCourtControlEvent -= onCourt;
                service.Close();
            }
        }

        [Fact]
        public void ConnectionToAPortWhereNothingListensReturnsTheError()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var message = new RemoteCallOCX().Connection("127.0.0.1", port);

            // Only checks that the result is not the success text and that it carries some text.
            Assert.NotEqual("连接成功!", message);
            Assert.False(string.IsNullOrEmpty(message));
        }
    }
}
