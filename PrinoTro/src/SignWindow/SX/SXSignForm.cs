using System.Drawing;
using System.Windows.Forms;
using PrinoTro.HWApi;
using PrinoTro.Model;
using SignatureCore.Model;

namespace PrinoTro.SignWindow.SX
{
    /// <summary>
    /// 签名窗体：显示签名板上写的笔迹；确定后给出签名图片（透明底）和笔迹记录，
    /// 勾选“捺印指纹”时调用方接着采集指纹
    /// </summary>
    public class SXSignForm : PadForm
    {
        /// <summary>
        /// shown is drawn on white for display. SignatureBitmap gets the same strokes on a
        /// transparent background and is handed to the caller.
        /// </summary>
        readonly PictureBox canvas;
        readonly CheckBox fingerBox;
        readonly Bitmap shown;
        Graphics gra, graSave;
        Point? lastPoint;
        int cachedPressure;

        public SXSignForm(SignViewModel viewModel, SignNoteModel signNote) : this(viewModel, signNote, new Size(640, 300))
        {
        }

        protected SXSignForm(SignViewModel viewModel, SignNoteModel signNote, Size size)
        {
            ViewModel = viewModel;
            SignNote = signNote;
            Text = $"{viewModel.SignPerson?.Name} 签名";
            shown = new Bitmap(size.Width, size.Height);
            // A new Bitmap starts fully transparent, and this one is never cleared to white.
            SignatureBitmap = new Bitmap(size.Width, size.Height);
            gra = Graphics.FromImage(shown);
            graSave = Graphics.FromImage(SignatureBitmap);
            gra.Clear(Color.White);
            // Replays strokes already in the note so reopening continues an earlier signature. It
            // must run after the white clear, or the clear would wipe them.
            HandwritingHelper.Recallwriting(signNote.Signs, ref gra, ref graSave);

            canvas = new PictureBox { Image = shown, Size = size, BorderStyle = BorderStyle.FixedSingle };
            fingerBox = new CheckBox { Text = "捺印指纹", Checked = viewModel.NeedFingerprints, AutoSize = true };
            // Written straight to the view model, so the choice holds even if the form is
            // cancelled.
            fingerBox.CheckedChanged += (s, e) => ViewModel.NeedFingerprints = fingerBox.Checked;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            // The window buttons go through OnKey, so they act exactly like the keys on the pad.
            buttons.Controls.AddRange(new Control[] {
                fingerBox,
                AddButton("确定", (s, e) => OnKey(HWSignApi.KeyConfirm)),
                AddButton("重写", (s, e) => OnKey(HWSignApi.KeyClear)),
                AddButton("取消", (s, e) => OnKey(HWSignApi.KeyCancel)) });
            var body = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true };
            body.Controls.Add(new Label { Text = viewModel.Message, AutoSize = true });
            body.Controls.Add(canvas);
            Controls.Add(body);
            Controls.Add(buttons);
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }

        public SignViewModel ViewModel { get; }

        public SignNoteModel SignNote { get; }

        /// <summary>
        /// 签名图片，透明底黑色笔迹
        /// </summary>
        public Bitmap SignatureBitmap { get; }

        public bool Confirm { get; private set; }

        public bool NeedFingerprints => ViewModel.NeedFingerprints;

        protected override void OnPen(TOUCH_INFO info)
        {
            var point = new Point(info.x, info.y);
            SignModel sign = null;
            // Handwriting may set sign. Only a stroke it sets is recorded in the note.
            HandwritingHelper.Handwriting(lastPoint, point, info, cachedPressure, ref gra, ref graSave, ref sign);
            if (sign != null)
            {
                SignNote.Signs.Add(sign);
            }
            // Pressure 0 is a pen lift. Forgetting the point stops the next touch from being
            // joined to it with a line.
            lastPoint = info.pressure != 0 ? point : (Point?)null;
            cachedPressure = info.pressure;
            canvas.Invalidate();
        }

        protected override void OnKey(int key)
        {
            switch (key)
            {
                case HWSignApi.KeyConfirm:
                    Confirm = true;
                    Finish();
                    break;
                case HWSignApi.KeyClear:
                    // The note is emptied along with both surfaces so the record matches the blank
                    // canvas. Each surface returns to its starting background.
                    SignNote.Signs.Clear();
                    gra.Clear(Color.White);
                    graSave.Clear(Color.Transparent);
                    lastPoint = null;
                    canvas.Invalidate();
                    break;
                case HWSignApi.KeyCancel:
                    Finish();
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // SignatureBitmap is not disposed here, because the caller reads it after the form
                // closes.
                gra.Dispose();
                graSave.Dispose();
                shown.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
