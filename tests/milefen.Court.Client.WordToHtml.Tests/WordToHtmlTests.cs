/*
 * Runs the WordToHtml program end to end. Run writes a .docx through Word interop, starts a
 * CourtServer.Server on a free loopback port (or leaves it stopped), and runs the program under
 * mono with an option string, the server URL, a page count and the document path. Run asserts that
 * the program exits within 60 s with code 0 and returns the document's base name. The tests then
 * read the name_N.html files written next to the document, and the copies the server stored under
 * pages/caseId/trialNum in its data folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using Word = Microsoft.Office.Interop.Word;
using Xunit;

namespace milefen.Court.Client.WordToHtml.Tests
{
    /// <summary>The WordToHtml program run as the client runs it, against the CourtServer stand-in.</summary>
    public class WordToHtmlTests
    {
        /// <summary>
        /// Documents are saved here, and the tests read each page's HTML back from this same
        /// folder.
        /// </summary>
        private static readonly string Backups = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempFile", "Backups");

        /// <summary>Saves a document of this text under TempFile/Backups and runs the program on it as the client does, with CourtServer up or down; its base name.</summary>
        private static string Run(string text, string option, int pages, out string data, bool serverUp = true)
        {
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            // An 8-hex-digit random suffix keeps names distinct between tests. The same name also
            // names the server's data folder.
            var name = "hearing" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var docPath = Path.Combine(Backups, name + ".docx");
            var word = new Word.Application();
            var doc = word.Documents.Add();
            doc.Content.Text = text;
            doc.SaveAs(docPath);
            // Quit(false) closes Word without saving again, since SaveAs has already written the
            // file.
            word.Quit(false);

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            data = Path.Combine(bin, "CourtServerData", name);
            var server = new CourtServer.Server(port, data);
            // When serverUp is false the server is built but never started, so its port refuses
            // the upload. Stop is called only when the server was started.
            if (serverUp) server.Start();
            try
            {
                var exe = Path.Combine(bin, "milefen.Court.Client.WordToHtml.exe");
                using (var run = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" \"{option}\" http://127.0.0.1:{port}/ {pages} \"{docPath}\"") { UseShellExecute = false, RedirectStandardError = true }))
                {
                    // Standard error is read in the background before waiting, so a full pipe
                    // cannot stall the child. Its text becomes the assertion message when the exit
                    // code is not 0.
                    var errors = run.StandardError.ReadToEndAsync();
                    bool exited = run.WaitForExit(60000);
                    if (!exited) run.Kill();
                    Assert.True(exited, "the program exits once the pages are uploaded");
                    Assert.True(run.ExitCode == 0, errors.Result);
                }
            }
            finally
            {
                if (serverUp) server.Stop();
            }
            return name;
        }

        [Fact]
        public void ThreePageDocument_OneHtmlFilePerPage_EachUploadedWithItsMarks()
        {
            // The page texts are joined with form feed, the character Word uses for a manual page
            // break.
            string[] pages = { "第一页：现在开庭。", "第二页：原告举证。", "第三页：当庭宣判。" };
            // caseId and trialNum (c12, 2) choose the upload path. Marks are placed on pages 1 and
            // 3 only.
            var option = "{caseId:c12,trialNum:2,type:1,openmarkList:[{mark:m1,page:1,beginTime:10},{mark:m3,page:3,beginTime:95}]}";
            var name = Run(string.Join("\f", pages), option, 3, out var data);
            var uploaded = Path.Combine(data, "pages", "c12", "2");
            for (int page = 1; page <= 3; page++)
            {
                var html = File.ReadAllText(Path.Combine(Backups, $"{name}_{page}.html"));
                Assert.Contains(pages[page - 1], html);
                // Each page's HTML must hold none of the other pages' texts.
                Assert.False(pages.Where((p, i) => i != page - 1).Any(html.Contains), "page " + page + " holds only its own text");
                Assert.Equal(html, File.ReadAllText(Path.Combine(uploaded, page + ".html")));
            }
            Assert.Equal("m1", (string)JArray.Parse(File.ReadAllText(Path.Combine(uploaded, "1.marks.json"))).Single()["mark"]);
            // Page 2 has no mark, so its marks file is an empty array.
            Assert.Empty(JArray.Parse(File.ReadAllText(Path.Combine(uploaded, "2.marks.json"))));
            Assert.Equal("95", (string)JArray.Parse(File.ReadAllText(Path.Combine(uploaded, "3.marks.json"))).Single()["beginTime"]);
        }

        /// <summary>Text that flows on to the next page (no page break) is split where that page starts, losing no character.</summary>
        [Fact]
        public void FlowingText_EachPageKeepsItsLastCharacter()
        {
            // One paragraph of 200 numbered pieces of ten characters; the Word stand-in lays out 1600 characters a page.
            var text = string.Concat(Enumerable.Range(0, 200).Select(i => i.ToString("D9") + ","));
            // 200 pieces of 10 characters make 2000 characters: page 1 holds indices 0–1599 and
            // page 2 holds 1600–1999.
            var name = Run(text, "{caseId:c13,trialNum:1,type:1,openmarkList:[]}", 2, out _);
            // Indices 1580–1599 are the last 20 characters of page 1, and 1600–1619 below are the
            // first 20 of page 2. Both checks pass only if no character is lost at the break.
            Assert.Contains(text.Substring(1580, 20), File.ReadAllText(Path.Combine(Backups, name + "_1.html")));
            Assert.Contains(text.Substring(1600, 20), File.ReadAllText(Path.Combine(Backups, name + "_2.html")));
        }

        [Fact]
        public void AFailedUploadStillEndsTheProgram()
        {
            // With the server down, Run still demands a 0 exit within 60 s, so the program must
            // end cleanly after a failed upload.
            Run("第一页：现在开庭。", "{caseId:c14,trialNum:1,type:1,openmarkList:[]}", 1, out _, serverUp: false);
        }
    }
}
