using DevExpress.Utils.MVVM;
using DevExpress.XtraEditors;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace milefen.Court.Client.Views
{
    /// <summary>
    /// The case's hot words: add (several at once, separated by spaces), import from a text file,
    /// and per word insert (double-click), move to the top, edit, turn into a false-alarm word or
    /// delete. False-alarm words are marked.
    /// </summary>
    public class PersonalityConfigView : XtraUserControl
    {
        private MVVMContext mvvmContext1;
        private TextEdit textWord;
        private SimpleButton btnAdd;
        private SimpleButton btnImport;
        private ListBoxControl listHotWords;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem menuTop;
        private ToolStripMenuItem menuChange;
        private ToolStripMenuItem menuFoe;
        private ToolStripMenuItem menuRemove;
        private IContainer components = null;

        public PersonalityConfigView()
        {
            InitializeComponent();
            if (!this.mvvmContext1.IsDesignMode)
                InitializeBindings();
        }

        PersonalityConfigViewModel ViewModel => mvvmContext1.OfType<PersonalityConfigViewModel>().ViewModel;

        void InitializeBindings()
        {
            var fluent = mvvmContext1.OfType<PersonalityConfigViewModel>();
            fluent.SetBinding(textWord, e => e.Text, x => x.WordText);
            fluent.BindCommand(btnImport, x => x.Import());
            // The handler is assigned, not added, so it replaces any earlier one. Every change
            // rebuilds the whole list, so operation and index are not used.
            fluent.ViewModel.CollectionChanged = (operation, index) => OnUI(RefreshList);
        }

        void OnUI(Action action)
        {
            // BeginInvoke queues the action and returns without waiting, so a refresh from another
            // thread runs later on the UI thread.
            if (InvokeRequired) BeginInvoke(action); else action();
        }

        void RefreshList()
        {
            listHotWords.Items.Clear();
            // Rows are added in HotWords order. This keeps SelectedIndex valid as an index into
            // HotWords for SelectedWord. The suffix only marks false-alarm words in the list and
            // is not part of the word.
            foreach (var word in ViewModel.HotWords)
                listHotWords.Items.Add(word.IsFoeHotword ? word.Hotword + "（误报）" : word.Hotword);
        }

        /// <summary>The word under the selected row, or null.</summary>
        string SelectedWord => listHotWords.SelectedIndex >= 0 && listHotWords.SelectedIndex < ViewModel.HotWords.Count
            ? ViewModel.HotWords[listHotWords.SelectedIndex].Hotword : null;

        private async void btnAdd_Click(object sender, EventArgs e)
        {
            // The raw text goes to Add. The box is cleared before the save is awaited, so it is
            // already empty while the save runs.
            ViewModel.Add(textWord.Text);
            textWord.Text = string.Empty;
            await ViewModel.SaveHotWords();
        }

        private void listHotWords_DoubleClick(object sender, EventArgs e)
        {
            if (SelectedWord != null) ViewModel.InsertHotWord(SelectedWord);
        }

        private void menuTop_Click(object sender, EventArgs e)
        {
            ViewModel.BringToFront(SelectedWord);
        }

        /// <summary>The selected word becomes the text in the box.</summary>
        private async void menuChange_Click(object sender, EventArgs e)
        {
            // The old word is read before the await, so a later change of selection cannot change
            // which word is replaced.
            var old = SelectedWord;
            var text = textWord.Text.Trim();
            // The text is trimmed before the check. An empty result from CheckHotWord means the
            // word passed. Otherwise nothing changes, and the message is not shown.
            if (old != null && string.IsNullOrEmpty(ViewModel.CheckHotWord(text, false, old)))
                await ViewModel.Change(old, text);
        }

        private void menuFoe_Click(object sender, EventArgs e)
        {
            if (SelectedWord != null) ViewModel.ToFoeHotword(SelectedWord);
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
            this.textWord = new TextEdit();
            this.btnAdd = new SimpleButton();
            this.btnImport = new SimpleButton();
            this.listHotWords = new ListBoxControl();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.menuTop = new ToolStripMenuItem();
            this.menuChange = new ToolStripMenuItem();
            this.menuFoe = new ToolStripMenuItem();
            this.menuRemove = new ToolStripMenuItem();
            ((ISupportInitialize)(this.mvvmContext1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textWord
            // 
            this.textWord.Location = new System.Drawing.Point(5, 5);
            this.textWord.Name = "textWord";
            this.textWord.Properties.NullValuePrompt = "请输入个性化词汇";
            this.textWord.Properties.NullValuePromptShowForEmptyValue = true;
            this.textWord.Size = new System.Drawing.Size(110, 24);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(120, 4);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(45, 26);
            this.btnAdd.Text = "添加";
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            // 
            // btnImport
            // 
            this.btnImport.Location = new System.Drawing.Point(170, 4);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(45, 26);
            this.btnImport.Text = "导入";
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
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] { this.menuTop, this.menuChange, this.menuFoe, this.menuRemove });
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.menuTop.Text = "置顶";
            this.menuTop.Click += new EventHandler(this.menuTop_Click);
            this.menuChange.Text = "修改为输入框内容";
            this.menuChange.Click += new EventHandler(this.menuChange_Click);
            this.menuFoe.Text = "转为误报热词";
            this.menuFoe.Click += new EventHandler(this.menuFoe_Click);
            this.menuRemove.Text = "删除";
            this.menuRemove.Click += new EventHandler(this.menuRemove_Click);
            // 
            // mvvmContext1
            // 
            this.mvvmContext1.ContainerControl = this;
            this.mvvmContext1.ViewModelType = typeof(PersonalityConfigViewModel);
            // 
            // PersonalityConfigView
            // 
            this.Controls.Add(this.textWord);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.listHotWords);
            this.Name = "PersonalityConfigView";
            this.Size = new System.Drawing.Size(220, 300);
            ((ISupportInitialize)(this.mvvmContext1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
