/*
 * Bridges the DevExpress highlight-color picker to Word. When the user clicks the item or picks a
 * color, the selected color is looked up in a fixed table of Word highlight indexes. The matching
 * index is then sent to the hosted Word control's selection manager. The item is enabled only
 * while a WordControl is assigned.
 */
using DevExpress.XtraRichEdit.UI;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using M = Microsoft.Office.Interop.Word;

namespace milefen.Court.Client.Office.Controls
{
    [DesignerCategory("")]
    public class ChangeFontHighlightColorItem : DevExpress.XtraRichEdit.UI.ChangeFontHighlightColorItem
    {
        /// <summary>
        /// Host control that receives highlight changes; while it is null the item is disabled and
        /// ProcessChange does nothing.
        /// </summary>
        private WordControl wordControl;

        public ChangeFontHighlightColorItem()
        {
        }

        /// <summary>
        /// Both a color pick here and a plain click in OnClick reapply SelectedColor to the Word
        /// selection.
        /// </summary>
        protected override void OnInternalColorChanged()
        {
            base.OnInternalColorChanged();
            ProcessChange();
        }

        protected override void OnClick(DevExpress.XtraBars.BarItemLink link)
        {
            base.OnClick(link);

            ProcessChange();
        }

        /// <summary>
        /// Colors are matched by ARGB value, so Transparent (alpha 0) and White do not match each
        /// other. A color missing from the table falls back to wdNoHighlight. Any exception from
        /// the Word call is swallowed.
        /// </summary>
        private void ProcessChange()
        {
            try
            {
                if (wordControl != null)
                {
                    M.WdColorIndex colorIndex = M.WdColorIndex.wdNoHighlight;
                    // The table's colors all have distinct ARGB values, so at most one entry
                    // matches; for example Color.Aqua yields wdTurquoise, and the break only ends
                    // the scan early.
                    foreach (KeyValuePair<M.WdColorIndex, Color> item in HighlightColors)
                    {
                        if (this.SelectedColor.ToArgb() == item.Value.ToArgb())
                        {
                            colorIndex = item.Key;
                            break;
                        }
                    }
                    wordControl.WordSelectionManager.ChangeSelectionHighlightColor(colorIndex);
                }
            }
            catch
            { }
        }

        public WordControl WordControl
        {
            get
            {
                return wordControl;
            }
            set
            {
                if (wordControl != value)
                {
                    wordControl = value;
                    this.OnControlPropertyChanged();
                }
            }
        }

        protected void OnControlPropertyChanged()
        {
            if (wordControl == null)
                this.Enabled = false;
            else
                this.Enabled = true;
        }

        /// <summary>
        /// A new dictionary is built on every read; only ProcessChange consults it.
        /// </summary>
        private Dictionary<M.WdColorIndex, Color> HighlightColors
        {
            get
            {
                return new Dictionary<M.WdColorIndex, System.Drawing.Color>
                {
                    {M.WdColorIndex.wdNoHighlight,Color.Transparent},
                    {M.WdColorIndex.wdBlack,Color.Black},
                    {M.WdColorIndex.wdBlue,Color.Blue},
                    {M.WdColorIndex.wdTurquoise,Color.Aqua},
                    {M.WdColorIndex.wdDarkBlue,Color.Navy},
                    {M.WdColorIndex.wdTeal,Color.Teal},
                    {M.WdColorIndex.wdGray50,Color.Gray},
                    {M.WdColorIndex.wdGreen,Color.Green},
                    {M.WdColorIndex.wdViolet,Color.Purple},
                    {M.WdColorIndex.wdDarkRed,Color.Maroon },
                    {M.WdColorIndex.wdDarkYellow,Color.Olive },
                    {M.WdColorIndex.wdBrightGreen,Color.Lime },
                    {M.WdColorIndex.wdGray25,Color.Silver },
                    {M.WdColorIndex.wdPink,Color.Fuchsia },
                    {M.WdColorIndex.wdRed,Color.Red },
                    {M.WdColorIndex.wdYellow,Color.Yellow },
                    {M.WdColorIndex.wdWhite,Color.White },

                   };
            }
        }


    }
}
