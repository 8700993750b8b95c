/*
 * Toggle that turns Word numbering on or off for the selection according to isChecked; its
 * OnControlPropertyChanged override only defers to the base.
 */
using M = Microsoft.Office.Interop.Word;

namespace milefen.Court.Client.Office.Controls
{
    public class ChangeNumberItem : WordBarCheckItemBase
    {
        protected override void ProcessChange(bool isChecked)
        {
            this.WordControl.WordSelectionManager.ApplyNumber(isChecked);
        }

        protected override void OnControlPropertyChanged()
        {
            base.OnControlPropertyChanged();
        }
    }
}
