using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PrinoTro.HWApi;
using PrinoTro.Log;

namespace PrinoTro.SignWindow
{
    /// <summary>
    /// 指纹窗体：选择手指，在签名板上按压指纹；确定后给出捺印了指纹的签名图片（无签名时为指纹图片）和指纹特征。
    /// 重新采集、取消由 Replace、Cancel 告知调用方
    /// </summary>
    public class ZWForm : PadForm
    {
        readonly Bitmap signature;
        readonly ComboBox fingerList;
        readonly PictureBox fingerBox;
        Bitmap fingerImage;

        public ZWForm(Bitmap signature, int? finger)
        {
            this.signature = signature;
            Text = "采集指纹";
            fingerList = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 120 };
            // The generic name at index 0 is skipped, so list index i is finger number i + 1.
            fingerList.Items.AddRange(FingerForm.FingerNames.Skip(1).ToArray());
            // A null or out-of-range finger leaves nothing selected, and Finger stays null.
            if (finger >= 1 && finger <= 10)
            {
                fingerList.SelectedIndex = finger.Value - 1;
            }
            fingerList.SelectedIndexChanged += (s, e) => PlayAudioHelper.PlayFinger(Finger ?? 0);
            fingerBox = new PictureBox { Size = new Size(200, 240), SizeMode = PictureBoxSizeMode.Zoom, BorderStyle = BorderStyle.FixedSingle };
            var body = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true };
            if (signature != null)
            {
                // Width is capped at 480 px. Zoom fits the signature into the box without
                // distorting it.
                body.Controls.Add(new PictureBox { Image = signature, Size = new Size(Math.Min(signature.Width, 480), 240), SizeMode = PictureBoxSizeMode.Zoom, BorderStyle = BorderStyle.FixedSingle });
            }
            body.Controls.Add(fingerBox);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            buttons.Controls.AddRange(new Control[] {
                new Label { Text = "手指", AutoSize = true }, fingerList,
                AddButton("确定", (s, e) => OnKey(HWSignApi.KeyConfirm)),
                AddButton("重新采集", (s, e) => OnKey(HWSignApi.KeyClear)),
                AddButton("取消", (s, e) => OnKey(HWSignApi.KeyCancel)) });
            Controls.Add(body);
            Controls.Add(buttons);
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Shown += (s, e) => PlayAudioHelper.PlayFinger(Finger ?? 0);
        }

        /// <summary>
        /// 手指：1-5 左手拇指至小指，6-10 右手拇指至小指；未选择为 null
        /// </summary>
        public int? Finger => fingerList.SelectedIndex < 0 ? (int?)null : fingerList.SelectedIndex + 1;

        public bool Cancel { get; private set; }

        public bool Replace { get; private set; }

        /// <summary>
        /// 指纹特征，base64
        /// </summary>
        public string FingerFeatures { get; private set; }

        /// <summary>
        /// 捺印了指纹的签名图片；只采集指纹时为指纹图片
        /// </summary>
        public Bitmap SignatureBitmap { get; private set; }

        public void CloseForm()
        {
            Finish();
        }

        protected override void OnFinger()
        {
            int width = 0, height = 0, length = 0;
            // 1 MiB for the grey image and 4 KiB for features. The native side is told each size.
            var pixels = new byte[1024 * 1024];
            var features = new byte[4096];
            // Features are read only if the image succeeded. On the first failure the error is
            // logged and the earlier fingerprint, if any, stays.
            int ret = HWSignApi.GetFingerImage(pixels, pixels.Length, ref width, ref height);
            if (ret == 0)
            {
                ret = HWSignApi.GetFingerFeatures(features, features.Length, ref length);
            }
            if (ret != 0)
            {
                var message = new System.Text.StringBuilder();
                HWSignApi.GetErrorMessage(ret, message);
                LogHelper.Error(GetType().FullName, "读取指纹失败：" + message);
                return;
            }
            // The old image is disposed before the box gets the new one. Both steps run on the UI
            // thread, so no paint happens in between.
            fingerImage?.Dispose();
            fingerImage = ToInk(pixels, width, height);
            // Only the first length bytes reported by the pad are features; the rest of the buffer
            // is ignored.
            FingerFeatures = Convert.ToBase64String(features, 0, length);
            fingerBox.Image = fingerImage;
            PlayAudioHelper.PlaySuccess(Finger ?? 0);
        }

        protected override void OnKey(int key)
        {
            switch (key)
            {
                case HWSignApi.KeyConfirm:
                    // 未按压指纹时不能确定
                    if (fingerImage == null) return;
                    // Stamp builds a new bitmap, so the signature passed in is not changed.
                    SignatureBitmap = Stamp(signature, fingerImage);
                    Finish();
                    break;
                case HWSignApi.KeyClear:
                    // The caller reads Replace and starts the collection again.
                    Replace = true;
                    Finish();
                    break;
                case HWSignApi.KeyCancel:
                    Cancel = true;
                    Finish();
                    break;
            }
        }

        /// <summary>
        /// 灰度指纹转为红色印泥效果：越黑越不透明
        /// </summary>
        static Bitmap ToInk(byte[] gray, int width, int height)
        {
            // gray must hold at least width × height bytes, one per pixel in row order. Gray 0
            // (black) gives alpha 255, fully opaque. Gray 255 (white) gives alpha 0, invisible.
            var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            var argb = new int[width * height];
            for (int i = 0; i < argb.Length; i++)
            {
                // 255 − gray fills the top byte. Values of 128 and above set the int's sign bit,
                // which is still the intended ARGB value.
                argb[i] = ((255 - gray[i]) << 24) | 0xC00000;
            }
            var data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            // Copying width × height ints as one block works because a 32bpp row is exactly width
            // × 4 bytes, with no padding.
            Marshal.Copy(argb, 0, data.Scan0, argb.Length);
            bitmap.UnlockBits(data);
            return bitmap;
        }

        /// <summary>
        /// 把指纹按在签名右侧，高为签名高的五分之四
        /// </summary>
        static Bitmap Stamp(Bitmap signature, Bitmap finger)
        {
            if (signature == null)
            {
                // A copy, so the result does not depend on fingerImage, which the form disposes
                // when a new print replaces it.
                return new Bitmap(finger);
            }
            var result = new Bitmap(signature);
            using (var g = Graphics.FromImage(result))
            {
                // Signature 640×300 gives height 240. A 200×250 finger gives width 200 × 240 / 250
                // = 192, drawn at x 448, y 30. Integer division truncates.
                int height = signature.Height * 4 / 5, width = finger.Width * height / finger.Height;
                g.DrawImage(finger, new Rectangle(signature.Width - width, (signature.Height - height) / 2, width, height));
            }
            return result;
        }
    }
}
