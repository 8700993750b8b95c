/*
 * Opens Word's built-in dialogs for print, font, paragraph, find, replace, go to and save as on a
 * separate task, so the caller is not blocked while a dialog is open. Most openers first raise
 * UserOperation with a fixed pair of numbers, then fetch the dialog from the held application and
 * hand it to Show. Show lets only one dialog run at a time through the isShowing flag and, for
 * printing, raises PrintChanged before and after the dialog. A COMException while fetching a
 * dialog goes to OnComExceptionOccur, while errors from the dialog itself are swallowed.
 */
using System;
using Microsoft.Office.Interop.Word;
using milefen.Court.Client.Core;
using System.Threading.Tasks;

namespace milefen.Court.Client.Office
{
    public class DialogManager : WordManagerBase
    {
        /// <summary>
        /// True while a dialog opened by Show is on screen; a Show call made in the meantime
        /// returns without opening its dialog.
        /// </summary>
        private bool isShowing;

        public DialogManager(ApplicationClass app)
        {
            this.app = app;
        }

        /// <summary>
        /// Leaves the application unset, so App must be assigned before any dialog method is
        /// called, since each one reads it.
        /// </summary>
        public DialogManager()
        {

        }
        /// <summary>
        /// 文字处理器类型 先命名为App 因为常用 懒
        /// </summary>
        public ApplicationClass App
        {
            get { return this.app; }
            set { this.app = value; }
        }
        /// <summary>
        /// 是否显示打印状态 因为对话框是windows实现 会阻塞进程运行 通过异步解决
        /// </summary>
        public EventHandler<Core.EventArgs<bool>> PrintChanged;
        /// <summary>
        /// 用户操作
        /// </summary>
        public event EventHandler<Core.EventArgs<Tuple<int, int>>> UserOperation;
        /// <summary>
        /// 打印
        /// </summary>
        public void Print()
        {
            try
            {
                // Each opener passes its own fixed pair, and listeners receive it before the
                // dialog opens.
                UserOperation?.Invoke(this, new Core.EventArgs<Tuple<int, int>>()
                {
                    Data = new Tuple<int, int>(19, 3)
                });
                var dlg = app.Dialogs[WdWordDialog.wdDialogFilePrint];
                // Print is the only opener that passes isPrint, so only it raises PrintChanged.
                Show(dlg, true);
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                OnComExceptionOccur(e);
            }
        }
        /// <summary>
        /// 字体
        /// </summary>
        public void Font()
        {
            try
            {
                UserOperation?.Invoke(this, new Core.EventArgs<Tuple<int, int>>()
                {
                    Data = new Tuple<int, int>(57, 10)
                });
                var dlg = app.Dialogs[WdWordDialog.wdDialogFormatFont];
                Show(dlg);
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                OnComExceptionOccur(e);
            }
        }
        /// <summary>
        /// 另存为
        /// </summary>
        public void SaveAs()
        {
            try
            {
                // Unlike the other openers, SaveAs and Goto raise no UserOperation event.
                var dlg = app.Dialogs[WdWordDialog.wdDialogFileSaveAs];
                Show(dlg);
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                OnComExceptionOccur(e);
            }
        }
        /// <summary>
        /// 段落
        /// </summary>
        public void Paragraph()
        {
            try
            {
                UserOperation?.Invoke(this, new Core.EventArgs<Tuple<int, int>>()
                {
                    Data = new Tuple<int, int>(58, 10)
                });
                var dlg = app.Dialogs[WdWordDialog.wdDialogFormatParagraph];
                Show(dlg);
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                OnComExceptionOccur(e);
            }
        }
        /// <summary>
        /// 查找
        /// </summary>
        public void Find()
        {
            try
            {
                UserOperation?.Invoke(this, new Core.EventArgs<Tuple<int, int>>()
                {
                    Data = new Tuple<int, int>(63, 10)
                });
                var dlg = app.Dialogs[WdWordDialog.wdDialogEditFind];
                Show(dlg);
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                OnComExceptionOccur(e);
            }
        }
        /// <summary>
        /// 替换
        /// </summary>
        public void Replace()
        {
            try
            {
                UserOperation?.Invoke(this, new Core.EventArgs<Tuple<int, int>>()
                {
                    Data = new Tuple<int, int>(64, 10)
                });
                var dlg = app.Dialogs[WdWordDialog.wdDialogEditReplace];
                Show(dlg);
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                OnComExceptionOccur(e);
            }
        }
        /// <summary>
        /// 跳转
        /// </summary>
        public void Goto()
        {
            try
            {
                var dlg = app.Dialogs[WdWordDialog.wdDialogEditGoTo];
                Show(dlg);
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                OnComExceptionOccur(e);
            }
        }
        /// <summary>
        /// 是否isPrint 是监控打印状态 另外显示dlg 异步执行
        /// </summary>
        /// <param name="dlg"></param>
        /// <param name="isPrint"></param>
        private void Show(Dialog dlg, bool isPrint = false)
        {
            // Show starts the dialog on a new task and returns at once, so callers get neither the
            // dialog's result nor its exceptions.
            Task.Factory.StartNew(
                    () =>
                    {
                        // A request that arrives while a dialog is showing is dropped, not queued.
                        if (isShowing) return;
                        isShowing = true;
                        try
                        {
                            // If the dialog throws, the exception is swallowed and the false
                            // PrintChanged event is skipped, but the finally block still resets
                            // isShowing.
                            try
                            {
                                if (isPrint) PrintChanged?.Invoke(this, new Core.EventArgs<bool>() { Data = true });
                                // dlg.Show keeps this task waiting until the user closes the
                                // dialog, so the false PrintChanged event that follows marks the
                                // dialog being closed.
                                dlg.Show();
                                if (isPrint) PrintChanged?.Invoke(this, new Core.EventArgs<bool>() { Data = false });
                            }
                            catch
                            {
                            }
                        }
                        finally
                        {
                            // Reset in finally so that a failing dialog does not block every later
                            // one.
                            isShowing = false;
                        }
                    });
        }
    }
}
