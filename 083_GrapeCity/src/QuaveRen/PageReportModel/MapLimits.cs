using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Services.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents the definition of the grid/tile layer limits.
    /// </summary>
    public sealed class MapLimits
    {
        /// <summary>
        /// Gets or sets an expression which resolves to the minimum X limit.
        /// </summary>
        /// <value>The minimum X limit.</value>
        [DefaultValue(LimitDefaultValue)]
        [ExpressionBaseType(typeof(double))]
        public ExpressionInfo MinimumX { get; set; }

        /// <summary>
        /// Gets or sets an expression which resolves to the minimum Y limit.
        /// </summary>
        /// <value>The minimum Y limit.</value>
        [ExpressionBaseType(typeof(double)), DefaultValue(LimitDefaultValue)]
        public ExpressionInfo MinimumY { get; set; }

        /// <summary>
        /// Gets or sets an expression which resolves to the maximum X limit.
        /// </summary>
        /// <value>The maximum X limit.</value>
        [ExpressionBaseType(typeof(double)), DefaultValue(LimitDefaultValue)]
        public ExpressionInfo MaximumX { get; set; }

        /// <summary>
        /// Gets or sets an expression which resolves to the maximum Y limit.
        /// </summary>
        /// <value>The maximum Y limit.</value>
        [ExpressionBaseType(typeof(double)), DefaultValue(LimitDefaultValue)]
        public ExpressionInfo MaximumY { get; set; }

        /// <summary>
        /// NaN marks a limit as unset; being a constant, it also serves as the DefaultValue
        /// attribute argument on all four limit properties.
        /// </summary>
        public const double LimitDefaultValue = double.NaN;

        /// <summary>
        /// Yields the four limits in a fixed order: minimum X, minimum Y, maximum X, maximum Y. A
        /// property set to null is yielded as null, not skipped.
        /// </summary>
        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            yield return MinimumX;
            yield return MinimumY;
            yield return MaximumX;
            yield return MaximumY;
        }

        public MapLimits()
        {
            // Each limit starts as the invariant-culture text of NaN parsed as a Float expression,
            // so the value matches the DefaultValue attribute and does not depend on the current
            // culture's number format.
            MinimumX = ExpressionInfo.Parse(LimitDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
            MinimumY = ExpressionInfo.Parse(LimitDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
            MaximumX = ExpressionInfo.Parse(LimitDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
            MaximumY = ExpressionInfo.Parse(LimitDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
		}
    }
}
