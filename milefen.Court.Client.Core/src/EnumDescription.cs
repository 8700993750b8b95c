using System;
using System.ComponentModel;
using System.Reflection;

namespace milefen.Court.Client.Core
{
    /// <summary>Display text of enum members, taken from their [Description].</summary>
    public static class EnumDescription
    {
        /// <summary>The member's [Description] text, or its name when it has none.</summary>
        public static string GetEnumDescription(Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var attribute = field?.GetCustomAttribute<DescriptionAttribute>();
            return attribute != null ? attribute.Description : value.ToString();
        }
    }
}
