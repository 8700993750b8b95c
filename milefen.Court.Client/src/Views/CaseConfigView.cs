using DevExpress.Utils.MVVM;
using DevExpress.XtraEditors;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace milefen.Court.Client.Views
{
    /// <summary>
    /// Case material: the uploaded files, an import button, and the training results once a
    /// training has run (shown by itself the first time).
    /// </summary>
    public class CaseConfigView : XtraUserControl
    {
        private MVVMContext mvvmContext1;
        private SimpleButton btnImport;
        private SimpleButton btnPatchResult;
        private ListBoxControl listCaseDocments;
        private IContainer components = null;

        public CaseConfigView()
        {
            InitializeComponent();
            if (!this.mvvmContext1.IsDesignMode)
                InitializeBindings();
        }

        void InitializeBindings()
        {
            var fluent = mvvmContext1.OfType<CaseConfigViewModel>();
            fluent.BindCommand(btnImport, x => x.Import());
            // Any change rebuilds the whole list, on the UI thread whichever thread raised it.
            fluent.ViewModel.CaseDocments.CollectionChanged += (s, e) => OnUI(() =>
            {
                listCaseDocments.Items.Clear();
                foreach (var doc in fluent.ViewModel.CaseDocments)
                    listCaseDocments.Items.Add(doc);
            });
            // Assigned, not added: it replaces any handler set before. The results button stays
            // disabled until the view model reports a training.
            fluent.ViewModel.HasPatchTest = has => OnUI(() => btnPatchResult.Enabled = has);
            // The view model raises this to show the results without a click.
            fluent.ViewModel.AutoPatch += (s, e) => OnUI(ShowPatchResult);
        }

        void OnUI(Action action)
        {
            // Queued, not awaited, when called from a worker thread.
            if (InvokeRequired) BeginInvoke(action); else action();
        }

        /// <summary>Shows the training results; the words kept go to the hot-word list.</summary>
        void ShowPatchResult()
        {
            using (var view = new PatchResultView())
            {
                // Only OK sends the kept words; closing or Cancel sends nothing.
                if (view.ShowDialog(this) == DialogResult.OK)
                    mvvmContext1.OfType<CaseConfigViewModel>().ViewModel.SendPatchResultMessage(view.HotWord);
            }
        }

        private void btnPatchResult_Click(object sender, EventArgs e)
        {
            ShowPatchResult();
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
            this.btnImport = new SimpleButton();
            this.btnPatchResult = new SimpleButton();
            this.listCaseDocments = new ListBoxControl();
            ((ISupportInitialize)(this.mvvmContext1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnImport
            // 
            this.btnImport.Dock = DockStyle.Top;
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(220, 26);
            this.btnImport.Text = "导入案件材料";
            // 
            // btnPatchResult
            // 
            this.btnPatchResult.Dock = DockStyle.Bottom;
            this.btnPatchResult.Enabled = false;
            this.btnPatchResult.Name = "btnPatchResult";
            this.btnPatchResult.Size = new System.Drawing.Size(220, 26);
            this.btnPatchResult.Text = "训练结果";
            this.btnPatchResult.Click += new EventHandler(this.btnPatchResult_Click);
            // 
            // listCaseDocments
            // 
            this.listCaseDocments.Dock = DockStyle.Fill;
            this.listCaseDocments.Name = "listCaseDocments";
            // 
            // mvvmContext1
            // 
            this.mvvmContext1.ContainerControl = this;
            this.mvvmContext1.ViewModelType = typeof(CaseConfigViewModel);
            // 
            // CaseConfigView
            // 
            this.Controls.Add(this.listCaseDocments);
            this.Controls.Add(this.btnPatchResult);
            this.Controls.Add(this.btnImport);
            this.Name = "CaseConfigView";
            this.Size = new System.Drawing.Size(220, 300);
            ((ISupportInitialize)(this.mvvmContext1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
