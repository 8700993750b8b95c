using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using VisualCourt;
using Xunit;

namespace VisualBackground.Tests
{
    /// <summary>VisualCourt's example, Camera starting VisualBackground from VisualBackgroundService_x64/ itself.</summary>
    public class CameraTests
    {
        [Fact]
        public void CameraStartsTheServiceAndRaisesBitmapsOfTheSize()
        {
            int port = VisualBackgroundTests.FreePort();
            string picture = VisualBackgroundTests.Picture(Color.FromArgb(255, 128, 0));
            // The handler copies only the size and the corner pixel, which the test thread reads
            // later.
            var frames = new BlockingCollection<(int w, int h, Color corner)>();
            var errors = new ConcurrentQueue<string>();
            var camera = new Camera(port);
            camera.OnDataCome += (c, info, data, bitmap) => frames.Add((bitmap.Width, bitmap.Height, bitmap.GetPixel(0, 0)));
            camera.OnError += (code, msg) => errors.Enqueue(code + msg);
            try
            {
                camera.StartServer();
                camera.connenct();
                camera.start(new VisualCourt.VideoInfo { CameraUrl = "0", Width = 64, Height = 48, Format = VIDEO_FORMAT.YUY2 });
                camera.changeBackgroundImg(picture);
                camera.setEnableVisual(true);

                bool replaced = false;
                // Allows up to 50 frames, each within 10 s, for the picture to reach the corner.
                // Earlier frames may still show the camera image.
                for (int i = 0; i < 50 && !replaced; i++)
                {
                    Assert.True(frames.TryTake(out var f, 10000), "no frame: " + string.Join("; ", errors));
                    Assert.Equal((64, 48), (f.w, f.h));
                    // The tolerances around orange (255,128,0) absorb colour conversion in the
                    // service.
                    replaced = f.corner.R > 230 && Math.Abs(f.corner.G - 128) < 12 && f.corner.B < 25;
                }
                Assert.True(replaced, "the background picture never showed");

                camera.stop();
                // Drains the frames already in flight (up to 500, at most 1 s apart). No frame
                // within the next 500 ms shows stop took effect.
                for (int i = 0; i < 500 && frames.TryTake(out _, 1000); i++) { }
                Assert.False(frames.TryTake(out _, 500));
                Assert.Empty(errors);
                camera.CloseConnectAndServer();
                // Polls for up to 100 × 100 ms = 10 s until the port no longer accepts
                // connections.
                Assert.True(Eventually(() => !Listening(port)), "the service did not exit");
            }
            finally
            {
                // The service Camera started for this port, if the test ended before EXIT.
                foreach (var p in Process.GetProcesses())
                    if (File.Exists($"/proc/{p.Id}/cmdline") && File.ReadAllText($"/proc/{p.Id}/cmdline").EndsWith("VisualBackground.exe\0" + port + "\0")) p.Kill();
                File.Delete(picture);
            }
        }

        private static bool Listening(int port)
        {
            try { using (new TcpClient("127.0.0.1", port)) return true; }
            catch (SocketException) { return false; }
        }

        private static bool Eventually(Func<bool> check)
        {
            for (int i = 0; i < 100; i++, Thread.Sleep(100)) if (check()) return true;
            return false;
        }
    }
}
