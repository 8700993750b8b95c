using DevExpress.Utils.MVVM;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using milefen.Court.Client.Infrastructure.Controls;
using milefen.Court.Client.Service;
using milefen.Court.Client.Service.Entity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace milefen.Court.Client.Views
{
    /// <summary>
    /// The settings dialog (设置 → 系统设置): the mode and the record's switches, the three announcements and
    /// their speed, and a row per microphone (MicrophoneEdit: its name and language); 保存 saves them all.
    /// </summary>
    public class SettingsView : Form
    {
        private MVVMContext mvvmContext1;
        private DXValidationProvider dxValidationProvider1;
        private CheckBox checkLearning;
        private CheckBox checkPgs;
        private CheckBox checkAutoSave;
        private NumericUpDown numSaveInterval;
        private CheckBox checkMerge;
        private CheckBox checkSelection;
        private CheckBox checkMouseCopy;
        private TextBox textTrailRules;
        private TextBox textWitnessesArrived;
        private TextBox textJugeArrived;
        private NumericUpDown numSpeak;
        private FlowLayoutPanel panelMics;
        private SimpleButton btnSave;
        private IContainer components = null;

        public SettingsView()
        {
            InitializeComponent();
            // CenterParent only takes effect when the dialog is shown modally with an owner.
            StartPosition = FormStartPosition.CenterParent;
            if (!this.mvvmContext1.IsDesignMode)
                InitializeBindings();
        }

        void InitializeBindings()
        {
            var fluent = mvvmContext1.OfType<SettingsViewModel>();
            fluent.SetBinding(checkLearning, c => c.Checked, x => x.Learning);
            fluent.SetBinding(checkPgs, c => c.Checked, x => x.Pgs);
            fluent.SetBinding(checkAutoSave, c => c.Checked, x => x.AutoSave);
            // NumericUpDown.Value is a decimal limited to 1..60 here. A view-model value outside
            // that range throws ArgumentOutOfRangeException when pushed to the control.
            fluent.SetBinding(numSaveInterval, n => n.Value, x => x.SaveInterval);
            fluent.SetBinding(checkMerge, c => c.Checked, x => x.Merge);
            fluent.SetBinding(checkSelection, c => c.Checked, x => x.KeepSelection);
            fluent.SetBinding(checkMouseCopy, c => c.Checked, x => x.MouseCopy);
            fluent.SetBinding(textTrailRules, t => t.Text, x => x.TrailRules);
            fluent.SetBinding(textWitnessesArrived, t => t.Text, x => x.WitnessesArrived);
            fluent.SetBinding(textJugeArrived, t => t.Text, x => x.JugeArrived);
            // Limited to 0..10. The same range rule applies as for the save interval.
            fluent.SetBinding(numSpeak, n => n.Value, x => x.Speak);
            fluent.SetTrigger(x => x.Microphones, ShowMicrophones);
            // Init runs after every binding and the trigger are set, so the values it loads reach
            // the controls and the microphone rows get built.
            fluent.ViewModel.Init();
        }

        /// <summary>A row per microphone; an English one offers English, any other Uyghur, besides Mandarin.</summary>
        void ShowMicrophones(IList<Microphone> mics)
        {
            var vm = mvvmContext1.OfType<SettingsViewModel>().ViewModel;
            foreach (var mic in mics)
            {
                var row = new MicrophoneEdit(mic, dxValidationProvider1);
                // A microphone with no stored language leaves language null, which takes the 1
                // branch below.
                vm.Languages.TryGetValue(mic.MicId, out var language);
                row.UpdataItem(language == MicLanguageType.english.ToString() ? 6 : 1, language);
                // The row's Tag is cast to string and passed with the new name to Rename.
                row.MicNameChanged += (s, e) => vm.Rename((string)e.Data.Tag, e.Data.Text);
                panelMics.Controls.Add(row);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Each GetMicLanguage result needs at least two elements: [0] is the key and [1] is
            // the value. Two rows with the same key make ToDictionary throw, so nothing is saved
            // and the dialog stays open.
            var languages = panelMics.Controls.OfType<MicrophoneEdit>().Select(row => row.GetMicLanguage()).ToDictionary(l => l[0], l => l[1]);
            mvvmContext1.OfType<SettingsViewModel>().ViewModel.Save(languages);
            // Save is not awaited. The dialog closes as soon as it returns.
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private static CheckBox Check(string name, string text, int x, int y) =>
            new CheckBox { Name = name, Text = text, Location = new System.Drawing.Point(x, y), Size = new System.Drawing.Size(200, 24) };

        /// <summary>
        /// BroadcastManager.MaxLength caps how much text can be typed into each announcement.
        /// </summary>
        private static TextBox Announcement(string name, int y) =>
            new TextBox { Name = name, Multiline = true, MaxLength = BroadcastManager.MaxLength, Location = new System.Drawing.Point(100, y), Size = new System.Drawing.Size(330, 50) };

        private static Label Caption(string text, int x, int y) =>
            new Label { Text = text, Location = new System.Drawing.Point(x, y), Size = new System.Drawing.Size(85, 24) };

        private void InitializeComponent()
        {
            this.components = new Container();
            this.mvvmContext1 = new MVVMContext(this.components);
            this.dxValidationProvider1 = new DXValidationProvider();
            this.components.Add(this.dxValidationProvider1);
            ((ISupportInitialize)(this.mvvmContext1)).BeginInit();
            this.SuspendLayout();
            // 
            // 识别模式与笔录
            // 
            this.checkLearning = Check("checkLearning", "学习模式（不选为熟练模式）", 15, 10);
            this.checkPgs = Check("checkPgs", "实时显示中间结果", 15, 38);
            this.checkAutoSave = Check("checkAutoSave", "自动保存", 15, 66);
            this.numSaveInterval = new NumericUpDown { Name = "numSaveInterval", Minimum = 1, Maximum = 60, Location = new System.Drawing.Point(330, 66), Size = new System.Drawing.Size(60, 24) };
            this.checkMerge = Check("checkMerge", "删除时合并发言人", 15, 94);
            this.checkSelection = Check("checkSelection", "不改动实时转写中的选中内容", 230, 94);
            this.checkMouseCopy = Check("checkMouseCopy", "实时转写可用鼠标复制", 230, 38);
            // 
            // 语音播报
            // 
            this.textTrailRules = Announcement("textTrailRules", 130);
            this.textWitnessesArrived = Announcement("textWitnessesArrived", 185);
            this.textJugeArrived = Announcement("textJugeArrived", 240);
            this.numSpeak = new NumericUpDown { Name = "numSpeak", Minimum = 0, Maximum = 10, Location = new System.Drawing.Point(100, 296), Size = new System.Drawing.Size(60, 24) };
            // 
            // 话筒
            // 
            this.panelMics = new FlowLayoutPanel { Name = "panelMics", FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true,
                Location = new System.Drawing.Point(15, 330), Size = new System.Drawing.Size(415, 130) };
            // 
            // btnSave
            // 
            this.btnSave = new SimpleButton { Name = "btnSave", Text = "保存", Location = new System.Drawing.Point(330, 470), Size = new System.Drawing.Size(100, 26) };
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // mvvmContext1
            // 
            this.mvvmContext1.ContainerControl = this;
            this.mvvmContext1.ViewModelType = typeof(SettingsViewModel);
            // 
            // SettingsView
            // 
            this.ClientSize = new System.Drawing.Size(445, 510);
            this.Controls.AddRange(new Control[] { this.checkLearning, this.checkPgs, this.checkAutoSave, Caption("间隔（分钟）", 240, 68), this.numSaveInterval,
                this.checkMerge, this.checkSelection, this.checkMouseCopy, Caption("庭审纪律", 15, 130), this.textTrailRules, Caption("证人到庭", 15, 185),
                this.textWitnessesArrived, Caption("法官入庭", 15, 240), this.textJugeArrived, Caption("播报语速", 15, 298), this.numSpeak, this.panelMics, this.btnSave });
            this.Name = "SettingsView";
            this.Text = "系统设置";
            ((ISupportInitialize)(this.mvvmContext1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
