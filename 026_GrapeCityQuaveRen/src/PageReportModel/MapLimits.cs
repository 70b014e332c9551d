/*
 * Holds the four coordinate bounds of a map, each a float expression that starts at NaN. The
 * constructor parses the same NaN text into all four limits, and GetExpressions yields them in the
 * order MinimumX, MinimumY, MaximumX, MaximumY.
 */
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public sealed class MapLimits
	{
		/// <summary>
		/// NaN never equals itself, so a test for an unchanged limit must use double.IsNaN rather
		/// than ==.
		/// </summary>
		public const double LimitDefaultValue = double.NaN;
        
        public MapLimits()
        {
            // InvariantCulture makes the parsed text "NaN" whatever the thread culture is, so the
            // starting expression never depends on locale.
            this.MinimumX = ExpressionInfo.Parse(LimitDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
            this.MinimumY = ExpressionInfo.Parse(LimitDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
            this.MaximumX = ExpressionInfo.Parse(LimitDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
            this.MaximumY = ExpressionInfo.Parse(LimitDefaultValue.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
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
			yield return this.MinimumX;
			yield return this.MinimumY;
			yield return this.MaximumX;
			yield return this.MaximumY;
		}
	}
}
