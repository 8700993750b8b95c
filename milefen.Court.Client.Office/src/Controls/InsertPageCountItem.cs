/*
 * Button that inserts the page count through the document manager, doing nothing when there is
 * none.
 */
namespace milefen.Court.Client.Office.Controls
{
    public class InsertPageCountItem : WordBarButtonItemBase
    {
        protected override void ProcessChange()
        {
            if (this.WordControl.DocumentManager != null)
            {
                this.WordControl.DocumentManager.InsertPageCount();

            }
        }
    }
}
