namespace milefen.Court.Client.Views
{
    partial class SignView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignView));
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnClosed = new DevExpress.XtraEditors.SimpleButton();
            this.labSign = new System.Windows.Forms.Label();
            this.textSigner = new DevExpress.XtraEditors.TextEdit();
            this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
            this.mvvmContext1 = new DevExpress.Utils.MVVM.MVVMContext();
            this.btnAdd = new DevExpress.XtraEditors.SimpleButton();
            this.btnConfirm = new DevExpress.XtraEditors.SimpleButton();
            this.btnClear = new DevExpress.XtraEditors.SimpleButton();
            this.axHWPenSign1 = new AxHWPenSignLib.AxHWPenSign();
            this.btnLeftSign = new DevExpress.XtraEditors.SimpleButton();
            this.btnRightSign = new DevExpress.XtraEditors.SimpleButton();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textSigner.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mvvmContext1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axHWPenSign1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(120)))), ((int)(((byte)(199)))));
            this.panel1.Controls.Add(this.btnClosed);
            this.panel1.Controls.Add(this.labSign);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(570, 30);
            this.panel1.TabIndex = 0;
            // 
            // btnClosed
            // 
            this.btnClosed.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(120)))), ((int)(((byte)(199)))));
            this.btnClosed.Appearance.Font = new System.Drawing.Font("等线", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnClosed.Appearance.ForeColor = System.Drawing.Color.White;
            this.btnClosed.Appearance.Options.UseBackColor = true;
            this.btnClosed.Appearance.Options.UseFont = true;
            this.btnClosed.Appearance.Options.UseForeColor = true;
            this.btnClosed.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.btnClosed.AppearanceHovered.BackColor = System.Drawing.Color.Red;
            this.btnClosed.AppearanceHovered.Font = new System.Drawing.Font("等线", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnClosed.AppearanceHovered.Options.UseBackColor = true;
            this.btnClosed.AppearanceHovered.Options.UseFont = true;
            this.btnClosed.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnClosed.ImageOptions.Image = global::milefen.Court.Client.Properties.Resources.closed;
            this.btnClosed.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.btnClosed.Location = new System.Drawing.Point(540, 0);
            this.btnClosed.Margin = new System.Windows.Forms.Padding(0);
            this.btnClosed.Name = "btnClosed";
            this.btnClosed.Size = new System.Drawing.Size(30, 30);
            this.btnClosed.TabIndex = 1;
            this.btnClosed.Click += new System.EventHandler(this.btnClosed_Click);
            // 
            // labSign
            // 
            this.labSign.Dock = System.Windows.Forms.DockStyle.Left;
            this.labSign.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labSign.ForeColor = System.Drawing.Color.White;
            this.labSign.Location = new System.Drawing.Point(0, 0);
            this.labSign.Margin = new System.Windows.Forms.Padding(0);
            this.labSign.Name = "labSign";
            this.labSign.Size = new System.Drawing.Size(87, 30);
            this.labSign.TabIndex = 0;
            this.labSign.Text = "电子签名";
            this.labSign.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // textSigner
            // 
            this.textSigner.Location = new System.Drawing.Point(15, 50);
            this.textSigner.Margin = new System.Windows.Forms.Padding(0);
            this.textSigner.Name = "textSigner";
            this.textSigner.Properties.Appearance.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.textSigner.Properties.Appearance.Options.UseFont = true;
            this.textSigner.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.textSigner.Properties.NullValuePrompt = " 请输入签名人员";
            this.textSigner.Properties.NullValuePromptShowForEmptyValue = true;
            this.textSigner.Size = new System.Drawing.Size(130, 26);
            this.textSigner.TabIndex = 1;
            this.textSigner.Paint += new System.Windows.Forms.PaintEventHandler(this.textSigner_Paint);
            // 
            // xtraTabControl1
            // 
            this.xtraTabControl1.AppearancePage.Header.BackColor = System.Drawing.Color.White;
            this.xtraTabControl1.AppearancePage.Header.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.xtraTabControl1.AppearancePage.Header.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(168)))), ((int)(((byte)(168)))), ((int)(((byte)(168)))));
            this.xtraTabControl1.AppearancePage.Header.Options.UseBackColor = true;
            this.xtraTabControl1.AppearancePage.Header.Options.UseFont = true;
            this.xtraTabControl1.AppearancePage.Header.Options.UseForeColor = true;
            this.xtraTabControl1.AppearancePage.HeaderActive.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(120)))), ((int)(((byte)(199)))));
            this.xtraTabControl1.AppearancePage.HeaderActive.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.xtraTabControl1.AppearancePage.HeaderActive.ForeColor = System.Drawing.SystemColors.MenuHighlight;
            this.xtraTabControl1.AppearancePage.HeaderActive.Options.UseBackColor = true;
            this.xtraTabControl1.AppearancePage.HeaderActive.Options.UseFont = true;
            this.xtraTabControl1.AppearancePage.HeaderActive.Options.UseForeColor = true;
            this.xtraTabControl1.ClosePageButtonShowMode = DevExpress.XtraTab.ClosePageButtonShowMode.InAllTabPageHeaders;
            this.xtraTabControl1.Location = new System.Drawing.Point(15, 96);
            this.xtraTabControl1.Name = "xtraTabControl1";
            this.xtraTabControl1.Size = new System.Drawing.Size(540, 243);
            this.xtraTabControl1.TabIndex = 5;
            this.xtraTabControl1.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.xtraTabControl1_SelectedPageChanged);
            this.xtraTabControl1.CloseButtonClick += new System.EventHandler(this.xtraTabControl1_CloseButtonClick);
            // 
            // mvvmContext1
            // 
            this.mvvmContext1.ContainerControl = this;
            this.mvvmContext1.ViewModelType = typeof(milefen.Court.Client.Views.SignViewModel);
            // 
            // btnAdd
            // 
            this.btnAdd.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(120)))), ((int)(((byte)(199)))));
            this.btnAdd.Appearance.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAdd.Appearance.ForeColor = System.Drawing.Color.White;
            this.btnAdd.Appearance.Options.UseBackColor = true;
            this.btnAdd.Appearance.Options.UseFont = true;
            this.btnAdd.Appearance.Options.UseForeColor = true;
            this.btnAdd.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.btnAdd.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.btnAdd.Location = new System.Drawing.Point(315, 50);
            this.btnAdd.Margin = new System.Windows.Forms.Padding(0);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(50, 26);
            this.btnAdd.TabIndex = 6;
            this.btnAdd.Text = "添 加";
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnConfirm
            // 
            this.btnConfirm.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(120)))), ((int)(((byte)(199)))));
            this.btnConfirm.Appearance.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnConfirm.Appearance.ForeColor = System.Drawing.Color.White;
            this.btnConfirm.Appearance.Options.UseBackColor = true;
            this.btnConfirm.Appearance.Options.UseFont = true;
            this.btnConfirm.Appearance.Options.UseForeColor = true;
            this.btnConfirm.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.btnConfirm.AppearanceDisabled.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(196)))), ((int)(((byte)(196)))));
            this.btnConfirm.AppearanceDisabled.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnConfirm.AppearanceDisabled.ForeColor = System.Drawing.Color.White;
            this.btnConfirm.AppearanceDisabled.Options.UseBackColor = true;
            this.btnConfirm.AppearanceDisabled.Options.UseFont = true;
            this.btnConfirm.AppearanceDisabled.Options.UseForeColor = true;
            this.btnConfirm.Enabled = false;
            this.btnConfirm.Location = new System.Drawing.Point(490, 357);
            this.btnConfirm.Name = "btnConfirm";
            this.btnConfirm.Size = new System.Drawing.Size(65, 25);
            this.btnConfirm.TabIndex = 7;
            this.btnConfirm.Text = "提交签名";
            this.btnConfirm.Click += new System.EventHandler(this.btnConfirm_Click);
            // 
            // btnClear
            // 
            this.btnClear.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(120)))), ((int)(((byte)(199)))));
            this.btnClear.Appearance.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnClear.Appearance.ForeColor = System.Drawing.Color.White;
            this.btnClear.Appearance.Options.UseBackColor = true;
            this.btnClear.Appearance.Options.UseFont = true;
            this.btnClear.Appearance.Options.UseForeColor = true;
            this.btnClear.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.btnClear.AppearanceDisabled.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(196)))), ((int)(((byte)(196)))), ((int)(((byte)(196)))));
            this.btnClear.AppearanceDisabled.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnClear.AppearanceDisabled.ForeColor = System.Drawing.Color.White;
            this.btnClear.AppearanceDisabled.Options.UseBackColor = true;
            this.btnClear.AppearanceDisabled.Options.UseFont = true;
            this.btnClear.AppearanceDisabled.Options.UseForeColor = true;
            this.btnClear.Enabled = false;
            this.btnClear.Location = new System.Drawing.Point(405, 357);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(65, 25);
            this.btnClear.TabIndex = 8;
            this.btnClear.Text = "清  除";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // axHWPenSign1
            // 
            this.axHWPenSign1.Enabled = true;
            this.axHWPenSign1.Location = new System.Drawing.Point(19, 100);
            this.axHWPenSign1.Name = "axHWPenSign1";
            this.axHWPenSign1.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axHWPenSign1.OcxState")));
            this.axHWPenSign1.Size = new System.Drawing.Size(528, 231);
            this.axHWPenSign1.TabIndex = 9;
            this.axHWPenSign1.Visible = false;
            // 
            // btnLeftSign
            // 
            this.btnLeftSign.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(71)))), ((int)(((byte)(120)))), ((int)(((byte)(199)))));
            this.btnLeftSign.Appearance.Font = new System.Drawing.Font("微软雅黑", 10.5F);
            this.btnLeftSign.Appearance.ForeColor = System.Drawing.Color.White;
            this.btnLeftSign.Appearance.Options.UseBackColor = true;
            this.btnLeftSign.Appearance.Options.UseFont = true;
            this.btnLeftSign.Appearance.Options.UseForeColor = true;
            this.btnLeftSign.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.btnLeftSign.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.btnLeftSign.Location = new System.Drawing.Point(155, 50);
            this.btnLeftSign.Margin = new System.Windows.Forms.Padding(0);
            this.btnLeftSign.Name = "btnLeftSign";
            this.btnLeftSign.Size = new System.Drawing.Size(70, 26);
            this.btnLeftSign.TabIndex = 10;
            this.btnLeftSign.Tag = "left";
            this.btnLeftSign.Text = "左签名板";
            this.btnLeftSign.Click += new System.EventHandler(this.btnLeftSign_Click);
            this.btnLeftSign.Paint += new System.Windows.Forms.PaintEventHandler(this.btnLeftSign_Paint);
            // 
            // btnRightSign
            // 
            this.btnRightSign.Appearance.BackColor = System.Drawing.Color.White;
            this.btnRightSign.Appearance.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnRightSign.Appearance.ForeColor = System.Drawing.Color.Black;
            this.btnRightSign.Appearance.Options.UseBackColor = true;
            this.btnRightSign.Appearance.Options.UseFont = true;
            this.btnRightSign.Appearance.Options.UseForeColor = true;
            this.btnRightSign.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.btnRightSign.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.btnRightSign.Location = new System.Drawing.Point(235, 50);
            this.btnRightSign.Margin = new System.Windows.Forms.Padding(0);
            this.btnRightSign.Name = "btnRightSign";
            this.btnRightSign.Size = new System.Drawing.Size(70, 26);
            this.btnRightSign.TabIndex = 11;
            this.btnRightSign.Tag = "right";
            this.btnRightSign.Text = "右签名板";
            this.btnRightSign.Click += new System.EventHandler(this.btnLeftSign_Click);
            this.btnRightSign.Paint += new System.Windows.Forms.PaintEventHandler(this.btnLeftSign_Paint);
            // 
            // SignView
            // 
            this.AcceptButton = this.btnAdd;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(570, 400);
            this.ControlBox = false;
            this.Controls.Add(this.btnRightSign);
            this.Controls.Add(this.btnLeftSign);
            this.Controls.Add(this.axHWPenSign1);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnConfirm);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.xtraTabControl1);
            this.Controls.Add(this.textSigner);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SignView";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.SignView_Paint);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.textSigner.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mvvmContext1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axHWPenSign1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labSign;
        private DevExpress.XtraEditors.TextEdit textSigner;
        private DevExpress.XtraTab.XtraTabControl xtraTabControl1;
        private DevExpress.Utils.MVVM.MVVMContext mvvmContext1;
        private DevExpress.XtraEditors.SimpleButton btnClosed;
        private DevExpress.XtraEditors.SimpleButton btnConfirm;
        private DevExpress.XtraEditors.SimpleButton btnAdd;
        private DevExpress.XtraEditors.SimpleButton btnClear;
        private AxHWPenSignLib.AxHWPenSign axHWPenSign1;
        private DevExpress.XtraEditors.SimpleButton btnRightSign;
        private DevExpress.XtraEditors.SimpleButton btnLeftSign;
    }
}
