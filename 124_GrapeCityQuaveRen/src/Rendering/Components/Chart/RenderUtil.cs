/*
 * Turns report style values and report enumerations into chart rendering objects: backdrops,
 * lines, borders, and chart alignment, tick, marker and title values. CreateBackdrop first tries
 * an image from the site's image service and otherwise builds a solid or gradient color backdrop,
 * using ColorFromString and GetGradientType. The line helpers form a chain: CreateBorderItem calls
 * CreateGraphicsLine, which calls CreateGraphicsLineWithColorOverride, which gets its dash pattern
 * through GetBorderStyle and MapBorderStyle. The mapping methods use switch statements or three
 * Hashtables that the static constructor fills once, and each method falls back to its own default
 * for keys it does not know.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using LegendPosition = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.LegendPosition;
using MarkerType = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.MarkerType;
using Position = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Position;
using TickMark = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.TickMark;
using TitlePosition = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.TitlePosition;
using Backdrop = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
	internal static class RenderUtil
	{
		#region Backdrop Helpers

		public static GradientType GetGradientType( IStyle style )
		{
			// An empty end color means no gradient, whatever gradient type the style names.
			if( style.BackgroundGradientEndColor.Length == 0 )
				return GradientType.None;

			try
			{
				// The parse ignores case. An unrecognized or empty type name makes Enum.Parse
				// throw ArgumentException, which is swallowed here so the result is None; a null
				// name throws ArgumentNullException, which derives from it.
				return ( GradientType )Enum.Parse( typeof( GradientType ), style.BackgroundGradientType, true );
			}
			catch ( ArgumentException )
			{
			}

			return GradientType.None;
		}

		/// <summary>
		/// An image from the site wins over colors and is stretched to fill; otherwise a solid
		/// backdrop is built, or a gradient one when the style names a gradient. The result can
		/// still be null when the gradient branch finds both colors transparent.
		/// </summary>
		public static GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop CreateBackdrop( IServiceProvider site, IStyle style, GrapeCity.QuaveRen.Drawing.IDrawingCanvas canvas )
		{
			GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop backdrop = null;

			if ( site != null )
			{
				IImageLocatorService imageService = site.GetService( typeof( IImageLocatorService ) ) as IImageLocatorService;
				// When a site is supplied but has no image service, or there is no canvas, no
				// image is looked up and the color backdrop below is used.
                ImageInfo imgInfo = ( imageService == null || canvas == null ) ? null : imageService.GetImageData(style, false);

                // An image record without a stream is ignored, so the color backdrop is built
                // instead.
                if (imgInfo != null && imgInfo.Stream != null)
                    backdrop = new Backdrop(imgInfo, PicturePutStyle.Stretched);
            }

			// get colors
			if( backdrop == null )
			{
				// A background color that yields an empty Color falls back to the chart default.
				Color back = ColorFromString( style.BackgroundColor, GraphicalUtils.DefaultBackgroundColor );
				// A transparent background is also replaced by the default, so the base color of
				// the backdrop is not left transparent by the style.
				if( back == Color.Transparent )
					back = GraphicalUtils.DefaultBackgroundColor;

				GradientType type = GetGradientType( style );

				if( type != GradientType.None )
				{
					// The gradient end color falls back to Transparent rather than the default
					// background when it yields an empty Color.
					Color sec = ColorFromString( style.BackgroundGradientEndColor, Color.Transparent );

					// A gradient is made only if at least one of its two colors is not
					// transparent; otherwise backdrop stays null and null is returned.
					if( !( back == Color.Transparent && sec == Color.Transparent ) )
						backdrop = new Backdrop( type, back, sec );
				}
				else
					backdrop = new Backdrop( back );
			}

			return backdrop;
		}

		#endregion

		#region Line Helpers

		public static LineStyle GetBorderStyle( IStyle style )
		{
			// An empty style name maps to BorderDrawingStyle.None and so to LineStyle.None; for
			// example "dashed" parses to Dashed and maps to LineStyle.Dash. An unrecognized name
			// is not caught here, so Enum.Parse's ArgumentException reaches the caller.
			return MapBorderStyle( style.DefaultBorderStyle.Equals( string.Empty ) ? BorderDrawingStyle.None : ( BorderDrawingStyle )Enum.Parse( typeof( BorderDrawingStyle ), style.DefaultBorderStyle, true ) );
		}

		public static GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line CreateGraphicsLineWithColorOverride(IStyle style, System.Drawing.Color lineColor)
		{
			// The border width is converted to twips, while the color comes from the caller
			// instead of the style, so only the width and dash pattern are read from the style.
			float width = style.DefaultBorderWidth.ToTwips();
			LineStyle lineStyle = GetBorderStyle( style );
			return new GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line(lineColor, width, lineStyle);
		}

		public static GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line CreateGraphicsLine( IStyle style )
		{
			System.Drawing.Color color = style.DefaultBorderColor.ToColor();
			// An unset border color becomes Transparent, so a line object is still produced and
			// simply draws nothing visible.
			if (color.IsEmpty)
			{
				color = System.Drawing.Color.Transparent;
			}

			return CreateGraphicsLineWithColorOverride(style, color);
		}

		public static Border CreateBorderItem(IStyle style)
		{
			return new Border(CreateGraphicsLine(style), 0);
		}

		public static bool IsDefaultLineColor(Color color)
		{
			// Treats both unset and transparent colors as default, matching the substitution
			// CreateGraphicsLine makes for an unset border color.
			return (color.IsEmpty || color == Color.Transparent);
		}
		#endregion

		#region Mapping functions
		/// <summary>
		/// Maps the given <see cref="TickMark">tickmark</see> to an instance of <see cref="TickStyle"/>.
		/// </summary>
		/// <param name="tickMark">The tickmark to translate.</param>
		/// <returns>A <see cref="TickStyle"/> instance that is mapped to the given tickmark.</returns>
		public static Items.TickStyle MapTickmark(TickMark tickMark)
		{
			switch (tickMark)
			{
				case TickMark.None:
					return Items.TickStyle.None;
				case TickMark.Inside:
					return Items.TickStyle.Inside;
				case TickMark.Outside:
					return Items.TickStyle.Outside;
				case TickMark.Cross:
					return Items.TickStyle.Cross;
				// Any value outside the four known tick marks draws no ticks.
				default:
					return Items.TickStyle.None;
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
				// Auto has no shape of its own and is drawn as a square.
				case MarkerType.Auto:
					return Items.Marker.MarkerType.Square;
				case MarkerType.Triangle:
					return Items.Marker.MarkerType.Triangle;
				// Unknown marker values draw no marker.
				default:
					return Items.Marker.MarkerType.None;
			}
		}

		/// <summary>
		/// Maps the given <see cref="Position"/> to an instance of <see cref="GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment"></see>
		/// </summary>
		/// <param name="position">The alignment to map.</param>
		/// <returns>A <see cref="GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment"/> instance.</returns>
		public static GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment MapPosition(Position position)
		{
			// All ten positions in the table map to the alignment of the same name; any other
			// value falls back to Auto.
			if (!_mapPosition.ContainsKey(position))
				return GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Auto;
			return (GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment)_mapPosition[position];
		}

		public static LineStyle MapBorderStyle(BorderDrawingStyle style)
		{
			// Unlisted border styles draw as Solid, whereas an explicit None maps to
			// LineStyle.None.
			if (!_mapLineStyle.ContainsKey(style))
				return LineStyle.Solid;
			return (LineStyle)_mapLineStyle[style];
		}

        public static StringAlignmentEx MapTitlePosition(TitlePosition position)
        {
            switch (position)
            {
                case TitlePosition.Near:
                    return StringAlignmentEx.Near;
                case TitlePosition.Center:
                    return StringAlignmentEx.Center;
                case TitlePosition.Far:
                    return StringAlignmentEx.Far;
                default:
                    // Unknown title positions are centered.
                    return StringAlignmentEx.Center;
            }
        }

		/// <summary>
		/// Maps a legend position to a chart alignment value for floating legends.
		/// </summary>
		/// <param name="position">The legend alignment to map.</param>
		/// <returns>The mapped alignment value.</returns>
		public static Items.Alignment MapFloatingLegendPosition(LegendPosition position)
		{
			// Unlisted legend positions fall back to Right, the same alignment RightCenter maps
			// to.
			if (!_mapLegendPosition.ContainsKey(position))
				return Items.Alignment.Right;
			return (Items.Alignment)_mapLegendPosition[position];
		}

		#endregion

		#region Member variables
		/// <summary>
		/// The keys are boxed enum values. The tables are filled only in the static constructor and
		/// only read afterward, so concurrent lookups do not race with writes.
		/// </summary>
		private static readonly Hashtable _mapPosition;
		private static readonly Hashtable _mapLineStyle;
		private static readonly Hashtable _mapLegendPosition;

		/// <summary>
		/// Runs once before the first use of the class, so every mapping method sees fully
		/// populated tables.
		/// </summary>
		static RenderUtil()
		{
			_mapPosition = new Hashtable(10);
			_mapPosition[Position.Auto] = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Auto;
			_mapPosition[Position.Bottom] = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Bottom;
			_mapPosition[Position.BottomLeft] = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.BottomLeft;
			_mapPosition[Position.BottomRight] = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.BottomRight;
			_mapPosition[Position.Center] = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Center;
			_mapPosition[Position.Left] = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Left;
			_mapPosition[Position.Right] = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Right;
			_mapPosition[Position.Top] = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Top;
			_mapPosition[Position.TopLeft] = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.TopLeft;
			_mapPosition[Position.TopRight] = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.TopRight;

			_mapLineStyle = new Hashtable(6);
			_mapLineStyle[BorderDrawingStyle.None] = LineStyle.None;
			_mapLineStyle[BorderDrawingStyle.Solid] = LineStyle.Solid;
			_mapLineStyle[BorderDrawingStyle.Dashed] = LineStyle.Dash;
			_mapLineStyle[BorderDrawingStyle.Dotted] = LineStyle.Dot;
			// DOT_DOT_DASH maps to DashDot and DASH_DOT_DOT maps to DashDotDot.
			_mapLineStyle[BorderDrawingStyle.DOT_DOT_DASH] = LineStyle.DashDot;
			_mapLineStyle[BorderDrawingStyle.DASH_DOT_DOT] = LineStyle.DashDotDot;

			// Mapping for legend styles
			_mapLegendPosition = new Hashtable(12);
			_mapLegendPosition[LegendPosition.BottomCenter] = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Bottom;
			_mapLegendPosition[LegendPosition.BottomLeft] = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.BottomLeft;
			_mapLegendPosition[LegendPosition.BottomRight] = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.BottomRight;
			_mapLegendPosition[LegendPosition.LeftBottom] = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.BottomLeft;
			_mapLegendPosition[LegendPosition.LeftCenter] = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Left;
			_mapLegendPosition[LegendPosition.LeftTop] = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.TopLeft;
			_mapLegendPosition[LegendPosition.RightBottom] = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.BottomRight;
			_mapLegendPosition[LegendPosition.RightCenter] = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Right;
			_mapLegendPosition[LegendPosition.RightTop] = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.TopRight;
			_mapLegendPosition[LegendPosition.TopCenter] = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.Top;
			_mapLegendPosition[LegendPosition.TopLeft] = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.TopLeft;
			_mapLegendPosition[LegendPosition.TopRight] = GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Alignment.TopRight;
		}
		#endregion

		#region Internal methods

		/// <summary>
		/// Gives defaultColor both when the conversion falls back to it and when the conversion
		/// returns an empty Color, so callers never receive Color.Empty.
		/// </summary>
		private static Color ColorFromString( string input, Color defaultColor )
		{
			Color color = input.ToColor( defaultColor );
			return ( color.IsEmpty ? defaultColor : color );
		}
		#endregion

    }
}
