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
        SXOnlyChop,
        /// <summary>
        /// 签名，不捺印
        /// </summary>
        SXNoFinger,
        /// <summary>
        /// 签名后必须捺印
        /// </summary>
        SXPrintNoFinger,
        /// <summary>
        /// 签名
        /// </summary>
        Sign,
        /// <summary>
        /// 书写界面：签名
        /// </summary>
        YTQM,
        /// <summary>
        /// 书写界面：签字
        /// </summary>
        YTQZ,
        /// <summary>
        /// 批注
        /// </summary>
        PC,
        /// <summary>
        /// 书写界面：抄写
        /// </summary>
        YTCY,
        /// <summary>
        /// 签名，不要指纹
        /// </summary>
        Rao,
        /// <summary>
        /// 采集指纹
        /// </summary>
        CJZW,
        /// <summary>
        /// 手写签名
        /// </summary>
        手写签名
    }
}
