/*
 * Reacts to view-model notifications on the main ribbon form: it closes or restarts the
 * application, shows short loading and failure boxes above the second layout area, switches ribbon
 * items, and reshapes the main table layout. Most handlers wrap their work in Invoke or
 * BeginInvoke, so they can be called from a non-UI thread. SetLayoutClosed and SetPatternMode
 * share the fields isClosed, isEdit, isPattern, isBigScreen, isGroup5 and isExpand, so the column
 * widths that result depend on the order in which they are called. Two interop structs at the end
 * describe a fixed-size message record and a data-copy header.
 */
using DevExpress.XtraRichEdit.API.Native;
using milefen.Court.Client.Core;
using milefen.Court.Client.Html;
using milefen.Court.Client.Infrastructure;
using milefen.Court.Client.Infrastructure.Notify;
using milefen.Court.Client.Office.Controls;
using milefen.Court.Client.Office.Model;
using milefen.Court.Client.Properties;
using milefen.Court.Client.Service;
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Size = System.Drawing.Size;
using milefen.Court.Client.Office;
using System.Resources;

namespace milefen.Court.Client
{
    public partial class MainView : DevExpress.XtraBars.Ribbon.RibbonForm
    {

        #region 订阅事件

        /// <summary>
        /// ViewModel 程序状态改变时通知Window状态也跟着改变
        /// </summary>
        /// <param name="x"></param>
        private void OnAppStateChanged(AppState x)
        {
            // Only the exit and restart states act; every other AppState value leaves the window
            // as it is.
            if (x == AppState.ExitQueued || x == AppState.Restarting)
            {
                // Restarting: the program starts again once this window has closed.
                if (x == AppState.Restarting) this.FormClosed += (s, e) => Application.Restart();
                // Close raises FormClosed, so in the restart case the handler attached just above
                // runs after the window has closed; attaching it after Close would miss the event.
                this.Close();
            }
        }
        /// <summary>
        ///具体信息在process窗体信息中
        /// </summary>
        /// <param name="x"></param>
        private void ShowLoadingMessage(string x)
        {
            // Any exception from locating or showing the box is swallowed, so a failed loading
            // notice never reaches the caller.
            try
            {
                // The anchor is the top-centre of layoutControl2 in screen coordinates: if its
                // location maps to (100, 50) and it is 800 wide, the box is placed at (500, 50).
                Point point = this.PointToScreen(layoutControl2.Location);
                Point processpoint = new Point(point.X + layoutControl2.Width / 2, point.Y);
                MessageProcessBox box = new MessageProcessBox(ProcessingState.Loading, processpoint, x);
                box.Show();
            }
            catch
            {

            }
        }
        /// <summary>
        ///具体信息在process窗体信息中
        /// </summary>
        /// <param name="x"></param>
        private void ShowFailMessage(string x)
        {
            // BeginInvoke queues the work on the UI thread and returns at once, while the Invoke
            // calls below block until the UI thread has run their delegate; with no try/catch
            // here, errors surface on the UI thread.
            this.BeginInvoke(new MethodInvoker(() =>
            {
                Point point = this.PointToScreen(layoutControl2.Location);
                Point processpoint = new Point(point.X + layoutControl2.Width / 2, point.Y);
                MessageProcessBox box = new MessageProcessBox(ProcessingState.Fail, processpoint, x);
                box.Show();
            }));

        }

        /// <summary>
        /// 是否允许主窗体展示到任务栏
        /// 由于打开证据是子进程的原因，其他窗体不会展示到任务栏，所以当前窗体允许显示在
        /// 任务栏方便被打开的证据展示窗体被其他窗体遮挡时可以用任务栏调出证据展示窗体
        /// 使用用户体验更好（高对比度没有找到测试点）
        /// </summary>
        /// <param name="x"></param>
        private void SetShowInTaskbar(bool x)
        {
            // Only true has an effect: the form joins the taskbar, is maximized and brought to the
            // front; false changes nothing, so it stays in the taskbar once shown.
            this.Invoke(new MethodInvoker(() =>
            {
                if (x)
                {
                    this.ShowInTaskbar = x;
                    this.WindowState = FormWindowState.Maximized;
                    this.Activate();
                }
               
                
            }));
        }
      
        private void SetPrintEnabled(bool x)
        {
            // Print and print preview are always enabled or disabled together.
            this.Invoke(new MethodInvoker(() =>
            {
                this.btnPrint.Enabled = x;
                this.btnPrintPreview.Enabled = x;
            }));
        }
        private void SetNewCommentNotice(bool x)
        {
            this.Invoke(new MethodInvoker(()=> 
            {
                // The new-comment icon is swapped in only while comments are hidden; passing false
                // does not put the normal icon back.
                if (x&&!isShowComment)
                {
                    this.btnCommentsShow.ImageOptions.LargeImage = Resources.showcommentnew;
                }
            }));
        }
  
        /// <summary>
        /// Unlike its neighbours, this sets the ribbon item directly without marshalling to the UI
        /// thread.
        /// </summary>
        private void SetEvidenceVisible(bool x)
        {
            if (x)
            {
                this.Evidence.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
            }
            else
            {
                this.Evidence.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            }
        }
        
        private void SetDownloadProgressVisible(int x)
        {
            // Zero hides the progress item; any other value, negative included, shows it.
            if (x == 0)
            {
                this.barDownloadProgressItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            }
            else
            {
                this.barDownloadProgressItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
            }
        }

        private void SetEvidenceShowState(bool x)//证据展示是开还是关
        {
            this.Invoke(new Action(() =>
            {
                // True means the evidence display is open, so the button shows the close icon and
                // caption; false restores the open icon and caption.
                if (x)
                {
                    this.Evidence.ImageOptions.LargeImage = Resources.关闭证据展示;
                    this.Evidence.Caption = "关闭";
                }
                else
                {
                    this.Evidence.ImageOptions.LargeImage = Resources.证据展示;
                    this.Evidence.Caption = "证据展示";
                }
            }));
        }

        private void SetLayoutClosed(bool x)
        {
            this.Invoke(new Action(() =>
            {
                // Collapsing shrinks columns 0 and 1 to 1 pixel and hides items 1, 3 and 5, so
                // item 4 is the only item left in view.
                if (x)
                {
                    isExpand = false;
                    // isClosed true makes SetPatternMode skip all layout changes until the layout
                    // is reopened.
                    isClosed = true;
                    this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[0].SizeType = SizeType.Absolute;
                    this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[0].Width = 1;

                    this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[1].SizeType = SizeType.Absolute;
                    this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[1].Width = 1;
                    this.layoutControl1.HideItem(this.layoutControlItem1);
                    this.layoutControl1.HideItem(this.layoutControlItem3);
                    this.layoutControl1.HideItem(this.layoutControlItem5);
                    this.layoutControlItem4.RestoreFromCustomization();
                    this.transformContentView1.HideControl();

                }
                else
                {
                    // Outside edit mode, reopening gives column 0 a fixed 220 pixels and then
                    // picks the pattern or normal arrangement for column 1 and row 1.
                    if (!isEdit)
                    {
                       
                        this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[0].SizeType = SizeType.Absolute;
                        this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[0].Width = 220;
                     

                        // The pattern panel appears only on a big screen: column 1 gets 300 pixels
                        // and row 1 shrinks to 1 pixel while the transform view is shown.
                        if (isPattern && isBigScreen)
                        {
                            this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[1].SizeType = SizeType.Absolute;
                            this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[1].Width = 300;
                            this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions[1].SizeType = SizeType.Absolute;
                            this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions[1].Height = 1;
                            this.transformContentView1.ShowControl();
                        }
                        else
                        {
                            this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[1].SizeType = SizeType.Absolute;
                            this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[1].Width = 1;
                            // In the normal arrangement, isGroup5 decides whether row 1 keeps 172
                            // pixels or shrinks to 1.
                            if (!isGroup5)
                            {
                                this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions[1].SizeType = SizeType.Absolute;
                                this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions[1].Height = 172;
                            }
                            else
                            {
                                this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions[1].SizeType = SizeType.Absolute;
                                this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions[1].Height = 1;
                            }
                           
                            this.transformContentView1.HideControl();
                        }
                       
                        this.layoutControlItem1.RestoreFromCustomization();

                        this.layoutControlItem3.RestoreFromCustomization();
                        this.layoutControlItem5.RestoreFromCustomization();

                        this.layoutControlItem4.RestoreFromCustomization();
                        

                    }
                    else
                    {
                        // Edit mode splits the width evenly: columns 0 and 3 get 50 percent each,
                        // while column 1 and row 1 shrink to 1 pixel, and all four items come
                        // back.
                        isExpand = true;
                        this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[0].SizeType = SizeType.Percent;
                        this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[0].Width = 50;
                        

                        this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[1].SizeType = SizeType.Absolute;
                        this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[1].Width = 1;

                        this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[3].SizeType = SizeType.Percent;
                        this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[3].Width = 50;

                        this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions[1].SizeType = SizeType.Absolute;
                        this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions[1].Height = 1;

                        this.layoutControlItem3.RestoreFromCustomization();
                        this.layoutControlItem1.RestoreFromCustomization();

                        this.layoutControlItem4.RestoreFromCustomization();
                        this.layoutControlItem5.RestoreFromCustomization();
                        this.transformContentView1.HideControl();
                    }
                    // Both reopening branches clear isClosed, so pattern switching works again
                    // afterwards.
                    isClosed = false;
                }
            }));
        }
        private void SetPatternMode(bool x)
        {
            this.Invoke(new Action(() =>
            {
                // Layout changes only when not editing and not collapsed, and entering pattern
                // mode also needs a big screen; with a small screen and true, neither branch runs.
                if (x && !isEdit  && !isClosed && isBigScreen)
                {
                    this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[1].SizeType = SizeType.Absolute;
                    this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[1].Width = 300;
                    this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions[1].SizeType = SizeType.Absolute;
                    this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions[1].Height = 1;
                    this.layoutControlItem3.RestoreFromCustomization();
                    this.transformContentView1.ShowControl();
                    
                }
                else if(!x && !isEdit && !isClosed)
                {
                    this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[1].SizeType = SizeType.Absolute;
                    this.layoutControlGroup1.OptionsTableLayoutGroup.ColumnDefinitions[1].Width = 1;

                    this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions[1].SizeType = SizeType.Absolute;
                    this.layoutControlGroup1.OptionsTableLayoutGroup.RowDefinitions[1].Height = 172;
                    this.layoutControlItem3.RestoreFromCustomization();
                    this.transformContentView1.HideControl();
                    
                }
                // isPattern is saved even when no branch ran, so a later SetLayoutClosed(false)
                // re-applies the pattern layout if isBigScreen allows it.
                isPattern = x;
            }));
        }

        /// <summary>
        /// 界面加载完成触发
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        private void OnViewLoadCompleted(object s, EventArgs<string> e)
        {
            // Passes the event on to ViewLoadCompleted subscribers with the same sender and
            // arguments; with no subscribers it does nothing.
            ViewLoadCompleted?.Invoke(s, e);
            
        }

        #endregion



        //打开证据

             [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
            internal struct MyStruct
            {
                /// <summary>
                /// With sequential layout and the Unicode charset, the fields are marshalled in
                /// declaration order and strings as UTF-16.
                /// </summary>
                public int Number;
        
                /// <summary>
                /// ByValTStr with SizeConst 256 embeds a fixed buffer of 256 UTF-16 characters in
                /// the struct; a longer string is cut to 255 characters so the terminator fits.
                /// </summary>
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
                public string Message;
        
                /// <summary>
                /// Without a MarshalAs attribute, each bool is marshalled as a 4-byte Win32 BOOL,
                /// not a single byte.
                /// </summary>
                public bool Ctrl;
                public bool Alt;
                public bool Shift;
            }
        
            [StructLayout(LayoutKind.Sequential)]
            internal struct COPYDATASTRUCT
            {
                /// <summary>
                /// Follows the layout of the Win32 COPYDATASTRUCT header: dwData is a
                /// caller-defined value passed through unchanged.
                /// </summary>
                public IntPtr dwData;
                /// <summary>
                /// cbData counts bytes in the block at lpData, not characters or elements.
                /// </summary>
                public int cbData;
                public IntPtr lpData;
            }
        
        //end打开证据
        }
    }
