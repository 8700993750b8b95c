/*
 * Shows live speech transcription in a read-only rich edit control and links its text to audio
 * playback through bookmarks. Messages from TransformContentLeftViewModel are posted to the
 * control's thread and written through TransformManager, which also reports text to insert or a
 * range to listen back to. When the player opens, bookmark names of the form prefix_seconds are
 * grouped into DicBooKMark. Each later playback position is then matched, per group, to the latest
 * bookmark not after it, and that bookmark's text is shaded while the one shaded before for the
 * same role is reset. A left click on selected text opens a menu to insert, copy or listen back.
 */
using DevExpress.Utils.MVVM;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using milefen.Court.Client.Core;
using milefen.Court.Client.Events;
using milefen.Court.Client.Messages;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.MQ;
using milefen.Court.Client.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Drawing;

namespace milefen.Court.Client.Html
{
    public class TransformContentLeftView : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Created only in InitializeBindings, so it stays null when the control is built with the
        /// bool constructor.
        /// </summary>
        TransformManager transformManager;
        /// <summary>
        /// range, sPreBookMarkName and t are scratch state shared by successive
        /// HighlightTextByBookMark calls; range and sPreBookMarkName keep the bookmark last loaded
        /// or shaded, so a later call can reset it.
        /// </summary>
        DocumentRange range;
        string sPreBookMarkName;
        CharacterProperties t;

        /// <summary>
        /// 记录每条直播记录下的标签,并按直播流进行分组
        /// </summary>
        public Dictionary<string, List<int>> DicBooKMark = new Dictionary<string, List<int>>();

        /// <summary>
        /// 用于判断标签变化，且按角色分类
        /// </summary>
        private Dictionary<string, ClsBookMark> dicPreBookMarkByRole = new Dictionary<string, ClsBookMark>();
		#region items

		private DevExpress.XtraRichEdit.RichEditControl richEditControl1;
        private MVVMContext mvvmContext1;
        private BarManager barManager1;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private PopupMenu popupMenu1;
        #endregion items

        /// <summary>
        /// Outside the designer this attaches every view-model and TransformManager handler, and
        /// none of the behaviour below runs until that has happened.
        /// </summary>
        public TransformContentLeftView()
        {
            InitializeComponent();
            if (!this.mvvmContext1.IsDesignMode)
                InitializeBindings();
        }

        /// <summary>
        /// Builds only the controls: InitializeBindings is not called, so no text arrives, nothing
        /// is highlighted and transformManager stays null.
        /// </summary>
        public TransformContentLeftView(bool isPreLoad)
        {
            InitializeComponent();

        }

        void InitializeBindings()
        {
            // The fluent API resolves the view model instance that mvvmContext1 holds for this
            // view, and every handler below uses that same instance.
            var fluent = mvvmContext1.OfType<TransformContentLeftViewModel>();

			transformManager = new TransformManager(richEditControl1);
            // Text the manager reports for insertion is forwarded as body text through the view
            // model's InsertTextMessage.
            transformManager.InsertContent += (s1, e1) =>
            {
                fluent.ViewModel.InsertText(e1.Data);
            };
            // e.Data is a document range; the first bookmark in name order that covers its start
            // supplies the seconds after the last underscore, so a bookmark named A_125 requests
            // playback from 125. Nothing happens when no bookmark covers the range or the suffix
            // is not numeric.
            transformManager.ListenBack += (s, e) =>
            {
                int time;
                var book = GetBookMark(e.Data);
                if (book != null)
                {
                    if (TryParseTimestamp(book.Name, out time))
                    {
                        fluent.ViewModel.ListenBack(time);
                    }
                }
            };
            fluent.ViewModel.MessageRevieved += (s, e) =>
            {
                // The view model raises this from a background task, so the update is posted to
                // the control's thread, and any exception is swallowed so one bad message does not
                // stop later ones.
                richEditControl1.BeginInvoke(new MethodInvoker(() =>
                {
                    try
                    {
                        if (transformManager == null) return;
                        // Pgs 1 writes the complete text together with the speaker name in Item1;
                        // other values (the view model never forwards 0) are written as partial
                        // text, and either way the view then scrolls to the end.
                        if (e.Data.Item2.Pgs == 1)
                        {
                            transformManager.InsertFullTranformText(e.Data.Item1, e.Data.Item2);
                        }
                        else
                        {
                            transformManager.InsertPgsText(e.Data.Item2.Text);
                        }
                        transformManager.StrollToEnd();
                    }
                    catch
                    {

                    }
                }));
            };

            fluent.ViewModel.AudioPositionChanged += (s1, e1) =>
            {
                try
                {
                    // Every shaded range is reset and the per-role record cleared first, then the
                    // position is matched afresh, so at most one bookmark per group is shaded
                    // after each update.
                    HighlightTextByBookMark("stop");
                    HighlightBookMarkTextInRichTextControl(e1.Data);
                }
                catch
                {

                }
            };
            fluent.ViewModel.ShowPlayAudio += (s2, e2) =>
            {
                // The bookmark index is rebuilt on the control's UI thread whenever the player opens,
                // and DicBooKMark is replaced as a whole rather than edited in place.
                richEditControl1.BeginInvoke(new MethodInvoker(() =>
                {
                    try
                    { 
                        this.GetBookMarksInRichEditControl();
                    }
                    catch
                    {
                       
                         
                    }
                    
                }));
            };
        }

        /// <summary>
        /// Reads the integer after the last underscore, so A_1530 gives 1530; returns false with
        /// time 0 when there is no underscore or the suffix does not parse.
        /// </summary>
        private bool TryParseTimestamp(string name, out int time)
        {
            time = 0;
            if (name.Contains("_"))
            {
                var index = name.LastIndexOf('_');
                if (int.TryParse(name.Substring(index + 1), out time))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 遍历richedit中所有的标签
        /// </summary>
        public void GetBookMarksInRichEditControl()
        {
            // Rebuilds the prefix-to-seconds index from scratch. Sorting by name keeps bookmarks
            // with the same prefix together, but the times end up in text order, so A_10 comes
            // before A_9; HighlightBookMarkTextInRichTextControl sorts each list in place when it
            // first uses it.
            var bookmarkList = this.richEditControl1.Document.Bookmarks.OrderBy(bk => bk.Name);

            Dictionary<string, List<int>> tempBookMarks = new Dictionary<string, List<int>>();
            List<int> listTime = new List<int>();

            string sCurBkMark = string.Empty;
            string sPreBkMark = string.Empty;
            string sTime = string.Empty;
            int ibookMarkLen = 0;

            if (bookmarkList == null)
                return;
            foreach (Bookmark bk in bookmarkList)
            {
                //判断是否是下一条流
                ibookMarkLen = bk.Name.LastIndexOf("_") + 1;
                // The prefix keeps its trailing underscore (A_12 gives A_), so key plus seconds
                // rebuilds the bookmark name; a name without an underscore gives an empty prefix
                // and the whole name is parsed as the time.
                sCurBkMark = bk.Name.Substring(0, ibookMarkLen);

                // When the prefix changes, a copy of the collected times is stored under the
                // previous prefix and the shared list is cleared and reused for the new group.
                if (sPreBkMark.Length > 0 && sCurBkMark != sPreBkMark)
                {
                    //清空时间集合
                    List<int> temp = new List<int>(listTime);
                    tempBookMarks.Add(sPreBkMark, temp);
                    listTime.Clear();
                }

                sTime = bk.Name.Substring(ibookMarkLen);
                
                int ipos;
                // A suffix that does not parse is stored as 0.
                int.TryParse(sTime, out ipos);
                listTime.Add(ipos);

                sPreBkMark = sCurBkMark;
            }

            // The last group is never stored inside the loop; if its prefix already has an entry,
            // the new list replaces it rather than Add throwing on a duplicate key.
            if (sPreBkMark.Length > 0)
            {
                if (tempBookMarks.ContainsKey(sPreBkMark))
                {
                    //key相同时有有可能时间从0开的，覆盖之前的时间
                    tempBookMarks[sPreBkMark] = listTime;
                }
                else
                {
                    tempBookMarks.Add(sPreBkMark, listTime);
                }
            }

            // The dictionary is swapped whole at the end, so the previous index stays in place
            // until the new one is complete.
            this.DicBooKMark = tempBookMarks;
        }

        /// <summary>
        /// 在iRichEditControl1中高亮显示标签所在的文字段
        /// </summary>
        /// <param name="pos">音频秒数</param>
        private void HighlightBookMarkTextInRichTextControl(int pos)
        {
            // Position 0 only clears the shading.
            if (pos.Equals(0))
            {
                this.HighlightTextByBookMark("stop");
                return;
            }
            int index = -1;
            int ivalue = -1;
            List<string> lBkMark = new List<string>();
            // For each group, pos is inserted into the list, the list is sorted, and the entry at
            // or just before pos is chosen; pos is removed afterwards, leaving the list sorted.
            // With times 0,5,12: pos 7 gives 0,5,7,12 and picks 5; pos 12 gives 0,5,12,12 and,
            // since FindIndex finds the first 12 and the next value equals pos, picks 12; pos 20
            // is last and picks 12.
            foreach (KeyValuePair<string, List<int>> kp in this.DicBooKMark)
            {
                kp.Value.Add(pos);
                kp.Value.Sort();
                index = kp.Value.FindIndex(v => v.Equals(pos));

                // pos at index 0 with a different next value lies before every bookmark in the
                // group, so the group is skipped; each stored group holds at least one time, so
                // index + 1 exists here.
                if (index < 0 || (index == 0 && !pos.Equals(kp.Value[index + 1])))
                {
                    kp.Value.Remove(pos);
                    continue;
                }
                if (index.Equals(kp.Value.Count - 1))
                {
                    index--;
                }
                else if (index != 0 && !pos.Equals(kp.Value[index + 1]))
                {
                    //往上一秒
                    index--;
                }

                ivalue = kp.Value[index];
                // The key already ends with the underscore, so A_ and 5 give the bookmark name
                // A_5.
                lBkMark.Add(kp.Key+ivalue);
                kp.Value.Remove(pos);
                
            }

            foreach (string bk in lBkMark)
            {
                this.HighlightTextByBookMark(bk);
            }

        }

        /// <summary>
        /// 根据标签名称高亮文本
        /// 
        /// </summary>
        /// <param name="sBkMarkName"></param>
        private void HighlightTextByBookMark(string sBkMarkName)
        {

            // "stop" resets the background of every range saved per role and forgets them all.
            if (sBkMarkName.Equals("stop"))
            {
                foreach (KeyValuePair<string, ClsBookMark> kp in this.dicPreBookMarkByRole)
                {
                    this.range = kp.Value.PreBookMarkRange;
                    this.t = this.richEditControl1.Document.BeginUpdateCharacters(this.range);
                    this.t.BackColor = Color.Transparent;
                    this.richEditControl1.Document.EndUpdateCharacters(t);

                }
                this.dicPreBookMarkByRole.Clear();
            }
            else
            {

                int index;
                string srole;
                // The role is the text before the last underscore, without the underscore (A_5
                // gives A), unlike the DicBooKMark keys.
                index = sBkMarkName.LastIndexOf("_");
                srole = sBkMarkName.Substring(0, index);
                // Loads the role's last shaded bookmark into the shared fields; if the role has
                // none, the fields keep whatever the previous call left in them.
                if (this.dicPreBookMarkByRole != null && this.dicPreBookMarkByRole.ContainsKey(srole))
                {
                    this.sPreBookMarkName = this.dicPreBookMarkByRole[srole].PreBookMarkName;
                    this.range = this.dicPreBookMarkByRole[srole].PreBookMarkRange;

                }

                // Shading the bookmark already shaded for this role again is skipped.
                if (this.sPreBookMarkName != null && this.sPreBookMarkName.Equals(sBkMarkName))
                    return;

                // Only a previous bookmark with the same role prefix is reset, so fields left over
                // from another role do not unshade that role's text.
                if (!string.IsNullOrEmpty(this.sPreBookMarkName) && this.sPreBookMarkName.Substring(0, index).Equals(sBkMarkName.Substring(0, index))
                    && this.range != null)
                {

                    this.t = this.richEditControl1.Document.BeginUpdateCharacters(this.range);
                    this.t.BackColor = Color.Transparent;
                    this.richEditControl1.Document.EndUpdateCharacters(t);
                }
                // A missing bookmark leaves the document unchanged, and nothing is recorded for
                // the role.
                if (this.richEditControl1.Document.Bookmarks[sBkMarkName] != null)
                {
                    this.range = this.richEditControl1.Document.Bookmarks[sBkMarkName].Range;
                    if (this.range == null) return;
                    this.t = this.richEditControl1.Document.BeginUpdateCharacters(this.range);
                    this.t.BackColor = Color.FromArgb(254, 222, 174);
                    this.richEditControl1.Document.EndUpdateCharacters(t);

                    // The shaded range becomes the role's saved bookmark, replacing any earlier
                    // one, so the next call or a stop can reset it.
                    DocumentRange tempRange = this.range;
                    if (this.dicPreBookMarkByRole != null && this.dicPreBookMarkByRole.ContainsKey(srole))
                    {
                        ClsBookMark bk = new ClsBookMark()
                        {
                            PreBookMarkName = sBkMarkName,
                            PreBookMarkRange = tempRange
                        };
                        this.dicPreBookMarkByRole[srole] = bk;
                    }
                    else
                    {
                        //保存每个角色的上一语句的书签name与range
                        ClsBookMark bk = new ClsBookMark()
                        {
                            PreBookMarkName = sBkMarkName,
                            PreBookMarkRange = tempRange
                        };
                        this.dicPreBookMarkByRole.Add(srole, bk);
                    }
                }
            }
        }

        /// <summary>
        /// The menu appears only for a left click while IsMouseCopy is set (system setting copy
        /// type 0) and the selection holds non-blank text.
        /// </summary>
        private void richEditControl1_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                var fluent = mvvmContext1.OfType<TransformContentLeftViewModel>();
                if (e.Button == MouseButtons.Left && fluent.ViewModel.IsMouseCopy)//需要选中文字才显示菜单
                {
                    var range = this.richEditControl1.Document.Selection;
                    if (range != null)
                    {
                        if (string.IsNullOrWhiteSpace(this.richEditControl1.Document.GetText(range)))
                            return;

                        // The menu is rebuilt on every click, and each item captures the selection
                        // range as it was at this click.
                        popupMenu1.ClearLinks();//清除菜单
                        BarButtonItem insert = new BarButtonItem(this.barManager1, "插入正文");
                        insert.Glyph = Resources.insert;
                        insert.ItemClick += (s1, e1) =>
                        {
                            string txt = this.richEditControl1.Document.GetText(range);
                            fluent.ViewModel.InsertText(txt);
                        };
                        popupMenu1.AddItem(insert);

                        BarButtonItem copy = new BarButtonItem(this.barManager1, "复制");

                        copy.Glyph = Resources.projectfile_16x16;
                        copy.ItemClick += (s2, e2) =>
                        {
                            string txt = this.richEditControl1.Document.GetText(range);
                            if (!string.IsNullOrEmpty(txt))
                                Clipboard.SetText(txt);
                            else
                                Clipboard.Clear();
                        };
                        popupMenu1.AddItem(copy);

                        BarButtonItem back = new BarButtonItem(this.barManager1, "回听");
                        back.Glyph = Resources.回听_小;
                        // Listen back uses the bookmark covering the start of the selection, the
                        // same lookup as the TransformManager ListenBack handler.
                        back.ItemClick += (s2, e2) =>
                        {
                            int time;
                            var book = GetBookMark(range);
                            if (book != null)
                            {
                                if (TryParseTimestamp(book.Name, out time))
                                {
                                    fluent.ViewModel.ListenBack(time);
                                }
                            }
                        };
                        popupMenu1.AddItem(back);
                        popupMenu1.ShowPopup(MousePosition);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the first bookmark in name order whose range contains range.Start (start
        /// inclusive, end exclusive), or null if none does.
        /// </summary>
        private Bookmark GetBookMark(DocumentRange range)
        {
            var start = range.Start;
            var bookmarkList = this.richEditControl1.Document.Bookmarks.OrderBy(bk => bk.Name);
            foreach (var bk in bookmarkList)
            {
                if (start>=bk.Range.Start&&start<bk.Range.End)
                {
                    return bk;
                }
            }
            return null;
        }
        #region 组件设计器生成的代码

        /// <summary> 
        /// 关键变量。
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components holds barManager1, mvvmContext1 and popupMenu1, so disposing it releases
            // them as well.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			this.richEditControl1 = new DevExpress.XtraRichEdit.RichEditControl();
			this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.mvvmContext1 = new DevExpress.Utils.MVVM.MVVMContext(this.components);
			this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
			((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.mvvmContext1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
			this.SuspendLayout();
			// 
			// richEditControl1
			// 
			this.richEditControl1.ActiveViewType = DevExpress.XtraRichEdit.RichEditViewType.Draft;
			this.richEditControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.richEditControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.richEditControl1.DragDropMode = DevExpress.XtraRichEdit.DragDropMode.Copy;
			this.richEditControl1.Location = new System.Drawing.Point(0, 0);
			this.richEditControl1.MenuManager = this.barManager1;
			this.richEditControl1.Name = "richEditControl1";
			this.richEditControl1.Options.HorizontalRuler.Visibility = DevExpress.XtraRichEdit.RichEditRulerVisibility.Hidden;
			this.richEditControl1.Options.VerticalRuler.Visibility = DevExpress.XtraRichEdit.RichEditRulerVisibility.Hidden;
			this.richEditControl1.ReadOnly = true;
			this.richEditControl1.Size = new System.Drawing.Size(292, 642);
			this.richEditControl1.TabIndex = 0;
			this.richEditControl1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.richEditControl1_MouseClick);
			// 
			// barManager1
			// 
			this.barManager1.DockControls.Add(this.barDockControlTop);
			this.barManager1.DockControls.Add(this.barDockControlBottom);
			this.barManager1.DockControls.Add(this.barDockControlLeft);
			this.barManager1.DockControls.Add(this.barDockControlRight);
			this.barManager1.Form = this;
			this.barManager1.MaxItemId = 0;
			// 
			// barDockControlTop
			// 
			this.barDockControlTop.CausesValidation = false;
			this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
			this.barDockControlTop.Manager = this.barManager1;
			this.barDockControlTop.Size = new System.Drawing.Size(292, 0);
			// 
			// barDockControlBottom
			// 
			this.barDockControlBottom.CausesValidation = false;
			this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.barDockControlBottom.Location = new System.Drawing.Point(0, 642);
			this.barDockControlBottom.Manager = this.barManager1;
			this.barDockControlBottom.Size = new System.Drawing.Size(292, 0);
			// 
			// barDockControlLeft
			// 
			this.barDockControlLeft.CausesValidation = false;
			this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
			this.barDockControlLeft.Manager = this.barManager1;
			this.barDockControlLeft.Size = new System.Drawing.Size(0, 642);
			// 
			// barDockControlRight
			// 
			this.barDockControlRight.CausesValidation = false;
			this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
			this.barDockControlRight.Location = new System.Drawing.Point(292, 0);
			this.barDockControlRight.Manager = this.barManager1;
			this.barDockControlRight.Size = new System.Drawing.Size(0, 642);
			// 
			// mvvmContext1
			// 
			this.mvvmContext1.ContainerControl = this;
			this.mvvmContext1.ViewModelType = typeof(TransformContentLeftViewModel);
			// 
			// popupMenu1
			// 
			this.popupMenu1.Manager = this.barManager1;
			this.popupMenu1.Name = "popupMenu1";
			// 
			// TransformContentLeftView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.richEditControl1);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "TransformContentLeftView";
			this.Size = new System.Drawing.Size(292, 642);
			((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.mvvmContext1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

        }    

        #endregion

		#endregion
	}
}
