using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Newtonsoft.Json.Linq;
using Xunit;

namespace milefen.Court.Client.Tests
{
    /// <summary>
    /// Issue 11: live transcription during a hearing the host launched; the speech platform stand-in
    /// (stubs/SpeechPlatform) publishes on the court's topic.
    /// </summary>
    public class TranscribeTests
    {
        [Fact]
        public void FinalTextsOfTwoMicrophonesReachTheNotesAndTheFullTranscriptWhileTranscribingUyghurTranslated()
        {
            using (var h = new HearingTests.Hearing())
            {
                // The host names the hearing's court (xyId) other than the client's setting; speech comes on its topic.
                var xyId = "X" + h.CourtId.Substring(1);
                var folder = Launch(h, xyId);
                Control(h, 1);

                Control(h, 5); // the host's start, as the ribbon's 开始转写 and Alt+Q (Transform)
                Speak(h, xyId, "say m-1-1 原告陈述事实", "say m-1-2 我方不同意", "say m-1-3 yaxshimusiz");
                // Each text of the Uyghur microphone waits for its translation on the server.
                var deadline = DateTime.Now.AddSeconds(30);
                while (!h.Log("ElapsedTime").Contains("1-你好") && DateTime.Now < deadline) Thread.Sleep(200);
                Control(h, 6); // StopTransform
                Speak(h, xyId, "say m-1-1 停止后的话");
                Thread.Sleep(3000);
                Control(h, 2); // the adjournment saves the record and the full transcript

                deadline = DateTime.Now.AddSeconds(20);
                string text = "";
                string[] marks = new string[0];
                while (DateTime.Now < deadline)
                {
                    try
                    {
                        using (var doc = WordprocessingDocument.Open(Path.Combine(folder, "Summary.docx"), false))
                        {
                            text = string.Join("\n", doc.MainDocumentPart.Document.Body.Elements<W.Paragraph>().Select(p => p.InnerText));
                            marks = doc.MainDocumentPart.Document.Body.Descendants<W.BookmarkStart>().Select(b => b.Name.Value).ToArray();
                        }
                        if (text.Contains("证人")) break;
                    }
                    catch (IOException) { }
                    Thread.Sleep(500);
                }
                // Interim texts were replaced by the finals; nothing came after the stop.
                Assert.Equal("庭审笔录\n审判长：原告陈述事实\n原告：我方不同意\n证人：你好", text.Trim());
                Assert.Contains(marks, m => m.StartsWith("BKm11_"));
                Assert.Contains(marks, m => m.StartsWith("BKm12_"));

                var rtf = Regex.Replace(File.ReadAllText(Path.Combine(folder, "Transform", "Transform.rtf")), @"\\u(-?\d+)\?", m => ((char)(short)int.Parse(m.Groups[1].Value)).ToString());
                Assert.Contains("原告陈述事实", rtf);
                Assert.Contains("我方不同意", rtf);
            }
        }


        [Fact]
        public void TheHearingsAudioForListeningBackComesFromTheServersUrlWhenTheCourtAdjourns()
        {
            using (var h = new HearingTests.Hearing())
            {
                // One second of 8 kHz 16-bit mono silence, the hearing's audio of trial 1 (notesType 0).
                var wav = new byte[44 + 16000];
                Action<int, string> text = (at, s) => System.Text.Encoding.ASCII.GetBytes(s).CopyTo(wav, at);
                Action<int, int> int32 = (at, v) => BitConverter.GetBytes(v).CopyTo(wav, at);
                text(0, "RIFF"); int32(4, wav.Length - 8); text(8, "WAVEfmt "); int32(16, 16); int32(20, 1 | 1 << 16);
                int32(24, 8000); int32(28, 16000); int32(32, 2 | 16 << 16); text(36, "data"); int32(40, 16000);
                Directory.CreateDirectory(Path.Combine(h.Data, "notes", "1001", "1"));
                File.WriteAllBytes(Path.Combine(h.Data, "notes", "1001", "1", "hearing.wav"), wav);
                File.WriteAllText(Path.Combine(h.Data, "notes", "1001", "uploads.json"), "[{\"fields\":{\"caseNum\":\"1\",\"notesType\":\"0\"},\"files\":[\"hearing.wav\"],\"time\":\"2026-01-01 09:00:00\"}]");
                Launch(h, h.CourtId);
                Control(h, 1);
                Control(h, 2);

                var audio = Path.Combine(h.Dir, "TempFile", "Audio", "hearing.wav");
                var deadline = DateTime.Now.AddSeconds(20);
                while (!(File.Exists(audio) && new FileInfo(audio).Length == wav.Length) && DateTime.Now < deadline) Thread.Sleep(200);
                Assert.Equal(wav, File.ReadAllBytes(audio));
            }
        }

        [Fact]
        public void TheSoundCardsLossShowsTheWarning()
        {
            using (var h = new HearingTests.Hearing())
            {
                Launch(h, h.CourtId);
                Control(h, 1);
                Thread.Sleep(4000); // notices of the opening close after 3 s
                var before = ShownWindows();
                Speak(h, h.CourtId, "close");
                var deadline = DateTime.Now.AddSeconds(3);
                while (!ShownWindows().Except(before).Any() && DateTime.Now < deadline) Thread.Sleep(100);
                Assert.NotEmpty(ShownWindows().Except(before));
            }
        }

        [DllImport("libX11.so.6")] private static extern IntPtr XOpenDisplay(string name);
        [DllImport("libX11.so.6")] private static extern int XCloseDisplay(IntPtr display);
        [DllImport("libX11.so.6")] private static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11.so.6")] private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);
        [DllImport("libX11.so.6")] private static extern int XGetWindowAttributes(IntPtr display, IntPtr window, byte[] attributes);
        [DllImport("libX11.so.6")] private static extern int XFree(IntPtr data);

        /// <summary>The top-level windows shown on the display the tests and the client share (map_state IsViewable).</summary>
        private static IntPtr[] ShownWindows()
        {
            var display = XOpenDisplay(null);
            try
            {
                XQueryTree(display, XDefaultRootWindow(display), out _, out _, out var children, out var count);
                var windows = new IntPtr[count];
                if (count > 0) { Marshal.Copy(children, windows, 0, count); XFree(children); }
                var attributes = new byte[256];
                return windows.Where(w => XGetWindowAttributes(display, w, attributes) != 0 && BitConverter.ToInt32(attributes, 92) == 2).ToArray();
            }
            finally { XCloseDisplay(display); }
        }

        /// <summary>The host's start of case 1001 in court xyId, with the court's microphones and a record template on the server; gives the trial's notes folder.</summary>
        private static string Launch(HearingTests.Hearing h, string xyId)
        {
            Directory.CreateDirectory(Path.Combine(h.Data, "mics"));
            File.WriteAllText(Path.Combine(h.Data, "mics", xyId + ".json"),
                "[{\"micId\":\"m-1-1\",\"micName\":\"审判长\"},{\"micId\":\"m-1-2\",\"micName\":\"原告\"},{\"micId\":\"m-1-3\",\"micName\":\"证人\",\"language\":\"uygur\"}]");
            Directory.CreateDirectory(Path.Combine(h.Data, "translations"));
            File.WriteAllText(Path.Combine(h.Data, "translations", "ugcn.json"), "{\"yaxshimusiz\":\"你好\"}");
            Directory.CreateDirectory(Path.Combine(h.Data, "templates"));
            File.WriteAllText(Path.Combine(h.Data, "templates", "record.txt"), "庭审笔录\n");
            var port = new Uri(Regex.Match(File.ReadAllText(Path.Combine(h.Dir, "milefen.Court.Client.exe.config")), "key=\"URL\" value=\"([^\"]+)\"").Groups[1].Value).Port;

            h.Send(new { operation = "processControl", controlType = 1, caseName = HearingTests.Hearing.CaseNo, caseData = new { xyId, soundCardMac = "" }, templateUrl = $"http://127.0.0.1:{port}/templates/record.txt" });
            JObject reply = null, loaded = null;
            h.Next(m => (reply = HearingTests.Hearing.Answer(1, true)(m) ? m : reply) != null & (loaded = (string)m["type"] == "viewLoadStatus" ? m : loaded) != null, 60);
            Assert.Equal(("success", "success"), ((string)reply["result"], (string)loaded["status"]));
            var folder = Path.Combine(h.Dir, "TempFile", "Notes", xyId, "1001_1");
            var deadline = DateTime.Now.AddSeconds(30);
            while (!h.Log("System").Contains("LoadFile,File Path:") && DateTime.Now < deadline) Thread.Sleep(200);
            return folder;
        }

        private static void Control(HearingTests.Hearing h, int controlType)
        {
            h.Send(new { operation = "courtControl", controlType });
            Assert.Equal("success", (string)h.Next(HearingTests.Hearing.Answer(controlType), 30)["result"]);
        }

        /// <summary>Runs the speech platform stand-in of the repository with these script lines.</summary>
        private static void Speak(HearingTests.Hearing h, string courtId, params string[] lines)
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            var exe = Path.Combine("stubs", "SpeechPlatform", "bin", "Debug", "net48", "SpeechPlatform.exe");
            while (!File.Exists(Path.Combine(dir, exe))) dir = Path.GetDirectoryName(dir);
            var script = Path.Combine(h.Dir, "speech.txt");
            File.WriteAllLines(script, lines);
            using (var p = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(dir, exe)}\" tcp://127.0.0.1:61613 {courtId} \"{script}\"") { UseShellExecute = false }))
            {
                Assert.True(p.WaitForExit(30000), "the speech platform did not finish");
                Assert.Equal(0, p.ExitCode);
            }
        }
    }
}
