/*
 * Buffers JSON strings in memory and appends them to a file in the Monitor folder every five
 * seconds. On a longer configured period it uploads the finished file as a multipart POST and
 * deletes it. CacheData fills dataList and the save timer drains it through SaveDataToFile. The
 * send timer moves savePath to a fresh name so later saves go to a new file while the old one
 * becomes sendPath. lockThis guards the list, the appends and the upload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Runtime.InteropServices;
using System.IO;
using milefen.Court.Client.Core;
using System.Net;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Configuration;

namespace milefen.Court.Client.Service
{
    public class MonitorService
    {
        private static System.Timers.Timer saveTimer = new System.Timers.Timer();
        private static System.Timers.Timer sendTimer = new System.Timers.Timer();
        private static bool isStop = true;
        private static string sendUrl = "";
        private static readonly string folderPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Monitor");
        private static string savePath = "";
        private static string sendPath = "";
        private static object lockThis = new object();
        /// <summary>
        /// The setting is in minutes: a value of 10 gives 10 * 60 * 1000 = 600000 ms. A missing or
        /// non-numeric setting makes this static initializer throw, leaving the type unusable.
        /// </summary>
        private static int fileTimeInterval = int.Parse(ConfigurationManager.AppSettings["FileTimeInterval"]) * 60 * 1000;
        private static List<string> dataList = new List<string>();
        /// <summary> 
        /// 以读写方式打开文件，该文件必须存在。
        /// </summary>
        public const int OF_READWRITE = 2;
        /// <summary> 
        /// 不拒绝其他程序读写打开的文件。
        /// </summary>
        public const int OF_SHARE_DENY_NONE = 0x40;
        /// <summary> 
        /// 在打开文件出错时，函数_lopen()返回值。
        /// </summary>
        public static readonly IntPtr HFILE_ERROR = new IntPtr(-1);

        /// <summary>
        /// Used only to probe whether a file can be opened: a handle means it opened, and
        /// HFILE_ERROR means it did not.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern IntPtr _lopen(string lpPathName, int iReadWrite);

        [DllImport("kernel32.dll")]
        public static extern bool CloseHandle(IntPtr hObject);

        /// <summary>
        /// 开始
        /// </summary>
        public static void Start(string url)
        {
            sendUrl = url;
            saveTimer.Interval = 1000 * 5;
            // Elapsed is raised on thread-pool threads, so the tick methods can run at the same
            // time as CacheData callers.
            saveTimer.Elapsed += new ElapsedEventHandler(saveTimerTick);
            sendTimer.Interval = fileTimeInterval;
            sendTimer.Elapsed += new ElapsedEventHandler(sendTimerTick);
            saveTimer.Start();
            sendTimer.Start();
            IsAlreadyStart = true;
        }

      

        /// <summary>
        /// 停止
        /// </summary>
        public static void stop()
        {
            saveTimer.Stop();
            sendTimer.Stop();
            isStop = true;
            IsAlreadyStart = false;
        }


        /// <summary>
        /// 5秒检查一次
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void saveTimerTick(object sender, EventArgs e)
        {
            SaveData();
        }

        /// <summary>
        /// 定时发送
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void sendTimerTick(object sender, EventArgs e)
        {
            SendFileData();
        }

        /// <summary>
        /// 临时存储数据
        /// </summary>
        /// <param name="json"></param>
        public static void CacheData(string json)
        {
            // isStop is private, starts true and is only ever set to true, so every call queues
            // the string.
            if(isStop)
            {
                lock(lockThis)
                {
                    dataList.Add(json);
                }
            }
        }

        /// <summary>
        /// 整理到文件
        /// </summary>
        private static void SaveData()
        {
            // Count is read without the lock; an empty queue skips the tick, so no empty file is
            // created.
            if(dataList.Count == 0)
            {
                return;
            }
            Task.Factory.StartNew(() => {
                
                try
                {
                    // On the first save the folder does not exist yet. It is created together with
                    // a new file name made of "monitor", DateTime.Now.Ticks and ".json".
                    if(!Directory.Exists(folderPath))
                    {
                        Directory.CreateDirectory(folderPath);
                        savePath = Path.Combine(folderPath, "monitor" + DateTime.Now.Ticks + ".json");
                        SaveDataToFile();
                    }
                    else
                    {
                        if(File.Exists(savePath))     //文件存在
                        {
                            int i = IsFileOpen(savePath);
                            // IsFileOpen returns 1 when the probe could open the file; then the
                            // write waits 50 ms before appending, while any other result appends
                            // at once.
                            if(i == 1)      //打开
                            {
                                Thread.Sleep(50);
                                SaveDataToFile();
                            }
                            else   //未打开
                            {
                                SaveDataToFile();
                            }
                        }
                        else      //新建文件
                        {
                            // Reached when savePath is still empty or names a file not yet
                            // written, as right after SendFileData. A fresh tick-based name is
                            // chosen and FileMode.Append creates the file.
                            savePath = Path.Combine(folderPath, "monitor" + DateTime.Now.Ticks + ".json");
                            SaveDataToFile();
                        }
                    }
                }
                catch(Exception e)
                {
                    LogManager.SystemLogger.Error(string.Format("数据存文件出错：{0}", e.ToString()));
                }
            });
        }

        /// <summary>
        /// 存储文件
        /// </summary>
        public static void SaveDataToFile()
        {
            lock(lockThis)
            {
                FileStream fs = new FileStream(savePath, FileMode.Append);
                StreamWriter sw = null;
                sw = new StreamWriter(fs);

                int i;
                for(i = 0; i < dataList.Count; i++)
                {
                    sw.WriteLine(dataList[i]);
                }
                sw.Close();
                // Holding the lock across both the writing and the removal stops CacheData from
                // adding in between. Exactly the i lines written are removed, e.g. 3 queued lines
                // give i = 3 and an empty list.
                dataList.RemoveRange(0, i);
            }
        }

        /// <summary>
        /// 判断文件是否打开，
        /// </summary>
        /// <param name="path"></param>
        /// <returns>0:不存在，1：已打开 ，2：未打开</returns>
        public static int IsFileOpen(string path)
        {
            string filePath = path;
            if(!File.Exists(filePath))
            {
                return 0;
            }
            // 2 | 0x40 = 0x42 asks for read-write access while letting others keep the file open.
            // The handle is closed at once, since only success matters.
            IntPtr vHandle = _lopen(filePath, OF_READWRITE | OF_SHARE_DENY_NONE);
            if(vHandle == HFILE_ERROR)
            {
                return 2;
            }
            CloseHandle(vHandle);
            return 1;
        }

        /// <summary>
        /// 整理文件后发送数据，并删除文件
        /// </summary>
        public static void SendFileData()
        {
            // The current file becomes sendPath before savePath gets a new name, so the next save
            // tick writes to a new file instead of the one being uploaded.
            sendPath = savePath;
            savePath = Path.Combine(folderPath, "monitor" + DateTime.Now.Ticks + ".json");
            Task.Factory.StartNew(() => {
                
                try
                {
                retry:
                    int i = IsFileOpen(sendPath);
                    // 0 means no file exists at sendPath, as when nothing was saved since the last
                    // send, so there is nothing to upload.
                    if(i == 0)
                    {
                        return;
                    }
                    else if(i == 1)
                    {
                        // Upload and delete run under lockThis, so no append can happen during
                        // them. An exception skips File.Delete and leaves the file on disk.
                        lock(lockThis)
                        {
                            FileInfo fileInfo = new FileInfo(sendPath);
                            var fileSize = Convert.ToInt16(Math.Ceiling(fileInfo.Length / 1024.0));
                            HttpUploadFile(sendUrl, sendPath);
                            File.Delete(sendPath);
                            sendPath = "";
                        }
                    }
                    else
                    {
                        Thread.Sleep(50);
                        // When the open fails, the check repeats every 50 ms on the same file, with
                        // no limit.
                        goto retry;
                    }
                }
                catch(Exception e)
                {
                    LogManager.SystemLogger.Error(string.Format("数据文件发送出错：{0}", e.ToString()));
                }
            });
        }


        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string HttpUploadFile(string url, string path)
        {
            HttpWebRequest webrequest = (HttpWebRequest)WebRequest.Create(url);

            CookieContainer cookieContainer = new CookieContainer();
            webrequest.CookieContainer = cookieContainer;
            webrequest.AllowAutoRedirect = true;
            webrequest.Method = "POST";

            string boundary = DateTime.Now.Ticks.ToString("X"); // 随机分隔线
            webrequest.ContentType = "multipart/form-data;charset=utf-8;boundary=" + boundary;

            // Body layout: CRLF, --boundary, CRLF, the part headers ending in a blank line, the
            // raw file bytes, then CRLF, --boundary--, CRLF to close the form.
            byte[] boundayinfo = System.Text.Encoding.UTF8.GetBytes("\r\n--" + boundary + "\r\n");
            byte[] endinfo = System.Text.Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            
            // Takes the text after the last slash or backslash. With neither, lastIndex is -1 and
            // the whole path is used, e.g. C:\x\monitor1.json gives monitor1.json.
            int lastIndex = path.LastIndexOfAny(new[] { '\\', '/' });
            string name = path.Substring(lastIndex + 1);                       //文件名

            StringBuilder strBuilder = new StringBuilder(string.Format("Content-Disposition:form-data;name=\"file\";filename=\"{0}\"\r\nContent-Type:application/octet-stream\r\n\r\n", name));
            byte[] header = System.Text.Encoding.UTF8.GetBytes(strBuilder.ToString()); //文件头部
            FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
            // The whole file is held in one array, so memory use grows with the file size.
            byte[] datainfo = new byte[fileStream.Length];                      //所有文件数据
            fileStream.Read(datainfo, 0, datainfo.Length);
            fileStream.Close();

            Stream sr = webrequest.GetRequestStream();
            sr.Write(boundayinfo, 0, boundayinfo.Length);
            sr.Write(header, 0, header.Length);
            sr.Write(datainfo, 0, datainfo.Length);
            sr.Write(endinfo, 0, endinfo.Length);
            sr.Close();

            // The reply must parse as a JSON object whose msg field is logged and returned;
            // otherwise the exception reaches SendFileData's handler.
            HttpWebResponse response = (HttpWebResponse)webrequest.GetResponse();
            Stream stream = response.GetResponseStream();
            StreamReader reader = new StreamReader(stream, Encoding.UTF8);
            string result = reader.ReadToEnd();
            JObject obj = JsonConvert.DeserializeObject(result, typeof(JObject)) as JObject;
            string msg = obj.Value<string>("msg");
            LogManager.SystemLogger.Info(string.Format("上传文件至运维平台{0}", msg));
            return msg;
        }

        /// <summary>
        /// Set true by Start and false by stop; the class itself never reads it.
        /// </summary>
        public static bool IsAlreadyStart { get; set; }
    }
}
