namespace milefen.Court.Client.Infrastructure.Controls
{
    partial class MicrophoneEdit
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.labelMicNo = new System.Windows.Forms.Label();
            this.textMicName = new DevExpress.XtraEditors.TextEdit();
            this.comboBoxLanguage = new DevExpress.XtraEditors.ComboBoxEdit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textMicName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxLanguage.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 42.55319F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 57.44681F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 73F));
            this.tableLayoutPanel1.Controls.Add(this.labelMicNo, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.textMicName, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.comboBoxLanguage, 2, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(212, 31);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // labelMicNo
            // 
            this.labelMicNo.AutoSize = true;
            this.labelMicNo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelMicNo.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelMicNo.Location = new System.Drawing.Point(3, 3);
            this.labelMicNo.Margin = new System.Windows.Forms.Padding(3);
            this.labelMicNo.Name = "labelMicNo";
            this.labelMicNo.Size = new System.Drawing.Size(53, 25);
            this.labelMicNo.TabIndex = 0;
            this.labelMicNo.Text = "11号麦";
            this.labelMicNo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // textMicName
            // 
            this.textMicName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textMicName.EditValue = "今天今天今";
            this.textMicName.Location = new System.Drawing.Point(59, 2);
            this.textMicName.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
            this.textMicName.Name = "textMicName";
            this.textMicName.Properties.Appearance.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textMicName.Properties.Appearance.Options.UseFont = true;
            this.textMicName.Size = new System.Drawing.Size(79, 26);
            this.textMicName.TabIndex = 1;
            this.textMicName.TextChanged += new System.EventHandler(this.textMicName_TextChanged);
            this.textMicName.MouseEnter += new System.EventHandler(this.textMicName_MouseEnter);
            // 
            // comboBoxLanguage
            // 
            this.comboBoxLanguage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboBoxLanguage.EditValue = "普通话";
            this.comboBoxLanguage.Location = new System.Drawing.Point(138, 2);
            this.comboBoxLanguage.Margin = new System.Windows.Forms.Padding(0, 2, 2, 2);
            this.comboBoxLanguage.Name = "comboBoxLanguage";
            this.comboBoxLanguage.Properties.Appearance.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.comboBoxLanguage.Properties.Appearance.Options.UseFont = true;
            this.comboBoxLanguage.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboBoxLanguage.Properties.Items.AddRange(new object[] {
            "普通话",
            "藏语",
            "维语"});
            this.comboBoxLanguage.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.comboBoxLanguage.Size = new System.Drawing.Size(72, 26);
            this.comboBoxLanguage.TabIndex = 2;
            // 
            // MicrophoneEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MaximumSize = new System.Drawing.Size(212, 31);
            this.Name = "MicrophoneEdit";
            this.Size = new System.Drawing.Size(212, 31);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textMicName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxLanguage.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label labelMicNo;
        private DevExpress.XtraEditors.TextEdit textMicName;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxLanguage;
    }
}
