/*
 * Positions a map item by Left and Top float expressions and a Unit expression, all starting at 0
 * in Percentage units, and yields them in that order for expression walks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable]
	public sealed class MapLocation
	{
		public MapLocation()
		{
			// Left and Top are parsed as Float expressions, while Unit is built from the enum name
			// string through FromString.
			Left = ExpressionInfo.Parse(Defaults.Left, ExpressionResultType.Float);
			Top = ExpressionInfo.Parse(Defaults.Top, ExpressionResultType.Float);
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
