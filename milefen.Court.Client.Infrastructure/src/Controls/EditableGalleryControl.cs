/*
 * A gallery control that lets the user rename an item in place. Double-clicking an item's text or
 * description area, or calling Rename, lays a TextEdit over the caption bounds, saves the caption
 * in oldValue and replaces it with a placeholder. Enter or loss of focus calls CommitTextEdit,
 * which writes the new text and raises GalleryItemTextChanged. Escape, a click on an item or a
 * vertical scroll of the gallery calls HideTextEdit, which puts the saved caption back. The fields
 * editingItem, editingMode and oldValue hold the one edit in progress, while image clicks and
 * caption hovers are passed on through GalleryImageClick and GalleryItemHover.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.Gallery;
using DevExpress.XtraEditors;
using DevExpress.XtraBars.Ribbon.ViewInfo;
using System.Drawing;
using System.ComponentModel;
using milefen.Court.Client.Core;

namespace milefen.Court.Client.Infrastructure.Controls
{
    /// <summary>
    /// 可编辑gallery控件
    /// </summary>
    [System.ComponentModel.DesignerCategory("")]
    public class EditableGalleryControl : GalleryControl
    {
        #region 变量

        /// <summary>
        /// 最大长度
        /// </summary>
        private int maxLength = int.MaxValue;

        /// <summary>
        /// 文本编辑器
        /// </summary>
        private TextEdit textEdit;

        /// <summary>
        /// 当前正在编辑的图元
        /// </summary>
        private GalleryItem editingItem;

        /// <summary>
        /// 编辑模式
        /// </summary>
        private EditingMode editingMode;

        /// <summary>
        /// 旧值
        /// </summary>
        private string oldValue;
        #endregion

        #region 对外事件

        /// <summary>
        /// 图元文本改变事件
        /// </summary>
        public EventHandler<EventArgs<GalleryItem>> GalleryItemTextChanged;

        /// <summary>
        /// gallery图元图片点击事件
        /// </summary>
        public EventHandler<GalleryItemClickEventArgs> GalleryImageClick;

        /// <summary>
        /// gallery图元悬浮事件
        /// </summary>
        public EventHandler<GalleryItemEventArgs> GalleryItemHover;
        #endregion

        #region 内部方法
        /// <summary>
        /// 创建gallery
        /// </summary>
        /// <returns>返回gallery</returns>
        protected override GalleryControlGallery CreateGallery()
        {
            // The base control builds its gallery through this override, which makes it the place
            // to attach the click, double-click and hover handlers.
            EditableGallery gallery = new EditableGallery(this);
            gallery.ItemDoubleClick += OnGalleryItemDoubleClick;
            gallery.ItemClick += this.OnGalleryItemClick;
            gallery.GalleryItemHover += this.Gallery_GalleryItemHover;
            return gallery;
        }

        /// <summary>
        /// 悬浮改变时
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件参数</param>
        private void Gallery_GalleryItemHover(object sender, GalleryItemEventArgs e)
        {
            var itemInfo = ((EditableGallery)Gallery).GetItemInfo(e.Item);
            // The screen pointer position is converted to this control's client coordinates and
            // tested against the caption bounds, so hovering elsewhere on the item is not
            // forwarded.
            Point point = base.PointToClient(Control.MousePosition);
            if (itemInfo.CaptionBounds.Contains(point))
            {
                if (GalleryItemHover != null)
                {
                    GalleryItemHover(sender, e);
                }
            }
        }

        /// <summary>
        /// gallery点击事件
        /// 仅作用于图片
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件参数</param>
        private void OnGalleryItemClick(object sender, GalleryItemClickEventArgs e)
        {
            // Any click on an item closes an open editor first; HideTextEdit restores the saved
            // caption if an edit is still open.
            HideTextEdit();
            var itemInfo = ((EditableGallery)Gallery).GetItemInfo(e.Item);
            Point point = base.PointToClient(Control.MousePosition);
            // Only clicks inside the image area reach GalleryImageClick; clicks on the text are
            // not forwarded.
            if (itemInfo.ImageContentBounds.Contains(point))
            {
                //点击图片
                if (GalleryImageClick != null)
                {
                    GalleryImageClick(sender, e);
                }
            }
        }

        /// <summary>
        /// gallery行项双击事件
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件参数</param>
        public void OnGalleryItemDoubleClick(object sender, GalleryItemClickEventArgs e)
        {

            var itemInfo = ((EditableGallery)Gallery).GetItemInfo(e.Item);
            // Only a double-click that lands on the item's text or description area starts an
            // edit, and the editor is then sized to the caption bounds.
            Point point = base.PointToClient(Control.MousePosition);
            //唯双击title或者space时做响应
            if (itemInfo.TextBounds.Contains(point) || itemInfo.DescriptionBounds.Contains(point))
            {
                //点击名称
                this.TextEdit.Bounds = this.Client.RectangleToClient(RectangleToScreen(itemInfo.CaptionBounds));
                // The caption bounds are mapped from this control to the screen and then into
                // Client, because the editor is hosted in Client.Controls. The editor starts with
                // the current caption, which is also kept in oldValue for a cancel or a blank
                // commit.
                this.TextEdit.Text = e.Item.Caption;
                this.oldValue = e.Item.Caption;
                //图元文本隐藏
                e.Item.Caption = "temp";
                // Mode and item are set before the editor is added and focused, so a commit or
                // hide triggered by focus changes sees the edit in progress.
                this.EditingMode = EditingMode.Text;
                EditingItem = e.Item;
                // Adding the editor to Client.Controls shows it. Focusing it sends typing to it,
                // and a later loss of focus commits.
                Client.Controls.Add(this.TextEdit);
                this.TextEdit.Focus();
            }
        }
        #endregion

        #region 对外方法

        /// <summary>
        /// 重命名
        /// </summary>
        /// <param name="itemInfo">图元信息</param>
        public void Rename(GalleryItemViewInfo itemInfo)
        {
            //点击名称
            this.TextEdit.Bounds = this.Client.RectangleToClient(RectangleToScreen(itemInfo.CaptionBounds));
            // Takes the same steps as the double-click path for an item info the caller supplies,
            // such as one from EditableGallery.GetItemInfo, but without testing the pointer
            // position.
            this.TextEdit.Text = itemInfo.Item.Caption;
            this.oldValue = itemInfo.Item.Caption;
            //图元文本隐藏
            itemInfo.Item.Caption = "temp";
            this.EditingMode = EditingMode.Text;
            EditingItem = itemInfo.Item;
            Client.Controls.Add(this.TextEdit);
            this.TextEdit.Focus();
        }
        #endregion

        #region 文本编辑器
        /// <summary>
        /// 获取文本编辑器
        /// </summary>
        protected TextEdit TextEdit
        {
            get
            {
                // The editor is created on first use and reused for every later edit. Its
                // MaxLength is taken only at creation, so setting MaxLength after that does not
                // change an existing editor.
                if (textEdit == null)
                    textEdit = CreateTextEdit();
                return textEdit;
            }
        }

        /// <summary>
        /// 创建文本编辑器
        /// </summary>
        /// <returns>返回创建好的文本编辑器</returns>
        protected TextEdit CreateTextEdit()
        {
            // The length limit comes from the MaxLength property, which is int.MaxValue unless
            // set.
            TextEdit edit = new TextEdit()
            {
                Properties = { MaxLength = maxLength },
                Font = new Font("微软雅黑", 9)
            };
            edit.KeyDown += OnTextEditKeyDown;
            // LostFocus is hooked on MaskBox, the inner text box of the DevExpress editor, so
            // leaving the typed text commits it.
            edit.MaskBox.LostFocus += OnTextEditLostFocus;
            return edit;
        }

        /// <summary>
        /// 文本编辑框失去焦点时
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件参数</param>
        private void OnTextEditLostFocus(object sender, System.EventArgs e)
        {
            //失去焦点自动提交
            this.CommitTextEdit();
        }

        /// <summary>
        /// 文本编辑框按键时事件
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件参数</param>
        private void OnTextEditKeyDown(object sender, KeyEventArgs e)
        {
            // Escape cancels and restores the old caption, Return commits, and other keys go
            // through to the editor unchanged.
            if (e.KeyCode == Keys.Escape)
            {
                HideTextEdit();
            }
            else if (e.KeyCode == Keys.Return)
            {
                CommitTextEdit();
            }
        }

        /// <summary>
        /// 更改麦克名称
        /// </summary>
        /// <param name="micId">麦克唯一编号</param>
        /// <param name="oldName">旧名称</param>
        /// <param name="newName">新名称</param>
        public void ChangeMicName(string micId, string oldName, string newName)
        {
            // Only the first group's items are searched, and the loop stops at the first match, so
            // at most one item is renamed.
            foreach (GalleryItem item in Gallery.Groups[0].Items)
            {
                // With a null or empty micId the item is matched by its current caption equal to
                // oldName; otherwise it is matched by the string form of its Value.
                if (string.IsNullOrEmpty(micId))
                {
                    //后台麦
                    if (item.Caption == oldName)
                    {
                        // Caption and Description both get the new name, and listeners are told
                        // the same way as for a user edit.
                        item.Caption = newName;
                        item.Description = newName;
                        if (this.GalleryItemTextChanged != null)
                        {
                            this.GalleryItemTextChanged(this, new EventArgs<GalleryItem>() { Data = item });
                        }
                        break;
                    }
                }
                else
                {
                    // Each item checked on this branch needs a non-null Value, since ToString is
                    // called on it.
                    if (item.Value.ToString() == micId)
                    {
                        item.Caption = newName;
                        item.Description = newName;
                        if (this.GalleryItemTextChanged != null)
                        {
                            this.GalleryItemTextChanged(this, new EventArgs<GalleryItem>() { Data = item });
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 提交文本编辑框
        /// </summary>
        public void CommitTextEdit()
        {
            // The item is read before HideTextEdit, which clears EditingItem and, in Text mode,
            // restores oldValue. The code below then overwrites or keeps that restored caption.
            GalleryItem item = EditingItem;
            HideTextEdit();
            // If no edit is open, for example because it was already committed or hidden, the call
            // does nothing.
            if (item == null)
            {
                return;
            }
            //空或空格或null
            if (string.IsNullOrWhiteSpace(TextEdit.Text))
            {
                // Blank or whitespace input keeps the old caption and raises no change event.
                item.Caption = oldValue;
                return;
            }
            // In Text mode the new caption is also set as a new 200-pixel-wide super tooltip,
            // replacing any earlier tooltip. Description mode writes only the description.
            if (EditingMode == EditingMode.Text)
            {
                item.Caption = TextEdit.Text;
                item.SuperTip = new DevExpress.Utils.SuperToolTip();
                item.SuperTip.MaxWidth = 200;
                item.SuperTip.Items.Add(TextEdit.Text);
            }
            else if (EditingMode == EditingMode.Description)
            {
                item.Description = TextEdit.Text;
            }
            // Raised once per successful commit, after the item has been updated.
            if (GalleryItemTextChanged != null)
            {
                GalleryItemTextChanged(this, new EventArgs<GalleryItem>() { Data = item });
            }
        }

        /// <summary>
        /// 隐藏文本编辑框
        /// </summary>
        public void HideTextEdit()
        {
            // Only Text mode replaced the caption with the placeholder, so only then is oldValue
            // put back.
            if (EditingItem != null && EditingMode == EditingMode.Text)
            {
                EditingItem.Caption = oldValue;
            }
            EditingItem = null;
            // The editor is only removed from Client; the same TextEdit instance is kept for the
            // next edit. With no edit open, this still creates the editor through the TextEdit
            // getter before removing it.
            this.Client.Controls.Remove(this.TextEdit);
        }

        /// <summary>
        /// 获取或设置正在编辑的图元
        /// </summary>
        protected GalleryItem EditingItem
        {
            get
            {
                return editingItem;
            }
            set
            {
                editingItem = value;
            }
        }

        /// <summary>
        /// 获取或设置编辑模式
        /// </summary>
        protected EditingMode EditingMode
        {
            get { return editingMode; }
            set { editingMode = value; }
        }

        /// <summary>
        /// 获取或设置编辑内容最大长度
        /// </summary>
        public int MaxLength { get { return maxLength; } set { maxLength = value; } }
        #endregion
    }
}
