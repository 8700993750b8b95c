/*
 * Backs a problem-feedback view: Init fills UserName, Import adds up to three validated document
 * paths to CaseDocments, DeleteCase removes one, and Commit sends the description, phone and
 * account together with those files through BusinessService. The trial info is read once, in the
 * constructor, from the thread's LoginPrincipal, and an empty token switches to the court name and
 * the "niming" account. Results reach the view only through ErrorText and IsSuccess, each followed
 * by an explicit RaisePropertyChanged.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using milefen.Court.Client.Core;
using milefen.Court.Client.Events;
using milefen.Court.Client.Service;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Local;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace milefen.Court.Client.Views
{
    [POCOViewModel]
    public class UserCenterViewModel : ViewModelBase
    {
        private BusinessService bussinessService;
        /// <summary>
        /// Holds full file paths; Import's checks and Commit's upload both read this list, so
        /// duplicates are detected by exact path string.
        /// </summary>
        public ObservableCollection<string> CaseDocments { get; set; }

        private TrialInfoObject currentTrial;

        private readonly IEventAggregator eventAggregator;

        public String ErrorText { set; get; }

        public bool IsSuccess { get; set; }
        public String Phone { get; set; }
        public String Description { get; set; }

        public string UserName { get; set; }

        public UserCenterViewModel()
        {
            bussinessService = new BusinessService();
            eventAggregator = this.GetService<IEventAggregator>();
            CaseDocments = new ObservableCollection<string>();
            // Stays null when the current principal is not a LoginPrincipal; Commit's
            // null-conditional check then treats it like an empty token.
            currentTrial = Thread.CurrentPrincipal is LoginPrincipal ? (Thread.CurrentPrincipal as LoginPrincipal).TrialInfo : null;
        }

        public void Init()
        {
            try
            {
                // An empty token shows the configured court name instead of the logged-in user's
                // name.
                if (string.IsNullOrEmpty(currentTrial.Token))
                {
                    UserName = ConfigurationService.CourtName;
                }
                else
                {
                    UserName = UserLoginInfoManager.GetUserLoginInfo().UserName;
                }
                RaisePropertyChanged(() => UserName);
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "问题反馈初始化失败！");
            }
        }

        public void Import()
        {
            try
            {
                OpenFileDialog openFileDialog1 = new OpenFileDialog();
                openFileDialog1.Filter = "(*.docx;*.doc;*.txt;*.evtx)|*.docx;*.doc;*.txt;*.evtx";
                openFileDialog1.FilterIndex = 1;
                openFileDialog1.Multiselect = true;

                // Every selected path is added only if the whole selection passes validation; one
                // failing file rejects the batch.
                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    var fileNames = openFileDialog1.FileNames;
                    if (!CheckValidate(fileNames))
                        return;

                    foreach (var item in fileNames)
                    {
                        CaseDocments.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "问题反馈上传文档失败！");
            }
        }

        public async System.Threading.Tasks.Task Commit()
        {
            try
            {
                if (string.IsNullOrEmpty(Description))
                {
                    ErrorText = "问题描述不能为空，请输入!";
                    RaisePropertyChanged(() => ErrorText);
                    return;
                }
                // Without a token the account sent is the literal "niming" rather than UserName.
                string userName = string.IsNullOrEmpty(currentTrial?.Token) ? "niming" : UserName;
                var feedbackInfo = new Dictionary<string, string>
                {
                    { "problemDescribe",Description.Length > 500 ? Description.Substring(0,500) : Description},
                      {"tel",string.IsNullOrEmpty(Phone)?"123":Phone },
                      {"account",userName }

                };

                string reponsedata = await bussinessService.UploadUserFiles(feedbackInfo, CaseDocments);
                dynamic obj = JObject.Parse(reponsedata);
                // Success is decided only by the response JSON's code field equalling "0"; a
                // response that is not valid JSON throws and lands in the catch below.
                if (obj.code == "0")
                {
                    IsSuccess = true;
                    RaisePropertyChanged(() => IsSuccess);
                }
                else
                {
                    ErrorText = "问题反馈提交失败，请联系管理员!";
                    RaisePropertyChanged(() => ErrorText);
                }
                LogManager.SystemLogger.Info(reponsedata);
            }
            catch (Exception ex)
            {
                // The exception's own message is shown to the user.
                ErrorText = ex.Message;
                RaisePropertyChanged(() => ErrorText);
                LogManager.SystemLogger.Error(ex, "问题反馈提交失败！");
            }
        }

        public void DeleteCase(int index)
        {
            try
            {
                // An index outside the list throws, is caught and logged, and leaves the list
                // unchanged.
                CaseDocments.RemoveAt(index);
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "问题反馈文件删除失败！");
            }
        }

        private bool CheckValidate(string[] fileNames)
        {
            // Checks run in order (duplicate, count, total size) and stop at the first failure.
            // For example, with two files held, choosing two more gives 4 > 3 and is refused.
            string fileName = IsHavFileName(fileNames);
            if (!string.IsNullOrEmpty(fileName))
            {
                ErrorText = string.Format("文件{0}已存在，请重新选择!", Path.GetFileName(fileName));
                RaisePropertyChanged(() => ErrorText);
                return false;
            }
            else if (CaseDocments != null && fileNames.Count() + CaseDocments.Count > 3)
            {
                ErrorText = "最多可以导入3个文件,已达上限!";
                RaisePropertyChanged(() => ErrorText);
                return false;
            }
            else
            {
                // Size counts the new files plus those already held: 4 MB held plus a 7 MB pick
                // gives 11 MB > 10 and is refused.
                var size = GetAllFileSize(fileNames);
                if (size > 10.0)
                {
                    ErrorText = "最多可以导入文件大小为10M,现已达到上限!";
                    RaisePropertyChanged(() => ErrorText);
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Returns the first chosen path already in CaseDocments, or an empty string when none
        /// match.
        /// </summary>
        private string IsHavFileName(string[] fileNames)
        {
            foreach (var item in fileNames)
            {
                if (CaseDocments.Contains(item))
                    return item;
            }
            return "";
        }

        private double GetAllFileSize(string[] fileNames)
        {
            double size = 0.0;
            foreach (var item in fileNames)
            {
                FileInfo fi = new FileInfo(item);
                // Bytes become megabytes by dividing by 1024 twice; FileInfo.Length throws for a
                // missing file, which Import's catch logs.
                size += fi.Length / 1024.0 / 1024.0;
            }
            foreach (var item in CaseDocments)
            {
                FileInfo fi = new FileInfo(item);
                size += fi.Length / 1024.0 / 1024.0;
            }
            return size;
        }
    }
}
