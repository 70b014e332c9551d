using GrapeCity.Enterprise.Data.Expressions;
using System;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Provides utilities extension methods for <see cref="PageReportModel"/> type.
    /// </summary>
    public static class StyleExpressionExtensions
    {
        /// <summary>
        /// Returns value that specifies whether the <see cref="ExpressionInfo"/> is a string <code>Inherit</code>.
        /// </summary>
        /// <param name="value">An <see cref="ExpressionInfo"/> object to test.</param>
        /// <returns><code>true</code> if the <paramref name="value"/> has a string <code>Inherit</code>; otherwise, <code>false</code>.</returns>
        public static bool IsInheritedValue(this ExpressionInfo value)
        {
            // Null counts as not inherited. The text is compared ordinally ignoring case, so
            // "inherit" and "INHERIT" also match, but surrounding spaces do not.
            return value != null && string.Equals(value.ToString(), "Inherit", StringComparison.OrdinalIgnoreCase);
        }
    }
}
