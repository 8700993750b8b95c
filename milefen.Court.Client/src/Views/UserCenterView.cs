using DevExpress.Utils.MVVM;
using DevExpress.XtraEditors;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace milefen.Court.Client.Views
{
    /// <summary>
    /// Feedback form: the user, a phone number, the problem and up to three attached files.
    /// </summary>
    public class UserCenterView : Form
    {
        private MVVMContext mvvmContext1;
        private Label labUserName;
        private TextEdit textPhone;
        private TextBox memoDescription;
        private ListBoxControl listFiles;
        private SimpleButton btnImport;
        private SimpleButton btnDelete;
        private SimpleButton btnCommit;
        private Label labError;
        private IContainer components = null;

        public UserCenterView()
        {
            InitializeComponent();
            StartPosition = FormStartPosition.CenterParent;
            if (!this.mvvmContext1.IsDesignMode)
                InitializeBindings();
        }

        void InitializeBindings()
        {
            var fluent = mvvmContext1.OfType<UserCenterViewModel>();
            fluent.SetBinding(labUserName, l => l.Text, x => x.UserName);
            fluent.SetBinding(textPhone, e => e.Text, x => x.Phone);
            fluent.SetBinding(memoDescription, e => e.Text, x => x.Description);
            fluent.SetBinding(labError, l => l.Text, x => x.ErrorText);
            // Only success closes the form. A false value leaves it open, with any error shown
            // through ErrorText.
            fluent.SetTrigger(x => x.IsSuccess, success =>
            {
                if (success)
                {
                    MessageBox.Show(this, "问题反馈提交成功！");
                    // MessageBox.Show is modal, so the form closes only after the message is
                    // dismissed.
                    Close();
                }
            });
            fluent.BindCommand(btnImport, x => x.Import());
            fluent.BindCommand(btnCommit, x => x.Commit());
            // The handler is attached before Init, so files loaded by Init are listed. Every
            // change rebuilds the list in CaseDocments order, so a row's index matches what
            // DeleteCase receives.
            fluent.ViewModel.CaseDocments.CollectionChanged += (s, e) =>
            {
                listFiles.Items.Clear();
                foreach (var file in fluent.ViewModel.CaseDocments)
                    listFiles.Items.Add(Path.GetFileName(file));
            };
            // Init comes last so that its values reach controls that are already bound.
            fluent.ViewModel.Init();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, and then nothing is deleted.
            if (listFiles.SelectedIndex >= 0)
                mvvmContext1.OfType<UserCenterViewModel>().ViewModel.DeleteCase(listFiles.SelectedIndex);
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
            this.labUserName = new Label();
            this.textPhone = new TextEdit();
            this.memoDescription = new TextBox();
            this.listFiles = new ListBoxControl();
            this.btnImport = new SimpleButton();
            this.btnDelete = new SimpleButton();
            this.btnCommit = new SimpleButton();
            this.labError = new Label();
            ((ISupportInitialize)(this.mvvmContext1)).BeginInit();
            this.SuspendLayout();
            // 
            // labUserName
            // 
            this.labUserName.Location = new System.Drawing.Point(15, 15);
            this.labUserName.Name = "labUserName";
            this.labUserName.Size = new System.Drawing.Size(200, 22);
            // 
            // textPhone
            // 
            this.textPhone.Location = new System.Drawing.Point(230, 12);
            this.textPhone.Name = "textPhone";
            this.textPhone.Properties.NullValuePrompt = "联系电话";
            this.textPhone.Properties.NullValuePromptShowForEmptyValue = true;
            this.textPhone.Size = new System.Drawing.Size(225, 24);
            // 
            // memoDescription
            // 
            this.memoDescription.Location = new System.Drawing.Point(15, 45);
            this.memoDescription.Multiline = true;
            this.memoDescription.Name = "memoDescription";
            this.memoDescription.Size = new System.Drawing.Size(440, 150);
            // 
            // listFiles
            // 
            this.listFiles.Location = new System.Drawing.Point(15, 205);
            this.listFiles.Name = "listFiles";
            this.listFiles.Size = new System.Drawing.Size(330, 70);
            // 
            // btnImport
            // 
            this.btnImport.Location = new System.Drawing.Point(355, 205);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(100, 26);
            this.btnImport.Text = "添加附件";
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(355, 240);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(100, 26);
            this.btnDelete.Text = "删除附件";
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            // 
            // labError
            // 
            this.labError.ForeColor = System.Drawing.Color.Red;
            this.labError.Location = new System.Drawing.Point(15, 290);
            this.labError.Name = "labError";
            this.labError.Size = new System.Drawing.Size(330, 22);
            // 
            // btnCommit
            // 
            this.btnCommit.Location = new System.Drawing.Point(355, 287);
            this.btnCommit.Name = "btnCommit";
            this.btnCommit.Size = new System.Drawing.Size(100, 26);
            this.btnCommit.Text = "提 交";
            // 
            // mvvmContext1
            // 
            this.mvvmContext1.ContainerControl = this;
            this.mvvmContext1.ViewModelType = typeof(UserCenterViewModel);
            // 
            // UserCenterView
            // 
            this.ClientSize = new System.Drawing.Size(470, 325);
            this.Controls.Add(this.labUserName);
            this.Controls.Add(this.textPhone);
            this.Controls.Add(this.memoDescription);
            this.Controls.Add(this.listFiles);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.labError);
            this.Controls.Add(this.btnCommit);
            this.Name = "UserCenterView";
            this.Text = "问题反馈";
            ((ISupportInitialize)(this.mvvmContext1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
