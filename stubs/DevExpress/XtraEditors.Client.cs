// Stand-in for the DevExpress.XtraEditors members (DevExpress WinForms editors) that the client (milefen.Court.Client)
// and the window types of this stand-in use: the user control and form bases, the plain button,
// scroll bar and splitter, built on their System.Windows.Forms counterparts, and the repository
// items (editor settings) that bar edit items carry (TextEdit and the base items are in
// XtraEditors.cs and XtraEditorsRepository.cs).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default = 0, NoBorder = 1, Simple = 2, Flat = 3, HotFlat = 4, UltraFlat = 5, Style3D = 6, Office2003 = 7 }
}

namespace DevExpress.XtraEditors
{
    using DevExpress.XtraEditors.Controls;

    public enum ImageLocation { Default = 0, TopCenter = 1, TopLeft = 2, TopRight = 3, MiddleCenter = 4, MiddleLeft = 5, MiddleRight = 6, BottomCenter = 7, BottomLeft = 8, BottomRight = 9 }

    /// <summary>Base of the client's views: a UserControl (MVVMContext's container).</summary>
    [DesignerCategory("")]
    public class XtraUserControl : UserControl { }

    [DesignerCategory("")]
    public class XtraForm : Form { }

    public class SimpleButtonImageOptions
    {
        internal event EventHandler Changed;
        Image image;
        ImageLocation location;
        public Image Image { get => image; set { image = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public ImageLocation Location { get => location; set { location = value; Changed?.Invoke(this, EventArgs.Empty); } }
    }

    /// <summary>A button whose colours follow Appearance, AppearanceHovered and AppearanceDisabled.</summary>
    [DesignerCategory("")]
    public class SimpleButton : Button
    {
        BorderStyles buttonStyle;
        bool hovered;

        public SimpleButton()
        {
            foreach (var a in new[] { Appearance, AppearanceHovered, AppearanceDisabled, AppearancePressed }) a.Changed += (s, e) => ApplyAppearance();
            ImageOptions.Changed += (s, e) =>
            {
                Image = ImageOptions.Image;
                ImageAlign = ImageOptions.Location == ImageLocation.MiddleLeft ? ContentAlignment.MiddleLeft : ContentAlignment.MiddleCenter;
            };
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHovered { get; } = new AppearanceObject();
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();
        public AppearanceObject AppearancePressed { get; } = new AppearanceObject();
        public SimpleButtonImageOptions ImageOptions { get; } = new SimpleButtonImageOptions();
        public bool AllowFocus { get; set; } = true;

        public BorderStyles ButtonStyle
        {
            get => buttonStyle;
            set
            {
                buttonStyle = value;
                FlatStyle = value == BorderStyles.NoBorder ? FlatStyle.Flat : FlatStyle.Standard;
                FlatAppearance.BorderSize = value == BorderStyles.NoBorder ? 0 : 1;
            }
        }

        void ApplyAppearance()
        {
            Appearance.ApplyTo(this);
            if (!Enabled) AppearanceDisabled.ApplyTo(this);
            else if (hovered) AppearanceHovered.ApplyTo(this);
        }

        protected override void OnMouseEnter(EventArgs e) { hovered = true; ApplyAppearance(); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { hovered = false; ApplyAppearance(); base.OnMouseLeave(e); }
        protected override void OnEnabledChanged(EventArgs e) { ApplyAppearance(); base.OnEnabledChanged(e); }
    }

    /// <summary>A list of items (a ListBox) whose font and colours follow Appearance.</summary>
    [DesignerCategory("")]
    public class ListBoxControl : ListBox, ISupportInitialize
    {
        public ListBoxControl()
        {
            Appearance.Changed += (s, e) => Appearance.ApplyTo(this);
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public bool HotTrackItems { get; set; }
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A vertical scroll bar (the rich edit exposes one that follows its text).</summary>
    [DesignerCategory("")]
    public class VScrollBar : System.Windows.Forms.VScrollBar
    {
        internal void RaiseScroll(ScrollEventArgs e) => OnScroll(e);
    }

    /// <summary>A bar that resizes the control docked next to it.</summary>
    [DesignerCategory("")]
    public class SplitterControl : Splitter { }
}

namespace DevExpress.XtraEditors.Repository
{
    using DevExpress.XtraEditors.Controls;

    [DesignerCategory("")]
    public class RepositoryItemProgressBar : RepositoryItem
    {
        public int Minimum { get; set; }
        public int Maximum { get; set; } = 100;
        public bool ShowTitle { get; set; }
    }

    [DesignerCategory("")]
    public class RepositoryItemLookUpEdit : RepositoryItemTextEdit
    {
        public object DataSource { get; set; }
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
    }

    [DesignerCategory("")]
    public class RepositoryItemCheckedComboBoxEdit : RepositoryItemTextEdit { }
}
