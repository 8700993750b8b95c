/*
 * Button that undoes the last action through the document manager; with no document manager, the
 * click does nothing.
 */
namespace milefen.Court.Client.Office.Controls
{
    /// <summary>
    /// 撤消操作
    /// </summary>
    public class UndoItem : WordBarButtonItemBase
    {
        protected override void ProcessChange()
        {
            if (this.WordControl.DocumentManager != null)
            {
                this.WordControl.DocumentManager.Undo();
            }
        }
    }
}
