using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CommonTools.UserControl
{
    /// <summary>
    /// Borderless dialog with its own title bar (TitleStr and a close button that hides the form);
    /// ReleaseCapture/SendMessage let a subclass start a window move from a mouse drag.
    /// </summary>
    public class BaseForm : Form
    {
        private readonly Label title = new Label();

        public BaseForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = Color.FromArgb(45, 125, 220);
            Padding = new Padding(1, 0, 1, 1);
            var close = new Label { Text = "×", Dock = DockStyle.Right, Width = 36, ForeColor = Color.White, TextAlign = ContentAlignment.MiddleCenter, Font = new Font(Font.FontFamily, 14F) };
            close.Click += (s, e) => Hide();
            title.Dock = DockStyle.Top;
            title.Height = 36;
            title.ForeColor = Color.White;
            title.TextAlign = ContentAlignment.MiddleLeft;
            title.Controls.Add(close);
            Controls.Add(title);
        }

        /// <summary>Text shown in the title bar.</summary>
        public string TitleStr
        {
            get { return title.Text; }
            set { title.Text = value; Text = value; }
        }

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
    }
}
