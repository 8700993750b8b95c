/*
 * Shows a title and a list of strings. Each string appears as a tooltip while the pointer is over
 * its row, can be edited in place on double-click and can be removed from the context menu. The
 * caller passes a List<string> through SetContent, and that one list instance is shared: the list
 * box binds it, DataList reads it for tooltips and edit text, and commits and deletes change it in
 * place and assign it back. The field index carries the row from the double-click to the later
 * commit. Until SetContent is first set, DataList is empty, so the placeholder row added at design
 * time shows no tooltip and cannot be edited.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using milefen.Court.Client.Core;
using milefen.Court.Client.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace milefen.Court.Client.Views
{
    /// <summary>
    /// Titled list of strings with a hover tooltip, in-place editing on double-click and deletion
    /// from the context menu.
    /// </summary>
    public class PatchResultListCtrl : UserControl
    {
        /// <summary>
        /// Last mouse position that showed the tooltip, so it is only re-shown after the pointer
        /// really moves.
        /// </summary>
        private int x;
        private int y;
        /// <summary>
        /// Tooltip created in code and shown by hand from MouseMove. It is not the designer's
        /// toolTip1.
        /// </summary>
        ToolTip toolTip = new ToolTip();
        /// <summary>
        /// Starts empty rather than null, so hovering or double-clicking before SetContent is set
        /// finds no valid row and does nothing.
        /// </summary>
        List<string> DataList = new List<string>();
        /// <summary>
        /// Shared single-line editor. It is moved over whichever row is double-clicked and is
        /// hidden again by commit or Escape.
        /// </summary>
        TextEdit textEdit1 = new TextEdit();
        /// <summary>
        /// Row being edited, set on double-click and written by CommitTextEdit.
        /// </summary>
        private int index;

        private Label lblTitle;
        private ListBoxControl listBoxControl1;
        private TableLayoutPanel tableLayoutPanel2;
        private ToolTip toolTip1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem 删除ToolStripMenuItem;
        private IContainer components = null;

        public PatchResultListCtrl()
        {
            InitializeComponent();
            textEdit1.Visible = false;
            // Added after the table layout, so it starts behind it in z-order; see BringToFront on
            // double-click.
            this.Controls.Add(textEdit1);
        }

        /// <summary>
        /// 显示标题
        /// </summary>
        public string SetTitle
        {
            get { return lblTitle.Text; }
            set
            {
                // Invoke runs the assignment on the UI thread and waits for it, so callers on
                // worker threads can set the title.
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() => { lblTitle.Text = value; }));
                }
                else
                {
                    lblTitle.Text = value;
                }
            }
        }

        /// <summary>
        /// 更新列表显示的内容
        /// </summary>
        public object SetContent
        {
            get { return listBoxControl1.DataSource; }
            set
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() => { listBoxControl1.DataSource = value; }));
                }
                else
                {
                    listBoxControl1.DataSource = value;
                }
                // Values must be a List<string> or null, or this cast throws. Null is allowed; the
                // mouse handlers return early on it.
                DataList = (List<string>)value;
            }
        }

        /// <summary>
        /// Shows the full text of the row under the pointer as a tooltip and hides it when the
        /// pointer is off every row.
        /// </summary>
        private void listBoxControl1_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (DataList == null)
                    return;
                // This local shadows the field, so hovering never changes which row an edit writes
                // to.
                int index = listBoxControl1.IndexFromPoint(new Point(e.X, e.Y));
                // IndexFromPoint gives -1 below the last row. The Count check also rejects the
                // design-time placeholder row when DataList is shorter.
                if (index != -1 && index < DataList.Count)
                {
                    if (x != e.X || y != e.Y)
                    {
                        // Taking focus here moves it away from an open editor, so hovering over
                        // another row raises LostFocus and commits that edit.
                        listBoxControl1.Focus();
                        // The 10-pixel offset puts the tip below and to the right of the pointer,
                        // clear of the cursor.
                        toolTip.Show(DataList[index], listBoxControl1, e.Location.X + 10, e.Location.Y + 10);
                        x = e.X;
                        y = e.Y;
                    }
                }
                else
                {
                    toolTip.Hide(listBoxControl1);
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "stBoxControl1_MouseMove ！");
            }
        }

        /// <summary>
        /// Deletes the selected row's text from the bound list and binds the list again.
        /// </summary>
        private void 删除ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (listBoxControl1.SelectedItem != null)
            {
                // SetContent's getter returns the data source, so this is the list the caller
                // passed in, and it is changed in place.
                List<string> _list = (List<string>)this.SetContent;
                // Remove drops only the first entry with equal text, so with duplicates the
                // earliest one goes, whichever was selected.
                if (_list.Contains(listBoxControl1.SelectedItem.ToString()))
                    _list.Remove(listBoxControl1.SelectedItem.ToString());
                // Assigning back sends the changed list to both the list box and DataList.
                SetContent = _list;
            }
        }

        /// <summary>
        /// Opens the editor over the double-clicked row and records that row in the index field for
        /// the commit.
        /// </summary>
        private void listBoxControl1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (DataList == null)
                    return;
                index = listBoxControl1.IndexFromPoint(new Point(e.X, e.Y));
                if (index != -1 && index < DataList.Count)
                {
                    Rectangle rectangle = listBoxControl1.GetItemRectangle(index);
                    // Without this the editor stays hidden behind the table layout.
                    textEdit1.BringToFront();
                    textEdit1.Visible = true;
                    textEdit1.Font = new Font("微软雅黑", 9);
                    // The item rectangle is in list coordinates, but the editor lives on this
                    // control. The 54 allows for the 20 and 30 pixel rows above the list plus
                    // margins, so it must change with those rows.
                    textEdit1.Location = new Point(rectangle.Location.X, rectangle.Location.Y + 54);
                    textEdit1.Text = DataList[index].ToString();
                    textEdit1.KeyDown += OnTextEditKeyDown;
                    // The editor's inner MaskBox holds keyboard focus, so its LostFocus is the one
                    // that fires when the user clicks away, and that commits the edit.
                    textEdit1.MaskBox.LostFocus += OnTextEditLostFocus;
                    textEdit1.Focus();
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "listBoxControl1_MouseDoubleClick ！");
            }
        }

        private void OnTextEditKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                // The text is restored before hiding because hiding the focused editor can raise
                // LostFocus, which then commits whatever text the editor holds.
                textEdit1.Text = DataList[index];
                HideTextEdit();
            }
            else if (e.KeyCode == Keys.Enter)
            {
                CommitTextEdit();
            }
        }

        private void OnTextEditLostFocus(object sender, EventArgs e)
        {
            CommitTextEdit();
        }

        private void CommitTextEdit()
        {
            // The text is read before hiding, and blank or whitespace-only text keeps the old
            // entry.
            string ortext = textEdit1.Text;
            HideTextEdit();
            if (string.IsNullOrWhiteSpace(ortext))
                return;
            List<string> _list = (List<string>)this.SetContent;
            // Replaces the entry at the row recorded on double-click. For example, editing row 2
            // from "ab" to "abc" leaves the other rows alone and sets _list[2] = "abc".
            _list[index] = ortext;
            SetContent = _list;
        }

        private void HideTextEdit()
        {
            // Only hides the editor. Its text and position stay until the next double-click sets
            // them.
            textEdit1.Visible = false;
        }

        //移出事件发生事件
        private void listBoxControl1_MouseLeave(object sender, EventArgs e)
        {
            // Without this the tooltip would stay up after the pointer leaves the list, because
            // MouseMove stops firing.
            toolTip.Hide(listBoxControl1);
        }

        protected override void Dispose(bool disposing)
        {
            // components holds toolTip1 and the context menu. textEdit1 and the layout are child
            // controls, so base.Dispose disposes them.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Table rows are 20 px blank, 30 px title, the list filling the remaining height, then 42
        /// px blank. The list box gets the single delete menu item and the mouse handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.lblTitle = new Label();
            this.listBoxControl1 = new ListBoxControl();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.toolTip1 = new ToolTip(this.components);
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.删除ToolStripMenuItem = new ToolStripMenuItem();
            ((ISupportInitialize)(this.listBoxControl1)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Dock = DockStyle.Fill;
            this.lblTitle.Font = new Font("微软雅黑", 11F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.lblTitle.ForeColor = Color.FromArgb(94, 96, 98);
            this.lblTitle.Location = new Point(3, 20);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(98, 30);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // listBoxControl1
            // 
            this.listBoxControl1.Appearance.Font = new Font("微软雅黑", 11F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.listBoxControl1.Appearance.Options.UseFont = true;
            this.listBoxControl1.ContextMenuStrip = this.contextMenuStrip1;
            this.listBoxControl1.Dock = DockStyle.Fill;
            this.listBoxControl1.HotTrackItems = true;
            this.listBoxControl1.Items.AddRange(new object[] { "  " });
            this.listBoxControl1.Location = new Point(3, 53);
            this.listBoxControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.listBoxControl1.Name = "listBoxControl1";
            this.listBoxControl1.Size = new Size(98, 314);
            this.listBoxControl1.TabIndex = 1;
            this.listBoxControl1.MouseLeave += new EventHandler(this.listBoxControl1_MouseLeave);
            this.listBoxControl1.MouseMove += new MouseEventHandler(this.listBoxControl1_MouseMove);
            this.listBoxControl1.MouseDoubleClick += new MouseEventHandler(this.listBoxControl1_MouseDoubleClick);
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.listBoxControl1, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.lblTitle, 0, 1);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Location = new Point(0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 4;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 42F));
            this.tableLayoutPanel2.Size = new Size(104, 412);
            this.tableLayoutPanel2.TabIndex = 3;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] { this.删除ToolStripMenuItem });
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size(101, 26);
            // 
            // 删除ToolStripMenuItem
            // 
            this.删除ToolStripMenuItem.Image = Resources.delete;
            this.删除ToolStripMenuItem.Name = "删除ToolStripMenuItem";
            this.删除ToolStripMenuItem.Size = new Size(100, 22);
            this.删除ToolStripMenuItem.Text = "删除";
            this.删除ToolStripMenuItem.Click += new EventHandler(this.删除ToolStripMenuItem_Click);
            // 
            // PatchResultListCtrl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.Controls.Add(this.tableLayoutPanel2);
            this.Name = "PatchResultListCtrl";
            this.Size = new Size(104, 412);
            ((ISupportInitialize)(this.listBoxControl1)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
