// Stand-in for the DevExpress WinForms gallery (DevExpress.XtraBars.Ribbon, .Ribbon.Gallery and
// .Ribbon.ViewInfo): a GalleryControl shows its gallery's groups of items (an image box, the
// caption and the description under it) in its client control, in rows as wide as the control
// allows, scrolled by the mouse wheel. A click, double click or hover on an item raises the
// gallery's ItemClick, ItemDoubleClick and GalleryItemHover; an item's SuperTip is its tooltip.
// The view info holds the bounds of every group and item in the control's client coordinates.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon.Gallery;
using DevExpress.XtraBars.Ribbon.ViewInfo;

namespace DevExpress.XtraBars.Ribbon
{
    public class GalleryItem
    {
        private string caption = "", description = "";

        public GalleryItem() { }
        public GalleryItem(Image image, string caption, string description) { Image = image; this.caption = caption; this.description = description; }

        public string Caption { get => caption; set { caption = value; GalleryGroup?.Gallery?.Refresh(); } }
        public string Description { get => description; set { description = value; GalleryGroup?.Gallery?.Refresh(); } }
        public Image Image { get; set; }
        public object Value { get; set; }
        public SuperToolTip SuperTip { get; set; }
        public GalleryItemGroup GalleryGroup { get; internal set; }
    }

    public class GalleryItemCollection : Collection<GalleryItem>
    {
        private readonly GalleryItemGroup group;
        internal GalleryItemCollection(GalleryItemGroup group) { this.group = group; }

        protected override void InsertItem(int index, GalleryItem item) { item.GalleryGroup = group; base.InsertItem(index, item); group.Gallery?.Refresh(); }
        protected override void RemoveItem(int index) { this[index].GalleryGroup = null; base.RemoveItem(index); group.Gallery?.Refresh(); }
        protected override void ClearItems() { foreach (var item in this) item.GalleryGroup = null; base.ClearItems(); group.Gallery?.Refresh(); }
    }

    public class GalleryItemGroup
    {
        public GalleryItemGroup() { Items = new GalleryItemCollection(this); }
        public string Caption { get; set; } = "";
        public GalleryItemCollection Items { get; }
        public GalleryControlGallery Gallery { get; internal set; }
    }

    public class GalleryItemGroupCollection : Collection<GalleryItemGroup>
    {
        private readonly GalleryControlGallery gallery;
        internal GalleryItemGroupCollection(GalleryControlGallery gallery) { this.gallery = gallery; }

        protected override void InsertItem(int index, GalleryItemGroup group) { group.Gallery = gallery; base.InsertItem(index, group); gallery.Refresh(); }
        protected override void RemoveItem(int index) { this[index].Gallery = null; base.RemoveItem(index); gallery.Refresh(); }
    }

    public class GalleryItemClickEventArgs : EventArgs
    {
        public GalleryItemClickEventArgs(GalleryItem item) { Item = item; }
        public GalleryItem Item { get; }
    }

    public delegate void GalleryItemClickEventHandler(object sender, GalleryItemClickEventArgs e);

    public class GalleryItemEventArgs : EventArgs
    {
        public GalleryItemEventArgs(GalleryItem item) { Item = item; }
        public GalleryItem Item { get; }
    }

    public delegate void GalleryItemEventHandler(object sender, GalleryItemEventArgs e);

    public class GalleryControlGallery
    {
        private int scrollYPosition;

        public GalleryControlGallery(GalleryControl galleryControl)
        {
            GalleryControl = galleryControl;
            Groups = new GalleryItemGroupCollection(this);
        }

        public GalleryControl GalleryControl { get; }
        public GalleryItemGroupCollection Groups { get; }
        public Size ImageSize { get; set; } = new Size(48, 48);
        public event GalleryItemClickEventHandler ItemClick;
        public event GalleryItemClickEventHandler ItemDoubleClick;
        public event GalleryItemEventHandler GalleryItemHover;

        /// <summary>The layout for the current items, size and scroll position.</summary>
        public GalleryViewInfo ViewInfo => new GalleryViewInfo(this, GalleryControl.Client.ClientRectangle, GalleryControl.Client.Font);

        public int ScrollYPosition
        {
            get => scrollYPosition;
            set
            {
                var info = ViewInfo;
                int v = Math.Max(0, Math.Min(value, info.ContentHeight - GalleryControl.Client.ClientSize.Height));
                if (v == scrollYPosition) return;
                int old = scrollYPosition;
                scrollYPosition = v;
                OnScrollYPositionChanged(old);
                Refresh();
            }
        }

        protected virtual void OnScrollYPositionChanged(int oldValue) { }

        public void Refresh() => GalleryControl.Client.Invalidate();

        internal GalleryItem ItemAt(Point point) =>
            ViewInfo.Groups.SelectMany(g => g.Items).FirstOrDefault(i => i.Bounds.Contains(point))?.Item;

        internal void RaiseItemClick(GalleryItem item, bool doubleClick) =>
            (doubleClick ? ItemDoubleClick : ItemClick)?.Invoke(this, new GalleryItemClickEventArgs(item));

        internal void RaiseItemHover(GalleryItem item) => GalleryItemHover?.Invoke(this, new GalleryItemEventArgs(item));
    }

    [DesignerCategory("")]
    public class GalleryControl : Control
    {
        private GalleryControlGallery gallery;

        public GalleryControl()
        {
            Client = new GalleryControlClient(this) { Dock = DockStyle.Fill };
            Controls.Add(Client);
        }

        /// <summary>The area that shows the items; edits placed over an item go into its Controls.</summary>
        public GalleryControlClient Client { get; }
        public GalleryControlGallery Gallery => gallery ?? (gallery = CreateGallery());

        protected virtual GalleryControlGallery CreateGallery() => new GalleryControlGallery(this);
    }
}

namespace DevExpress.XtraBars.Ribbon.Gallery
{
    [DesignerCategory("")]
    public class GalleryControlClient : Control
    {
        private readonly GalleryControl owner;
        private readonly ToolTip toolTip = new ToolTip();
        private GalleryItem hoverItem;

        internal GalleryControlClient(GalleryControl owner)
        {
            this.owner = owner;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = SystemColors.Window;
        }

        private GalleryControlGallery Gallery => owner.Gallery;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (var group in Gallery.ViewInfo.Groups)
            {
                if (!group.CaptionBounds.IsEmpty)
                    TextRenderer.DrawText(e.Graphics, group.Group.Caption, Font, group.CaptionBounds, ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                foreach (var item in group.Items)
                {
                    if (item.Item == hoverItem) e.Graphics.FillRectangle(Brushes.AliceBlue, item.Bounds);
                    if (item.Item.Image != null) e.Graphics.DrawImage(item.Item.Image, item.ImageContentBounds);
                    else e.Graphics.DrawRectangle(Pens.LightGray, item.ImageContentBounds);
                    TextRenderer.DrawText(e.Graphics, item.Item.Caption, Font, item.TextBounds, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis);
                    if (!item.DescriptionBounds.IsEmpty)
                        TextRenderer.DrawText(e.Graphics, item.Item.Description, Font, item.DescriptionBounds, SystemColors.GrayText, TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis);
                }
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            var item = Gallery.ItemAt(e.Location);
            if (item != null) Gallery.RaiseItemClick(item, false);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            var item = Gallery.ItemAt(e.Location);
            if (item != null) Gallery.RaiseItemClick(item, true);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var item = Gallery.ItemAt(e.Location);
            if (item == hoverItem) return;
            hoverItem = item;
            Invalidate();
            // The SuperTip is shown as a plain WinForms ToolTip, its items joined one per line,
            // not as the DevExpress super tooltip window.
            toolTip.SetToolTip(this, item?.SuperTip == null ? null : string.Join(Environment.NewLine, item.SuperTip.Items));
            if (item != null) Gallery.RaiseItemHover(item);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            hoverItem = null;
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // Scrolling is by the wheel only: this stub has no scroll bar, unlike the DevExpress
            // gallery control, which shows one.
            Gallery.ScrollYPosition -= e.Delta / 4;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace DevExpress.XtraBars.Ribbon.ViewInfo
{
    public class GalleryItemViewInfo
    {
        internal GalleryItemViewInfo(GalleryItem item) { Item = item; }
        public GalleryItem Item { get; }
        public Rectangle Bounds { get; internal set; }
        public Rectangle ImageContentBounds { get; internal set; }
        public Rectangle TextBounds { get; internal set; }
        public Rectangle DescriptionBounds { get; internal set; }
        /// <summary>The caption and description together.</summary>
        public Rectangle CaptionBounds => DescriptionBounds.IsEmpty ? TextBounds : Rectangle.Union(TextBounds, DescriptionBounds);
    }

    public class GalleryItemGroupViewInfo
    {
        internal GalleryItemGroupViewInfo(GalleryItemGroup group) { Group = group; }
        public GalleryItemGroup Group { get; }
        public Rectangle CaptionBounds { get; internal set; }
        public List<GalleryItemViewInfo> Items { get; } = new List<GalleryItemViewInfo>();
    }

    public class GalleryViewInfo
    {
        private const int Pad = 4;

        internal GalleryViewInfo(GalleryControlGallery gallery, Rectangle client, Font font)
        {
            int line = font.Height;
            var image = gallery.ImageSize;
            int cellWidth = Math.Max(image.Width, 96) + 2 * Pad;
            int columns = Math.Max(1, client.Width / cellWidth);
            int y = client.Y - gallery.ScrollYPosition;
            foreach (var group in gallery.Groups)
            {
                var groupInfo = new GalleryItemGroupViewInfo(group);
                if (!string.IsNullOrEmpty(group.Caption))
                {
                    groupInfo.CaptionBounds = new Rectangle(client.X + Pad, y, client.Width - 2 * Pad, line + 2 * Pad);
                    y += groupInfo.CaptionBounds.Height;
                }
                for (int i = 0; i < group.Items.Count; i++)
                {
                    var item = group.Items[i];
                    bool description = !string.IsNullOrEmpty(item.Description);
                    int x = client.X + i % columns * cellWidth;
                    int top = y + i / columns * (image.Height + 2 * line + 4 * Pad);
                    var info = new GalleryItemViewInfo(item)
                    {
                        Bounds = new Rectangle(x, top, cellWidth, image.Height + 2 * line + 4 * Pad),
                        ImageContentBounds = new Rectangle(x + (cellWidth - image.Width) / 2, top + Pad, image.Width, image.Height),
                        TextBounds = new Rectangle(x + Pad, top + 2 * Pad + image.Height, cellWidth - 2 * Pad, line),
                    };
                    if (description) info.DescriptionBounds = new Rectangle(x + Pad, info.TextBounds.Bottom, cellWidth - 2 * Pad, line);
                    groupInfo.Items.Add(info);
                }
                int rows = (group.Items.Count + columns - 1) / columns;
                y += rows * (image.Height + 2 * line + 4 * Pad);
                Groups.Add(groupInfo);
            }
            ContentHeight = y + gallery.ScrollYPosition - client.Y;
        }

        public List<GalleryItemGroupViewInfo> Groups { get; } = new List<GalleryItemGroupViewInfo>();
        public int ContentHeight { get; }
    }
}
