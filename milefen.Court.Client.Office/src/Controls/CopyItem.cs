/*
 * Button that copies the Word selection, skipping the call when the host has no selection manager.
 */
namespace milefen.Court.Client.Office.Controls
{
    public class CopyItem : WordBarButtonItemBase
    {
        protected override void ProcessChange()
        {
            if (this.WordControl.WordSelectionManager != null)
            { 
                this.WordControl.WordSelectionManager.Copy();
            }
        }
    }
}
