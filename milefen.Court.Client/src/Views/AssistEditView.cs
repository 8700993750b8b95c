using DevExpress.Utils.MVVM;
using DevExpress.XtraEditors;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

namespace milefen.Court.Client.Views
{
    /// <summary>
    /// Fetches the summary records of the case's earlier trials and lists their addresses; a
    /// double-click opens one.
    /// </summary>
    public class AssistEditView : XtraUserControl
    {
        private MVVMContext mvvmContext1;
        private SimpleButton btnDownload;
        private ListBoxControl listSummary;
        private Label labTip;
        private IContainer components = null;

        public AssistEditView()
        {
            InitializeComponent();
            // In the designer there is no view model, so the bindings are skipped.
            if (!this.mvvmContext1.IsDesignMode)
                InitializeBindings();
        }

        void InitializeBindings()
        {
            var fluent = mvvmContext1.OfType<AssistEditViewModel>();
            fluent.BindCommand(btnDownload, x => x.DownloadFile());
            // The view model adds the addresses from a worker task.
            fluent.ViewModel.SummaryUrl.CollectionChanged += (s, e) => OnUI(() =>
            {
                // The tip is cleared on any change, and the list is rebuilt in full each time.
                labTip.Text = string.Empty;
                listSummary.Items.Clear();
                foreach (var url in fluent.ViewModel.SummaryUrl)
                    listSummary.Items.Add(url);
            });
            fluent.ViewModel.NotFindHistoryRecord += (s, e) => OnUI(() => labTip.Text = "未找到历史笔录");
        }

        void OnUI(Action action)
        {
            // BeginInvoke returns immediately, so the worker task is not blocked by the UI.
            if (InvokeRequired) BeginInvoke(action); else action();
        }

        private void listSummary_DoubleClick(object sender, EventArgs e)
        {
            // The entry is an address, so Process.Start hands it to the shell's default handler.
            if (listSummary.SelectedItem != null)
                Process.Start(listSummary.SelectedItem.ToString());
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
            this.btnDownload = new SimpleButton();
            this.listSummary = new ListBoxControl();
            this.labTip = new Label();
            ((ISupportInitialize)(this.mvvmContext1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnDownload
            // 
            this.btnDownload.Dock = DockStyle.Top;
            this.btnDownload.Name = "btnDownload";
            this.btnDownload.Size = new System.Drawing.Size(220, 26);
            this.btnDownload.Text = "历史笔录";
            // 
            // labTip
            // 
            this.labTip.Dock = DockStyle.Top;
            this.labTip.Name = "labTip";
            this.labTip.Size = new System.Drawing.Size(220, 22);
            // 
            // listSummary
            // 
            this.listSummary.Dock = DockStyle.Fill;
            this.listSummary.Name = "listSummary";
            this.listSummary.DoubleClick += new EventHandler(this.listSummary_DoubleClick);
            // 
            // mvvmContext1
            // 
            this.mvvmContext1.ContainerControl = this;
            this.mvvmContext1.ViewModelType = typeof(AssistEditViewModel);
            // 
            // AssistEditView
            // 
            this.Controls.Add(this.listSummary);
            this.Controls.Add(this.labTip);
            this.Controls.Add(this.btnDownload);
            this.Name = "AssistEditView";
            this.Size = new System.Drawing.Size(220, 300);
            ((ISupportInitialize)(this.mvvmContext1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
