// Stand-in for the smaller DevExpress.XtraBars namespaces the client declares: Alerter (AlertControl
// shows a small notice window at the bottom right of the screen that closes itself), Navigation
// (NavigationFrame shows one of its pages) and Docking2010 (the tabbed document view, a component).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars.Alerter
{
    [DesignerCategory("")]
    public class AlertControl : Component
    {
        public AlertControl() { }
        public AlertControl(IContainer container) { container.Add(this); }

        /// <summary>How long a notice stays, in milliseconds.</summary>
        public int AutoFormDelay { get; set; } = 7000;
        public event EventHandler AlertClick;

        public void Show(Form owner, string caption, string text) => Show(owner, caption, text, null);

        public void Show(Form owner, string caption, string text, Image image)
        {
            var form = new Form
            {
                FormBorderStyle = FormBorderStyle.FixedToolWindow, ShowInTaskbar = false, TopMost = true, Text = caption,
                StartPosition = FormStartPosition.Manual, Size = new Size(320, 120),
            };
            var label = new Label { Text = text, Dock = DockStyle.Fill, Image = image, ImageAlign = ContentAlignment.MiddleLeft, Padding = new Padding(image == null ? 8 : image.Width + 12, 4, 8, 4) };
            label.Click += (s, e) => AlertClick?.Invoke(this, EventArgs.Empty);
            form.Controls.Add(label);
            var area = Screen.PrimaryScreen.WorkingArea;
            form.Location = new Point(area.Right - form.Width - 8, area.Bottom - form.Height - 8);
            var timer = new Timer { Interval = Math.Max(1, AutoFormDelay) };
            timer.Tick += (s, e) => { timer.Dispose(); form.Close(); };
            form.FormClosed += (s, e) => { timer.Dispose(); form.Dispose(); };
            if (owner != null) form.Show(owner); else form.Show();
            timer.Start();
        }
    }
}

namespace DevExpress.XtraBars.Navigation
{
    [DesignerCategory("")]
    public class NavigationPage : Panel
    {
        public string Caption { get; set; }
    }

    /// <summary>Shows one of its pages at a time.</summary>
    [DesignerCategory("")]
    public class NavigationFrame : Panel, ISupportInitialize
    {
        NavigationPage selected;
        public List<NavigationPage> Pages { get; } = new List<NavigationPage>();
        public void BeginInit() { }
        public void EndInit() { }

        public NavigationPage SelectedPage
        {
            get => selected;
            set
            {
                selected = value;
                foreach (var page in Pages)
                {
                    if (page.Parent != this) Controls.Add(page);
                    page.Dock = DockStyle.Fill;
                    page.Visible = page == value;
                }
            }
        }
    }
}

namespace DevExpress.XtraBars.Docking2010.Views.Tabbed
{
    /// <summary>The tabbed view of a document manager; this client only declares one.</summary>
    [DesignerCategory("")]
    public class TabbedView : Component, ISupportInitialize
    {
        public TabbedView() { }
        public TabbedView(IContainer container) { container.Add(this); }
        public void BeginInit() { }
        public void EndInit() { }
    }
}
