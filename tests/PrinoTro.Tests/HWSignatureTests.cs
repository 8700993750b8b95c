using System;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using PrinoTro.Model;
using SignatureCore.Enum;
using SignatureCore.Model;
using Xunit;

// The pad and the UKey stand-ins keep one device state per process, and the dialogs share one display.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrinoTro.Tests
{
    /// <summary>
    /// The pad stand-in plays back the script that HWPAD_SCRIPT names; the UKey stand-in is the folder HWUKEY_DIR names.
    /// </summary>
    public class HWSignatureTests : IDisposable
    {
        /// <summary>
        /// Each line is a pen point as x, y, pressure. The test expects these five points to give
        /// three segments, the last point having pressure 0. Segment 1 runs from (120,100) to
        /// (200,180).
        /// </summary>
        static readonly string[] Strokes = { "P 40 150 300", "P 120 100 500", "P 200 180 900", "P 280 120 600", "P 280 120 0" };
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder, and
        /// Dispose deletes it.
        /// </summary>
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "prinotro-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            // Environment variables are process-wide. Clearing them keeps the next test from
            // reading this test's script, device setting or key folder.
            foreach (var name in new[] { "HWPAD_SCRIPT", "HWPAD_DEVICE", "HWUKEY_DIR" })
            {
                Environment.SetEnvironmentVariable(name, null);
            }
            Directory.Delete(dir, true);
        }

        void Script(params string[] lines)
        {
            // The file is written before the variable points at it, so the pad never finds a
            // half-written script.
            File.WriteAllLines(Path.Combine(dir, "pad.txt"), lines);
            Environment.SetEnvironmentVariable("HWPAD_SCRIPT", Path.Combine(dir, "pad.txt"));
        }

        /// <summary>A 120x160 greyscale fingerprint: concentric ridges.</summary>
        void Fingerprint()
        {
            var pixels = new byte[120 * 160];
            for (int y = 0; y < 160; y++)
                for (int x = 0; x < 120; x++)
                    pixels[y * 120 + x] = (byte)(128 + 127 * Math.Sin(Math.Sqrt((x - 60) * (x - 60) + (y - 80) * (y - 80)) / 2));
            using (var file = File.Create(Path.Combine(dir, "finger.pgm")))
            {
                // Binary PGM header: P5, width 120, height 160, maximum 255, then rows from top to
                // bottom.
                var header = Encoding.ASCII.GetBytes("P5\n120 160\n255\n");
                file.Write(header, 0, header.Length);
                file.Write(pixels, 0, pixels.Length);
            }
        }

        void UKey(string pin)
        {
            foreach (var name in new[] { "sign.cer", "sign.key" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UKey", name), Path.Combine(dir, name));
            }
            File.WriteAllText(Path.Combine(dir, "pin"), pin);
            Environment.SetEnvironmentVariable("HWUKEY_DIR", dir);
        }

        static Bitmap Png(string base64)
        {
            var bytes = Convert.FromBase64String(base64);
            // Checks the PNG signature first, so output in any other format fails here rather than
            // inside Bitmap.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, new[] { bytes[0], bytes[1], bytes[2], bytes[3] });
            return new Bitmap(new MemoryStream(bytes));
        }

        [Fact]
        public void LocalPadSigningReturnsThePngOfTheStrokesAndTheStrokeNotes()
        {
            // The "K confirm" after the last point ends the signing.
            Script(Strokes[0], Strokes[1], Strokes[2], Strokes[3], Strokes[4], "K confirm");
            var pad = new HWSignature();
            Assert.Equal((int)EnumConst.SuccessCode, pad.OpenDevice().ResultCode);

            var result = pad.Sign(new SignViewModel(SignWindowType.SXNoFinger, false, new PersonInfo { Name = "张三" }, "请用签名笔在签名板上签字！"));
            pad.CloseDevice();

            Assert.Equal(0, result.ResultCode);
            using (var image = Png(result.Data.SignImage))
            {
                // (160,140) lies midway along the segment from (120,100) to (200,180). (10,10) is
                // far from every stroke and must stay transparent.
                Assert.True(image.GetPixel(160, 140).A > 0);
                Assert.Equal(0, image.GetPixel(10, 10).A);
            }
            var note = (SignNoteModel)new DataContractJsonSerializer(typeof(SignNoteModel)).ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(result.Data.SignData)));
            Assert.Equal(3, note.Signs.Count);
            Assert.Equal(new Point(120, 100), note.Signs[1].Pt1);
            Assert.Equal(new Point(200, 180), note.Signs[1].Pt2);
            Assert.Equal(4.5f, note.Signs[1].Pressure);
        }

        [Fact]
        public void UnpluggedPadReportsTheErrorAndSignsNothing()
        {
            // "none" makes the pad report that no device is attached.
            Environment.SetEnvironmentVariable("HWPAD_DEVICE", "none");
            var pad = new HWSignature();

            var open = pad.OpenDevice();
            Assert.Equal((int)EnumConst.ErrorCode, open.ResultCode);
            Assert.Equal("开启设备失败:未检测到签名设备", open.ErrorMessage);
            Assert.Equal("设备未正确连接电脑或不正常工作：未检测到签名设备", pad.DeviceDetection().ErrorMessage);
            var sign = pad.Sign(new SignViewModel(SignWindowType.SXNoFinger, false, new PersonInfo { Name = "张三" }, ""));
            // Sign reports -1 here, not one of the EnumConst codes checked above.
            Assert.Equal(-1, sign.ResultCode);
            Assert.Equal("未获取到手写签字", sign.ErrorMessage);
        }

        [Fact]
        public void ClientSigningWithFingerprintCapturesAgainWhenNoFingerIsChosen()
        {
            Fingerprint();
            // Sign and confirm; at the fingerprint: capture again, confirm the prompt, press, confirm.
            Script(Strokes[0], Strokes[1], Strokes[2], Strokes[3], Strokes[4], "K confirm", "K clear", "K confirm", "F finger.pgm", "K confirm");
            var window = new HWSignatureWindow();
            window.OpenDevice();
            window.ViewModel = new SignViewModel(SignWindowType.手写签名, true, new PersonInfo { Name = "李四" }, "请用签名笔在签名板上签字！");

            var image = window.ShowWindow();
            window.CloseDevice();

            Assert.NotNull(image);
            // No finger was chosen, so Finger stays null while the features are still captured.
            Assert.Null(window.Finger);
            Assert.NotEmpty(window.FingerFeatures);
            Assert.Equal(3, window.SignNote.Signs.Count);
            Assert.True(image.GetPixel(160, 140).A > 0);
            Assert.Equal(0, image.GetPixel(10, 10).A);
            Assert.True(image.GetPixel(image.Width - 20, image.Height / 2).R > 0, "the fingerprint is stamped at the right");
        }

        [Fact]
        public void FingerReturnsThePictureAndFeaturesOfThatFinger()
        {
            Fingerprint();
            Script("F finger.pgm", "K confirm");
            var pad = new HWSignature();
            pad.OpenDevice();

            // The finger number passed in must come back unchanged in the result.
            var result = pad.Finger(7);
            pad.CloseDevice();

            Assert.Equal(0, result.ResultCode);
            Assert.Equal(7, result.Data.Finger);
            Assert.NotEmpty(Convert.FromBase64String(result.Data.FingerFeatures));
            using (var image = Png(result.Data.FingerImage))
            {
                Assert.Equal(new Size(120, 160), image.Size);
                Assert.True(image.GetPixel(63, 80).A < 10, "a valley");
                // Grey ≈ 255 at (63,80) must give alpha < 10, and grey ≈ 4 at (69,80) must give
                // alpha > 200, so dark pixels come out opaque.
                Assert.True(image.GetPixel(69, 80).A > 200, "a ridge");
            }
        }

        [Fact]
        public void UKeyGivesItsCertificateAndSignsData()
        {
            UKey("<UKEY_PIN>");
            var pad = new HWSignature();

            var cert = pad.GetcertInfo();
            var signed = pad.SignData("庭审笔录");

            Assert.Equal(0, cert.ResultCode);
            var certificate = new X509Certificate2(Convert.FromBase64String(cert.Data));
            Assert.Contains("PrinoTro UKey stand-in", certificate.Subject);
            Assert.Equal(0, signed.ResultCode);
            using (var rsa = certificate.GetRSAPublicKey())
            {
                // The signature must verify against the certificate's key as SHA-256 with PKCS#1
                // v1.5 over the UTF-8 bytes.
                Assert.True(rsa.VerifyData(Encoding.UTF8.GetBytes("庭审笔录"), Convert.FromBase64String(signed.Data), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
            }
        }

        [Fact]
        public void UKeyIsReleasedAfterAFailedStep()
        {
            UKey("123456");
            var pad = new HWSignature();

            // After a wrong PIN the key must be released: once the pin file is corrected, the same
            // instance signs.
            Assert.Equal("登录Ukey失败：PIN码错误", pad.GetcertInfo().ErrorMessage);
            File.WriteAllText(Path.Combine(dir, "pin"), "<UKEY_PIN>");
            Assert.Equal(0, pad.SignData("庭审笔录").ResultCode);
        }
    }
}
