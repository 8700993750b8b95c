using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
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
        private static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < 10000)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        [Fact]
        public void ControlDrivesTheClientsControlChannel()
        {
            var service = new PreposeService();
            service.Open();
            var courts = new List<ControlCourtType>();
            var starts = new List<StartMessage>();
            EventHandler<CourtControlEventArgs> onCourt = (s, e) => courts.Add(e.ControlCourtType);
            EventHandler<ProcessControlEventArgs> onProcess = (s, e) => starts.Add(e.StartMessage);
            MessageReceived.OnCourtControlEvent += onCourt;
            MessageReceived.OnProcessControlEvent += onProcess;
            var form = new Form();
            var control = new RemoteCallOCX();
            form.Controls.Add(control);
            form.Show();
            var replies = new List<string>();
            control.OnMessageReceive += replies.Add;
            try
            {
                Assert.Equal("连接成功!", control.Connection("127.0.0.1", 47821));

                service.IsServiceStart = true;
                service.SendMessage(ReturnHelper.ServiceStart());
                WaitFor(() => string.Concat(replies).Contains("serviceStart"));

                control.OpenCourt();
                WaitFor(() => courts.Count == 1);
                control.PauseCourt();
                WaitFor(() => courts.Count == 2);
                control.RecoveryCourt();
                WaitFor(() => courts.Count == 3);
                control.CloseCourt();
                WaitFor(() => courts.Count == 4);
                Assert.Equal(new[] { ControlCourtType.Begin, ControlCourtType.Suspend, ControlCourtType.Recovery, ControlCourtType.End }, courts.ToArray());
                WaitFor(() => string.Concat(replies).Split(new[] { "控制指令接收成功" }, StringSplitOptions.None).Length == 5);

                control.StartClient("(2024)民初1号", true, "{\"xyId\":\"x1\",\"soundCardMac\":\"00-11-22-33-44-55\"}");
                WaitFor(() => starts.Count == 1);
                Assert.Equal("(2024)民初1号", starts[0].CaseName);
                Assert.True(starts[0].IsTimesSpeak);
                Assert.Equal("x1", starts[0].CaseData.xyId);
                Assert.Equal("00-11-22-33-44-55", starts[0].CaseData.soundCardMac);
                WaitFor(() => string.Concat(replies).Contains("拉起指令接收成功"));

                control.Disconnection();
            }
            finally
            {
                MessageReceived.OnCourtControlEvent -= onCourt;
                MessageReceived.OnProcessControlEvent -= onProcess;
                form.Close();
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

            Assert.NotEqual("连接成功!", message);
            Assert.False(string.IsNullOrEmpty(message));
        }
    }
}
