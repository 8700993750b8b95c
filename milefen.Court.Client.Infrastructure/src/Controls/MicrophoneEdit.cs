/*
 * Shows one microphone as a row with its number, an editable name and a spoken-language choice.
 * The data constructor fills the row from a Microphone and registers a validation rule on the name
 * box. UpdataItem replaces the language choices for a given mode. Each name edit is validated, and
 * MicNameChanged is raised only when validation passes. GetMicLanguage reads back the microphone
 * id and the chosen language as an enum name.
 */
using milefen.Court.Client.Service.Entity;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using milefen.Court.Client.Core;
using milefen.Court.Client.Service;

namespace milefen.Court.Client.Infrastructure.Controls
{
    public partial class MicrophoneEdit : UserControl
    {
        public MicrophoneEdit()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Chains to the parameterless constructor so the designer's controls exist before they are
        /// filled.
        /// </summary>
        public MicrophoneEdit(Microphone mic, DXValidationProvider dxValidationProvider)
            : this()
        {
            this.labelMicNo.Text = string.Format("{0}号麦", mic.Seq);
            // Names longer than 10 characters are cut to their first 10, so a 12-character name
            // shows characters 0–9. The MaxLength set next applies only to later typing.
            textMicName.Text = mic.Name.Length > 10 ? mic.Name.Substring(0, 10) : mic.Name;
            // Tag carries the microphone id that GetMicLanguage later turns into a string.
            textMicName.Tag = mic.MicId;
            textMicName.Properties.MaxLength = MicrophoneManager.MaxLength;
            textMicName.Properties.ValidateOnEnterKey = true;
            // The rule is registered on the caller's provider, which the DoValidate calls below
            // use.
            dxValidationProvider.SetValidationRule(textMicName, new MicNameValidationRules());
        }

        /// <summary>
        /// 二次元下拉框数据渲染
        /// </summary>
        /// <param name="index"></param>
        /// <param name="text"></param>
        public void UpdataItem(int index, string text = null)
        {
            // Clearing first removes the designer's three default entries, so only this mode's
            // choices remain. An index outside 0–6 leaves the list empty and the selection
            // unchanged.
            comboBoxLanguage.Properties.Items.Clear();
            switch (index)
            {
                // One-language modes (0, 2, 4) always select their single entry.
                case 0: comboBoxLanguage.Properties.Items.Add(EnumToString.ToFriendlyString(MicLanguageType.mandarin)); comboBoxLanguage.SelectedIndex = 0; break;
                case 1: comboBoxLanguage.Properties.Items.Add(EnumToString.ToFriendlyString(MicLanguageType.mandarin));
                    comboBoxLanguage.Properties.Items.Add(EnumToString.ToFriendlyString(MicLanguageType.uygur));
                    if (text != null)
                    {
                        // text is compared with the enum name, such as "mandarin", not with the
                        // displayed text. Any other non-null value selects the second entry.
                        if (text == MicLanguageType.mandarin.ToString()) { comboBoxLanguage.SelectedIndex = 0; }
                        else comboBoxLanguage.SelectedIndex = 1;
                    }
                    else comboBoxLanguage.SelectedIndex = 0; break;
                case 2: comboBoxLanguage.Properties.Items.Add(EnumToString.ToFriendlyString(MicLanguageType.uygur)); comboBoxLanguage.SelectedIndex = 0; break;
                case 3: comboBoxLanguage.Properties.Items.Add(EnumToString.ToFriendlyString(MicLanguageType.mandarin));
                    comboBoxLanguage.Properties.Items.Add(EnumToString.ToFriendlyString(MicLanguageType.tibetan));
                    if (text != null)
                    {
                        if (text == MicLanguageType.mandarin.ToString()) { comboBoxLanguage.SelectedIndex = 0; }
                        else comboBoxLanguage.SelectedIndex = 1;
                    }
                    else comboBoxLanguage.SelectedIndex = 0; break;
                case 4: comboBoxLanguage.Properties.Items.Add(EnumToString.ToFriendlyString(MicLanguageType.tibetan)); comboBoxLanguage.SelectedIndex = 0; break;
                case 5: comboBoxLanguage.Properties.Items.Add(EnumToString.ToFriendlyString(MicLanguageType.mandarin));
                    comboBoxLanguage.Properties.Items.Add(EnumToString.ToFriendlyString(MicLanguageType.cantonese));
                    if (text != null)
                    {
                        if (text == MicLanguageType.mandarin.ToString()) { comboBoxLanguage.SelectedIndex = 0; }
                        else comboBoxLanguage.SelectedIndex = 1;
                    }
                    else comboBoxLanguage.SelectedIndex = 0; break;
                case 6: comboBoxLanguage.Properties.Items.Add(EnumToString.ToFriendlyString(MicLanguageType.mandarin));
                    comboBoxLanguage.Properties.Items.Add(EnumToString.ToFriendlyString(MicLanguageType.english));
                    if (text != null)
                    {
                        if (text == MicLanguageType.mandarin.ToString()) { comboBoxLanguage.SelectedIndex = 0; }
                        else comboBoxLanguage.SelectedIndex = 1;
                    }
                    else comboBoxLanguage.SelectedIndex = 0; break;
            }
        }
        /// <summary>
        /// Lets the hosting form trigger validation of the name without direct access to the text
        /// box.
        /// </summary>
        public void MicrophoneEditDoValidate()
        {
           textMicName.DoValidate();
        }
        private void textMicName_TextChanged(object sender, EventArgs e)
        {
            // An invalid name does not raise MicNameChanged, so subscribers only receive names
            // that passed the rule.
            if (textMicName.DoValidate())
            {
                if (this.MicNameChanged != null)
                {
                    this.MicNameChanged(this, new Core.EventArgs<TextEdit>() { Data = textMicName });
                }
            }
           
        }
        public List<string> GetMicLanguage()
        {
            // Returns two entries: the id from Tag, then the enum name for the combo text. The
            // second entry is null when the text matches no case in GetEnumString.
            return new List<string>() { textMicName.Tag.ToString(), GetEnumString(comboBoxLanguage.Text) };
        }
        public event EventHandler<Core.EventArgs<TextEdit>> MicNameChanged;
        private void textMicName_MouseEnter(object sender, EventArgs e)
        {
            try
            {
                //设置工具提示
                ToolTip toolTip1 = new ToolTip();
                // Each hover attaches a new tooltip showing the full current name. Any exception
                // from this is swallowed.
                toolTip1.SetToolTip(textMicName, textMicName.Text);
            }
            catch
            {
            }
        }

        //中文转换为枚举
        private string GetEnumString(string s)
        {
            // Turns the combo's display text back into an enum name, the reverse of
            // EnumToString.ToFriendlyString. Unmatched text returns null.
            switch (s)
            {
                case "普通话": return MicLanguageType.mandarin.ToString();
                case "维语": return MicLanguageType.uygur.ToString();
                case "藏语": return MicLanguageType.tibetan.ToString();
                case "粤语": return MicLanguageType.cantonese.ToString();
                case "英语": return MicLanguageType.english.ToString();
                default:return null;
            }
        }
    }
}
