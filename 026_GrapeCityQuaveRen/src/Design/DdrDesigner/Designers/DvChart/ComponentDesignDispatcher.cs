/*
 * Helpers for chart designer labels and hit areas. The extension methods build readable names for
 * aggregates and expression lists, and Area pairs a component with its rounded rectangle.
 */
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	using static GrapeCity.QuaveRen.Rendering.Components.DV.ExpressionInfoExtensions;
	internal static class DisplayNameExtensions
	{
		private static string _delimiter = ", ";

		/// <summary>
		/// None returns the text unchanged; any other aggregate wraps it as Name(v), using the enum
		/// name.
		/// </summary>
		internal static string Format(this PageReportModel.DV.AggregateType aggregate, string v)
		{
			if (aggregate == PageReportModel.DV.AggregateType.None)
				return v;
			return $"{aggregate}({v})";
		}

		/// <summary>
		/// An empty dictionary gives "Empty"; otherwise entries read key.displayName, joined by a
		/// comma and a space.
		/// </summary>
		internal static string DisplayName(this Dictionary<string, ExpressionInfo> dict)
		{
			if (dict.Count == 0)
				return "Empty";
			return dict.Select(x => x.DisplayName()).Aggregate((i, j) => i + _delimiter + j);
		}

		internal static string DisplayName(this KeyValuePair<string, ExpressionInfo> pair)
		{
			return pair.Key + "." + pair.Value.GetDisplayName();
		}

		internal static string DisplayName(this ExpressionInfoCollection exprs)
		{
			if (exprs.Count == 0)
				return "Empty";
			return exprs.Select(x => x.GetDisplayName()).Aggregate((i, j) => i + _delimiter + j);
		}
	}

	internal struct Area
	{
		public Rectangle Rectangle;
		public IComponent Component;

		/// <summary>
		/// Scales with ScalingWithCurrentTwipsPerPx before rounding. A NaN width or height yields
		/// Rectangle.Empty.
		/// </summary>
		public Area(RectangleF rectangle, IComponent component)
		{
			rectangle = rectangle.ScalingWithCurrentTwipsPerPx();
			this.Rectangle = float.IsNaN(rectangle.Width) || float.IsNaN(rectangle.Height) ? Rectangle.Empty : Rectangle.Round(rectangle);
			this.Component = component;
		}
	}
}
