/*
 * Button that increases the indent of the Word selection through the selection manager.
 */
namespace milefen.Court.Client.Office.Controls
{
    public class IncreaseIndentItem : WordBarButtonItemBase
    {
        protected override void ProcessChange()
        {
            this.WordControl.WordSelectionManager.IncreaseIndent();
        }
    }
}
