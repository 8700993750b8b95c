using DevExpress.Utils.MVVM;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace milefen.Court.Client.Views
{
    /// <summary>
    /// The hot words the training (patch) found: person names, place names and others, each list
    /// editable; OK hands the kept words back in HotWord.
    /// </summary>
    public class PatchResultView : Form
    {
        private MVVMContext mvvmContext1;
        private TableLayoutPanel tableLayoutPanel1;
        private PatchResultListCtrl listPerson;
        private PatchResultListCtrl listPlace;
        private PatchResultListCtrl listOthers;
        private SimpleButton btnOk;
        private SimpleButton btnCancel;
        private IContainer components = null;

        public PatchResultView()
        {
            InitializeComponent();
            StartPosition = FormStartPosition.CenterParent;
            if (!this.mvvmContext1.IsDesignMode)
                InitializeBindings();
        }

        /// <summary>The words of the three lists, comma-separated.</summary>
        public string HotWord
        {
            get
            {
                // Person, place, then others; a list whose content is not a List<string> adds
                // nothing. ["a"], [], ["b","c"] give "a,b,c".
                return string.Join(",", new[] { listPerson, listPlace, listOthers }
                    .SelectMany(l => (l.SetContent as List<string>) ?? new List<string>()));
            }
        }

        void InitializeBindings()
        {
            var fluent = mvvmContext1.OfType<PatchResultViewModel>();
            // Subscribed before GetPatchResultHotWords, so a result raised during that call is not
            // missed.
            fluent.ViewModel.PatchResultEvt += (s, e) =>
            {
                // A null info leaves all three lists empty.
                var info = fluent.ViewModel.hotWordInfo;
                listPerson.SetContent = Split(info?.PersonNameAuto);
                listPlace.SetContent = Split(info?.PlaceNameAuto);
                listOthers.SetContent = Split(info?.OthersNameAuto);
            };
            fluent.ViewModel.GetPatchResultHotWords();
        }

        static List<string> Split(string words)
        {
            // Empty and blank entries are dropped, but others are not trimmed: "a,, b, " gives "a"
            // and " b".
            return (words ?? string.Empty).Split(',').Where(w => !string.IsNullOrWhiteSpace(w)).ToList();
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
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.listPerson = new PatchResultListCtrl();
            this.listPlace = new PatchResultListCtrl();
            this.listOthers = new PatchResultListCtrl();
            this.btnOk = new SimpleButton();
            this.btnCancel = new SimpleButton();
            ((ISupportInitialize)(this.mvvmContext1)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.3F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.3F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.3F));
            this.tableLayoutPanel1.Controls.Add(this.listPerson, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.listPlace, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.listOthers, 2, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(10, 10);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(420, 412);
            // 
            // listPerson, listPlace, listOthers
            // 
            this.listPerson.Dock = DockStyle.Fill;
            this.listPerson.Name = "listPerson";
            this.listPerson.SetTitle = "人名";
            this.listPlace.Dock = DockStyle.Fill;
            this.listPlace.Name = "listPlace";
            this.listPlace.SetTitle = "地名";
            this.listOthers.Dock = DockStyle.Fill;
            this.listOthers.Name = "listOthers";
            this.listOthers.SetTitle = "其他";
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(250, 432);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(80, 26);
            this.btnOk.Text = "确 定";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(350, 432);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 26);
            this.btnCancel.Text = "取 消";
            // 
            // mvvmContext1
            // 
            this.mvvmContext1.ContainerControl = this;
            this.mvvmContext1.ViewModelType = typeof(PatchResultViewModel);
            // 
            // PatchResultView
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(440, 470);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Name = "PatchResultView";
            this.Text = "训练结果";
            ((ISupportInitialize)(this.mvvmContext1)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
