/*
 * Runs as a helper process that waits for a parent process to end, then zips the day's log folder
 * and uploads it. Main parses the single Base64 argument into UploadLogInArgs, builds UploadMain
 * and then parks its thread on a monitor so the process stays alive. UploadMain's timer checks the
 * parent's process id each second. When that process is gone, it compresses Log\yyyy-MM-dd, stops
 * the timer and starts an upload through BusinessService with dicValues. The upload task then ends
 * the process with Environment.Exit(0).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO;
using milefen.Court.Client.Service;
using System.Diagnostics;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Core;
using System.Threading.Tasks;

namespace milefen.Court.Client.UploadLog
{
    class Program
    {
        static object blockObj = new object();

        static void Main(string[] args)
        {
            // With any other argument count no UploadMain is created, so no timer runs and no
            // upload takes place.
            if (args.Length == 1)
            {
                UploadLogInArgs inArgs = UploadLogInArgs.ParseBase64(args[0]);
                UploadMain upload = new UploadMain(inArgs);
            }

            System.Threading.Monitor.Enter(blockObj);
            // Wait releases the lock and blocks the main thread. The work runs on timer and task
            // threads, and the process ends through Environment.Exit in the upload task.
            System.Threading.Monitor.Wait(blockObj);
            System.Threading.Monitor.Exit(blockObj);
        }

    }


    public class UploadMain
    {
        /// <summary>
        /// A static lock shared by all UploadMain instances, so timer callbacks on thread-pool
        /// threads never run the check body at the same time.
        /// </summary>
        static object objHandler = new object();
        private string basePath;
        System.Threading.Timer checkTimer;
        BusinessService businessService;

        /// <summary>
        /// 交换数据的一些值。
        /// </summary>
        private Dictionary<string, string> dicValues = new Dictionary<string, string>();

        /// <summary>
        /// 父进程输入的参数。
        /// </summary>
        private UploadLogInArgs ParentPara { get; set; }

        /// <summary>
        /// 文件压缩临时文件夹
        /// </summary>
        private string TempFileZipDic = "TempFileZip";

        /// <summary>
        /// These are milliseconds for checkTimer: the first check runs one second after
        /// construction, then one each second.
        /// </summary>
        private int dueTime = 1000, period = 1000;

        public UploadMain(UploadLogInArgs inArgs)
        {
            ParentPara = inArgs;
            dicValues.Add("ah", "");
            dicValues.Add("caseId", "");
            // courtId is filled with the machine's MAC address; ah and caseId start empty and are
            // sent as they stand.
            dicValues.Add("courtId", GetSystemInfoHelper.GetMacAddress());
            basePath = AppDomain.CurrentDomain.BaseDirectory;
            // 文件压缩临时文件夹
            TempFileZipDic = Path.Combine(basePath, TempFileZipDic);
            // 业务操作相关。
            businessService = new milefen.Court.Client.Service.BusinessService(inArgs.ControlCenterURL);
            // 设置检查的定时器。
            checkTimer = new System.Threading.Timer(timerCallBack, null, dueTime, period);
        }

        private void timerCallBack(object state)
        {
            lock (objHandler)
            {
                #region 检查进程是否存在
                try
                {
                    // Work starts only once the parent is gone. The timer is then set to -1
                    // (Timeout.Infinite), so no further ticks are scheduled.
                    if (!ChechProcExist())
                    {
                        // 1.压缩当天日志文件
                        List<string> lst = new List<string>();
                        // CompressLog returns an empty string when today's folder is missing, so
                        // the list can be empty and the upload is still started.
                        string compressFile = CompressLog("Log");
                        if (!string.IsNullOrEmpty(compressFile))
                        {
                            lst.Add(compressFile);
                        }

                        // The upload runs outside the lock. Exit follows the upload, and a failed
                        // upload is logged first.
                        Task.Factory.StartNew(async () =>
                        {
                            try
                            {
                                await UploadToServer(lst.ToArray());
                            }
                            catch (Exception ex)
                            {
                                LogManager.SystemLogger.Error(ex, "上传日志失败！");
                            }
                            Environment.Exit(0);
                        });


                        // 关闭当前的定时器。
                        checkTimer.Change(-1, -1);

                    }
                }
                catch (Exception ex)
                {
                    LogManager.SystemLogger.Error(ex, "定时检测进程失败！");
                }
                #endregion
            }
        }

        private async Task UploadToServer(string[] files)
        {
            await businessService.UploadLogs(dicValues, files);
        }

        /// <summary>
        /// 检测父进程是否存在，如果存在返回true，否则返回false。
        /// </summary>
        private bool ChechProcExist()
        {
            try
            {
                // GetProcessById throws when no process has that id. The catch turns that and any
                // other failure into false, which the timer treats as the parent having ended.
                Process process = Process.GetProcessById(ParentPara.ProcessId);
                return !process.HasExited;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 压缩压缩文件夹到指定文件夹
        /// </summary>
        /// <param name="dicName"></param>
        /// <returns></returns>
        private string CompressLog(string dicName = "Log")
        {
            // Today's folder is basePath\Log\yyyy-MM-dd, and its archive goes to
            // TempFileZip\Log_yyyy-MM-dd.zip.
            string yyyy_MM_dd = DateTime.Now.ToString("yyyy-MM-dd");
            string saveTimeMemFileDir = Path.Combine(basePath, dicName, yyyy_MM_dd);
            string strZip = string.Empty;
            try
            {
                if (Directory.Exists(saveTimeMemFileDir))
                {
                    if (!Directory.Exists(TempFileZipDic))
                    {
                        Directory.CreateDirectory(TempFileZipDic);
                    }
                    // strZip is set before zipping, so if ZipFiles throws, the caller still gets
                    // this path; it stays empty only when the folder is missing.
                    strZip = Path.Combine(this.TempFileZipDic, dicName + "_" + yyyy_MM_dd + ".zip");
                    CompressFiles.ZipFiles(saveTimeMemFileDir, strZip);
                }
                else
                {
                    LogManager.SystemLogger.Info("当天文件夹(" + dicName + "\\" + yyyy_MM_dd + ")不存在");
                }
            }
            catch (Exception err)
            {
                LogManager.SystemLogger.Error(err, "压缩文件夹(" + dicName + "\\" + yyyy_MM_dd + ")失败");
            }
            return strZip;
        }

        /// <summary>
        /// 压缩时间轴内存文件夹到指定文件夹
        /// </summary>
        /// <returns></returns>
        private string CompressTimeMemory()
        {
            string nowStr = DateTime.Now.ToString("yyyyMMdd");
            // The folder name uses yyyyMMdd, unlike CompressLog's yyyy-MM-dd, and ZipFile keeps
            // subfolders in the archive.
            string saveTimeMemFileDir = Path.Combine(basePath, "TempFile\\TimeMemory", nowStr);
            string strZip = string.Empty;
            try
            {
                if (Directory.Exists(saveTimeMemFileDir))
                {
                    if (!Directory.Exists(TempFileZipDic))
                    {
                        Directory.CreateDirectory(TempFileZipDic);
                    }
                    strZip = Path.Combine(this.TempFileZipDic, "TimeMemory_" + nowStr + ".zip");
                    CompressFiles.ZipFile(saveTimeMemFileDir, strZip);
                }
                else
                {
                    LogManager.SystemLogger.Info("当天文件夹(TimeMemory\\" + nowStr + ")不存在");
                }
            }
            catch (Exception err)
            {
                LogManager.SystemLogger.Error(err, "压缩文件夹(TimeMemory\\" + nowStr + ")失败");
            }
            return strZip;
        }

        /// <summary>
        /// 压缩当天请求摘要文件
        /// </summary>
        /// <returns></returns>
        private string CompressSummary()
        {
            string nowStr = DateTime.Now.ToString("yyyyMMdd");
            string saveTimeMemFileDir = Path.Combine(basePath, "TempFile\\Summary");
            string strZip = string.Empty;
            string saveFileDir = Path.Combine(this.TempFileZipDic, "Summary");
            try
            {
                if (!Directory.Exists(saveFileDir))
                {
                    Directory.CreateDirectory(saveFileDir);
                }
                // If TempFile\Summary does not exist, GetFiles throws and the catch logs it,
                // leaving strZip empty.
                DirectoryInfo di = new DirectoryInfo(saveTimeMemFileDir);
                foreach (FileInfo fi in di.GetFiles())
                {
                    // A file is taken when its last access time falls on today, compared as
                    // yyyyMMdd strings.
                    if (fi.LastAccessTime.ToString("yyyyMMdd") == nowStr)
                    {
                        // File.Copy does not overwrite, so a same-named file already in the
                        // staging folder throws into the catch.
                        File.Copy(fi.FullName, Path.Combine(saveFileDir, fi.Name));
                    }
                }
                // The count is of files in the source folder, not the staging folder; the staging
                // folder is zipped with ZipFile and then deleted with its contents.
                if (di.GetFiles().Count() > 0)
                {
                    strZip = System.IO.Path.Combine(this.TempFileZipDic, "Summary_" + nowStr + ".zip");
                    CompressFiles.ZipFile(saveFileDir, strZip);
                    Directory.Delete(saveFileDir, true);
                }
            }
            catch (Exception err)
            {
                LogManager.SystemLogger.Error(err, "压缩文件夹(TimeMemory\\" + nowStr + ")失败");
            }
            return strZip;
        }
    }
}
