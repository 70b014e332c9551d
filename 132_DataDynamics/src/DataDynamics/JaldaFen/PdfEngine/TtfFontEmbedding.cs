/*
 * Prepares TrueType font data for PDF embedding. GetFullFontFile reads a whole font through
 * GdiTtfReader and cuts one font out of a collection with GetFontData. It also takes unitsPerEm
 * and per-glyph advance widths. CreatePartialFontFile builds a new font file holding only the
 * needed glyphs: it copies the other tables, writes its own cmap through WriteCmapTableN, then
 * fills in the directory and the head checksum adjustment. Both return a TtfEmbeddingInfo whose
 * cmap decides symbol handling and whether text needs CID mapping.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Text;
using DataDynamics.JaldaFen.Ttf;
using GrapeCity.QuaveRen.Export.Pdf;
using GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender;

namespace DataDynamics.JaldaFen.PdfEngine
{
	internal sealed class TtfFontEmbedding
	{
		/// <summary>
		/// Flag bits of composite glyph component records in the glyf table, used to step over each
		/// component's arguments and transform.
		/// </summary>
		private const short ARG_1_AND_2_ARE_WORDS = 1;
		private const short MORE_COMPONENTS = 32;
		private const short WE_HAVE_A_SCALE = 8;
		private const short WE_HAVE_A_TWO_BY_TWO = 128;
		private const short WE_HAVE_AN_X_AND_Y_SCALE = 64;

		/// <summary>
		/// Result of both builders: the font bytes in Stream, glyph ids paired index by index with
		/// their advance widths in font units, and UnitsPerEm to scale those widths.
		/// </summary>
		public sealed class TtfEmbeddingInfo
		{
			public int[] AdvanceGlyphs;
			public int[] AdvanceWidths;
			public MsUnicodeFormat4 CmapMs4;
			public bool IsSymbolFont;
			public string NameInFontFile = "";

			public bool RequiresCidMapping;
			public MemoryStream Stream;
			public int UnitsPerEm;
		}

		#region Helper methods

		/// <summary>
		/// Any exception while reading tables yields null; a font without a cmap throws instead.
		/// </summary>
		public static TtfEmbeddingInfo GetFullFontFile(Font font)
		{
			MemoryStream stream;
			byte[] data;
			byte[] headData;
			byte[] hheaData;
			byte[] hmtxData;
			byte[] maxpData;

			using (GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender.ITtfReader reader = new GdiTtfReader(font))
			{
				try
				{
					// GetFontData returns font data that is not a collection unchanged, and
					// returns an empty array when there is no data.
					stream = new MemoryStream(GetFontData(reader.ReadTable(TtfTableId.Ttcf), font.Name));
					stream.Position = 0;
					data = reader.ReadTable(TtfTableId.Cmap);
					headData = reader.ReadTable(TtfTableId.Head);
					hheaData = reader.ReadTable(TtfTableId.Hhea);
					hmtxData = reader.ReadTable(TtfTableId.Hmtx);
					maxpData = reader.ReadTable(TtfTableId.Maxp);
				}
				catch (Exception)
				{
					return null;
				}
			}

			if (data == null)
				throw new Exception("Failed to read TTF file, or no CMAP table found");

			var cmapTable = new CMapTable(data, 0);

			MsUnicodeFormat4 eucs = cmapTable.GetMSUnicodeFormat4();

			var embeddingInfo = new TtfEmbeddingInfo
			{
				Stream = stream,
				IsSymbolFont = eucs != null && eucs.bSymbolFont,
				RequiresCidMapping = eucs != null,
				CmapMs4 = eucs
			};

			if (headData != null)
				embeddingInfo.UnitsPerEm = Mot.GetUSHORT(headData, 18);

			if (hheaData != null && hmtxData != null && maxpData != null)
			{
				var maxpTable = new MaxpTable();
				maxpTable.Read(maxpData, 0);

				embeddingInfo.AdvanceWidths = new int[maxpTable.numGlyphs];
				embeddingInfo.AdvanceGlyphs = new int[maxpTable.numGlyphs];

				for (int i = 0; i < maxpTable.numGlyphs; i++)
				{
					embeddingInfo.AdvanceGlyphs[i] = i;
					// hmtx holds 4-byte records with the advance width first, so glyph i's width
					// is read at i * 4.
					embeddingInfo.AdvanceWidths[i] = Mot.GetUSHORT(hmtxData, i*4);
				}
			}

			return embeddingInfo;
		}

		/// <summary>
		/// Builds a TrueType file for embedding that holds only the glyphs the chars need (with
		/// the parts of composite glyphs and the vertical forms of <paramref name="glyphMap"/>);
		/// glyph ids stay as in the font, unused glyphs are left empty. The file's cmap maps the
		/// chars to their glyphs. An empty char list keeps every glyph (shaped text: its glyphs
		/// are not known from the cmap) unless <paramref name="buildEmpty"/> asks for glyph 0 only,
		/// which gives the font's cmap for coverage checks. Returns null when a table is missing.
		/// </summary>
		public static TtfEmbeddingInfo CreatePartialFontFile(string newFontName, IList<uint> charList, ITtfReader reader,
			IDictionary<ushort, ushort> glyphMap, bool buildEmpty)
		{
			byte[] cmapData = reader.ReadTable(TtfTableId.Cmap);
			byte[] headData = reader.ReadTable(TtfTableId.Head);
			byte[] hheaData = reader.ReadTable(TtfTableId.Hhea);
			byte[] hmtxData = reader.ReadTable(TtfTableId.Hmtx);
			byte[] maxpData = reader.ReadTable(TtfTableId.Maxp);
			byte[] locaData = reader.ReadTable(TtfTableId.Loca);
			byte[] glyfData = reader.ReadTable(TtfTableId.Glyf);
			if (cmapData == null || headData == null || hheaData == null || hmtxData == null || maxpData == null ||
				locaData == null || glyfData == null)
				return null;

			MsUnicodeFormat4 cmap = new CMapTable(cmapData, 0).GetMSUnicodeFormat4();
			if (cmap == null)
				return null;
			var maxp = new MaxpTable();
			maxp.Read(maxpData, 0);
			int numGlyphs = maxp.numGlyphs;
			// indexToLocFormat at byte 50 of head: nonzero means 32-bit loca offsets, zero means
			// 16-bit offsets stored halved, which glyphStart doubles.
			bool longLoca = Mot.GetSHORT(headData, 50) != 0;
			Func<int, int> glyphStart = g => longLoca ? (int)Mot.GetULONG(locaData, g * 4) : Mot.GetUSHORT(locaData, g * 2) * 2;

			// The glyphs to keep, and the chars of the file's cmap with their glyphs.
			var glyphs = new SortedSet<int> { 0 };
			var chars = new List<uint>();
			var charGlyphs = new List<int>();
			if (charList.Count == 0 && !buildEmpty)
			{
				for (int g = 1; g < numGlyphs; g++)
					glyphs.Add(g);
			}
			var sorted = new List<uint>(charList);
			sorted.Sort();
			for (int i = 0; i < sorted.Count; i++)
			{
				// Duplicates are skipped after sorting, so each char enters the cmap lists once.
				if (i > 0 && sorted[i] == sorted[i - 1])
					continue;
				int gi = cmap.GetGlyphIndex(sorted[i]);
				// Glyph 0 and out-of-range ids are dropped here; glyph 0 is already in the set.
				if (gi <= 0 || gi >= numGlyphs)
					continue;
				glyphs.Add(gi);
				// GetGlyphIndex gives glyphs for the BMP only, the reach of the format 4 cmap.
				chars.Add(sorted[i]);
				charGlyphs.Add(gi);
				ushort vertical;
				// glyphMap gives a vertical form of a glyph; it is kept in the file but no char
				// maps to it.
				if (glyphMap != null && glyphMap.TryGetValue((ushort)gi, out vertical) && vertical < numGlyphs)
					glyphs.Add(vertical);
			}

			// A composite glyph (negative contour count) lists its parts after the 10-byte header.
			var pending = new Stack<int>(glyphs);
			while (pending.Count > 0)
			{
				int g = pending.Pop();
				int start = glyphStart(g);
				// Fewer than 10 bytes means an empty glyph; a non-negative contour count means a
				// simple glyph.
				if (glyphStart(g + 1) - start < 10 || Mot.GetSHORT(glyfData, start) >= 0)
					continue;
				int pos = start + 10;
				int flags;
				do
				{
					flags = Mot.GetUSHORT(glyfData, pos);
					int component = Mot.GetUSHORT(glyfData, pos + 2);
					if (component < numGlyphs && glyphs.Add(component))
						pending.Push(component);
					// Each component has flags and a glyph index (4 bytes), two 1- or 2-byte
					// arguments and an optional transform; e.g. word arguments with one scale take
					// 4 + 4 + 2 = 10 bytes.
					pos += 4 + ((flags & ARG_1_AND_2_ARE_WORDS) != 0 ? 4 : 2);
					if ((flags & WE_HAVE_A_SCALE) != 0)
						pos += 2;
					else if ((flags & WE_HAVE_AN_X_AND_Y_SCALE) != 0)
						pos += 4;
					else if ((flags & WE_HAVE_A_TWO_BY_TWO) != 0)
						pos += 8;
				} while ((flags & MORE_COMPONENTS) != 0);
			}

			// glyf and loca keep every glyph slot; a glyph left out has no data.
			var glyf = new MemoryStream();
			// numGlyphs + 1 entries, where the last entry marks the end of the final glyph.
			var loca = new byte[(numGlyphs + 1) * (longLoca ? 4 : 2)];
			for (int g = 0; g <= numGlyphs; g++)
			{
				if (longLoca)
					Mot.SetULONG(loca, g * 4, (uint)glyf.Length);
				else
					Mot.SetUSHORT(loca, g * 2, (ushort)(glyf.Length / 2));
				if (g == numGlyphs || !glyphs.Contains(g))
					continue;
				int start = glyphStart(g);
				glyf.Write(glyfData, start, glyphStart(g + 1) - start);
				while (glyf.Length % (longLoca ? 4 : 2) != 0)
					glyf.WriteByte(0);
			}

			var head = (byte[])headData.Clone();
			// checkSumAdjustment at byte 8 of head is zeroed before the whole-file checksum and
			// filled in at the end.
			Mot.SetULONG(head, 8, 0);
			// Ordinal ordering writes the tables in tag order.
			var tables = new SortedDictionary<string, byte[]>(StringComparer.Ordinal)
			{
				{ "glyf", glyf.ToArray() }, { "head", head }, { "hhea", hheaData }, { "hmtx", hmtxData },
				{ "loca", loca }, { "maxp", maxpData }, { "post", PostTableBuilder.CreateEmptyPostTable().Data }
			};
			// Hinting tables are copied only when the font has them and they hold data.
			AddTable(tables, "cvt ", reader.ReadTable(TtfTableId.Cvt));
			AddTable(tables, "fpgm", reader.ReadTable(TtfTableId.Fpgm));
			AddTable(tables, "prep", reader.ReadTable(TtfTableId.Prep));

			// Offset table, directory, then the tables, each on a 4-byte boundary.
			int numTables = tables.Count + 1;
			int entrySelector = 0;
			// entrySelector becomes floor(log2(numTables)); e.g. 11 tables give 3, searchRange 16
			// << 3 = 128 and rangeShift 176 - 128 = 48.
			while ((2 << entrySelector) <= numTables)
				entrySelector++;
			var stream = new MemoryStream();
			var header = new byte[12];
			Mot.SetULONG(header, 0, 0x00010000);
			Mot.SetUSHORT(header, 4, (ushort)numTables);
			Mot.SetUSHORT(header, 6, (ushort)(16 << entrySelector));
			Mot.SetUSHORT(header, 8, (ushort)entrySelector);
			Mot.SetUSHORT(header, 10, (ushort)(numTables * 16 - (16 << entrySelector)));
			stream.Write(header, 0, 12);
			// Zeroed directory placeholder, overwritten once all offsets are known.
			stream.Write(new byte[numTables * 16], 0, numTables * 16);

			var directory = new DirectoryBuilder();
			uint headOffset = 0;
			foreach (var table in tables)
			{
				// The four ASCII tag bytes are read through Mot.GetULONG; "cvt " keeps its
				// trailing space, so it stays four bytes.
				uint tag = Mot.GetULONG(Encoding.ASCII.GetBytes(table.Key), 0);
				if (table.Key == "head")
					headOffset = (uint)stream.Position;
				directory.Add(tag, CheckSum(table.Value), (uint)stream.Position, (uint)table.Value.Length);
				stream.Write(table.Value, 0, table.Value.Length);
				WriteDwordAlign(stream);
			}
			// cmap is written after the sorted tables with the tag and checksum of the font's own
			// directory entry; FindEntry builds a bare entry of that tag when the font lists none.
			WriteCmapTableN(FindEntry(reader, TtfTableId.Cmap, "cmap"), stream, directory,
				MsUnicodeFormat4.CreatePartialTable(chars, charGlyphs));

			var data = stream.ToArray();
			var dir = directory.BuildTable();
			Array.Copy(dir, 0, data, 12, dir.Length);
			// Under the TrueType rule, checkSumAdjustment is 0xB1B0AFBA minus the checksum of the
			// whole file, taken while the field is still zero.
			Mot.SetULONG(data, (int)headOffset + 8, unchecked(0xB1B0AFBA - CheckSum(data)));

			var info = new TtfEmbeddingInfo
			{
				Stream = new MemoryStream(data),
				CmapMs4 = cmap,
				IsSymbolFont = cmap.bSymbolFont,
				NameInFontFile = newFontName,
				UnitsPerEm = Mot.GetUSHORT(headData, 18)
			};
			// Text that Windows-1252 can't hold is written as glyph ids (CID font); a symbol font too.
			info.RequiresCidMapping = info.IsSymbolFont || !CanEncodeWinAnsi(charList);

			// numberOfHMetrics is at byte 34 of hhea; glyphs past it share the last record's
			// advance, hence the Math.Min. E.g. 100 metrics make glyph 150 read offset 99 * 4 =
			// 396.
			int numberOfHMetrics = Mot.GetUSHORT(hheaData, 34);
			info.AdvanceGlyphs = new int[glyphs.Count];
			info.AdvanceWidths = new int[glyphs.Count];
			int n = 0;
			// SortedSet yields ascending glyph ids, so AdvanceGlyphs comes out sorted.
			foreach (int g in glyphs)
			{
				info.AdvanceGlyphs[n] = g;
				info.AdvanceWidths[n] = Mot.GetUSHORT(hmtxData, Math.Min(g, numberOfHMetrics - 1) * 4);
				n++;
			}
			return info;
		}

		private static void AddTable(IDictionary<string, byte[]> tables, string tag, byte[] data)
		{
			// Null or empty tables are left out of the file.
			if (data != null && data.Length > 0)
				tables.Add(tag, data);
		}

		/// <summary>The font's directory entry of a table, or an entry of that tag alone.</summary>
		private static TableEntry FindEntry(ITtfReader reader, TtfTableId id, string tag)
		{
			foreach (var entry in reader.Tables)
			{
				if (entry.TableId == id)
					return entry;
			}
			var raw = new byte[16];
			Array.Copy(Encoding.ASCII.GetBytes(tag), raw, 4);
			return new TableEntry(raw, 0);
		}

		/// <summary>The TrueType checksum: the sum of the big-endian 32-bit words, the last one padded with zeros.</summary>
		private static uint CheckSum(byte[] data)
		{
			uint sum = 0;
			// Example: 5 bytes make two words, the second holding the fifth byte in its top 8 bits
			// and zeros below.
			for (int i = 0; i < data.Length; i += 4)
			{
				uint word = 0;
				for (int k = 0; k < 4; k++)
					word = (word << 8) | (i + k < data.Length ? data[i + k] : (byte)0);
				sum = unchecked(sum + word);
			}
			return sum;
		}

      #region Internal

      /// <summary>
      /// For a 'ttcf' collection, returns a standalone font rebuilt from the member whose name
      /// table has a record equal to fontName. Other data comes back unchanged, and a collection
      /// with no match comes back whole.
      /// </summary>
      private static byte[] GetFontData(byte[] fontData, string fontName)
      {
         if (fontData == null || fontData.Length == 0)
            return new byte[0];

         if (Mot.GetULONG(fontData, 0) != Mot.GetULONG(new[] { (byte)'t', (byte)'t', (byte)'c', (byte)'f' }, 0))
            return fontData;

         // numFonts is at byte 8, followed from byte 12 by one 4-byte offset per member font.
         uint numFonts = Mot.GetULONG(fontData, 8);
         for (int n = 0; n < numFonts; ++n)
         {
            int offsetTable = (int)Mot.GetULONG(fontData, 12 + (n * 4));//offset table is here
            ushort numTables = Mot.GetUSHORT(fontData, offsetTable + 4);

            for (int n2 = 0; n2 < numTables; ++n2)
            {
               // Only the member's name table is searched; once its records are checked, break
               // moves on to the next font.
               if (Mot.GetULONG(fontData, offsetTable + 12 + (n2 * 16)) == Mot.GetULONG(new[] { (byte)'n', (byte)'a', (byte)'m', (byte)'e' }, 0))
               {
                  int offsetstart = (int)Mot.GetULONG(fontData, offsetTable + 20 + (n2 * 16));
                  ushort count = Mot.GetUSHORT(fontData, offsetstart + 2);
                  ushort stroff = Mot.GetUSHORT(fontData, offsetstart + 4);

                  for (int n3 = 0; n3 < count; ++n3)
                  {
                     // Name records are 12 bytes long, starting 6 bytes into the table; length and
                     // offset are their 5th and 6th fields, and the offset counts from the string
                     // storage.
                     ushort platformID = Mot.GetUSHORT(fontData, offsetstart + 6 + (n3 * 12));
                     ushort encodingId = Mot.GetUSHORT(fontData, offsetstart + 8 + (n3 * 12));
                     ushort nameLength = Mot.GetUSHORT(fontData, offsetstart + 14 + (n3 * 12));
                     ushort nameOffset = Mot.GetUSHORT(fontData, offsetstart + 16 + (n3 * 12));
                     int startOfStorage = offsetstart + stroff + nameOffset;

                     // Platforms 0 and 3, and platform 2 with encoding 1, are read as 16-bit
                     // big-endian strings and the rest as ASCII; a record of any name id can
                     // match.
                     if (((platformID == 0 || platformID == 3 || platformID == 2 && encodingId == 1) ?
                        ReadUnicodeString(fontData, startOfStorage, nameLength) :
                        ReadStandardString(fontData, startOfStorage, nameLength)) == fontName)
                     {
                        //calculate new length for header, and extra data
                        int headerLength = 12 + (numTables * 16);
                        int restLength = 0;

                        for (int n4 = 0; n4 < numTables; ++n4)
                        {
                           int length2 = (int)Mot.GetULONG(fontData, offsetTable + 24 + (n4 * 16));
                           // Every table but the last is padded to 4 bytes; e.g. a 13-byte table
                           // takes 16.
                           restLength += n4 < numTables - 1 ? (length2 + 3) & ~3 : length2;
                        }

                        //we have a match, create a new array that can contain the populated data
                        var ttfdata = new byte[headerLength + restLength];
                        // The offset table and directory are copied as they are; only their offset
                        // fields are rewritten below.
                        Array.Copy(fontData, offsetTable, ttfdata, 0, headerLength);

                        //populate the arrays from used tables
                        int offset = headerLength;

                        for (int n5 = 0; n5 < numTables; n5++)
                        {
                           int offsetData = (int)Mot.GetULONG(fontData, offsetTable + 20 + (n5 * 16)); //pick the offset for this table
                            int sizeTable = (int)Mot.GetULONG(fontData, offsetTable + 24 + (n5 * 16));//pick the size of this table

                           // Directory entry n5 starts at 12 + n5 * 16, and its offset field is 8
                           // bytes into it.
                           Mot.SetULONG(ttfdata, 20 + (n5 * 16), (uint)offset); //write the new offset for this table
                           Array.Copy(fontData, offsetData, ttfdata, offset, sizeTable); //copy the data for this offset
                           offset += sizeTable;

                           if (n5 >= numTables - 1) continue;

                           while (offset % 4 != 0) //pad data to a 4-byte boundary
                           {
                              ttfdata[offset] = 0;
                              offset++;
                           }
                        }

                        return ttfdata;
                     }
                  }

                  break;
               }
            }
         }

         return fontData;
      }

		 [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
		 private static string ReadStandardString(byte[] data, int offset, int length)
		 {
			return Encoding.ASCII.GetString(data, offset, length);
		 }

		 [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		 [SuppressMessage("Microsoft.Usage", "CA2200:RethrowToPreserveStackDetails")]
		 [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		 [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
			private static string ReadUnicodeString(byte[] data, int offset, int length)
		 {
			// length arrives in bytes; each char is built from two bytes, high byte first.
			length /= 2;
			var sb = new StringBuilder(length);
			for (int i = 0; i < length; ++i)
			{
				int ch = (data[offset] * 256) + data[offset + 1];
				offset += 2;
				sb.Append((char)ch);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Returns false for an empty list, for any value above 0xFFFF, or for a char Win1252Encode
		/// can't map; the caller then requires CID mapping, so an empty list always leads to CID
		/// mapping.
		/// </summary>
		private static bool CanEncodeWinAnsi(IList<uint> charList)
		{
			if (charList.Count == 0)
				return false;

			foreach (uint u in charList)
			{
				if (u > 0xffff)
					return false;

				if (Win1252.Win1252Encode((char)u) == -1)
					return false;
			}

			return true;
		}
      
		/// <summary>
		/// Pads with zeros to the next multiple of 4; e.g. position 13 gets 3 bytes.
		/// </summary>
		private static void WriteDwordAlign(Stream ttfStream)
		{
			if ((ttfStream.Position & 3) != 0)
			{
				int padding = (int)(4 - (ttfStream.Position & 3));
				for (int i = 0; i < padding; i++)
				{
					ttfStream.WriteByte(0);
				}
			}
		}

		/// <summary>
		/// Writes a cmap with a Macintosh format 0 subtable whose 256 glyph ids are all 0, followed
		/// by the Windows Unicode format 4 subtable from newCMapEncoding. Its directory entry is
		/// added before any bytes are written.
		/// </summary>
		private static void WriteCmapTableN(TableEntry entry, Stream ttfStream, DirectoryBuilder directoryBuilder, MsUnicodeFormat4 newCMapEncoding)
		{
			int offset = 20; //4 + 2*8
			var pos = (uint)ttfStream.Position;
			// The table length is the 20-byte header, the format 0 subtable (6-byte header and
			// 256 glyph ids) and the format 4 subtable.
			var length = (uint)offset + 6u + 256u + newCMapEncoding.length;
			directoryBuilder.Add(entry.Tag, entry.Checksum, pos, length);

			//header ofset 4
			ttfStream.WriteByte(0); //version
			ttfStream.WriteByte(0);
			ttfStream.WriteByte(0);
			// Two 8-byte encoding records follow the 4-byte header, so the first subtable begins
			// at byte 20.
			ttfStream.WriteByte(2);//numberSubtables

			//entry[0] ofset 8
			ttfStream.WriteByte(0); //platformId
			ttfStream.WriteByte(1);
			ttfStream.WriteByte(0); //platformSpecificId
			ttfStream.WriteByte(0);

			//offset to entr[0], sub table
			ttfStream.WriteByte((byte)((offset >> 24) & 0xff));
			ttfStream.WriteByte((byte)((offset >> 16) & 0xff));
			ttfStream.WriteByte((byte)((offset >> 8) & 0xff));
			ttfStream.WriteByte((byte)(offset & 0xff));

			//entry[1]
			ttfStream.WriteByte(0); //platformID
			ttfStream.WriteByte(3);//microsoft
			ttfStream.WriteByte(0); //platformSpecificId
			ttfStream.WriteByte(1);//unicode

			//next table offset 262 = 256 + 6
			offset += 6 + 256;
			ttfStream.WriteByte((byte)((offset >> 24) & 0xff));
			ttfStream.WriteByte((byte)((offset >> 16) & 0xff));
			ttfStream.WriteByte((byte)((offset >> 8) & 0xff));
			ttfStream.WriteByte((byte)(offset & 0xff));

			//small subtable ofset 256 =  2*3 + 256
			ttfStream.WriteByte(0); //format
			ttfStream.WriteByte(0);
			// Format 0 length 0x0106 = 262: 6 header bytes plus 256 glyph ids.
			ttfStream.WriteByte(1); //length
			ttfStream.WriteByte(6);

			ttfStream.WriteByte(0);//language
			ttfStream.WriteByte(0);

			for (int i = 0; i < 256; i++)
			{
				ttfStream.WriteByte(0);
			}

			newCMapEncoding.Write(ttfStream);
			WriteDwordAlign(ttfStream);
		}
		#endregion

		#endregion

	   
	}
}
