/*
 * Writes a CID font as a set of Type0 fonts with one-byte codes. Each of them shares the same
 * descendant CIDFont but owns its own 256-code encoding CMap and ToUnicode table. AddGlyph gives
 * each glyph a code in the current map for its writing direction and opens a new map when the
 * codes run out; horizontal and vertical glyphs keep separate maps and runs. GetFontObject can
 * also build one Identity-H font that covers every glyph. PrepareFont, run at the end, syncs the
 * base font names and fills that font's ToUnicode map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Text.CMap;
using w = GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.OpenType
{
	/// <summary>
	/// 子集 Type0 字体 Wrapper
	/// </summary>
	internal class SimpleFontWriter : FontHandlerWrapper
	{
		private Font fullFont;
		FontWriter2.GlyphRunCollection horizontalRuns = new FontWriter2.GlyphRunCollection();
		FontWriter2.GlyphRunCollection verticalRuns = new FontWriter2.GlyphRunCollection();
		/// <summary>
		/// Indices 0..126 record which ASCII characters already hold their own code in the first
		/// map of that direction.
		/// </summary>
		private bool[] horizontalAsciiUsed = new bool[127];
		private bool[] verticalAsciiUsed = new bool[127];
		private List<EncodingMap> horizontalMaps = new List<EncodingMap>();
		private List<EncodingMap> verticalMaps = new List<EncodingMap>();

		public SimpleFontWriter(FontHandler fc): base(fc)
		{
		}

		private EncodingMap AddEncodingMap(List<EncodingMap> maps, bool v)
		{
			var res = new EncodingMap(this);
			// Map ids follow list order, so the first horizontal map's CMap is named map0-enc-H.
			res.EncodingTable = new ByteEncodingCMap(maps.Count, v);
			res.Encoding = new CMapWrapper.StreamCMapWrapper(res.EncodingTable);
			if (v)
			{
				res.Encoding.Set(PdfName.Std.WMode, PdfNumber.Std.V1);
			}

			res.ToUnicodeTable = new FontWriter2.UnicodeCMapTable();
			res.ToUnicode = new CMapWrapper.StreamCMapWrapper(res.ToUnicodeTable);

			var ft = new FontType0();
			ft.BaseFont = CidFont.BaseFont;
			ft.EncodingCMap = res.Encoding;
			ft.DescendantFont = CidFont;
			((Font)ft).ToUnicode = res.ToUnicode;
			res.Font = ft;
			maps.Add(res);
			return res;
		}

		public override GlyphRun GetGlyph(ushort fd, bool v)
		{
			var map = v ? verticalRuns : horizontalRuns;
			// The success flag is ignored; whatever TryGetGlyphRun puts in its out value is
			// returned.
			map.TryGetGlyphRun(fd, out var idx);
			return idx;
		}

		/// <summary>
		/// 添加新的记录，
		/// </summary>
		/// <param name="fd">glyph id</param>
		/// <param name="unicode">映射到unicode，为 null 时将不映射</param>
		/// <param name="v">是否为垂直字形</param>
		/// <returns></returns>
		public override GlyphRun AddGlyph(ushort fd, string unicode, bool v)
		{
			if (!Glyphs.TryGetGlyph(fd, out var opt))
			{
				opt = CreateGlyph(fd);
			}

			var idx = new GlyphRun();
			idx.Glyph = opt;
			FontWriter2.GlyphRunCollection map;
			List<EncodingMap> lm;
			bool[] streamFonts;
			if (v)
			{
				map = verticalRuns;
				lm = verticalMaps;
				streamFonts = verticalAsciiUsed;
			}
			else
			{
				map = horizontalRuns;
				lm = horizontalMaps;
				streamFonts = horizontalAsciiUsed;
			}

			ushort code;
			EncodingMap cur;
			// The first map starts handing out sequential codes at 127, which leaves 0..126 for
			// ASCII text that is coded as itself.
			if (lm.Count <= 0)
			{
				cur = AddEncodingMap(lm, v);
				cur.NextCode = 127;
			}

			// A single ASCII character not yet placed takes its own value as its code in the first
			// map, so "A" gets code 65. Anything else, a second use of the same character
			// included, takes the next sequential code.
			if (unicode != null && unicode.Length == 1 && unicode[0] < 127 && streamFonts[unicode[0]] == false)
			{
				code = unicode[0];
				cur = lm[0];
				streamFonts[unicode[0]] = true;
			}
			else
			{
				cur = lm[lm.Count - 1];
				// A map is full once NextCode reaches 256. New maps start at code 0, so the first
				// map holds 129 sequential codes (127..255) and each later map holds 256.
				if (cur.NextCode >= 256)
				{
					cur = AddEncodingMap(lm, v);
				}

				code = (ushort) cur.NextCode;
				cur.NextCode++;
			}

			idx.Font = cur.Font;
			cur.Runs.Add(idx);
			// The high byte 1 marks a one-byte code, so GlyphRun.WriteCode emits only the low
			// byte. Code 65 becomes 0x01000041 and writes the single byte 0x41.
			idx.Code = 0x1000000u | code;
			map.Add(idx);
			var id = MapGlyph(opt.GlyphId);
			// In this map's encoding CMap the code points to the CID that MapGlyph returns.
			cur.EncodingTable.CidByCode[code] = id;
			CidFontInfo.d[id] = opt.Width;
			if (v)
			{
				CidFontInfo.ecr[id] = new CIDFont.WidthVector(opt.VerticalAdvance, opt.VerticalOriginX, opt.VerticalOriginY);
			}

			if (!string.IsNullOrEmpty(unicode))
			{
				// The ToUnicode table is keyed by the code without its flag byte.
				cur.ToUnicodeTable.GlyphNames[(int) idx.Code & 0xFFFFFF] = unicode;
			}

			return idx;
		}

		public override bool IsOwnFont(Font font)
		{
			// Matches the Identity-H font or the font of any map in either direction.
			if (fullFont == font) return true;
			foreach (var item in horizontalMaps)
			{
				if (item.Font == font)
				{
					return true;
				}
			}

			foreach (var item in verticalMaps)
			{
				if (item.Font == font)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 获取当前所有已加入字形表的编码支持的所有字形的字体
		/// </summary>
		public override Font GetFontObject()
		{
			if (this.fullFont != null)
			{
				return fullFont;
			}
			else
			{
				// Built once and cached. Its ToUnicode map starts empty and is filled in
				// PrepareFont.
				var map = new FontHandlerWrapper.UnicodeCMapTable();
				var table = new CMapWrapper.StreamCMapWrapper(map);
				var ft = new FontType0()
				{
					BaseFont = CidFont.BaseFont,
					EncodingCMap = CMapWrapper.IdentityH,
					DescendantFont = CidFont,
				};
				((Font)ft).ToUnicode = table;
				fullFont = ft;
				return fullFont;
			}
		}

		public override void PrepareFont()
		{
			// Map fonts copied BaseFont when they were created, so after the base preparation each
			// one is reset to the CIDFont's current name.
			base.PrepareFont();
			var baseFont = CidFont.BaseFont;

			//设置 maps baseFont
			foreach (var item in horizontalMaps)
			{
				item.Font.BaseFont = baseFont;
			}

			foreach (var item in verticalMaps)
			{
				item.Font.BaseFont = baseFont;
			}

			if (fullFont != null)
			{
				fullFont.BaseFont = baseFont;
			}

			//把其它内容写入 toUnicode
			if (fullFont != null)
			{
				var cmap = ((FontHandlerWrapper.UnicodeCMapTable)fullFont.ToUnicode.GetCMapTable()).UnicodeMap;
				foreach (var item in horizontalMaps)
				{
					var tounicode = item.ToUnicodeTable;
					// A CID already present keeps its text, so each CID keeps the first text found
					// for it.
					foreach (var idx in item.Runs)
					{
						var renrevo = idx.Glyph.GlyphId;
						var id = MapGlyph(renrevo); //id

						//glyph unicode
						if (!cmap.ContainsKey(id))
						{
							var uni = tounicode.GlyphNames[(int) idx.Code & 0xFFFFFF];
							if (!string.IsNullOrEmpty(uni))
							{
								cmap.Add(id, uni);
							}
						}
					}
				}

				//查找所有 unicode 缓存
				var pf = FontHandle.Tables.CmapData;
				if (pf != null)
				{
					HashSet<int> set = null;
					// Subset mode takes the handle's code set, or else the document's form set.
					// Full mode takes every code point in the cmap data. Any other mode adds
					// nothing.
					switch (FontHandle.EffectiveEmbedMode)
					{
					case FontEmbedMode.EmbedSubset:
						if (FontHandle.Utf32CodeSet != null)
							set = FontHandle.Utf32CodeSet.ToHashSet();
						else if (Document.FormEmbedUtf32CodeSet != null)
							set = Document.FormEmbedUtf32CodeSet.ToHashSet();
						break;
					case FontEmbedMode.EmbedFullFont:
						set = new HashSet<int>();
						pf.CollectCodePoints(set);
						break;
					}
					if (set != null && set.Count > 0)
					{
						foreach (var item in set)
						{
							var renrevo = pf.GetGlyphIndex(item);
							// Glyph 0 is the .notdef glyph, so code points the font lacks are
							// skipped.
							if (renrevo != 0)
							{
								// Only CIDs not yet mapped get text and a width computed from the
								// font's metrics.
								var cid = MapGlyph(renrevo);
								//cmap
								if (!cmap.ContainsKey(cid))
								{
									cmap.Add(cid, char.ConvertFromUtf32(item));
									ComputeGlyphMetrics(renrevo, out _, out _, out var width, out _, out _, out _);
									CidFontInfo.d[cid] = width;
								}
							}
						}
					}
				}
			}
		}

		private class ByteEncodingCMap : CMapTable
		{
			private bool vertical;
			/// <summary>
			/// The code-to-CID table for the 256 one-byte codes; -1 marks a code not yet assigned.
			/// </summary>
			public int[] CidByCode = new int[256];

			public ByteEncodingCMap(int id, bool v)
			{
				vertical = v;
				CMapName = PdfName.GetOrCreate($"map{id}-enc-{(v ? 'V' : 'H')}");
				for (int i = 0; i < 256; i++)
				{
					CidByCode[i] = -1;
				}
			}

			private static readonly PdfDict registryDict = new PdfDict(PdfName.Std.Registry, PdfString.Adobe, PdfName.Std.Ordering, PdfString.Identity, PdfName.Std.Supplement, PdfNumber.Std.V0);
			internal override DictSyntaxType SyntaxType => DictSyntaxType.BeginEnd;

			internal override PdfDict CMapDict => registryDict;
			internal override string UseName => "Adobe";
			internal override string Ordering => "Identity";

			internal override void FillRanges(int start, CMapBuilder data)
			{
				// All mappings go out in the call with start 0; any other start adds nothing.
				if (start == 0)
				{
					for (int i = 0; i < 256; i++)
					{
						if (CidByCode[i] != -1)
						{
							data.CodeToCid.Add((uint)i, (uint)CidByCode[i]);
						}
					}
				}
			}

			internal override bool TryDecodeString(PdfString s, ref int idx, out uint ecrid)
			{
				if (idx >= s.Count)
				{
					ecrid = 0;
					return false;
				}

				ecrid = s[idx];
				idx++;
				return true;
			}

			/// <summary>
			/// Text-to-code and code-to-Unicode lookups always fail here, because the text is kept
			/// in the map's separate ToUnicode table.
			/// </summary>
			internal override bool TryGetCode(string unicode, out uint ecrid, out int len)
			{
				ecrid = 0;
				len = 0;
				return false;
			}

			internal override bool TryGetUnicode(uint ecrid, out string unicode)
			{
				unicode = null;
				return false;
			}

			internal override bool TryGetCid(uint ecrid, out uint newEcr)
			{
				if (ecrid < 256 && CidByCode[ecrid] != -1)
				{
					newEcr = (uint)CidByCode[(int)ecrid];
					return true;
				}

				newEcr = 0;
				return false;
			}

			/// <summary>
			/// A reverse lookup: it scans codes upward and returns the lowest code mapped to the
			/// CID as a range of one code.
			/// </summary>
			internal override bool TryGetCidRange(uint ecr, out uint decr, out int len)
			{
				for (uint i = 0; i < 256; i++)
				{
					if ((int)ecr == CidByCode[i])
					{
						decr = i;
						len = 1;
						return true;
					}
				}

				decr = 0;
				len = 0;
				return false;
			}

			public override bool IsPredefined => false;
			public override bool Vertical => vertical;

			public override void Save(Stream dst)
			{
				var ser = new CMapWriter(dst);
				ser.WriteHeader(CMapName, CMapDict, SyntaxType, PdfNumber.Std.V1, vertical ? PdfNumber.Std.V1 : PdfNumber.Std.V0);
				List<uint> ecrRanges = new List<uint>();
				List<KeyValuePair<byte, ushort>> single = new List<KeyValuePair<byte, ushort>>();
				for (int i = 0; i < 256; i++)
				{
					var v = CidByCode[i];
					if (v != -1)
					{
						ecrRanges.Add((uint)i);
						single.Add(new KeyValuePair<byte, ushort>((byte)i, (ushort)v));
					}
				}
				// The codespace ranges cover only the assigned codes and go in the first of the
				// four range lists.
				var clist = CodeRange.GroupRanges(ecrRanges);
				if (clist.Count > 0)
				{
					ser.WriteCodespaceRanges(new List<CodeRange>[] { clist, null, null, null }, clist.Count);
				}

				if (ecrRanges.Count > 0)
				{
					// Each assigned code is written as its own one-code range to its CID, so the
					// section count equals the number of assigned codes.
					ser.WriteSectionStart(PdfTokens.BeginCidRange, ecrRanges.Count);
					StringBuilder sb = new StringBuilder();
					foreach (var item in single)
					{
						ser.WriteCidRangeMapping(item.Key, "X2", item.Value, sb);
					}

					ser.WriteSectionEnd(PdfTokens.EndCidRange);
				}

				ser.WriteFooter();
			}
		}

		private class EncodingMap
		{
			public readonly SimpleFontWriter Owner;
			/// <summary>
			/// The next code to hand out in this map: 127 at first in the first map and 0 in every
			/// later one.
			/// </summary>
			public int NextCode;
			public FontType0 Font;
			public FontWriter2.UnicodeCMapTable ToUnicodeTable;
			public CMapWrapper.StreamCMapWrapper ToUnicode;
			public ByteEncodingCMap EncodingTable;
			public CMapWrapper.StreamCMapWrapper Encoding;
			public readonly List<GlyphRun> Runs = new List<GlyphRun>();

			public EncodingMap(SimpleFontWriter font)
			{
				Owner = font;
			}
		}
	}
}
