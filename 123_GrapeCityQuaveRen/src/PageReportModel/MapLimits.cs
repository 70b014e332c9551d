/*
 * Holds the four bounds of a map's coordinate extent as floating-point expressions, each starting
 * as NaN, and lists them for callers that gather a report's expressions. The constructor fills
 * every bound, and GetExpressions reads the properties only when enumerated, so it reports
 * whatever they hold at that moment.
 */
using GrapeCity.Enterprise.Data.Expressions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapLimits
    {
        /// <summary>
        /// A constant, so it can be the argument of the DefaultValue attributes below; the
        /// constructor also turns it into each bound's starting expression.
        /// </summary>
        public const double LimitDefaultValue = double.NaN;

        public MapLimits()
        {
            // Invariant culture gives the text "NaN" whatever the current culture's NaN symbol is,
            // so the parsed expression does not vary between machines.
            MinimumX = ExpressionInfo.Parse(LimitDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
            MinimumY = ExpressionInfo.Parse(LimitDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
            MaximumX = ExpressionInfo.Parse(LimitDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
            MaximumY = ExpressionInfo.Parse(LimitDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
        }

        [ExpressionBaseType(typeof(double))]
        [DefaultValue(LimitDefaultValue)]
        public ExpressionInfo MinimumX { get; set; }

        [ExpressionBaseType(typeof(double))]
        [DefaultValue(LimitDefaultValue)]
        public ExpressionInfo MinimumY { get; set; }

        [ExpressionBaseType(typeof(double))]
        [DefaultValue(LimitDefaultValue)]
        public ExpressionInfo MaximumX { get; set; }

        [ExpressionBaseType(typeof(double))]
        [DefaultValue(LimitDefaultValue)]
        public ExpressionInfo MaximumY { get; set; }

        internal IEnumerable<ExpressionInfo> GetExpressions()
        {
            // The order is fixed as MinimumX, MinimumY, MaximumX, MaximumY, and a bound set to
            // null is yielded as null.
            yield return MinimumX;
            yield return MinimumY;
            yield return MaximumX;
            yield return MaximumY;
        }
    }
}
