/*
 * Parses a short content-stream style string and reports the font size, colour and resolved font
 * it sets. Parse errors are swallowed, and values are read from scanner.d afterwards. The font
 * name is looked up in the given resources, then among the document's fonts, and ResolveFont turns
 * the PDF fonts found into a usable font through a chain of fallbacks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.OpenType;
using Font = GrapeCity.Documents.Text.Font;
using FontWeight = GrapeCity.Documents.Pdf.Text.FontWeight;
using FontStretch = GrapeCity.Documents.Pdf.Text.FontStretch;

// ReSharper disable once CheckNamespace
namespace GrapeCity.Documents.Core
{
	/// <summary>
	/// Analyses an existing PDF document by parsing its content streams.</summary>
	internal class FontTextScanner : ContentInterpreterBase
	{
		public FontTextScanner(ContentReaderBase resources)
			: base(resources, System.Numerics.Matrix3x2.Identity, null, ContentDefaults.c, null)
		{
		}

		/// <summary>
		/// Tries, in order: a text font the document already knows for any of the fonts, a native
		/// font created from one, a standard font entry for a Type 1 font's base name, and finally
		/// matching against the document's or the system font collection. Only that last stage sets
		/// matched to true.
		/// </summary>
		static Font ResolveFont(EldeRaDocument doc, IList<Pdf.Text.Font> fonts, out bool matched)
		{
			matched = false;
			foreach (Pdf.Text.Font font in fonts)
			{
				Font x;
				if ((x = doc.FindTextFont(font)) != null)
					return x;
			}
			foreach (Pdf.Text.Font font in fonts)
			{
				Font font2 = font.CreateNativeFont();
				if (font2 != null)
					return font2;
			}
			foreach (Pdf.Text.Font font in fonts)
			{
				FontType1 fontType = font as FontType1;
				Pdf.StandardFonts.StandardFontEntry ffInfo;
				if (fontType != null &&
					Pdf.StandardFonts.o.TryGetValue(font.BaseFont, out ffInfo))
					return ffInfo.c;
			}
			// With no collection, an empty collection or no ObjectIds, matching is skipped and the
			// result is null.
			IFontCollection fc = doc.FontCollection ?? FontCollection.SystemFonts;
			if (fc == null || fc.Count <= 0)
				return null;
			var y = doc.ObjectIds;
			if (y == null)
				return null;
			// This stays empty, so glyph count and width score are zero for every candidate, and
			// the name and style keys decide.
			Dictionary<uint, FontEntryData> uc = new Dictionary<uint, FontEntryData>();
			foreach (Pdf.Text.Font font in fonts)
			{
				string baseFont;
				FontWeight? w0;
				FontStretch? st;
				bool? italic;
				font.GetFontAttributes(out baseFont, out w0, out st, out italic);
				// Missing attributes default to normal weight, normal stretch and upright.
				FontWeight weight = w0 ?? FontWeight.Normal;
				FontStretch stretch = st ?? FontStretch.Normal;
				bool isItalic = italic ?? false;
				Font font2 = y.bt(fc, baseFont, weight, stretch,
					isItalic, uc, font.GetFontDescriptor());
				if (font2 != null)
				{
					matched = true;
					return font2;
				}
			}
			return null;
		}

		public static void ParseTextStyle(EldeRaDocument doc, string style, HashSet<PageResources> resources, bool resolveFont, out Font font, out bool fontMatched, out float? fontSize, out Color? color)
		{
			font = null;
			fontMatched = false;
			fontSize = null;
			color = null;
			// A null or empty style leaves every output null or false.
			if (string.IsNullOrEmpty(style))
				return;
			using (MemoryStream stream = new MemoryStream(Encoding.ASCII.GetBytes(style)))
			{
				ContentParser r0 = new ContentParser(doc, stream, false, null);
				FontTextScanner scanner = new FontTextScanner(r0);
				try
				{
					scanner.ev();
				}
				catch
				{
					// when content is bad - ignore
				}
				// -1 means no size was set.
				if (scanner.d.bn != -1)
					fontSize = scanner.d.bn;
				if (!PdfName.IsNullOrEmpty(scanner.d.bm))
				{
					if (resolveFont)
					{
						PdfName pdfName = scanner.d.bm;
						List<Pdf.Text.Font> fm = new List<Pdf.Text.Font>();
						// The first resource dictionary holding the name wins; HashSet enumeration
						// order is unspecified, so when several hold it, which one is used is not
						// fixed.
						foreach (PageResources pageResources in resources)
						{
							Pdf.Text.Font pdfFont;
							if (pageResources.g.g(pdfName, out pdfFont))
							{
								fm.Add(pdfFont);
								break;
							}
						}
						// Fallback: every document font whose propBaseFont equals the name.
						if (fm.Count <= 0)
							fm.AddRange(
								doc.GetFonts().Where((Pdf.Text.Font x) => x.propBaseFont == pdfName));
						if (fm.Count > 0)
						{
							bool b0;
							font = ResolveFont(doc, fm, out b0);
							fontMatched = b0;
						}
						// Last resort: a standard font entry keyed by the name as a string.
						if (font == null)
						{
							Pdf.StandardFonts.StandardFontEntry ffInfo;
							if (Pdf.StandardFonts.o.TryGetValue(pdfName.AsString(), out ffInfo))
								font = ffInfo.c;
						}
					}
				}
				Color rgb;
				// The byte passed to jv is d.aw × 255, rounded, so 0.5 gives 128; color stays null
				// when d.ay is null or jv fails.
				if (scanner.d.ay != null &&
					scanner.d.ay.jv((byte) Math.Round(scanner.d.aw * 255), out rgb))
					color = rgb;
			}
		}
	}
}
