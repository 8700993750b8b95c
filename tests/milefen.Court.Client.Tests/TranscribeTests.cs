using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Newtonsoft.Json.Linq;
using Xunit;

namespace milefen.Court.Client.Tests
{
    /// <summary>
    /// Live transcription during a hearing the host launched; the speech platform stand-in
    /// (stubs/SpeechPlatform) publishes on the court's topic.
    /// </summary>
    public class TranscribeTests
    {
        [Fact]
        public void FinalTextsOfTwoMicrophonesReachTheNotesAndTheFullTranscriptWhileTranscribingUyghurTranslated()
        {
            // Each test has its own client and server, so courts and logs do not carry over.
            using (var h = new HearingTests.Hearing())
            {
                // The host names the hearing's court (xyId) other than the client's setting; speech comes on its topic.
                var xyId = "X" + h.CourtId.Substring(1);
                var folder = Launch(h, xyId);
                Control(h, 1);

                Control(h, 5); // the host's start, as the ribbon's 开始转写 and Alt+Q (Transform)
                // Each line is say, a microphone id and its text. m-1-3 is the microphone with
                // language uygur, whose word the server maps through translations/ugcn.json.
                Speak(h.Dir, xyId, "say m-1-1 原告陈述事实", "say m-1-2 我方不同意", "say m-1-3 yaxshimusiz");
                // Each text of the Uyghur microphone waits for its translation on the server.
                var deadline = DateTime.Now.AddSeconds(30);
                while (!h.Log("ElapsedTime").Contains("1-你好") && DateTime.Now < deadline) Thread.Sleep(200);
                // Reached after at most 30 s of waiting for the translation in the log, whether or
                // not it came. A miss shows in the assertion on the notes.
                Control(h, 6); // StopTransform
                // Said after StopTransform. The 3 s pause lets it arrive if it were going to, so
                // its absence below means something.
                Speak(h.Dir, xyId, "say m-1-1 停止后的话");
                Thread.Sleep(3000);
                Control(h, 2); // the adjournment saves the record and the full transcript

                deadline = DateTime.Now.AddSeconds(20);
                string text = "";
                string[] marks = new string[0];
                // IOException comes while the client still has the file open for writing. Polling
                // ends once 证人's line, the last one spoken, is there, or after 20 s.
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
                // The finals of m-1-1 and m-1-2 carry bookmarks whose names start with these.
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
                // The RIFF size is the file length less 8. Format 1 (PCM) and 1 channel share one
                // little-endian int: 1 | 1 << 16 = 65537.
                text(0, "RIFF"); int32(4, wav.Length - 8); text(8, "WAVEfmt "); int32(16, 16); int32(20, 1 | 1 << 16);
                // Byte rate is 8000 × 2 = 16000. Block align 2 and 16 bits per sample share the
                // next int.
                int32(24, 8000); int32(28, 16000); int32(32, 2 | 16 << 16); text(36, "data"); int32(40, 16000);
                Directory.CreateDirectory(Path.Combine(h.Data, "notes", "1001", "1"));
                File.WriteAllBytes(Path.Combine(h.Data, "notes", "1001", "1", "hearing.wav"), wav);
                // The upload of case 1001, trial 1, with notesType 0, which the adjournment
                // fetches.
                File.WriteAllText(Path.Combine(h.Data, "notes", "1001", "uploads.json"), "[{\"fields\":{\"caseNum\":\"1\",\"notesType\":\"0\"},\"files\":[\"hearing.wav\"],\"time\":\"2026-01-01 09:00:00\"}]");
                Launch(h, h.CourtId);
                Control(h, 1);
                Control(h, 2);

                var audio = Path.Combine(h.Dir, "TempFile", "Audio", "hearing.wav");
                // Waits for the full length, so a file still being written is not compared.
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
                // Windows already shown are left out, so only a new one counts.
                var before = ShownWindows();
                Speak(h.Dir, h.CourtId, "close");
                var deadline = DateTime.Now.AddSeconds(3);
                while (!ShownWindows().Except(before).Any() && DateTime.Now < deadline) Thread.Sleep(100);
                Assert.NotEmpty(ShownWindows().Except(before));
            }
        }

        /// <summary>
        /// The shared X display is queried directly through libX11.
        /// </summary>
        [DllImport("libX11.so.6")] private static extern IntPtr XOpenDisplay(string name);
        [DllImport("libX11.so.6")] private static extern int XCloseDisplay(IntPtr display);
        [DllImport("libX11.so.6")] private static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11.so.6")] private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);
        [DllImport("libX11.so.6")] private static extern int XGetWindowAttributes(IntPtr display, IntPtr window, byte[] attributes);
        [DllImport("libX11.so.6")] private static extern int XFree(IntPtr data);

        /// <summary>The top-level windows shown on the display the tests and the client share (map_state IsViewable).</summary>
        private static IntPtr[] ShownWindows()
        {
            // Null opens the display named by DISPLAY.
            var display = XOpenDisplay(null);
            try
            {
                // With no children the list pointer may be null, hence the guard around
                // Marshal.Copy and XFree.
                XQueryTree(display, XDefaultRootWindow(display), out _, out _, out var children, out var count);
                var windows = new IntPtr[count];
                if (count > 0) { Marshal.Copy(children, windows, 0, count); XFree(children); }
                // Larger than XWindowAttributes. Offset 92 is map_state in its 64-bit layout, and
                // 2 is IsViewable.
                var attributes = new byte[256];
                // A window destroyed since the query makes XGetWindowAttributes return 0 and is
                // skipped.
                return windows.Where(w => XGetWindowAttributes(display, w, attributes) != 0 && BitConverter.ToInt32(attributes, 92) == 2).ToArray();
            }
            finally { XCloseDisplay(display); }
        }

        /// <summary>The host's start of case 1001 in court xyId, with the court's microphones and a record template on the server; gives the trial's notes folder.</summary>
        private static string Launch(HearingTests.Hearing h, string xyId)
        {
            Directory.CreateDirectory(Path.Combine(h.Data, "mics"));
            // m-1-3 has language uygur, so its text goes through the server's translation.
            File.WriteAllText(Path.Combine(h.Data, "mics", xyId + ".json"),
                "[{\"micId\":\"m-1-1\",\"micName\":\"审判长\"},{\"micId\":\"m-1-2\",\"micName\":\"原告\"},{\"micId\":\"m-1-3\",\"micName\":\"证人\",\"language\":\"uygur\"}]");
            Directory.CreateDirectory(Path.Combine(h.Data, "translations"));
            File.WriteAllText(Path.Combine(h.Data, "translations", "ugcn.json"), "{\"yaxshimusiz\":\"你好\"}");
            Directory.CreateDirectory(Path.Combine(h.Data, "templates"));
            File.WriteAllText(Path.Combine(h.Data, "templates", "record.txt"), "庭审笔录\n");
            // The court server's port comes from the first URL setting in the copy's config.
            var port = new Uri(Regex.Match(File.ReadAllText(Path.Combine(h.Dir, "milefen.Court.Client.exe.config")), "key=\"URL\" value=\"([^\"]+)\"").Groups[1].Value).Port;

            h.Send(new { operation = "processControl", controlType = 1, caseName = HearingTests.Hearing.CaseNo, caseData = new { xyId, soundCardMac = "" }, templateUrl = $"http://127.0.0.1:{port}/templates/record.txt" });
            JObject reply = null, loaded = null;
            // The two replies may come in either order, and each message may fill either slot. The
            // single & evaluates both assignments for every message. Waiting ends when both are
            // set, up to 60 s.
            h.Next(m => (reply = HearingTests.Hearing.Answer(1, true)(m) ? m : reply) != null & (loaded = (string)m["type"] == "viewLoadStatus" ? m : loaded) != null, 60);
            Assert.Equal(("success", "success"), ((string)reply["result"], (string)loaded["status"]));
            // Case 1001, trial 1, under the court named by xyId.
            var folder = Path.Combine(h.Dir, "TempFile", "Notes", xyId, "1001_1");
            // Up to 30 s for the notes to be loaded, then it goes on either way.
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
        internal static void Speak(string hearingDir, string courtId, params string[] lines)
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test's folder until the built stub is found. At the root
            // GetDirectoryName gives null and Path.Combine throws, so the loop ends with an
            // exception.
            var exe = Path.Combine("stubs", "SpeechPlatform", "bin", "Debug", "net48", "SpeechPlatform.exe");
            while (!File.Exists(Path.Combine(dir, exe))) dir = Path.GetDirectoryName(dir);
            // Overwritten on each call.
            var script = Path.Combine(hearingDir, "speech.txt");
            File.WriteAllLines(script, lines);
            // The arguments are the broker address, the court id whose topic it publishes on, and
            // the script.
            using (var p = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(dir, exe)}\" tcp://127.0.0.1:61613 {courtId} \"{script}\"") { UseShellExecute = false }))
            {
                Assert.True(p.WaitForExit(30000), "the speech platform did not finish");
                Assert.Equal(0, p.ExitCode);
            }
        }
    }

    /// <summary>The notes hearing with the court opened from the ribbon.</summary>
    public class TranscribeHearing : NotesHearing
    {
        public TranscribeHearing() : this("false") { }

        /// <summary>wordPaging: the client's WordPaging setting; template false: launched without one.</summary>
        protected TranscribeHearing(string wordPaging, bool template = true) : base("1", wordPaging, template)
        {
            // The court is opened from the ribbon, and btnTransform coming on shows it is open.
            Driver.Click("btnOpenCourt");
            Until(() => Driver.Enabled("btnTransform"), 30, "the court did not open");
        }

        /// <summary>What the speech platform publishes on the court's topic.</summary>
        public void Say(string line, string text, int pgs, int begin = 0, int end = 0) =>
            Send(CourtId, new { messageType = "VoiceOnebest", messageMap = new { courtId = CourtId, lineId = line, text, pgs, beginTime = begin, endTime = end } });

        public void Publish(string type, object map) => Send(CourtId, new { messageType = type, messageMap = map });

        /// <summary>Seconds of the hearing's audio (8 kHz 16-bit mono silence) on the server, which the adjournment fetches.</summary>
        public void HearingAudio(int seconds)
        {
            // 16000 data bytes per second of 8 kHz 16-bit mono, so 10 s gives 160044 bytes. The
            // header is TranscribeTests' one-second header with the data size scaled.
            var wav = new byte[44 + 16000 * seconds];
            Action<int, string> text = (at, s) => System.Text.Encoding.ASCII.GetBytes(s).CopyTo(wav, at);
            Action<int, int> int32 = (at, v) => BitConverter.GetBytes(v).CopyTo(wav, at);
            text(0, "RIFF"); int32(4, wav.Length - 8); text(8, "WAVEfmt "); int32(16, 16); int32(20, 1 | 1 << 16);
            int32(24, 8000); int32(28, 16000); int32(32, 2 | 16 << 16); text(36, "data"); int32(40, wav.Length - 44);
            var notes = Path.Combine(Dir, "court", "notes", "501");
            Directory.CreateDirectory(Path.Combine(notes, "1"));
            File.WriteAllBytes(Path.Combine(notes, "1", "hearing.wav"), wav);
            // Earlier uploads of the case are kept, and this one is added last.
            var uploads = File.Exists(Path.Combine(notes, "uploads.json")) ? JArray.Parse(File.ReadAllText(Path.Combine(notes, "uploads.json"))) : new JArray();
            uploads.Add(JObject.Parse("{\"fields\":{\"caseNum\":\"1\",\"notesType\":\"0\"},\"files\":[\"hearing.wav\"],\"time\":\"2026-01-01 09:00:00\"}"));
            File.WriteAllText(Path.Combine(notes, "uploads.json"), uploads.ToString());
        }

        /// <summary>Transcription running in an open court (as a test before may have left it).</summary>
        public void Transcribing()
        {
            // Clicked only when the court is not open. The fixture's tests run in no set order and
            // may leave it paused or open.
            if (Driver.Enabled("btnOpenCourt") && !Driver.Enabled("btnPauseCourt")) Driver.Click("btnOpenCourt");
            Until(() => Driver.Enabled("btnPauseCourt"), 30, "the court is not open");
            // Started only when the mark is missing, so a running transcription is not stopped.
            if (!Driver.Text().Contains(Mark)) Driver.Click("btnTransform");
            Until(() => Driver.Text().Contains(Mark), 10, "no transcription mark");
        }

        public const string Mark = "正在转写...";
    }

    /// <summary>Transcription in the client's main window (in-process): the ribbon, the notes, the panels.</summary>
    [Collection("notes")]
    public class TranscribeUiTests : IClassFixture<TranscribeHearing>
    {
        /// <summary>
        /// The fixture is shared by this class's tests, which run in no set order. Each test brings
        /// the court and transcription to the state it needs.
        /// </summary>
        private readonly TranscribeHearing hearing;

        public TranscribeUiTests(TranscribeHearing hearing) { this.hearing = hearing; }

        private void Until(Func<bool> done, string failure, int seconds = 15) => NotesHearing.Until(done, seconds, failure);

        [Fact]
        public void TheRibbonAndAltQStartAndStopTranscriptionAndItsMarkComesAndGoes()
        {
            hearing.Transcribing();
            // Alt+Q toggles. Here it stops the transcription that Transcribing started.
            hearing.Driver.Hook(Keys.Q, alt: true);
            Until(() => !hearing.Driver.Text().Contains(TranscribeHearing.Mark), "Alt+Q did not stop transcription");
            hearing.Driver.Click("btnTransform");
            Until(() => hearing.Driver.Text().Contains(TranscribeHearing.Mark), "the ribbon did not start transcription");
            hearing.Driver.Click("btnStopTransform");
            Until(() => !hearing.Driver.Text().Contains(TranscribeHearing.Mark), "the ribbon did not stop transcription");
            hearing.Driver.Hook(Keys.Q, alt: true);
            Until(() => hearing.Driver.Text().Contains(TranscribeHearing.Mark), "Alt+Q did not start transcription");
        }

        [Fact]
        public void InterimTextIsShadedAtTheMarkAndReplacedByTheFinalOne()
        {
            hearing.Transcribing();
            // pgs 0 sends an interim text and 1 a final one, as these tests use them.
            hearing.Say("i-1", "临时听到", 0);
            Until(() => hearing.Driver.Shaded("临时听到") == true, "the interim text was not shown shaded");
            // The same line id with pgs 1 replaces the interim text.
            hearing.Say("i-1", "最终说的是这句。", 1, 100, 900);
            Until(() => hearing.Driver.Shaded("最终说的是这句。") == false, "the final text did not replace the interim one");
            Assert.DoesNotContain("临时听到", hearing.Driver.Text());
        }

        [Fact]
        public void FinalTextsReachTheFullTranscriptAndTheSidePanelWhoseMenuInsertsCopiesAndAsksToListenBack()
        {
            hearing.Transcribing();
            // The first call subscribes, so it must come before the menus whose requests are
            // checked.
            hearing.Driver.Asked();
            // The panel is cleared from its menu before and after: Mono's RichTextBox was seen to spin for ever
            // (Document.Combine) when a line was appended to a panel holding some five speakers' lines.
            hearing.Driver.PanelMenu("", "清空");
            // In these tests a begin of 1200 shows up as 12 in the bookmark names and the
            // listen-back position, and 600 as 6.
            hearing.Say("p-1", "侧栏里的第一句。", 1, 1200, 2000);
            Until(() => hearing.Driver.Pane("fullEditControl", "BK_12").Contains("侧栏里的第一句。"), "not in the full transcript with its bookmark");
            Until(() => hearing.Driver.Pane("richEditControl1", "BK待定_12").Contains("侧栏里的第一句。"), "not in the side panel with its bookmark");

            hearing.Driver.PanelMenu("侧栏里的第一句。", "复制");
            Assert.Equal("侧栏里的第一句。", hearing.Driver.ClipboardText());
            // The notes view takes the line while the client's window is the foreground one (stubs/user32); the
            // transcription has written it there once already.
            Func<int> inNotes = () => hearing.Driver.Text().Split(new[] { "侧栏里的第一句。" }, StringSplitOptions.None).Length - 1;
            Until(() => inNotes() > 0, "not in the notes");
            var copies = inNotes();
            hearing.Driver.PanelMenu("侧栏里的第一句。", "插入正文");
            // One more copy than before, not a fixed count.
            Until(() => inNotes() == copies + 1, "the menu did not insert the line into the notes");
            hearing.Driver.PanelMenu("侧栏里的第一句。", "回听");
            Until(() => hearing.Driver.Asked().Contains("listen back 12"), "the menu did not ask to listen back from the sentence's time");
            hearing.Driver.PanelMenu("", "清空");
            // Once the panel is cleared, the bookmark is gone and Pane gives "".
            Assert.Equal("", hearing.Driver.Pane("richEditControl1", "BK待定_12"));
        }

        [Fact]
        public void TheCaptionStripShowsSpeakerAndTextAndTheLevelFollowsVoiceEnergy()
        {
            hearing.Say("c-1", "字幕条上的话", 0);
            hearing.Publish("VoiceEnergy", new { courtId = hearing.CourtId, lineId = "c-1", energy = 42 });
            // Speaker, text and level joined by |. c-1 is no named microphone and shows 待定, the
            // speaker also found in the panel's bookmarks.
            Until(() => hearing.Driver.Caption() == "待定|字幕条上的话|42", "the caption strip did not follow: " + hearing.Driver.Caption());
            hearing.Publish("VoiceEnergy", new { courtId = hearing.CourtId, lineId = "c-1", energy = 7 });
            Until(() => hearing.Driver.Caption().EndsWith("|7"), "the level did not follow VoiceEnergy");
        }

        [Fact]
        public void OpeningMarksAreListedAndMarkAndCancelMarkActOnTheNotesAtTheCursor()
        {
            hearing.Transcribing();
            Func<string, object> mark = number => new { courtId = hearing.CourtId, markNumber = number, beginTime = 500, endTime = 500 };
            hearing.Publish("OpeningMark", mark("7"));
            Until(() => hearing.Driver.OpeningMarks().Contains("7"), "the opening mark was not listed");
            // 7 is sent again, and the assertion below shows the list keeps it once.
            hearing.Publish("OpeningMark", mark("7"));
            hearing.Publish("OpeningMark", mark("8"));
            Until(() => hearing.Driver.OpeningMarks().Contains("8"), "the second opening mark was not listed");
            Assert.Equal(new[] { "7", "8" }, hearing.Driver.OpeningMarks().OrderBy(m => m));

            hearing.Say("k-1", "要标记的这一句话。", 1, 3000, 4000);
            Until(() => hearing.Driver.Bookmarked("要标记的这一句话。"), "no bookmark for the sentence");
            // Two characters into the sentence, so the cursor is inside it, not at its edge.
            hearing.Driver.Cursor(hearing.Driver.Text().IndexOf("要标记的这一句话。") + 2);
            hearing.Driver.Click("btnMark");
            Until(() => hearing.Driver.Marked("要标记的") == true, "Mark did not mark the sentence");
            hearing.Driver.WordMenu("取消标记");
            Until(() => hearing.Driver.Marked("要标记的") == false, "cancel-mark did not unmark the sentence");
        }

        [Fact]
        public void ListeningBackPlaysTheHearingsAudioFromTheSentenceAndShadesItAsItGoes()
        {
            hearing.Transcribing();
            hearing.Say("b-1", "回听的第一句话。", 1, 200, 1000);
            hearing.Say("b-1", "回听的第二句话。", 1, 600, 1400);
            Until(() => hearing.Driver.Bookmarked("回听的第二句话。") && hearing.Driver.Pane("richEditControl1", "BK待定_6") != "", "the sentences have no bookmarks");
            // Put on the server before the pause, which fetches it. The player then reports 10 s.
            hearing.HearingAudio(10);
            hearing.Driver.Click("btnPauseCourt");
            Until(() => hearing.Driver.Player().EndsWith("/10"), "the hearing's audio did not reach the player", 30);

            // From the notes: the cursor in the second sentence, the ribbon's listen back.
            hearing.Driver.Cursor(hearing.Driver.Text().IndexOf("回听的第二句话。") + 2);
            hearing.Driver.Click("btnListenBack");
            Until(() => hearing.Driver.Player().StartsWith("playing 6/"), "the audio did not play from the sentence's time");
            Until(() => hearing.Driver.Shaded("回听的第二句话。") == true && hearing.Driver.PanelShaded("回听的第二句话。"), "the sentence played was not shaded");

            // From the side panel: the first sentence plays, then the second, each shaded in turn.
            hearing.Driver.PanelMenu("回听的第一句话。", "回听");
            Until(() => hearing.Driver.Shaded("回听的第一句话。") == true && hearing.Driver.PanelShaded("回听的第一句话。") && hearing.Driver.Shaded("回听的第二句话。") == false, "the first sentence was not shaded when played");
            Until(() => hearing.Driver.Shaded("回听的第二句话。") == true && hearing.Driver.Shaded("回听的第一句话。") == false && !hearing.Driver.PanelShaded("回听的第一句话。"), "the shading did not follow the audio");
            // Reopens the court for the fixture's next test.
            hearing.Driver.Click("btnOpenCourt");
        }
    }

    /// <summary>From the client's start: what the speech platform stand-in says, listened back.</summary>
    [Collection("notes")]
    public class ListenBackTests
    {
        [Fact]
        public void ListeningBackFromTheNotesStartsAtTheSecondTheSentenceWasSaidAndTheCloseUploadsTheWholeFullTranscript()
        {
            using (var hearing = new TranscribeHearing())
            {
                const string plaintiff = "原告请求判令被告还款五万元。";
                hearing.Transcribing();
                // 现在开庭。 takes 1.0 s, so the plaintiff speaks from 1.0 s on.
                TranscribeTests.Speak(hearing.Dir, hearing.CourtId, "say 1 现在开庭。", "say 2 " + plaintiff, "say 1 被告是否答辩？");
                NotesHearing.Until(() => hearing.Driver.Pane("richEditControl1", "BK待定_1") == plaintiff && hearing.Driver.Bookmarked(plaintiff), 20, "the sentence is not at its second");
                // 30 s of audio, put in place before the pause fetches it.
                hearing.HearingAudio(30);
                hearing.Driver.Click("btnPauseCourt");
                NotesHearing.Until(() => hearing.Driver.Player().EndsWith("/30"), 30, "the hearing's audio did not reach the player");
                hearing.Driver.Cursor(hearing.Driver.Text().IndexOf(plaintiff) + 2);
                hearing.Driver.Click("btnListenBack");
                NotesHearing.Until(() => hearing.Driver.Player().StartsWith("playing 1/"), 10, "listening back did not start at 1 s");
                NotesHearing.Until(() => hearing.Driver.PanelShaded(plaintiff), 10, "the side bar did not shade the sentence being played");

                hearing.Driver.Click("btnCloseCourt");
                hearing.Driver.Confirm();
                var notes = Path.Combine(hearing.Dir, "court", "notes", "501");
                // The full transcript (notesType 1) as the server keeps it, its RTF \uN? escapes read back.
                Func<string> full = () => File.Exists(Path.Combine(notes, "uploads.json")) && JArray.Parse(File.ReadAllText(Path.Combine(notes, "uploads.json")))
                    .LastOrDefault(u => (string)u["fields"]["notesType"] == "1") is JToken t
                    ? Regex.Replace(File.ReadAllText(Path.Combine(notes, "1", (string)t["files"][0])), @"\\u(-?\d+)\?", m => ((char)(short)int.Parse(m.Groups[1].Value)).ToString()) : "";
                // Polls the last notesType 1 upload, the close's, reading its first file.
                NotesHearing.Until(() => new[] { "现在开庭。", plaintiff, "被告是否答辩？" }.All(full().Contains), 30, "the full transcript was not uploaded whole");
                Assert.Empty(WordPagingTests.WordToHtml(hearing)); // WordPaging is "false"
            }
        }
    }

    /// <summary>With WordPaging the record goes up page by page with the opening marks on their pages.</summary>
    [Collection("notes")]
    public class WordPagingTests
    {
        private class PagingHearing : TranscribeHearing { public PagingHearing() : base("true") { } }

        /// <summary>The ids of the WordToHtml processes the hearing's client started from beside it.</summary>
        internal static int[] WordToHtml(NotesHearing hearing) => ClientStartTests.ProcessesOf(Path.Combine(hearing.Dir, "app", "milefen.Court.Client.WordToHtml.exe"));

        [Fact]
        public void WithWordPagingTheCloseUploadsEachPageOfTheRecordWithTheOpeningMarksOnIt()
        {
            using (var hearing = new PagingHearing())
            {
                hearing.Transcribing();
                TranscribeTests.Speak(hearing.Dir, hearing.CourtId, "say 1 现在开庭。", "mark 1", "say 2 原告请求判令被告还款五万元。", "mark 2");
                NotesHearing.Until(() => hearing.Driver.OpeningMarks().Length == 2 && hearing.Driver.Text().Contains("还款五万元"), 20, "the opening marks were not kept");
                // \f is a manual page break in Word, so the record has two pages.
                hearing.Driver.Append("\f第二页");
                hearing.Driver.Click("btnCloseCourt");
                hearing.Driver.Confirm();
                var pages = Path.Combine(hearing.Dir, "court", "pages", "501", "1");
                // 2.marks.json, the last page's, is taken as the sign that all pages are up.
                NotesHearing.Until(() => File.Exists(Path.Combine(pages, "2.marks.json")), 60, "the pages were not uploaded");
                Assert.Contains("原告请求判令被告还款五万元。", File.ReadAllText(Path.Combine(pages, "1.html")));
                Assert.Contains("第二页", File.ReadAllText(Path.Combine(pages, "2.html")));
                // Entries read as mark@beginTime. Both marks were made before the page break, so
                // both are on page 1 and page 2 has none.
                Assert.Equal(new[] { "1@1", "2@3" }, JArray.Parse(File.ReadAllText(Path.Combine(pages, "1.marks.json"))).Select(m => m["mark"] + "@" + m["beginTime"]).OrderBy(m => m));
                Assert.Empty(JArray.Parse(File.ReadAllText(Path.Combine(pages, "2.marks.json"))));
                // The close's WordToHtml processes must end.
                NotesHearing.Until(() => WordToHtml(hearing).Length == 0, 20, "WordToHtml did not end");
            }
        }
    }

    /// <summary>Transcription parts of the main window, from inside the client's domain.</summary>
    public partial class Driver
    {
        private static milefen.Court.Client.Events.IEventAggregator Aggregator() => DevExpress.Mvvm.ServiceContainer.Default.GetService<milefen.Court.Client.Events.IEventAggregator>();

        /// <summary>
        /// Enabled is read as a field of the ribbon item.
        /// </summary>
        public bool Enabled(string item) => OnUI(() => (bool)Field(Field(Form("MainView"), item), "Enabled"));

        /// <summary>A key as the keyboard-hook helper sends it to the main window: WM_COPYDATA holding a MyStruct.</summary>
        public void Hook(Keys key, bool alt)
        {
            // MyStruct as 528 bytes, with the key code at offset 0 and the Alt flag at 520.
            var data = new byte[528];
            BitConverter.GetBytes((int)key).CopyTo(data, 0);
            BitConverter.GetBytes(alt ? 1 : 0).CopyTo(data, 520);
            // COPYDATASTRUCT: dwData is pointer-sized at 0, cbData sits at IntPtr.Size and lpData
            // at 2 × IntPtr.Size.
            IntPtr block = Marshal.AllocHGlobal(data.Length), copy = Marshal.AllocHGlobal(3 * IntPtr.Size);
            Marshal.Copy(data, 0, block, data.Length);
            Marshal.WriteIntPtr(copy, IntPtr.Zero);
            Marshal.WriteInt32(copy, IntPtr.Size, data.Length);
            Marshal.WriteIntPtr(copy, 2 * IntPtr.Size, block);
            var main = Form("MainView");
            // 74 is WM_COPYDATA. WndProc is called directly on the UI thread, so no real window
            // message is sent.
            main.Invoke(new Action(() => typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(main, new object[] { Message.Create(main.Handle, 74, IntPtr.Zero, copy) })));
            // Freed only after Invoke returns, once the handler has read the block.
            Marshal.FreeHGlobal(copy);
            Marshal.FreeHGlobal(block);
        }

        private static Microsoft.Office.Interop.Word.Range Find(string text)
        {
            // Only the first occurrence is found.
            var at = Document().Content.Text.IndexOf(text);
            return at < 0 ? null : Document().Range(at, at + text.Length);
        }

        private static object Manager() => Field(Field(Field(Form("MainView"), "btnPrint"), "WordControl"), "DocumentManager");

        /// <summary>Whether the text in the notes has the interim shading (null: not there).</summary>
        public bool? Shaded(string text) => OnUI(() => Find(text) is var r && r != null
            ? r.Font.Shading.BackgroundPatternColor == (Microsoft.Office.Interop.Word.WdColor)Field(Manager(), "highligtColor") : (bool?)null);

        /// <summary>Whether the text in the notes has the mark colour (null: not there).</summary>
        public bool? Marked(string text) => OnUI(() => Find(text) is var r && r != null
            ? r.Font.Color == (Microsoft.Office.Interop.Word.WdColor)Field(Manager(), "markColor") : (bool?)null);

        /// <summary>
        /// A bookmark counts when it covers the text's first character.
        /// </summary>
        public bool Bookmarked(string text) => OnUI(() => Find(text) is var r && r != null
            && Document().Bookmarks.Cast<Microsoft.Office.Interop.Word.Bookmark>().Any(b => b.Start <= r.Start && b.End > r.Start));

        /// <summary>Puts the cursor of the notes at this place.</summary>
        public void Cursor(int at) => OnUI(() => { Document().Range(at, at).Select(); return 0; });

        /// <summary>Clicks an item the client added to the notes' right-click menu.</summary>
        public void WordMenu(string caption) => OnUI(() =>
        {
            // Word's "Text" command bar is the right-click menu for text.
            Document().CommandBars["Text"].Controls.Cast<Microsoft.Office.Core.CommandBarControl>().First(c => c.Caption == caption).Execute();
            return 0;
        });

        private static Control AudioView() => ((Control)((IList)Field(Field(Form("MainView"), "navigationFrame1"), "Pages"))[0]).Controls[0];

        private static DevExpress.XtraRichEdit.RichEditControl Pane(string name) => (DevExpress.XtraRichEdit.RichEditControl)
            (name == "fullEditControl" ? Field(AudioView(), name) : Field(Field(Form("MainView"), "transformContentLeftView1"), name));

        /// <summary>The text of the full transcript or the side panel under a bookmark ("" when there is none).</summary>
        public string Pane(string name, string bookmark) => OnUI(() =>
        {
            var document = Pane(name).Document;
            var mark = document.Bookmarks.FirstOrDefault(b => b.Name == bookmark);
            return mark == null ? "" : document.GetText(mark.Range);
        });

        /// <summary>Selects the text in the side panel and clicks an item of its right-click menu.</summary>
        public void PanelMenu(string text, string item) => OnUI(() =>
        {
            var pane = Pane("richEditControl1");
            // The index is taken with each \r\n counted as one character. An empty text selects
            // nothing at the start.
            pane.Document.Selection = pane.Document.CreateRange(pane.Document.Text.Replace("\r\n", "\n").IndexOf(text), text.Length);
            // PopupMenuShowing is raised through its backing delegate, so the client's handler
            // fills the menu as on a right-click. With no handler the field is null and this
            // throws.
            var args = new DevExpress.XtraRichEdit.PopupMenuShowingEventArgs(new DevExpress.XtraRichEdit.RichEditPopupMenu(), DevExpress.XtraRichEdit.RichEditMenuType.Selection);
            ((Delegate)typeof(DevExpress.XtraRichEdit.RichEditControl).GetField("PopupMenuShowing", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pane)).DynamicInvoke(pane, args);
            args.Menu.Items.First(i => i.Caption == item).GenerateClickEvent();
            return 0;
        });

        private static Views.NAudioPlayerControl AudioPlayer() => (Views.NAudioPlayerControl)Field(AudioView(), "audioPlayerControl1");

        /// <summary>The player: "playing" or "stopped", position/duration in seconds.</summary>
        public string Player() => OnUI(() => (AudioPlayer().IsPlaying ? "playing " : "stopped ") + AudioPlayer().Position + "/" + AudioPlayer().Duration);

        /// <summary>Whether the text in the side panel has the listening-back shading.</summary>
        public bool PanelShaded(string text) => OnUI(() =>
        {
            var document = Pane("richEditControl1").Document;
            var at = document.Text.Replace("\r\n", "\n").IndexOf(text);
            // 254, 222, 174 is the colour taken as the listening-back shading.
            return at >= 0 && document.BeginUpdateCharacters(document.CreateRange(at, text.Length)).BackColor == System.Drawing.Color.FromArgb(254, 222, 174);
        });

        public string ClipboardText() => OnUI(() => System.Windows.Forms.Clipboard.GetText());

        private ConcurrentQueue<string> asked;

        /// <summary>The insertions into the notes and the listening back asked for since the first call.</summary>
        public string[] Asked()
        {
            // Subscribes once per Driver, and later calls only read the queue.
            if (asked == null)
            {
                asked = new ConcurrentQueue<string>();
                Aggregator().Subscribe<Messages.ListenBackMessage>(x => asked.Enqueue("listen back " + x.Position));
                Aggregator().Subscribe<Messages.InsertTextMessage>(x => asked.Enqueue("insert " + x.Text));
            }
            return asked.ToArray();
        }

        /// <summary>Speaker, text and level of the caption strip.</summary>
        public string Caption() => OnUI(() =>
        {
            var strip = Field(Form("MainView"), "middleTransformerView1");
            return ((Label)Field(strip, "labRoler")).Text + "|" + ((Label)Field(strip, "labContent")).Text + "|" + ((ProgressBar)Field(strip, "voiceBar")).Value;
        });

        /// <summary>The opening marks listed, as the mark list asks for them (SpeakMarkMessage).</summary>
        public string[] OpeningMarks()
        {
            var request = new Messages.SpeakMarkMessage();
            Aggregator().Notify(request);
            // The subscribers fill OpenMarkList during Notify, and with none it gives an empty
            // list. Each mark's "item" property is read by reflection.
            return request.OpenMarkList?.Select(m => m.GetType().GetProperty("item").GetValue(m)?.ToString()).ToArray() ?? new string[0];
        }
    }
}
