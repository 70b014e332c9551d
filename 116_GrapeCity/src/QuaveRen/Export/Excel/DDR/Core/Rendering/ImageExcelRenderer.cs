/*
 * Supplies image bytes for image report items. A plain image keeps its original bytes only when
 * four things hold: its sizing is Fit, every padding rounds to zero pixels, it has no inner border
 * on any side, and the stream starts with one of two known signatures. In every other case,
 * including data visualizers, the item's image renderer draws it as PNG. If that output is not
 * PNG, null is returned.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Export.Excel.DDR.Common;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering
{
	internal class ImageExcelRenderer : ImageConvertableExcelRenderer
	{
		// twips in inch
		private const float TwipsPerInch = 1440;

		/// <summary>
		/// IsPngOrJpeg compares the stream's first four bytes against these two signatures.
		/// </summary>
		private static readonly byte[] PngHeader = { 0x89, 0x50, 0x4E, 0x47 };
		private static readonly byte[] JpegHeader = { 0xFF, 0xD8, 0xFF, 0xE0 };
		protected override byte[] GetImageData(ExcelRenderingContext context, ILayoutArea area,
			IDictionary<BorderIndex, int> innerBorderWidthInPixels)
		{
			var image = area.ReportItem as IImage;
			if (image == null)
				return null;
			if (!DataVisualizerRenderer.IsDataVisualizer(image))
			{
				var imageInfo = image.GetImageData(false);
				if (imageInfo?.Stream == null) return null;

				// Rewound because the stream may have been read before, and both the signature
				// check and the full read start at position 0.
				imageInfo.Stream.Position = 0;
				var paddingsAreEmpty = HasNotPaddings(area.ReportItem.Style);
				var innerBordersAreEmpty = !HasInnerBorders(innerBorderWidthInPixels);
				if (image.Sizing == Extensibility.Definition.Components.ImageSizing.Fit &&
					paddingsAreEmpty && innerBordersAreEmpty && IsPngOrJpeg(imageInfo.Stream))
				{
					return new BinaryReader(imageInfo.Stream).ReadBytes((int)imageInfo.Stream.Length);
				}
			}
			// Fallback path for data visualizers and for images that fail any of the pass-through
			// conditions.
			var renderer = context.RenderersFactory.GetRenderer<GrapeCity.QuaveRen.Extensibility.Rendering.IImageRenderer>(area.ReportItem);
			if (renderer == null)
				return null;
			var imageData = renderer.Render(area, "image/png", new SizeF(96, 96));
			if (imageData?.Stream != null && imageData.MimeType == "image/png")
			{
				return new BinaryReader(imageData.Stream).ReadBytes((int)imageData.Stream.Length);
			}
			return null;
		}

		/// <summary>
		/// Reports true only when all four paddings are empty or round to zero whole pixels at 96
		/// DPI.
		/// </summary>
		internal static bool HasNotPaddings(IStyle style)
		{
			return IsZeroOrEmptyX(style.PaddingLeft) && IsZeroOrEmptyX(style.PaddingRight) &&
				IsZeroOrEmptyY(style.PaddingBottom) && IsZeroOrEmptyY(style.PaddingTop);
		}

		private static bool IsZeroOrEmptyX(Length length)
		{
			return IsEmpty(length) || TwipsToPixelsX(length.ToTwips()) == 0;
		}
		private static bool IsZeroOrEmptyY(Length length)
		{
			return IsEmpty(length) || TwipsToPixelsY(length.ToTwips()) == 0;
		}
		private static bool IsEmpty(Length length) => length == (Length)(string)null || length == Length.Empty;
		private static int TwipsToPixelsX(float twips)
		{
			// Truncates after rounding. A rounded value of 30 twips gives 30 / 1440 * 96 = 2
			// pixels, and anything under 15 twips gives 0.
			return (int)(RoundTwipsX(twips) / TwipsPerInch * 96);
		}
		private static int TwipsToPixelsY(float twips)
		{
			return (int)(RoundTwipsY(twips) / TwipsPerInch * 96);
		}
		
		private static int RoundTwipsX(float twips)
		{
			// One pixel at 96 DPI is 1 / 96 * 1440 = 15 twips, the multiple that padding is
			// rounded to.
			var onePixelInTwips = PixelsToTwips(1, 96);
			return (int) Utils.RoundPointsToMultiple(twips, onePixelInTwips);
		}

		private static int RoundTwipsY(float twips)
		{
			var onePixelInTwips = PixelsToTwips(1, 96);
			return (int) Utils.RoundPointsToMultiple(twips, onePixelInTwips);
		}

		private static int PixelsToTwips(int pixels, int resolution)
		{
			return (int)(pixels / (float)resolution * TwipsPerInch);
		}

		/// <summary>
		/// Indexes all four sides directly, so the dictionary must contain every BorderIndex key
		/// used here.
		/// </summary>
		private static bool HasInnerBorders(IDictionary<BorderIndex, int> innerBorderWidth)
		{
			return innerBorderWidth[BorderIndex.Left] > 0 ||
				innerBorderWidth[BorderIndex.Top] > 0 ||
				innerBorderWidth[BorderIndex.Right] > 0 ||
				innerBorderWidth[BorderIndex.Bottom] > 0;
		}

		private static bool IsPngOrJpeg(Stream imageData)
		{
			// Streams shorter than a signature cannot match either one.
			if (imageData.Length < 4)
				return false;
			byte[] bytes = new byte[4];
			imageData.Read(bytes, 0, 4);
			// Resets the position so the caller's ReadBytes starts at the first byte.
			imageData.Position = 0;
			return bytes.SequenceEqual(PngHeader) || bytes.SequenceEqual(JpegHeader);
		}
	}
}
