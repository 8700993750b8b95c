/*
 * Button that decreases the indent of the Word selection through the selection manager.
 */
namespace milefen.Court.Client.Office.Controls
{
    public class DecreaseIndentItem : WordBarButtonItemBase
    {
        protected override void ProcessChange()
        {
            this.WordControl.WordSelectionManager.DecreaseIndent();
        }
    }
}
