using DevExpress.Utils.MVVM;
using DevExpress.XtraEditors;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

namespace milefen.Court.Client.Views
{
    /// <summary>
    /// The litigant and bystander identity pages of the current trial, as links opened in the
    /// system browser; the bystander link shows only while the view model says so.
    /// </summary>
    public class AuthenticationView : Form
    {
        private MVVMContext mvvmContext1;
        private LinkLabel linkLitigant;
        private LinkLabel linkBystander;
        private SimpleButton btnShowWeb;
        private SimpleButton btnHideWeb;
        private IContainer components = null;

        public AuthenticationView()
        {
            InitializeComponent();
            StartPosition = FormStartPosition.CenterParent;
            // The designer also builds this form; bindings and InitWeb run only at runtime.
            if (!this.mvvmContext1.IsDesignMode)
                InitializeBindings();
        }

        void InitializeBindings()
        {
            var fluent = mvvmContext1.OfType<AuthenticationViewModel>();
            fluent.SetTrigger(x => x.LitigantUrl, url => SetLink(linkLitigant, url));
            fluent.SetTrigger(x => x.BystanderUrl, url => SetLink(linkBystander, url));
            fluent.SetTrigger(x => x.BystanderVisible, visible => linkBystander.Visible = visible);
            fluent.BindCommand(btnShowWeb, x => x.ShowWeb());
            fluent.BindCommand(btnHideWeb, x => x.HideWeb());
            // Called after the triggers are set, so the links it sets reach the labels.
            fluent.ViewModel.InitWeb();
        }

        /// <summary>InitWeb sets the links from a worker task, so they are shown on the UI thread.</summary>
        void SetLink(LinkLabel link, Uri url)
        {
            // A null URL clears the link, and a cleared link does nothing when clicked.
            Action set = () => link.Text = url?.ToString() ?? string.Empty;
            // BeginInvoke only queues the update; the worker does not wait for it.
            if (link.InvokeRequired) link.BeginInvoke(set); else set();
        }

        private void link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The shown text is the URL itself, so a click opens exactly what the label displays.
            var url = ((LinkLabel)sender).Text;
            if (!string.IsNullOrEmpty(url))
                Process.Start(url);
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
            this.linkLitigant = new LinkLabel();
            this.linkBystander = new LinkLabel();
            this.btnShowWeb = new SimpleButton();
            this.btnHideWeb = new SimpleButton();
            ((ISupportInitialize)(this.mvvmContext1)).BeginInit();
            this.SuspendLayout();
            // 
            // linkLitigant
            // 
            this.linkLitigant.Location = new System.Drawing.Point(15, 15);
            this.linkLitigant.Name = "linkLitigant";
            this.linkLitigant.Size = new System.Drawing.Size(470, 25);
            this.linkLitigant.LinkClicked += new LinkLabelLinkClickedEventHandler(this.link_LinkClicked);
            // 
            // linkBystander
            // 
            this.linkBystander.Location = new System.Drawing.Point(15, 50);
            this.linkBystander.Name = "linkBystander";
            this.linkBystander.Size = new System.Drawing.Size(470, 25);
            this.linkBystander.Visible = false;
            this.linkBystander.LinkClicked += new LinkLabelLinkClickedEventHandler(this.link_LinkClicked);
            // 
            // btnShowWeb
            // 
            this.btnShowWeb.Location = new System.Drawing.Point(285, 90);
            this.btnShowWeb.Name = "btnShowWeb";
            this.btnShowWeb.Size = new System.Drawing.Size(95, 26);
            this.btnShowWeb.Text = "显示旁听";
            // 
            // btnHideWeb
            // 
            this.btnHideWeb.Location = new System.Drawing.Point(390, 90);
            this.btnHideWeb.Name = "btnHideWeb";
            this.btnHideWeb.Size = new System.Drawing.Size(95, 26);
            this.btnHideWeb.Text = "隐藏旁听";
            // 
            // mvvmContext1
            // 
            this.mvvmContext1.ContainerControl = this;
            this.mvvmContext1.ViewModelType = typeof(AuthenticationViewModel);
            // 
            // AuthenticationView
            // 
            this.ClientSize = new System.Drawing.Size(500, 130);
            this.Controls.Add(this.linkLitigant);
            this.Controls.Add(this.linkBystander);
            this.Controls.Add(this.btnShowWeb);
            this.Controls.Add(this.btnHideWeb);
            this.Name = "AuthenticationView";
            this.Text = "身份认证";
            ((ISupportInitialize)(this.mvvmContext1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
