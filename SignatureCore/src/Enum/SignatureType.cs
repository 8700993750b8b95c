using System;

namespace SignatureCore.Enum
{
    /// <summary>
    /// 签名设备类型
    /// </summary>
    public enum SignatureType
    {
        /// <summary>
        /// 汉王设备
        /// </summary>
        HanWang,

        /// <summary>
        /// 大恒设备
        /// </summary>
        DaHeng,

        /// <summary>
        /// HTTP网络设备，与Pos机相连
        /// </summary>
        HttpTJ
    }
}
