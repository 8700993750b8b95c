/*
 * Switches the document to Word's print preview when a document manager exists, then calls the
 * host's OnResize so it lays itself out again.
 */
using System;
using M = Microsoft.Office.Interop.Word;

namespace milefen.Court.Client.Office.Controls
{
    public class PrintPreviewItem : WordBarButtonItemBase
    {
        protected override void ProcessChange()
        {
            if (this.WordControl.DocumentManager != null)
            {
                this.WordControl.DocumentManager.ChangeViewType(M.WdViewType.wdPrintPreview);
                this.WordControl.OnResize(this, EventArgs.Empty);
            }
        }
    }
}
