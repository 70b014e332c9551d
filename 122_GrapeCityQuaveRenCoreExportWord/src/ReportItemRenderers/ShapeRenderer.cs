/*
 * Converts a canvas shape report item into a VML element for a Word document: an oval, a plain
 * rectangle, a round rectangle with one arc size, or a free path when the corner radii differ.
 * Render gathers stroke, fill and position into a DocxShapeProperties value. It resolves any
 * background image first and adds it as an image part, so the element can refer to it by
 * relationship id. Fill and stroke child elements are appended after the shape kind is chosen.
 * Positions use the canvas item's relative coordinates, which the rounding math treats as
 * thousandths of the parent's size.
 */
using DocumentFormat.OpenXml;
using GrapeCity.QuaveRen.Core.Export.Word.Extensions;
using GrapeCity.QuaveRen.Core.Export.Word.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Image;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Vml = DocumentFormat.OpenXml.Vml;

namespace GrapeCity.QuaveRen.Core.Export.Word.ReportItemRenderers
{
	static class ShapeRenderer
	{
		/// <summary>
		/// Renders the item's background as a PNG of size w by h, with dw and dy passed as the
		/// resolution. It returns null when the context has no renderers factory, but throws when
		/// the factory gives no image renderer.
		/// </summary>
		private static ImageInfo GetImage(this DataVisualizerInfo dv, DocxContext context, IReportItem item, int w, int h, float dw, float dy,
			BackgroundRepeatOption repeat)
		{
			IRenderersFactory factory = context.RenderersFactory;
			if (factory == null)
				return null;
			IImageRenderer renderer = factory.GetRenderer<IImageRenderer>(item);
			if (renderer == null)
				throw new InvalidOperationException("Unable to get IImageRenderer from IReportItem");

			return ReportItemImageRenderer.RenderBackground(item, renderer, new SizeF(w, h), new SizeF(dw, dy), "image/png");
		}

		private static Stream GetBackgroundImage(CanvasItem item, DocxContext context)
		{
			// The resolution falls back to 96 by 96 dpi when the context or its Word settings are
			// missing.
			float dx = context?.WordSettings?.DpiX ?? 96f;
			float dy = context?.WordSettings?.DpiY ?? 96f;
			IStyle style = item.ReportItem.Style;
			// The stored background image is used whenever one exists or the source is not the
			// data visualizer. Only a data-visualizer source with no stored image reaches the
			// branch below.
			if (style.BackgroundImageSource != PageReportModel.ImageSource.DataVisualizer || style.BackgroundImage != null)
			{
				var mimeType = style.BackgroundImageMimeType;
				var stream = style.BackgroundImage;
				// With no declared MIME type, the first 20 bytes are sniffed. The position is
				// reset before and after reading, so the stream is later embedded from its start.
				if (stream != null && string.IsNullOrEmpty(mimeType))
				{
					stream.Position = 0;
					var bytes = new byte[20];
					stream.Read(bytes, 0, 20);
					stream.Position = 0;
					mimeType = ImageHelper.GetMimeType(bytes);
				}

				// SVG is rasterised to PNG through the item's image renderer at the item's size in
				// twips. Without a renderer, no background image is used.
				if (mimeType == "image/svg+xml")
				{
					var renderer = context?.RenderersFactory?.GetRenderer<IImageRenderer>(item.ReportItem);
					if (renderer == null)
						return null;
					return ReportItemImageRenderer.Render(item.ReportItem, renderer,
						new SizeF(item.Width.ToTwips(), item.Height.ToTwips()),
						new SizeF(context.WordSettings.DpiX, context.WordSettings.DpiY), "image/png").Stream;
				}
				return style.BackgroundImage;
			}

			var dv = style.BackgroundImageValue as DataVisualizerInfo;
			if (dv == null)
				return null;
			// A missing or unparsable repeat setting defaults to Repeat, and parsing ignores case.
			var repeat = Enum.TryParse(style.BackgroundRepeat, true, out BackgroundRepeatOption option) ? option : BackgroundRepeatOption.Repeat;
			// Inside a grid cell (the parent's parent), the image is sized to the parent container
			// rather than to the report item.
			var image = !(item.Parent.Parent is GridCell) ? GetImage(dv, context, item.ReportItem, (int)item.ReportItem.Width.ToTwips(), (int)item.ReportItem.Height.ToTwips(), dx, dy, repeat) :
				GetImage(dv, context, item.ReportItem, (int)item.Parent.Width.ToTwips(), (int)item.Parent.Height.ToTwips(), dx, dy, repeat);
			return image?.Stream;
		}

		public static OpenXmlElement Render(CanvasItem item, DocxContext context)
		{
			CanvasItem parentItem = item;
			IStyle s = item.ReportItem.Style;
			// renderArea holds the relative position and size used both for the style string and
			// for the rounding math.
			Rectangle renderArea = new Rectangle(item.RelativeLeft, item.RelativeTop, item.RelativeWidth, item.RelativeHeight);
			Stream image = GetBackgroundImage(item, context);
			// A shape counts as filled when it has a background colour or a background image, so
			// an image alone still produces a fill.
			DocxShapeProperties shapeProperties = new DocxShapeProperties
			{
				Filled = s.HasBackground() || image != null,
				Color = DocxTypes.SharpHexColor(s.DefaultBorderColor),
				Weight = s.DefaultBorderWidth.ToPointsString(),
				Stroked = s.HasBorders(),
				Style = string.Format(StyleTemplate, renderArea.Left, renderArea.Top, renderArea.Width, renderArea.Height),
				RelationshipId = image == null ? null : PictureRenderer.AddImagePart(context?.CurrentPart, image),
			};
			
			// FillColor is set only for filled shapes; otherwise it stays null on the VML element.
			if (shapeProperties.Filled)
				shapeProperties.FillColor = DocxTypes.SharpHexColor(s.BackgroundColor);

			IShape shape = (IShape)parentItem.ReportItem;
			// Shapes are chosen in this order: an ellipse first; then a plain rectangle when no
			// radius is set; then a custom path when the corners differ; otherwise a round
			// rectangle. Example: all four corners at 5pt gives a round rectangle, while TopLeft
			// at 5pt with the other corners empty gives a path.
			OpenXmlElement renderItem = shape.ShapeStyle == PageReportModel.ShapeStyle.Ellipse ? RenderEllipse(shapeProperties)
						: NoRoundings(shape) ? RenderRectangle(shapeProperties)
						: IsIndependedRoundings(shape) ? RenderShape(item, renderArea, shapeProperties)
						: RenderRoundRectangle(shape, renderArea, shapeProperties, item.Parent);
			// The image is attached as a frame fill, which stretches the picture over the shape,
			// and it refers to the image part added above.
			if (!string.IsNullOrEmpty(shapeProperties.RelationshipId))
				renderItem.AppendChild(new Vml.Fill()
				{
					Type = Vml.FillTypeValues.Frame,
					RelationshipId = shapeProperties.RelationshipId
				});
			// The stroke gets round end caps and a dash pattern taken from the default border
			// style.
			if (shapeProperties.Stroked)
				renderItem.AppendChild(new Vml.Stroke()
				{
					EndCap = Vml.StrokeEndCapValues.Round,
					DashStyle = DocxTypes.GetDashStyle(s.DefaultBorderStyle)
				});

			return renderItem;
		}

		/// <summary>
		/// True when there is no radius object, or when every radius, including the default, is
		/// empty.
		/// </summary>
		private static bool NoRoundings(IShape shape)
		{
			return shape.RoundingRadius == null || (
					shape.RoundingRadius.Default == PageReportModel.Length.Empty &&
					shape.RoundingRadius.TopLeft == PageReportModel.Length.Empty &&
					shape.RoundingRadius.TopRight == PageReportModel.Length.Empty &&
					shape.RoundingRadius.BottomRight == PageReportModel.Length.Empty &&
					shape.RoundingRadius.BottomLeft == PageReportModel.Length.Empty);
		}

		/// <summary>
		/// TopLeft is compared with each of the other corners and the default plays no part, so
		/// four empty corners count as equal.
		/// </summary>
		private static bool IsIndependedRoundings(IShape shape)
		{
			return !(shape.RoundingRadius.TopLeft == shape.RoundingRadius.TopRight &&
					shape.RoundingRadius.TopLeft == shape.RoundingRadius.BottomRight &&
					shape.RoundingRadius.TopLeft == shape.RoundingRadius.BottomLeft);
		}

		private static OpenXmlElement RenderShape(CanvasItem item, Rectangle area, DocxShapeProperties props)
		{
			ILayoutItem parent = item.Parent;
			IShape shape = (IShape)item.ReportItem;
			Vml.Shape shapeVml = new Vml.Shape
			{
				Id = shape.Name,
				FillColor = props.FillColor,
				Filled = props.Filled,
				StrokeColor = props.Color,
				StrokeWeight = props.Weight,
				Stroked = props.Stroked,
			};
			// Each radius is capped at half the shorter side in points. Area sizes are thousandths
			// of the parent, so area.Width / 2000 times the parent width is half the width.
			// Example: a parent 200pt wide with an area width of 1000 gives a cap of 100pt.
			float maxRoundingRadius = Math.Min(parent.Width.ToPoints() * area.Width / 2000, parent.Height.ToPoints() * area.Height / 2000);
			// Each corner uses its own radius when set, otherwise the default, otherwise zero.
			float topLeftRoundingRadius = Math.Min(GetRadius(shape.RoundingRadius.TopLeft, shape.RoundingRadius.Default), maxRoundingRadius);
			float topRightRoundingRadius = Math.Min(GetRadius(shape.RoundingRadius.TopRight, shape.RoundingRadius.Default), maxRoundingRadius);
			float bottomRightRoundingRadius = Math.Min(GetRadius(shape.RoundingRadius.BottomRight, shape.RoundingRadius.Default), maxRoundingRadius);
			float bottomLeftRoundingRadius = Math.Min(GetRadius(shape.RoundingRadius.BottomLeft, shape.RoundingRadius.Default), maxRoundingRadius);

			// Radii in points are scaled into the 1000-unit space separately for each axis, so
			// corners become elliptical when the parent is not square. Example: a 10pt radius on a
			// 200pt by 100pt parent gives 50 units across and 100 down.
			float coordinateSize = 1000;
			float widthMultiplier = coordinateSize / parent.Width.ToPoints();
			float heightMultiplier = coordinateSize / parent.Height.ToPoints();

			int tplx = (int)(topLeftRoundingRadius * widthMultiplier);
			int tply = (int)(topLeftRoundingRadius * heightMultiplier);

			int tprx = (int)(topRightRoundingRadius * widthMultiplier);
			int tpry = (int)(topRightRoundingRadius * heightMultiplier);

			int bllx = (int)(bottomLeftRoundingRadius * widthMultiplier);
			int blly = (int)(bottomLeftRoundingRadius * heightMultiplier);

			int bplx = (int)(bottomRightRoundingRadius * widthMultiplier);
			int bply = (int)(bottomRightRoundingRadius * heightMultiplier);

			// The path starts on the left edge below the top-left corner and runs clockwise. Each
			// qx or qy quarter-ellipse is emitted only when that corner's tested offset is
			// non-zero, so zero-radius corners stay square.
			int shapeLeft = item.RelativeLeft;
			int shapeTop = item.RelativeTop;
			int shapeRight = shapeLeft + item.RelativeWidth;
			int shapeBottom = shapeTop + item.RelativeHeight;

			//Path should follow rules on MSDN
			Vml.Path path = new Vml.Path
			{
				Value = "m " + shapeLeft + " " + (tply + shapeTop) + " " + //m (start) at topleft point
				(tplx != 0 ? "qy " + (tplx + shapeLeft) + " " + shapeTop + " " : "") +
				"l " + (shapeRight - tprx) + " " + shapeTop + " " + //line to top right corner
				(tpry != 0 ? "qx " + shapeRight + " " + (tpry + shapeTop) + " " : "") +
				"l " + shapeRight + " " + (shapeBottom - bply) + " " + //line to bottom right corner
				(bplx != 0 ? "qy " + (shapeRight - bplx) + " " + shapeBottom + " " : "") +
				"l " + (bllx + shapeLeft) + " " + shapeBottom + " " + //line to bottom left corner
				(blly != 0 ? "qx " + shapeLeft + " " + (shapeBottom - blly) + " " : "") +
				"x" //close shape
			};
			shapeVml.AppendChild(path);

			return shapeVml;
		}

		private static float GetRadius(PageReportModel.Length topLeft, PageReportModel.Length def)
		{
			if (topLeft != null && topLeft != PageReportModel.Length.Empty)
				return (float)topLeft.ToPoints();
			else if (def != null && def != PageReportModel.Length.Empty)
				return (float)def.ToPoints();
			else
				return 0;
		}

		private static OpenXmlElement RenderRoundRectangle(IShape reportItem, Rectangle area, DocxShapeProperties props, ILayoutItem parent)
		{
			// The default radius is used, or TopLeft when the default is empty. This branch is
			// reached only when all four corners are equal.
			PageReportModel.Length radius = reportItem.RoundingRadius.Default == PageReportModel.Length.Empty ? reportItem.RoundingRadius.TopLeft : reportItem.RoundingRadius.Default;
			// ArcSize is the radius as a fraction of the shorter side in points, capped at 1 and
			// written as 16.16 fixed point with an f suffix. Example: a 10pt radius on a 40pt
			// shorter side gives 0.25, written as 16384f.
			float min = Math.Min(area.Width * parent.Width.ToPoints() / 1000, area.Height * parent.Height.ToPoints() / 1000);
			float size = radius.ToPoints() / min;
			if (size > 1)
			{
				size = 1;
			}
			var rndRect = new Vml.RoundRectangle();
			rndRect.Id = "Roundrectangle";
			rndRect.Style = props.Style;
			rndRect.FillColor = props.FillColor;
			rndRect.Filled = props.Filled;
			rndRect.StrokeColor = props.Color;
			rndRect.StrokeWeight = props.Weight;
			rndRect.Stroked = props.Stroked;
			rndRect.ArcSize = string.Format("{0}f", (int)(size * 65536));
			return rndRect;
		}

		private static OpenXmlElement RenderEllipse(DocxShapeProperties props)
		{
			return new Vml.Oval()
			{
				Id = "Oval",
				Style = props.Style,
				FillColor = props.FillColor,
				Filled = props.Filled,
				StrokeColor = props.Color,
				StrokeWeight = props.Weight,
				Stroked = props.Stroked
			};
		}

		private static OpenXmlElement RenderRectangle(DocxShapeProperties props)
		{
			return new Vml.Rectangle()
			{
				Id = "Rectangle",
				Style = props.Style,
				FillColor = props.FillColor,
				Filled = props.Filled,
				StrokeColor = props.Color,
				StrokeWeight = props.Weight,
				Stroked = props.Stroked
			};
		}

		/// <summary>
		/// Holds the settings gathered once in Render and copied onto whichever VML element gets
		/// built.
		/// </summary>
		private struct DocxShapeProperties
		{
			public string Color;
			public string Weight;
			public bool Stroked;
			public bool Filled;
			public string FillColor;
			public string RelationshipId;
			public string Style;
		}

		/// <summary>
		/// Sets absolute positioning for the VML element from the relative left, top, width and
		/// height, inserted without unit suffixes.
		/// </summary>
		const string StyleTemplate =
			"position:absolute;left:{0};top:{1};width:{2};height:{3};mso-wrap-style:square";
	}
}
