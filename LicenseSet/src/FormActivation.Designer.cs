namespace LicenseSet
{
    partial class FormActivation
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label btnActive;
        private System.Windows.Forms.Label lblWornString;
        private System.Windows.Forms.TableLayoutPanel FatherTPanel;
        private ThreeColumnTableControl ActiveTPanel;
        private System.Windows.Forms.Label noUseLabel;
        private ActiveInfo activeInfo;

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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.btnActive = new System.Windows.Forms.Label();
            this.lblWornString = new System.Windows.Forms.Label();
            this.FatherTPanel = new System.Windows.Forms.TableLayoutPanel();
            this.activeInfo = new LicenseSet.ActiveInfo();
            this.ActiveTPanel = new ThreeColumnTableControl();
            this.noUseLabel = new System.Windows.Forms.Label();
            this.FatherTPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnActive
            // 
            this.btnActive.BackColor = System.Drawing.Color.Transparent;
            this.btnActive.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnActive.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnActive.Font = new System.Drawing.Font("微软雅黑", 9.5F);
            this.btnActive.ForeColor = System.Drawing.Color.White;
            this.btnActive.Image = global::LicenseSet.Properties.Resources.btnActive;
            this.btnActive.Location = new System.Drawing.Point(225, 0);
            this.btnActive.Name = "btnActive";
            this.btnActive.Size = new System.Drawing.Size(80, 33);
            this.btnActive.TabIndex = 3;
            this.btnActive.Text = "完成";
            this.btnActive.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btnActive.Click += new System.EventHandler(this.btnActive_Click);
            this.btnActive.MouseLeave += new System.EventHandler(this.btnActive_MouseLeave);
            this.btnActive.MouseMove += new System.Windows.Forms.MouseEventHandler(this.btnActive_MouseMove);
            // 
            // lblWornString
            // 
            this.lblWornString.BackColor = System.Drawing.Color.Transparent;
            this.lblWornString.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblWornString.Font = new System.Drawing.Font("微软雅黑", 9.5F);
            this.lblWornString.ForeColor = System.Drawing.Color.Red;
            this.lblWornString.Location = new System.Drawing.Point(596, 0);
            this.lblWornString.Name = "lblWornString";
            this.lblWornString.Size = new System.Drawing.Size(143, 33);
            this.lblWornString.TabIndex = 23;
            this.lblWornString.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // FatherTPanel
            // 
            this.FatherTPanel.BackColor = System.Drawing.Color.White;
            this.FatherTPanel.ColumnCount = 1;
            this.FatherTPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.FatherTPanel.Controls.Add(this.activeInfo, 0, 0);
            this.FatherTPanel.Controls.Add(this.ActiveTPanel, 0, 1);
            this.FatherTPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FatherTPanel.Location = new System.Drawing.Point(1, 36);
            this.FatherTPanel.Margin = new System.Windows.Forms.Padding(0);
            this.FatherTPanel.Name = "FatherTPanel";
            this.FatherTPanel.RowCount = 2;
            this.FatherTPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.FatherTPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.FatherTPanel.Size = new System.Drawing.Size(748, 159);
            this.FatherTPanel.TabIndex = 0;
            // 
            // activeInfo
            // 
            this.activeInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.activeInfo.LicenseId = "";
            this.activeInfo.Location = new System.Drawing.Point(3, 3);
            this.activeInfo.Name = "activeInfo";
            this.activeInfo.Remark = "";
            this.activeInfo.Size = new System.Drawing.Size(742, 114);
            this.activeInfo.TabIndex = 0;
            this.activeInfo.Url = "";
            // 
            // ActiveTPanel
            // 
            this.ActiveTPanel.FirstControl = this.noUseLabel;
            this.ActiveTPanel.Location = new System.Drawing.Point(3, 123);
            this.ActiveTPanel.Name = "ActiveTPanel";
            this.ActiveTPanel.SecondControl = this.btnActive;
            this.ActiveTPanel.Size = new System.Drawing.Size(742, 33);
            this.ActiveTPanel.TabIndex = 4;
            this.ActiveTPanel.ThridControl = this.lblWornString;
            this.ActiveTPanel.updateColumnRatio(30, 20, 50);
            // 
            // noUseLabel
            // 
            this.noUseLabel.Location = new System.Drawing.Point(3, 0);
            this.noUseLabel.Name = "noUseLabel";
            this.noUseLabel.Size = new System.Drawing.Size(0, 0);
            this.noUseLabel.TabIndex = 0;
            // 
            // FormActivation
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(750, 196);
            this.Controls.Add(this.FatherTPanel);
            this.Name = "FormActivation";
            this.TitleStr = "语音识别激活";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormActivation_FormClosed);
            this.Load += new System.EventHandler(this.FormActivation_Load);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.FormActivation_MouseMove);
            this.Controls.SetChildIndex(this.FatherTPanel, 0);
            this.FatherTPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
