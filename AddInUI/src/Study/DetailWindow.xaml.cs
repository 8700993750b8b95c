/*
 * Provides an editor window for one EngineStudyModel (a title and a body of text) that is bound as
 * the DataContext. When the window loads, it snapshots the model into oldModel. Text can be
 * appended from a .txt file or, through Word automation, from a .doc or .docx file. Saving checks
 * the fields, writes the model through EngineStudyDao as an add or an update, and raises
 * Save_Event. Cancelling or closing with unsaved differences asks the user first, and discarding
 * copies the snapshot back into the bound model.
 */
using AddInUI.Model;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using AddInUI.Utils;
using System.Web;
using System.Text.RegularExpressions;
using AddInUI.Dao;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using Word = Microsoft.Office.Interop.Word;

namespace AddInUI.Study
{
    /// <summary>
    /// DetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DetailWindow : MetroWindow
    {
        /// <summary>
        /// Chooses between EngineStudyDao.add and update in addOrUpdate, and is passed to
        /// Save_Event subscribers.
        /// </summary>
        public bool isAdd = true;//是否是新增
        public static string txtExtention = ".txt";
        public static string docExtention = ".doc";
        public static string docxExtention = ".docx";
        public DetailWindow()
        {
            // Gives the bindings an empty model. A caller may replace DataContext before the
            // window is shown, because the snapshot is only taken in MetroWindow_Loaded.
            DataContext = new EngineStudyModel("", "", "");
            oldModel = new EngineStudyModel("", "", "");
            this.InitializeComponent();

        }

        public DetailWindow(Window father)
            : this()
        {
            this.Owner = father;
        }
        /// <summary>
        /// Subscribers receive the saved model and the isAdd value that was used for the save.
        /// </summary>
        public delegate void success_save(EngineStudyModel model, bool isAdd);
        public event success_save Save_Event;
        private void Input_Click(object sender, RoutedEventArgs e)
        {
            var content = string.Empty;
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = false;
            dialog.Title = "请选择文件";
            dialog.Filter = "文本文件 (*.doc;*.docx;*.txt)|*.doc;*docx;*.txt";
            if (dialog.ShowDialog() == true)
            {
                var filePath = dialog.FileName;
                var fi = new FileInfo(filePath);
                // Picks a reader by extension, ignoring case. Any other extension only shows an
                // error, and the content stays unchanged.
                if (string.Equals(fi.Extension, txtExtention, StringComparison.OrdinalIgnoreCase))
                {
                    // The helper chooses the decoding. Because the StreamReader is created with
                    // byte-order-mark detection on, a BOM in the file overrides that choice. The
                    // text is appended to the existing content, not put in its place.
                    var charset = CharsetGet.currentCharset(filePath);
                    using (var reader = new StreamReader(fi.OpenRead(), charset, true, 1024))
                    {
                        ((EngineStudyModel)this.DataContext).Content += reader.ReadToEnd();
                    }
                }
                else if (string.Equals(fi.Extension, docExtention, StringComparison.OrdinalIgnoreCase) || string.Equals(fi.Extension, docxExtention, StringComparison.OrdinalIgnoreCase))
                {
                    ((EngineStudyModel)this.DataContext).Content += Doc2Text(fi.FullName);
                }
                else
                {
                    MessageBox.Show("文件无法解析！");
                }
            }
        }
        /// <summary>
        /// 解析word文档
        /// </summary>
        /// <returns></returns>
        public string Doc2Text(string docFileName)
        {
            Word.Application app;//应用程序对象
            Word.Document doc;//文档对象
            string FileName;
            // Missing.Value fills each optional COM parameter, so Word applies its own default for
            // every argument after the path.
            Object Nothing = System.Reflection.Missing.Value; //空参数对象，很多方法都用得着
            object path = docFileName; //要打开的文件
            app = new Word.Application();
            // Starts a new Word instance for every call. The instance is quit at the end so it
            // does not stay running.
            Word.Documents docs = app.Documents;
            doc = docs.Open(ref path, ref Nothing, ref Nothing, ref Nothing, ref Nothing, ref Nothing, ref Nothing, ref Nothing, ref Nothing, ref Nothing, ref Nothing, ref Nothing, ref Nothing, ref Nothing, ref Nothing, ref Nothing);

            // Reads the whole document body as one string before the document is closed.
            FileName = doc.Content.Text;
            object SaveChanges = Nothing;
            object OriginalFormat = Nothing;
            object RouteDocument = Nothing;
            ((Word.Document)doc).Close(ref SaveChanges, ref OriginalFormat, ref RouteDocument);
            Word.Application wordApp = (Word.Application)app;
            object Nothing1 = System.Reflection.Missing.Value; //空参数对象，很多方法都用得着
            object Nothing2 = System.Reflection.Missing.Value; //空参数对象，很多方法都用得着
            object Nothing3 = System.Reflection.Missing.Value; //空参数对象，很多方法都用得着
            wordApp.Quit(ref Nothing1, ref Nothing2, ref Nothing3);
            return FileName;
        }
        /// <summary>
        /// Snapshot of the model, compared against the bound model in MetroWindow_Closing to detect
        /// unsaved edits.
        /// </summary>
        private EngineStudyModel oldModel;

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            var model = ((EngineStudyModel)DataContext);
            try
            {
                // A false result means validation already showed its message, so the window stays
                // open. Callers catch ArgumentException from the save and show its message.
                if (!addOrUpdate(model))
                {
                    return;
                }
            }
            catch (ArgumentException ex)
            {
                MessageBox.Show(ex.Message);
                return;
            }

            MessageBox.Show("保存成功！");
            if (Save_Event != null)
            {
                Save_Event(model, isAdd);
            }
            // Refreshes the snapshot before Close, so the Closing handler finds no unsaved
            // difference and does not prompt again.
            model.copyTo(oldModel);
            this.Close();
        }
        /// <summary>
        /// 是否取消直接退出
        /// </summary>
        private bool isCancle = false;
        //取消
        private async void Cancle_Click(object sender, RoutedEventArgs e)
        {
            var settings = new MetroDialogSettings() { AffirmativeButtonText = "是", NegativeButtonText = "否", ColorScheme = this.MetroDialogOptions.ColorScheme };
            MessageDialogResult result = await DialogManager.ShowMessageAsync(this, "自学习服务", "确定取消？", MessageDialogStyle.AffirmativeAndNegative, settings);

            if (result == MessageDialogResult.Affirmative)
            {
                var model = ((EngineStudyModel)this.DataContext);
                // Copies the snapshot back into the bound object, so the edits are undone on the
                // same object that the caller holds.
                oldModel.copyTo(model);
                this.Close();
            }
        }

        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            var model = ((EngineStudyModel)this.DataContext);
            // Runs after any DataContext the caller assigned, so the snapshot holds the values the
            // window opened with.
            model.copyTo(oldModel);
        }


        /// <summary>
        /// 数据库操作
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool addOrUpdate(EngineStudyModel model)
        {
            // Rejects a title that is empty or contains whitespace or any of \ / : * ? " < > |.
            // For example, "a b" fails because of the space, and "ab" passes.
            if (string.IsNullOrWhiteSpace(model.Title) || Regex.IsMatch(model.Title, @"[\s\\/:\*\?\""<>\|]"))
            {
                MessageBox.Show("标题不能包含特殊字符！");
                return false;
            }
            // Content made only of whitespace counts as empty.
            if (string.IsNullOrEmpty(model.Content.Trim()))
            {
                MessageBox.Show("内容不能为空！");
                return false;
            }
            if (isAdd)
            {
                EngineStudyDao.add(model);
            }
            else
            {
                EngineStudyDao.update(model);
            }
            return true;
        }
        /// <summary>
        /// 关闭并提示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void MetroWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var model = ((EngineStudyModel)this.DataContext);
            // Prompts only when the close did not come from an already handled save or discard,
            // and the model differs from the snapshot.
            if (!isCancle && !(model.Equals(oldModel)))
            {
                var settings = new MetroDialogSettings() { AffirmativeButtonText = "保存并退出", NegativeButtonText = "取消", FirstAuxiliaryButtonText = "退出", ColorScheme = this.MetroDialogOptions.ColorScheme };
                //取消闭关
                e.Cancel = true;

                MessageDialogResult result = await DialogManager.ShowMessageAsync(this, "自学习服务", "确定退出？", MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary, settings);
                // Choosing the negative button leaves e.Cancel set, so the window stays open with
                // the edits.
                if (result == MessageDialogResult.Affirmative)
                {
                    try
                    {
                        if (!addOrUpdate(model))
                        {
                            return;//非法直接return
                        }
                    }
                    catch (ArgumentException ex)
                    {
                        MessageBox.Show(ex.Message);
                        return;
                    }

                    if (Save_Event != null)
                    {
                        Save_Event(model, isAdd);
                    }
                    // Lets the next Close pass straight through this handler, so the user is not
                    // prompted again.
                    isCancle = true;
                    this.Close();
                }
                else if (result == MessageDialogResult.FirstAuxiliary)
                {
                    // "退出" discards the changes: the snapshot values are restored before the
                    // window closes.
                    oldModel.copyTo(model);
                    isCancle = true;
                    this.Close();
                }
            }
        }
    }
}
