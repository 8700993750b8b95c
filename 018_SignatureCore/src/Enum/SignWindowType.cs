using System;

namespace SignatureCore.Enum
{
    /// <summary>
    /// 签批界面类型
    /// </summary>
    public enum SignWindowType
    {
        /// <summary>
        /// 缺省
        /// </summary>
        Default,
        /// <summary>
        /// 签名屏同时签名和盖章
        /// </summary>
        SXSignAndChop,
        /// <summary>
        /// 签名屏显示“签字”文字
        /// </summary>
        SXSign,
        /// <summary>
        /// 签名屏显示“知悉”文字
        /// </summary>
        SXConfigSign,
        /// <summary>
        /// 签名屏显示“拒签”文字
        /// </summary>
        SXRefuseSign,
        /// <summary>
        /// 签名屏显示“其他”文字
        /// </summary>
        SXOtherSign,
        /// <summary>
        /// 签名屏显示拍照界面
        /// </summary>
        SXConfirmPhotos,
        /// <summary>
        /// 签名屏显示“签字”文字
        /// </summary>
        SXOnlySign,
        /// <summary>
        /// 签名屏显示“盖章”文字
        /// </summary>
        SXOnlyChop
    }
}
