/*
 * Manages Word and RTF templates in TempFile/Templates under the application folder. It downloads
 * templates listed in a server JSON reply, validates and copies local files into the folder, lists
 * them, and builds paths to them and their .png thumbnails. Check creates the folder on demand and
 * is called first by DownloadTemplates, Validate, GetFiles and CopyFrom.
 */
using static milefen.Court.Client.Core.LogManager;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
 
using System.Linq;
using System.Net;
 
namespace milefen.Court.Client.Service
{
    public static class TemplateManager
    {
        private static string templateDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempFile/Templates/");
        public static void DownloadTemplates(JObject obj)
        {
            try
            {
                Check();
                Dictionary<string, string> urlDic;
                if (URLTryParse(obj, out urlDic))
                {
                    if (urlDic != null && urlDic.Count > 0)
                    {
                        foreach (var kv in urlDic)
                        {
                            // Keys from the reply become file names. Once GetFullPath resolves any
                            // .. parts, a key landing outside the template folder, such as
                            // ..\x.doc, is skipped.
                            var saveTo = Path.GetFullPath(Path.Combine(templateDir, kv.Key));
                            if (!IsInTemplateDir(saveTo))
                            {
                                continue;
                            }
                            using (WebClient webClient = new WebClient())
                            {
                                if (File.Exists(saveTo))
                                {
                                    File.Delete(saveTo);
                                }
                                // The download is only started here and the loop moves on at once,
                                // after deleting the old file. Any exception ends the whole batch
                                // silently in the outer catch.
                                webClient.DownloadFileAsync(new Uri(kv.Value), saveTo);
                            }
                        }
                    }
                }
            }
            catch
            {
                //下载失败 ，无所谓
            }

        }

        /// <summary>
        /// Expects a data array of objects with templateName and templateUrl. A missing array or
        /// field, or a repeated templateName that makes Add throw, yields false with urlDic null,
        /// so nothing from that reply is downloaded.
        /// </summary>
        public static bool URLTryParse(JObject obj, out Dictionary<string, string> urlDic)
        {
            try
            {
                urlDic = new Dictionary<string, string>();
                var data = (JArray)obj["data"];
                foreach (var item in data)
                {
                    var templateName = item["templateName"].Value<string>();
                    var templateUrl = item["templateUrl"].Value<string>();
                    urlDic.Add(templateName, templateUrl);
                }
                return true;
            }
            catch
            {
                urlDic = null;
                return false;
            }

        }

        /// <summary>
        /// Returns null when the file may be added, otherwise the message for the first failing
        /// check, in this order: empty name, more than 30 characters, over 5 MB, 30 or more files
        /// in the folder, and an existing file with the same name without extension.
        /// </summary>
        public static string Validate(string fileName, string targetFile)
        {
            Check();
            if (string.IsNullOrEmpty(fileName)) return "模板名不能为空";
            if (fileName.Length > 30) return "模板名不能超过30个字符";
            // GetFileSize gives megabytes: 6291456 bytes / 1024 / 1024 = 6.0, which is rejected;
            // an empty path counts as 0.
            if (GetFileSize(targetFile) > 5) return "模板文件大小不能超过5M";

            DirectoryInfo info = new DirectoryInfo(templateDir);
            var fileInfos = info.GetFiles();
            // Every file in the folder counts here, thumbnails included, so 15 templates with 15
            // .png files already reach the limit.
            if (!(fileInfos.Count() < 30)) return "模板库数量已达上限30个";

            foreach (var item in fileInfos)
            {
                if (Path.GetFileNameWithoutExtension(item.FullName) == fileName)
                {
                    return "同名文件已经存在,请重命名或删除文件";
                }
            }
            return null;


        }



        public static List<FileInfo> GetFiles()
        {
            Check();

            List<string> files = new List<string>();
            List<string> validFiles = new List<string>();
            List<FileInfo> fileInfos = new List<FileInfo>();
            //文件夹下所有word文档
            files.AddRange(Directory.GetFiles(templateDir, "*.doc", SearchOption.TopDirectoryOnly));
            files.AddRange(Directory.GetFiles(templateDir, "*.docx", SearchOption.TopDirectoryOnly));
            // On Windows a three-letter pattern such as *.doc also matches .docx, so one path can
            // be listed twice; the loop keeps only its first entry.
            files.AddRange(Directory.GetFiles(templateDir, "*.rtf", SearchOption.TopDirectoryOnly));
            //去除可能重复的
            foreach (var file in files)
            {
                if (File.Exists(file))
                {
                    //排除重复的
                    if (!validFiles.Contains(file))
                    {
                        FileInfo fileInfo = new FileInfo(file);
                        validFiles.Add(file);
                        fileInfos.Add(fileInfo);
                    }
                }
            }
            return fileInfos;
        }


        public static string CopyFrom(string fileName, string sourcePath)
        {
            Check();

            string ext = Path.GetExtension(sourcePath);
            var tempFile = templateDir + fileName + ext;
            // The plain concatenation relies on templateDir ending in a slash, and an existing
            // file with that name and extension is overwritten.
            File.Copy(sourcePath, tempFile, true);
            return tempFile;
        }


        public static string GetFullPathByName(string fileName, string ext = null)
        {
            // A null ext concatenates as empty, giving the bare name.
            return Path.GetFullPath(templateDir + fileName + ext);
        }


        public static string GetFullPathOfThumbnail(string fileName)
        {
            return Path.GetFullPath(templateDir + fileName + ".png");
        }


        private static bool IsInTemplateDir(string fullPath)
        {
            var baseDir = Path.GetFullPath(templateDir);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }
            // The added separator stops a sibling folder such as Templates2 from passing the
            // prefix test, and case is ignored.
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }


        private static void Check()
        {
            if (!Directory.Exists(templateDir))
            {
                Directory.CreateDirectory(templateDir);
            }
        }


        public static double GetFileSize(string fileName)
        {
            double fileSize = 0;
            if (string.IsNullOrEmpty(fileName)) return fileSize;
            FileInfo bigfileinfo = new FileInfo(fileName);
            fileSize += bigfileinfo.Length / 1024.0 / 1024;
            return fileSize;
        }
    }
}
