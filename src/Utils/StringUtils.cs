using System;

namespace PELDEBEX.Utils.Common
{
    /// <summary>
    /// String helpers.
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// Compares two strings culture-invariant and case-insensitive; two nulls are equal.
        /// </summary>
        public static bool EqualsInvariant(string a, string b)
        {
            return string.Equals(a, b, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
