/*
 * Switches the hosted document to Word's reading view, then calls the host's OnResize so it lays
 * itself out again for that view.
 */
using System;
using M = Microsoft.Office.Interop.Word;

namespace milefen.Court.Client.Office.Controls
{
    public class ChangeReadingViewItem : WordBarButtonItemBase
    {
        protected override void ProcessChange()
        {
            this.WordControl.DocumentManager.ChangeViewType(M.WdViewType.wdReadingView);
            this.WordControl.OnResize(this, EventArgs.Empty);

        }
    }
}
