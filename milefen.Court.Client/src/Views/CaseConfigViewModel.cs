/*
 * Runs the case-material import screen: the user picks files, which are checked for duplicate
 * names and size and then split into two upload paths. Ordinary documents go up in one request and
 * their results are added to the on-screen lists. Large audio or video files and .zip archives are
 * streamed to the server in numbered chunks on a background task. When projection-screen mode is
 * on, a refresh message carrying the case id is sent over the message queue so other screens
 * reload the file list. Event-aggregator subscriptions keep the case id current, raise the
 * auto-patch event once, and report whether hot words exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using milefen.Court.Client.Core;
using milefen.Court.Client.Events;
using milefen.Court.Client.Infrastructure.Notify;
using milefen.Court.Client.Messages;
using milefen.Court.Client.Service;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Enums;
using milefen.Court.Client.Service.Local;
using milefen.Court.Client.Service.MQ;
using milefen.Court.Client.Service.State;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Threading;

namespace milefen.Court.Client.Views
{
    [POCOViewModel]
    public class CaseConfigViewModel : ViewModelBase
    {
        /// <summary>
        /// Raised only for the first PatchMessage received; isPatch suppresses every later one.
        /// </summary>
        public event EventHandler<EventArgs> AutoPatch;
        #region 字段
        private BusinessService businessService; // 业务服务
        private readonly IEventAggregator eventAggregator;                             // 事件聚合器
        private readonly IMessageService messageConsumer; //消息队列接收者
        /// <summary>
        /// Called with true when any of the person, place or other auto hot-word strings is
        /// non-empty, and false otherwise.
        /// </summary>
        public Action<bool> HasPatchTest;
        private readonly IDispatcherService dispatcherService; //线程调度服务
        #endregion

        #region 属性
        public IEventAggregator EventAggregator => GetService<IEventAggregator>(); // 事件聚合器

        public IOpenFileDialogService OpenFileDialogService => GetService<IOpenFileDialogService>(); // 打开文件对话框

        public IMessageBoxService MessageBoxService => GetService<IMessageBoxService>(); // 弹出消息框

        /// <summary>
        /// Display names shown in the list, cut to twelve characters plus "..." when longer.
        /// </summary>
        public ObservableCollection<string> CaseDocments { get; set; }// 上传的文件集合

        /// <summary>
        /// Full document records returned by the server, in the same order as the display names.
        /// </summary>
        public ObservableCollection<CaseDocment> AllCaseDocments { get; set; }

        /// <summary>
        /// Untruncated file names of uploaded documents, used to reject a second import of the same
        /// name.
        /// </summary>
        private List<string> caseFileName { get; set; }// 上传的文件名集合

        RefreshListMessageProcesser cmProcesser;//刷新文件管理列表消息处理者

        /// <summary>
        /// Read from the current principal's trial info; stays null when the principal is not a
        /// LoginPrincipal.
        /// </summary>
        public string caseId = string.Empty;//案件id

        private bool isPatch = false;

        /// <summary>
        /// Cleared only while the background audio upload runs, so Import can refuse to start a
        /// second import during that time.
        /// </summary>
        private bool isEnabled = true;
        #endregion

        #region 构造方法
        public CaseConfigViewModel()
        {
            eventAggregator = GetService<IEventAggregator>();
            dispatcherService = GetService<IDispatcherService>();
            messageConsumer = this.GetService<IMessageService>();
            cmProcesser = new RefreshListMessageProcesser();
            //注册消费者
            Action<string> Func_MQInit = (x) =>
             {
                 // The queue name is the court id with "PS" appended, so a court id "A1" registers
                 // the processor on "A1PS".
                 messageConsumer.RegisterProcesser<RefreshListMessage>(x + "PS", cmProcesser);
             };
            // If the court id is not known yet, registration waits for the CourtIdInitMessage that
            // supplies it.
            if (ConfigurationService.IsInitCourtId)
            {
                Func_MQInit(ConfigurationService.CourtId);
            }
            else
            {
                eventAggregator.Subscribe<CourtIdInitMessage>((x) =>
                {
                    Func_MQInit(x.CourtId);
                });
            }

            // 上传音频--FOR 音频文件 
            CaseDocments = new ObservableCollection<string>();
            AllCaseDocments = new ObservableCollection<CaseDocment>();
            businessService = new BusinessService();
            caseFileName = new List<string>();
            // Read once here and again on every DoInitializationMessage, so a case switch after
            // construction updates the id used for uploads and refresh messages.
            caseId = (Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo.CaseInfoId;
            EventAggregator.Subscribe<DoInitializationMessage>(msg =>
            {
                caseId = (Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo.CaseInfoId;
                if (caseId == null)
                    return;
                QueryAllCase();
            });
            eventAggregator.Subscribe<PatchMessage>(msg =>
             {
                 if (!isPatch)
                 {
                     AutoPatch?.Invoke(this, new EventArgs());
                     isPatch = true;
                 }
             });

            eventAggregator.Subscribe<ForPersonalityConfigViewMessage>(msg=>
             {
                 HasPatchTestFunc(msg.AllHotwords);
             });
        }

        public void HasPatchTestFunc(HotWordInfo AllHotwords)
        {
            // Operator precedence makes this true when any of the three strings is non-empty. For
            // example, empty person and place with a non-empty other name gives true, and all
            // three empty gives false.
            if (!(string.IsNullOrEmpty(AllHotwords.PersonNameAuto) &&
                  string.IsNullOrEmpty(AllHotwords.PlaceNameAuto)) ||
                !string.IsNullOrEmpty(AllHotwords.OthersNameAuto))
                HasPatchTest?.Invoke(true);
            else HasPatchTest?.Invoke(false);
        }
        #endregion

        #region 方法
        public void QueryAllCase()
        {

        }
        /// <summary>
        /// 执行导入操作
        /// </summary>
        public async Task Import()
        {
            // The operation is recorded before the busy check, so refused attempts are counted as
            // well.
            DataBuryingManager.AddOperationData(OperationType.ImportCaseData, OperationArea.Culture);
            if (!isEnabled)
            {
                eventAggregator.Notify(new NotificationMessage()
                {
                    Text = "当前正在上传中，请稍候..."
                });
                return;
            }

            #region  上传文件
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = @"所有文件|*.*";
            openFileDialog.FilterIndex = 1;
            openFileDialog.Multiselect = true;

            // Cancelling the dialog skips the uploads, but the refresh message at the end of the
            // method is still sent in projection-screen mode.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (!checkValidate(openFileDialog.FileNames))
                    return;
                List<string> listAudio = new List<string>();
                List<string> listMultimedia = new List<string>();
                foreach (var file in openFileDialog.FileNames)
                {
                    var fileExtension = Path.GetExtension(file).ToLower();
                    bool isMp3 = GetFileSize(file);

                    // && binds tighter than ||, so a .zip always takes the chunked audio path,
                    // while .mp3 or .mp4 takes it only when larger than 10 MB. A 4 MB .mp3 goes
                    // with the ordinary documents.
                    if ((fileExtension == ".mp3" || fileExtension == ".mp4") && isMp3 || fileExtension == ".zip")
                    {
                        listAudio.Add(file);
                    }
                    else
                    {
                        listMultimedia.Add(file);
                    }
                }
                if (listMultimedia.Count > 0)
                {
                    try
                    {
                        // Errors inside upLoadDoc are already reported there and an empty
                        // CasesObject comes back. The empty catch below only absorbs failures from
                        // adding to the list or reading FailedFiles.
                        var caseObject = await upLoadDoc(listMultimedia.ToArray());
                        AddCaseDataToList(caseObject);
                        if (!string.IsNullOrEmpty(caseObject.FailedFiles))
                        {
                            eventAggregator.Notify(new NotificationMessage()
                            {
                                Text = caseObject.FailedFiles + "上传失败！"
                            });
                        }
                    }
                    catch
                    {
                    }

                }
                if (listAudio.Count > 0)
                {
                    // StartNew with an async lambda returns a task whose own task ends when the
                    // lambda reaches its first incomplete await. Awaiting it therefore lets Import
                    // continue while the chunks are still uploading, and isEnabled guards against
                    // a second import in the meantime.
                    await Task.Factory.StartNew(async () =>
                    {
                        try
                        {
                            isEnabled = false;
                            if (await UploadAudio(listAudio) == 1)
                                QueryAllCase();
                            // Sent after the audio upload finishes, in addition to the refresh
                            // Import sends when it returns earlier.
                            if (StateBase.IsProjectionScreen)
                                SendRefreshListMessage();
                        }
                        catch
                        {
                        }
                        finally
                        {
                            isEnabled = true;
                        }
                    });
                }
            }
            #endregion
            if (StateBase.IsProjectionScreen)
                SendRefreshListMessage();
        }

        /// <summary>
        /// 刷新MQ管理的案件文件列表
        /// </summary>
        public void SendRefreshListMessage()
        {
            try
            {
                // The payload is only the case id; receivers decide which list to reload from it.
                RefreshListMessage message = new RefreshListMessage() { CommunicationContent = caseId };
                cmProcesser.Send(message);
            }
            catch (Exception ex)
            {
                // Send failures are logged and not rethrown, so callers such as Import are not
                // interrupted.
                LogManager.SystemLogger.Error(ex, "发送消息失败");
            }
        }
        /// <summary>
        /// 校验
        /// </summary>
        /// <param name="fileNames">文件名集合</param>
        /// <returns>校验结果</returns>
        private bool checkValidate(string[] fileNames)
        {
            // Only the file name part is compared, so the same name in another folder also counts
            // as already uploaded.
            string sameFile = isHavFileName(fileNames);
            if (!string.IsNullOrEmpty(sameFile))
            {
                string str = string.Format("文件【{0}】已存在，请重新选择!", sameFile);
                eventAggregator.Notify(new NotificationMessage()
                {
                    Text = str
                });
                return false;
            }

            // Returns the size of the first file over the limit, or 0.0 when none is, so the check
            // below rejects the whole selection if any single file is larger than 5 GB.
            double fileSizes = getFileSize(fileNames);
            if (fileSizes > 5 * 1024.0)
            {
                eventAggregator.Notify(new NotificationMessage()
                {
                    Text = "单个文件大小不可超过5G，请重新导入!"
                });
                return false;
            }
            return true;
        }
        /// <summary>
        /// 判断是否存在相同文件
        /// </summary>
        /// <param name="fileNames">文件名集合</param>
        /// <returns>相同的文件名</returns>
        private string isHavFileName(string[] fileNames)
        {
            foreach (var fileName in fileNames)
            {
                string name = Path.GetFileName(fileName);
                if (caseFileName.Contains(name))
                    return name;
            }
            return "";
        }
        /// <summary>
        /// Each file is measured on its own in megabytes, and the method stops at the first one
        /// above 5 × 1024 MB. For example, files of 100 MB and 6000 MB return 6000.
        /// </summary>
        private double getFileSize(string[] fileNames)
        {
            double fileSize = 0.0;
            foreach (var fileName in fileNames)
            {
                fileSize = 0.0;
                FileInfo f = new FileInfo(fileName);

                fileSize = (f.Length / 1024.0) / 1024.0;  //换算单位M
                if (fileSize > 5 * 1024.0)
                {
                    return fileSize;
                }
            }
            return 0.0;

        }

        /// <summary>
        /// True when the file is over 10 MB, for example 10485761 bytes. Import uses it to decide
        /// whether an .mp3 or .mp4 is streamed in chunks.
        /// </summary>
        private bool GetFileSize(string fileName)
        {
            double fileSize = 0.0;
            FileInfo f = new FileInfo(fileName);

            fileSize = (f.Length / 1024.0) / 1024.0;  //换算单位M
            if (fileSize > 10)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// 现在文件大小和
        /// </summary>
        /// <param name="fileNames">文件名集合</param>
        /// <returns>文件大小和</returns>
        private double getAllFileSize(string[] fileNames)
        {
            double fileSize = 0.0;
            foreach (var fileName in fileNames)
            {
                FileInfo f = new FileInfo(fileName);

                fileSize += (f.Length / 1024.0) / 1024.0;  //换算单位M
            }
            return fileSize;
        }
        /// <summary>
        /// 服务器文件大小和
        /// </summary>
        /// <returns>文件大小和</returns>
        private long getSerFileSize()
        {
            long size = 0;
            foreach (var model in AllCaseDocments)
            {
                // Integer division truncates each document separately, so a 1.9 MB document adds 1
                // and one under 1 MB adds 0.
                if (model.fileSize != null)
                    size += Convert.ToInt64(model.fileSize) / 1024 / 1024;
            }
            return size;
        }

        /// <summary>
        /// 案件列表添加数据
        /// </summary>
        /// <param name="caseObject">案件对象</param>
        private void AddCaseDataToList(CasesObject caseObject)
        {
            if (caseObject.CaseDomentList.Count > 0)
            {
                // Ordered by jzid so documents from one upload appear in that order, after any
                // already in the lists.
                var orderList = caseObject.CaseDomentList.OrderBy(x => x.jzid);
                foreach (var caseModel in orderList)
                {
                    string caseFile = caseModel.file;
                    //添加案件文件信息           
                    if (caseModel.file.Length > 12)
                    {
                        // For example "abcdefghijklmnop.pdf" is shown as "abcdefghijkl...", while
                        // caseFileName keeps the full name for duplicate checks.
                        caseFile = caseFile.Substring(0, 12) + "...";
                    }
                    CaseDocments.Add(caseFile);
                    caseFileName.Add(caseModel.file);
                    AllCaseDocments.Add(caseModel);
                }
            }


        }

        /// <summary>
        /// 上传案件
        /// </summary>
        /// <param name="files">文件名集合</param>
        /// <returns>返回案件对象</returns>
        private async Task<CasesObject> upLoadDoc(string[] files)
        {
            // Returned unchanged when the upload or parse throws, so callers get an object rather
            // than null.
            CasesObject caseObject = new CasesObject();
            try
            {
                JObject jObject = await businessService.UploadFiles(caseId, files);
                CasesObject.TryParse(jObject, out caseObject);
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error("上传案件资料失败Exception：{0}", ex.Message);
                eventAggregator.Notify(new NotificationMessage()
                {
                    Text = "上传案件资料失败"
                });
            }
            return caseObject;
        }

        /// <summary>
        /// 上传音频文件
        /// </summary>
        /// <returns>上传是否成功</returns>
        private async Task<int> UploadAudio(IList<string> audios)
        {
            // Chunk size is 10 MiB (10 × 1024 × 1024 bytes).
            const int BLOCK_SIZE = 10485760;

            int index = 0;
            Int64 offset = 0;
            // One buffer is reused for every chunk of every file. Only the first num bytes read
            // are encoded each time.
            byte[] buf = new byte[BLOCK_SIZE];
            Option option = new Option();
            JObject result = null;

            try
            {
                foreach (var audio in audios)
                {
                    using (FileStream srcFile = new FileStream(audio, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        while (true)
                        {
                            // Seeking to the running offset before each read keeps the chunks
                            // contiguous. offset and index are reset after each file so the next
                            // file starts at byte 0 with type 0.
                            srcFile.Seek(offset, SeekOrigin.Begin);
                            int num = srcFile.Read(buf, 0, buf.Length);
                            if (num == 0) break;

                            offset += num;
                            option.caseId = caseId;
                            option.fileData = Convert.ToBase64String(buf, 0, num);
                            option.fileName = Path.GetFileName(audio);
                            // The server path comes from the most recent response, linking this
                            // chunk to the data stored so far.
                            option.filePath = result == null ? string.Empty : result["filePath"].Value<string>();
                            option.fileSize = srcFile.Length;
                            // type 0 marks a file's first chunk and 1 each later one. For a 25 MiB
                            // file the chunks are 10, 10 and 5 MiB with types 0, 1 and 1, followed
                            // by the type 2 call below.
                            option.type = index > 0 ? 1 : 0;
                            result = await businessService.UploadAudios(option);

                            // A chunk that reports success 0 is sent once more with the same
                            // options. If that also fails, the user is notified and reading of
                            // this file stops.
                            if (result["success"].Value<int>() == 0)
                            {
                                result = await businessService.UploadAudios(option);
                                if (result["success"].Value<int>() == 0)
                                {
                                    eventAggregator.Notify(new NotificationMessage()
                                    {
                                        Text = "上传案件资料失败"
                                    });
                                    break;
                                }
                            }
                            index++;
                        }

                        // The closing call for each file carries no data and type 2. It still runs
                        // after a failed chunk, with the last response's path.
                        option.fileData = string.Empty;
                        option.filePath = result == null ? string.Empty : result["filePath"].Value<string>();
                        option.type = 2;
                        result = await businessService.UploadAudios(option);
                    }
                    // Forces a collection after each file to release the Base64 strings built for
                    // its chunks.
                    GC.Collect();
                    offset = 0;
                    index = 0;
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error("上传音频资料失败Exception：{0}", ex.Message);
                eventAggregator.Notify(new NotificationMessage()
                {
                    Text = "上传案件资料失败"
                });
            }
            // The result is the success value of the last server response, the closing call of the
            // last file. Import compares it with 1.
            return  result["success"].Value<int>();
        }

        /// <summary>
        /// 发送警告消息
        /// </summary>
        /// <param name="message">警告消息</param>
        public void SendErrorMessage(string message, ProcessingState state = ProcessingState.Warning)
        {
            eventAggregator.Notify(new NotificationMessage()
            {
                Text = message,
                State = state
            });
        }

        /// <summary>
        /// A null hotWord is passed on unchanged in the PatchResultMessage.
        /// </summary>
        public void SendPatchResultMessage(string hotWord = null)
        {
                eventAggregator.Notify(new PatchResultMessage()
                {
                    PatchResultHotWord = hotWord
                });
        }

        /// <summary>
        /// 发送至预热校对界面
        /// </summary>
        /// <param name="wordInfo">热词信息</param>
        public void SendForPersonalityConfigView(HotWordInfo wordInfo)
        {
        }
        # endregion
    }
}
