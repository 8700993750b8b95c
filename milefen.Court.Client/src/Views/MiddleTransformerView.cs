using DevExpress.Utils.MVVM;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace milefen.Court.Client.Views
{
    /// <summary>
    /// Caption strip: the speaker, what is being said and the microphone's voice energy; hidden
    /// while the hearing is not running.
    /// </summary>
    public class MiddleTransformerView : DevExpress.XtraEditors.XtraUserControl
    {
        private MVVMContext mvvmContext1;
        private Label labRoler;
        private Label labContent;
        private ProgressBar voiceBar;
        private IContainer components = null;

        public MiddleTransformerView()
        {
            InitializeComponent();
            if (!this.mvvmContext1.IsDesignMode)
                InitializeBindings();
        }

        void InitializeBindings()
        {
            var fluent = mvvmContext1.OfType<MiddleTransformerViewModel>();
            fluent.SetBinding(labRoler, l => l.Text, x => x.RolerText);
            // The label's Tag carries RolerTag next to the shown role.
            fluent.SetBinding(labRoler, l => l.Tag, x => x.RolerTag);
            fluent.SetBinding(labContent, l => l.Text, x => x.TransformerContent);
            // ProgressBar.Value throws outside Minimum..Maximum, so the energy is clamped; with
            // the default 0..100, 130 shows as 100 and -5 as 0.
            fluent.SetTrigger(x => x.VoiceEnery, v => voiceBar.Value = Math.Max(voiceBar.Minimum, Math.Min(voiceBar.Maximum, v)));
            fluent.SetTrigger(x => x.IsHide, hide => this.Visible = !hide);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.mvvmContext1 = new MVVMContext(this.components);
            this.labRoler = new Label();
            this.labContent = new Label();
            this.voiceBar = new ProgressBar();
            ((ISupportInitialize)(this.mvvmContext1)).BeginInit();
            this.SuspendLayout();
            // 
            // labRoler
            // 
            this.labRoler.Dock = DockStyle.Left;
            this.labRoler.Name = "labRoler";
            this.labRoler.Size = new System.Drawing.Size(90, 40);
            // 
            // voiceBar
            // 
            this.voiceBar.Dock = DockStyle.Left;
            this.voiceBar.Name = "voiceBar";
            this.voiceBar.Size = new System.Drawing.Size(60, 40);
            // 
            // labContent
            // 
            this.labContent.Dock = DockStyle.Fill;
            this.labContent.Name = "labContent";
            // 
            // mvvmContext1
            // 
            this.mvvmContext1.ContainerControl = this;
            this.mvvmContext1.ViewModelType = typeof(MiddleTransformerViewModel);
            // 
            // MiddleTransformerView
            // 
            this.Controls.Add(this.labContent);
            this.Controls.Add(this.voiceBar);
            this.Controls.Add(this.labRoler);
            this.Name = "MiddleTransformerView";
            this.Size = new System.Drawing.Size(600, 40);
            ((ISupportInitialize)(this.mvvmContext1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
