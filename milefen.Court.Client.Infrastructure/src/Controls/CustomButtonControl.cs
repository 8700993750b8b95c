/*
 * A flat WinForms button with a one-pixel royal-blue border that shows black text on white at rest
 * and switches to white text on royal blue while the pointer is over it; it is never reached with
 * the Tab key.
 */
using System.Windows.Forms;
using System.Drawing;

namespace milefen.Court.Client.Infrastructure.Controls
{
    [System.ComponentModel.DesignerCategory("")]
    public class CustomButtonControl : Button
    {
        public CustomButtonControl()
        {
            FlatStyle = FlatStyle.Flat;
            this.FlatAppearance.BorderSize = 1;
            this.FlatAppearance.BorderColor = Color.RoyalBlue;
            this.BackColor = Color.White;
            this.ForeColor = Color.Black;
            this.TabStop = false;
            // Visual-style back color is turned off so that the BackColor set here and in the
            // mouse handlers is the one that is used.
            this.UseVisualStyleBackColor = false;
        }
        protected override void OnMouseEnter(System.EventArgs e)
        {
            base.OnMouseEnter(e);
            this.BackColor = Color.RoyalBlue;
            this.ForeColor = Color.White;
        }
        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            this.BackColor = Color.White;
            this.ForeColor = Color.Black;
        }
    }
}
