using System;
using System.ComponentModel;
using System.Reflection;

namespace PELDEBEX.Utils.Common
{
    /// <summary>
    /// Display text helpers.
    /// </summary>
    public static class Format
    {
        /// <summary>
        /// Gets the [Description] text of an enum value, else its name.
        /// </summary>
        public static string GetDescription(Enum value)
        {
            if (value == null)
            {
                return null;
            }

            var name = value.ToString();
            var attribute = value.GetType().GetField(name)?.GetCustomAttribute<DescriptionAttribute>();
            return attribute?.Description ?? name;
        }
    }
}
