// Stand-in for DevExpress.XtraSplashScreen and DevExpress.XtraWaitForm (DevExpress WinForms splash
// screens): SplashScreenManager shows a wait form (a small window with a caption and a description
// over its parent) and closes it again; WaitForm is that window.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraWaitForm
{
    [DesignerCategory("")]
    public class WaitForm : XtraEditors.XtraForm
    {
        readonly Label caption = new Label { Dock = DockStyle.Top, Height = 24, Font = new Font(Control.DefaultFont, FontStyle.Bold), Text = "请稍候" };
        readonly Label description = new Label { Dock = DockStyle.Fill, Text = "加载中…" };

        public WaitForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Size = new Size(240, 64);
            Padding = new Padding(10);
            Controls.Add(description);
            Controls.Add(caption);
        }

        public virtual void SetCaption(string text) => caption.Text = text;
        public virtual void SetDescription(string text) => description.Text = text;
    }
}

namespace DevExpress.XtraSplashScreen
{
    using DevExpress.XtraWaitForm;

    [DesignerCategory("")]
    public class SplashScreenManager : Component
    {
        readonly Form parent;
        readonly Type formType;
        WaitForm form;

        public SplashScreenManager() { }
        /// <summary>
        /// useFadeIn and useFadeOut are ignored, and the form runs on the parent's thread;
        /// DevExpress fades it when asked and shows it on a thread of its own.
        /// </summary>
        public SplashScreenManager(Form parentForm, Type splashFormType, bool useFadeIn, bool useFadeOut)
        {
            parent = parentForm;
            formType = splashFormType;
        }

        public bool IsSplashFormVisible => form != null && !form.IsDisposed && form.Visible;

        /// <summary>Shows the wait form centred over the parent (on the parent's thread).</summary>
        public void ShowWaitForm() => OnParent(() =>
        {
            if (IsSplashFormVisible) return;
            form = (formType != null && typeof(WaitForm).IsAssignableFrom(formType) ? (WaitForm)Activator.CreateInstance(formType) : new WaitForm());
            var bounds = parent != null ? parent.Bounds : Screen.PrimaryScreen.WorkingArea;
            form.Location = new Point(bounds.Left + (bounds.Width - form.Width) / 2, bounds.Top + (bounds.Height - form.Height) / 2);
            if (parent != null) form.Show(parent); else form.Show();
        });

        public void CloseWaitForm() => OnParent(() => { form?.Close(); form?.Dispose(); form = null; });
        public void SetWaitFormCaption(string caption) => OnParent(() => form?.SetCaption(caption));
        public void SetWaitFormDescription(string description) => OnParent(() => form?.SetDescription(description));

        void OnParent(Action action)
        {
            if (parent != null && parent.IsHandleCreated && parent.InvokeRequired) parent.Invoke(action);
            else action();
        }
    }
}
