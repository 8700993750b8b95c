namespace LicenseSet
{
    partial class ActiveInfo
    {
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

        #region 组件设计器生成的代码

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.FatherTPanel = new System.Windows.Forms.TableLayoutPanel();
            this.UrlTPanel = new ThreeColumnTableControl();
            this.lblUrl = new System.Windows.Forms.Label();
            this.txtUrl = new CustomUI.TextBox.WatermarkBox();
            this.LicenseIdPanel = new ThreeColumnTableControl();
            this.lblLicenseId = new System.Windows.Forms.Label();
            this.txtLicenseId = new CustomUI.TextBox.WatermarkBox();
            this.DetailsTPanel = new ThreeColumnTableControl();
            this.lblDetails = new System.Windows.Forms.Label();
            this.txtDetails = new CustomUI.TextBox.WatermarkBox();
            this.cbxEdition = new System.Windows.Forms.ComboBox();
            this.txtAppId = new System.Windows.Forms.TextBox();
            this.lblAppId = new System.Windows.Forms.Label();
            this.CommitteePanel = new ThreeColumnTableControl();
            this.lblEdition = new System.Windows.Forms.Label();
            this.AppIdTPanel = new ThreeColumnTableControl();
            this.FatherTPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // FatherTPanel
            // 
            this.FatherTPanel.BackColor = System.Drawing.Color.White;
            this.FatherTPanel.ColumnCount = 1;
            this.FatherTPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.FatherTPanel.Controls.Add(this.UrlTPanel, 0, 0);
            this.FatherTPanel.Controls.Add(this.LicenseIdPanel, 0, 1);
            this.FatherTPanel.Controls.Add(this.DetailsTPanel, 0, 2);
            this.FatherTPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FatherTPanel.Location = new System.Drawing.Point(0, 0);
            this.FatherTPanel.Margin = new System.Windows.Forms.Padding(0);
            this.FatherTPanel.Name = "FatherTPanel";
            this.FatherTPanel.RowCount = 3;
            this.FatherTPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.FatherTPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.FatherTPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.FatherTPanel.Size = new System.Drawing.Size(727, 354);
            this.FatherTPanel.TabIndex = 0;
            // 
            // UrlTPanel
            // 
            this.UrlTPanel.FirstControl = this.lblUrl;
            this.UrlTPanel.Location = new System.Drawing.Point(3, 3);
            this.UrlTPanel.Name = "UrlTPanel";
            this.UrlTPanel.SecondControl = this.txtUrl;
            this.UrlTPanel.Size = new System.Drawing.Size(721, 33);
            this.UrlTPanel.TabIndex = 0;
            this.UrlTPanel.ThridControl = null;
            // 
            // lblUrl
            // 
            this.lblUrl.BackColor = System.Drawing.Color.Transparent;
            this.lblUrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblUrl.Font = new System.Drawing.Font("微软雅黑", 9.5F);
            this.lblUrl.Location = new System.Drawing.Point(3, 0);
            this.lblUrl.Name = "lblUrl";
            this.lblUrl.Size = new System.Drawing.Size(210, 33);
            this.lblUrl.TabIndex = 2;
            this.lblUrl.Text = "平台地址：";
            this.lblUrl.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtUrl
            // 
            this.txtUrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtUrl.Font = new System.Drawing.Font("微软雅黑", 9.5F);
            this.txtUrl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.txtUrl.Location = new System.Drawing.Point(219, 5);
            this.txtUrl.Margin = new System.Windows.Forms.Padding(3, 5, 0, 0);
            this.txtUrl.Name = "txtUrl";
            this.txtUrl.Size = new System.Drawing.Size(357, 24);
            this.txtUrl.TabIndex = 9;
            this.txtUrl.Watermark = "填写语音识别平台地址";
            this.txtUrl.WatermarkColor = System.Drawing.Color.Gray;
            // 
            // LicenseIdPanel
            // 
            this.LicenseIdPanel.FirstControl = this.lblLicenseId;
            this.LicenseIdPanel.Location = new System.Drawing.Point(3, 121);
            this.LicenseIdPanel.Name = "LicenseIdPanel";
            this.LicenseIdPanel.SecondControl = this.txtLicenseId;
            this.LicenseIdPanel.Size = new System.Drawing.Size(721, 33);
            this.LicenseIdPanel.TabIndex = 1;
            this.LicenseIdPanel.ThridControl = null;
            // 
            // lblLicenseId
            // 
            this.lblLicenseId.BackColor = System.Drawing.Color.Transparent;
            this.lblLicenseId.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblLicenseId.Font = new System.Drawing.Font("微软雅黑", 9.5F);
            this.lblLicenseId.Location = new System.Drawing.Point(3, 0);
            this.lblLicenseId.Name = "lblLicenseId";
            this.lblLicenseId.Size = new System.Drawing.Size(210, 33);
            this.lblLicenseId.TabIndex = 25;
            this.lblLicenseId.Text = "授权码：";
            this.lblLicenseId.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtLicenseId
            // 
            this.txtLicenseId.BackColor = System.Drawing.Color.White;
            this.txtLicenseId.Dock = System.Windows.Forms.DockStyle.Left;
            this.txtLicenseId.Font = new System.Drawing.Font("微软雅黑", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtLicenseId.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.txtLicenseId.Location = new System.Drawing.Point(219, 5);
            this.txtLicenseId.Margin = new System.Windows.Forms.Padding(3, 5, 0, 0);
            this.txtLicenseId.Name = "txtLicenseId";
            this.txtLicenseId.Size = new System.Drawing.Size(357, 24);
            this.txtLicenseId.TabIndex = 24;
            this.txtLicenseId.Watermark = "填写AI授权的LicenseId";
            this.txtLicenseId.WatermarkColor = System.Drawing.Color.Gray;
            // 
            // DetailsTPanel
            // 
            this.DetailsTPanel.FirstControl = this.lblDetails;
            this.DetailsTPanel.Location = new System.Drawing.Point(3, 239);
            this.DetailsTPanel.Name = "DetailsTPanel";
            this.DetailsTPanel.SecondControl = this.txtDetails;
            this.DetailsTPanel.Size = new System.Drawing.Size(721, 33);
            this.DetailsTPanel.TabIndex = 3;
            this.DetailsTPanel.ThridControl = null;
            // 
            // lblDetails
            // 
            this.lblDetails.BackColor = System.Drawing.Color.Transparent;
            this.lblDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDetails.Font = new System.Drawing.Font("微软雅黑", 9.5F);
            this.lblDetails.Location = new System.Drawing.Point(3, 0);
            this.lblDetails.Name = "lblDetails";
            this.lblDetails.Size = new System.Drawing.Size(210, 33);
            this.lblDetails.TabIndex = 2;
            this.lblDetails.Text = "备注信息：";
            this.lblDetails.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtDetails
            // 
            this.txtDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtDetails.Font = new System.Drawing.Font("微软雅黑", 9.5F);
            this.txtDetails.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.txtDetails.Location = new System.Drawing.Point(219, 5);
            this.txtDetails.Margin = new System.Windows.Forms.Padding(3, 5, 0, 0);
            this.txtDetails.Name = "txtDetails";
            this.txtDetails.Size = new System.Drawing.Size(357, 24);
            this.txtDetails.TabIndex = 9;
            this.txtDetails.Watermark = "填写备注";
            this.txtDetails.WatermarkColor = System.Drawing.Color.Gray;
            // 
            // cbxEdition
            // 
            this.cbxEdition.BackColor = System.Drawing.Color.White;
            this.cbxEdition.Dock = System.Windows.Forms.DockStyle.Left;
            this.cbxEdition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxEdition.Font = new System.Drawing.Font("微软雅黑", 9.5F);
            this.cbxEdition.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.cbxEdition.FormattingEnabled = true;
            this.cbxEdition.Items.AddRange(new object[] {
            "法庭",
            "审委会",
            "个人"});
            this.cbxEdition.Location = new System.Drawing.Point(150, 3);
            this.cbxEdition.MaxDropDownItems = 100;
            this.cbxEdition.Name = "cbxEdition";
            this.cbxEdition.Size = new System.Drawing.Size(141, 27);
            this.cbxEdition.TabIndex = 24;
            // 
            // txtAppId
            // 
            this.txtAppId.BackColor = System.Drawing.Color.White;
            this.txtAppId.Dock = System.Windows.Forms.DockStyle.Left;
            this.txtAppId.Font = new System.Drawing.Font("微软雅黑", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.txtAppId.Location = new System.Drawing.Point(150, 5);
            this.txtAppId.Margin = new System.Windows.Forms.Padding(3, 5, 0, 0);
            this.txtAppId.Name = "txtAppId";
            this.txtAppId.Size = new System.Drawing.Size(194, 24);
            this.txtAppId.TabIndex = 24;
            // 
            // lblAppId
            // 
            this.lblAppId.BackColor = System.Drawing.Color.Transparent;
            this.lblAppId.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAppId.Font = new System.Drawing.Font("微软雅黑", 9.5F);
            this.lblAppId.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.lblAppId.Location = new System.Drawing.Point(3, 0);
            this.lblAppId.Name = "lblAppId";
            this.lblAppId.Size = new System.Drawing.Size(141, 33);
            this.lblAppId.TabIndex = 25;
            this.lblAppId.Text = "AppId：";
            this.lblAppId.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // CommitteePanel
            // 
            this.CommitteePanel.FirstControl = this.lblEdition;
            this.CommitteePanel.Location = new System.Drawing.Point(3, 179);
            this.CommitteePanel.Name = "CommitteePanel";
            this.CommitteePanel.SecondControl = this.cbxEdition;
            this.CommitteePanel.Size = new System.Drawing.Size(493, 33);
            this.CommitteePanel.TabIndex = 2;
            this.CommitteePanel.ThridControl = null;
            // 
            // lblEdition
            // 
            this.lblEdition.BackColor = System.Drawing.Color.Transparent;
            this.lblEdition.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblEdition.Font = new System.Drawing.Font("微软雅黑", 9.5F);
            this.lblEdition.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.lblEdition.Location = new System.Drawing.Point(3, 0);
            this.lblEdition.Name = "lblEdition";
            this.lblEdition.Size = new System.Drawing.Size(141, 33);
            this.lblEdition.TabIndex = 2;
            this.lblEdition.Text = "版本类型：";
            this.lblEdition.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // AppIdTPanel
            // 
            this.AppIdTPanel.FirstControl = this.lblAppId;
            this.AppIdTPanel.Location = new System.Drawing.Point(3, 73);
            this.AppIdTPanel.Name = "AppIdTPanel";
            this.AppIdTPanel.SecondControl = this.txtAppId;
            this.AppIdTPanel.Size = new System.Drawing.Size(493, 33);
            this.AppIdTPanel.TabIndex = 1;
            this.AppIdTPanel.ThridControl = null;
            // 
            // ActiveInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.FatherTPanel);
            this.Name = "ActiveInfo";
            this.Size = new System.Drawing.Size(727, 354);
            this.FatherTPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private System.ComponentModel.IContainer components = null;
        private CustomUI.TextBox.WatermarkBox txtUrl;
        private System.Windows.Forms.Label lblUrl;
        private System.Windows.Forms.TextBox txtAppId;
        private System.Windows.Forms.Label lblAppId;
        private System.Windows.Forms.Label lblLicenseId;
        private CustomUI.TextBox.WatermarkBox txtLicenseId;
        private ThreeColumnTableControl LicenseIdPanel;
        private System.Windows.Forms.TableLayoutPanel FatherTPanel;
        private ThreeColumnTableControl AppIdTPanel;
        private ThreeColumnTableControl DetailsTPanel;
        private ThreeColumnTableControl UrlTPanel;
        private ThreeColumnTableControl CommitteePanel;
        private System.Windows.Forms.Label lblDetails;
        private CustomUI.TextBox.WatermarkBox txtDetails;
        private System.Windows.Forms.ComboBox cbxEdition;
        private System.Windows.Forms.Label lblEdition;
    }
}
