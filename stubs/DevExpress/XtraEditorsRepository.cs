// Stand-in for DevExpress.XtraEditors.Repository (DevExpress WinForms editors): the property sets
// ("repository items") that editors keep their settings in. An editor makes its own on first use,
// of the type registered for its EditorTypeName (see Registrator), and settings reach the editor.
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component, ISupportInitialize
    {
        public virtual string EditorTypeName => "BaseEdit";
        public BorderStyles BorderStyle { get; set; }
        public bool AutoHeight { get; set; } = true;
        public string Name { get; set; }
        public BaseEdit OwnerEdit { get; internal set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public void BeginInit() { }

        public void EndInit()
        {
            if (OwnerEdit != null && Appearance.Options.UseFont && Appearance.Font != null) OwnerEdit.Font = Appearance.Font;
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        private int maxLength;
        public override string EditorTypeName => "TextEdit";
        public bool ValidateOnEnterKey { get; set; }
        public string NullValuePrompt { get; set; }
        public bool NullValuePromptShowForEmptyValue { get; set; }

        /// <summary>Most characters that can be typed; 0 means no limit.</summary>
        public int MaxLength
        {
            get => maxLength;
            set
            {
                maxLength = value;
                // A MaxLength of 0 caps typing at 32767 characters in this stub; in DevExpress 0
                // sets no limit.
                if (OwnerEdit is TextEdit edit) edit.MaskBox.MaxLength = value > 0 ? value : 32767;
            }
        }
    }

    public class RepositoryItemComboBox : RepositoryItemTextEdit
    {
        private TextEditStyles textEditStyle;
        public override string EditorTypeName => "ComboBoxEdit";
        public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();

        public TextEditStyles TextEditStyle
        {
            get => textEditStyle;
            set
            {
                textEditStyle = value;
                if (OwnerEdit is TextEdit edit) edit.MaskBox.ReadOnly = value != TextEditStyles.Standard;
            }
        }
    }

    public class TrackBarLabel
    {
        public TrackBarLabel(string label, int value) { Label = label; Value = value; }
        public string Label { get; set; }
        public int Value { get; set; }
    }

    public class RepositoryItemTrackBar : RepositoryItem
    {
        public override string EditorTypeName => "TrackBarControl";
        public int Minimum { get; set; }
        public int Maximum { get; set; } = 10;
        public bool ShowLabels { get; set; }
        public List<TrackBarLabel> Labels { get; } = new List<TrackBarLabel>();
    }
}
