using System;
using System.Collections.Generic;
using System.Drawing;

namespace DataDynamics.JaldaFen.PdfEngine
{
	/// <summary>
	/// The 14 standard Type 1 fonts that every PDF reader holds (PDF 1.7, 9.6.2.2). They are
	/// never embedded; the font manager falls back to them when no TrueType font of the name is
	/// found. Each name stands for one face, so a name matches one style only. Metrics are the
	/// fonts' published AFM values in 1/1000 em.
	/// </summary>
	internal sealed class Type1Fonts
	{
		public readonly IDictionary<string, PdfFonts.PdfFont> Type1Names =
			new Dictionary<string, PdfFonts.PdfFont>(StringComparer.OrdinalIgnoreCase);

		public Type1Fonts()
		{
			// family, ascender, descender, x-height, italic angle of the slanted faces
			AddFamily("Courier", "Oblique", 629, 157, 426, -12, true);
			AddFamily("Helvetica", "Oblique", 718, 207, 523, -12, false);
			AddFamily("Times", "Italic", 683, 217, 450, -15, false);
			Add(new Type1Font("Symbol", FontStyle.Regular, 1010, 293, 500, 0, false, true));
			Add(new Type1Font("ZapfDingbats", FontStyle.Regular, 820, 143, 500, 0, false, true));
		}

		private void AddFamily(string family, string slant, int ascent, int descent, int xHeight, int italicAngle, bool fixedPitch)
		{
			Add(new Type1Font(family == "Times" ? "Times-Roman" : family, FontStyle.Regular, ascent, descent, xHeight, 0, fixedPitch, false));
			Add(new Type1Font(family + "-Bold", FontStyle.Bold, ascent, descent, xHeight, 0, fixedPitch, false));
			Add(new Type1Font(family + "-" + slant, FontStyle.Italic, ascent, descent, xHeight, italicAngle, fixedPitch, false));
			Add(new Type1Font(family + "-Bold" + slant, FontStyle.Bold | FontStyle.Italic, ascent, descent, xHeight, italicAngle, fixedPitch, false));
		}

		private void Add(Type1Font font)
		{
			Type1Names[font.Name] = font;
		}

		private sealed class Type1Font : PdfFonts.PdfFont
		{
			private readonly bool _symbolic;

			public Type1Font(string name, FontStyle style, int ascent, int descent, int xHeight, int italicAngle, bool fixedPitch, bool symbolic)
				: base(32, 255, false)
			{
				Name = name;
				PdfFriendlyFontName = name;
				Style = style;
				EMSquare = 1000;
				UsesSymbolCharSet = symbolic;
				_symbolic = symbolic;
				// Scalers give inches per point of font size, as for the TrueType fonts.
				_ascentScaler = _baseLineScaler = ascent / 1000F / 72.0F;
				_descentScaler = descent / 1000F / 72.0F;
				_lineGapScaler = (1000 - ascent - descent > 0 ? 1000 - ascent - descent : 0) / 1000F / 72.0F;
				_baseUnderlinePositionScaler = -100 / 1000F / 72.0F;
				_baseUnderlineThicknessScaler = 50 / 1000F / 72.0F;
				_baseStrikeOutPositionScaler = xHeight / 2 / 1000F / 72.0F;
				_baseStrikeOutThicknessScaler = 50 / 1000F / 72.0F;
				_italicAngle = italicAngle;
			}

			public override void SupportsBoldInit(GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender.FontFactory fontFactory)
			{
			}

			public override bool IsSupportsBold
			{
				get { return (Style & FontStyle.Bold) != 0; }
			}

			public override int GetDescriptorCount(bool withCIDset)
			{
				return 1;
			}

			/// <summary>A standard font needs only its font dictionary.</summary>
			public override void WriteDescriptor(int fontId, PdfStreamWriter writer, bool withCIDset)
			{
				writer.StartObj();
				writer.WriteLine("<<");
				writer.WriteLine("/Type /Font");
				writer.WriteLine("/Subtype /Type1");
				writer.WriteLine("/Name /F{0}", fontId);
				writer.WriteLine("/BaseFont /{0}", PdfFriendlyFontName);
				if (!_symbolic)
					writer.WriteLine("/Encoding /WinAnsiEncoding");
				writer.WriteLine(">>");
				writer.EndObj();
			}
		}
	}
}
