using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Defines the primitive structure that aggregates the values for content borders.
	/// </summary>
	struct BorderStyles2
	{
		#region Fields

		/// <summary>
		/// Defines a styles of each side of a box used for empty content.
		/// </summary>
		public static readonly BorderStyles2 None = new BorderStyles2(
			PageReportModel.BorderDrawingStyle.None,
			PageReportModel.BorderDrawingStyle.None,
			PageReportModel.BorderDrawingStyle.None,
			PageReportModel.BorderDrawingStyle.None
			);
		#endregion
		#region .ctors

		/// <summary>
		/// Initializes a new instance of the <see cref="BorderStyles2"/> structure 
		/// by the specified set of border drawing styles.
		/// </summary>
		/// <param name="left">Border drawing style for left side of content rectangle.</param>
		/// <param name="top">Border drawing style for top side of content rectangle.</param>
		/// <param name="right">Border drawing style for right side of content rectangle.</param>
		/// <param name="bottom">Border drawing style for bottom side of content rectangle.</param>
		public BorderStyles2(PageReportModel.BorderDrawingStyle left, PageReportModel.BorderDrawingStyle top, PageReportModel.BorderDrawingStyle right, PageReportModel.BorderDrawingStyle bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}
		#endregion

		#region Components
		/// <summary>
		/// Defines a drawing style for a left side of content area.
		/// </summary>
		public readonly PageReportModel.BorderDrawingStyle Left;
		/// <summary>
		/// Defines a drawing style for a top side of content area.
		/// </summary>
		public readonly PageReportModel.BorderDrawingStyle Top;
		/// <summary>
		/// Defines a drawing style for a right side of content area.
		/// </summary>
		public readonly PageReportModel.BorderDrawingStyle Right;
		/// <summary>
		/// Defines a drawing style for a bottom side of content area.
		/// </summary>
		public readonly PageReportModel.BorderDrawingStyle Bottom;
		#endregion
		#region Producers

		/// <summary>
		/// Gets the default box for the given content area.
		/// </summary>
		/// <param name="area">Layout content area.</param>
		/// <returns>Resolved box.</returns>
		public static BorderStyles2 ForArea(ILayoutArea area)
		{
			// Extended styles give typed per-side values that fall back to the default style.
			// Plain styles give strings, where an empty side uses the default before parsing.
			// Anything else, including a null style, gives None.
			var style = area.GetStyle();
			switch (style)
			{
				case IStyle v:
					{
						switch (v as IStyleExtended)
						{
							case IStyleExtended w:
								return new BorderStyles2(
									left: w.LeftBorderStyleValue ?? w.DefaultBorderStyleValue,
									top: w.TopBorderStyleValue ?? w.DefaultBorderStyleValue,
									right: w.RightBorderStyleValue ?? w.DefaultBorderStyleValue,
									bottom: w.BottomBorderStyleValue ?? w.DefaultBorderStyleValue
								);
						}
						var st = style.DefaultBorderStyle;
						var left = style.LeftBorderStyle;
						var top = style.TopBorderStyle;
						var right = style.RightBorderStyle;
						var bottom = style.BottomBorderStyle;
						if (string.IsNullOrEmpty(left)) left = st;
						if (string.IsNullOrEmpty(top)) top = st;
						if (string.IsNullOrEmpty(right)) right = st;
						if (string.IsNullOrEmpty(bottom)) bottom = st;
						var boxleft = StyleParsers.ParseBorderStyle(left);
						var boxtop = StyleParsers.ParseBorderStyle(top);
						var boxright = StyleParsers.ParseBorderStyle(right);
						var boxbottom = StyleParsers.ParseBorderStyle(bottom);
						return new BorderStyles2(boxleft, boxtop, boxright, boxbottom);
					}
			}
			return None;
		}
		#endregion
	}
}
