using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Defines a rule for the range of sizes to use with the map type Bubble.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class MapSizeRule : MapAppearanceRule
	{
		/// <summary>
		/// Defines the default value of the minimum size for data bubbles.
		/// </summary>
		public const string StartSizeDefaultValue = "5pt";

		/// <summary>
		/// Defines the default value of the maximum size for data bubbles.
		/// </summary>
		public const string EndSizeDefaultValue = "30pt";

		/// <summary>
		/// Initializes a new instance of the <see cref="MapSizeRule"/> class.
		/// </summary>
		public MapSizeRule()
		{
			// The sizes are kept as length strings with units, such as "5pt", rather than bare
			// numbers, so the unit travels with the value. By default, bubbles range from 5pt to
			// 30pt.
			StartSize = ExpressionInfo.FromString(StartSizeDefaultValue);
			// Nothing here checks that EndSize is at least StartSize. A rule with StartSize "30pt"
			// and EndSize "5pt" is accepted as it is.
			EndSize = ExpressionInfo.FromString(EndSizeDefaultValue);
		}

		/// <summary>
		/// Gets or sets an expression that computes the size of the smallest bubble style marker.
		/// </summary>
		/// <value>
		/// An expression that computes the size of the smallest bubble style marker. The default is "5pt".
		/// </value>
		[ExpressionBaseType(typeof(Length))]
		[DefaultValue(StartSizeDefaultValue)]
		public ExpressionInfo StartSize { get; set; }

		/// <summary>
		/// Gets or sets an expression that computes the size of the largest bubble style marker.
		/// </summary>
		/// <value>
		/// An expression that computes the size of the largest bubble style marker. The default is "30pt".
		/// </value>
		[ExpressionBaseType(typeof(Length))]
		[DefaultValue(EndSizeDefaultValue)]
		public ExpressionInfo EndSize { get; set; }

		/// <summary>
		/// Gets all the expressions on which this object depends.
		/// </summary>
		/// <returns>
		/// A sequence of expressions.
		/// </returns>
		public override IEnumerable<ExpressionInfo> GetExpressions()
		{
			// The two size expressions are appended after those of the base rule. Unlike the other
			// elements in this set, this method is public and overrides the base method.
			return base.GetExpressions().Concat(new[]
				{
					StartSize,
					EndSize
				});
		}
	}
}
