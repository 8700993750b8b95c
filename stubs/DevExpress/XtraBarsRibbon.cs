// Stand-in for DevExpress.XtraBars.Ribbon (DevExpress WinForms ribbon): a page group, which holds
// bar items under a caption and may show a caption button (the small arrow that opens a dialog).
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DevExpress.XtraBars.Ribbon
{
    public class RibbonPageGroupEventArgs : EventArgs
    {
        public RibbonPageGroupEventArgs(RibbonPageGroup group) { PageGroup = group; }
        public RibbonPageGroup PageGroup { get; }
    }

    public delegate void RibbonPageGroupEventHandler(object sender, RibbonPageGroupEventArgs e);

    [DesignerCategory("")]
    public class RibbonPageGroup : Component
    {
        public string Text { get; set; } = "";
        public bool Enabled { get; set; } = true;
        public bool ShowCaptionButton { get; set; } = true;
        public List<BarItem> ItemLinks { get; } = new List<BarItem>();
        public event RibbonPageGroupEventHandler CaptionButtonClick;

        /// <summary>Clicks the caption button as a user would; a disabled group ignores it.</summary>
        public void PerformCaptionButtonClick()
        {
            if (Enabled && ShowCaptionButton) CaptionButtonClick?.Invoke(this, new RibbonPageGroupEventArgs(this));
        }
    }
}
