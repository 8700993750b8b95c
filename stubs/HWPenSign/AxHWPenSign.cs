// Stand-in for the Hanwang pen-sign ActiveX control (AxHWPenSignLib.AxHWPenSign, the OCX of the
// external signature pad). There is no pad here: once HWInitialize puts it in pressure mode, it plays
// back the text file that HWPENSIGN_SCRIPT names, one event per line (the format of stubs/SignPad):
//   P x y pressure            a pen sample in control pixels (pressure 0: pen lifted)
//   K confirm|clear|cancel    a key pressed on the pad
//   # ...                     a comment
// The strokes are drawn into the signature image. "confirm" and "cancel" post the OCX's messages
// (0x7FFE signed, 0x7FFD cancelled) to the window HWSetExtWndHandle named, and the playback waits for
// the next HWInitialize, which goes on from the following line. Without a script there is no pad.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace AxHWPenSignLib
{
    public class AxHWPenSign : Control, ISupportInitialize
    {
        const int HW_eOk = 0, HW_eDeviceNotFound = -1, CompleteMsg = 0x7FFE, CancelMsg = 0x7FFD;
        static readonly MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
        IntPtr extWnd;
        StreamReader script;
        Bitmap ink;
        bool capturing, inked;
        Point last;
        int lastPressure;

        /// <summary>The OCX's saved properties; the stand-in keeps none.</summary>
        public AxHost.State OcxState { get; set; }

        public void BeginInit() { }
        public void EndInit() { }

        public int HWSetExtWndHandle(int hWnd)
        {
            extWnd = new IntPtr(hWnd);
            return HW_eOk;
        }

        /// <summary>Enters pressure mode with a clean pad and plays the script on from where it stopped.</summary>
        public int HWInitialize()
        {
            if (script == null)
            {
                var path = Environment.GetEnvironmentVariable("HWPENSIGN_SCRIPT");
                if (string.IsNullOrEmpty(path) || !File.Exists(path)) return HW_eDeviceNotFound;
                script = new StreamReader(path);
            }
            HWClearPenSign();
            capturing = true;
            (SynchronizationContext.Current ?? new SynchronizationContext()).Post(_ => Play(), null);
            return HW_eOk;
        }

        public int HWFinalize()
        {
            capturing = false;
            return HW_eOk;
        }

        public int HWClearPenSign()
        {
            ink?.Dispose();
            ink = new Bitmap(Math.Max(Width, 1), Math.Max(Height, 1));
            using (var g = Graphics.FromImage(ink)) g.Clear(Color.White);
            inked = false;
            lastPressure = 0;
            return HW_eOk;
        }

        /// <summary>The signature as a Base64 PNG (whatever format is asked); empty when nothing was written.</summary>
        public string HWGetBase64Stream(int format)
        {
            if (!inked) return string.Empty;
            using (var ms = new MemoryStream())
            {
                ink.Save(ms, ImageFormat.Png);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        void Play()
        {
            string line;
            while (capturing && (line = script.ReadLine()) != null)
            {
                var f = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 0 || f[0].StartsWith("#")) continue;
                if (f[0] == "P" && f.Length == 4)
                    Pen(new Point(int.Parse(f[1]), int.Parse(f[2])), int.Parse(f[3]));
                else if (f[0] == "K" && f.Length == 2 && f[1] == "clear")
                    HWClearPenSign();
                else if (f[0] == "K" && f.Length == 2 && (f[1] == "confirm" || f[1] == "cancel"))
                {
                    Post(f[1] == "confirm" ? CompleteMsg : CancelMsg);
                    return;
                }
            }
        }

        void Pen(Point p, int pressure)
        {
            if (pressure > 0 && lastPressure > 0)
            {
                using (var g = Graphics.FromImage(ink))
                using (var pen = new Pen(Color.Black, 1 + pressure / 256f))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    g.DrawLine(pen, last, p);
                }
                inked = true;
            }
            last = p;
            lastPressure = pressure;
        }

        /// <summary>Hands the message to the registered window's WndProc, as PostMessage would.</summary>
        void Post(int msg)
        {
            var target = Control.FromHandle(extWnd);
            if (target != null)
                wndProc.Invoke(target, new object[] { Message.Create(extWnd, msg, IntPtr.Zero, IntPtr.Zero) });
        }
    }
}
