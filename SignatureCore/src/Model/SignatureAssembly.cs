namespace SignatureCore.Model
{
    /// <summary>
    /// 签批程序集
    /// </summary>
    public class SignatureAssembly
    {
        /// <summary>
        /// 签批系统类型
        /// <see cref="Enum.SignatureType"/>
        /// </summary>
        public string SignatureType { get; set; }

        /// <summary>
        /// 程序集名称
        /// </summary>
        public string AssemblyString { get; set; }

        /// <summary>
        /// 类型名称
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// 构建器
        /// </summary>
        public SignatureAssembly()
        {
        }

        /// <summary>
        /// 构建器
        /// </summary>
        /// <param name="signatureType"></param>
        /// <param name="assemblyString"></param>
        /// <param name="typeName"></param>
        public SignatureAssembly(string signatureType, string assemblyString, string typeName)
        {
            // Type name, assembly name and the SignatureType string are kept exactly as passed,
            // with no check that the type name matches an Enum.SignatureType member or that the
            // assembly exists.
            SignatureType = signatureType;
            AssemblyString = assemblyString;
            TypeName = typeName;
        }
    }
}
