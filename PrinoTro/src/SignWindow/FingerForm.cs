using System.Drawing;
using System.Windows.Forms;
using PrinoTro.HWApi;

namespace PrinoTro.SignWindow
{
    /// <summary>
    /// 重新采集前的提示：告诉签名人按哪个手指，按确定（窗体上或签名板上）继续
    /// </summary>
    public class FingerForm : PadForm
    {
        /// <summary>
        /// 手指名称，下标为手指编号（0 未指定）
        /// </summary>
        internal static readonly string[] FingerNames = { "手指", "左手拇指", "左手食指", "左手中指", "左手无名指", "左手小指", "右手拇指", "右手食指", "右手中指", "右手无名指", "右手小指" };

        public FingerForm(int finger)
        {
            Text = "重新采集指纹";
            // Out-of-range numbers, including 0 and negatives, use the generic name at index 0, so
            // the array is never indexed past 10.
            var name = finger >= 1 && finger <= 10 ? FingerNames[finger] : FingerNames[0];
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, Padding = new Padding(20) };
            panel.Controls.Add(new Label { Text = $"请抬起手指，再按压{name}", AutoSize = true, Font = new Font(Font.FontFamily, 14) });
            panel.Controls.Add(AddButton("确定", (s, e) => Finish()));
            Controls.Add(panel);
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Shown += (s, e) => PlayAudioHelper.PlayProceed();
        }

        /// <summary>
        /// Only the pad's confirm key continues. The clear and cancel keys are ignored on this
        /// prompt.
        /// </summary>
        protected override void OnKey(int key)
        {
            if (key == HWSignApi.KeyConfirm) Finish();
        }
    }
}
