/*
 * Turns a shape report item into one VML element placed absolutely by the item's relative
 * coordinates: an oval for an ellipse, a plain rectangle when no radius is set, a roundrect when
 * all corners match, and a custom path when they differ. Render gathers colour, border and
 * position into ShapeStyleInfo, and GetImageStream supplies any background image. That image is
 * stored as an image part of the current part and referenced through a frame fill. When the shape
 * has borders, a stroke with round end caps and the border's dash style is added.
 */
using System;
using System.Drawing;
using System.IO;
using DocumentFormat.OpenXml;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Image;
using V = DocumentFormat.OpenXml.Vml;
using G = GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	static class ShapeRenderer
	{
		/// <summary>
		/// The four values are plain integers from the layout item's relative rectangle, written
		/// with no unit.
		/// </summary>
		private const string StyleTemplate = "position:absolute;left:{0};top:{1};width:{2};height:{3};mso-wrap-style:square";

		/// <summary>
		/// Values shared by every geometry builder, so all four element kinds get the same fill,
		/// stroke and position.
		/// </summary>
		private struct ShapeStyleInfo
		{
			public string Color;
			public string Weight;
			public bool Stroked;
			public bool Filled;
			public string FillColor;
			public string RelationshipId;
			public string Style;
		}

		private static ImageInfo RenderBackground(
			this DataVisualizerInfo source,
			PageContext context,
			G.IReportItem reportItem,
			Int32 scrWidth,
			Int32 scrHeight,
			Single dpiX,
			Single dpiY,
			BackgroundRepeatOption background)
		{
			var imageRenderer = context.RenderersFactory;

			// With no renderer factory the shape simply gets no data-visualizer background image.
			if (imageRenderer == null)
			{
				return null;
			}

			var render = imageRenderer.GetRenderer<IImageRenderer>(reportItem);
			if (render == null)
				throw new InvalidOperationException("Unable to get IImageRenderer from IReportItem");

			return ReportItemImageRenderer.RenderBackground(
				reportItem,
				render,
				new SizeF(scrWidth, scrHeight), new SizeF(dpiX, dpiY), "image/png");
		}


		/// <summary>
		/// Returns a stored background image as it is, converts an SVG to PNG, or renders a
		/// data-visualizer background. It returns null when none of these gives an image. DPI falls
		/// back to 96 when the Word settings do not set it.
		/// </summary>
		private static Stream GetImageStream(LayoutItem item, PageContext context)
		{
			var settingsDpiX = context?.WordSettings?.DpiX;
			var settingsDpiY = context?.WordSettings?.DpiY;
			float dpiX = settingsDpiX.GetValueOrDefault(96);
			float dpiY = settingsDpiY.GetValueOrDefault(96);

			var style = item.ReportItem.Style;

			// The stored image is used when the source is not Database or when an image is present
			// anyway.
			if (style.BackgroundImageSource != G.ImageSource.Database || style.BackgroundImage != null)
			{
				var mimeType = style.BackgroundImageMimeType;
				var imageStream = style.BackgroundImage;
				// With no MIME type given, the type is guessed from the first 20 bytes. The stream
				// is then rewound so later readers start at byte 0.
				if (imageStream != null && string.IsNullOrEmpty(mimeType))
				{
					imageStream.Position = 0;

					byte[] imageHeader = new byte[20];
					imageStream.Read(imageHeader, 0, imageHeader.Length);
					imageStream.Position = 0;

					mimeType = ImageHelper.GetMimeType(imageHeader);
				}
				// An SVG is rasterised to PNG at the item's size in twips; without an image
				// renderer there is no background.
				if (mimeType == "image/svg+xml")
				{
					var reportRender = context?.RenderersFactory?.GetRenderer<IImageRenderer>(item.ReportItem);
					if (reportRender == null)
					{
						return null;
					}
					return ReportItemImageRenderer.Render(
						item.ReportItem,
						reportRender,
						new SizeF(item.Width.ToTwips(), item.Height.ToTwips()), new SizeF(dpiX, dpiY), "image/png").Stream;
				}

				return imageStream;
			}

			if (!(style.BackgroundImageValue is DataVisualizerInfo backgroundValue))
			{
				return null;
			}

			// An unknown or missing repeat mode falls back to NoRepeat (drawn once, clipped).
			var background = Enum.TryParse<BackgroundRepeatOption>(style.BackgroundRepeat, true, out var option)
				? option
				: BackgroundRepeatOption.NoRepeat;

			ImageInfo image;
			// Inside a table cell (grandparent is TableCell2) the image is sized to the parent,
			// otherwise to the report item itself.
			if (!(item.Parent.Parent is TableCell2))
			{
				image = backgroundValue.RenderBackground(
					context,
					item.ReportItem,
					(int)item.ReportItem.Width.ToTwips(),
					(int)item.ReportItem.Height.ToTwips(),
					dpiX,
					dpiY,
					background);
			}
			else
			{
				image = backgroundValue.RenderBackground(
					context,
					item.ReportItem,
					(int)item.Parent.Width.ToTwips(),
					(int)item.Parent.Height.ToTwips(),
					dpiX,
					dpiY,
					background);
			}
			if (image == null) return null;
			return image.Stream;
		}

		public static OpenXmlElement Render(LayoutItem item, PageContext context)
		{
			var style = item.ReportItem.Style;

			var rect = new Rectangle(item.RelativeLeft, item.RelativeTop, item.RelativeWidth, item.RelativeHeight);

			var imageStream = GetImageStream(item, context);

			// The shape counts as filled when it has a background colour or an image; FillColor is
			// set below only in that case.
			var formatParams = new ShapeStyleInfo
			{
				Filled = style.HasBackground() || imageStream != null,
				Color = StyleConverter.SharpHexColor(style.DefaultBorderColor),
				Weight = style.DefaultBorderWidth.ToPointsString(),
				Stroked = style.HasBorders(),
				Style = string.Format(
					StyleTemplate,
					rect.Left,
					rect.Top,
					rect.Width,
					rect.Height),
				RelationshipId = imageStream == null
					? null
					: PictureRenderer.AddImagePart(context?.CurrentPart, imageStream),
			};

			if (formatParams.Filled)
			{
				formatParams.FillColor = StyleConverter.SharpHexColor(style.BackgroundColor);
			}

			var itemStyle = (G.IShape)item.ReportItem;

			// An ellipse wins regardless of radii. Otherwise no radii gives a plain rectangle,
			// unequal corners give the custom path, and equal corners give a roundrect.
			OpenXmlElement element = itemStyle.ShapeStyle == G.ShapeStyle.Ellipse
				? GetOvalElement(formatParams)
				: IsRectangle(itemStyle)
					? GetRectElement(formatParams)
					: HasDifferentCorners(itemStyle)
						? GetRoundedPathElement(item, rect, formatParams)
						: GetRectRoundedElement(itemStyle, rect, formatParams, item.Parent);

			if (!string.IsNullOrEmpty(formatParams.RelationshipId))
				element.AppendChild(new V.Fill()
				{
					Type = V.FillTypeValues.Frame,
					RelationshipId = formatParams.RelationshipId,
				});
			if (formatParams.Stroked)
				element.AppendChild(new V.Stroke()
				{
					EndCap = V.StrokeEndCapValues.Round,
					DashStyle = StyleConverter.GetDashStyle(style.DefaultBorderStyle),
				});

			return element;
		}

		/// <summary>
		/// A shape is a plain rectangle when RoundingRadius is null or all five of its lengths are
		/// Empty.
		/// </summary>
		private static bool IsRectangle(G.IShape item)
		{
			return item.RoundingRadius == null
				|| (item.RoundingRadius.Default == PageReportModel.Length.Empty
					&& item.RoundingRadius.TopLeft == PageReportModel.Length.Empty
					&& item.RoundingRadius.TopRight == PageReportModel.Length.Empty
					&& item.RoundingRadius.BottomRight == PageReportModel.Length.Empty
					&& item.RoundingRadius.BottomLeft == PageReportModel.Length.Empty);
		}

		/// <summary>
		/// Compares the other three corners with TopLeft only; Default is not considered, so four
		/// Empty corners with a Default set count as equal.
		/// </summary>
		private static bool HasDifferentCorners(G.IShape item)
		{
			return item.RoundingRadius.TopLeft != item.RoundingRadius.TopRight
					|| item.RoundingRadius.TopLeft != item.RoundingRadius.BottomRight
					|| item.RoundingRadius.TopLeft != item.RoundingRadius.BottomLeft;
		}

		private static OpenXmlElement GetRectRoundedElement(
			G.IShape itemStyle,
			Rectangle rect,
			ShapeStyleInfo formatParams,
			LayoutItem2 parent)
		{
			// Corner radius is Default when set, else TopLeft. The arithmetic treats relative
			// sizes as thousandths of the parent, so minWidth is the shorter side in points.
			// Example: width 500 of a 200pt parent gives 100pt, height 250 of a 100pt parent gives
			// 25pt, so minWidth is 25.
			const float OneThousand = 1000f;
			PageReportModel.Length roundingRadius = itemStyle.RoundingRadius.Default != PageReportModel.Length.Empty
					? itemStyle.RoundingRadius.Default
					: itemStyle.RoundingRadius.TopLeft;
			float minWidth = Math.Min(rect.Width * parent.Width.ToPoints() / OneThousand, rect.Height * parent.Height.ToPoints() / OneThousand);

			var roundRectangleFactor = (roundingRadius.ToPoints() / minWidth);
			// The ratio is capped at 1; a 5pt radius over 25pt gives 0.2.
			if (roundRectangleFactor > 1.0f)
			{
				roundRectangleFactor = 1.0f;
			}

			// ArcSize is the ratio as a 16.16 fixed-point fraction with an "f" suffix: 0.2 * 65536
			// truncates to 13107, written "13107f".
			return new V.RoundRectangle()
			{
				Id = "Roundrectangle",
				Style = formatParams.Style,
				FillColor = formatParams.FillColor,
				Filled = formatParams.Filled,
				StrokeColor = formatParams.Color,
				StrokeWeight = formatParams.Weight,
				Stroked = formatParams.Stroked,
				ArcSize = string.Format("{0}f", (int)(roundRectangleFactor * (1 << 16))),
			};
		}

		private static OpenXmlElement GetOvalElement(ShapeStyleInfo formatParams)
		{
			return new V.Oval()
			{
				Id = "Oval",
				Style = formatParams.Style,
				FillColor = formatParams.FillColor,
				Filled = formatParams.Filled,
				StrokeColor = formatParams.Color,
				StrokeWeight = formatParams.Weight,
				Stroked = formatParams.Stroked,
			};
		}

		private static OpenXmlElement GetRectElement(ShapeStyleInfo formatParams)
		{
			return new V.Rectangle()
			{
				Id = "Rectangle",
				Style = formatParams.Style,
				FillColor = formatParams.FillColor,
				Filled = formatParams.Filled,
				StrokeColor = formatParams.Color,
				StrokeWeight = formatParams.Weight,
				Stroked = formatParams.Stroked
			};
		}

		private static OpenXmlElement GetRoundedPathElement(LayoutItem item, Rectangle rect, ShapeStyleInfo formatParams)
		{
			const float PrecisionPercent = 1000f;

			var parent = item.Parent;
			var model = (G.IShape)item.ReportItem;

			var shape = new V.Shape()
			{
				Id = model.Name,
				FillColor = formatParams.FillColor,
				Filled = formatParams.Filled,
				StrokeColor = formatParams.Color,
				StrokeWeight = formatParams.Weight,
				Stroked = formatParams.Stroked,
			};

			// Dividing by 2000 is dividing by 1000 to get points and then by 2, so each corner is
			// capped at half the shorter side. Example: 500 of a 200pt parent gives 50pt.
			float minSide = Math.Min(parent.Width.ToPoints() * rect.Width / 2000f, parent.Height.ToPoints() * rect.Height / 2000f);
			float cornerTopLeft = Math.Min(GetCornerSideSizeByLengthPoint(model.RoundingRadius.TopLeft, model.RoundingRadius.Default), minSide);
			float cornerTopRight = Math.Min(GetCornerSideSizeByLengthPoint(model.RoundingRadius.TopRight, model.RoundingRadius.Default), minSide);
			float cornerBottomRight = Math.Min(GetCornerSideSizeByLengthPoint(model.RoundingRadius.BottomRight, model.RoundingRadius.Default), minSide);
			float cornerBottomLeft = Math.Min(GetCornerSideSizeByLengthPoint(model.RoundingRadius.BottomLeft, model.RoundingRadius.Default), minSide);

			// These factors convert corner sizes in points back to relative thousandths: a 10pt
			// corner on a 200pt-wide parent gives 10 * 1000 / 200 = 50 units across.
			float widthFactor = PrecisionPercent / parent.Width.ToPoints();
			float heightFactor = PrecisionPercent / parent.Height.ToPoints();

			int widthPointFactor = (int)(cornerTopLeft * widthFactor);
			int heightPointFactor = (int)(cornerTopLeft * heightFactor);

			int widthTopRightPointFactor = (int)(cornerTopRight * widthFactor);
			int heightTopRightPointFactor = (int)(cornerTopRight * heightFactor);

			int widthBottomLeftPointFactor = (int)(cornerBottomLeft * widthFactor);
			int heightBottomLeftPointFactor = (int)(cornerBottomLeft * heightFactor);

			int widthBottomRightPointFactor = (int)(cornerBottomRight * widthFactor);
			int heightBottomRightPointFactor = (int)(cornerBottomRight * heightFactor);

			int left = item.RelativeLeft;
			int top = item.RelativeTop;

			int right = left + item.RelativeWidth;
			int bottom = top + item.RelativeHeight;

			// Path commands: m moves, l draws a line, qy and qx draw quarter-ellipse arcs, and x
			// closes the path. An arc is left out when its corner size truncates to 0, so that
			// corner stays square.
			var pathShape = new V.Path()
			{
				Value = $"m {left} {heightPointFactor + top} " +
						(widthPointFactor != 0 ? $"qy {widthPointFactor + left} {top} " : string.Empty) +
						$"l {right - widthTopRightPointFactor} {top} " +
						(heightTopRightPointFactor != 0 ? $"qx {right} {heightTopRightPointFactor + top} " : string.Empty) +
						$"l {right} {bottom - heightBottomRightPointFactor} " +
						(widthBottomRightPointFactor != 0 ? $"qy {right - widthBottomRightPointFactor} {bottom} " : string.Empty) +
						$"l {widthBottomLeftPointFactor + left} {bottom} " +
						(heightBottomLeftPointFactor != 0 ? $"qx {left} {bottom - heightBottomLeftPointFactor} " : string.Empty) +
						"x",
			};

			shape.AppendChild(pathShape);
			return shape;
		}

		/// <summary>
		/// A corner's own radius comes first, then the shared default radius; when both are null or
		/// Empty the corner is 0.
		/// </summary>
		private static float GetCornerSideSizeByLengthPoint(PageReportModel.Length corner, PageReportModel.Length backgroundRadius)
		{
			if (corner != null && corner != PageReportModel.Length.Empty)
			{
				return corner.ToPoints();
			}
			else if (backgroundRadius != null && backgroundRadius != PageReportModel.Length.Empty)
			{
				return backgroundRadius.ToPoints();
			}
			return 0.0f;
		}
	}
}
