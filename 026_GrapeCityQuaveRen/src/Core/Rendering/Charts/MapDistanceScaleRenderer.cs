/*
 * Draws a map distance scale inside its bounds. The scale element's ScaleFactor converts the inner
 * width into kilometres and miles, and each distance is rounded down to a tidy value. That rounded
 * value sets the length of a metric tick and an imperial tick on one outlined polygon. Captions
 * are written above and below the figure, and shadow, backdrop and border frame the whole drawing.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using System;
	using System.Drawing;
	using GrapeCity.QuaveRen.Drawing;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
	using GrapeCity.QuaveRen.Rendering.Components.Map;
	using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
	using GrapeCity.QuaveRen.Rendering.Tools;

	/// <summary>
	/// Map distance scale renderer based on Extensibility.Rendering interfaces
	/// </summary>
	internal sealed class MapDistanceScaleRenderer : ComponentRenderer
	{
		/// <summary>
		/// Horizontal margins (left and right)
		/// </summary>
		private const float Margins = 60f;

		/// <summary>
		/// Vertical margins (top and bottom)
		/// </summary>
		private const float VerticalMargins = 60f;

		/// <summary>
		/// Horizontal dash length
		/// </summary>
		private const float HorizontalDashLength = 90f;

		/// <summary>
		/// Vertical dash length
		/// </summary>
		private const int VerticalDashLength = 60;

		/// <summary>
		/// The scale element supplies the style, colors, shadow intensity and ScaleFactor, and it
		/// is also the object registered as the interactive area.
		/// </summary>
		private readonly IMapDistanceScale _distanceScale;

		public MapDistanceScaleRenderer(IMapDistanceScale distanceScale)
		{
			_distanceScale = distanceScale;
		}

		/// <summary>
		/// The text metrics, canvas and constraints are not used; the preferred size is always the
		/// 60 by 60 constant pair.
		/// </summary>
		public SizeF Measure(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints)
		{
			return new SizeF(Margins, VerticalMargins); // ignore provided size
		}

		public void Render(IMapRenderDevice device, RectangleF bounds)
		{
			// track drawing area
			using (IInteractiveScope scope = device.TrackInteractiveArea(_distanceScale, Map.ResolveElementAction(_distanceScale).IsActionEmpty(), bounds))
			{
				// Shadow and backdrop must be drawn before the scale figure, and the border must
				// be drawn after it so that it sits on top.
				device.Canvas.RenderShadow(_distanceScale.Style, bounds, _distanceScale.ShadowIntensity);
				device.Canvas.RenderBackdrop(_distanceScale.Style, bounds);
				RenderMapDistanceScale(device, bounds);
				device.Canvas.RenderBorder(_distanceScale.Style, bounds);
			}
		}

		private void RenderMapDistanceScale(IMapRenderDevice device, RectangleF rect)
		{
			IDrawingCanvas cvs = device.Canvas;
			ITextMetricsProvider tm = device.TextMetricsProvider;

			// exclude margins to adjust the scale area inside
			rect = new RectangleF(rect.Left + HorizontalDashLength, rect.Top + HorizontalDashLength, rect.Width - HorizontalDashLength * 2, rect.Height - HorizontalDashLength * 2);

			// The inset removes the 90 dash length from all four sides. If less than 60 remains in
			// either direction, the scale is skipped, but shadow, backdrop and border are still
			// drawn.
			if (rect.Width < Margins || rect.Height < VerticalMargins)
			{
				return;
			}

			// default captions for scale marks before calculating the width of the area
			string metricCaption = "0";
			string imperialCaption = "0";

			// calculate scale area width
			float distance = rect.Width - Margins * 2;
			// The distance is the inner width less 60 on each side. For example, 1000 twips at a
			// ScaleFactor of 0.737 gives 737 km, and multiplying by 0.621 gives about 457.7 miles.
			float metricDistance = GetTwipsInScaleMetrics(distance);
			float imperialDistance = (metricDistance * 0.621f); // convert to miles
			string metricUnitAbbreviation = ConvertMetricScale(ref metricDistance);
			// Example: 737 rounds down to 700, a ratio of about 0.95, so the metric bar uses about
			// 950 of the 1000 twips; 457.7 mi rounds to 450, giving about 983.
			float metricScaleWidth = GetScaleWidth(metricDistance);
			float metricScaleValue = metricScaleWidth / metricDistance;
			string imperialUnitAbbreviation = ConvertImperialScale(ref imperialDistance);
			float imperialScaleWidth = GetScaleWidth(imperialDistance);
			float imperialScaleValue = imperialScaleWidth / imperialDistance;
			float metricWidth = distance;
			float imperialWidth = distance;
			// GetScaleWidth returns 0 for values under 1. In that case both bars keep the full
			// distance and both captions stay "0".
			if (metricScaleWidth >= 1 && imperialScaleWidth >= 1)
			{
				metricWidth = distance * metricScaleValue;
				metricCaption = metricScaleWidth.ToString(null, device.Culture);
				imperialCaption = imperialScaleWidth.ToString(null, device.Culture);
				imperialWidth = distance * imperialScaleValue;
			}

			// get the path of the scale figure
			PathEx path = GetMapDistanceScalePath(
				device.Canvas,
				rect,
				(int)metricWidth,
				(int)imperialWidth);

			// The brush is disposed in finally even if drawing throws; it is still null if
			// CreateSolidBrush fails, so the dispose is null-conditional.
			BrushEx backFill = null;
			try
			{
				backFill = cvs.CreateSolidBrush(_distanceScale.ScaleColor);
				using (PenEx pen = cvs.CreatePen(_distanceScale.ScaleBorderColor, 1))
				{
					pen.Alignment = PenAlignment.Center;
					cvs.DrawAndFillPath(pen, backFill, path);
				}
			}
			finally
			{
				backFill?.Dispose();
			}

			// draw scale value captions
			FontInfo fontInfo = StyleMeasureExtensions.CreateFontInfo(_distanceScale.Style);
			using (BrushEx solidFill = cvs.CreateSolidBrush(_distanceScale.Style.Color.ToColor()))
			{
				// center in the area next to the metric scale mark
				StringFormatEx stringFormat = new StringFormatEx
				{
					WrapMode = WrapMode.NoWrap
				};
				// The metric caption band starts 60 in, lined up with the bar after the left end
				// tick, is as wide as the metric bar, and fills the upper half less 60.
				RectangleF bounds = new RectangleF(rect.Left + Margins, rect.Top, metricWidth, rect.Height / 2 - VerticalMargins);
				string metricCaptionText = metricCaption + " " + metricUnitAbbreviation;
				SizeF textClipSize = StyleMeasureExtensions.MeasureString(_distanceScale.Style, tm, metricCaptionText);
				RectangleF captionBounds = GetTextClipBounds(bounds, textClipSize);
				cvs.DrawString(metricCaptionText, fontInfo, solidFill, captionBounds, stringFormat);

				// center in the area next to the imperial scale mark
				bounds = new RectangleF(rect.Left + Margins, rect.Top + rect.Height / 2 + VerticalMargins, imperialWidth, rect.Height / 2 - VerticalMargins);
				// The imperial caption band mirrors the metric one in the lower half, starting 60
				// below the middle.
				string imperialCaptionText = imperialCaption + " " + imperialUnitAbbreviation;
				textClipSize = StyleMeasureExtensions.MeasureString(_distanceScale.Style, tm, imperialCaptionText);
				captionBounds = GetTextClipBounds(bounds, textClipSize);
				cvs.DrawString(imperialCaptionText, fontInfo, solidFill, captionBounds, stringFormat);
			}
		}

		/// <summary>
		/// Builds one closed polygon: a 60-wide end tick on the left, a 60-tall horizontal band, a
		/// metric tick rising at the metric width past the end tick, and an imperial tick hanging
		/// below at the imperial width.
		/// </summary>
		private static PathEx GetMapDistanceScalePath(IDrawingCanvas canvas, RectangleF drawingBounds, int metricScaleWidth, int imperialScaleWidth)
		{
			var path = new PathEx();
			Rectangle bounds = Rectangle.Truncate(new RectangleF(drawingBounds.Left, drawingBounds.Top, drawingBounds.Width, drawingBounds.Height));
			// calculate the border of figure
			bounds.Inflate(0, -(bounds.Height - VerticalDashLength * 3) / 2);
			// Inflate has trimmed the height to 180 (three dashes), or 181 when the excess is odd,
			// and kept it vertically centered. The band reaches whichever tick lies farther right
			// so the outline never crosses itself.
			bool isPositiveOffset = metricScaleWidth > imperialScaleWidth;
			var center = bounds.Y + bounds.Height / 2;
			// With a height of 180 the top edge drops by 20, the center is at Y+90, jointPoint at
			// Y+70 and bottomPoint at Y+130, so the band is 60 tall.
			var shortening = bounds.Height % 2 == 0 ? VerticalDashLength / 3 : 0;
			var jointPoint = center - (VerticalDashLength / 3);
			var bottomPoint = center + (VerticalDashLength / 3) * 2;
			var mp = new PointF(bounds.X + VerticalDashLength + metricScaleWidth, jointPoint);
			var wp = new PointF(bounds.X + VerticalDashLength * 2 + metricScaleWidth, isPositiveOffset ? bottomPoint : jointPoint);
			var ip = new PointF(bounds.X + VerticalDashLength + imperialScaleWidth, bottomPoint);
			var pp = new PointF(bounds.X + VerticalDashLength * 2 + imperialScaleWidth, isPositiveOffset ? bottomPoint : jointPoint);
			PointF[] figurePoints =
			{
				new PointF(bounds.Left, bounds.Top + shortening),
				new PointF(bounds.Left + VerticalDashLength, bounds.Top + shortening),
				new PointF(bounds.Left + VerticalDashLength, jointPoint),
				mp, // metric scale mark
				new PointF(mp.X, bounds.Top + shortening),
				new PointF(wp.X, bounds.Top + shortening), // a width of the metric scale mark is equal to 60 twips regardless bounds of the distance scaled
				wp,
				pp, // imperial scale mark
				new PointF(pp.X, bounds.Bottom),
				new PointF(ip.X, bounds.Bottom),
				ip,
				new PointF(bounds.Left + VerticalDashLength, bottomPoint),
				new PointF(bounds.Left + VerticalDashLength, bounds.Bottom),
				new PointF(bounds.Left, bounds.Bottom)
			};
			path.AddPolygon(figurePoints);

			return path;
		}

		/// <summary>
		/// Rescales the value in place and returns its unit. Below 0.001 km it becomes centimetres
		/// (0.0005 gives 50 cm), below 1 km metres (0.5 gives 500 m), and otherwise it stays in
		/// kilometres.
		/// </summary>
		private static string ConvertMetricScale(ref float kilometers)
		{
			string result = "km";
			if (kilometers < 0.001f)
			{
				kilometers = kilometers * 100000;
				result = "cm";
			}
			else if (kilometers < 1)
			{
				kilometers = kilometers * 1000;
				result = "m";
			}

			return result;
		}

		/// <summary>
		/// Uses the same scheme for miles. Below 1/5280 mile (one foot) the value becomes inches,
		/// below 1 mile feet (0.5 gives 2640 ft), and otherwise it stays in miles.
		/// </summary>
		private static string ConvertImperialScale(ref float miles)
		{
			string result = "mi";
			if (miles < 0.00018939393f)
			{
				miles = miles * 63360;
				result = "in";
			}
			else if (miles < 1)
			{
				miles = miles * 5280;
				result = "ft";
			}

			return result;
		}

		/// <summary>
		/// Clamps the text size to between 1 and the band size, keeps the left edge, and centers
		/// the text vertically. For example, a 30-high text in a 100-high band starts 35 down.
		/// </summary>
		private static RectangleF GetTextClipBounds(RectangleF textBounds, SizeF textClipSize)
		{
			textClipSize.Width = Math.Max(1, Math.Min(textClipSize.Width, textBounds.Width));
			textClipSize.Height = Math.Max(1, Math.Min(textClipSize.Height, textBounds.Height));
			return new RectangleF(
				textBounds.X,
				textBounds.Y + (textBounds.Height - textClipSize.Height) / 2,
				textClipSize.Width,
				textClipSize.Height);
		}

		/// <summary>
		/// Rounds down to a multiple of half the leading power of ten: 737 uses 50 and gives 700,
		/// and 37 uses 5 and gives 35. For values under 1 the log truncates to 0, the divider is
		/// 0.5, and the int cast yields 0.
		/// </summary>
		private static int GetScaleWidth(double distance)
		{
			double divider = Math.Pow(10, (int)Math.Log10(distance)) / 2;
			return (int)(Math.Floor(distance / divider) * divider);
		}

		/// <summary>
		/// Convert distance in twips to scale metrics
		/// </summary>
		/// <param name="twips">
		/// Distance in twips.
		/// </param>
		/// <returns>Scale distance</returns>
		private float GetTwipsInScaleMetrics(float twips)
		{
			return twips * (float)_distanceScale.ScaleFactor;
		}
	}
}
