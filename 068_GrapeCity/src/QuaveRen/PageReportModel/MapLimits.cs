/*
 * Holds four numeric bounds, minimum and maximum X and Y, as float expressions, and lists them
 * through GetExpressions.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public sealed class MapLimits
	{
		/// <summary>
		/// Shared by the DefaultValue attributes below so that each property's declared default
		/// equals what the constructor sets.
		/// </summary>
		public const double LimitDefaultValue = double.NaN;

		public MapLimits()
		{
			// Invariant culture makes the text "NaN" regardless of the current culture, so the
			// parsed Float expression is the same on any machine.
			MinimumX = ExpressionInfo.Parse(double.NaN.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
			MinimumY = ExpressionInfo.Parse(double.NaN.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
			MaximumX = ExpressionInfo.Parse(double.NaN.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
			MaximumY = ExpressionInfo.Parse(double.NaN.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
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
			// Order is fixed: MinimumX, MinimumY, MaximumX, MaximumY.
			yield return MinimumX;
			yield return MinimumY;
			yield return MaximumX;
			yield return MaximumY;
		}
	}
}
