/*
 * Abstract base for map appearance rules. It holds a data value expression, bucketing settings
 * (distribution type, bucket count, start and end values, an explicit bucket list) and legend and
 * data element settings. The constructor assigns the values that Defaults and the DefaultValue
 * attributes repeat, and leaves StartValue, EndValue and the string names null. GetExpressions is
 * virtual, so subclasses can extend the set it yields.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    public abstract class MapAppearanceRule
    {
        #region Fields

        /// <summary>
        /// Readonly and exposed through MapBuckets without a setter, so buckets are added to or
        /// removed from this one list.
        /// </summary>
        private readonly IList<MapBucket> _mapBuckets = new List<MapBucket>();

        #endregion

        public static class Defaults
        {
            public const MapRuleDistributionType DistributionType = MapRuleDistributionType.Optimal;
            public const int BucketCount                          = 5;
            public const DataElementOutput DataElementOutput      = PageReportModel.DataElementOutput.Output;
            public const string LegendText                        = "#FROMVALUE{N0} - #TOVALUE{N0}";
        }

        protected MapAppearanceRule()
        {
            DistributionType         = ExpressionInfo.FromString(MapRuleDistributionType.Optimal.ToString());
            // BucketCount is stored as an Integer-typed expression parsed from the text of 5.
            BucketCount              = ExpressionInfo.Parse(5.ToString(), ExpressionResultType.Integer);
            DataValue                = ExpressionInfo.EmptyString;
            DataElementOutput        = DataElementOutput.Output;
            LegendText               = "#FROMVALUE{N0} - #TOVALUE{N0}";
        }

        public ExpressionInfo DataValue { get; set; }

        [ExpressionBaseType(typeof(MapRuleDistributionType))]
        [DefaultValue(MapRuleDistributionType.Optimal)]
        public ExpressionInfo DistributionType { get; set; }

        [ExpressionBaseType(typeof(int))]
        [DefaultValue(5)]
        public ExpressionInfo BucketCount { get; set; }

        public ExpressionInfo StartValue { get; set; }

        public ExpressionInfo EndValue { get; set; }

        public IList<MapBucket> MapBuckets => _mapBuckets;

        public string LegendName { get; set; }

        [ExpressionBaseType(typeof(string))]
        [DefaultValue("#FROMVALUE{N0} - #TOVALUE{N0}")]
        public ExpressionInfo LegendText { get; set; }

        public string DataElementName { get; set; }

        public DataElementOutput DataElementOutput { get; set; }

        /// <summary>
        /// A lazy iterator: each enumeration reads the properties as they are at that moment.
        /// StartValue and EndValue yield null unless they were set. LegendText, the buckets and the
        /// string properties are not yielded.
        /// </summary>
        public virtual IEnumerable<ExpressionInfo> GetExpressions()
        {
            yield return DataValue;
            yield return DistributionType;
            yield return BucketCount;
            yield return StartValue;
            yield return EndValue;
        }
    }
}
