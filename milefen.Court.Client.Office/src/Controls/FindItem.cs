/*
 * Opens Word's find dialog through the dialog manager, then calls Activate on the host control
 * once that call returns.
 */
namespace milefen.Court.Client.Office.Controls
{
    /// <summary>
    /// 查找替换，查找功能
    /// </summary>
    public class FindItem : WordBarButtonItemBase
    {
        protected override void ProcessChange()
        {
            this.WordControl.DialogManager.Find();
            this.WordControl.Activate();
        }
    }
}
