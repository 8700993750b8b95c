// Stand-in for the court back end's page upload (`downloadMark/uploadHtmlMark`, which
// BusinessService.UploadPageHtmlAndMark calls for the WordToHtml program): for each page it keeps
// the page's HTML and the marks that fall on that page, under
//   pages/<caseId>/<trialNum>/<page>.html and <page>.marks.json
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CourtServer
{
    public partial class Server
    {
        partial void RegisterPageRoutes()
        {
            Route("POST", "/downloadMark/uploadHtmlMark", UploadHtmlMark);
        }

        /// <summary>Body: {caseId, trialNum, docType, pageHtml: [Base64 of page 1, ...], pagesMarks: [{mark, page, beginTime}]}.</summary>
        private Reply UploadHtmlMark(Request r)
        {
            var body = JObject.Parse(r.BodyText);
            var caseId = (string)body["caseId"];
            var pages = body["pageHtml"] as JArray;
            if (string.IsNullOrEmpty(caseId) || pages == null || pages.Count == 0)
                return Reply.Json(new { code = "400", msg = "caseId and pageHtml are required" }, 400);
            Func<string, string> safe = s => string.Concat((s ?? "_").Select(c => char.IsLetterOrDigit(c) || c == '-' ? c : '_'));
            var dir = Path.Combine(DataFolder, "pages", safe(caseId), safe((string)body["trialNum"]));
            Directory.CreateDirectory(dir);
            var marks = body["pagesMarks"] as JArray ?? new JArray();
            for (int page = 1; page <= pages.Count; page++)
            {
                File.WriteAllBytes(Path.Combine(dir, page + ".html"), Convert.FromBase64String((string)pages[page - 1]));
                var onPage = new JArray(marks.Where(m => (string)m["page"] == page.ToString()));
                File.WriteAllText(Path.Combine(dir, page + ".marks.json"), onPage.ToString());
            }
            return Reply.Json(new { code = "200", msg = "success", data = new { pages = pages.Count, marks = marks.Count } });
        }
    }
}
