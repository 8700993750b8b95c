/*
 * A drop-down button whose Spacing property applies a line-spacing multiple to the Word selection
 * as soon as it changes; CommonSpacing supplies preset multiples from 1.0 to 3.0.
 */
using System.Collections.Generic;

namespace milefen.Court.Client.Office.Controls
{
    public class ChangeLineSpacingItem : WordBarButtonItemBase
    {
        float spacing;

        /// <summary>
        /// 行间距
        /// <example>行间距：1.0 倍：1.0 1.5 倍：1.5 2.0 倍：2.0</example>
        /// </summary>
        public float Spacing
        {
            get
            {
                return spacing;
            }
            set
            {
                // Assigning the stored value does nothing, so it is not reapplied. The field
                // starts at 0, so the first nonzero assignment applies. ProcessChange dereferences
                // WordControl, so set Spacing only after a WordControl is assigned.
                if (spacing != value)
                {
                    spacing = value;
                    this.ProcessChange();
                }
            }
        }

        public List<float> CommonSpacing
        {
            get
            {
                return new List<float>
                {
                   1.0f,
                   1.15f,
                   1.5f,
                   2.0f,
                   2.5f,
                   3.0f
                };
            }
        }

        public ChangeLineSpacingItem()
        {
            this.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
        }

        protected override void ProcessChange()
        {
            this.WordControl.WordSelectionManager.ChangeSpacingLine(this.spacing);
        }
    }
}
