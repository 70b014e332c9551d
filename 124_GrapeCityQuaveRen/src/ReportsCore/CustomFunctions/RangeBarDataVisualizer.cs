/*
 * Draws a horizontal range bar, optionally with a thinner progress bar centred over it, into an
 * area of a drawing canvas, using loosely typed arguments. Positions 0–2 hold min, max and the bar
 * color. The argument count together with hasProgressBar decides where the start, length, size and
 * progress values are read from. Start and length are clamped to [min, max] and scaled to the
 * image width by DefinePoints, and a zero-width result draws a triangle marker instead of a
 * rectangle.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;
using System.Globalization;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.ReportsCore.CustomFunctions
{
	internal static class RangeBarDataVisualizer
	{
		internal static void RenderRangeBar(RectangleF area, IDrawingCanvas canvas, bool hasProgressBar, params object[] args)
		{
			if (args == null)
			{
				return;
			}
			// The layouts are: 9 arguments are min, max, color, width, height, start, length,
			// progress color and progress length; 7 arguments without a progress bar drop the last
			// two; 7 with a progress bar omit width and height; 5 arguments are min, max, color,
			// start and length.
			if (args.Length != 7 && args.Length != 9 && args.Length != 5)
			{
				return;
			}

			float min = ConvertToFloat(args[0]);
			float max = ConvertToFloat(args[1]);
			// Requiring max greater than min also keeps DefinePoints from dividing by zero.
			if (min >= max)
			{
				return;
			}

			var backColor = Color.Green;
			// An empty or unparseable color falls back to green.
			if (IsColorValid(args[2]))
			{
				backColor = args[2].ToString().ToColor();
			}

			// Positions 3 and 4 must be non-null in every layout, whether they hold width and
			// height or start and length.
			if (args[3] == null || args[4] == null)
			{
				return;
			}

			// The 9-argument form and the 7-argument form without a progress bar take the size
			// from arguments 3 and 4, and the other forms take it from the area. An empty size
			// stops drawing.
			SizeF imageSize = GetImageSize(hasProgressBar, args, area.Width, area.Height);
			if (imageSize.IsEmpty)
			{
				return;
			}

			// Start and length come from indices 5 and 6 in the full forms and from 3 and 4 in the
			// short forms.
			float start = GetFloatParameterValue(hasProgressBar, args, 5, 3);
			float length = GetFloatParameterValue(hasProgressBar, args, 6, 4);
			// For example, with min 0 and max 10, a start of 8 and a length of 5 give a length of
			// 2, and a start of -3 becomes 0. Negative lengths are kept: a start of 2 and a length
			// of -5 give -2.
			start = Math.Max(min, start);
			start = Math.Min(start, max);
			if (start + length < min)
			{
				length = min - start;
			}

			if (start + length > max)
			{
				length = max - start;
			}

			int width = (int)imageSize.Width;
			int height = (int)imageSize.Height;
			// The bar fills the middle half of the height, starting a quarter of the way down.
			float hSelfOffset = height * 0.5f;
			float hBarOffset = height * 0.25f;

			float startPoint, barWidth;
			DefinePoints(start, length, min, max, width, out startPoint, out barWidth);

			using (var sb = canvas.CreateSolidBrush(backColor))
			{
				// A zero length draws a triangle pointing right at startPoint, with a depth of a
				// quarter of the height.
				if (barWidth != 0)
				{
					canvas.FillRectangle(sb,
						new RectangleF(
							area.Left + startPoint,
							area.Top + hBarOffset,
							barWidth,
							hSelfOffset));
				}
				else
				{
					var triangle = new PointF[] {
						new PointF(area.Left + startPoint + hBarOffset, area.Top + hSelfOffset),
						new PointF(area.Left + startPoint, area.Top + hBarOffset),
						new PointF(area.Left + startPoint, area.Top + hSelfOffset + hBarOffset)};
					canvas.FillPolygon(sb, triangle);
				}
			}

			if (hasProgressBar)
			{
				Color progressColor = Color.Red;
				object color = GetProgressParameterValue(true, args, 7, 5);
				if (IsColorValid(color))
				{
					progressColor = color.ToString().ToColor();
				}

				// The progress length is clamped against the same start, with the two checks in
				// the opposite order.
				float pLength = ConvertToFloat(GetProgressParameterValue(true, args, 8, 6));
				if (start + pLength > max)
				{
					pLength = max - start;
				}

				if (start + pLength < min)
				{
					pLength = min - start;
				}

				// The progress bar is a quarter of the height and centred vertically on the main
				// bar.
				float hProgressOffset = height * 0.125f;
				float pStartPoint, pBarWidth;
				DefinePoints(start, pLength, min, max, width, out pStartPoint, out pBarWidth);
				using (var pb = canvas.CreateSolidBrush(progressColor))
				{
					if (pBarWidth != 0)
					{
						canvas.FillRectangle(pb,
						new RectangleF(
							area.Left + pStartPoint,
							area.Top + hSelfOffset - hProgressOffset,
							pBarWidth,
							hBarOffset));
					}
					else
					{
						var triangle = new PointF[] {
						new PointF(area.Left + pStartPoint + hProgressOffset, area.Top + hSelfOffset),
						new PointF(area.Left + pStartPoint, area.Top + hSelfOffset - hProgressOffset),
						new PointF(area.Left + pStartPoint, area.Top + hSelfOffset + hProgressOffset)};
						canvas.FillPolygon(pb, triangle);
					}
				}
			}
		}

		/// <summary>
		/// The 9-argument form uses the full index, and the 7-argument form with a progress bar
		/// uses the simple one. Otherwise the result is null, which gives red and a zero length.
		/// </summary>
		private static object GetProgressParameterValue(bool hasProgressBar, object[] arguments, int fullFormIndex, int simpleFormIndex)
		{
			if (arguments.Length == 9)
			{
				return arguments[fullFormIndex];
			}

			if (arguments.Length == 7 & hasProgressBar)
			{
				return arguments[simpleFormIndex];
			}

			return null;
		}

		private static float GetFloatParameterValue(bool hasProgressBar, object[] arguments, int fullFormIndex, int simpleFormIndex)
		{
			object floatValue;
			switch (arguments.Length)
			{
				case 9:
					floatValue = arguments[fullFormIndex];
					break;
				case 7 when !hasProgressBar:
					floatValue = arguments[fullFormIndex];
					break;
				default:
					floatValue = arguments[simpleFormIndex];
					break;
			}

			return ConvertToFloat(floatValue);
		}

		/// <summary>
		/// Width and height strings that fail Length validation give an empty size.
		/// </summary>
		private static SizeF GetImageSize(bool hasProgressBar, object[] arguments, float imageWidth, float imageHeight)
		{
			SizeF size = new SizeF(0, 0);
			switch (arguments.Length)
			{
				case 9:
				case 7 when !hasProgressBar:
					object widthValue = arguments[3], heightValue = arguments[4];
					if (widthValue == null || heightValue == null)
					{
						return size;
					}

					Length width = new Length(widthValue.ToString());
					Length height = new Length(heightValue.ToString());
					if (!width.IsValid || !height.IsValid)
					{
						return size;
					}

					return new SizeF(width.ToTwips(), height.ToTwips());
			}

			// Otherwise the area's width and height are each divided by 20 and taken as points.
			if (imageWidth > 0 && imageHeight > 0)
			{
				const float ratio = 20;
				Length height = new Length(imageHeight / ratio, Length.Unit.Point);
				Length width = new Length(imageWidth / ratio, Length.Unit.Point);
				return new SizeF(width.ToTwips(), height.ToTwips());
			}

			return size;
		}

		/// <summary>
		/// Null, unconvertible and malformed input all give 0, and the invariant culture is used
		/// for parsing.
		/// </summary>
		private static float ConvertToFloat(object value)
		{
			if (value == null)
			{
				return 0f;
			}

			try
			{
				return Convert.ToSingle(value, CultureInfo.InvariantCulture);
			}
			catch (InvalidCastException)
			{
				return 0f;
			}
			catch (FormatException)
			{
				return 0f;
			}
		}

		/// <summary>
		/// A null or empty string, Color.Empty, or an ArgumentException from parsing all count as
		/// invalid.
		/// </summary>
		private static bool IsColorValid(object color)
		{
			if (color == null)
			{
				return false;
			}

			string colorStr = color.ToString();
			if (string.IsNullOrEmpty(colorStr))
			{
				return false;
			}

			try
			{
				return colorStr.ToColor() != Color.Empty;
			}
			catch (ArgumentException)
			{
				return false;
			}
		}

		/// <summary>
		/// Maps the value range onto the width. For example, with min 0, max 10 and width 200, a
		/// start of 2 and length of 3 give startPoint 40 and barWidth 60. Min and Abs handle
		/// negative lengths: a start of 2 and length of -2 give startPoint 0 and barWidth 40.
		/// </summary>
		private static void DefinePoints(float start, float length, float min, float max, int width, out float startPoint, out float barWidth)
		{
			float mult = max - min;
			float percentStartPoint = (start - min) / mult;
			float percentEndPoint = percentStartPoint + length / mult;
			startPoint = Math.Min(percentStartPoint, percentEndPoint) * width;
			barWidth = Math.Abs(percentStartPoint - percentEndPoint) * width;
		}
	}
}
