// Stand-in for DevExpress.Utils (DevExpress WinForms utilities): the super tooltip that a gallery
// item carries (its lines are shown as the item's tooltip), and the appearance (font) that an
// editor's properties hold; with Options.UseFont the editor takes the font when its properties
// end initialising.
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.Utils
{
    public class SuperToolTip
    {
        public int MaxWidth { get; set; }
        public List<string> Items { get; } = new List<string>();
    }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
    }

    public class AppearanceObject
    {
        public Font Font { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
    }
}
