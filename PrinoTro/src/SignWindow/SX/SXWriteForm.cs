using System.Drawing;
using PrinoTro.Model;
using SignatureCore.Model;

namespace PrinoTro.SignWindow.SX
{
    /// <summary>
    /// 书写窗体：与签名窗体相同，书写区更大，用于意见、签字等整段书写
    /// </summary>
    public class SXWriteForm : SXSignForm
    {
        /// <summary>
        /// Only the canvas size differs: 900×500 here against 640×300 for a signature.
        /// </summary>
        public SXWriteForm(SignViewModel viewModel, SignNoteModel signNote) : base(viewModel, signNote, new Size(900, 500))
        {
        }
    }
}
