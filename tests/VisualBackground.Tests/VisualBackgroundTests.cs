/*
 * Runs VisualBackground.exe under mono on a free loopback port and talks to it over a WebSocket,
 * one fresh service and client per test. Commands go out as JSON with a Code and a Body; every
 * answer is queued in arrival order, so text replies and binary frames are read back in sequence.
 * Each frame comes as a text header with Code 2 and its YUV bytes, then a header with Code 1 and
 * its RGBA bytes, and error replies carry Code 2001. The tests check frame sizes per format and
 * colours, error handling, background replacement, close and reopen, and a clean exit.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json.Linq;
using WebSocketSharp;
using Xunit;

// Camera.StartServer kills VisualBackground processes by name: no two tests at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VisualBackground.Tests
{
    /// <summary>VisualBackground started under mono on a free port, driven over loopback.</summary>
    public class VisualBackgroundTests : IDisposable
    {
        internal static readonly string ServiceDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VisualBackgroundService_x64");
        /// <summary>
        /// Picked before the service starts; the service is given this port as its only argument.
        /// </summary>
        private readonly int port = FreePort();
        private readonly Process service;
        private readonly WebSocket client;
        /// <summary>
        /// Filled by the client's message handler; Next takes from it with a timeout.
        /// </summary>
        private readonly BlockingCollection<MessageEventArgs> received = new BlockingCollection<MessageEventArgs>();

        public VisualBackgroundTests()
        {
            service = Process.Start(new ProcessStartInfo("mono", "VisualBackground.exe " + port)
            { WorkingDirectory = ServiceDir, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            // An empty handler with asynchronous reading keeps the redirected output drained, so
            // the service never stalls on a full pipe.
            service.OutputDataReceived += (s, e) => { };
            service.BeginOutputReadLine();
            client = new WebSocket("ws://127.0.0.1:" + port);
            client.OnMessage += (s, e) => received.Add(e);
            // Retries every 200 ms for up to about 20 s, since the service needs time under mono
            // to start listening.
            for (int i = 0; i < 100 && client.ReadyState != WebSocketState.Open; i++)
            {
                Thread.Sleep(200);
                client.Connect();
            }
            Assert.Equal(WebSocketState.Open, client.ReadyState);
        }

        public void Dispose()
        {
            client.Close();
            // The exit test has already ended the service; every other test leaves it running.
            if (!service.HasExited) service.Kill();
            service.Dispose();
        }

        internal static int FreePort()
        {
            // Port 0 lets the system choose an unused port; the listener is stopped at once so the
            // service can bind it.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        /// <summary>A picture file of one colour, for the background.</summary>
        internal static string Picture(Color color)
        {
            // A random name under the temp folder keeps runs apart; the caller deletes the file.
            string path = Path.Combine(Path.GetTempPath(), "bg-" + Guid.NewGuid().ToString("N") + ".png");
            using (var b = new Bitmap(20, 10))
            {
                using (var g = Graphics.FromImage(b)) g.Clear(color);
                b.Save(path, ImageFormat.Png);
            }
            return path;
        }

        /// <summary>
        /// A null body is sent as a JSON null, which the close and exit commands use.
        /// </summary>
        private void Send(int code, object body) => client.Send(new JObject { ["Code"] = code, ["Body"] = body == null ? null : JToken.FromObject(body) }.ToString());

        private MessageEventArgs Next()
        {
            Assert.True(received.TryTake(out var m, 10000), "no message within 10 s");
            return m;
        }

        private JObject NextText()
        {
            var m = Next();
            Assert.True(m.IsText);
            return JObject.Parse(m.Data);
        }

        /// <summary>Next frame: header 2 + YUV, then header 1 + RGBA.</summary>
        private (byte[] yuv, byte[] rgba) NextFrame()
        {
            // Each frame header names the binary message that follows it: 2 before YUV, 1 before
            // RGBA.
            Assert.Equal(2, NextText().Value<int>("Code"));
            var yuv = Next().RawData;
            Assert.Equal(1, NextText().Value<int>("Code"));
            return (yuv, Next().RawData);
        }

        /// <summary>
        /// Format 2 gives two YUV bytes per pixel: 64x48 is 6144 bytes of YUV and 12288 of RGBA.
        /// </summary>
        private void Open(int w, int h) => Send(1000, new { CameraUrl = "0", Width = w, Height = h, Format = 2 });

        private void AssertQuietAfter(int code)
        {
            Send(code, null);
            // Drains frames still in flight until a full second passes with nothing, up to 500
            // messages.
            for (int i = 0; i < 500 && received.TryTake(out _, 1000); i++) { }
            // After that drain, nothing more may come within half a second.
            Assert.False(received.TryTake(out _, 500));
        }

        [Fact]
        public void StreamsFramesAtTheOpenedSize_ClosesAndExits()
        {
            Send(1001, true); // before OPEN: no capture instance yet
            var error = NextText();
            Assert.Equal(2001, error.Value<int>("Code"));
            Assert.Contains("开启抠像出错", error.Value<string>("Body"));
            client.Send("not json");
            Assert.Equal(2001, NextText().Value<int>("Code"));

            Open(64, 48);
            var first = NextFrame();
            var second = NextFrame();
            Assert.Equal(64 * 48 * 2, first.yuv.Length);
            Assert.Equal(64 * 48 * 4, first.rgba.Length);
            Assert.NotEqual(first.yuv, second.yuv);

            AssertQuietAfter(1100);
            Open(32, 16); // the camera opens again after CLOSE
            Assert.Equal(32 * 16 * 2, NextFrame().yuv.Length);

            Send(1200, null);
            Assert.True(service.WaitForExit(10000));
            Assert.Equal(0, service.ExitCode);
        }

        /// <summary>NV12 frames (the Y plane, then U,V pairs) come as RGBA in their own colours: a colour bar at the top left.</summary>
        [Fact]
        public void Nv12FramesComeInTheirColours()
        {
            Send(1000, new { CameraUrl = "0", Width = 64, Height = 48, Format = 1 });
            var (yuv, rgba) = NextFrame();
            // NV12 holds a full Y plane plus a half-sized UV plane: 64*48*3/2 = 4608 bytes.
            Assert.Equal(64 * 48 * 3 / 2, yuv.Length);
            // Each of the first three bytes must sit near one of the two levels, 16 or 235, that a
            // colour bar uses.
            Assert.All(rgba.Take(3), v => Assert.True(Math.Abs(v - 235) < 12 || Math.Abs(v - 16) < 12, "not a colour bar: " + v));
        }

        [Fact]
        public void BackgroundPictureReplacesTheBackgroundWhileEnabled()
        {
            Open(64, 48);
            NextFrame();
            Send(1002, "/no/such/picture.png");
            Assert.Contains("设置背景出错", NextTextSkippingFrames().Value<string>("Body"));

            string picture = Picture(Color.FromArgb(255, 128, 0));
            try
            {
                Send(1002, picture);
                Send(1001, true);
                // The picture is orange (255,128,0), so the pixel must come out close to it.
                Assert.True(Eventually(p => p.R > 230 && Math.Abs(p.G - 128) < 12 && p.B < 25), "background not replaced");
                Send(1001, false);
                // A green far from 128 shows the camera's own picture is back.
                Assert.True(Eventually(p => Math.Abs(p.G - 128) > 60), "background still replaced");
            }
            finally { File.Delete(picture); }
        }

        private JObject NextTextSkippingFrames()
        {
            for (int i = 0; i < 100; i++)
            {
                var m = Next();
                // Codes 1 and 2 are frame headers and binary messages are frame data; anything
                // above 2 is the reply.
                if (m.IsText && JObject.Parse(m.Data).Value<int>("Code") > 2) return JObject.Parse(m.Data);
            }
            throw new Exception("no answer");
        }

        /// <summary>True once a frame's top-left RGBA pixel (bytes B,G,R,A) matches, within 50 frames.</summary>
        private bool Eventually(Func<Color, bool> match)
        {
            for (int i = 0; i < 50; i++)
            {
                var rgba = NextFrame().rgba;
                // Byte 2 is red and byte 0 is blue, as the RGBA buffer holds B,G,R,A.
                if (match(Color.FromArgb(rgba[2], rgba[1], rgba[0]))) return true;
            }
            return false;
        }
    }
}
