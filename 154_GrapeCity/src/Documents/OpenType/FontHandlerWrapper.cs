/*
 * Writes a font as a PDF CID-keyed font. The constructor picks CIDFontType0 for PostScript
 * outlines and CIDFontType2 otherwise, fills in the name, descriptor and identity CIDSystemInfo,
 * and captures the metrics. PrepareFont later resets the names, adds a CIDSet for PDF/A-1 and
 * attaches the font file stream chosen by the embed mode. MapGlyph and the Font property both
 * depend on FontCffTable, which is set only for CID-keyed CFF data. UnicodeCMapTable gathers
 * code-to-Unicode pairs and writes them as a CMap named AdobeIdentityUCS.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;
using System.Drawing;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Text.CMap;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using Font = GrapeCity.Documents.Text.Font;

namespace GrapeCity.Documents.OpenType
{
	internal abstract class FontHandlerWrapper : FontWriter2
	{
		public CIDFont CidFont;

		public CIDFont.CIDFontMetrics CidFontInfo;

		/// <summary>
		/// Left null unless the font's CFF data is CID-keyed; a name-keyed CFF font still gets
		/// CIDFontType0 but no table here.
		/// </summary>
		protected CffTable FontCffTable;

		public FontHandlerWrapper(FontHandler handler) : base(handler)
		{
			Font font = base.Font;
			string fontName;
			// CFF outlines go out as CIDFontType0. Everything else becomes CIDFontType2 with an
			// identity CID-to-RENREVO map, so each CID written equals the glyph id.
			if (font.PostScript)
			{
				FontTables tables = font.CreateFontTables(new TableTag[]
				{
					TableTag.CFF
				});
				if (tables.CffData != null && tables.CffData.IsCIDFont)
				{
					this.FontCffTable = tables.CffData;
				}
				this.CidFont = new CIDFontType0();
			}
			else
			{
				this.CidFont = new CIDFontType2
				{
					RenrevoMap = CidToRenrevoMap.Identity
				};
			}
			fontName = this.GetFontName(true);
			this.CidFont.BaseFont = fontName;
			this.CidFont.Descriptor = FontHandlerWrapper.CreateDescriptor(fontName, font);
			IPdfDictExt.Set(this.CidFont, PdfName.Std.CIDSystemInfo, GrapeCity.Documents.OpenType.CidSystemInfo.Identity.ToPdfDict());
			// CidFontInfo holds the metrics object of the finished font, and IsMetricsChanged
			// marks it as modified.
			this.CidFontInfo = this.CidFont.GetMetrics();
			this.CidFont.IsMetricsChanged = true;
		}

		/// <summary>
		/// ItalicAngle is the stored value divided by 10 (120 gives 12) and is 0 for a non-italic
		/// font. StemV is a fixed 144 for bold and 72 otherwise, not a measured stem.
		/// </summary>
		protected static FontDescriptor CreateDescriptor(string name, Font font)
		{
			return new FontDescriptor
			{
				FontName = name,
				Flags = new FontDescriptorFlags?(FontWriter2.GetDescriptorFlags(font)),
				FontBBox = new RectangleF?(RectangleF.FromLTRB((float)font.LeftBBoxPdf, (float)font.TopBBoxPdf, (float)font.RightBBoxPdf, (float)font.BottomBBoxPdf)),
				ItalicAngle = new float?((float)(font.FontItalic ? ((float)font.ItalicAngle / 10f) : 0f)),
				Ascent = new float?((float)font.AscentPdf),
				Descent = new float?((float)font.DescentPdf),
				Leading = new float?((float)font.ExternalLeadingPdf),
				CapHeight = new float?((float)font.CapHeightPdf),
				XHeight = new float?((float)font.SmallXHeightPdf),
				StemV = new float?((float)(font.FontBold ? 144 : 72))
			};
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		protected ushort MapGlyph(ushort glyphId)
		{
			ushort sid;
			if (this.FontCffTable != null && this.FontCffTable.TryGetSID(glyphId, out sid))
			{
				return sid;
			}
			return glyphId;
		}

		public override void PrepareFont()
		{
			FontDescriptor descriptor = this.CidFont.Descriptor;
			// Base font and descriptor both take the current result of GetFontName, replacing what
			// the constructor set.
			string fontName = this.GetFontName(true);
			this.CidFont.BaseFont = this.GetFontName(true);
			descriptor.FontName = fontName;
			PdfAConformanceLevel level = this.Document.ConformanceLevel;
			EmbeddedFont embeddedFont;
			// For PDF/A-1 only, a bitmap with one bit per glyph id up to the largest used one is
			// attached. Glyphs 0, 3 and 9 give a 10-bit set with those three bits on. With no
			// glyphs, no CIDSet is added.
			if (level == PdfAConformanceLevel.PdfA1a || level == PdfAConformanceLevel.PdfA1b)
			{
				if (Glyphs.Count > 0)
				{
					int maxGlyphId = Glyphs.Max((GlyphInfo glyph) => glyph.GlyphId);
					PdfCidSet.BitSet cidBits = new PdfCidSet.BitSet(maxGlyphId + 1);
					foreach (GlyphInfo glyph in Glyphs)
					{
						cidBits.Set((int)glyph.GlyphId, true);
					}
					PdfCidSet cidSet = new PdfCidSet(new DataSourceStreamObject(cidBits.bits));
					descriptor.CIDSet = cidSet;
				}
			}
			// A font that already carries an EmbeddedFont in its Tag reuses it, and the writers
			// below are skipped.
			embeddedFont = FontHandle.Font.Tag as EmbeddedFont;
			if (embeddedFont != null)
			{
				descriptor.FontFileStream = embeddedFont;
			}
			else
			{
				PdfName fontFileType;
				if (base.Font.PostScript)
				{
					fontFileType = PdfName.Std.CIDFontType0C;
				}
				else
				{
					fontFileType = PdfName.Std.TrueType;
				}
				// Full embedding writes whole-font data and the two subset modes write subset
				// data, each in CFF or TrueType form. Any other mode leaves FontFileStream unset.
				switch (FontHandle.EffectiveEmbedMode)
				{
				case FontEmbedMode.EmbedFullFont:
					if (fontFileType == PdfName.Std.CIDFontType0C)
					{
						descriptor.FontFileStream = new FontWriter2.FontFileWrapper(new FontWriter2.WholeCffFontData(this), fontFileType);
						return;
					}
					descriptor.FontFileStream = new FontWriter2.FontFileWrapper(new FontWriter2.WholeFontData(this), fontFileType);
					return;
				case FontEmbedMode.EmbedSubset:
				case FontEmbedMode.EmbedSubsetNoForms:
					if (fontFileType == PdfName.Std.CIDFontType0C)
					{
						descriptor.FontFileStream = new FontWriter2.FontFileWrapper(new FontWriter2.CffSubsetFontData(this), fontFileType);
						return;
					}
					descriptor.FontFileStream = new FontWriter2.FontFileWrapper(new FontWriter2.SubsetFontData(this), fontFileType);
					return;
				default:
					return;
				}
			}
		}

		/// <summary>
		/// Hides the base Font: this returns the CID-keyed CFF table or null, while base.Font still
		/// gives the text font.
		/// </summary>
		public new CffTable Font
		{
			get
			{
				return this.FontCffTable;
			}
		}

		/// <summary>
		/// Holds one Unicode string per two-byte code. It maps no CIDs, so TryGetCid and
		/// TryGetCidRange always fail.
		/// </summary>
		protected class UnicodeCMapTable : CMapTable
		{
			public readonly Dictionary<uint, string> UnicodeMap = new Dictionary<uint, string>();

			public UnicodeCMapTable()
			{
				this.CMapName = PdfName.Std.AdobeIdentityUCS;
			}

			/// <summary>
			/// Only the one-byte pass copies the mappings into the builder; other byte counts add
			/// nothing.
			/// </summary>
			internal override void FillRanges(int byteCount, CMapTable.CMapBuilder builder)
			{
				if (byteCount == 1)
				{
					foreach (KeyValuePair<uint, string> entry in this.UnicodeMap)
					{
						builder.CodeToUnicode.Add(entry.Key, entry.Value);
					}
				}
			}

			/// <summary>
			/// Reads a big-endian pair: bytes 0x01 0x2A give code 0x012A and advance position by 2.
			/// With fewer than two bytes left, it fails with code 0 and leaves position unchanged.
			/// </summary>
			internal override bool TryDecodeString(PdfString text, ref int position, out uint code)
			{
				if (position >= text.Count - 1)
				{
					code = 0U;
					return false;
				}
				code = (uint)text[position] << 8;
				position++;
				code |= (uint)text[position];
				position++;
				return true;
			}

			/// <summary>
			/// The reverse lookup is a linear scan that returns the first entry whose string
			/// matches, always as a two-byte code.
			/// </summary>
			internal override bool TryGetCode(string unicode, out uint code, out int length)
			{
				foreach (KeyValuePair<uint, string> entry in this.UnicodeMap)
				{
					if (entry.Value == unicode)
					{
						code = entry.Key;
						length = 2;
						return true;
					}
				}
				code = 0U;
				length = 0;
				return false;
			}

			internal override bool TryGetUnicode(uint code, out string unicode)
			{
				return this.UnicodeMap.TryGetValue(code, out unicode);
			}

			internal override bool TryGetCid(uint code, out uint cid)
			{
				cid = 0U;
				return false;
			}

			internal override bool TryGetCidRange(uint code, out uint cid, out int length)
			{
				cid = 0U;
				length = 0;
				return false;
			}

			internal override DictSyntaxType SyntaxType
			{
				get
				{
					return DictSyntaxType.Pdf;
				}
			}

			internal override PdfDict CMapDict
			{
				get
				{
					return FontWriter2.CidSystemInfo;
				}
			}

			internal override string UseName
			{
				get
				{
					return "Adobe";
				}
			}

			internal override string Ordering
			{
				get
				{
					return "UCS";
				}
			}

			public override bool IsPredefined
			{
				get
				{
					return false;
				}
			}

			public override bool Vertical
			{
				get
				{
					return false;
				}
			}

			/// <summary>
			/// Codes are sorted and grouped into codespace ranges, which are written only when
			/// there are any. Each mapping with a non-empty string is then written in code order as
			/// four hex digits. The footer is written even for an empty map.
			/// </summary>
			public override void Save(Stream stream)
			{
				CMapWriter writer = new CMapWriter(stream);
				writer.WriteHeader(this.CMapName, this.CMapDict, this.SyntaxType, PdfNumber.Std.V2, null);
				List<uint> codes = this.UnicodeMap.Select((KeyValuePair<uint, string> entry) => entry.Key).OrderBy((uint code) => code).ToList<uint>();
				List<CMapTable.CodeRange>[] ranges = new List<CMapTable.CodeRange>[4];
				ranges[1] = CMapTable.CodeRange.GroupRanges(codes);
				if (ranges[1].Count > 0)
				{
					writer.WriteCodespaceRanges(ranges, ranges[1].Count);
				}
				if (codes.Count > 0)
				{
					writer.WriteSectionStart(PdfTokens.ReservedTokenAk, codes.Count);
					StringBuilder buffer = new StringBuilder();
					List<KeyValuePair<uint, string>> entries = this.UnicodeMap.ToList<KeyValuePair<uint, string>>();
					entries.Sort((KeyValuePair<uint, string> x, KeyValuePair<uint, string> y) => (int)(x.Key - y.Key));
					foreach (KeyValuePair<uint, string> entry in entries)
					{
						if (!string.IsNullOrEmpty(entry.Value))
						{
							writer.WriteCharMapping(entry.Key, "X4", entry.Value, buffer);
						}
					}
					writer.WriteSectionEnd(PdfTokens.ReservedTokenAl);
				}
				writer.WriteFooter();
			}
		}
	}
}
