using DevExpress.XtraEditors;
using milefen.Court.Client.Service;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace milefen.Court.Client.Views
{
    /// <summary>
    /// Picks one of the downloaded record templates; SelectedTemplate is its full path.
    /// </summary>
    public class TemplateManagerView : Form
    {
        private ListBoxControl listTemplates;
        private SimpleButton btnOk;
        private SimpleButton btnCancel;
        private IContainer components = null;
        /// <summary>
        /// The files are read and sorted once, at construction. Rows are added in this order, so a
        /// row's index is its index here. Files added later appear only in a new dialog.
        /// </summary>
        private readonly List<FileInfo> templates = TemplateManager.GetFiles().OrderBy(f => f.Name).ToList();

        public TemplateManagerView()
        {
            InitializeComponent();
            StartPosition = FormStartPosition.CenterParent;
            foreach (var file in templates)
                listTemplates.Items.Add(Path.GetFileNameWithoutExtension(file.Name));
        }

        public string SelectedTemplate { get; private set; }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // With no row selected, the result is still OK but SelectedTemplate is null, so
            // callers must check it. Double-click shares this handler.
            SelectedTemplate = listTemplates.SelectedIndex >= 0 ? templates[listTemplates.SelectedIndex].FullName : null;
            DialogResult = DialogResult.OK;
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
            this.listTemplates = new ListBoxControl();
            this.btnOk = new SimpleButton();
            this.btnCancel = new SimpleButton();
            this.SuspendLayout();
            // 
            // listTemplates
            // 
            this.listTemplates.Location = new System.Drawing.Point(10, 10);
            this.listTemplates.Name = "listTemplates";
            this.listTemplates.Size = new System.Drawing.Size(360, 300);
            this.listTemplates.DoubleClick += new EventHandler(this.btnOk_Click);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(190, 320);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(80, 26);
            this.btnOk.Text = "打开模板";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(290, 320);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 26);
            this.btnCancel.Text = "取 消";
            // 
            // TemplateManagerView
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(380, 356);
            this.Controls.Add(this.listTemplates);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.Name = "TemplateManagerView";
            this.Text = "模板库";
            this.ResumeLayout(false);
        }
    }
}
