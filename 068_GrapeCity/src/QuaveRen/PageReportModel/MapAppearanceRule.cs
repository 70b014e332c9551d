/*
 * Base for map visualization rules. It holds the data value, the distribution type, the bucket
 * count, the optional start and end bounds, explicit buckets and legend settings. The protected
 * constructor gives each expression-typed setting a default except the two bounds. GetExpressions
 * yields the five core expressions, and subclasses extend it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a &lt;MapColorRangeRule&gt;, &lt;MapColorPaletteRule&gt; element
    /// in Map Visualization Rule.
    /// </summary>
    public abstract class MapAppearanceRule
    {
        /// <summary>
        /// Readonly and exposed without a setter, so buckets are edited in place; they do not
        /// appear in GetExpressions.
        /// </summary>
        private readonly IList<MapBucket> _mapBuckets = new List<MapBucket>();

        /// <summary>
        /// Used by both the constructor and the DefaultValue attributes, so both report the same
        /// defaults.
        /// </summary>
        public static class Defaults
        {
            public const MapRuleDistributionType DistributionType = MapRuleDistributionType.Optimal;
            public const int BucketCount = 5;
            public const DataElementOutput DataElementOutput = PageReportModel.DataElementOutput.Output;
            public const string LegendText = "#FROMVALUE{N0} - #TOVALUE{N0}";
        }

        protected MapAppearanceRule()
        {
            DistributionType = ExpressionInfo.FromString(Defaults.DistributionType.ToString());
            // The invariant culture turns 5 into "5", which is then parsed as an Integer
            // expression.
            BucketCount = ExpressionInfo.Parse(Defaults.BucketCount.ToString(System.Globalization.CultureInfo.InvariantCulture), ExpressionResultType.Integer);
            // DataValue starts as the empty-string expression, not null, while StartValue and
            // EndValue stay null.
            DataValue = ExpressionInfo.EmptyString;
            DataElementOutput = Defaults.DataElementOutput;
            LegendText = Defaults.LegendText;
        }

        public ExpressionInfo DataValue { get; set; }

        [ExpressionBaseType(typeof(MapRuleDistributionType))]
        [DefaultValue(Defaults.DistributionType)]
        public ExpressionInfo DistributionType { get; set; }

        [ExpressionBaseType(typeof(int))]
        [DefaultValue(Defaults.BucketCount)]
        public ExpressionInfo BucketCount { get; set; }

        public ExpressionInfo StartValue { get; set; }

        public ExpressionInfo EndValue { get; set; }

        public IList<MapBucket> MapBuckets => _mapBuckets;

        public string LegendName { get; set; }

        [ExpressionBaseType(typeof(string))]
        [DefaultValue(Defaults.LegendText)]
        public ExpressionInfo LegendText { get; set; }

        public string DataElementName { get; set; }

        public DataElementOutput DataElementOutput { get; set; }

        /// <summary>
        /// Gets an enumerable sequence of ExpressionInfo objects.
        /// </summary>
        public virtual IEnumerable<ExpressionInfo> GetExpressions()
        {
            // Yields in a fixed order and can return null for StartValue or EndValue when they
            // were never set. LegendText and the buckets are not included.
            yield return DataValue;
            yield return DistributionType;
            yield return BucketCount;
            yield return StartValue;
            yield return EndValue;
        }
    }
}
