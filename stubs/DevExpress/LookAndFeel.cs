// Stand-in for DevExpress.LookAndFeel (DevExpress WinForms skins): there is one look here, so the
// default look-and-feel component only keeps the skin name it is given.
using System.ComponentModel;

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        public string SkinName { get; set; } = "Office 2016 Colorful";
        public void SetSkinStyle(string skinName) => SkinName = skinName;
        public bool UseDefaultLookAndFeel { get; set; } = true;
    }

    [DesignerCategory("")]
    public class DefaultLookAndFeel : Component
    {
        public DefaultLookAndFeel() { }
        public DefaultLookAndFeel(IContainer container) { container.Add(this); }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }
}
