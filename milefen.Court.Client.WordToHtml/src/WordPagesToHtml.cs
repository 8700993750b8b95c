/*
 * Runs as a hidden WinForms process that splits a Word document into one filtered-HTML file per
 * page and uploads those pages, Base64-encoded, with page marks read from a loosely quoted
 * argument. The constructor drives everything in order: parse arguments, open the document through
 * Word automation, save each page as HTML, then start the upload. Page files are written beside
 * the source document as name_1.html, name_2.html and so on. The upload reads them back from the
 * TempFile/Backups folder for as many pages as the caller passed in, not as many as Word counted.
 * COM errors are logged and swallowed, so a failed open leaves the document null and the export
 * step returns without writing files.
 */
using milefen.Court.Client.Core;
using milefen.Court.Client.Service;
using Microsoft.Office.Interop.Word;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace milefen.Court.Client.WordToHtml
{
    public class WordPagesToHtml : Form
    {
        private Microsoft.Office.Interop.Word.Document document;
        /// <summary>
        /// Upload reads page files from here, so it finds them only when the source document was
        /// itself in this folder.
        /// </summary>
        private static string backupsDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempFile/Backups/");
        /// <summary>
        /// Passed for every optional COM parameter that should keep Word's default.
        /// </summary>
        private object missing = System.Reflection.Missing.Value;
        private System.ComponentModel.IContainer components;
        private Microsoft.Office.Interop.Word.Application word;
        private BusinessService bussinessService;
        private string option;
        private int pagesCount;
        private string filename;//原始文件path

        public WordPagesToHtml(string[] args)
        {
            InitializeComponent();
            // Wraps each alphanumeric run in double quotes so an unquoted object literal parses as
            // JSON, e.g. {caseId:12} becomes {"caseId":"12"}; every number therefore becomes a
            // string.
            option = Regex.Replace(args[0], @"([A-Za-z0-9]+)", "\"$1\"");
            bussinessService = new BusinessService(args[1]);
            // Fewer than four arguments or a non-numeric page count throws here, before Word is
            // started.
            pagesCount = int.Parse(args[2]);
            filename = args[3];
            // Order matters: the export needs the opened document, and the upload needs the
            // exported files.
            LoadDocument(filename);
            WordPageSaveAsHtml(filename);//生成html
            // Async void, so the constructor returns at the first await; the upload method ends
            // the process itself.
            UploadPageHtmlAndMark();//上传html
        }

        #region 打开Document
        /// <summary>
        /// 打开Document
        /// </summary>
        private void LoadDocument(string wordFullFileName)
        {
            try
            {
                //word实例,键入Word文档路径时就可以打开未受损的Word文档
                word = new Microsoft.Office.Interop.Word.Application();
                word.Visible = false;
                document = word.Documents.Open(wordFullFileName);
            }
            catch (COMException ex)
            {
                LogManager.SystemLogger.Error(ex);
            }

        }
        #endregion
        #region Html 切割content
        /// <summary>
        /// html 切割content
        /// </summary>
        private void WordPageSaveAsHtml(string wordFullFileName)
        {
            try
            {
                // An empty document, or one holding only paragraph marks, writes no HTML, and the
                // upload then reads files that may not exist.
                if (document == null || string.IsNullOrEmpty(document.Content.Text.Replace("\r", "")))
                {
                    return;
                }
                // A second hidden Word instance receives the per-page copies, so pasting never
                // touches the original document.
                Microsoft.Office.Interop.Word.Application appCopy = new Microsoft.Office.Interop.Word.Application();
                appCopy.Visible = false;

                //pages进行分页
                int numPages = (int)document.Range().get_Information(WdInformation.wdNumberOfPagesInDocument); //页数

                int index = 0;
                // Drops the extension, e.g. C:\x\a.docx becomes C:\x\a.
                wordFullFileName = Path.Combine(Path.GetDirectoryName(wordFullFileName), Path.GetFileNameWithoutExtension(wordFullFileName));
                for (int j = 1; j <= numPages; j++)
                {
                    // Starts where the previous page ended; index carries that position between
                    // iterations.
                    Microsoft.Office.Interop.Word.Range rangeCopy = document.Range(index);
                    if (j < numPages)
                    {
                        // Ends the range where page j+1 starts (the end is exclusive), so each copy
                        // holds all of page j and nothing of the next.
                        rangeCopy.End = rangeCopy.GoTo(WdGoToItem.wdGoToPage, WdGoToDirection.wdGoToAbsolute, j + 1).Start;
                    }
                    else
                    {
                        // The last page has no next page to jump to, so it runs to the end of the
                        // document.
                        rangeCopy.End = document.Range().End;
                    }
                    index = rangeCopy.End;
                    // Goes through the system clipboard, replacing whatever the user had copied.
                    rangeCopy.Copy();

                    //创建空白的word文档
                    Microsoft.Office.Interop.Word.Document docCopy = appCopy.Documents.Add();
                    docCopy.Range().Paste();

                    // E.g. C:\x\a with j = 3 gives C:\x\a_3.html.
                    string dir = string.Format("{0}_{1}{2}", wordFullFileName, j, ".html");
                    object fileName = dir;

                    //另存为Html(用UTF-8编码)
                    object encoding = Microsoft.Office.Core.MsoEncoding.msoEncodingUTF8;
                    // Filtered HTML with UTF-8 encoding.
                    docCopy.SaveAs(ref fileName,
                              WdSaveFormat.wdFormatFilteredHTML,
                              missing, missing, missing, missing,
                              missing, missing, missing, missing, missing, ref encoding,
                              missing, missing, missing, missing);

                    // Closing each copy keeps the second Word instance from accumulating one open
                    // document per page.
                    docCopy.Close(ref missing, ref missing, ref missing);
                }

                // False tells Quit to discard changes instead of prompting.
                object doNotSaveChanges = false;
                appCopy.Quit(ref doNotSaveChanges, ref missing, ref missing);//关闭临时文档
                document.Close(ref missing, ref missing, ref missing);//关闭原始文档
                word.Quit(ref doNotSaveChanges, ref missing, ref missing);

            }
            catch (COMException ex)
            {
                LogManager.SystemLogger.Error(ex);
            }

        }
        #endregion

        #region 获取每页html的Base64
        /// <summary>
        /// 获取每页html的Base64
        /// </summary>
        private List<string> GetPagesHtmlBase64()
        {
            List<string> pagesHtmlBase64 = new List<string>();
            try
            {
                string dir = backupsDir + Path.GetFileNameWithoutExtension(filename);

                //获取htmlBase64，保存pagesHtmlBase64
                for (int j = 1; j <= pagesCount; j++)
                {
                    // A missing file throws, and the catch returns only the pages read before it,
                    // so the list can be shorter than pagesCount.
                    string htmlBase64 = Convert.ToBase64String(File.ReadAllBytes(string.Format("{0}_{1}{2}", dir, j, ".html")));
                    pagesHtmlBase64.Add(htmlBase64);
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }
            return pagesHtmlBase64;
        }
        #endregion


        #region 上传Html
        /// <summary>
        /// 处理上传
        /// </summary>
        private async void UploadPageHtmlAndMark()
        {
            try
            {
                LogManager.SystemLogger.Info(option);
                var pagesMarks = new List<Object>();
                // Dynamic access means a missing key such as openmarkList fails only at runtime
                // and lands in the catch below.
                dynamic jObject = JObject.Parse(this.option);
                foreach (var openmark in jObject.openmarkList)
                {
                    // Keeps only mark, page and beginTime from each entry.
                    pagesMarks.Add(new
                    {
                        mark = openmark.mark,
                        page = openmark.page,
                        beginTime = openmark.beginTime
                    });
                }
                var caseId = jObject.caseId;
                var pageHtmlBase64 = GetPagesHtmlBase64();
                var trialNum = jObject.trialNum;
                var docType = jObject.type;
                // Property names become the JSON keys sent to the service.
                Object param = new
                {
                    caseId,
                    pageHtml = pageHtmlBase64,
                    pagesMarks,
                    trialNum,
                    docType
                };
                LogManager.SystemLogger.Info(JsonConvert.SerializeObject(param));
                var result = await bussinessService.UploadPageHtmlAndMark(param);
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }
            // The process ends once the upload is done or has failed (logged above); the hidden,
            // minimized form would otherwise keep it alive.
            Environment.Exit(0);
        }
        #endregion

        /// <summary>
        /// 清理资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components only on explicit disposal, not from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Name = "Form1";
            this.ShowInTaskbar = false;
            this.Text = "Form1";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
