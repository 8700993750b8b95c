using DevExpress.Utils.MVVM;
using DevExpress.XtraEditors;
using milefen.Court.Client.Service.Entity;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace milefen.Court.Client.Views
{
    /// <summary>
    /// One vocabulary of the case, person or place names (HotwordsType): add, and per word insert
    /// (double-click), edit or delete. Words the training found are marked.
    /// </summary>
    public class ForeverPersonalityConfigView : XtraUserControl
    {
        private MVVMContext mvvmContext1;
        private Label labTitle;
        private TextEdit textWord;
        private SimpleButton btnAdd;
        private ListBoxControl listHotWords;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem menuChange;
        private ToolStripMenuItem menuRemove;
        private IContainer components = null;

        public ForeverPersonalityConfigView()
        {
            InitializeComponent();
            if (!this.mvvmContext1.IsDesignMode)
                InitializeBindings();
        }

        /// <summary>
        /// Read from the context on each use rather than cached.
        /// </summary>
        ForeverPersonalityConfigViewModel ViewModel => mvvmContext1.OfType<ForeverPersonalityConfigViewModel>().ViewModel;

        /// <summary>Which vocabulary this view holds.</summary>
        public EnumHelper.HotwordsEunmType HotwordsType
        {
            get { return ViewModel.EnumType; }
            set
            {
                ViewModel.EnumType = value;
                labTitle.Text = EnumHelper.GetDescription(value);
            }
        }

        void InitializeBindings()
        {
            var fluent = mvvmContext1.OfType<ForeverPersonalityConfigViewModel>();
            fluent.SetBinding(textWord, e => e.Text, x => x.WordText);
            fluent.ViewModel.CollectionChanged += (s, e) => OnUI(RefreshList);
            // Titles the view for the view model's own type until HotwordsType is assigned.
            labTitle.Text = EnumHelper.GetDescription(fluent.ViewModel.EnumType);
        }

        void OnUI(Action action)
        {
            if (InvokeRequired) BeginInvoke(action); else action();
        }

        void RefreshList()
        {
            listHotWords.Items.Clear();
            // Rows follow HotWords in order, so a row's index is its word's index there;
            // SelectedWord relies on this. Words the training found get the "（自动）" suffix in the
            // row only.
            foreach (var word in ViewModel.HotWords)
                listHotWords.Items.Add(word.IsAuto ? word.Hotword + "（自动）" : word.Hotword);
        }

        /// <summary>The word under the selected row, or null.</summary>
        string SelectedWord => listHotWords.SelectedIndex >= 0 && listHotWords.SelectedIndex < ViewModel.HotWords.Count
            ? ViewModel.HotWords[listHotWords.SelectedIndex].Hotword : null;

        private async void btnAdd_Click(object sender, EventArgs e)
        {
            // The box is cleared before the await, so it is empty while Add runs.
            var text = textWord.Text.Trim();
            textWord.Text = string.Empty;
            // In an async void handler, an exception from Add reaches the UI thread's
            // unhandled-exception handling.
            await ViewModel.Add(text);
        }

        private void listHotWords_DoubleClick(object sender, EventArgs e)
        {
            if (SelectedWord != null) ViewModel.InsertHotWord(SelectedWord);
        }

        /// <summary>The selected word becomes the text in the box.</summary>
        private async void menuChange_Click(object sender, EventArgs e)
        {
            var old = SelectedWord;
            var text = textWord.Text.Trim();
            // Changed only when a word is selected and CheckHotWord returns no message; the box
            // keeps its text, unlike after Add.
            if (old != null && string.IsNullOrEmpty(ViewModel.CheckHotWord(text, false, old)))
                await ViewModel.Change(old, text);
        }

        private async void menuRemove_Click(object sender, EventArgs e)
        {
            if (SelectedWord != null) await ViewModel.Remove(SelectedWord);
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
            this.labTitle = new Label();
            this.textWord = new TextEdit();
            this.btnAdd = new SimpleButton();
            this.listHotWords = new ListBoxControl();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.menuChange = new ToolStripMenuItem();
            this.menuRemove = new ToolStripMenuItem();
            ((ISupportInitialize)(this.mvvmContext1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labTitle
            // 
            this.labTitle.Location = new System.Drawing.Point(5, 5);
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new System.Drawing.Size(50, 24);
            this.labTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textWord
            // 
            this.textWord.Location = new System.Drawing.Point(60, 5);
            this.textWord.Name = "textWord";
            this.textWord.Properties.NullValuePrompt = "请输入个性化词汇";
            this.textWord.Properties.NullValuePromptShowForEmptyValue = true;
            this.textWord.Size = new System.Drawing.Size(105, 24);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(170, 4);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(45, 26);
            this.btnAdd.Text = "添加";
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            // 
            // listHotWords
            // 
            this.listHotWords.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listHotWords.ContextMenuStrip = this.contextMenuStrip1;
            this.listHotWords.Location = new System.Drawing.Point(5, 35);
            this.listHotWords.Name = "listHotWords";
            this.listHotWords.Size = new System.Drawing.Size(210, 260);
            this.listHotWords.DoubleClick += new EventHandler(this.listHotWords_DoubleClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] { this.menuChange, this.menuRemove });
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.menuChange.Text = "修改为输入框内容";
            this.menuChange.Click += new EventHandler(this.menuChange_Click);
            this.menuRemove.Text = "删除";
            this.menuRemove.Click += new EventHandler(this.menuRemove_Click);
            // 
            // mvvmContext1
            // 
            this.mvvmContext1.ContainerControl = this;
            this.mvvmContext1.ViewModelType = typeof(ForeverPersonalityConfigViewModel);
            // 
            // ForeverPersonalityConfigView
            // 
            this.Controls.Add(this.labTitle);
            this.Controls.Add(this.textWord);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.listHotWords);
            this.Name = "ForeverPersonalityConfigView";
            this.Size = new System.Drawing.Size(220, 300);
            ((ISupportInitialize)(this.mvvmContext1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
