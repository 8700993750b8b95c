using System;
using System.Drawing;
using System.Windows.Forms;

namespace milefen.Court.Client.Infrastructure.Notify
{
    /// <summary>
    /// 提示框：不抢焦点的小窗，顶边中点落在给定的屏幕坐标上，按状态着色，显示数秒后自行关闭。
    /// </summary>
    public class MessageProcessBox : Form
    {
        /// <summary>
        /// The box closes 3 seconds after it is shown.
        /// </summary>
        private readonly Timer closeTimer = new Timer { Interval = 3000 };

        public MessageProcessBox(ProcessingState state, Point screenPos, string text)
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.Manual;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.BackColor = StateColor(state);
            var lbMessage = new Label
            {
                Name = "lbMessage",
                Text = text,
                AutoSize = true,
                MaximumSize = new Size(480, 0),
                ForeColor = Color.White,
                Font = new Font("微软雅黑", 10.5F),
                Padding = new Padding(16, 8, 16, 8)
            };
            this.Controls.Add(lbMessage);
            // The box takes the label's size. A label MaximumSize of 480 wide wraps long text, and
            // height 0 leaves the height unlimited.
            this.ClientSize = lbMessage.PreferredSize;
            // Centred horizontally on the point: at X 800 with width 200, the left edge is 700.
            // This must come after ClientSize so Width is final.
            this.Location = new Point(screenPos.X - this.Width / 2, screenPos.Y);
            closeTimer.Tick += (s, e) => this.Close();
        }

        /// <summary>
        /// Shown without activation, so the box does not take focus from the window in use.
        /// </summary>
        protected override bool ShowWithoutActivation => true;

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            closeTimer.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) closeTimer.Dispose();
            base.Dispose(disposing);
        }

        private static Color StateColor(ProcessingState state)
        {
            // Several spellings of each state share one colour. Any state not listed is grey.
            switch (state)
            {
                case ProcessingState.Succeed:
                case ProcessingState.Success:
                case ProcessingState.SUCCESS:
                    return Color.FromArgb(82, 196, 26);
                case ProcessingState.Failed:
                case ProcessingState.Fail:
                case ProcessingState.Error:
                case ProcessingState.ERROR:
                    return Color.FromArgb(245, 34, 45);
                case ProcessingState.Warning:
                case ProcessingState.WarningShow:
                    return Color.FromArgb(250, 140, 22);
                case ProcessingState.Waitting:
                case ProcessingState.Loading:
                    return Color.RoyalBlue;
                default:
                    return Color.DimGray;
            }
        }
    }
}
