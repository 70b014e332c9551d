/*
 * Places a map item by left and top offsets and a unit, each stored as an expression that starts
 * at 0, 0 and Percentage. Defaults holds those values as constants for the DefaultValue
 * attributes. GetExpressions yields Left, Top and Unit in that order.
 */
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable()]
	public sealed class MapLocation
	{
		public MapLocation()
		{
            // Left and Top are parsed as float expressions, while Unit below is built by
            // FromString from the plain enum name "Percentage".
            Left = ExpressionInfo.Parse("0", ExpressionResultType.Float);
            Top = ExpressionInfo.Parse("0", ExpressionResultType.Float);
            Unit = ExpressionInfo.FromString(MapUnit.Percentage.ToString());

		}

		[ExpressionBaseType(typeof(double))]
		[DefaultValue(Defaults.Left)]
		public ExpressionInfo Left { get; set; }

		[ExpressionBaseType(typeof(double))]
		[DefaultValue(Defaults.Top)]
		public ExpressionInfo Top { get; set; }

		[ExpressionBaseType(typeof(MapUnit))]
		[DefaultValue(Defaults.Unit)]
		public ExpressionInfo Unit { get; set; }

		internal IEnumerable<ExpressionInfo> GetExpressions()
		{
			yield return Left;
			yield return Top;
			yield return Unit;
		}


		public static class Defaults
		{
			public const string Left = "0";
			public const string Top = "0";
			public const MapUnit Unit = MapUnit.Percentage;
		}
	}
}
