using SignatureCore.Enum;

namespace SignatureCore.Model
{
    /// <summary>
    /// 签批界面源
    /// </summary>
    public class SignViewModel
    {
        /// <summary>
        /// 构建器
        /// </summary>
        /// <param name="windowType">界面类型</param>
        /// <param name="needFingerprints">指纹选项始终存在，该值影响是否验证指纹</param>
        /// <param name="signPerson">客户信息</param>
        /// <param name="message">提示信息</param>
        public SignViewModel(SignWindowType windowType, bool needFingerprints, PersonInfo signPerson, string message)
        {
            // The order of assignment here differs from the parameter order. NeedFingerprints only
            // decides whether the fingerprint is verified, because the fingerprint option is
            // always shown. SignPerson and Message are stored as passed, null included.
            WindowType = windowType;
            SignPerson = signPerson;
            NeedFingerprints = needFingerprints;
            Message = message;
        }
        /// <summary>
        /// 签批界面类型
        /// </summary>
        public SignWindowType WindowType { get; set; }

        /// <summary>
        /// 是否需要指纹
        /// </summary>
        public bool NeedFingerprints { get; set; }

        /// <summary>
        /// 签批人
        /// </summary>
        public PersonInfo SignPerson { get; set; }

        /// <summary>
        /// 提示信息，签名屏顶部的文字提示信息
        /// </summary>
        public string Message { get; set; }
    }
}
