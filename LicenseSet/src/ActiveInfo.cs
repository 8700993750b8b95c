/*
 * Exposes the form's address, license id and remark boxes as string properties that read and write
 * each box's Text directly, keeping no copy.
 */
using System.Windows.Forms;

namespace LicenseSet
{
    //授权信息
    public partial class ActiveInfo: UserControl
    {
        public ActiveInfo()
        {
            // Must run first, since the properties below reach text boxes that exist only after
            // this call.
            InitializeComponent();
        }
        /// <summary>
        /// 平台地址
        /// </summary>
        public string Url
        {
            get { return this.txtUrl.Text; }
            set
            {
                this.txtUrl.Text = value;
            }
        }

        //Licenseid
        public string LicenseId
        {
            get { return this.txtLicenseId.Text; }
            set
            {
                this.txtLicenseId.Text = value;
            }
        }

        //备注
        public string Remark
        {
            get { return this.txtDetails.Text; }
             set{
              this.txtDetails.Text=value;
            }
        }

    }
}
