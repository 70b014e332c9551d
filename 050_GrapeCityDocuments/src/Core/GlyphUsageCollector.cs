/*
 * Counts how often each character code of one given font is shown, filling a caller-supplied
 * dictionary keyed by code. Each new code records its width divided by 1000 and its Unicode text,
 * and every occurrence raises Index. FontMatcher reads such entries to score candidate fonts.
 */
using System.Collections.Generic;
using System.IO;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Text;

using GrapeCity.Documents.OpenType;
// ReSharper disable once CheckNamespace
namespace GrapeCity.Documents.Core
{
/// <summary>
/// Analyses an existing PDF document by parsing its content streams.</summary>
	internal class GlyphUsageCollector : ContentInterpreterBase
	{
		Pdf.Text.Font font;
		Dictionary<uint, FontEntryData> glyphs;

		public GlyphUsageCollector(ContentReaderBase resources, PageResources parentResources,
			Pdf.Text.Font font, Dictionary<uint, FontEntryData> glyphs)
			: base(resources, System.Numerics.Matrix3x2.Identity, parentResources, ContentDefaults.c,null)
		{
			this.font = font;
			this.glyphs = glyphs;
		}

		protected override void bf(PdfArray pdfArray)
		{
			// Text in any other font is ignored.
			if (s.bl != font)
				return;
			for (int i = 0; i < pdfArray.Count; i++)
			{
				// Array entries that are not strings, such as numbers, are skipped.
				PdfString ps = pdfArray[i] as PdfString;
				if (ps != null)
				{
					int offset = 0;
					int length;
					uint code;
					while(font.bw(ps, ref offset, out code, out length))
					{
						FontEntryData glyph;
						if (!glyphs.TryGetValue(code, out glyph))
						{
							glyph = new FontEntryData();
							// Only the first occurrence fills the entry and later ones just count,
							// so a code shown three times ends with Index 3.
							glyph.Code = code;

							float width;
							if (font.bv(code, out width))
								glyph.Width = width / 1000;

							font.TryGetUnicode(code, out glyph.Name);

							glyphs.Add(code, glyph);
						}
						glyph.Index++;
					}
				}
			}
		}

		/// <summary>
		/// The dictionary keeps accumulating across calls, so several streams can be counted into
		/// one.
		/// </summary>
		public static void Collect(EldeRaDocument doc, Stream stream,
			PageResources resources, Pdf.Text.Font font, Dictionary<uint, FontEntryData> glyphs)
		{
			ContentParser r0 = new ContentParser(doc, stream, false, resources);
			GlyphUsageCollector x = new GlyphUsageCollector(r0, resources, font, glyphs);
			x.ev();
		}
	}
}
