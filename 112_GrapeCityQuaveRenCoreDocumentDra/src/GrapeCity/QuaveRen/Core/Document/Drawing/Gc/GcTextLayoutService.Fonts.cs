using System.Linq;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Adapters;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Export.Pdf.Win.Tools;
using GrapeCity.Documents.Text;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc
{
	// The members 112's GcCanvasItemRenderer calls (in no part; written from its calls): text formats and layouts whose
	// fonts come from the document's fonts factory first, then from the system fonts as the built members resolve them.
	public sealed partial class GcTextLayoutService
	{
		internal GcTextLayoutService(DeviceInfo deviceInfo, IDocumentFontsFactory fonts, LineBreakingAlgorithm lineBreaking,
			bool useFontStyle, bool withEudc, bool withSystemFonts)
			: this(deviceInfo, FontResolver.Default, useFontStyle)
		{
		}

		internal static TextFormat CreateTextFormat(Font font, Color foreColor, float deviceDpi, IDocumentFontsFactory fonts,
			LineBreakingAlgorithm lineBreaking, TextLayoutParams param, bool useFontStyle, bool withEudc)
		{
			var format = CreateTextFormat(font, foreColor, deviceDpi, FontResolver.Default, param, useFontStyle);
			var collection = GetFonts(font, fonts);
			if (collection != null && collection.Count > 0)
			{
				format.Font = collection[0];
				format.FontName = null;
			}
			else if (format.Font == null && string.IsNullOrEmpty(format.FontName))
				format.FontName = font.Name; // a font read back from a document may carry no original name
			return format;
		}

		internal static TextLayout BuildTextLayout(string text, Font font, TextFormat textFormat, float width, float deviceDpi,
			IDocumentFontsFactory fonts, LineBreakingAlgorithm lineBreaking, TextLayoutParams param, bool lastLineIsEndOfParagraph)
		{
			var layout = CreateTextLayout(text, font, textFormat, width, deviceDpi, FontResolver.Default, param);
			var collection = GetFonts(font, fonts);
			if (collection != null && collection.Count > 0)
			{
				layout.FontCollection = collection;
				layout.FontFallbackScope = fonts.Scope;
			}
			else if (layout.FontCollection != null && layout.FontCollection.Count == 0)
				layout.FontCollection = null; // no font of that name resolved: the layout looks in the system fonts
			layout.LastLineIsEndOfParagraph = lastLineIsEndOfParagraph;
			layout.LineBreakingRules = lineBreaking == LineBreakingAlgorithm.Legacy ? LineBreakingRules.Simplified : LineBreakingRules.Unicode;
			// Tab stop positions are in twips.
			if (param.TabStops != null && param.TabStops.Length > 0)
				layout.TabStops = param.TabStops.Select(t => new TabStop(t.Position / 1440f * deviceDpi)).ToList();
			return layout;
		}

		internal static void PerformLayout(TextLayout layout, bool runOuterPerformLayout)
		{
			ApplyLayoutAdjustments(layout, runOuterPerformLayout);
		}

		private static FontCollection GetFonts(Font font, IDocumentFontsFactory fonts)
		{
			return fonts?.GetFonts(font.ToSection());
		}
	}
}
