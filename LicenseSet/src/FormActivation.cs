/*
 * Drives license activation and checking for the speech-recognition client through one shared
 * form. A caller first runs CreatSingleForm, which stores the client Author record and the form
 * instance in static fields, then awaits CheckLicenseAndUpdate, which posts that record to the
 * proxy's license check endpoint and reports the result through a callback. If the check fails,
 * the form opens modally. The user fills in address, license and remark, and the button runs
 * ActivateClient, which posts to the activate endpoint and, on success, hides the form and calls
 * the same callback. The static licenseStatus holds the latest outcome for other code to read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using CommonTools;
using CommonTools.UserControl;
using AsrProvider.Model;
using Newtonsoft.Json;
using LicenseSet.Properties;
using MyLog;

namespace LicenseSet
{
    public partial class FormActivation : BaseForm
    {
        /// <summary>
        /// Set only by CreatSingleForm; the static helpers below read this instance, so
        /// CreatSingleForm must run before any of them.
        /// </summary>
        private static FormActivation SingleForm;
        public static string successCode = "success";
        /// <summary>
        /// Shared outcome of the last check or activation. It is volatile so that a thread reading
        /// it without a lock sees the latest write.
        /// </summary>
        public static volatile LicenseStatus licenseStatus = LicenseStatus.checking;
        private static readonly object locker = new object();
        /// <summary>
        /// Becomes true only after a successful activation response in ActivateClient.
        /// </summary>
        private bool isActive = false;//是否已激活
        /// <summary>
        /// Stored by CheckLicenseAndUpdate so that a later successful ActivateClient can report
        /// checkPass to the same caller.
        /// </summary>
        private System.Action<LicenseStatus> activeHandle;//激活成功后的操作（1）待检测（2）检测通过（3）检测不通过
        private System.Action updateHanle;//激活成功后的操作，但会弹出更新
        /// <summary>
        /// Static and shared by all instances. It is serialized as the request body for both the
        /// check and activate posts, and it is null until CreatSingleForm assigns it.
        /// </summary>
        private static AsrProvider.Model.Author CurrentInfo;//当前激活客户端信息(服务器类型、客户端类型、主机名、mac地址、退出)

        public delegate void DResultHandle();

        public FormActivation()
        {
            // Must run first, because the lines below write into activeInfo, which it creates.
            InitializeComponent();
            //初始化平台地址
            this.activeInfo.Url = CommonTools.IniRelations.getValueBySecKey(CommonTools.AllSections.autoUpdate_a, CommonTools.AllKeys.a_updateIp);
            // Prefills the license id and remark from the INI sections, so a previously saved
            // license shows up in the form.
            this.activeInfo.LicenseId = CommonTools.IniRelations.getValueBySecKey(CommonTools.AllSections.author_u, CommonTools.AllKeys.u_licenseId);
            this.activeInfo.Remark = CommonTools.IniRelations.getValueBySecKey(CommonTools.AllSections.author_u, CommonTools.AllKeys.u_remark);
        }


        /// <summary>
        /// 激活操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnActive_Click(object sender, EventArgs e)
        {
            // The button stays disabled while the request is in flight, so repeated clicks cannot
            // start overlapping activations. The await resumes on the UI thread, where it is
            // re-enabled.
            btnActive.Image = Resources.btnBlueClick;
            btnActive.Enabled = false;
            await ActivateClient();
            btnActive.Enabled = true;
        }
        /// <summary>
        /// 返回Authorresponse
        /// </summary>
        /// <returns></returns>
        private AuthorResponse getAuthorResponse(string jsonString)
        {
            // This default is what is returned when the message is empty or the JSON fails to
            // parse.
            AuthorResponse result = AuthorResponse.get500();
            try
            {
                if (!String.IsNullOrEmpty(jsonString))
                {
                    result = JsonConvert.DeserializeObject<AuthorResponse>(jsonString);
                }
            }
            catch (Exception e)
            {
                // The parse error is logged and the method falls through to return the default
                // response.
                Log4.Log.Error("json 序列化失败 ", jsonString, e.ToString());
            }
            return result;
        }
        /// <summary>
        /// 激活客户端
        /// </summary>
        /// <returns></returns>
        private async Task ActivateClient()
        {
            //检测输入的内容是否正确
            if (string.IsNullOrWhiteSpace(activeInfo.Url))
            {
                // Each failed input check shows a red hint and returns before any network call or
                // config change.
                SetWornString("请填写激活地址！");
                return;
            }
            if (string.IsNullOrWhiteSpace(activeInfo.LicenseId))
            {
                SetWornString("请填写License！");
                return;
            }
            // The limit is exclusive: a 149-character remark passes, and a 150-character one is
            // rejected.
            if (activeInfo.Remark.Length >= 150)
            {
                SetWornString("备注必须小于150字！");
                return;
            }
            //设置平台地址
            LicenseControl.SetPlatformUrlAndLicenseId(activeInfo.Url, activeInfo.LicenseId, activeInfo.Remark);
            //当前信息录入
            CurrentInfo.LicenseId = activeInfo.LicenseId;
            // The entered values are copied into the shared record before the post, because that
            // record is the request body.
            CurrentInfo.Remark = activeInfo.Remark;
            try
            {
                // Only HttpListenerException is caught and logged, so activation continues with
                // the existing config. Other exception types propagate out of this method.
                await SetConfigHelper.asyncInitConfig();
            }
            catch (System.Net.HttpListenerException e)
            {
                Log4.Log.Info("同步服务器配置接口无法访问", e.ToString());
            }
            //对话授权信息配置
            //获取平台地址
            string activatePostUrl = "http://" + LicenseControl.ProxyIpAndPort + "/proxy/license/activate";
            // The URL is built from LicenseControl.ProxyIpAndPort as it stands after the config
            // sync above.
            Log4.Log.Info("激活地址的 url ", activatePostUrl);
            //获取回应
            HttpResponse response = await HttpHelper.PostHttpRequestJson(activatePostUrl, JsonConvert.SerializeObject(CurrentInfo), 7);
            //输出返回结果
            Log4.Log.Info("返回的结果：", JsonConvert.SerializeObject(response));
            // On a transport-level error the message is shown and licenseStatus is left unchanged.
            if (response.type == HttpResponse.Type.ERROR)
            {
                SetWornString("服务器状态异常，请联系管理员");
                return;
            }
            string SnData = response.message;
            Log4.Log.Info("激活请求的结果 ", SnData);
            //解析返回数据
            AuthorResponse AIRespond = getAuthorResponse(SnData);
            // The null check only guards the success branch; the else branch still reads
            // AIRespond.msg.
            if (AIRespond != null && AIRespond.success)
            {
                isActive = true;
                Log4.Log.Info("机器码：" + LicenseControl.machineCode);
                licenseStatus = LicenseStatus.checkPass;
                // The form is hidden rather than closed, so SingleForm stays usable. When the form
                // is open through ShowDialog, hiding it ends the modal dialog.
                this.Hide();
                if (this.activeHandle != null)
                {
                    // Called with checkPass; this is the callback stored by an earlier
                    // CheckLicenseAndUpdate.
                    this.activeHandle(licenseStatus);
                }
            }
            else
            {
                Log4.Log.Error("激活失败，AI返回内容为：", SnData);
                // The server's msg is appended, for example "激活失败,license expired".
                SetWornString(string.Format("激活失败,{0}", AIRespond.msg));
            }
        }
        /// <summary>
        /// 检测本地的License是否有效
        /// </summary>
        /// <param name="activeHandle">激活失败后需要施行的方案</param>
        public async Task CheckLicenseAndUpdate(System.Action<LicenseStatus> activeHandle, bool isNeedCheckUpdate = true, System.Action updateHanle = null)
        {
            // Marks a check as in progress until one of the paths below sets checkPass or
            // checkFalse.
            licenseStatus = LicenseStatus.checking;//默认检测失败状态
            this.updateHanle = updateHanle;
            this.activeHandle = activeHandle;
            // With no platform address the check fails without a network call. The form opens
            // modally, and activeHandle is not called on this path.
            if (string.IsNullOrEmpty(LicenseControl.PlatformIpAndPort))
            {
                SetWornString("语音识别平台地址未填写");
                licenseStatus = LicenseStatus.checkFalse;
                this.ShowDialog();
                return;
            }
            try
            {
                //设置平台地址
                LicenseControl.SetProxyUrl(activeInfo.Url);
                // The proxy URL is set from the form's address before the sync, so the check below
                // uses the synced proxy address.
                await SetConfigHelper.asyncInitConfig();
            }
            catch (System.Net.HttpListenerException e)
            {
                Log4.Log.Info("同步服务器配置接口无法访问", e.ToString());
            }
            // The update check is awaited before the license post, and updateHanle is passed on to
            // VersionControl.
            if (isNeedCheckUpdate == true)
            {
                //客户端的更新操作
                await VersionControl.Instance.checkUpdate(ClientTypeCode.AddIn, this.updateHanle);
            }
            //对话授权信息配置
            //获取平台地址
            string checkPostUrl = "http://" + LicenseControl.ProxyIpAndPort + "/proxy/license/check";
            Log4.Log.Info("检测激活的地址：", checkPostUrl);


            //获取回应
            HttpResponse response = await HttpHelper.PostHttpRequestJson(checkPostUrl, JsonConvert.SerializeObject(FormActivation.CurrentInfo), 7);
            //输出返回结果
            Log4.Log.Info("返回的结果：", JsonConvert.SerializeObject(response));
            // On a transport error the status is checkFalse and the modal form opens, but
            // activeHandle is not called.
            if (response.type == HttpResponse.Type.ERROR)
            {
                SetWornString("服务器状态异常，请联系管理员");
                licenseStatus = LicenseStatus.checkFalse;
                this.ShowDialog();
                return;
            }
            string SnData = response.message;
            //解析返回数据
            AuthorResponse AIRespond = getAuthorResponse(SnData);
            // A parsed response maps directly: success gives checkPass, and anything else,
            // including the default from getAuthorResponse, gives checkFalse.
            licenseStatus = AIRespond.success ? LicenseStatus.checkPass : LicenseStatus.checkFalse;//记录当前License状态(0=待检测 1=检测通过 -1=检测不同过)
            // Called for both outcomes, before any dialog opens, so the caller learns the result
            // first.
            activeHandle(licenseStatus);
            if (!AIRespond.success)
            {
                Log4.Log.Error("检测激活失败，AI返回内容为：", SnData);
                SetWornString(string.Format("激活失败,{0}", AIRespond.msg));
                // Blocks until the form is closed or hidden. A successful activation from the
                // button hides it and calls activeHandle again with checkPass.
                this.ShowDialog();
            }
        }
        /// <summary>
        /// 窗口加载时加载的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormActivation_Load(object sender, EventArgs e)
        {
            LoadForm();
        }
        /// <summary>
        /// 加载窗口
        /// </summary>
        private void LoadForm()
        {
        }
        /// <summary>
        /// 获取当前窗口可见的状态
        /// </summary>
        /// <returns></returns>
        public static bool getSigleFormVisiable()
        {
            // Throws if CreatSingleForm has not run yet, because SingleForm is still null.
            return SingleForm.Visible;
        }
        /// <summary>
        /// 创建窗口副本
        /// </summary>
        public static FormActivation CreatSingleForm(Author authorInfo)
        {
            // Each call replaces both statics with a new record and a new form.
            CurrentInfo = authorInfo;
            SingleForm = new FormActivation();
            return SingleForm;
        }
        /// <summary>
        /// 设置版本类型控件的可视化
        /// </summary>
        /// <param name="status">状态参数</param>
        private static void SetEditonVisible(bool status)
        {
            
        }
        /// <summary>
        /// 影藏或者显示版本类型
        /// </summary>
        public static void HideOrShowEditonPanel(string clientType)
        {
            // Only the exact string "1" chooses true; null or any other value chooses false.
            if (clientType == "1")
            {
                SetEditonVisible(true);
            }
            else
            {
                SetEditonVisible(false);
            }
        }
        /// <summary>
        /// 保存版本类型
        /// </summary>
        public static void SaveEditonType()
        {
        }
        /// <summary>
        /// 获取流水码从文件中
        /// </summary>
        /// <param name="jsonString"></param>
        /// <returns></returns>
        public static string GetSerial(string jsonString)
        {
            // The "sn" field is extracted by LicenseControl.ManageReturnJson.
            return LicenseControl.ManageReturnJson(jsonString, "sn");
        }
        /// <summary>
        /// 保存流水号到文件
        /// </summary>
        /// <param name="Jsonsn"></param>
        public static void SaveSerial(string Jsonsn)
        {
        }
        /// <summary>
        /// 关闭窗口操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, EventArgs e)
        {
            // Hides the static instance, not necessarily this one, and keeps it alive for reuse.
            SingleForm.Hide();
        }
        /// <summary>
        /// 窗口的拖拽
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormActivation_MouseMove(object sender, MouseEventArgs e)
        {
            // Dragging only starts with the left button held.
            if (e.Button != MouseButtons.Left) return;
            // Capture is released first so that the message sent to the form's own handle can take
            // over the drag.
            BaseForm.ReleaseCapture();
            BaseForm.SendMessage(this.Handle, 274, 61458, 0);
        }
        private void lblHint_MouseMove(object sender, MouseEventArgs e)
        {
            // Unlike the form's handler, this one has no button check, so it sends the message on
            // any mouse move over the label.
            BaseForm.ReleaseCapture();
            BaseForm.SendMessage(this.Handle, 274, 61458, 0);
        }
        /// <summary>
        /// 窗口的关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormActivation_FormClosed(object sender, FormClosedEventArgs e)
        {
        }
        /// <summary>
        /// 设置警告信息
        /// </summary>
        /// <param name="text"></param>
        public void SetWornString(string text)
        {
            // The text appears in the red label in the right column of the button row.
            this.lblWornString.Text = text;
        }
        /// <summary>
        /// 鼠标移动到激活控件上
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnActive_MouseMove(object sender, MouseEventArgs e)
        {
            // The hover image is applied on each mouse move, and the default image is restored on
            // leave.
            btnActive.Image = Resources.btnBlueHover;
        }
        /// <summary>
        /// 鼠标离开激活控件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnActive_MouseLeave(object sender, EventArgs e)
        {
            btnActive.Image = Resources.btnBlueDefult;
        }
        /// <summary>
        /// 加载后初始化状态
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="enable"></param>
        /// <param name="dataSource"></param>
        private void initStatusAfterGetLocation(string msg, bool enable, object dataSource = null)
        {
            // Shows the message and enables or disables the activate button in one step.
            this.SetWornString(msg);
            this.btnActive.Enabled = enable;
        }

        /// <summary>
        /// 初始化下拉选项
        /// </summary>
        /// <param name="list"></param>
        private void InitSelectList(List<TypeModel> list)
        {
           
        }
        /// <summary>
        /// 用于下拉选中值为localTaiwan的事件，获取本地行业,地区列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbxEdition_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// 获取本地地区列表
        /// </summary>
        public void GetLocalList()
        {
        }
    }
}
