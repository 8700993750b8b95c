using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraNavBar;
using DevExpress.XtraRichEdit.UI;
using OC = milefen.Court.Client.Office.Controls;

namespace milefen.Court.Client
{
    partial class MainView
    {
        /// <summary>The cell of the notes area (layoutControl2) in the main layout.</summary>
        private LayoutControlItem layoutControlItem6;
        /// <summary>The person and place vocabularies (ForeverPersonalityConfigViewModel, which nothing else creates).</summary>
        private Views.ForeverPersonalityConfigView personNameView, placeNameView;
        private NavBarGroupControlContainer navBarGroupControlContainer6;
        private NavBarGroup navBarGroup6;
        /// <summary>The 设置 drop-down's item that opens the settings dialog (Views.SettingsView).</summary>
        private BarButtonItem btnSystemSetting;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The window: the ribbon (hearing, notes and system buttons on the first page, the Word
        /// editing items on the second, the full transcript's file items on the third), the status
        /// bar, and one table layout: the side bar (nav bar over the caption strip), the wide-screen
        /// transcript column, the collapse strip and the notes area (InitOfficeSource fills it).
        /// Declared duplicates that nothing places (microphoneConfigView1/3, personalityConfigView2,
        /// the unused lookup editors and the template's navigation items) stay null.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.mvvmContext1 = new DevExpress.Utils.MVVM.MVVMContext(this.components);
            this.tabbedView = new DevExpress.XtraBars.Docking2010.Views.Tabbed.TabbedView(this.components);
            this.alertControl1 = new DevExpress.XtraBars.Alerter.AlertControl(this.components);
            this.defaultLookAndFeel1 = new DevExpress.LookAndFeel.DefaultLookAndFeel(this.components);
            this.splashScreenManager2 = new DevExpress.XtraSplashScreen.SplashScreenManager(this, typeof(DevExpress.XtraWaitForm.WaitForm), true, true);
            this.richEditBarController1 = new RichEditBarController(this.components);
            this.ribbonControl = new RibbonControl();
            this.ribbonStatusBar = new RibbonStatusBar();
            this.ribbonPage = new RibbonPage("庭审");
            this.ribbonPageGroup = new RibbonPageGroup("庭审");
            this.transformRibbonPageGroup = new RibbonPageGroup("转写");
            this.templateRibbonPageGroup = new RibbonPageGroup("笔录");
            this.ribbonPageGroup4 = new RibbonPageGroup("系统");
            this.homeRibbonPage1 = new HomeRibbonPage { Text = "编辑" };
            this.clipboardRibbonPageGroup1 = new OC.ClipboardRibbonPageGroup { Text = "剪贴板" };
            this.fontRibbonPageGroup1 = new OC.FontRibbonPageGroup { Text = "字体" };
            this.paragraphRibbonPageGroup1 = new OC.ParagraphRibbonPagegroup { Text = "段落" };
            this.editingRibbonPageGroup1 = new EditingRibbonPageGroup { Text = "编辑" };
            this.headerFooterRibbonPageGroup1 = new HeaderFooterRibbonPageGroup { Text = "页眉页脚" };
            this.ribbonPageGroup2 = new RibbonPageGroup("视图");
            this.fileRibbonPage1 = new FileRibbonPage { Text = "全文笔录" };
            this.commonRibbonPageGroup1 = new CommonRibbonPageGroup { Text = "文件" };
            this.clipboardRibbonPageGroup2 = new ClipboardRibbonPageGroup { Text = "剪贴板" };
            this.clipboardRibbonPageGroup3 = new ClipboardRibbonPageGroup { Text = "剪贴板", Visible = false };

            // 庭审
            this.btnOpenCourt = new BarButtonItem { Caption = "开庭", Name = "btnOpenCourt" };
            this.btnPauseCourt = new BarButtonItem { Caption = "休庭", Name = "btnPauseCourt" };
            this.btnCloseCourt = new BarButtonItem { Caption = "闭庭", Name = "btnCloseCourt" };
            this.btnEvidence = new BarButtonItem { Caption = "开启质证", Name = "btnEvidence" };
            this.Evidence = new BarButtonItem { Caption = "证据展示", Name = "Evidence", Visibility = BarItemVisibility.Never };
            this.btnProjectionScreen = new BarButtonItem { Caption = "投屏", Name = "btnProjectionScreen" };
            this.btnSign = new BarButtonItem { Caption = "签名", Name = "btnSign" };
            this.barButtonItem1 = new BarButtonItem { Caption = "播报庭审纪律", Name = "barButtonItem1" };
            this.barButtonItem2 = new BarButtonItem { Caption = "播报证人到庭", Name = "barButtonItem2" };
            this.barButtonItem3 = new BarButtonItem { Caption = "播报法官入庭", Name = "barButtonItem3" };
            this.btnClerk = new BarButtonItem { Caption = "书记员", Name = "btnClerk" };
            this.btnPlaintiff = new BarButtonItem { Caption = "原告", Name = "btnPlaintiff" };
            this.btnDefendant = new BarButtonItem { Caption = "被告", Name = "btnDefendant" };
            this.btnEntity = new BarButtonItem { Caption = "第三人", Name = "btnEntity" };
            // 转写
            this.btnTransform = new BarButtonItem { Caption = "转写", Name = "btnTransform" };
            this.btnStopTransform = new BarButtonItem { Caption = "停止转写", Name = "btnStopTransform" };
            this.btnMark = new BarButtonItem { Caption = "标记", Name = "btnMark" };
            this.btnListenBack = new BarButtonItem { Caption = "回听", Name = "btnListenBack" };
            this.barFuzzySearchItem = new BarButtonItem { Caption = "模糊搜索", Name = "barFuzzySearchItem" };
            // 笔录
            this.btnTemplates = new BarButtonItem { Caption = "模板", Name = "btnTemplates" };
            this.btnSaveAsTemplate = new BarButtonItem { Caption = "另存为模板", Name = "btnSaveAsTemplate" };
            this.btnImport = new BarButtonItem { Caption = "导入", Name = "btnImport" };
            this.btnExport = new BarButtonItem { Caption = "导出", Name = "btnExport" };
            this.barButtonItem4 = new BarButtonItem { Name = "barButtonItem4" };
            this.barButtonItem9 = new BarButtonItem { Name = "barButtonItem9" };
            this.barButtonItem10 = new BarButtonItem { Name = "barButtonItem10" };
            this.barButtonItem5 = new BarButtonItem { Caption = "上传笔录", Name = "barButtonItem5" };
            this.btnSave = new BarButtonItem { Caption = "保存", Name = "btnSave" };
            this.btnPrint = new OC.PrintItem { Caption = "打印", Name = "btnPrint" };
            this.btnPrintPreview = new OC.PrintPreviewItem { Caption = "打印预览", Name = "btnPrintPreview" };
            this.btnCommentsShow = new OC.ChangeCommentsShowItem { Caption = "批注", Name = "btnCommentsShow" };
            // 系统
            this.btnSetting = new BarButtonItem { Caption = "设置", Name = "btnSetting", ActAsDropDown = true };
            this.btnSystemSetting = new BarButtonItem { Caption = "系统设置", Name = "btnSystemSetting" };
            this.btnUser = new BarButtonItem { Caption = "用户中心", Name = "btnUser" };
            this.btnAuthentication = new BarButtonItem { Caption = "当事人/旁听", Name = "btnAuthentication" };
            this.barBtnRecordBack = new BarButtonItem { Caption = "记录恢复", Name = "barBtnRecordBack" };
            this.btnAddEvidence = new BarButtonItem { Caption = "添加证据", Name = "btnAddEvidence" };
            this.btnHelp = new BarButtonItem { Caption = "帮助", Name = "btnHelp", ActAsDropDown = true };
            this.barButtonItem6 = new BarButtonItem { Caption = "使用手册", Name = "barButtonItem6" };
            this.barButtonItem7 = new BarButtonItem { Caption = "快捷键", Name = "barButtonItem7" };
            this.barButtonItem8 = new BarButtonItem { Caption = "关于", Name = "barButtonItem8" };
            // 状态栏与标题
            this.barHeaderItem1 = new BarHeaderItem { Name = "barHeaderItem1" };
            this.barStaticTrailInfo = new BarStaticItem { Name = "barStaticTrailInfo" };
            this.barError = new BarStaticItem { Name = "barError" };
            this.repositoryItemProgressBar1 = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar { ShowTitle = true };
            this.barDownloadProgressItem = new BarEditItem { Caption = "下载进度", Name = "barDownloadProgressItem", Edit = this.repositoryItemProgressBar1, EditWidth = 150, Visibility = BarItemVisibility.Never };

            // 编辑（Word 笔录）
            this.pasteItem1 = new OC.PasteItem { Caption = "粘贴" };
            this.cutItem1 = new OC.CutItem { Caption = "剪切" };
            this.copyItem1 = new OC.CopyItem { Caption = "复制" };
            this.barFormatBrushItem = new OC.FormatBrushItem { Caption = "格式刷" };
            this.repositoryItemFontEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.repositoryItemRichEditFontSizeEdit1 = new DevExpress.XtraRichEdit.Design.RepositoryItemRichEditFontSizeEdit();
            this.changeFontNameItem1 = new OC.ChangeFontNameItem { Caption = "字体", Edit = this.repositoryItemFontEdit1, EditWidth = 120 };
            this.changeFontSizeItem1 = new OC.ChangeFontSizeItem { Caption = "字号", Edit = this.repositoryItemRichEditFontSizeEdit1, EditWidth = 50 };
            this.fontSizeIncreaseItem1 = new OC.FontSizeIncreaseItem { Caption = "增大字号" };
            this.fontSizeDecreaseItem1 = new OC.FontSizeDecreaseItem { Caption = "减小字号" };
            this.toggleFontBoldItem1 = new OC.ChangeFontBoldItem { Caption = "加粗" };
            this.toggleFontItalicItem1 = new OC.ChangeFontItalicItem { Caption = "倾斜" };
            this.toggleFontUnderlineItem1 = new OC.ChangeFontUnderlineItem { Caption = "下划线" };
            this.toggleFontDoubleUnderlineItem1 = new OC.ChangeFontDoubleUnderlineItem { Caption = "双下划线" };
            this.toggleFontStrikeoutItem1 = new OC.ChangeFontStrikeThroughItem { Caption = "删除线" };
            this.toggleFontDoubleStrikeoutItem1 = new OC.ChangeFontDoubleStrikeThrough { Caption = "双删除线" };
            this.toggleFontSuperscriptItem1 = new OC.ChangeFontSuperscriptItem { Caption = "上标" };
            this.toggleFontSubscriptItem1 = new OC.ChangeFontSubscriptItem { Caption = "下标" };
            this.changeFontColorItem1 = new OC.ChangeFontColorItem { Caption = "字体颜色" };
            this.changeFontHighlightColorItem1 = new OC.ChangeFontHighlightColorItem { Caption = "突出显示" };
            this.toggleBulletedListItem1 = new OC.ChangeBulletsItem { Caption = "项目符号" };
            this.toggleNumberingListItem1 = new OC.ChangeNumberItem { Caption = "编号" };
            this.toggleMultiLevelListItem1 = new OC.ChangeMutilevelNumberItem { Caption = "多级列表" };
            this.decreaseIndentItem1 = new OC.DecreaseIndentItem { Caption = "减少缩进" };
            this.increaseIndentItem1 = new OC.IncreaseIndentItem { Caption = "增加缩进" };
            this.toggleParagraphAlignmentLeftItem1 = new OC.ToggleParagraphAlignmentLeftItem { Caption = "左对齐" };
            this.toggleParagraphAlignmentCenterItem1 = new OC.ToggleParagraphAlignmentCenterItem { Caption = "居中" };
            this.toggleParagraphAlignmentRightItem1 = new OC.ToggleParagraphAlignmentRightItem { Caption = "右对齐" };
            this.toggleParagraphAlignmentJustifyItem1 = new OC.ToggleParagraphAlignmentJustifyItem { Caption = "两端对齐" };
            this.changeParagraphLineSpacingItem1 = new OC.ChangeLineSpacingItem { Caption = "行距" };
            this.changeParagraphBackColorItem1 = new OC.ChangeParagraphBackColorItem { Caption = "底纹" };
            this.findItem1 = new OC.FindItem { Caption = "查找" };
            this.barReplaceItem = new OC.ReplaceItem { Caption = "替换" };
            this.barGotoItem = new OC.GotoItem { Caption = "定位" };
            this.barUndoItem = new OC.UndoItem { Caption = "撤销" };
            this.barRedoItem = new OC.RedoItem { Caption = "恢复" };
            this.editPageHeaderItem1 = new OC.EditPageHeaderItem { Caption = "页眉" };
            this.editPageFooterItem1 = new OC.EditPageFooterItem { Caption = "页脚" };
            this.insertPageNumberItem1 = new OC.InsertPageNumberItem { Caption = "页码" };
            this.insertPageCountItem1 = new OC.InsertPageCountItem { Caption = "总页数" };
            this.barInsertPageNumberHeaderItem = new OC.InsertPageNumberItem { Caption = "页眉页码", Tag = "Header" };
            this.barInsertPageNumberFooterItem = new OC.InsertPageNumberItem { Caption = "页脚页码", Tag = "Footer" };
            this.barReadingItem = new OC.ChangeReadingViewItem { Caption = "阅读视图" };
            this.barNormalItem = new OC.ChangeNormalViewItem { Caption = "页面视图" };
            this.barWebItem = new OC.ChangeWebViewItem { Caption = "Web 视图" };
            // 行距菜单：选中的倍数交给行距按钮
            this.setSingleParagraphSpacingItem1 = new SetSingleParagraphSpacingItem { Caption = "1.0" };
            this.setSesquialteralParagraphSpacingItem1 = new SetSesquialteralParagraphSpacingItem { Caption = "1.5" };
            this.setDoubleParagraphSpacingItem1 = new SetDoubleParagraphSpacingItem { Caption = "2.0" };
            this.setSingleParagraphSpacingItem1.ItemClick += (s, e) => this.changeParagraphLineSpacingItem1.Spacing = 1.0f;
            this.setSesquialteralParagraphSpacingItem1.ItemClick += (s, e) => this.changeParagraphLineSpacingItem1.Spacing = 1.5f;
            this.setDoubleParagraphSpacingItem1.ItemClick += (s, e) => this.changeParagraphLineSpacingItem1.Spacing = 2.0f;

            // 全文笔录（RichEdit，由 richEditBarController1 交给各项）
            this.fileNewItem1 = new FileNewItem { Caption = "新建" };
            this.fileOpenItem1 = new FileOpenItem { Caption = "打开" };
            this.fileSaveItem1 = new FileSaveItem { Caption = "保存" };
            this.fileSaveAsItem1 = new FileSaveAsItem { Caption = "另存为" };
            this.undoItem1 = new UndoItem { Caption = "撤销" };
            this.redoItem1 = new RedoItem { Caption = "恢复" };
            this.pasteSpecialItem1 = new PasteSpecialItem { Caption = "粘贴" };
            this.changeTextCaseItem1 = new ChangeTextCaseItem { Caption = "更改大小写" };
            this.makeTextUpperCaseItem1 = new MakeTextUpperCaseItem { Caption = "大写" };
            this.makeTextLowerCaseItem1 = new MakeTextLowerCaseItem { Caption = "小写" };
            this.capitalizeEachWordCaseItem1 = new CapitalizeEachWordCaseItem { Caption = "每个单词首字母大写" };
            this.toggleTextCaseItem1 = new ToggleTextCaseItem { Caption = "切换大小写" };
            this.clearFormattingItem1 = new ClearFormattingItem { Caption = "清除格式" };
            this.changeTextCaseItem1.AddItems(this.makeTextUpperCaseItem1, this.makeTextLowerCaseItem1, this.capitalizeEachWordCaseItem1, this.toggleTextCaseItem1);
            // The rich-edit items of the ribbon template that no group shows.
            this.toggleShowWhitespaceItem1 = new ToggleShowWhitespaceItem();
            this.showLineSpacingFormItem1 = new ShowLineSpacingFormItem();
            this.addSpacingBeforeParagraphItem1 = new AddSpacingBeforeParagraphItem();
            this.removeSpacingBeforeParagraphItem1 = new RemoveSpacingBeforeParagraphItem();
            this.addSpacingAfterParagraphItem1 = new AddSpacingAfterParagraphItem();
            this.removeSpacingAfterParagraphItem1 = new RemoveSpacingAfterParagraphItem();
            this.galleryChangeStyleItem1 = new GalleryChangeStyleItem();
            this.replaceItem1 = new ReplaceItem();
            this.quickPrintItem1 = new QuickPrintItem();
            this.printItem1 = new PrintItem();
            this.printPreviewItem1 = new PrintPreviewItem();
            this.showDocumentPropertiesFormItem1 = new ShowDocumentPropertiesFormItem();
            this.insertPageBreakItem21 = new InsertPageBreakItem2();
            this.insertTableItem1 = new InsertTableItem();
            this.insertPictureItem1 = new InsertPictureItem();
            this.insertFloatingPictureItem1 = new InsertFloatingPictureItem();
            this.insertBookmarkItem1 = new InsertBookmarkItem();
            this.insertHyperlinkItem1 = new InsertHyperlinkItem();
            this.insertTextBoxItem1 = new InsertTextBoxItem();
            this.insertSymbolItem1 = new InsertSymbolItem();
            this.goToPageHeaderItem1 = new GoToPageHeaderItem();
            this.goToPageFooterItem1 = new GoToPageFooterItem();
            this.goToNextHeaderFooterItem1 = new GoToNextHeaderFooterItem();
            this.goToPreviousHeaderFooterItem1 = new GoToPreviousHeaderFooterItem();
            this.toggleLinkToPreviousItem1 = new ToggleLinkToPreviousItem();
            this.toggleDifferentFirstPageItem1 = new ToggleDifferentFirstPageItem();
            this.toggleDifferentOddAndEvenPagesItem1 = new ToggleDifferentOddAndEvenPagesItem();
            this.closePageHeaderFooterItem1 = new ClosePageHeaderFooterItem();

            // 按钮组与菜单
            this.barButtonGroup1 = new BarButtonGroup();
            this.barButtonGroup1.AddItems(this.changeFontNameItem1, this.changeFontSizeItem1, this.fontSizeIncreaseItem1, this.fontSizeDecreaseItem1);
            this.barButtonGroup2 = new BarButtonGroup();
            this.barButtonGroup2.AddItems(this.toggleFontBoldItem1, this.toggleFontItalicItem1, this.toggleFontUnderlineItem1, this.toggleFontDoubleUnderlineItem1,
                this.toggleFontStrikeoutItem1, this.toggleFontDoubleStrikeoutItem1, this.toggleFontSuperscriptItem1, this.toggleFontSubscriptItem1);
            this.barButtonGroup3 = new BarButtonGroup();
            this.barButtonGroup3.AddItems(this.changeFontColorItem1, this.changeFontHighlightColorItem1);
            this.barButtonGroup4 = new BarButtonGroup();
            this.barButtonGroup4.AddItems(this.toggleBulletedListItem1, this.toggleNumberingListItem1, this.toggleMultiLevelListItem1);
            this.barButtonGroup5 = new BarButtonGroup();
            this.barButtonGroup5.AddItems(this.decreaseIndentItem1, this.increaseIndentItem1);
            this.barButtonGroup6 = new BarButtonGroup();
            this.barButtonGroup6.AddItems(this.toggleParagraphAlignmentLeftItem1, this.toggleParagraphAlignmentCenterItem1, this.toggleParagraphAlignmentRightItem1, this.toggleParagraphAlignmentJustifyItem1);
            this.barButtonGroup7 = new BarButtonGroup();
            this.barButtonGroup7.AddItems(this.changeParagraphLineSpacingItem1, this.changeParagraphBackColorItem1);
            this.popupMenu1 = new PopupMenu(this.components) { Ribbon = this.ribbonControl };
            this.popupMenu1.AddItems(this.btnSystemSetting, this.btnUser, this.btnAuthentication, this.barBtnRecordBack);
            this.popupMenu2 = new PopupMenu(this.components) { Ribbon = this.ribbonControl };
            this.popupMenu2.AddItems(this.barButtonItem1, this.barButtonItem2, this.barButtonItem3);
            this.popupMenu3 = new PopupMenu(this.components) { Ribbon = this.ribbonControl };
            this.popupMenu3.AddItems(this.barButtonItem4, this.barButtonItem9, this.barButtonItem10, this.barButtonItem5);
            this.popupMenu4 = new PopupMenu(this.components) { Ribbon = this.ribbonControl };
            this.popupMenu4.AddItems(this.setSingleParagraphSpacingItem1, this.setSesquialteralParagraphSpacingItem1, this.setDoubleParagraphSpacingItem1);
            this.popupMenu5 = new PopupMenu(this.components) { Ribbon = this.ribbonControl };
            this.popupMenu5.AddItems(this.barButtonItem6, this.barButtonItem7, this.barButtonItem8);
            this.popupMenu6 = new PopupMenu(this.components) { Ribbon = this.ribbonControl };
            this.popupMenu6.AddItems(this.btnClerk, this.btnPlaintiff, this.btnDefendant, this.btnEntity);
            this.btnSetting.DropDownControl = this.popupMenu1;
            this.btnOpenCourt.ButtonStyle = BarButtonStyle.DropDown;
            this.btnOpenCourt.DropDownControl = this.popupMenu2;
            this.btnExport.ButtonStyle = BarButtonStyle.DropDown;
            this.btnExport.DropDownControl = this.popupMenu3;
            this.changeParagraphLineSpacingItem1.DropDownControl = this.popupMenu4;
            this.btnHelp.DropDownControl = this.popupMenu5;
            this.Evidence.ButtonStyle = BarButtonStyle.DropDown;
            this.Evidence.DropDownControl = this.popupMenu6;

            // 
            // ribbonControl
            // 
            this.ribbonControl.Name = "ribbonControl";
            this.ribbonControl.ShowApplicationButton = DevExpress.Utils.DefaultBoolean.False;
            this.ribbonControl.Items.AddRange(this.btnOpenCourt, this.btnPauseCourt, this.btnCloseCourt, this.btnEvidence, this.Evidence, this.btnProjectionScreen, this.btnSign,
                this.barButtonItem1, this.barButtonItem2, this.barButtonItem3, this.btnClerk, this.btnPlaintiff, this.btnDefendant, this.btnEntity,
                this.btnTransform, this.btnStopTransform, this.btnMark, this.btnListenBack, this.barFuzzySearchItem,
                this.btnTemplates, this.btnSaveAsTemplate, this.btnImport, this.btnExport, this.barButtonItem4, this.barButtonItem9, this.barButtonItem10, this.barButtonItem5,
                this.btnSave, this.btnPrint, this.btnPrintPreview, this.btnCommentsShow,
                this.btnSetting, this.btnSystemSetting, this.btnUser, this.btnAuthentication, this.barBtnRecordBack, this.btnAddEvidence, this.btnHelp, this.barButtonItem6, this.barButtonItem7, this.barButtonItem8,
                this.barHeaderItem1, this.barStaticTrailInfo, this.barError, this.barDownloadProgressItem,
                this.pasteItem1, this.cutItem1, this.copyItem1, this.barFormatBrushItem, this.barButtonGroup1, this.changeFontNameItem1, this.changeFontSizeItem1,
                this.fontSizeIncreaseItem1, this.fontSizeDecreaseItem1, this.barButtonGroup2, this.toggleFontBoldItem1, this.toggleFontItalicItem1, this.toggleFontUnderlineItem1,
                this.toggleFontDoubleUnderlineItem1, this.toggleFontStrikeoutItem1, this.toggleFontDoubleStrikeoutItem1, this.toggleFontSuperscriptItem1, this.toggleFontSubscriptItem1,
                this.barButtonGroup3, this.changeFontColorItem1, this.changeFontHighlightColorItem1, this.barButtonGroup4, this.toggleBulletedListItem1, this.toggleNumberingListItem1,
                this.toggleMultiLevelListItem1, this.barButtonGroup5, this.decreaseIndentItem1, this.increaseIndentItem1, this.barButtonGroup6, this.toggleParagraphAlignmentLeftItem1,
                this.toggleParagraphAlignmentCenterItem1, this.toggleParagraphAlignmentRightItem1, this.toggleParagraphAlignmentJustifyItem1, this.barButtonGroup7,
                this.changeParagraphLineSpacingItem1, this.changeParagraphBackColorItem1, this.setSingleParagraphSpacingItem1, this.setSesquialteralParagraphSpacingItem1,
                this.setDoubleParagraphSpacingItem1, this.findItem1, this.barReplaceItem, this.barGotoItem, this.barUndoItem, this.barRedoItem, this.editPageHeaderItem1,
                this.editPageFooterItem1, this.insertPageNumberItem1, this.insertPageCountItem1, this.barInsertPageNumberHeaderItem, this.barInsertPageNumberFooterItem,
                this.barReadingItem, this.barNormalItem, this.barWebItem,
                this.fileNewItem1, this.fileOpenItem1, this.fileSaveItem1, this.fileSaveAsItem1, this.undoItem1, this.redoItem1, this.pasteSpecialItem1, this.changeTextCaseItem1,
                this.makeTextUpperCaseItem1, this.makeTextLowerCaseItem1, this.capitalizeEachWordCaseItem1, this.toggleTextCaseItem1, this.clearFormattingItem1,
                this.toggleShowWhitespaceItem1, this.showLineSpacingFormItem1, this.addSpacingBeforeParagraphItem1, this.removeSpacingBeforeParagraphItem1,
                this.addSpacingAfterParagraphItem1, this.removeSpacingAfterParagraphItem1, this.galleryChangeStyleItem1, this.replaceItem1, this.quickPrintItem1, this.printItem1,
                this.printPreviewItem1, this.showDocumentPropertiesFormItem1, this.insertPageBreakItem21, this.insertTableItem1, this.insertPictureItem1,
                this.insertFloatingPictureItem1, this.insertBookmarkItem1, this.insertHyperlinkItem1, this.insertTextBoxItem1, this.insertSymbolItem1, this.goToPageHeaderItem1,
                this.goToPageFooterItem1, this.goToNextHeaderFooterItem1, this.goToPreviousHeaderFooterItem1, this.toggleLinkToPreviousItem1, this.toggleDifferentFirstPageItem1,
                this.toggleDifferentOddAndEvenPagesItem1, this.closePageHeaderFooterItem1);
            this.ribbonPageGroup.ItemLinks.AddRange(this.btnOpenCourt, this.btnPauseCourt, this.btnCloseCourt, this.btnEvidence, this.Evidence, this.btnProjectionScreen, this.btnSign);
            this.transformRibbonPageGroup.ItemLinks.AddRange(this.btnTransform, this.btnStopTransform, this.btnMark, this.btnListenBack, this.barFuzzySearchItem);
            this.templateRibbonPageGroup.ItemLinks.AddRange(this.btnTemplates, this.btnSaveAsTemplate, this.btnImport, this.btnExport, this.btnSave, this.btnPrint, this.btnPrintPreview, this.btnCommentsShow);
            this.ribbonPageGroup4.ItemLinks.AddRange(this.btnSetting, this.btnAddEvidence, this.btnHelp);
            this.ribbonPage.Groups.AddRange(this.ribbonPageGroup, this.transformRibbonPageGroup, this.templateRibbonPageGroup, this.ribbonPageGroup4);
            this.clipboardRibbonPageGroup1.ItemLinks.AddRange(this.pasteItem1, this.cutItem1, this.copyItem1, this.barFormatBrushItem);
            this.fontRibbonPageGroup1.ItemLinks.AddRange(this.barButtonGroup1, this.barButtonGroup2, this.barButtonGroup3);
            this.paragraphRibbonPageGroup1.ItemLinks.AddRange(this.barButtonGroup4, this.barButtonGroup5, this.barButtonGroup6, this.barButtonGroup7);
            this.editingRibbonPageGroup1.ItemLinks.AddRange(this.findItem1, this.barReplaceItem, this.barGotoItem, this.barUndoItem, this.barRedoItem);
            this.headerFooterRibbonPageGroup1.ItemLinks.AddRange(this.editPageHeaderItem1, this.editPageFooterItem1, this.insertPageNumberItem1, this.insertPageCountItem1,
                this.barInsertPageNumberHeaderItem, this.barInsertPageNumberFooterItem);
            this.ribbonPageGroup2.ItemLinks.AddRange(this.barReadingItem, this.barNormalItem, this.barWebItem);
            this.homeRibbonPage1.Groups.AddRange(this.clipboardRibbonPageGroup1, this.fontRibbonPageGroup1, this.paragraphRibbonPageGroup1, this.editingRibbonPageGroup1,
                this.headerFooterRibbonPageGroup1, this.ribbonPageGroup2);
            this.commonRibbonPageGroup1.ItemLinks.AddRange(this.fileNewItem1, this.fileOpenItem1, this.fileSaveItem1, this.fileSaveAsItem1, this.undoItem1, this.redoItem1);
            this.clipboardRibbonPageGroup2.ItemLinks.AddRange(this.pasteSpecialItem1, this.changeTextCaseItem1, this.clearFormattingItem1);
            this.fileRibbonPage1.Groups.AddRange(this.commonRibbonPageGroup1, this.clipboardRibbonPageGroup2, this.clipboardRibbonPageGroup3);
            this.ribbonControl.Pages.AddRange(this.ribbonPage, this.homeRibbonPage1, this.fileRibbonPage1);
            this.ribbonControl.PageHeaderItemLinks.Add(this.barHeaderItem1);
            this.ribbonControl.StatusBar = this.ribbonStatusBar;
            this.richEditBarController1.BarItems.AddRange(new BarItem[] { this.fileNewItem1, this.fileOpenItem1, this.fileSaveItem1, this.fileSaveAsItem1, this.undoItem1,
                this.redoItem1, this.pasteSpecialItem1, this.makeTextUpperCaseItem1, this.makeTextLowerCaseItem1, this.capitalizeEachWordCaseItem1, this.toggleTextCaseItem1,
                this.clearFormattingItem1 });
            // 
            // ribbonStatusBar
            // 
            this.ribbonStatusBar.Name = "ribbonStatusBar";
            this.ribbonStatusBar.Ribbon = this.ribbonControl;
            this.ribbonStatusBar.ItemLinks.AddRange(this.barStaticTrailInfo, this.barError, this.barDownloadProgressItem);

            // 
            // navBarControl1: 实时转写（小屏）、麦克风、个性化词汇、人名地名、案件资料、辅助编辑
            // 
            this.transformContentLeftView1 = new Html.TransformContentLeftView { Dock = DockStyle.Fill, Name = "transformContentLeftView1" };
            this.microphoneConfigView2 = new Views.MicrophoneConfigView { Dock = DockStyle.Fill, Name = "microphoneConfigView2" };
            this.personalityConfigView1 = new Views.PersonalityConfigView { Dock = DockStyle.Fill, Name = "personalityConfigView1" };
            this.caseConfigView2 = new Views.CaseConfigView { Dock = DockStyle.Fill, Name = "caseConfigView2" };
            this.assistEditView1 = new Views.AssistEditView { Dock = DockStyle.Fill, Name = "assistEditView1" };
            this.navBarGroupControlContainer5 = new NavBarGroupControlContainer();
            this.navBarGroupControlContainer5.Controls.Add(this.transformContentLeftView1);
            this.navBarGroupControlContainer2 = new NavBarGroupControlContainer();
            this.navBarGroupControlContainer2.Controls.Add(this.microphoneConfigView2);
            this.navBarGroupControlContainer1 = new NavBarGroupControlContainer();
            this.navBarGroupControlContainer1.Controls.Add(this.personalityConfigView1);
            this.navBarGroupControlContainer3 = new NavBarGroupControlContainer();
            this.navBarGroupControlContainer3.Controls.Add(this.caseConfigView2);
            this.navBarGroupControlContainer4 = new NavBarGroupControlContainer();
            this.navBarGroupControlContainer4.Controls.Add(this.assistEditView1);
            this.personNameView = new Views.ForeverPersonalityConfigView { Dock = DockStyle.Top, Height = 150, Name = "personNameView", HotwordsType = Service.Entity.EnumHelper.HotwordsEunmType.PersonName };
            this.placeNameView = new Views.ForeverPersonalityConfigView { Dock = DockStyle.Fill, Name = "placeNameView", HotwordsType = Service.Entity.EnumHelper.HotwordsEunmType.PlaceName };
            this.navBarGroupControlContainer6 = new NavBarGroupControlContainer();
            this.navBarGroupControlContainer6.Controls.AddRange(new Control[] { this.placeNameView, this.personNameView });
            this.navBarGroup6 = new NavBarGroup("人名地名") { Name = "navBarGroup6", GroupStyle = NavBarGroupStyle.ControlContainer, ControlContainer = this.navBarGroupControlContainer6, GroupClientHeight = 300 };
            this.navBarGroup5 = new NavBarGroup("实时转写") { Name = "navBarGroup5", GroupStyle = NavBarGroupStyle.ControlContainer, ControlContainer = this.navBarGroupControlContainer5, GroupClientHeight = 360, Expanded = true };
            this.navBarGroup2 = new NavBarGroup("麦克风") { Name = "navBarGroup2", GroupStyle = NavBarGroupStyle.ControlContainer, ControlContainer = this.navBarGroupControlContainer2, GroupClientHeight = 120, Expanded = true };
            this.navBarGroup3 = new NavBarGroup("个性化词汇") { Name = "navBarGroup3", GroupStyle = NavBarGroupStyle.ControlContainer, ControlContainer = this.navBarGroupControlContainer1, GroupClientHeight = 240 };
            this.navbarGroup1 = new NavBarGroup("案件资料") { Name = "navbarGroup1", GroupStyle = NavBarGroupStyle.ControlContainer, ControlContainer = this.navBarGroupControlContainer3, GroupClientHeight = 200 };
            this.navBarGroup4 = new NavBarGroup("辅助编辑") { Name = "navBarGroup4", GroupStyle = NavBarGroupStyle.ControlContainer, ControlContainer = this.navBarGroupControlContainer4, GroupClientHeight = 200 };
            this.navBarControl1 = new NavBarControl { Name = "navBarControl1" };
            this.navBarControl1.BeginInit();
            this.navBarControl1.Groups.AddRange(this.navBarGroup5, this.navBarGroup2, this.navBarGroup3, this.navBarGroup6, this.navbarGroup1, this.navBarGroup4);
            this.navBarControl1.ActiveGroup = this.navBarGroup5;
            this.navBarControl1.EndInit();

            // 
            // layoutControl2: 笔录区（navigationFrame1 的页由 InitOfficeSource 放入）
            // 
            this.navigationFrame1 = new DevExpress.XtraBars.Navigation.NavigationFrame { Name = "navigationFrame1" };
            this.layoutControl2 = new LayoutControl { Name = "layoutControl2" };
            this.layoutControlGroup2 = new LayoutControlGroup { Name = "layoutControlGroup2", GroupBordersVisible = false };
            this.layoutControlItem2 = new LayoutControlItem { Name = "layoutControlItem2", Control = this.navigationFrame1, TextVisible = false };
            this.layoutControlGroup2.AddItem(this.layoutControlItem2);
            this.layoutControl2.Controls.Add(this.navigationFrame1);
            this.layoutControl2.Root = this.layoutControlGroup2;
            this.splitterControl1 = new DevExpress.XtraEditors.SplitterControl { Name = "splitterControl1" };

            // 
            // layoutControl1: 列 0 侧栏 220 | 列 1 宽屏转写 | 列 2 收起按钮 | 列 3 笔录；行 1 为字幕条（172）
            // 
            this.middleTransformerView1 = new Views.MiddleTransformerView { Name = "middleTransformerView1" };
            this.transformContentView1 = new Html.TransformContentView { Name = "transformContentView1" };
            this.btnControl = new Html.BtnControl { Name = "btnControl" };
            this.layoutControl1 = new LayoutControl { Name = "layoutControl1", Dock = DockStyle.Fill };
            this.layoutControl1.BeginInit();
            this.layoutControlGroup1 = new LayoutControlGroup { Name = "layoutControlGroup1", LayoutMode = LayoutMode.Table, GroupBordersVisible = false };
            this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions.AddRange(new ColumnDefinition(220, SizeType.Absolute), new ColumnDefinition(1, SizeType.Absolute),
                new ColumnDefinition(24, SizeType.Absolute), new ColumnDefinition(100, SizeType.Percent));
            this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions.AddRange(new RowDefinition(100, SizeType.Percent), new RowDefinition(172, SizeType.Absolute));
            this.layoutControlItem3 = new LayoutControlItem { Name = "layoutControlItem3", Control = this.navBarControl1, TextVisible = false };
            this.layoutControlItem1 = new LayoutControlItem { Name = "layoutControlItem1", Control = this.middleTransformerView1, TextVisible = false };
            this.layoutControlItem1.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutControlItem5 = new LayoutControlItem { Name = "layoutControlItem5", Control = this.transformContentView1, TextVisible = false };
            this.layoutControlItem5.OptionsTableLayoutItem.ColumnIndex = 1;
            this.emptySpaceItem1 = new EmptySpaceItem { Name = "emptySpaceItem1" };
            this.emptySpaceItem1.OptionsTableLayoutItem.ColumnIndex = 1;
            this.emptySpaceItem1.OptionsTableLayoutItem.RowIndex = 1;
            this.layoutControlItem4 = new LayoutControlItem { Name = "layoutControlItem4", Control = this.btnControl, TextVisible = false };
            this.layoutControlItem4.OptionsTableLayoutItem.ColumnIndex = 2;
            this.layoutControlItem4.OptionsTableLayoutItem.RowSpan = 2;
            this.layoutControlItem6 = new LayoutControlItem { Name = "layoutControlItem6", Control = this.layoutControl2, TextVisible = false };
            this.layoutControlItem6.OptionsTableLayoutItem.ColumnIndex = 3;
            this.layoutControlItem6.OptionsTableLayoutItem.RowSpan = 2;
            foreach (var item in new BaseLayoutItem[] { this.layoutControlItem3, this.layoutControlItem1, this.layoutControlItem5, this.emptySpaceItem1, this.layoutControlItem4, this.layoutControlItem6 })
                this.layoutControlGroup1.AddItem(item);
            this.layoutControl1.Root = this.layoutControlGroup1;
            this.layoutControl1.EndInit();
            this.transformContentView1.HideControl();

            // 
            // mvvmContext1
            // 
            this.mvvmContext1.ContainerControl = this;
            this.mvvmContext1.ViewModelType = typeof(MainViewModel);
            this.defaultLookAndFeel1.LookAndFeel.SkinName = "Office 2016 Colorful";
            // 
            // MainView
            // 
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1280, 800);
            this.Controls.Add(this.layoutControl1);
            this.Ribbon = this.ribbonControl;
            this.StatusBar = this.ribbonStatusBar;
            this.Name = "MainView";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.WindowState = FormWindowState.Maximized;
        }
    }
}
