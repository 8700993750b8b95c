// Stands in for the designer-made resources of LicenseSet: the button images (.resx and .png files) are not
// in the repo, so each is a blank placeholder of the button's size in a flat colour.
using System.Drawing;

namespace LicenseSet.Properties
{
    internal static class Resources
    {
        internal static Image btnActive { get { return Blank(Color.FromArgb(45, 125, 220)); } }
        internal static Image btnBlueDefult { get { return Blank(Color.FromArgb(45, 125, 220)); } }
        internal static Image btnBlueHover { get { return Blank(Color.FromArgb(75, 150, 235)); } }
        internal static Image btnBlueClick { get { return Blank(Color.FromArgb(30, 100, 190)); } }

        private static Image Blank(Color color)
        {
            var image = new Bitmap(80, 33);
            using (var g = Graphics.FromImage(image))
            {
                g.Clear(color);
            }
            return image;
        }
    }
}
