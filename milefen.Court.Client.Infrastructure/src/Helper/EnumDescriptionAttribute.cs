using System;

namespace milefen.Court.Client.Infrastructure.Helper
{
    /// <summary>
    /// 枚举显示文本，如 [EnumDescription("法官")]
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDescriptionAttribute : Attribute
    {
        /// <summary>
        /// Fields only and one per field, so each enum member has at most one description.
        /// </summary>
        public EnumDescriptionAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; }
    }
}
