// Stand-in for DevExpress.XtraEditors.Controls (DevExpress WinForms editors): editor buttons,
// text styles and the item list of a combo box.
using System.Collections.Generic;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Glyph, Combo, Close, Right, Left, Up, Down, OK, Plus, Minus, Delete, Clear, Search }

    /// <summary>Standard: the text can be typed; the others let the value be picked only.</summary>
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public ButtonPredefines Kind { get; set; }
    }

    public class EditorButtonCollection : List<EditorButton> { }

    public class ComboBoxItemCollection : List<object> { }
}
