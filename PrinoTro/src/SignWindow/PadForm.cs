using System;
using System.Windows.Forms;
using PrinoTro.HWApi;

namespace PrinoTro.SignWindow
{
    /// <summary>
    /// 签批窗体的共同部分：窗体显示后定时读取签名板上的笔迹、按键和指纹，窗体结束后不再读取
    /// </summary>
    public class PadForm : Form
    {
        /// <summary>
        /// A Windows Forms timer fires on the UI thread, so the On* handlers can touch controls
        /// directly.
        /// </summary>
        readonly Timer timer = new Timer { Interval = 20 };
        bool finished;

        protected PadForm()
        {
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            timer.Tick += (s, e) => ReadPad();
            // Nothing is read from the pad until the form is shown.
            Shown += (s, e) => timer.Start();
            FormClosed += (s, e) => finished = true;
        }

        void ReadPad()
        {
            var info = new TOUCH_INFO();
            int key = 0, ev;
            // Drains all pending events each tick. It stops on 0 (no event), on a negative error
            // code, or as soon as a handler finishes the form, so no later event reaches a closed
            // form.
            while (!finished && (ev = HWSignApi.ReadPadEvent(ref info, ref key)) > 0)
            {
                if (ev == HWSignApi.EventPen) OnPen(info);
                else if (ev == HWSignApi.EventKey) OnKey(key);
                else if (ev == HWSignApi.EventFinger) OnFinger();
            }
        }

        protected virtual void OnPen(TOUCH_INFO info) { }

        protected virtual void OnKey(int key) { }

        protected virtual void OnFinger() { }

        /// <summary>
        /// 结束窗体：停止读取签名板并关闭
        /// </summary>
        protected void Finish()
        {
            finished = true;
            timer.Stop();
            // Close only while shown. Finish may run before Show or after closing, and setting
            // finished already stops a read in progress.
            if (Visible) Close();
        }

        protected Button AddButton(string text, EventHandler click)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += click;
            return button;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
