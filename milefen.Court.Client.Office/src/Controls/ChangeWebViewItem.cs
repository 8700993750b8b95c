/*
 * Switches the hosted document to Word's web layout view, then calls the host's OnResize so the
 * layout is recomputed.
 */
using System;
using M = Microsoft.Office.Interop.Word;

namespace milefen.Court.Client.Office.Controls
{
    public class ChangeWebViewItem : WordBarButtonItemBase
    {
        protected override void ProcessChange()
        {
            this.WordControl.DocumentManager.ChangeViewType(M.WdViewType.wdWebView);
            this.WordControl.OnResize(this, EventArgs.Empty);
        }
    }
}
