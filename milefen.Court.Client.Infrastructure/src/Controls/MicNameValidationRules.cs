/*
 * A DevExpress validation rule for mic names: a value passes only if it is a string that is not
 * null, empty or all whitespace and has at most 10 characters.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors.DXErrorProvider;

namespace milefen.Court.Client.Infrastructure.Controls
{
    /// <summary>
    /// 漂浮窗校验
    /// </summary>
    public class MicNameValidationRules : ValidationRule
    {
        /// <summary>
        /// 校验
        /// </summary>
        /// <param name="control">控件</param>
        /// <param name="value">输入值</param>
        /// <returns>返回校验结果</returns>
        public override bool Validate(Control control, object value)
        {
            //检查是做空校验
            string Name = value as string;
            // A value that is not a string becomes null through as and fails.
            return !string.IsNullOrWhiteSpace(Name) && Name.Length > 0 && Name.Length <= 10;
        }
    }
}
