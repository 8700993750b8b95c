// Stands in for the client's designer-made resources: the images (.resx and .png files) are not in the
// repo, so each one the code names is a blank placeholder of its size in a flat colour.
using System.Drawing;

namespace milefen.Court.Client.Properties
{
    internal static class Resources
    {
        internal static Image showcomment => Blank(32, Color.SteelBlue);
        internal static Image hidecomment => Blank(32, Color.LightSteelBlue);
        internal static Image showcommentnew => Blank(32, Color.OrangeRed);
        internal static Image 证据展示 => Blank(32, Color.SteelBlue);
        internal static Image 关闭证据展示 => Blank(32, Color.IndianRed);
        internal static Image insert => Blank(16, Color.SteelBlue);
        internal static Image projectfile_16x16 => Blank(16, Color.SlateGray);
        internal static Image 回听_小 => Blank(16, Color.SeaGreen);
        internal static Image clear => Blank(16, Color.Gray);
        internal static Image delete => Blank(16, Color.IndianRed);
        internal static Image closed => Blank(16, Color.DimGray);

        private static Image Blank(int size, Color color)
        {
            var image = new Bitmap(size, size);
            using (var g = Graphics.FromImage(image))
            {
                g.Clear(color);
            }
            return image;
        }
    }
}
