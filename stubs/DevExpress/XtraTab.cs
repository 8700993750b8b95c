// Stand-in for DevExpress.XtraTab (DevExpress WinForms tab control): XtraTabControl is a
// System.Windows.Forms TabControl whose pages are XtraTabPages; it raises SelectedPageChanged and,
// when close buttons are shown, draws a "×" in the page headers and raises CloseButtonClick
// (ClosePageButtonEventArgs) when one is clicked. Header colours follow AppearancePage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraTab.ViewInfo;

namespace DevExpress.XtraTab
{
    public enum ClosePageButtonShowMode { Default = 0, InActiveTabPageHeader = 1, InAllTabPageHeaders = 2, InTabControlHeader = 3 }

    [DesignerCategory("")]
    public class XtraTabPage : TabPage
    {
        public XtraTabPage() { }
        public XtraTabPage(string text) : base(text) { }
    }

    public class TabPageChangedEventArgs : EventArgs
    {
        public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page) { PrevPage = prevPage; Page = page; }
        public XtraTabPage PrevPage { get; }
        public XtraTabPage Page { get; }
    }

    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

    public class PageAppearance
    {
        public AppearanceObject Header { get; } = new AppearanceObject();
        public AppearanceObject HeaderActive { get; } = new AppearanceObject();
        public AppearanceObject PageClient { get; } = new AppearanceObject();
    }

    /// <summary>The pages of an XtraTabControl (its TabControl's pages, typed).</summary>
    public class XtraTabPageCollection : IEnumerable<XtraTabPage>
    {
        readonly TabControl.TabPageCollection pages;
        internal XtraTabPageCollection(TabControl.TabPageCollection pages) { this.pages = pages; }
        public int Count => pages.Count;
        public XtraTabPage this[int index] => (XtraTabPage)pages[index];
        public void Add(XtraTabPage page) => pages.Add(page);
        public XtraTabPage Add(string text) { var page = new XtraTabPage(text); pages.Add(page); return page; }
        public void AddRange(params XtraTabPage[] items) => pages.AddRange(items);
        public void Remove(XtraTabPage page) { if (page != null) pages.Remove(page); }
        public void Clear() => pages.Clear();
        public IEnumerator<XtraTabPage> GetEnumerator() => pages.OfType<XtraTabPage>().ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [DesignerCategory("")]
    public class XtraTabControl : TabControl, ISupportInitialize
    {
        XtraTabPage previous;
        ClosePageButtonShowMode closeMode;

        public XtraTabControl()
        {
            TabPages = new XtraTabPageCollection(base.TabPages);
            DrawMode = TabDrawMode.OwnerDrawFixed;
            Padding = new Point(14, 4);
        }

        public new XtraTabPageCollection TabPages { get; }
        public PageAppearance AppearancePage { get; } = new PageAppearance();
        public event TabPageChangedEventHandler SelectedPageChanged;
        public event EventHandler CloseButtonClick;

        public ClosePageButtonShowMode ClosePageButtonShowMode
        {
            get => closeMode;
            set { closeMode = value; Invalidate(); }
        }

        public XtraTabPage SelectedTabPage
        {
            get => SelectedTab as XtraTabPage;
            set => SelectedTab = value;
        }

        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>
        /// Only these two modes draw a close box; with InTabControlHeader DevExpress shows one in
        /// the control's header, which this stub never draws or hit-tests.
        /// </summary>
        bool ShowsClose(int index) => closeMode == ClosePageButtonShowMode.InAllTabPageHeaders
            || (closeMode == ClosePageButtonShowMode.InActiveTabPageHeader && index == SelectedIndex);

        Rectangle CloseBox(int index)
        {
            var r = GetTabRect(index);
            return new Rectangle(r.Right - 14, r.Top + (r.Height - 10) / 2, 10, 10);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            var page = SelectedTabPage;
            SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(previous, page));
            previous = page;
            Invalidate();
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            var page = base.TabPages[e.Index];
            var look = e.Index == SelectedIndex ? AppearancePage.HeaderActive : AppearancePage.Header;
            var back = look.Options.UseBackColor && !look.BackColor.IsEmpty ? look.BackColor : SystemColors.Control;
            var fore = look.Options.UseForeColor && !look.ForeColor.IsEmpty ? look.ForeColor : SystemColors.ControlText;
            using (var brush = new SolidBrush(back)) e.Graphics.FillRectangle(brush, e.Bounds);
            TextRenderer.DrawText(e.Graphics, page.Text, look.Font ?? Font, e.Bounds, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.LeftAndRightPadding);
            if (ShowsClose(e.Index)) TextRenderer.DrawText(e.Graphics, "×", Font, CloseBox(e.Index), fore, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            for (int i = 0; i < base.TabPages.Count; i++)
                if (ShowsClose(i) && CloseBox(i).Contains(e.Location))
                {
                    CloseButtonClick?.Invoke(this, new ClosePageButtonEventArgs(base.TabPages[i] as XtraTabPage));
                    return;
                }
        }
    }
}

namespace DevExpress.XtraTab.ViewInfo
{
    public class ClosePageButtonEventArgs : EventArgs
    {
        public ClosePageButtonEventArgs(XtraTabPage page) { Page = page; PrevPage = page; }
        public XtraTabPage Page { get; }
        public XtraTabPage PrevPage { get; }
    }
}
