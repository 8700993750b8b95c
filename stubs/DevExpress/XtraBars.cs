// Stand-in for DevExpress.XtraBars (DevExpress WinForms bars): the bar items that toolbars and the
// ribbon show, the bar manager, popup menus and item groups. An item is a component with a caption,
// an enabled state, a visibility, images and a tag; a click (from the bar that shows it, or
// PerformClick) runs OnClick, which raises ItemClick. A check item flips Checked on each click before
// ItemClick; an edit item raises EditValueChanged when its value changes. Wherever an item is shown
// (ribbon, status bar, popup menu) it is a System.Windows.Forms ToolStripItem that follows the
// item's properties, also when they change on another thread.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
    public enum BarButtonStyle { Default = 0, Check = 1, DropDown = 2, CheckDropDown = 3 }
    public enum BarItemVisibility { Always = 0, Never = 1, OnlyInCustomizing = 2, OnlyInRuntime = 3 }

    /// <summary>Where an item is placed (a ribbon group, a menu, a status bar); null when clicked from code.</summary>
    public class BarItemLink
    {
        public BarItemLink(BarItem item) { Item = item; }
        public BarItem Item { get; }
        public bool BeginGroup { get; set; }
    }

    /// <summary>The links of a group, menu or bar; Changed tells the owner to show them again.</summary>
    public class BarItemLinkCollection : Collection<BarItemLink>
    {
        internal event EventHandler Changed;
        public BarItemLink Add(BarItem item) => Add(item, false);
        public BarItemLink Add(BarItem item, bool beginGroup)
        {
            var link = new BarItemLink(item) { BeginGroup = beginGroup };
            Add(link);
            return link;
        }
        public void AddRange(params BarItem[] items) { foreach (var i in items) Add(i); }
        public void Remove(BarItem item) { foreach (var l in this.Where(l => l.Item == item).ToList()) Remove(l); }
        protected override void InsertItem(int index, BarItemLink item) { base.InsertItem(index, item); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }

        /// <summary>The tool-strip items for these links, separators where a group begins.</summary>
        internal IEnumerable<ToolStripItem> CreateToolStripItems()
        {
            foreach (var link in this.ToList())
            {
                if (link.BeginGroup) yield return new ToolStripSeparator();
                foreach (var view in link.Item.CreateViews(link)) yield return view;
            }
        }
    }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; }
        public BarItemLink Link { get; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class BarItemImageOptions
    {
        internal event EventHandler Changed;
        Image image, largeImage;
        public Image Image { get => image; set { image = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public Image LargeImage { get => largeImage; set { largeImage = value; Changed?.Invoke(this, EventArgs.Empty); } }
    }

    [DesignerCategory("")]
    public class BarItem : Component
    {
        string caption = "";
        bool enabled = true;
        BarItemVisibility visibility;
        readonly List<ToolStripItem> views = new List<ToolStripItem>();

        public BarItem() { ImageOptions.Changed += (s, e) => OnItemChanged(); }

        public string Caption { get => caption; set { caption = value ?? ""; OnItemChanged(); } }
        public bool Enabled { get => enabled; set { if (enabled == value) return; enabled = value; OnItemChanged(); } }
        public BarItemVisibility Visibility { get => visibility; set { visibility = value; OnItemChanged(); } }
        public BarItemImageOptions ImageOptions { get; } = new BarItemImageOptions();
        public Image Glyph { get => ImageOptions.Image; set => ImageOptions.Image = value; }
        public Image LargeGlyph { get => ImageOptions.LargeImage; set => ImageOptions.LargeImage = value; }
        public string Hint { get; set; }
        public string Name { get; set; }
        public int Id { get; set; }
        public object Tag { get; set; }
        public BarManager Manager { get; set; }
        public Ribbon.RibbonItemStyles RibbonStyle { get; set; }
        public event ItemClickEventHandler ItemClick;

        /// <summary>Clicks the item as a user would; a disabled item ignores it.</summary>
        public void PerformClick()
        {
            if (Enabled) OnClick(new BarItemLink(this));
        }

        protected internal virtual void OnClick(BarItemLink link) => ItemClick?.Invoke(this, new ItemClickEventArgs(this, link));

        /// <summary>Shows the item's current state on every tool-strip item that shows it (on its UI thread).</summary>
        protected void OnItemChanged()
        {
            ToolStripItem[] current;
            lock (views) current = views.ToArray();
            foreach (var view in current)
            {
                var owner = view.Owner ?? (view as ToolStripDropDownItem)?.DropDown;
                if (owner != null && owner.IsHandleCreated && owner.InvokeRequired) owner.BeginInvoke(new Action(() => UpdateView(view)));
                else UpdateView(view);
            }
        }

        /// <summary>The tool-strip items that show this item at a link (one; groups give several).</summary>
        internal virtual IEnumerable<ToolStripItem> CreateViews(BarItemLink link)
        {
            var view = CreateView(link);
            lock (views) views.Add(view);
            view.Disposed += (s, e) => { lock (views) views.Remove(view); };
            UpdateView(view);
            yield return view;
        }

        protected virtual ToolStripItem CreateView(BarItemLink link)
        {
            var button = new ToolStripButton();
            button.Click += (s, e) => { if (Enabled) OnClick(link); };
            return button;
        }

        protected virtual void UpdateView(ToolStripItem view)
        {
            view.Text = Caption;
            view.Enabled = Enabled;
            view.Visible = Visibility != BarItemVisibility.Never;
            bool small = (RibbonStyle & Ribbon.RibbonItemStyles.Large) == 0 && RibbonStyle != Ribbon.RibbonItemStyles.Default;
            view.Image = small ? ImageOptions.Image ?? ImageOptions.LargeImage : ImageOptions.LargeImage ?? ImageOptions.Image;
            view.ToolTipText = Hint;
            view.DisplayStyle = RibbonStyle == Ribbon.RibbonItemStyles.SmallWithoutText && view.Image != null ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.ImageAndText;
            view.TextImageRelation = small ? TextImageRelation.ImageBeforeText : TextImageRelation.ImageAboveText;
        }
    }

    [DesignerCategory("")]
    public class BarButtonItem : BarItem
    {
        public BarButtonItem() { }
        public BarButtonItem(BarManager manager, string caption)
        {
            Manager = manager;
            Caption = caption;
            manager?.Items.Add(this);
        }

        public BarButtonStyle ButtonStyle { get; set; }
        public bool ActAsDropDown { get; set; }
        /// <summary>The menu a drop-down button opens.</summary>
        public PopupMenu DropDownControl { get; set; }

        protected override ToolStripItem CreateView(BarItemLink link)
        {
            if (DropDownControl == null) return base.CreateView(link);
            ToolStripDropDownItem view;
            if (ActAsDropDown) view = new ToolStripDropDownButton();
            else
            {
                var split = new ToolStripSplitButton();
                split.ButtonClick += (s, e) => { if (Enabled) OnClick(link); };
                view = split;
            }
            view.DropDown = new ContextMenuStrip();
            view.DropDownOpening += (s, e) => DropDownControl.Fill(view.DropDown.Items);
            view.DropDown.Items.Add(new ToolStripSeparator());
            return view;
        }
    }

    [DesignerCategory("")]
    public class BarCheckItem : BarItem
    {
        private bool isChecked;
        public event ItemClickEventHandler CheckedChanged;
        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                OnItemChanged();
                CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, null));
            }
        }

        protected internal override void OnClick(BarItemLink link)
        {
            Checked = !Checked;
            base.OnClick(link);
        }

        protected override void UpdateView(ToolStripItem view)
        {
            base.UpdateView(view);
            ((ToolStripButton)view).Checked = Checked;
        }
    }

    /// <summary>An item with an editor (text, progress bar) given by its repository item.</summary>
    [DesignerCategory("")]
    public class BarEditItem : BarItem
    {
        private object editValue;
        public event EventHandler EditValueChanged;
        public RepositoryItem Edit { get; set; }
        public int EditWidth { get; set; } = 100;
        public object EditValue
        {
            get => editValue;
            set
            {
                if (Equals(editValue, value)) return;
                editValue = value;
                OnItemChanged();
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override ToolStripItem CreateView(BarItemLink link)
        {
            if (Edit is RepositoryItemProgressBar) return new ToolStripProgressBar { Width = EditWidth };
            var box = new ToolStripTextBox { Width = EditWidth };
            box.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) EditValue = box.Text; };
            box.Leave += (s, e) => EditValue = box.Text;
            return box;
        }

        protected override void UpdateView(ToolStripItem view)
        {
            view.Enabled = Enabled;
            view.Visible = Visibility != BarItemVisibility.Never;
            view.ToolTipText = Caption;
            if (view is ToolStripProgressBar bar)
            {
                var p = Edit as RepositoryItemProgressBar;
                bar.Minimum = p.Minimum;
                bar.Maximum = p.Maximum;
                bar.Value = Math.Max(p.Minimum, Math.Min(p.Maximum, Convert.ToInt32(EditValue ?? 0)));
            }
            else if (!((ToolStripControlHost)view).Focused) view.Text = Convert.ToString(EditValue);
        }
    }

    /// <summary>Plain text on a bar (status text, an error notice).</summary>
    [DesignerCategory("")]
    public class BarStaticItem : BarItem
    {
        protected override ToolStripItem CreateView(BarItemLink link)
        {
            var label = new ToolStripLabel();
            label.Click += (s, e) => { if (Enabled) OnClick(link); };
            return label;
        }
    }

    /// <summary>A heading in a menu or ribbon (the window title in the page header).</summary>
    [DesignerCategory("")]
    public class BarHeaderItem : BarStaticItem { }

    /// <summary>Items that stand side by side as one block.</summary>
    [DesignerCategory("")]
    public class BarButtonGroup : BarItem
    {
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public void AddItem(BarItem item) => ItemLinks.Add(item);
        public void AddItems(params BarItem[] items) => ItemLinks.AddRange(items);

        internal override IEnumerable<ToolStripItem> CreateViews(BarItemLink link) =>
            Visibility == BarItemVisibility.Never ? Enumerable.Empty<ToolStripItem>() : ItemLinks.CreateToolStripItems();
    }

    /// <summary>A menu of items that opens from the bar.</summary>
    [DesignerCategory("")]
    public class BarSubItem : BarItem
    {
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);
        public void AddItems(params BarItem[] items) => ItemLinks.AddRange(items);

        protected override ToolStripItem CreateView(BarItemLink link)
        {
            var view = new ToolStripDropDownButton();
            view.DropDownOpening += (s, e) =>
            {
                OnClick(link);
                view.DropDownItems.Clear();
                view.DropDownItems.AddRange(ItemLinks.CreateToolStripItems().ToArray());
            };
            view.DropDownItems.Add(new ToolStripSeparator());
            return view;
        }
    }

    /// <summary>The skin picker of the ribbon: one look here, so a plain item.</summary>
    [DesignerCategory("")]
    public class SkinRibbonGalleryBarItem : BarItem { }

    /// <summary>Owns the items of a form or control, its menus and the dock areas of its bars.</summary>
    [DesignerCategory("")]
    public class BarManager : Component, ISupportInitialize, IDXMenuManager
    {
        public BarManager() { }
        public BarManager(IContainer container) { container.Add(this); }

        public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();
        public List<BarItem> Items { get; } = new List<BarItem>();
        public Control Form { get; set; }
        public int MaxItemId { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>The area along an edge of the form where a bar manager's bars dock.</summary>
    [DesignerCategory("")]
    public class BarDockControl : Control
    {
        public BarManager Manager { get; set; }
    }

    /// <summary>A context menu of bar items shown at a screen point.</summary>
    [DesignerCategory("")]
    public class PopupMenu : Component, ISupportInitialize
    {
        ContextMenuStrip strip;

        public PopupMenu() { }
        public PopupMenu(IContainer container) { container.Add(this); }
        public PopupMenu(BarManager manager) { Manager = manager; }

        public BarManager Manager { get; set; }
        public Ribbon.RibbonControl Ribbon { get; set; }
        public string Name { get; set; }
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public bool Visible => strip != null && strip.Visible;
        public event CancelEventHandler BeforePopup;

        public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);
        public void AddItems(params BarItem[] items) => ItemLinks.AddRange(items);
        public void ClearLinks() => ItemLinks.Clear();
        public void BeginInit() { }
        public void EndInit() { }

        internal void Fill(ToolStripItemCollection items)
        {
            items.Clear();
            items.AddRange(ItemLinks.CreateToolStripItems().ToArray());
            foreach (var b in items.OfType<ToolStripButton>()) b.TextImageRelation = TextImageRelation.ImageBeforeText;
        }

        public void ShowPopup(Point screenPoint)
        {
            var cancel = new CancelEventArgs();
            BeforePopup?.Invoke(this, cancel);
            if (cancel.Cancel) return;
            strip?.Dispose();
            strip = new ContextMenuStrip();
            Fill(strip.Items);
            strip.Show(screenPoint);
        }

        public void HidePopup() => strip?.Close();

        protected override void Dispose(bool disposing)
        {
            if (disposing) strip?.Dispose();
            base.Dispose(disposing);
        }
    }
}
