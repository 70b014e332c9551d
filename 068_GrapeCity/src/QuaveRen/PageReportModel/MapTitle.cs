/*
 * Map title sub-item. The constructor sets a zero Angle and a "0pt" text shadow offset. It then
 * writes "Inherit" into the Style's background, gradient, border and shadow entries and forces a
 * bold font weight. GetExpressions adds Text, Angle and TextShadowOffset after the base item's
 * expressions.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public sealed class MapTitle : MapDockableSubItem
	{
		public static class Defaults
		{
			public const double Angle = 0.0;
			public const string Text = "";
			public const string TextShadowOffset = "0pt";
			public const string ShadowOffsetDefaultValue = "0pt";
			public const string BackgroundColor = "";
			public const string BackgroundGradientEndColor = "";
			public static readonly string FontWeight = GrapeCity.QuaveRen.PageReportModel.FontWeight.Bold.ToString();
			public static readonly string BackgroundGradientType = GrapeCity.QuaveRen.PageReportModel.BackgroundGradientType.None.ToString();
			public const BorderDrawingStyle BorderStyle = BorderDrawingStyle.None;
		}

		public MapTitle()
		{
			// Formatting 0.0 with the invariant culture gives "0", which is parsed as a Float
			// expression regardless of the thread culture.
			Angle = ExpressionInfo.Parse(Defaults.Angle.ToString(CultureInfo.InvariantCulture), ExpressionResultType.Float);
			TextShadowOffset = (ExpressionInfo) Defaults.TextShadowOffset;
			// These lines overwrite whatever values the base construction put into Style with the
			// literal "Inherit". Style must already be non-null at this point, since it is used
			// here without a check.
			Style.BackgroundColor = (ExpressionInfo) "Inherit";
			Style.BackgroundGradientEndColor = (ExpressionInfo) "Inherit";
			Style.BackgroundGradientType = (ExpressionInfo) "Inherit";
			Style.FontWeight = (ExpressionInfo) Defaults.FontWeight;
			Style.BorderStyle.Default = (ExpressionInfo) "Inherit";
			Style.ShadowOffset = (ExpressionInfo) "Inherit";
		}

		public string Name { get; set; }

		[ExpressionBaseType(typeof (string))]
		[DefaultValue(typeof (ExpressionInfo), "")]
		public ExpressionInfo Text { get; set; }

		[ExpressionBaseType(typeof (double))]
		[DefaultValue(0.0)]
		public ExpressionInfo Angle { get; set; }

		[ExpressionBaseType(typeof (Length))]
		[DefaultValue(typeof (ExpressionInfo), "0pt")]
		public ExpressionInfo TextShadowOffset { get; set; }

		/// <summary>
		/// Text is not set by the constructor, so it yields null until it is assigned.
		/// </summary>
		internal override IEnumerable<ExpressionInfo> GetExpressions()
		{
		  return base.GetExpressions().Concat(new ExpressionInfo[]
		  {
		    Text,
		    Angle,
		    TextShadowOffset
        });
		}
	}
}
