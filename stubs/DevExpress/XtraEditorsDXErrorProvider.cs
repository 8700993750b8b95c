// Stand-in for DevExpress.XtraEditors.DXErrorProvider (DevExpress WinForms validation): a rule
// per control, checked when the control validates (leaving it, or BaseEdit.DoValidate); a failed
// rule cancels the validation and shows its ErrorText beside the control.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.DXErrorProvider
{
    public class ValidationRule
    {
        public string ErrorText { get; set; } = "输入的值无效";
        public virtual bool Validate(Control control, object value) => true;
    }

    [DesignerCategory("")]
    public class DXValidationProvider : Component
    {
        private readonly ErrorProvider errorProvider = new ErrorProvider();
        private readonly Dictionary<Control, ValidationRule> rules = new Dictionary<Control, ValidationRule>();

        public void SetValidationRule(Control control, ValidationRule rule)
        {
            if (!rules.ContainsKey(control)) control.Validating += (s, e) => e.Cancel = !Validate(control);
            rules[control] = rule;
        }

        private bool Validate(Control control)
        {
            var rule = rules[control];
            bool valid = rule == null || rule.Validate(control, control is BaseEdit edit ? edit.EditValue : control.Text);
            errorProvider.SetError(control, valid ? "" : rule.ErrorText);
            return valid;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) errorProvider.Dispose();
            base.Dispose(disposing);
        }
    }
}
