// Stand-in for DevExpress.Utils and DevExpress.Utils.Menu (DevExpress WinForms utilities): the
// super tooltip a gallery item carries (its lines are shown as the item's tooltip), the
// appearance settings of controls (colours and font, applied by the controls that own them), the
// three-state boolean, and the menu items that a rich edit's context menu holds (shown as a
// System.Windows.Forms ContextMenuStrip).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True = 0, False = 1, Default = 2 }

    public class SuperToolTip
    {
        public int MaxWidth { get; set; }
        public List<string> Items { get; } = new List<string>();
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseTextOptions { get; set; }
        public bool UseBorderColor { get; set; }
    }

    /// <summary>Colours and font of a control part; Changed tells the owner to paint them.</summary>
    public class AppearanceObject
    {
        Color backColor, foreColor, borderColor;
        Font font;
        public event EventHandler Changed;
        public Color BackColor { get => backColor; set { backColor = value; Options.UseBackColor = true; OnChanged(); } }
        public Color ForeColor { get => foreColor; set { foreColor = value; Options.UseForeColor = true; OnChanged(); } }
        public Color BorderColor { get => borderColor; set { borderColor = value; Options.UseBorderColor = true; OnChanged(); } }
        public Font Font { get => font; set { font = value; Options.UseFont = true; OnChanged(); } }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        /// <summary>Puts the set colours and font on a control.</summary>
        public void ApplyTo(Control control)
        {
            if (Options.UseBackColor && !backColor.IsEmpty) control.BackColor = backColor;
            if (Options.UseForeColor && !foreColor.IsEmpty) control.ForeColor = foreColor;
            if (Options.UseFont && font != null) control.Font = font;
        }
    }
}

namespace DevExpress.Utils.Menu
{
    /// <summary>What can show a control's menus (a BarManager).</summary>
    public interface IDXMenuManager { }

    public class DXMenuItem
    {
        public DXMenuItem() { }
        public DXMenuItem(string caption) { Caption = caption; }
        public DXMenuItem(string caption, EventHandler click) : this(caption) { if (click != null) Click += click; }
        public DXMenuItem(string caption, EventHandler click, Image image) : this(caption, click) { Image = image; }

        public string Caption { get; set; }
        public Image Image { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public bool BeginGroup { get; set; }
        public object Tag { get; set; }
        public event EventHandler Click;

        public void GenerateClickEvent() => Click?.Invoke(this, EventArgs.Empty);
    }

    public class DXMenuItemCollection : Collection<DXMenuItem> { }

    public class DXPopupMenu : DXMenuItem
    {
        public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();

        /// <summary>The menu as a context menu strip, each entry raising its item's Click.</summary>
        public ContextMenuStrip CreateContextMenuStrip()
        {
            var strip = new ContextMenuStrip();
            foreach (var item in Items)
            {
                if (!item.Visible) continue;
                if (item.BeginGroup && strip.Items.Count > 0) strip.Items.Add(new ToolStripSeparator());
                var entry = new ToolStripMenuItem(item.Caption, item.Image) { Enabled = item.Enabled };
                var target = item;
                entry.Click += (s, e) => target.GenerateClickEvent();
                strip.Items.Add(entry);
            }
            return strip;
        }
    }
}
