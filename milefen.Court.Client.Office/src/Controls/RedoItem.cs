/*
 * Button that redoes the last undone action through the document manager, doing nothing when there
 * is none.
 */
namespace milefen.Court.Client.Office.Controls
{
    /// <summary>
    /// 重做操作
    /// </summary>
    public class RedoItem : WordBarButtonItemBase
    {
        protected override void ProcessChange()
        {
            if (this.WordControl.DocumentManager != null)
            {
                this.WordControl.DocumentManager.Redo();
            }
        }
    }
}
