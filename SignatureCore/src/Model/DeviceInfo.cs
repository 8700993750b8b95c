namespace SignatureCore.Model
{
    /// <summary>
    /// 设备信息
    /// </summary>
    public class DeviceInfo
    {
        /// <summary>
        /// 设备类型
        /// </summary>
        public string DeviceType;

        /// <summary>
        /// 产品ID
        /// </summary>
        public string ProductId;

        /// <summary>
        /// 厂商ID
        /// </summary>
        public string VendorId;

        /// <summary>
        /// 驱动版本
        /// </summary>
        public string DriverVersion;

        /// <summary>
        /// 设备认证字符串
        /// </summary>
        public string Certificate;


    }
}
