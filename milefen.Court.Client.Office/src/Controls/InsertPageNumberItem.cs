/*
 * Button whose Tag chooses the target. With no Tag it calls InsertPageNumber. The tags Header and
 * Footer put a page-number field into the header or footer. Nothing happens without a document
 * manager.
 */
namespace milefen.Court.Client.Office.Controls
{
    public class InsertPageNumberItem : WordBarButtonItemBase
    {
        protected override void ProcessChange()
        {
            if (this.WordControl.DocumentManager != null)
            {
                if (this.Tag == null)
                {
                    this.WordControl.DocumentManager.InsertPageNumber();
                }
                else
                {
                    string tag = this.Tag.ToString();
                    // Tags are compared case-sensitively, and any other value does nothing.
                    if (tag == "Header")
                    {
                        this.WordControl.DocumentManager.InsertHeader(Microsoft.Office.Interop.Word.WdFieldType.wdFieldPage );
                    }
                    if (tag == "Footer")
                    {
                        this.WordControl.DocumentManager.InsertFooter(Microsoft.Office.Interop.Word.WdFieldType.wdFieldPage);
                    }
                }
            }
        }
    }
}
