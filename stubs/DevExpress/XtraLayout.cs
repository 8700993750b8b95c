// Stand-in for DevExpress.XtraLayout (DevExpress WinForms layout control): LayoutControl lays its
// root group's items out in a System.Windows.Forms TableLayoutPanel. A group in table mode takes its
// column and row definitions (absolute or percent sizes, changeable at run time) and places each item
// at its OptionsTableLayoutItem cell and span; a group in regular mode stacks its items top to bottom.
// HideItem hides an item's control; RestoreFromCustomization shows it again.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraLayout
{
    using DevExpress.XtraLayout.Utils;

    /// <summary>A list that tells its owner when it or one of its entries changes.</summary>
    public class LayoutDefinitionCollection<T> : Collection<T> where T : LayoutDefinition
    {
        internal event EventHandler Changed;
        public void AddRange(params T[] items) { foreach (var i in items) Add(i); }
        protected override void InsertItem(int index, T item) { item.Changed += OnChanged; base.InsertItem(index, item); OnChanged(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { this[index].Changed -= OnChanged; base.RemoveItem(index); OnChanged(this, EventArgs.Empty); }
        void OnChanged(object sender, EventArgs e) => Changed?.Invoke(this, e);
    }

    public abstract class LayoutDefinition
    {
        internal event EventHandler Changed;
        SizeType sizeType = SizeType.Percent;
        protected double size = 100;
        public SizeType SizeType { get => sizeType; set { sizeType = value; OnChanged(); } }
        protected void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
        internal double Size => size;
    }

    public class ColumnDefinition : LayoutDefinition
    {
        public ColumnDefinition() { }
        public ColumnDefinition(double width, SizeType sizeType) { size = width; SizeType = sizeType; }
        public double Width { get => size; set { size = value; OnChanged(); } }
    }

    public class RowDefinition : LayoutDefinition
    {
        public RowDefinition() { }
        public RowDefinition(double height, SizeType sizeType) { size = height; SizeType = sizeType; }
        public double Height { get => size; set { size = value; OnChanged(); } }
    }

    public class OptionsTableLayoutGroup
    {
        public LayoutDefinitionCollection<ColumnDefinition> ColumnDefinitions { get; } = new LayoutDefinitionCollection<ColumnDefinition>();
        public LayoutDefinitionCollection<RowDefinition> RowDefinitions { get; } = new LayoutDefinitionCollection<RowDefinition>();
    }

    public class OptionsTableLayoutItem
    {
        public int ColumnIndex { get; set; }
        public int RowIndex { get; set; }
        public int ColumnSpan { get; set; } = 1;
        public int RowSpan { get; set; } = 1;
    }

    [DesignerCategory("")]
    public abstract class BaseLayoutItem : Component
    {
        internal LayoutControl Owner;
        public string Name { get; set; }
        public string Text { get; set; }
        public bool TextVisible { get; set; } = true;
        public Point Location { get; set; }
        public Size Size { get; set; }
        public Padding Padding { get; set; }
        public Padding Spacing { get; set; }
        public LayoutVisibility Visibility { get; set; }
        public OptionsTableLayoutItem OptionsTableLayoutItem { get; } = new OptionsTableLayoutItem();
        /// <summary>
        /// OnlyInCustomization counts as visible here; DevExpress shows such items only while the
        /// layout is being customized.
        /// </summary>
        public bool Visible => Visibility != LayoutVisibility.Never && !Hidden;
        internal bool Hidden;

        /// <summary>Puts back an item taken out by HideItem.</summary>
        public void RestoreFromCustomization()
        {
            Hidden = false;
            if (View != null) View.Visible = Visible;
        }

        /// <summary>The control that shows this item in the layout (none for empty space).</summary>
        internal abstract Control View { get; }
    }

    [DesignerCategory("")]
    public class LayoutControlItem : BaseLayoutItem
    {
        /// <summary>
        /// This stub never draws Text as a caption; DevExpress shows it beside the control when
        /// TextVisible is set.
        /// </summary>
        public Control Control { get; set; }
        internal override Control View => Control;
    }

    [DesignerCategory("")]
    public class EmptySpaceItem : BaseLayoutItem
    {
        readonly Panel space = new Panel { Margin = Padding.Empty };
        internal override Control View => space;
    }

    [DesignerCategory("")]
    public class LayoutControlGroup : BaseLayoutItem
    {
        TableLayoutPanel table;

        public LayoutControlGroup()
        {
            OptionsTableLayoutGroup.ColumnDefinitions.Changed += (s, e) => ApplyDefinitions();
            OptionsTableLayoutGroup.RowDefinitions.Changed += (s, e) => ApplyDefinitions();
        }

        public LayoutMode LayoutMode { get; set; }
        public OptionsTableLayoutGroup OptionsTableLayoutGroup { get; } = new OptionsTableLayoutGroup();
        public Collection<BaseLayoutItem> Items { get; } = new Collection<BaseLayoutItem>();
        /// <summary>
        /// This stub draws no group border or caption whatever this is set to; DevExpress draws
        /// them when it is true.
        /// </summary>
        public bool GroupBordersVisible { get; set; } = true;
        public DevExpress.Utils.DefaultBoolean EnableIndentsWithoutBorders { get; set; }
        public void AddItem(BaseLayoutItem item) => Items.Add(item);

        internal override Control View => table ?? (table = new TableLayoutPanel { Dock = DockStyle.Fill, Margin = Padding.Empty });

        /// <summary>Places the items' controls in the group's table.</summary>
        internal void Arrange(LayoutControl owner)
        {
            var t = (TableLayoutPanel)View;
            t.SuspendLayout();
            ApplyDefinitions();
            int row = 0;
            foreach (var item in Items)
            {
                item.Owner = owner;
                (item as LayoutControlGroup)?.Arrange(owner);
                var control = item.View;
                if (control == null) continue;
                control.Dock = DockStyle.Fill;
                if (control.Parent != t) t.Controls.Add(control);
                var o = item.OptionsTableLayoutItem;
                if (LayoutMode == LayoutMode.Table)
                {
                    t.SetCellPosition(control, new TableLayoutPanelCellPosition(o.ColumnIndex, o.RowIndex));
                    t.SetColumnSpan(control, Math.Max(1, o.ColumnSpan));
                    t.SetRowSpan(control, Math.Max(1, o.RowSpan));
                }
                else t.SetCellPosition(control, new TableLayoutPanelCellPosition(0, row++));
                if (!item.Visible) control.Visible = false;
            }
            t.ResumeLayout(true);
        }

        void ApplyDefinitions()
        {
            if (table == null) return;
            table.SuspendLayout();
            table.ColumnStyles.Clear();
            table.RowStyles.Clear();
            if (LayoutMode == LayoutMode.Table)
            {
                foreach (var c in OptionsTableLayoutGroup.ColumnDefinitions) table.ColumnStyles.Add(new ColumnStyle(c.SizeType, (float)c.Size));
                foreach (var r in OptionsTableLayoutGroup.RowDefinitions) table.RowStyles.Add(new RowStyle(r.SizeType, (float)r.Size));
                table.ColumnCount = Math.Max(1, table.ColumnStyles.Count);
                table.RowCount = Math.Max(1, table.RowStyles.Count);
            }
            else
            {
                table.ColumnCount = 1;
                table.RowCount = Math.Max(1, Items.Count);
                foreach (var item in Items) table.RowStyles.Add(item.Size.Height > 0 && item != Items.Last() ? new RowStyle(SizeType.Absolute, item.Size.Height) : new RowStyle(SizeType.Percent, 100));
            }
            table.ResumeLayout(true);
        }
    }

    /// <summary>A control that lays out the controls of its root group's items.</summary>
    [DesignerCategory("")]
    public class LayoutControl : Control, ISupportInitialize
    {
        LayoutControlGroup root;

        public LayoutControl() { Root = new LayoutControlGroup(); }

        public LayoutControlGroup Root
        {
            get => root;
            set
            {
                if (root?.View.Parent == this) Controls.Remove(root.View);
                root = value;
                if (root != null) UpdateItems();
            }
        }

        public void BeginInit() { }
        public void EndInit() => UpdateItems();
        public void BeginUpdate() => SuspendLayout();
        public void EndUpdate() { UpdateItems(); ResumeLayout(true); }

        /// <summary>Takes an item out of the layout (its control hides) until RestoreFromCustomization.</summary>
        public void HideItem(BaseLayoutItem item)
        {
            item.Hidden = true;
            if (item.View != null) item.View.Visible = false;
        }

        /// <summary>Shows the items as they are set now.</summary>
        internal void UpdateItems()
        {
            if (root == null) return;
            var view = root.View;
            if (view.Parent != this) Controls.Add(view);
            view.BringToFront();
            root.Arrange(this);
        }
    }
}

namespace DevExpress.XtraLayout.Utils
{
    public enum LayoutMode { Regular = 0, Flow = 1, Table = 2 }
    public enum LayoutVisibility { Always = 0, Never = 1, OnlyInCustomization = 2, OnlyInRuntime = 3 }
}
