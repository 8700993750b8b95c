/*
 * Button that runs the command named FormatPainter on the host control when a selection manager
 * exists.
 */
using M = Microsoft.Office.Interop.Word;

namespace milefen.Court.Client.Office.Controls
{
    public class FormatBrushItem : WordBarButtonItemBase
    {
        protected override void ProcessChange()
        {
            if (this.WordControl.WordSelectionManager != null)
            {
                this.WordControl.CommandExec("FormatPainter");
            }
        }
    }
}
