using System.Drawing;
using System.Windows.Forms;

namespace CustomUI.TextBox
{
    /// <summary>A text box that shows a grey hint (Watermark) while it is empty and not focused; Text stays the typed text.</summary>
    public class WatermarkBox : System.Windows.Forms.TextBox
    {
        private const int WM_PAINT = 0x000F;

        public string Watermark { get; set; }
        public Color WatermarkColor { get; set; } = Color.Gray;

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT && TextLength == 0 && !Focused && !string.IsNullOrEmpty(Watermark))
            {
                using (var g = CreateGraphics())
                {
                    TextRenderer.DrawText(g, Watermark, Font, ClientRectangle, WatermarkColor, BackColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                }
            }
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }
    }
}
