// Stand-in for DevExpress.XtraBars.Ribbon (DevExpress WinForms ribbon): the ribbon form (a Form; CloseBox false
// gives it the CS_NOCLOSE class style), the ribbon (a control docked at the top: a tab per page, on each page its groups side by side,
// each group a tool strip of its items over its caption, with the caption button when shown), pages,
// page categories, page groups and the status bar (a StatusStrip of items). Changes to pages, groups
// and links show on the next layout pass; item changes show at once.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars.Ribbon
{
    /// <summary>A list that tells its owner when it changes.</summary>
    public class RibbonCollection<T> : Collection<T>
    {
        internal event EventHandler Changed;
        public void AddRange(params T[] items) { foreach (var i in items) Add(i); }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void ClearItems() { base.ClearItems(); Changed?.Invoke(this, EventArgs.Empty); }
        internal void RaiseChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }

    public class RibbonPageGroupEventArgs : EventArgs
    {
        public RibbonPageGroupEventArgs(RibbonPageGroup group) { PageGroup = group; }
        public RibbonPageGroup PageGroup { get; }
    }

    public delegate void RibbonPageGroupEventHandler(object sender, RibbonPageGroupEventArgs e);

    /// <summary>Bar items under a caption; may show a caption button (the small arrow that opens a dialog).</summary>
    [DesignerCategory("")]
    public class RibbonPageGroup : Component
    {
        string text = "";
        bool enabled = true, visible = true;
        Panel view;

        public RibbonPageGroup() { ItemLinks.Changed += (s, e) => Changed?.Invoke(this, EventArgs.Empty); }
        public RibbonPageGroup(string text) : this() { this.text = text; }

        internal event EventHandler Changed;
        public string Text { get => text; set { text = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public bool Enabled { get => enabled; set { enabled = value; UpdateView(); } }
        public bool Visible { get => visible; set { visible = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public bool ShowCaptionButton { get; set; } = true;
        public bool AllowTextClipping { get; set; } = true;
        public string Name { get; set; }
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public event RibbonPageGroupEventHandler CaptionButtonClick;

        /// <summary>Clicks the caption button as a user would; a disabled group ignores it.</summary>
        public void PerformCaptionButtonClick()
        {
            if (Enabled && ShowCaptionButton) CaptionButtonClick?.Invoke(this, new RibbonPageGroupEventArgs(this));
        }

        /// <summary>The group as shown on a page: its items in a tool strip over its caption.</summary>
        internal Control CreateView()
        {
            view = new Panel { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Padding = new Padding(2), Margin = new Padding(0, 0, 4, 0) };
            var strip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Fill, CanOverflow = false, AutoSize = true, RenderMode = ToolStripRenderMode.System };
            strip.Items.AddRange(ItemLinks.CreateToolStripItems().ToArray());
            var caption = new Panel { Dock = DockStyle.Bottom, Height = 18 };
            caption.Controls.Add(new Label { Text = Text, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, ForeColor = SystemColors.GrayText });
            if (ShowCaptionButton && CaptionButtonClick != null)
            {
                var button = new Button { Text = "↘", Dock = DockStyle.Right, Width = 18, FlatStyle = FlatStyle.Flat };
                button.FlatAppearance.BorderSize = 0;
                button.Click += (s, e) => PerformCaptionButtonClick();
                caption.Controls.Add(button);
            }
            view.Controls.Add(strip);
            view.Controls.Add(caption);
            view.Disposed += (s, e) => { if (view == s) view = null; };
            UpdateView();
            return view;
        }

        void UpdateView()
        {
            var v = view;
            if (v == null) return;
            if (v.IsHandleCreated && v.InvokeRequired) v.BeginInvoke(new Action(() => v.Enabled = enabled));
            else v.Enabled = enabled;
        }
    }

    [DesignerCategory("")]
    public class RibbonPage : Component
    {
        string text = "";
        bool visible = true;

        public RibbonPage() { Groups.Changed += (s, e) => Changed?.Invoke(this, EventArgs.Empty); }
        public RibbonPage(string text) : this() { this.text = text; }

        internal event EventHandler Changed;
        public string Text { get => text; set { text = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public bool Visible { get => visible; set { visible = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public string Name { get; set; }
        public RibbonCollection<RibbonPageGroup> Groups { get; } = new RibbonCollection<RibbonPageGroup>();
        public RibbonPageCategory Category { get; internal set; }
    }

    /// <summary>Pages shown together under a coloured heading (contextual tabs).</summary>
    [DesignerCategory("")]
    public class RibbonPageCategory : Component
    {
        bool visible = true;
        public RibbonPageCategory() { Pages.Changed += (s, e) => { foreach (var p in Pages) p.Category = this; Changed?.Invoke(this, EventArgs.Empty); }; }
        public RibbonPageCategory(string text, Color color) : this() { Text = text; Color = color; }
        internal event EventHandler Changed;
        public string Text { get; set; }
        public Color Color { get; set; }
        public string Name { get; set; }
        public bool Visible { get => visible; set { visible = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public RibbonCollection<RibbonPage> Pages { get; } = new RibbonCollection<RibbonPage>();
    }

    public enum RibbonItemStyles { Default = 0, Large = 1, SmallWithText = 2, SmallWithoutText = 4, All = 7 }

    public class RibbonQuickAccessToolbar
    {
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
    }

    /// <summary>The ribbon: quick-access and page-header items on top, then a tab per visible page.</summary>
    [DesignerCategory("")]
    public class RibbonControl : Control, ISupportInitialize
    {
        readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill };
        readonly ToolStrip header = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden, RenderMode = ToolStripRenderMode.System };
        bool dirty = true, building;
        RibbonPage selectedPage;

        public RibbonControl()
        {
            Dock = DockStyle.Top;
            Height = 140;
            Controls.Add(tabs);
            Controls.Add(header);
            Pages.Changed += OnStructureChanged;
            PageCategories.Changed += OnStructureChanged;
            PageHeaderItemLinks.Changed += OnStructureChanged;
            Toolbar.ItemLinks.Changed += OnStructureChanged;
            tabs.SelectedIndexChanged += (s, e) =>
            {
                if (building) return;
                selectedPage = tabs.SelectedTab?.Tag as RibbonPage;
                SelectedPageChanged?.Invoke(this, EventArgs.Empty);
            };
        }

        /// <summary>Something shown changed: listen to every page, category and group again and show them anew.</summary>
        void OnStructureChanged(object sender, EventArgs e)
        {
            foreach (var category in PageCategories) { category.Changed -= OnStructureChanged; category.Changed += OnStructureChanged; }
            foreach (var page in Pages.Concat(PageCategories.SelectMany(c => c.Pages)))
            {
                page.Changed -= OnStructureChanged;
                page.Changed += OnStructureChanged;
                foreach (var group in page.Groups) { group.Changed -= OnStructureChanged; group.Changed += OnStructureChanged; }
            }
            ScheduleRebuild();
        }

        public RibbonCollection<RibbonPage> Pages { get; } = new RibbonCollection<RibbonPage>();
        public RibbonCollection<RibbonPageCategory> PageCategories { get; } = new RibbonCollection<RibbonPageCategory>();
        public RibbonCollection<BarItem> Items { get; } = new RibbonCollection<BarItem>();
        public BarItemLinkCollection PageHeaderItemLinks { get; } = new BarItemLinkCollection();
        public RibbonQuickAccessToolbar Toolbar { get; } = new RibbonQuickAccessToolbar();
        public RibbonStatusBar StatusBar { get; set; }
        public DefaultBoolean ShowApplicationButton { get; set; }
        public bool ShowExpandCollapseButton { get; set; } = true;
        public int MaxItemId { get; set; }
        public event EventHandler SelectedPageChanged;

        /// <summary>Every page shown: own pages, then those of visible categories.</summary>
        public IEnumerable<RibbonPage> TotalPages => Pages.Concat(PageCategories.Where(c => c.Visible).SelectMany(c => c.Pages)).Where(p => p.Visible);

        public RibbonPage SelectedPage
        {
            get => selectedPage ?? TotalPages.FirstOrDefault();
            set
            {
                if (selectedPage == value) return;
                selectedPage = value;
                var tab = tabs.TabPages.Cast<TabPage>().FirstOrDefault(t => t.Tag == value);
                if (tab != null) tabs.SelectedTab = tab;
                SelectedPageChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool Minimized
        {
            get => Height <= header.Height + 26;
            set => Height = value ? header.Height + 26 : 140;
        }

        public void BeginInit() { }
        public void EndInit() { }

        void ScheduleRebuild()
        {
            dirty = true;
            if (IsHandleCreated) BeginInvoke(new Action(Rebuild));
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Rebuild();
        }

        /// <summary>Shows the pages, groups and header items as they are now.</summary>
        public void Rebuild()
        {
            if (!dirty) return;
            dirty = false;
            building = true;
            try
            {
                var keep = SelectedPage;
                SuspendLayout();
                foreach (var item in header.Items.Cast<ToolStripItem>().ToList()) item.Dispose();
                header.Items.AddRange(Toolbar.ItemLinks.CreateToolStripItems().ToArray());
                foreach (var item in PageHeaderItemLinks.CreateToolStripItems())
                {
                    item.Alignment = ToolStripItemAlignment.Right;
                    item.TextImageRelation = TextImageRelation.ImageBeforeText;
                    header.Items.Add(item);
                }
                header.Visible = header.Items.Count > 0;
                foreach (var tab in tabs.TabPages.Cast<TabPage>().ToList()) tab.Dispose();
                foreach (var page in TotalPages)
                {
                    var tab = new TabPage(page.Category == null ? page.Text : page.Category.Text + " · " + page.Text) { Tag = page };
                    var body = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, AutoScroll = true };
                    foreach (var group in page.Groups.Where(g => g.Visible)) body.Controls.Add(group.CreateView());
                    tab.Controls.Add(body);
                    tabs.TabPages.Add(tab);
                }
                var selected = tabs.TabPages.Cast<TabPage>().FirstOrDefault(t => t.Tag == keep);
                if (selected != null) tabs.SelectedTab = selected;
                ResumeLayout(true);
            }
            finally { building = false; }
        }
    }

    /// <summary>The status bar under the form's content: a StatusStrip of bar items.</summary>
    [DesignerCategory("")]
    public class RibbonStatusBar : StatusStrip
    {
        public RibbonStatusBar()
        {
            ItemLinks.Changed += (s, e) =>
            {
                foreach (var item in Items.Cast<ToolStripItem>().ToList()) item.Dispose();
                Items.AddRange(ItemLinks.CreateToolStripItems().ToArray());
                foreach (ToolStripItem item in Items) item.TextImageRelation = TextImageRelation.ImageBeforeText;
            };
        }

        public BarItemLinkCollection ItemLinks { get; }= new BarItemLinkCollection();
        public RibbonControl Ribbon { get; set; }
    }

    /// <summary>A form that carries a ribbon at its top and a ribbon status bar at its bottom.</summary>
    [DesignerCategory("")]
    public class RibbonForm : Form
    {
        RibbonControl ribbon;
        RibbonStatusBar statusBar;

        public RibbonControl Ribbon
        {
            get => ribbon;
            set { ribbon = value; if (value != null && value.Parent == null) Controls.Add(value); }
        }

        public RibbonStatusBar StatusBar
        {
            get => statusBar;
            set { statusBar = value; if (value != null && value.Parent == null) Controls.Add(value); }
        }

        public bool AllowFormGlass { get; set; }

        /// <summary>Whether the title bar shows a close button (false: the window class gets CS_NOCLOSE).</summary>
        public bool CloseBox
        {
            get => closeBox;
            set { closeBox = value; if (IsHandleCreated) RecreateHandle(); }
        }
        bool closeBox = true;

        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                if (!closeBox) cp.ClassStyle |= 0x200;
                return cp;
            }
        }
    }
}
