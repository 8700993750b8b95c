/*
 * Opens Word's go-to dialog, then calls Activate on the host control.
 */
namespace milefen.Court.Client.Office.Controls
{
    public class GotoItem : WordBarButtonItemBase
    {
        protected override void ProcessChange()
        {
            this.WordControl.DialogManager.Goto();
            this.WordControl.Activate();
        }
    }
}
