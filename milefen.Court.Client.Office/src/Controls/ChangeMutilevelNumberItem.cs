/*
 * Toggle that applies Word outline (multilevel) numbering to the selection when checked.
 */
using M = Microsoft.Office.Interop.Word;

namespace milefen.Court.Client.Office.Controls
{
    public class ChangeMutilevelNumberItem : WordBarCheckItemBase
    {
        protected override void ProcessChange(bool isChecked)
        {
            // Unchecking does nothing, so existing outline numbering is left in place.
            if (isChecked)
            {
                this.WordControl.WordSelectionManager.ApplyOutlineNumber(isChecked);
            }
        }

        protected override void OnControlPropertyChanged()
        {
            base.OnControlPropertyChanged();
        }
    }
}
