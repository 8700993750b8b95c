using System.Drawing;
using System.Windows.Forms;
using milefen.Court.Client.Infrastructure.Controls;

namespace milefen.Court.Client.Infrastructure.Notify
{
    /// <summary>
    /// 确认框：提示文本和一排按钮，按下的按钮即对话框结果；回车按第一个按钮，Esc 按最后一个。
    /// </summary>
    public class ConfirmMessageBox : Form
    {
        protected ConfirmMessageBox(string messageText, params (string Text, DialogResult Result)[] buttons)
        {
            this.Text = "提示";
            this.Font = new Font("微软雅黑", 10.5F);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(360, 150);
            var lbMessage = new Label { Name = "lbMessage", Text = messageText, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Padding = new Padding(12) };
            var panButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 46, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(8) };
            // RightToLeft flow puts the first added control at the right. Adding in reverse shows
            // the buttons left to right in the given order.
            for (int i = buttons.Length - 1; i >= 0; i--)
            {
                var button = new CustomButtonControl { Name = "btn" + buttons[i].Result, Text = buttons[i].Text, DialogResult = buttons[i].Result, Size = new Size(80, 30) };
                panButtons.Controls.Add(button);
                // Enter presses the first button and Esc the last. With a single button, that
                // button does both.
                if (i == 0) this.AcceptButton = button;
                if (i == buttons.Length - 1) this.CancelButton = button;
            }
            // The Fill label is added before the bottom panel. Docking lays out the last-added
            // control first, so the panel takes the bottom and the label fills what remains.
            this.Controls.Add(lbMessage);
            this.Controls.Add(panButtons);
        }
    }

    public class OkOrNotMessageBox : ConfirmMessageBox
    {
        public OkOrNotMessageBox(string messageText) : base(messageText, ("是", DialogResult.Yes), ("否", DialogResult.No)) { }
    }

    public class OkCancelMessageBox : ConfirmMessageBox
    {
        public OkCancelMessageBox(string messageText) : base(messageText, ("确定", DialogResult.OK), ("取消", DialogResult.Cancel)) { }
    }

    public class YesNoCancelMessageBox : ConfirmMessageBox
    {
        public YesNoCancelMessageBox(string messageText) : base(messageText, ("是", DialogResult.Yes), ("否", DialogResult.No), ("取消", DialogResult.Cancel)) { }
    }
}
