// Stand-in for DevExpress.XtraBars (DevExpress WinForms bars): the bar items that toolbars and the
// ribbon show. An item is a component with a caption, an enabled state and a tag; a click (from
// the bar that shows it, or PerformClick) runs OnClick, which raises ItemClick. A check item
// flips Checked on each click before ItemClick; an edit item raises EditValueChanged when its
// value changes.
using System;
using System.ComponentModel;

namespace DevExpress.XtraBars
{
    public enum BarButtonStyle { Default = 0, Check = 1, DropDown = 2, CheckDropDown = 3 }

    /// <summary>Where an item was clicked; null when clicked from code.</summary>
    public class BarItemLink
    {
        public BarItemLink(BarItem item) { Item = item; }
        public BarItem Item { get; }
    }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; }
        public BarItemLink Link { get; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    [DesignerCategory("")]
    public class BarItem : Component
    {
        public string Caption { get; set; } = "";
        public bool Enabled { get; set; } = true;
        public object Tag { get; set; }
        public event ItemClickEventHandler ItemClick;

        /// <summary>Clicks the item as a user would; a disabled item ignores it.</summary>
        public void PerformClick()
        {
            if (Enabled) OnClick(new BarItemLink(this));
        }

        protected internal virtual void OnClick(BarItemLink link) => ItemClick?.Invoke(this, new ItemClickEventArgs(this, link));
    }

    [DesignerCategory("")]
    public class BarButtonItem : BarItem
    {
        public BarButtonStyle ButtonStyle { get; set; }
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
                CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, null));
            }
        }

        protected internal override void OnClick(BarItemLink link)
        {
            Checked = !Checked;
            base.OnClick(link);
        }
    }

    [DesignerCategory("")]
    public class BarEditItem : BarItem
    {
        private object editValue;
        public event EventHandler EditValueChanged;
        public object EditValue
        {
            get => editValue;
            set
            {
                if (Equals(editValue, value)) return;
                editValue = value;
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
