/*
 * Converts report style settings and report enum values into the chart drawing layer's types: it
 * builds backdrops, lines and borders from an IStyle, and maps tick marks, markers, positions,
 * border styles, gradient types, title positions and legend positions. Three lookup tables, built
 * once in the static constructor, back the position, border style and legend mappings; the other
 * mappings use switches or a plain cast. Unknown enum values are traced as errors and replaced
 * with a fixed default rather than thrown. CreateBackdrop prefers a background image from a site
 * service and falls back to a gradient or a solid color.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using Position = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position;
using TitlePosition = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.TitlePosition;
using VerticalAlignment = GrapeCity.QuaveRen.Extensibility.Rendering.Components.VerticalAlignment;
using Utils = GrapeCity.QuaveRen.Layout.Utils;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
	/// <summary>
	/// This is static class which helps to handle renderer tasks.
	/// </summary>
	internal static class RenderUtil
	{
        #region Static fields
		/// <summary>
		/// Maps each Position to an Alignment for MapPosition; it is filled in the static
		/// constructor and only read afterwards.
		/// </summary>
		private static readonly Hashtable _mapPosition;
        /// <summary>
        /// Maps BorderDrawingStyle to LineStyle for MapBorderStyle; Dashed and Dotted become Dash
        /// and Dot.
        /// </summary>
        private static readonly Hashtable _mapLineStyle;
        /// <summary>
        /// Maps LegendPosition to Alignment; an inside position and its Outside counterpart share
        /// one Alignment, so OutsideTopLeft and TopLeft both give TopLeft.
        /// </summary>
        private static readonly Hashtable _mapLegendPosition;
        #endregion
		/// <summary>
		/// Gets the gradient type.
		/// </summary>
		/// <returns>The gradient type.</returns>
		public static GradientType GetGradientType(IStyle style)
		{
			// With no gradient end color there is no gradient, whatever BackgroundGradientType
			// says.
			if (style.BackgroundGradientEndColor.Length == 0)
				return GradientType.None;
			try
			{
				// Parsing ignores case; a name that matches no GradientType member throws
				// ArgumentException, which is swallowed below so the method returns None.
				return (GradientType)Enum.Parse(typeof(GradientType), style.BackgroundGradientType, true);
			}
			catch (ArgumentException)
			{
			}
			return GradientType.None;			
		}

        /// <summary>
        /// Returns null only when a site is given but has no image locator service; otherwise the
        /// result is an image, gradient or solid backdrop, in that order of preference.
        /// </summary>
        public static Backdrop CreateBackdrop(System.IServiceProvider site, IStyle style)
        {
            // With no site the image step is skipped and the backdrop comes from the colors alone.
            if (site != null)
            {
                GrapeCity.QuaveRen.Rendering.Image.IInternalImageLocatorService imageLocatorService = site.GetService(typeof(GrapeCity.QuaveRen.Rendering.Image.IInternalImageLocatorService)) as GrapeCity.QuaveRen.Rendering.Image.IInternalImageLocatorService;

                if (imageLocatorService == null)
                {
                    DiagContext.Data.Fail("Can't get image locator service");
                    return null;
                }
                else
                {
                    var locator = imageLocatorService.GetImageLocator(style.BackgroundImageValue, style.BackgroundImageSource, style.BackgroundImageMimeType);

                    // A locator without a value, or image data that comes back null, falls through
                    // to the color backdrop below.
                    if (locator.HasValue)
                    {
                        System.Drawing.Image image = imageLocatorService.GetImageData(locator, false);
                        if (image != null)
                        {
                            return new Backdrop(image, PicturePutStyle.Stretched);
                        }
                    }
                }
            }
            // A missing or unreadable background color falls back to the default background color,
            // and an explicit Transparent is replaced by that default too.
            Color outsideColor = Utils.ColorFromString(style.BackgroundColor, GraphicalUtils.DefaultBackgroundColor);
            if (outsideColor == Color.Transparent)
                outsideColor = GraphicalUtils.DefaultBackgroundColor;
            GradientType gradientType = GetGradientType(style);
            if (gradientType != GradientType.None)
            {
                // The end color defaults to Transparent when it can't be read; a gradient is built
                // unless both colors are Transparent, and in that case a solid backdrop of the
                // outer color is returned.
                Color innerColor = Utils.ColorFromString(style.BackgroundGradientEndColor, Color.Transparent);
                if (!(outsideColor == Color.Transparent && innerColor == Color.Transparent))
                    return new Backdrop(gradientType, outsideColor, innerColor);
            }

            return new Backdrop(outsideColor);
        }
		/// <summary>
		/// Gets the border style.
		/// </summary>
		/// <returns>The border style.</returns>
		public static LineStyle GetBorderStyle(IStyle style)
		{
            // An empty DefaultBorderStyle means no border; any other value is parsed ignoring
            // case, and a string naming no BorderDrawingStyle member makes Enum.Parse throw
            // ArgumentException to the caller, unlike GetGradientType.
            BorderDrawingStyle borderStyle = style.DefaultBorderStyle.Equals(string.Empty) ? BorderDrawingStyle.None
                : (BorderDrawingStyle)Enum.Parse(typeof(BorderDrawingStyle), style.DefaultBorderStyle, true);
            return MapBorderStyle(borderStyle);
		}
        /// <summary>
        /// Convert IStyle to Line. 
        /// </summary>
        /// <param name="style">IStyle</param>
        /// <param name="lineColor">Line color</param>
        /// <returns>Line</returns>
        public static Line CreateGraphicsLineWithColorOverride(IStyle style, Color lineColor)
        {
            // Width and dash style come from the style; only the color is taken from the argument.
            float lineWidth = style.DefaultBorderWidth.ToTwips();
            LineStyle lineStyle = GetBorderStyle(style);
            return new Line(lineColor, lineWidth, lineStyle);
        }
        /// <summary>
        /// Convert IStyle to Line. 
        /// </summary>
        /// <param name="style">IStyle</param>
        /// <returns>Line</returns>
        public static Line CreateGraphicsLine(IStyle style)
        {
            // A missing or unreadable border color becomes Transparent.
            Color lineColor = Utils.ColorFromString(style.DefaultBorderColor, Color.Transparent);
            return RenderUtil.CreateGraphicsLineWithColorOverride(style, lineColor);
        }
        /// <summary>
        /// Convert IStyle to Line. 
        /// </summary>
        /// <param name="style">IStyle.</param>
        /// <param name="lineColor">Color for Line.</param>
        /// <returns>Line</returns>
        public static Line CreateGraphicsLine(IStyle style, Color lineColor)
        {
            // Only Color.Empty means no override; Color.Transparent counts as an explicit color
            // here, though IsDefaultLineColor treats both as default. For example, Color.Red gives
            // a red line with the style's width and dash pattern, while Color.Empty uses the
            // style's DefaultBorderColor.
            if (lineColor.IsEmpty)
                return CreateGraphicsLine(style);
            return RenderUtil.CreateGraphicsLineWithColorOverride(style, lineColor);
        }

        public static Border CreateBorderItem(IStyle style)
        {
            return new Border(CreateGraphicsLine(style), 0);
        }

        public static bool IsDefaultLineColor(Color color)
        {
            // True for Color.Empty and for Color.Transparent.
            return color.IsEmpty || color == Color.Transparent;
        }

        public static TickStyle MapTickmark(GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.TickMark tickMark)
        {
            // Each known TickMark maps to the TickStyle of the same name; any other value is
            // traced as an error and drawn with no tick marks.
            switch (tickMark)
            {
                case TickMark.None:
                    return TickStyle.None;
                case TickMark.Inside:
                    return TickStyle.Inside;
                case TickMark.Outside:
                    return TickStyle.Outside;
                case TickMark.Cross:
                    return TickStyle.Cross;

                default:
                    DiagContext.ReportObjectModel.TraceError("unknown TickMark value");
                    return TickStyle.None;
            }
        }

        public static Items.Marker.MarkerType MapMarkerType(MarkerType markerType)
        {
            switch (markerType)
            {
                case MarkerType.Circle:
                    return Items.Marker.MarkerType.Circle;
                case MarkerType.Cross:
                    return Items.Marker.MarkerType.Cross;
                case MarkerType.Diamond:
                    return Items.Marker.MarkerType.Diamond;
                case MarkerType.None:
                    return Items.Marker.MarkerType.None;
                case MarkerType.Square:
                // Plus has no marker shape of its own here and is drawn as a square.
                case MarkerType.Plus:
                    return Items.Marker.MarkerType.Square;
                case MarkerType.Triangle:
                    return Items.Marker.MarkerType.Triangle;

                // Unknown values are traced and give no marker.
                default:
                    DiagContext.ReportObjectModel.TraceError("unknown MarkerType value");
                    return Items.Marker.MarkerType.None;
            }
        }
        /// <summary>
        /// Map Position to Alignment.
        /// </summary>
        /// <param name="position">The Position to convert.</param>
        /// <returns>The Alignment.</returns>
        public static Alignment MapPosition(Position position)
        {
            // A Position missing from the table is traced as an error and maps to Auto instead of
            // throwing.
            if (!_mapPosition.ContainsKey(position))
            {
                DiagContext.ReportObjectModel.TraceError("unknown Position value");
                return Alignment.Auto;
            }
            return ((Alignment)(_mapPosition[position]));
        }
        /// <summary>
        /// Map BorderDrawingStyle to LineStyle.
        /// </summary>
        /// <param name="style">The BorderDrawingStyle to convert.</param>
        /// <returns>The LineStyle.</returns>
        public static LineStyle MapBorderStyle(BorderDrawingStyle style)
        {
            // An unknown border style is traced and drawn as a solid line.
            if (!_mapLineStyle.ContainsKey(style))
            {
                DiagContext.ReportObjectModel.TraceError("unknown style value");
                return LineStyle.Solid;
            }
            return ((LineStyle)(_mapLineStyle[style]));
        }
        /// <summary>
        /// Map BackgroundGradientType to GradientType.
        /// </summary>
        /// <param name="gradientType">The gradient type to convert.</param>
        /// <returns>The GradientType.</returns>
        public static GradientType MapGradientType(BackgroundGradientType gradientType)
        {
            // A plain numeric cast: it relies on both enums sharing underlying values, and an
            // unmatched value passes through unchecked.
            return (GradientType)gradientType;
        }
        /// <summary>
        /// Map TitlePosition to StringAlignment.
        /// </summary>
        /// <param name="position">The TitlePosition to convert.</param>
        /// <returns>The StringAlignment.</returns>
        public static StringAlignment MapTitlePosition(TitlePosition position)
        {
			// Left, Center and Right become Near, Center and Far; any other value is traced and
			// centered.
			switch (position)
			{
				case TitlePosition.Left:
					return StringAlignment.Near;
				case TitlePosition.Center:
					return StringAlignment.Center;
				case TitlePosition.Right:
					return StringAlignment.Far;
                default:
                    DiagContext.ReportObjectModel.TraceError("unexpected TitlePosition value");
                    return StringAlignment.Center;
			}
        }
        /// <summary>
        /// Map LegendPosition to Alignment.
        /// </summary>
        /// <param name="position">The Position to convert.</param>
        /// <returns>The Alignment.</returns>
        public static Alignment MapFloatingLegendPosition(LegendPosition position)
        {
            // A LegendPosition with no entry in the table is traced and placed at the right.
            if (!_mapLegendPosition.ContainsKey(position))
            {
                DiagContext.ReportObjectModel.TraceError("unknown LegendPosition value");
                return Alignment.Right;
            }
            return ((Alignment)(_mapLegendPosition[position]));
        }
        #region .ctor
        /// <summary>
        /// Runs once before any member of the class is used, so the three tables are complete
        /// before the mapping methods read them; each initial capacity equals its entry count of
        /// 10, 6 and 12.
        /// </summary>
        static RenderUtil()
        {
            _mapPosition = new Hashtable(10);
            _mapPosition[Position.AutoRenderDefault] = Alignment.Auto;
            _mapPosition[Position.Below] = Alignment.Bottom;
            _mapPosition[Position.BelowLeft] = Alignment.BottomLeft;
            _mapPosition[Position.BelowRight] = Alignment.BottomRight;
            _mapPosition[Position.Center] = Alignment.Center;
            _mapPosition[Position.Left] = Alignment.Left;
            _mapPosition[Position.Right] = Alignment.Right;
            _mapPosition[Position.Above] = Alignment.Top;
            _mapPosition[Position.AboveLeft] = Alignment.TopLeft;
            _mapPosition[Position.AboveRight] = Alignment.TopRight;
            _mapLineStyle = new Hashtable(6);
            _mapLineStyle[BorderDrawingStyle.None] = LineStyle.None;
            _mapLineStyle[BorderDrawingStyle.Solid] = LineStyle.Solid;
            _mapLineStyle[BorderDrawingStyle.Dashed] = LineStyle.Dash;
            _mapLineStyle[BorderDrawingStyle.Dotted] = LineStyle.Dot;
            _mapLineStyle[BorderDrawingStyle.DashDot] = LineStyle.DashDot;
            _mapLineStyle[BorderDrawingStyle.DashDotDot] = LineStyle.DashDotDot;
            _mapLegendPosition = new Hashtable(12);
            _mapLegendPosition[LegendPosition.Bottom] = Alignment.Bottom;
            _mapLegendPosition[LegendPosition.BottomLeft] = Alignment.BottomLeft;
            _mapLegendPosition[LegendPosition.BottomRight] = Alignment.BottomRight;
            _mapLegendPosition[LegendPosition.OutsideBottomLeft] = Alignment.BottomLeft;
            _mapLegendPosition[LegendPosition.OutsideLeft] = Alignment.Left;
            _mapLegendPosition[LegendPosition.OutsideTopLeft] = Alignment.TopLeft;
            _mapLegendPosition[LegendPosition.OutsideBottomRight] = Alignment.BottomRight;
            _mapLegendPosition[LegendPosition.OutsideRight] = Alignment.Right;
            _mapLegendPosition[LegendPosition.OutsideTopRight] = Alignment.TopRight;
            _mapLegendPosition[LegendPosition.Top] = Alignment.Top;
            _mapLegendPosition[LegendPosition.TopLeft] = Alignment.TopLeft;
            _mapLegendPosition[LegendPosition.TopRight] = Alignment.TopRight;
        }
		#endregion constructor
    }
}
