using System.Collections.Generic;
using System.Diagnostics.Contracts;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.ComponentModel;
using ExpressionBaseTypeAttribute = GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ExpressionBaseTypeAttribute;
using System.Globalization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a map theme color rule that enables you to customize assigning data values 
	/// to particular ranges and assigning colors to those ranges.
	/// </summary>		
	public abstract class MapAppearanceRule
	{
		/// <summary>
		/// Created once and never replaced, so MapBuckets never returns null.
		/// </summary>
		private readonly IList<MapBucket> _mapBuckets = new List<MapBucket>();
		/// <summary>
		/// Initializes a new instance of the MapAppearanceRule class.
		/// </summary>
		protected MapAppearanceRule()
		{
			// The constructor writes the same defaults as the Defaults class and the DefaultValue
			// attributes as literals; a change to one must be repeated in the others or
			// serialization that omits defaults will drop or misread values.
			DistributionType = ExpressionInfo.FromString(MapRuleDistributionType.Optimal.ToString());
			// The count is formatted with the invariant culture so the parsed integer expression
			// does not depend on the current thread culture.
			BucketCount = ExpressionInfo.Parse(5.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Integer);
			DataValue = ExpressionInfo.EmptyString;
			DataElementOutput = DataElementOutput.Output;
			// The legend text is a plain string converted implicitly to an expression, unlike
			// DataValue and BucketCount, which are built explicitly.
			LegendText = "#FROMVALUE{N0} - #TOVALUE{N0}";
		}

		/// <summary>
		/// The value a rule is based on.
		/// </summary>
		public ExpressionInfo DataValue { get; set; }

		/// <summary>
		/// The rule distribution type: the number of values in ranges may be equal, or a type may be
		/// selected automatically.
		/// </summary>
		[DefaultValue(MapRuleDistributionType.Optimal)]
		[ExpressionBaseType(typeof(MapRuleDistributionType))]
		public ExpressionInfo DistributionType { get; set; }

		/// <summary>
		/// The number of color ranges a map's theme has.
		/// </summary>
		[ExpressionBaseType(typeof(int))]
		[DefaultValue(5)]
		public ExpressionInfo BucketCount { get; set; }

		/// <summary>
		/// The start value of the custom range a color rule is based on.
		/// </summary>
		public ExpressionInfo StartValue { get; set; }

		/// <summary>
		/// The end value of the custom range a color rule is based on.
		/// </summary>
		public ExpressionInfo EndValue { get; set; }

		/// <summary>
		/// Represents a collection of map buckets a theme containing this rule has.
		/// </summary>
		public IList<MapBucket> MapBuckets
		{
			// Only a getter is exposed; the list instance is fixed for the rule's lifetime and
			// callers change buckets by editing its contents.
			get { return _mapBuckets; }
		}

		/// <summary>
		/// Gets or sets the legend name of a color rule used for a theme legend.
		/// </summary>
		public string LegendName { get; set; }

		/// <summary>
		/// Represents text displayed in the theme
		/// legend for the corresponding color bucket.
		/// </summary>
		[DefaultValue("#FROMVALUE{N0} - #TOVALUE{N0}")]
		[ExpressionBaseType(typeof(string))]
		public ExpressionInfo LegendText { get; set; }

		/// <summary>
		/// Represents the name of a data element that outputs a value that a rule depends on.
		/// </summary>
		public string DataElementName { get; set; }

		/// <summary>
		/// Indicates whether a dataset is included in the report instance.
		/// </summary>
		public DataElementOutput DataElementOutput { get; set; }

		/// <summary>
		/// Enumerates the resource expressions contained within the rule.
		/// </summary>
		/// <returns>Expressions contained within the rule.</returns>
		[Pure]
		public virtual IEnumerable<ExpressionInfo> GetExpressions()
		{
			// StartValue and EndValue have no default and are null until set, so callers of this
			// enumeration must handle null items.
			yield return DataValue;
			yield return DistributionType;
			yield return BucketCount;
			yield return StartValue;
			yield return EndValue;
		}

		/// <summary>
		/// Provides the default values of the properties of the <see cref="MapAppearanceRule"/> class.
		/// </summary>
		public static class Defaults
		{
			/// <summary>
			/// Represents the default rule distribution type: Optimal.
			/// </summary>
			public const MapRuleDistributionType DistributionType = MapRuleDistributionType.Optimal;

			/// <summary>
			/// Represents the default number of color ranges: 5.
			/// </summary>
			public const int BucketCount = 5;

			/// <summary>
			/// Indicates whether a dataset is included in the report instance.
			/// </summary>
			public const DataElementOutput DataElementOutput = PageReportModel.DataElementOutput.Output;

			/// <summary>
			/// The default value that is displayed in the theme legend for each corresponding color bucket.
			/// </summary>
			public const string LegendText = "#FROMVALUE{N0} - #TOVALUE{N0}";
		}
	}
}
