/*
 * Drives the font-size edit box. FontChanged events copy the selection's size into EditValue, and
 * the grow and shrink methods step EditValue through the sizes from FontSize.GetAllSize().
 * ProcessChange writes the parsed EditValue back to the Word selection. The step methods only set
 * EditValue and never call ProcessChange themselves.
 */
using System.Linq;
using M = Microsoft.Office.Interop.Word;

namespace milefen.Court.Client.Office.Controls
{
    public class ChangeFontSizeItem : WordBarEditItemBase
    {
        public ChangeFontSizeItem()
        {
        }

        protected override void OnControlPropertyChanged()
        {
            base.OnControlPropertyChanged();
            if (this.WordControl == null) return;
            this.WordControl.WordSelectionManager.FontChanged += (s, e) =>
            {
                try
                {
                    M.Font font = e.Data;

                    // The write is skipped when the shown value already equals Word's size.
                    if (font != null && (this.EditValue == null || (float)this.EditValue != font.Size))
                    {
                        this.EditValue = font.Size;
                    }
                }
                catch
                {
                }
            };
        }

        /// <summary>
        /// Moves to the smallest listed size strictly above the current one; with sizes 10, 10.5
        /// and 12 and EditValue 10.5, the result is 12. Nothing changes at or above the largest
        /// size or when the text does not parse. An empty list makes First throw, which is
        /// swallowed.
        /// </summary>
        internal void IncreaseFontSize()
        {
            try
            {
                var list = (from x in FontSize.GetAllSize()
                            orderby x.Size
                            select x).ToList();


                float fsize = 0;

                if (this.EditValue != null)
                {
                    if (float.TryParse(this.EditValue.ToString(), out fsize))
                    {
                        foreach (var item in list)
                        {
                            if (item.Size > fsize)
                            {
                                this.EditValue = item.Size;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // 如果未输入字号，则默认选择下拉第一条数据
                    this.EditValue = list.First().Size;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Mirrors IncreaseFontSize on a descending list; with 12, 10.5 and 10 and EditValue 11, it
        /// picks 10.5. Because the list is descending, a null EditValue takes the largest size.
        /// </summary>
        internal void DescreaseFontSize()
        {
            try
            {
                var list = (from x in FontSize.GetAllSize()
                            orderby x.Size descending
                            select x).ToList();

                float fsize = 0;
                if (this.EditValue != null)
                {
                    if (float.TryParse(this.EditValue.ToString(), out fsize))
                    {
                        foreach (var item in list)
                        {
                            if (item.Size < fsize)
                            {
                                this.EditValue = item.Size;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // 如果未输入字号，则默认选择下拉第一条数据
                    this.EditValue = list.First().Size;
                }
            }
            catch { }
        }
        /// <summary>
        /// Parses through ToString, so both a stored float and typed text work; unparseable input
        /// is ignored.
        /// </summary>
        protected override void ProcessChange()
        {
            if (this.WordControl != null && this.EditValue != null)
            {
                float fSize;
                if (float.TryParse(this.EditValue.ToString(), out fSize))
                    this.WordControl.WordSelectionManager.ChangeFontSize(fSize);
            }
        }
    }
}
