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
        [Fact]
        public void ThreePageDocument_OneHtmlFilePerPage_EachUploadedWithItsMarks()
        {
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            var backups = Path.Combine(bin, "TempFile", "Backups");
            // A random suffix keeps the files of separate runs apart.
            var name = "hearing" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var docPath = Path.Combine(backups, name + ".docx");
            string[] pages = { "第一页：现在开庭。", "第二页：原告举证。", "第三页：当庭宣判。" };
            var word = new Word.Application();
            var doc = word.Documents.Add();
            // \f is Word's page-break character, so the three texts land on three pages.
            doc.Content.Text = string.Join("\f", pages);
            doc.SaveAs(docPath);
            word.Quit(false);

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var data = Path.Combine(bin, "CourtServerData", name);
            var server = new CourtServer.Server(port, data);
            server.Start();
            try
            {
                // Marks exist only for pages 1 and 3, so page 2 expects an empty marks list.
                var option = "{caseId:c12,trialNum:2,type:1,openmarkList:[{mark:m1,page:1,beginTime:10},{mark:m3,page:3,beginTime:95}]}";
                var exe = Path.Combine(bin, "milefen.Court.Client.WordToHtml.exe");
                using (var run = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" \"{option}\" http://127.0.0.1:{port}/ 3 \"{docPath}\"") { UseShellExecute = false, RedirectStandardError = true }))
                {
                    // Standard error is read asynchronously before waiting, so a full pipe cannot
                    // stall the program; its text becomes the failure message.
                    var errors = run.StandardError.ReadToEndAsync();
                    bool exited = run.WaitForExit(60000);
                    // A run that takes longer than 60 seconds is killed so it does not outlive the
                    // test.
                    if (!exited) run.Kill();
                    Assert.True(exited, "the program exits once the pages are uploaded");
                    Assert.True(run.ExitCode == 0, errors.Result);
                }

                var uploaded = Path.Combine(data, "pages", "c12", "2");
                for (int page = 1; page <= 3; page++)
                {
                    var html = File.ReadAllText(Path.Combine(backups, $"{name}_{page}.html"));
                    Assert.Contains(pages[page - 1], html);
                    // Another page's text here would mean the document was not split at its page
                    // breaks.
                    Assert.False(pages.Where((p, i) => i != page - 1).Any(html.Contains), "page " + page + " holds only its own text");
                    Assert.Equal(html, File.ReadAllText(Path.Combine(uploaded, page + ".html")));
                }
                Assert.Equal("m1", (string)JArray.Parse(File.ReadAllText(Path.Combine(uploaded, "1.marks.json"))).Single()["mark"]);
                Assert.Empty(JArray.Parse(File.ReadAllText(Path.Combine(uploaded, "2.marks.json"))));
                Assert.Equal("95", (string)JArray.Parse(File.ReadAllText(Path.Combine(uploaded, "3.marks.json"))).Single()["beginTime"]);
            }
            finally
            {
                // The server stops even when an assertion fails.
                server.Stop();
            }
        }
    }
}
