namespace GrapeCity.QuaveRen.PageReportModel
{
    using System;
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;

    /// <summary>
    /// Defines methods for working with <see cref="ExpressionInfo"/>.
    /// </summary>
    public static class StyleExpressionExtensions
    {
        /// <summary>
        /// Checks whether the specified expression represents an inherited value.
        /// </summary>
        /// <param name="value">The expression.</param>
        /// <returns>
        /// <c>True</c> if specified expression represents an inherited value. <c>False</c> - otherwise.
        /// </returns>
        public static bool IsInheritedValue(this ExpressionInfo value)
        {
            // A null expression counts as not inherited. The text is compared with "Inherit"
            // ordinally, ignoring case.
            return value != null &&
                   string.Equals(value.ToString(), "Inherit", StringComparison.OrdinalIgnoreCase);
        }
    }
}
