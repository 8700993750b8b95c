/*
 * Opens Word's print dialog when a document manager exists, then calls Activate on the host
 * control.
 */
namespace milefen.Court.Client.Office.Controls
{
    public class PrintItem : WordBarButtonItemBase
    {
        protected override void ProcessChange()
        {
            if (this.WordControl.DocumentManager != null)
            {
                this.WordControl.DialogManager.Print();
                this.WordControl.Activate();
            }
        }
    }
}
