// Stand-in for DevExpress.XtraRichEdit.UI (DevExpress rich-edit ribbon items): the colour buttons.
// Each keeps the colour last picked; picking a new one (setting SelectedColor, as the drop-down
// palette does) calls OnInternalColorChanged, and a click on the button applies it again.
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraBars;

namespace DevExpress.XtraRichEdit.UI
{
    [DesignerCategory("")]
    public abstract class ChangeColorItemBase : BarButtonItem
    {
        private Color selectedColor;
        protected ChangeColorItemBase(Color initial) { selectedColor = initial; ButtonStyle = BarButtonStyle.DropDown; }

        public Color SelectedColor
        {
            get => selectedColor;
            set
            {
                if (selectedColor.ToArgb() == value.ToArgb() && selectedColor.A == value.A) return;
                selectedColor = value;
                OnInternalColorChanged();
            }
        }

        protected virtual void OnInternalColorChanged() { }
    }

    [DesignerCategory("")]
    public class ChangeFontColorItem : ChangeColorItemBase { public ChangeFontColorItem() : base(Color.Red) { } }

    [DesignerCategory("")]
    public class ChangeFontHighlightColorItem : ChangeColorItemBase { public ChangeFontHighlightColorItem() : base(Color.Yellow) { } }

    [DesignerCategory("")]
    public class ChangeParagraphBackColorItem : ChangeColorItemBase { public ChangeParagraphBackColorItem() : base(Color.Transparent) { } }
}
