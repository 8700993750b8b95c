using DevExpress.Utils.MVVM;
using DevExpress.XtraEditors;
using DevExpress.XtraRichEdit;
using milefen.Court.Client.Office;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace milefen.Court.Client.Views
{
    /// <summary>
    /// The hearing's documents: the Word summary record or the full transcript, the hearing time and
    /// state, "follow" (auto-scroll), the comments sent from the projection side, the fuzzy-search
    /// panel, and the audio player for listening back. The time is counted once a second.
    /// </summary>
    public class AudioTransformerView : XtraUserControl
    {
        private MVVMContext mvvmContext1;
        private Panel panelTop;
        private Label labDuration;
        private Label labState;
        private CheckBox checkFollow;
        private SimpleButton btnWord;
        private SimpleButton btnFull;
        private WordControl wordControl1;
        private RichEditControl fullEditControl;
        private ListBoxControl listComments;
        private FuzzySearchView fuzzySearchView1;
        private NAudioPlayerControl audioPlayerControl1;
        private Timer timer1;
        private IContainer components = null;

        public AudioTransformerView()
        {
            InitializeComponent();
            if (!this.mvvmContext1.IsDesignMode)
                InitializeBindings();
        }

        void InitializeBindings()
        {
            var fluent = mvvmContext1.OfType<AudioTransformerViewModel>();
            var vm = fluent.ViewModel;
            // Unlike OnUI, this call waits: the caller blocks until the action has run on the UI
            // thread.
            vm.Invoke_Func = action =>
            {
                if (InvokeRequired) Invoke(action); else action();
            };
            // The summary record first: the full transcript and the player both use it.
            vm.InitDocument(wordControl1);
            vm.InitFullEditControl(fullEditControl);
            vm.SetEditContol(audioPlayerControl1);
            fluent.SetBinding(labDuration, l => l.Text, x => x.DurationText);
            fluent.SetBinding(labState, l => l.Text, x => x.StateDescription);
            fluent.SetTrigger(x => x.WordVisible, ShowWord);
            // The checkbox has AutoCheck off, so its tick comes only from IsChecked; a click runs
            // Folow and does not toggle the box itself.
            fluent.SetTrigger(x => x.IsChecked, isChecked => checkFollow.Checked = isChecked);
            // Visibility can change from a worker, so the panel update is marshalled to the UI
            // thread.
            fluent.SetTrigger(x => x.FuzzySearchVisible, visible => OnUI(() => fuzzySearchView1.ShowWords(visible)));
            fluent.BindCommand(checkFollow, x => x.Folow());
            fluent.BindCommand(btnWord, x => x.ShowWord());
            fluent.BindCommand(btnFull, x => x.HideWord());
            vm.Comments.CollectionChanged += (s, e) => OnUI(() =>
            {
                listComments.Items.Clear();
                foreach (var comment in vm.Comments)
                    listComments.Items.Add(comment.CommentPerson + "：" + comment.CommentContent);
                // The comment list takes space only while it has entries.
                listComments.Visible = vm.Comments.Count > 0;
            });
            // The starting value is applied directly, so the right editor is shown before
            // WordVisible first changes.
            ShowWord(vm.WordVisible);
            // The timer starts only after the bindings exist, so it never runs in design mode.
            timer1.Start();
        }

        void OnUI(Action action)
        {
            if (InvokeRequired) BeginInvoke(action); else action();
        }

        void ShowWord(bool wordVisible)
        {
            wordControl1.Visible = wordVisible;
            fullEditControl.Visible = !wordVisible;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // The hearing's clock and autosave start once its transcript file is open; before a
            // hearing is loaded there is no file to save to.
            if (string.IsNullOrEmpty(fullEditControl.Options.DocumentSaveOptions.CurrentFileName)) return;
            // The timer fires about once every 1000 ms; a late tick is not made up.
            mvvmContext1.OfType<AudioTransformerViewModel>().ViewModel.IncreaseDuration();
        }

        /// <summary>A click on a comment places it in the summary record.</summary>
        private void listComments_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected. The list is rebuilt in the order of
            // vm.Comments, so the index matches the comment.
            if (listComments.SelectedIndex >= 0)
                mvvmContext1.OfType<AudioTransformerViewModel>().ViewModel.MarkButtonClick(listComments.SelectedIndex);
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
            this.panelTop = new Panel();
            this.labDuration = new Label();
            this.labState = new Label();
            this.checkFollow = new CheckBox();
            this.btnWord = new SimpleButton();
            this.btnFull = new SimpleButton();
            this.wordControl1 = new WordControl();
            this.fullEditControl = new RichEditControl();
            this.listComments = new ListBoxControl();
            this.fuzzySearchView1 = new FuzzySearchView();
            this.audioPlayerControl1 = new NAudioPlayerControl();
            this.timer1 = new Timer(this.components);
            ((ISupportInitialize)(this.mvvmContext1)).BeginInit();
            this.panelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.btnFull);
            this.panelTop.Controls.Add(this.btnWord);
            this.panelTop.Controls.Add(this.checkFollow);
            this.panelTop.Controls.Add(this.labState);
            this.panelTop.Controls.Add(this.labDuration);
            this.panelTop.Dock = DockStyle.Top;
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(800, 30);
            // 
            // labDuration
            // 
            this.labDuration.Dock = DockStyle.Left;
            this.labDuration.Name = "labDuration";
            this.labDuration.Size = new System.Drawing.Size(80, 30);
            this.labDuration.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labState
            // 
            this.labState.Dock = DockStyle.Left;
            this.labState.Name = "labState";
            this.labState.Size = new System.Drawing.Size(100, 30);
            this.labState.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkFollow
            // 
            this.checkFollow.AutoCheck = false;
            this.checkFollow.Dock = DockStyle.Right;
            this.checkFollow.Name = "checkFollow";
            this.checkFollow.Size = new System.Drawing.Size(80, 30);
            this.checkFollow.Text = "跟随";
            // 
            // btnWord
            // 
            this.btnWord.Dock = DockStyle.Right;
            this.btnWord.Name = "btnWord";
            this.btnWord.Size = new System.Drawing.Size(80, 30);
            this.btnWord.Text = "摘要笔录";
            // 
            // btnFull
            // 
            this.btnFull.Dock = DockStyle.Right;
            this.btnFull.Name = "btnFull";
            this.btnFull.Size = new System.Drawing.Size(80, 30);
            this.btnFull.Text = "全文笔录";
            // 
            // wordControl1
            // 
            this.wordControl1.Dock = DockStyle.Fill;
            this.wordControl1.Name = "wordControl1";
            // 
            // fullEditControl
            // 
            this.fullEditControl.Dock = DockStyle.Fill;
            this.fullEditControl.Name = "fullEditControl";
            this.fullEditControl.Visible = false;
            // 
            // listComments
            // 
            this.listComments.Dock = DockStyle.Right;
            this.listComments.Name = "listComments";
            this.listComments.Size = new System.Drawing.Size(180, 400);
            this.listComments.Visible = false;
            this.listComments.Click += new EventHandler(this.listComments_Click);
            // 
            // fuzzySearchView1
            // 
            this.fuzzySearchView1.Dock = DockStyle.Right;
            this.fuzzySearchView1.Name = "fuzzySearchView1";
            this.fuzzySearchView1.Visible = false;
            // 
            // audioPlayerControl1
            // 
            this.audioPlayerControl1.Dock = DockStyle.Bottom;
            this.audioPlayerControl1.Name = "audioPlayerControl1";
            this.audioPlayerControl1.Size = new System.Drawing.Size(800, 36);
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            // 
            // mvvmContext1
            // 
            this.mvvmContext1.ContainerControl = this;
            this.mvvmContext1.ViewModelType = typeof(AudioTransformerViewModel);
            // 
            // AudioTransformerView
            // 
            this.Controls.Add(this.wordControl1);
            this.Controls.Add(this.fullEditControl);
            this.Controls.Add(this.listComments);
            this.Controls.Add(this.fuzzySearchView1);
            this.Controls.Add(this.audioPlayerControl1);
            this.Controls.Add(this.panelTop);
            this.Name = "AudioTransformerView";
            this.Size = new System.Drawing.Size(800, 600);
            ((ISupportInitialize)(this.mvvmContext1)).EndInit();
            this.panelTop.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
