/*
 * Runs a borderless dialog that collects one handwritten signature per named signer and combines
 * them into a single image. Each signer gets a tab whose PictureBox shows the captured signature,
 * and pageImage maps the signer's name (the tab text) to that image, or to null until it is
 * signed. Signatures arrive by three routes: window messages from axHWPenSign1 handled in WndProc,
 * strings added to the view model's SignImage collection, and the modal window opened by
 * InitHWTouchSign when RemoteSign is false. Selecting or clearing an unsigned tab restarts capture
 * and sends "initialize" to the view model. Submitting scales every image, merges them in the
 * configured direction, saves the result, passes it to the view model and closes the form.
 */
using DevExpress.Utils.MVVM;
using DevExpress.XtraTab;
using DevExpress.XtraTab.ViewInfo;
using milefen.Court.Client.Properties;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using milefen.Court.Client.Core;
using System.Drawing.Printing;
using milefen.Court.Client.Infrastructure.Notify;

namespace milefen.Court.Client.Views
{
    public partial class SignView : Form
    {
        #region 字段
        /// <summary>
        /// WndProc compares each incoming message id against this value and cancel_msg to tell
        /// completion from cancellation.
        /// </summary>
        private static Int32 complete_msg = 0X7FFE;//用于签名完成时处理系统消息
        private static Int32 cancel_msg = 0X7FFD;//用于取消签名时处理系统消息

        //HWPenSign.Capture方法返回值定义
        private static int HW_eOk = 0;                  //成功返回
        private static int HW_eDeviceNotFound = -1;     //未找到设备
        private static int HW_eFailedLoadModule = -2;   //设备初始化调用相应模块失败
        private static int HW_eFailedInitModule = -3;  //设备初始化相应模块失败
        private static int HW_eWrongImageFormat = -4;   //格式错误
        private static int HW_eNoSignData = -5;         //返回错误
        private static int HW_eInvalidInput = -6;       //无效输入参数

        /// <summary>
        /// The path is relative, so it resolves against the process's working directory when
        /// btnConfirm_Click saves the merged image.
        /// </summary>
        private static string imagePath ="TempFile/SignImage.png";
        /// <summary>
        /// Keys are signer names, which are also the tab texts and are kept unique by btnAdd_Click.
        /// A null value marks a signer who has not signed yet, and such an entry stops both adding
        /// a new signer and submitting.
        /// </summary>
        private Dictionary<string, Image> pageImage;
        /// <summary>
        /// These three lists are filled only inside btnConfirm_Click: first the scaled images, then
        /// the intermediate merge results that the view model writes into one of the last two
        /// lists.
        /// </summary>
        private List<Image> compressionImage;
        private List<Image> longitudinalMergeImage;
        private List<Image> transverseMergeImage;

        //汉王签名集成界面类
        private PrinoTro.HWSignatureWindow signView;
        //签名板种类，true：远程集成签名，false：HWPenSign签名
        private bool isRemoteSign;
        /// <summary>
        /// True when the SignImageDirection setting is "0", which selects the merge order that
        /// starts with the longitudinal merge.
        /// </summary>
        private bool signType;
        /// <summary>
        /// This starts as "left" to match the designer, which shows btnLeftSign highlighted and
        /// btnRightSign in white.
        /// </summary>
        private string signRole = "left";
        #endregion
        public SignView()
        {
            InitializeComponent();
            // This is set after InitializeComponent, so it overrides the designer's default
            // placement and centres the form on its owner when it is shown.
            StartPosition = FormStartPosition.CenterParent;
            // btnAdd is also the form's AcceptButton, so pressing Enter in the signer box adds the
            // signer.
            btnAdd.Select();
            // This skips the view-model hookup inside the designer, where no SignViewModel
            // instance exists.
            if (!this.mvvmContext1.IsDesignMode)
            {
                InitializeBindings();
            }
            // The pen control receives the form's window handle, which ties it to the form whose
            // WndProc handles its completion and cancel messages.
            this.axHWPenSign1.HWSetExtWndHandle(this.Handle.ToInt32());
            this.pageImage = new Dictionary<string, Image>();
            this.compressionImage = new List<Image>();
            this.transverseMergeImage = new List<Image>();
            this.longitudinalMergeImage = new List<Image>();
            // bool.Parse throws if RemoteSign is missing or is not "true" or "false", so a bad
            // setting makes the constructor fail.
            this.isRemoteSign = bool.Parse(ConfigurationManager.AppSettings["RemoteSign"]);
            // If SignImageDirection is missing, the Equals call throws. Any value other than "0"
            // selects the transverse-first merge.
            this.signType = ConfigurationManager.AppSettings["SignImageDirection"].Equals("0") ? true : false;
        }

        //设置数据绑定
        private void InitializeBindings()
        {
            // The handler targets whichever tab is selected when each item arrives, not the signer
            // the string belongs to.
            var fluentAPI = this.mvvmContext1.OfType<SignViewModel>();
            fluentAPI.ViewModel.SignImage.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null)
                {
                    foreach (var item in e.NewItems)
                    {
                        // Items that are not strings, or are empty strings, are skipped.
                        var imageString = item as string;
                        var selectPageText = this.xtraTabControl1.SelectedTabPage.Text;
                        if (!string.IsNullOrEmpty(imageString))
                        {
                            var image = fluentAPI.ViewModel.ChangeStringToImage(imageString);
                            var pc = this.xtraTabControl1.SelectedTabPage.Controls[0] as PictureBox;
                            if (pc != null)
                            {
                                pc.Image = image;
                                // Invoke runs the Enabled change on btnClear's UI thread, so this
                                // works even when the collection is changed from another thread.
                                this.btnClear.Invoke(new Action(() => { this.btnClear.Enabled = true; }));
                            }
                            // The image is stored even when the tab has no PictureBox, so that
                            // signer still counts as signed.
                            pageImage[selectPageText] = image;
                        }
                    }
                }
            };
        }

        #region 事件
        //自定义签名人员输入框
        private void textSigner_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawRectangle(Pens.LightBlue, 0, 0, this.textSigner.Width - 1, this.textSigner.Height - 1);
        }

        //自定义按钮
        private void btnLeftSign_Paint(object sender, PaintEventArgs e)
        {
            // The designer attaches this handler to both signer-pad buttons but sizes it from
            // btnLeftSign. Both buttons are 70×26, so the outline fits either one.
            e.Graphics.DrawRectangle(new Pen(Color.FromArgb(71, 120, 199)), 0, 0, btnLeftSign.Width - 1, btnLeftSign.Height - 1);
        }

        //绘制窗体边框
        private void SignView_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawRectangle(new Pen(Color.FromArgb(202, 202, 202)), 0, 0, Width - 1, Height - 1);
        }

        //选择签名板
        private void btnLeftSign_Click(object sender, EventArgs e)
        {
            // Both signer-pad buttons share this handler, and each button's designer Tag ("left"
            // or "right") becomes signRole. Each new tab later stores that value in its Tag.
            var button = sender as DevExpress.XtraEditors.SimpleButton;
            if (button != null)
            {
                // Tags other than "left" or "right" still set signRole, but neither button's
                // colours change.
                this.signRole = button.Tag.ToString();
                if (this.signRole == "left")
                {
                    this.btnLeftSign.Appearance.BackColor = Color.FromArgb(71, 120, 199);
                    this.btnLeftSign.Appearance.ForeColor = Color.White;
                    this.btnRightSign.Appearance.BackColor = Color.White;
                    this.btnRightSign.Appearance.ForeColor = Color.Black;
                }
                else if (this.signRole == "right")
                {
                    this.btnLeftSign.Appearance.BackColor = Color.White;
                    this.btnLeftSign.Appearance.ForeColor = Color.Black;
                    this.btnRightSign.Appearance.BackColor = Color.FromArgb(71, 120, 199);
                    this.btnRightSign.Appearance.ForeColor = Color.White;
                }
            }
        }

        /// <summary>
        /// 添加签名的按钮
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // A new signer cannot be added while any existing tab is unsigned. For names
                // longer than four characters, only the first four are shown, followed by "...":
                // for example, "ABCDEF" is shown as "ABCD...".
                foreach (var page in pageImage)
                {
                    if (page.Value == null)
                    {
                        if (page.Key.Length > 4)
                            this.ErrorNotifyForm(page.Key.Substring(0, 4) + "...签名未完成，请完成签名后再进行下一个签名！");
                        else
                            this.ErrorNotifyForm(page.Key + "签名未完成，请完成签名后再进行下一个签名！");
                        return;
                    }
                }
                var fluentAPI = this.mvvmContext1.OfType<SignViewModel>();
                if (!string.IsNullOrEmpty(textSigner.Text.Trim()))
                {
                    string signer = textSigner.Text.Trim();
                    //不允许签名人员重复
                    var sameSigner = this.xtraTabControl1.TabPages.Where(x => x.Text == signer).Count();
                    if (sameSigner > 0)
                    {
                        this.ErrorNotifyForm("该签名人员已存在！");
                        textSigner.Text = string.Empty;
                        return;
                    }
                    // The ten-character limit is checked after trimming and after the duplicate
                    // check.
                    if (signer.Length>10)
                    {
                        this.ErrorNotifyForm("名称不能超过10个字！");
                        return;
                    }
                    XtraTabPage xtraTabPage = new XtraTabPage();
                    xtraTabPage.Text = signer;
                    // The tab carries the signer role chosen at that moment, and btnClear_Click
                    // and the page-change handler forward it to the view model.
                    xtraTabPage.Tag = this.signRole;
                    var butPage = new PictureBox
                    {
                        Dock = DockStyle.Fill,
                        SizeMode = PictureBoxSizeMode.CenterImage,
                        BackColor=Color.White
                    };
                    xtraTabPage.Controls.Add(butPage);
                    this.xtraTabControl1.TabPages.Add(xtraTabPage);
                    // Selecting the new, empty tab lets xtraTabControl1_SelectedPageChanged
                    // prepare capture for it. The pageImage entry is added after that, at the end.
                    this.xtraTabControl1.SelectedTabPage = xtraTabPage;
                    this.btnConfirm.Enabled = true;
                    textSigner.Text = string.Empty;
                    pageImage.Add(signer, null);
                }
                else
                {
                    this.ErrorNotifyForm("请输入签名人员！");
                    textSigner.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "集合中签名添加失败！");
            }
        }
        #endregion

        #region 重写
        protected override void WndProc(ref Message m)
        {
            try
            {
                var fluentAPI = this.mvvmContext1.OfType<SignViewModel>();
                // On completion the control's Base64 output is read for the selected tab. A
                // non-empty result ends pressure mode and becomes that signer's image, while an
                // empty result re-initialises the pad for another attempt.
                if (m.Msg == complete_msg)//这个消息是由签名控件发送，当签名完成时
                {
                    var selectPageText = this.xtraTabControl1.SelectedTabPage.Text;
                    //获取签名图像编码
                    var base64Image = this.axHWPenSign1.HWGetBase64Stream(2);
                    if (!string.IsNullOrEmpty(base64Image))//外置签字笔的 写板 测量面积需要初始化，关闭;非外置签字笔不需要关闭
                    {
                        this.axHWPenSign1.HWFinalize();
                        var image = fluentAPI.ViewModel.ChangeStringToImage(base64Image);
                        pageImage[selectPageText] = image;
                        var pc = this.xtraTabControl1.SelectedTabPage.Controls[0] as PictureBox;
                        if (pc != null)
                        {
                            pc.Image = image;
                            this.btnClear.Enabled = true;
                        }
                    }
                    else
                    {
                        this.axHWPenSign1.HWInitialize();
                    }
                }
                else if (m.Msg == cancel_msg)//这个消息是由签名控件发送，当取消签名时
                {
                    this.axHWPenSign1.HWClearPenSign();
                }
                // Every message, including the two pen messages, is passed on to the base form
                // after it has been handled here.
                base.WndProc(ref m);
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "处理接收到的签名图片失败！");
            }
        }
        #endregion

        #region SignView签名成功提示框
        /// <summary>
        /// 成功提示信息
        /// </summary>
        /// <param name="msg"></param>
        public void SuccessNotifyForm(string msg)
        {
            try
            {
                // The notice is placed relative to the form. For a form at (100, 200) with width
                // 570, it appears at (100 + 285 + 60, 200 + 95) = (445, 295).
                Point notifyPoint = new Point(this.Location.X + this.Width / 2 + 60, this.Location.Y + 95);
                MessageProcessBox notifyModel = new MessageProcessBox(ProcessingState.SUCCESS, notifyPoint, msg);
                notifyModel.Show();
            }
            catch
            {
                //ignore
            }
        }

        /// <summary>
        /// 错误提示信息
        /// </summary>
        /// <param name="msg"></param>
        public void ErrorNotifyForm(string msg)
        {
            try
            {
                // BeginInvoke queues the notice on the UI thread and returns at once, so the
                // callers' return statements run before the notice appears. Its x offset is 90
                // rather than the 60 used for success notices.
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    Point notifyPoint = new Point(this.Location.X + this.Width / 2 + 90, this.Location.Y + 95);
                    MessageProcessBox notifyModel = new MessageProcessBox(ProcessingState.ERROR, notifyPoint, msg);
                    notifyModel.Show();
                }));
            }
            catch
            {
                //ignore
            }
        }
        #endregion

        #region 签名集成界面事件处理
        /// <summary>
        /// 点击关闭签名窗口事件
        /// </summary>
        private void btnClosed_Click(object sender, EventArgs e)
        {
            try
            {
                var fluentAPI = this.mvvmContext1.OfType<SignViewModel>();
                // With no tabs, the form closes without asking. Otherwise the user must confirm,
                // and only a Yes also closes the integrated signature window's device if one was
                // opened.
                if (this.xtraTabControl1.TabPages.Count == 0)
                {
                    axHWPenSign1.HWFinalize();//退出压感模式
                    fluentAPI.ViewModel.SendInitMessage("closed", "", null);
                    this.Close();
                    base.Dispose();
                }
                else
                {
                    var result = MessageBoxService.ShowMessage("当前签名未完成，是否关闭本次签名？", MessageBoxButtons.YesNo);
                    if (result == DialogResult.Yes)
                    {
                        axHWPenSign1.HWFinalize();//退出压感模式
                        this.signView?.CloseDevice();
                        fluentAPI.ViewModel.SendInitMessage("closed", "", null);
                        this.Close();
                        base.Dispose();
                    }
                    else
                    {
                        // Answering No leaves every tab, image and the pad's state untouched.
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "关闭签名窗口失败！");
            }
        }

        /// <summary>
        /// 清除签名板上的图片
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            try
            {
                var fluentAPI = this.mvvmContext1.OfType<SignViewModel>();
                var selectPageText = this.xtraTabControl1.SelectedTabPage.Text;
                // This reads back the role stored in the tab's Tag by btnAdd_Click.
                var role = this.xtraTabControl1.SelectedTabPage.Tag.ToString();
                var pc = this.xtraTabControl1.SelectedTabPage.Controls[0] as PictureBox;
                if (pc != null)
                {
                    //pageImage中 TKEY:签名人员, TVALUE:签名图片
                    pc.Image = null;
                    // Setting the entry back to null marks the signer as unsigned again, so Add
                    // and Submit are blocked until a new signature arrives.
                    pageImage[selectPageText] = null;
                    this.btnClear.Enabled = false;
                    axHWPenSign1.HWInitialize();//初始化压感模式 
                    //这里判断签名笔类型,选择不同的签名逻辑
                    //isRemoteSign=true:远程集成签名, isRemoteSign=false:HWPenSign签名
                    if (!this.isRemoteSign)
                        this.InitHWTouchSign(selectPageText);  //显示集成签名界面
                    // The view model is told which signer and role to capture next, regardless of
                    // whether the integrated window was shown.
                    fluentAPI.ViewModel.SendInitMessage("initialize", selectPageText, role);
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "清除签名图片失败！");
            }
        }
        #endregion

        #region TabPage关闭按钮
        /// <summary>
        /// 关闭XtraTabPage
        /// </summary>
        private void xtraTabControl1_CloseButtonClick(object sender, EventArgs e)
        {
            try
            {
                if (this.xtraTabControl1.TabPages.Count > 0)
                {
                    ClosePageButtonEventArgs arg = e as ClosePageButtonEventArgs;
                    if (arg != null)
                    {
                        var pageText = arg.Page.Text;
                        // The dictionary entry is removed by page text. Because tab texts are
                        // unique, the query below finds exactly the tab that was clicked.
                        pageImage.Remove(pageText);
                        var delXtraTabPage = from xtraTabPage in this.xtraTabControl1.TabPages
                                             where xtraTabPage.Text == pageText
                                             select xtraTabPage;
                        this.xtraTabControl1.TabPages.Remove(delXtraTabPage.FirstOrDefault());
                    }
                }
                // This check runs even when no tab was removed, so the Submit and Clear buttons
                // are kept disabled whenever no signers are left.
                if (this.xtraTabControl1.TabPages.Count == 0)
                {
                    this.btnConfirm.Enabled = false;
                    this.btnClear.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "签名page页删除失败！");
            }
        }
        #endregion

        #region 选项卡切换
        /// <summary>
        /// 切换page页
        /// </summary>
        private void xtraTabControl1_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
        {
            try
            {
                var fluentAPI = this.mvvmContext1.OfType<SignViewModel>();
                var SelectPageText = e.Page.Text;
                if (!string.IsNullOrEmpty(SelectPageText))
                {
                    var currentXtraTabPage = (from xtraTabPage in this.xtraTabControl1.TabPages
                                              where xtraTabPage.Text == SelectPageText
                                              select xtraTabPage).FirstOrDefault();
                    var pc = currentXtraTabPage.Controls[0] as PictureBox;
                    if (pc != null)
                    {
                        // A tab that already has a picture ends pressure mode and sends "closed".
                        // An empty tab restarts capture and sends "initialize" with the signer
                        // name and the role stored in its Tag.
                        if (pc.Image != null)
                        {
                            this.btnClear.Enabled = true;
                            axHWPenSign1.HWFinalize();//退出压感模式
                            fluentAPI.ViewModel.SendInitMessage("closed", "", null);
                        }
                        else
                        {
                            this.btnClear.Enabled = false;
                            axHWPenSign1.HWInitialize();//初始化压感模式 
                            //这里判断签名笔类型,选择不同的签名逻辑
                            //isRemoteSign=true:远程集成签名, isRemoteSign=false:HWPenSign签名
                            if (!this.isRemoteSign)
                                this.InitHWTouchSign(SelectPageText);  //显示集成签名界面
                            fluentAPI.ViewModel.SendInitMessage("initialize", SelectPageText, e.Page.Tag.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "切换page页失败！");
            }
        }
        #endregion

        #region 提交签名
        private void btnConfirm_Click(object sender, EventArgs e)
        {
            try
            {
                var fluentAPI = this.mvvmContext1.OfType<SignViewModel>();
                var IsSigned = true;
                // Only the first unsigned signer is reported before returning, and nothing is
                // scaled or merged in that case.
                foreach (var IsNullSignImage in pageImage)
                {
                    if (IsNullSignImage.Value == null)
                    {
                        if (IsNullSignImage.Key.Length > 4)
                            this.ErrorNotifyForm(IsNullSignImage.Key.Substring(0, 4) + "...签名未完成！");
                        else
                            this.ErrorNotifyForm(IsNullSignImage.Key + "签名未完成！");
                        IsSigned = false;
                        return;
                    }
                }
                if (IsSigned)
                {
                    //统一签名格式
                    foreach (var item in pageImage)
                    {
                        //等比例缩小及放大图片
                        var PercentImage = fluentAPI.ViewModel.PercentImage(item.Value, 0.3);
                        // The scaled images are added in the dictionary's enumeration order, and
                        // that list feeds the merge.
                        this.compressionImage.Add(PercentImage);
                    }
                    Image mergeImage=null;
                    // The view model writes the first merge step into the list passed as the
                    // second argument, and the second call combines that list into one image.
                    if (this.signType) //0:纵向合并，1:横向合并
                    {
                        //等比例压缩图片之后合并
                        fluentAPI.ViewModel.MergeImagesLongitudinal(compressionImage, longitudinalMergeImage);
                        mergeImage = fluentAPI.ViewModel.MergeImagesTransverse(longitudinalMergeImage);
                    }
                    else
                    {
                        //等比例压缩图片之后合并
                        fluentAPI.ViewModel.MergeImagesTransverse2(compressionImage, transverseMergeImage);
                        mergeImage = fluentAPI.ViewModel.MergeImagesLongitudinal2(transverseMergeImage);
                    }
                    //保存到本地
                    mergeImage?.Save(imagePath);
                    //发送签名成功回调
                    fluentAPI.ViewModel.NotifyMessage(mergeImage);

                    // The success notice is shown before the form closes, so it is placed using
                    // the form's position at that moment.
                    this.SuccessNotifyForm("签名成功！");
                    axHWPenSign1.HWFinalize();//退出压感模式
                    fluentAPI.ViewModel.SendInitMessage("closed", "", null);
                    this.Close();
                    base.Dispose();
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "提交签名失败！");
            }
        }
        #endregion

        #region 汉王签名集成界面
        /// <summary>
        /// 启动汉王签名集成界面
        /// </summary>
        ///<param name="singerName">签名人员</param>
        private void InitHWTouchSign(string singerName)
        {
            string msg = "请用签名笔在签名板上签字！";
            try
            {
                // Each call creates a new window and keeps it in signView, so btnClosed_Click
                // closes the device of the most recent one.
                this.signView = new PrinoTro.HWSignatureWindow();

                this.signView.OpenDevice();

                //设置签名窗口配置信息
                SignatureCore.Model.PersonInfo personalInfo = new SignatureCore.Model.PersonInfo() { Name = singerName };
                this.signView.ViewModel = new SignatureCore.Model.SignViewModel(SignatureCore.Enum.SignWindowType.手写签名, true, personalInfo, msg);

                // The image returned by ShowWindow replaces the signer's entry and is shown in the
                // selected tab. If any step throws, the error is only logged and the entry keeps
                // its previous value.
                var image = this.signView.ShowWindow();
                this.signView.CloseDevice();

                pageImage[singerName] = image;
                var pc = this.xtraTabControl1.SelectedTabPage.Controls[0] as PictureBox;
                if (pc != null)
                {
                    //pageImage中 TKEY:签名人员, TVALUE:签名图片
                    pc.Image = image;
                    this.btnClear.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "汉王签名捺印失败！");
            }
        }
        #endregion
    }
}
