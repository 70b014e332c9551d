/*
 * Walks a content stream and adds each non-null font passed to the ft hook into a caller-supplied
 * set, after the base ft handling has run. CollectFonts builds the parser and a fresh set, calls
 * ev on the collector, and returns that set.
 */
using System.Collections.Generic;
using System.IO;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Text;

using GrapeCity.Documents.OpenType;
// ReSharper disable once CheckNamespace
namespace GrapeCity.Documents.Core
{
	/// <summary>
	/// Analyses an existing PDF document by parsing its content streams.</summary>
	internal class FontCollector : ContentInterpreterBase
	{
		/// <summary>
		/// Shared with the caller, not copied; in CollectFonts this is the same set that gets
		/// returned.
		/// </summary>
		HashSet<Font> collectedFonts;

		public FontCollector(ContentReaderBase resources, PageResources parentResources, HashSet<Pdf.Text.Font> fonts)
			: base(resources, System.Numerics.Matrix3x2.Identity, parentResources, ContentDefaults.c,null)
		{
			collectedFonts = fonts;
		}

		protected override void ft(Pdf.Spec.PdfName fontKey, Pdf.Text.Font font, float size)
		{
			// The base call comes first, so the base class still handles the font change.
			base.ft(fontKey, font, size);
			if (font != null)
			{
				if (!collectedFonts.Contains(font))
					collectedFonts.Add(font);
			}
		}

		public static HashSet<Pdf.Text.Font> CollectFonts(EldeRaDocument doc, Stream stream, PageResources resources)
		{
			ContentParser r0 = new ContentParser(doc, stream, false, resources);
			var fonts = new HashSet<Pdf.Text.Font>();
			FontCollector collector = new FontCollector(r0, resources, fonts);
			collector.ev();
			return fonts;
		}
	}
}
