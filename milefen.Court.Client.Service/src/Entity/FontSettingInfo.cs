/*
 * Bundles text appearance settings: font, size, colour, line height and paragraph spacing for the
 * main text. A parallel PGS-prefixed set adds its own background, and separate border and font
 * backgrounds follow.
 */
namespace milefen.Court.Client.Service.Entity
{
    public class FontSettingInfo
    {
        public string FontFamily { get; set; }

        public double FontSize { get; set; }

        public string FontColor { get; set; }

        public double LineHeight { get; set; }

        public double ParagrahpcSpace { get; set; }

        public string PGSFontFamily { get; set; }
        public double PGSFontSize { get; set; }
        public string PGSFontColor { get; set; }
        public string PGSFontBackground { get; set; }
        public double PGSLineHeight { get; set; }

        public string BorderBackground { get; set; }

        public string FontBackground { get; set; }
    }
}
