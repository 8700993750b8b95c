/*
 * Button that has the document manager insert a header into the document; when the host has no
 * document manager, the click does nothing.
 */
using System.ComponentModel;

namespace milefen.Court.Client.Office.Controls
{
    [DesignerCategory("")]
    public class EditPageHeaderItem : WordBarButtonItemBase
    {
        protected override void ProcessChange()
        {
            if (this.WordControl.DocumentManager != null)
            {
                this.WordControl.DocumentManager.InsertHeader();
            }
        }
    }
}
