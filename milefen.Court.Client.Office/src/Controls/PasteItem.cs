/*
 * Button that pastes clipboard content at the Word selection; the call is skipped when the host
 * has no selection manager.
 */
using M = Microsoft.Office.Interop.Word;

namespace milefen.Court.Client.Office.Controls
{
    public class PasteItem : WordBarButtonItemBase
    {
        protected override void ProcessChange()
        {
            if (this.WordControl.WordSelectionManager != null)
            {
                this.WordControl.WordSelectionManager.Paste();
              
            }
        }
    }
}
