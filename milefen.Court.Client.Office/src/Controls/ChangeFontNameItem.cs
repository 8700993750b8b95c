/*
 * Shows the font name of the Word selection in an edit box and applies a name chosen in the box to
 * the selection.
 */
using DevExpress.XtraBars;
using System.ComponentModel;
using M = Microsoft.Office.Interop.Word;

namespace milefen.Court.Client.Office.Controls
{
    [DesignerCategory("")]
    public class ChangeFontNameItem : WordBarEditItemBase
    {
        /// <summary>
        /// EditValue is converted with ToString, so a null EditValue throws; that exception is
        /// swallowed like any failure from Word, and the font stays as it was.
        /// </summary>
        protected override void ProcessChange()
        {
            try
            {
                this.WordControl.WordSelectionManager.ChangeFontName(this.EditValue.ToString());
            }
            catch
            { }
        }

        protected override void OnControlPropertyChanged()
        {
            try
            {
                base.OnControlPropertyChanged();

                this.WordControl.WordSelectionManager.FontChanged += (s, e) =>
                {
                    try
                    {
                        M.Font font = e.Data;
                        // EditValue is written only when Word reports a non-empty name that
                        // differs from the one shown, so an empty name leaves the box untouched.
                        if (font != null && !string.IsNullOrEmpty(font.Name) && (this.EditValue == null || this.EditValue.ToString() != font.Name))
                        {
                            this.EditValue = font.Name;
                        }
                    }
                    catch
                    {
                    }
                };
            }
            catch
            { }
        }
    }
}
