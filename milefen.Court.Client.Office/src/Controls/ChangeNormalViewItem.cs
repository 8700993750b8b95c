/*
 * Switches the hosted document to Word's print layout view, then calls the host's OnResize so it
 * lays itself out again for that view.
 */
using System;
using M = Microsoft.Office.Interop.Word;

namespace milefen.Court.Client.Office.Controls
{
    public class ChangeNormalViewItem : WordBarButtonItemBase
    {
        protected override void ProcessChange()
        {
            this.WordControl.DocumentManager.ChangeViewType(M.WdViewType.wdPrintView);
            this.WordControl.OnResize(this, EventArgs.Empty);
        }
    }
}
