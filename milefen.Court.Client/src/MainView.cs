/*
 * Builds the court client's main ribbon window and adjusts it from application settings read when
 * the form is constructed. The constructor creates the controls. Outside design mode it then runs
 * the binding, service and office-source setup. After that it sets the export captions and hides
 * ribbon and navigation items according to the screen check, the backstage URL and the
 * basic-edition flag. It also hooks two events: the comment toggle swaps the button icon, and
 * export-function messages asking for the window handle get that handle back through a callback.
 * InitCatchLog starts the log-upload helper as a fresh windowless process, first killing any
 * running copies of it, and it logs failures instead of throwing them.
 */
using System;
using System.Configuration;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraRichEdit;
using milefen.Court.Client.Core;
using static milefen.Court.Client.Core.LogManager;
using milefen.Court.Client.Infrastructure.Helper;
using milefen.Court.Client.Properties;
using milefen.Court.Client.Service;
using milefen.Court.Client.Service.Abutment;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Local;

namespace milefen.Court.Client
{
    public partial class MainView : RibbonForm
    {
        /// <summary>
        /// Evaluated once while the form is constructed. When true, the constructor hides
        /// navBarGroup5, so that group shows only when the helper reports no big screen.
        /// </summary>
        private bool isBigScreen = ScreenResolutionHelper.CheckScreenResolutionHelper();

        /// <summary>
        /// The "CloudSync" key must exist, or calling Equals on the null value throws
        /// NullReferenceException and the form is never built. Only the exact text "1" gives true:
        /// "true" or " 1" give false.
        /// </summary>
        private bool isNewCloudSync = ConfigurationManager.AppSettings["CloudSync"].Equals("1");
        /// <summary>
        /// A null or empty value hides btnAddEvidence in the constructor. Any non-empty value
        /// leaves that button as the designer set it.
        /// </summary>
        private string serviceUrl = ConfigurationManager.AppSettings["BackStageManagement"];
        private bool isMainviewClose = false;
        /// <summary>
        /// bool.Parse accepts only "true" or "false", in any letter case. A missing key throws
        /// ArgumentNullException and any other text throws FormatException, both during
        /// construction. When true, the case configuration view, navbarGroup1 and both template
        /// buttons are hidden.
        /// </summary>
        private bool isBasicEdition = bool.Parse(ConfigurationManager.AppSettings["BasicEdition"]);
        /// <summary>
        /// Copied to barHeaderItem1's caption in the constructor. A missing key leaves that caption
        /// null.
        /// </summary>
        private string title = ConfigurationManager.AppSettings["Title"];
        private milefen.Court.Client.Infrastructure.Notify.MessageProcessBox waitingForm;
        private milefen.Court.Client.Infrastructure.Notify.MessageProcessBox warningForm;
        /// <summary>
        /// Fetched once per form instance. Its SummaryNoteName and TransformNoteName build the
        /// three export captions, so it must be non-null before the constructor body runs.
        /// </summary>
        private SummaryName summaryName = SummaryNameManager.GetSummaryName();

        /// <summary>
        /// Standard designer container for components that need disposing. It stays null until
        /// designer code assigns it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// A separate RichEditControl created for every MainView instance by the field initializer,
        /// before the constructor body runs.
        /// </summary>
        RichEditControl myRichEditControl = new RichEditControl();
        /// <summary>
        /// 为了使编辑痕迹显示
        /// </summary>
        private bool isEdit = false;
        /// <summary>
        /// 为了使导航栏收缩
        /// </summary>
        private bool isExpand = false;
        private bool isPattern = false;
        private bool isClosed = false;
        private bool isGroup5 = false;

        /// <summary>
        /// Holds the last state reported by the comment toggle button. It starts false, which
        /// matches the showcomment icon chosen for the false case in the toggle handler.
        /// </summary>
        private bool isShowComment = false;

        private System.Diagnostics.Process hookProcess;
        /// <summary>
        /// Win32 message number of WM_COPYDATA (0x4A), the message used to pass a block of data to
        /// another window.
        /// </summary>
        internal const int WM_COPYDATA = 74;
        /// <summary>
        /// Same value as the Win32 WM_USER base (0x400). Numbers from here up are free for a
        /// program's own window messages.
        /// </summary>
        internal const int USER = 1024;
        /// <summary>
        /// Works out to 1025: the first private message number after the WM_USER base.
        /// </summary>
        internal const int WM_USERCURSOR = USER + 1;

        /// <summary>
        /// From here down, the fields are the designer-created ribbon, navigation, layout and
        /// editor controls. They are only guaranteed to exist after InitializeComponent has run in
        /// the constructor.
        /// </summary>
        private DevExpress.XtraBars.Docking2010.Views.Tabbed.TabbedView tabbedView;
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbonControl;
        private DevExpress.XtraBars.Ribbon.RibbonPage ribbonPage;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraBars.BarSubItem barSubItemNavigation;
        private DevExpress.XtraBars.SkinRibbonGalleryBarItem skinRibbonGalleryBarItem;
        private DevExpress.XtraBars.BarButtonItem employeesBarButtonItem;
        private DevExpress.XtraBars.BarButtonItem customersBarButtonItem;
        private DevExpress.Utils.MVVM.MVVMContext mvvmContext1;
        private milefen.Court.Client.Office.Controls.PasteItem pasteItem1;
        private milefen.Court.Client.Office.Controls.CutItem cutItem1;
        private milefen.Court.Client.Office.Controls.CopyItem copyItem1;
        private DevExpress.XtraRichEdit.UI.PasteSpecialItem pasteSpecialItem1;
        private DevExpress.XtraBars.BarButtonGroup barButtonGroup1;
        private milefen.Court.Client.Office.Controls.ChangeFontNameItem changeFontNameItem1;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit repositoryItemFontEdit1;
        private milefen.Court.Client.Office.Controls.ChangeFontSizeItem changeFontSizeItem1;
        private DevExpress.XtraRichEdit.Design.RepositoryItemRichEditFontSizeEdit repositoryItemRichEditFontSizeEdit1;
        private milefen.Court.Client.Office.Controls.FontSizeIncreaseItem fontSizeIncreaseItem1;
        private milefen.Court.Client.Office.Controls.FontSizeDecreaseItem fontSizeDecreaseItem1;
        private DevExpress.XtraBars.BarButtonGroup barButtonGroup2;
        private milefen.Court.Client.Office.Controls.ChangeFontBoldItem toggleFontBoldItem1;
        private milefen.Court.Client.Office.Controls.ChangeFontItalicItem toggleFontItalicItem1;
        private milefen.Court.Client.Office.Controls.ChangeFontUnderlineItem toggleFontUnderlineItem1;
        private milefen.Court.Client.Office.Controls.ChangeFontDoubleUnderlineItem toggleFontDoubleUnderlineItem1;
        private milefen.Court.Client.Office.Controls.ChangeFontStrikeThroughItem toggleFontStrikeoutItem1;
        private milefen.Court.Client.Office.Controls.ChangeFontDoubleStrikeThrough toggleFontDoubleStrikeoutItem1;
        private milefen.Court.Client.Office.Controls.ChangeFontSuperscriptItem toggleFontSuperscriptItem1;
        private milefen.Court.Client.Office.Controls.ChangeFontSubscriptItem toggleFontSubscriptItem1;
        private DevExpress.XtraBars.BarButtonGroup barButtonGroup3;
        private milefen.Court.Client.Office.Controls.ChangeFontColorItem changeFontColorItem1;
        private milefen.Court.Client.Office.Controls.ChangeFontHighlightColorItem changeFontHighlightColorItem1;
        private DevExpress.XtraRichEdit.UI.ChangeTextCaseItem changeTextCaseItem1;
        private DevExpress.XtraRichEdit.UI.MakeTextUpperCaseItem makeTextUpperCaseItem1;
        private DevExpress.XtraRichEdit.UI.MakeTextLowerCaseItem makeTextLowerCaseItem1;
        private DevExpress.XtraRichEdit.UI.CapitalizeEachWordCaseItem capitalizeEachWordCaseItem1;
        private DevExpress.XtraRichEdit.UI.ToggleTextCaseItem toggleTextCaseItem1;
        private DevExpress.XtraRichEdit.UI.ClearFormattingItem clearFormattingItem1;
        private DevExpress.XtraBars.BarButtonGroup barButtonGroup4;
        private milefen.Court.Client.Office.Controls.ChangeBulletsItem toggleBulletedListItem1;
        private milefen.Court.Client.Office.Controls.ChangeNumberItem toggleNumberingListItem1;
        private milefen.Court.Client.Office.Controls.ChangeMutilevelNumberItem toggleMultiLevelListItem1;
        private DevExpress.XtraBars.BarButtonGroup barButtonGroup5;
        private milefen.Court.Client.Office.Controls.DecreaseIndentItem decreaseIndentItem1;
        private milefen.Court.Client.Office.Controls.IncreaseIndentItem increaseIndentItem1;
        private DevExpress.XtraRichEdit.UI.ToggleShowWhitespaceItem toggleShowWhitespaceItem1;
        private DevExpress.XtraBars.BarButtonGroup barButtonGroup6;
        private milefen.Court.Client.Office.Controls.ToggleParagraphAlignmentLeftItem toggleParagraphAlignmentLeftItem1;
        private milefen.Court.Client.Office.Controls.ToggleParagraphAlignmentCenterItem toggleParagraphAlignmentCenterItem1;
        private milefen.Court.Client.Office.Controls.ToggleParagraphAlignmentRightItem toggleParagraphAlignmentRightItem1;
        private milefen.Court.Client.Office.Controls.ToggleParagraphAlignmentJustifyItem toggleParagraphAlignmentJustifyItem1;
        private DevExpress.XtraBars.BarButtonGroup barButtonGroup7;
        private milefen.Court.Client.Office.Controls.ChangeLineSpacingItem changeParagraphLineSpacingItem1;
        private DevExpress.XtraRichEdit.UI.SetSingleParagraphSpacingItem setSingleParagraphSpacingItem1;
        private DevExpress.XtraRichEdit.UI.SetSesquialteralParagraphSpacingItem setSesquialteralParagraphSpacingItem1;
        private DevExpress.XtraRichEdit.UI.SetDoubleParagraphSpacingItem setDoubleParagraphSpacingItem1;
        private DevExpress.XtraRichEdit.UI.ShowLineSpacingFormItem showLineSpacingFormItem1;
        private DevExpress.XtraRichEdit.UI.AddSpacingBeforeParagraphItem addSpacingBeforeParagraphItem1;
        private DevExpress.XtraRichEdit.UI.RemoveSpacingBeforeParagraphItem removeSpacingBeforeParagraphItem1;
        private DevExpress.XtraRichEdit.UI.AddSpacingAfterParagraphItem addSpacingAfterParagraphItem1;
        private DevExpress.XtraRichEdit.UI.RemoveSpacingAfterParagraphItem removeSpacingAfterParagraphItem1;
        private milefen.Court.Client.Office.Controls.ChangeParagraphBackColorItem changeParagraphBackColorItem1;
        private DevExpress.XtraRichEdit.UI.GalleryChangeStyleItem galleryChangeStyleItem1;
        private milefen.Court.Client.Office.Controls.FindItem findItem1;
        private DevExpress.XtraRichEdit.UI.ReplaceItem replaceItem1;
        private DevExpress.XtraRichEdit.UI.UndoItem undoItem1;
        private DevExpress.XtraRichEdit.UI.RedoItem redoItem1;
        private DevExpress.XtraRichEdit.UI.FileNewItem fileNewItem1;
        private DevExpress.XtraRichEdit.UI.FileOpenItem fileOpenItem1;
        private DevExpress.XtraRichEdit.UI.FileSaveItem fileSaveItem1;
        private DevExpress.XtraRichEdit.UI.FileSaveAsItem fileSaveAsItem1;
        private DevExpress.XtraRichEdit.UI.QuickPrintItem quickPrintItem1;
        private DevExpress.XtraRichEdit.UI.PrintItem printItem1;
        private DevExpress.XtraRichEdit.UI.PrintPreviewItem printPreviewItem1;
        private DevExpress.XtraRichEdit.UI.ShowDocumentPropertiesFormItem showDocumentPropertiesFormItem1;
        private DevExpress.XtraRichEdit.UI.InsertPageBreakItem2 insertPageBreakItem21;
        private DevExpress.XtraRichEdit.UI.InsertTableItem insertTableItem1;
        private DevExpress.XtraRichEdit.UI.InsertPictureItem insertPictureItem1;
        private DevExpress.XtraRichEdit.UI.InsertFloatingPictureItem insertFloatingPictureItem1;
        private DevExpress.XtraRichEdit.UI.InsertBookmarkItem insertBookmarkItem1;
        private DevExpress.XtraRichEdit.UI.InsertHyperlinkItem insertHyperlinkItem1;
        private milefen.Court.Client.Office.Controls.EditPageHeaderItem editPageHeaderItem1;
        private milefen.Court.Client.Office.Controls.EditPageFooterItem editPageFooterItem1;
        private milefen.Court.Client.Office.Controls.InsertPageNumberItem insertPageNumberItem1;
        private milefen.Court.Client.Office.Controls.InsertPageCountItem insertPageCountItem1;
        private DevExpress.XtraRichEdit.UI.InsertTextBoxItem insertTextBoxItem1;
        private DevExpress.XtraRichEdit.UI.InsertSymbolItem insertSymbolItem1;
        private DevExpress.XtraRichEdit.UI.GoToPageHeaderItem goToPageHeaderItem1;
        private DevExpress.XtraRichEdit.UI.GoToPageFooterItem goToPageFooterItem1;
        private DevExpress.XtraRichEdit.UI.GoToNextHeaderFooterItem goToNextHeaderFooterItem1;
        private DevExpress.XtraRichEdit.UI.GoToPreviousHeaderFooterItem goToPreviousHeaderFooterItem1;
        private DevExpress.XtraRichEdit.UI.ToggleLinkToPreviousItem toggleLinkToPreviousItem1;
        private DevExpress.XtraRichEdit.UI.ToggleDifferentFirstPageItem toggleDifferentFirstPageItem1;
        private DevExpress.XtraRichEdit.UI.ToggleDifferentOddAndEvenPagesItem toggleDifferentOddAndEvenPagesItem1;
        private DevExpress.XtraRichEdit.UI.ClosePageHeaderFooterItem closePageHeaderFooterItem1;
        private DevExpress.XtraRichEdit.UI.FileRibbonPage fileRibbonPage1;
        private DevExpress.XtraRichEdit.UI.CommonRibbonPageGroup commonRibbonPageGroup1;
        private DevExpress.XtraRichEdit.UI.HomeRibbonPage homeRibbonPage1;
        private milefen.Court.Client.Office.Controls.ClipboardRibbonPageGroup clipboardRibbonPageGroup1;
        private milefen.Court.Client.Office.Controls.FontRibbonPageGroup fontRibbonPageGroup1;
        private milefen.Court.Client.Office.Controls.ParagraphRibbonPagegroup paragraphRibbonPageGroup1;
        private DevExpress.XtraRichEdit.UI.EditingRibbonPageGroup editingRibbonPageGroup1;
        private DevExpress.XtraRichEdit.UI.HeaderFooterRibbonPageGroup headerFooterRibbonPageGroup1;
        private DevExpress.XtraRichEdit.UI.RichEditBarController richEditBarController1;
        private DevExpress.XtraBars.BarButtonItem btnOpenCourt;
        private DevExpress.XtraBars.BarButtonItem btnPauseCourt;
        private DevExpress.XtraBars.BarButtonItem btnCloseCourt;
        private System.Windows.Forms.BindingSource microphoneBindingSource;
        private DevExpress.XtraRichEdit.UI.ClipboardRibbonPageGroup clipboardRibbonPageGroup2;
        private DevExpress.XtraRichEdit.UI.ClipboardRibbonPageGroup clipboardRibbonPageGroup3;
        private DevExpress.XtraBars.BarButtonItem btnImport;
        private DevExpress.XtraBars.BarButtonItem btnExport;
        private milefen.Court.Client.Office.Controls.PrintItem btnPrint;
        private DevExpress.XtraBars.Navigation.NavigationFrame navigationFrame1;
        private DevExpress.XtraNavBar.NavBarControl navBarControl1;
        private DevExpress.XtraNavBar.NavBarGroup navBarGroup3;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit repositoryItemLookUpEdit6;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit repositoryItemCheckedComboBoxEdit1;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit repositoryItemLookUpEdit1;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraBars.BarButtonItem btnTemplates;
        private DevExpress.XtraBars.BarButtonItem btnSaveAsTemplate;
        private DevExpress.XtraBars.BarButtonItem btnSave;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup templateRibbonPageGroup;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup transformRibbonPageGroup;
        private DevExpress.XtraBars.BarButtonItem btnTransform;
        private DevExpress.XtraBars.BarButtonItem btnMark;
        private DevExpress.XtraBars.BarButtonItem btnListenBack;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit repositoryItemLookUpEdit2;
        private milefen.Court.Client.Views.MicrophoneConfigView microphoneConfigView1;
        private DevExpress.XtraNavBar.NavBarGroup navBarGroup2;
        private milefen.Court.Client.Views.MicrophoneConfigView microphoneConfigView2;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer2;
        private milefen.Court.Client.Views.PersonalityConfigView personalityConfigView1;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer1;
        private milefen.Court.Client.Views.MicrophoneConfigView microphoneConfigView3;
        private DevExpress.XtraBars.BarButtonItem btnStopTransform;
        private DevExpress.XtraBars.PopupMenu popupMenu2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.BarButtonItem barButtonItem2;
        private DevExpress.XtraBars.BarButtonItem barButtonItem3;
        private DevExpress.XtraBars.BarStaticItem barStaticTrailInfo;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit repositoryItemLookUpEdit3;
        private DevExpress.XtraBars.PopupMenu popupMenu3;
        private DevExpress.XtraBars.BarButtonItem barButtonItem4;
        private DevExpress.XtraBars.BarButtonItem barButtonItem5;
        private DevExpress.XtraBars.BarEditItem barDownloadProgressItem;
        private DevExpress.XtraEditors.Repository.RepositoryItemProgressBar repositoryItemProgressBar1;
        private milefen.Court.Client.Office.Controls.FormatBrushItem barFormatBrushItem;
        private milefen.Court.Client.Office.Controls.UndoItem barUndoItem;
        private milefen.Court.Client.Office.Controls.RedoItem barRedoItem;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit repositoryItemLookUpEdit5;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit repositoryItemLookUpEdit4;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit repositoryItemLookUpEdit7;
        private DevExpress.XtraBars.BarStaticItem barError;
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit lookup;
        private DevExpress.XtraNavBar.NavBarGroup navbarGroup1;
        private DevExpress.XtraBars.BarButtonItem btnSetting;
        private milefen.Court.Client.Office.Controls.ReplaceItem barReplaceItem;
        private milefen.Court.Client.Office.Controls.GotoItem barGotoItem;
        private milefen.Court.Client.Office.Controls.ChangeReadingViewItem barReadingItem;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup2;
        private milefen.Court.Client.Office.Controls.ChangeNormalViewItem barNormalItem;
        private milefen.Court.Client.Office.Controls.ChangeWebViewItem barWebItem;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer3;
        /// <summary>
        /// Public, unlike the other controls, so other code can reach this view. It is hidden when
        /// the basic edition flag is set.
        /// </summary>
        public milefen.Court.Client.Views.CaseConfigView caseConfigView2;
        private milefen.Court.Client.Office.Controls.InsertPageNumberItem barInsertPageNumberHeaderItem;
        private milefen.Court.Client.Office.Controls.InsertPageNumberItem barInsertPageNumberFooterItem;
        private DevExpress.XtraBars.PopupMenu popupMenu4;
        private DevExpress.XtraBars.Alerter.AlertControl alertControl1;
        private milefen.Court.Client.Office.Controls.PrintPreviewItem btnPrintPreview;
        private DevExpress.XtraBars.BarButtonItem barFuzzySearchItem;
        private DevExpress.LookAndFeel.DefaultLookAndFeel defaultLookAndFeel1;
        private DevExpress.XtraBars.BarHeaderItem barHeaderItem1;
        private DevExpress.XtraSplashScreen.SplashScreenManager splashScreenManager2;
        private DevExpress.XtraBars.BarButtonItem btnProjectionScreen;
        private DevExpress.XtraBars.BarButtonItem btnSign;
        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private milefen.Court.Client.Views.MiddleTransformerView middleTransformerView1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private milefen.Court.Client.Html.BtnControl btnControl;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraBars.BarButtonItem btnEvidence;
        private DevExpress.XtraNavBar.NavBarGroup navBarGroup4;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer4;
        private DevExpress.XtraBars.BarButtonItem btnHelp;
        private DevExpress.XtraBars.PopupMenu popupMenu5;
        private DevExpress.XtraBars.BarButtonItem barButtonItem6;
        private DevExpress.XtraBars.BarButtonItem barButtonItem7;
        private DevExpress.XtraBars.BarButtonItem barButtonItem8;
        private milefen.Court.Client.Html.TransformContentView transformContentView1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private milefen.Court.Client.Views.AssistEditView assistEditView1;
        private DevExpress.XtraBars.BarButtonItem btnAuthentication;
        private DevExpress.XtraBars.BarButtonItem Evidence;
        private DevExpress.XtraBars.PopupMenu popupMenu6;
        private DevExpress.XtraBars.BarButtonItem btnClerk;
        private DevExpress.XtraBars.BarButtonItem btnPlaintiff;
        private DevExpress.XtraBars.BarButtonItem btnDefendant;
        private DevExpress.XtraBars.BarButtonItem btnEntity;
        private DevExpress.XtraBars.BarButtonItem barButtonItem9;
        /// <summary>
        /// Its visibility is the inverse of isBigScreen, set in the constructor after the designer
        /// defaults are applied.
        /// </summary>
        private DevExpress.XtraNavBar.NavBarGroup navBarGroup5;
        private DevExpress.XtraNavBar.NavBarGroupControlContainer navBarGroupControlContainer5;
        private milefen.Court.Client.Html.TransformContentLeftView transformContentLeftView1;
        private DevExpress.XtraLayout.LayoutControl layoutControl2;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup2;
        private DevExpress.XtraEditors.SplitterControl splitterControl1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private milefen.Court.Client.Views.PersonalityConfigView personalityConfigView2;
        private DevExpress.XtraBars.BarButtonItem barBtnRecordBack;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup ribbonPageGroup4;
        private DevExpress.XtraBars.BarButtonItem btnUser;
        private DevExpress.XtraBars.BarButtonItem btnAddEvidence;
        private milefen.Court.Client.Office.Controls.ChangeCommentsShowItem btnCommentsShow;
        private DevExpress.XtraBars.BarButtonItem barButtonItem10;

        /// <summary>
        /// The constructor's order matters. InitializeComponent must run first, because every later
        /// line reads or changes controls it creates. The setting-based hiding comes last, so it
        /// overrides designer visibility.
        /// </summary>
        public MainView(bool isBack = false)
        {
            InitializeComponent();
            // In the designer the bindings and services are skipped, so the form can render
            // without runtime configuration. The caption and visibility steps below still run in
            // both cases.
            if (!this.mvvmContext1.IsDesignMode)
            {
                InitializeBindings();
                InitializeServices();
                InitOfficeSource();
            }
            // Turns off the ribbon form's close box, so the title bar offers no close button.
            this.CloseBox = false;
            //快捷导出
            barButtonItem4.Caption = "导出" + summaryName.SummaryNoteName;
            barButtonItem9.Caption = "导出" + summaryName.TransformNoteName;
            barButtonItem10.Caption = "导出" + summaryName.SummaryNoteName + "PDF";
            this.barHeaderItem1.Caption = title;

            // With isBigScreen true the group is hidden; with false it is shown, whatever the
            // designer set.
            this.navBarGroup5.Visible = !isBigScreen;
            // Never visibility removes the item from the ribbon entirely. It is not just disabled.
            if (string.IsNullOrEmpty(serviceUrl)) this.btnAddEvidence.Visibility = BarItemVisibility.Never;
            // Basic edition hides case setup and template handling together: the case
            // configuration view, its navigation group, and the template and save-as-template
            // buttons.
            if (isBasicEdition)
            {
                this.caseConfigView2.Visible = false;
                this.navbarGroup1.Visible = false;
                this.btnTemplates.Visibility = BarItemVisibility.Never;
                this.btnSaveAsTemplate.Visibility = BarItemVisibility.Never;
            }
            // The handler keeps isShowComment in step with the button and swaps its icon each time
            // the toggle reports a new state.
            this.btnCommentsShow.ChangeCommentsShowItemClick += BtnCommentsShow_ChangeCommentsShowItemClick;
            // Export-function requests delivered through MessageReceived are answered by this
            // form's handler, which replies through the sender passed with each request.
            MessageReceived.OnExportFuncEvent += MessageReceived_OnExportFuncEvent;
        }

        /// <summary>
        /// The sender is expected to be an Action&lt;object&gt; reply callback. For
        /// "getWindowHandle" a sender of any other type makes the cast give null, and the call then
        /// throws NullReferenceException. Function names not listed in the switch are ignored and
        /// get no reply.
        /// </summary>
        private void MessageReceived_OnExportFuncEvent(object sender, ExportFuncEventArgs e)
        {
            Action<object> callback = sender as Action<object>;
            switch (e.FuncName)
            {
                case "getWindowHandle":
                    {
                        // The reply is an anonymous object with responseID "exportFunc_R", the
                        // requested functionName, and msg.windowHandle. Handle.ToString writes the
                        // native window handle as a decimal number. Reading Handle also creates
                        // the window handle if it does not exist yet.
                        callback(new
                        {
                            responseID = "exportFunc_R",
                            functionName = "getWindowHandle",
                            msg = new
                            {
                                windowHandle = this.Handle.ToString()
                            }
                        });
                        break;
                    }
            }
        }
        /// <summary>
        /// e.Data carries the toggle's new state, which is stored before the icon is chosen, so
        /// isShowComment and the icon always change together.
        /// </summary>
        private void BtnCommentsShow_ChangeCommentsShowItemClick(object sender, EventArgs<bool> e)
        {
            this.isShowComment = e.Data;
            // When comments are hidden the button shows the showcomment image. When they are shown
            // it switches to the hidecomment image, so the icon points to the action the next
            // click will take.
            if (!this.isShowComment)
            {
                this.btnCommentsShow.ImageOptions.LargeImage = Resources.showcomment;
            }
            else
            {
                this.btnCommentsShow.ImageOptions.LargeImage = Resources.hidecomment;
            }

        }

        /// <summary>
        /// 反馈日志客户端
        /// </summary>
        private void InitCatchLog()
        {
            // Only the bare file name is used later, with its extension stripped, to find running
            // copies by process name.
            var appName = "milefen.Court.Client.UploadLog.exe";
            // Looked up next to the running application's base directory, so the helper must be
            // installed alongside the client.
            var appDir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, appName);

            // A missing helper is logged as an error and the method returns without touching any
            // running processes.
            if (!System.IO.File.Exists(appDir))
            {
                SystemLogger.Error("milefen.Court.Client.UploadLog.exe  不存在");
                return;
            }

            try
            {
                // Reads the trial information from the thread's current principal. If that
                // principal is not a LoginPrincipal, or has no TrialInfo, info is null.
                var info = (System.Threading.Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo;
                // With no trial information, caseNo and caseInfoId fall back to the literal texts
                // "CaseNo" and "CaseInfoId" rather than null.
                string caseNo = info == null ? "CaseNo" : info.CaseNo;
                string caseInfoId = info == null ? "CaseInfoId" : info.CaseInfoId;

                var args = new UploadLogInArgs();

                // The arguments object carries the control center address taken from
                // ConfigurationService.
                args.ControlCenterURL = ConfigurationService.ControlCenterURL;
                // The whole argument set is encoded with ToBase64 and passed as one command-line
                // argument, so the helper receives it as a single token.
                string argsBase64 = args.ToBase64();

                // Every running process with the helper's name is asked to close its main window
                // and is then killed straight away, without waiting, so only the copy started
                // below remains. If a process has already exited by the time Kill runs, the
                // exception goes to the catch block and no new helper is started.
                foreach (var proc in System.Diagnostics.Process.GetProcessesByName(System.IO.Path.GetFileNameWithoutExtension(appName)))
                {
                    proc.CloseMainWindow();
                    proc.Kill();
                }
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                // The start info takes the full helper path and the Base64 argument string.
                System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(appDir, argsBase64);
                p.StartInfo = startInfo;
                // This is set after the start info is assigned to p, and still takes effect,
                // because p.StartInfo refers to this same object.
                startInfo.CreateNoWindow = true;
                // UseShellExecute must be false for CreateNoWindow to take effect. The helper then
                // starts directly and without a console window.
                p.StartInfo.UseShellExecute = false;
                // Start returns as soon as the helper is launched. The method neither waits for
                // the helper to finish nor checks its result.
                p.Start();
            }
            catch (Exception ex)
            {
                // Any failure in reading the principal, ending old copies or starting the helper
                // is logged and swallowed, so the caller carries on without the log uploader.
                SystemLogger.Error(ex);
            }
        }
    }
}
