// Stand-in for DevExpress.XtraNavBar (DevExpress WinForms navigation bar): NavBarControl stacks its
// visible groups top to bottom, each a header button over the control container it holds; a click on
// a header expands or collapses the group.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraNavBar
{
    public enum NavBarGroupStyle { Default = 0, LargeIconsText = 1, SmallIconsText = 2, ControlContainer = 5 }

    /// <summary>Holds the controls a group shows.</summary>
    [DesignerCategory("")]
    public class NavBarGroupControlContainer : ContainerControl { }

    [DesignerCategory("")]
    public class NavBarGroup : Component
    {
        internal event EventHandler Changed;
        string caption = "";
        bool expanded = true, visible = true;
        int clientHeight = 150;

        public NavBarGroup() { }
        public NavBarGroup(string caption) { this.caption = caption; }

        public string Caption { get => caption; set { caption = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public bool Expanded { get => expanded; set { expanded = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public bool Visible { get => visible; set { visible = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public int GroupClientHeight { get => clientHeight; set { clientHeight = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public NavBarGroupControlContainer ControlContainer { get; set; }
        public NavBarGroupStyle GroupStyle { get; set; }
        public string Name { get; set; }
        public Image SmallImage { get; set; }
    }

    public class NavBarGroupCollection : Collection<NavBarGroup>
    {
        internal event EventHandler Changed;
        public void AddRange(params NavBarGroup[] groups) { foreach (var g in groups) Add(g); }
        protected override void InsertItem(int index, NavBarGroup item) { item.Changed += (s, e) => Changed?.Invoke(this, e); base.InsertItem(index, item); Changed?.Invoke(this, EventArgs.Empty); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); Changed?.Invoke(this, EventArgs.Empty); }
    }

    [DesignerCategory("")]
    public class NavBarControl : Panel, ISupportInitialize
    {
        bool building;

        public NavBarControl()
        {
            AutoScroll = true;
            Groups.Changed += (s, e) => Arrange();
        }

        public NavBarGroupCollection Groups { get; } = new NavBarGroupCollection();
        public NavBarGroup ActiveGroup { get; set; }
        public void BeginInit() { }
        public void EndInit() => Arrange();

        /// <summary>Shows each visible group as its header and, when expanded, its container.</summary>
        void Arrange()
        {
            if (building) return;
            building = true;
            SuspendLayout();
            foreach (Control c in Controls.Cast<Control>().ToArray()) if (c is Button) { Controls.Remove(c); c.Dispose(); }
            // Docking runs from the back of the z-order, so bringing each header, then its container, to the
            // front in group order stacks them top to bottom.
            foreach (var group in Groups)
            {
                var header = new Button { Text = group.Caption, Dock = DockStyle.Top, Height = 26, FlatStyle = FlatStyle.Flat, TextAlign = ContentAlignment.MiddleLeft, Image = group.SmallImage, ImageAlign = ContentAlignment.MiddleLeft, TextImageRelation = TextImageRelation.ImageBeforeText, Visible = group.Visible };
                header.Click += (s, e) => { ActiveGroup = group; group.Expanded = !group.Expanded; };
                Controls.Add(header);
                header.BringToFront();
                var container = group.ControlContainer;
                if (container == null) continue;
                if (container.Parent != this) Controls.Add(container);
                container.Dock = DockStyle.Top;
                container.Height = group.GroupClientHeight;
                container.Visible = group.Visible && group.Expanded;
                container.BringToFront();
            }
            ResumeLayout(true);
            building = false;
        }
    }
}
