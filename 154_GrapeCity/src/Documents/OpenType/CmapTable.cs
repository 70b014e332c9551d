/*
 * Reads an OpenType cmap table from raw big-endian bytes, keeps the subtables it supports, answers
 * code-point-to-glyph queries, and writes the table back out. Output is either merged with other
 * fonts' cmap data or cut down to a glyph or code-point subset. The constructor walks the encoding
 * records twice: first to note which Windows records exist, then to build subtables and pick which
 * ones feed lookups. GetGlyphIndex and AddMappedCodes consult the chosen subtables in one priority
 * order, and CollectCodePoints enumerates what they map. The three write methods share one
 * pattern: reserve space for the record directory, let each subtable write itself and note its
 * offset, then sort the directory and fill the reserved space.
 */
using GrapeCity.Documents.Common.Localization;
using GrapeCity.Documents.Text;
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.OpenType
{
	/// <summary>
	/// Every subtable is parsed once in the constructor and the fields below are readonly, so all
	/// lookups and writes read the same state afterwards.
	/// </summary>
	internal class CmapTable : TableBase
	{
		/// <summary>
		/// Each key packs a platform ID in the upper 16 bits and an encoding ID in the lower 16,
		/// matching the first four bytes of an encoding record read as one big-endian uint32;
		/// MacRoman is platform 1, encoding 0, and the Unicode-platform keys have platform 0, so
		/// only their encoding ID is non-zero.
		/// </summary>
		private const uint MacRoman = 0x00010000u;
		private const uint WindowsSymbol = 0x00030000u;
		private const uint WindowsUnicodeBmp = 0x00030001u;
		private const uint WindowsShiftJis = 0x00030002u;
		private const uint WindowsUnicodeFull = 0x0003000Au;
		private const uint Unicode11 = 1u;
		private const uint Iso10646 = 2u;
		private const uint Unicode20Bmp = 3u;
		private const uint Unicode20Full = 4u;
		private const uint UnicodeVariation = 5u;

		/// <summary>
		/// Every accepted subtable in encoding-record order; the write methods iterate this array,
		/// while lookups go through the typed fields below.
		/// </summary>
		private readonly CmapSubtable[] _subtables;
		private readonly SegmentedCoverageSubtable _format12;
		private readonly ManyToOneSubtable _format13;
		private readonly VariationSelectorSubtable _variations;
		/// <summary>
		/// Format 4 subtable for Windows Unicode BMP, or for a Unicode-platform BMP encoding when
		/// the font has no (3,1) record.
		/// </summary>
		private readonly SegmentMappingSubtable _unicodeFormat4;
		/// <summary>
		/// Format 4 subtable under Windows Shift-JIS (3,2); codes reach it only after
		/// UnicodeTables.VerticalOrientationLookup translates them.
		/// </summary>
		private readonly SegmentMappingSubtable _mappedFormat4;
		/// <summary>
		/// Format 4 subtable under Windows Symbol (3,0); it is consulted only when
		/// _hasSymbolEncoding is set.
		/// </summary>
		private readonly SegmentMappingSubtable _symbolFormat4;
		/// <summary>
		/// Format 0 subtable, loaded only from MacRoman when the font has a symbol record or a
		/// single record.
		/// </summary>
		private readonly ByteEncodingSubtable _format0;
		/// <summary>
		/// Format 6 subtable from a Mac, symbol or Unicode key; when several records match, the
		/// last one read is the one kept here.
		/// </summary>
		private readonly TrimmedArraySubtable _format6;
		/// <summary>
		/// True when any encoding record is Windows Symbol (3,0), whatever its format; it gates the
		/// symbol lookups and the choice of format 0.
		/// </summary>
		private readonly bool _hasSymbolEncoding;
		/// <summary>
		/// Starts at -1 and is raised to the last group's EndCode of a format 12 or 13 subtable and
		/// to the last selector value of a format 14 subtable, whichever is largest; it stays -1
		/// when none of those exist or all are empty.
		/// </summary>
		private readonly int _maxGlyphId = -1;

		/// <summary>
		/// Expects data to point at the cmap version field; numTables sits at byte 2 and the 8-byte
		/// encoding records follow from byte 4.
		/// </summary>
		internal unsafe CmapTable(byte* data)
		{
			int count = BigEndian.ReadUInt16AsInt32(data + 2);
			List<CmapSubtable> subtables = new List<CmapSubtable>(count);
			// Keys are collected up front so the second pass can test hasWindowsBmp and
			// hasWindowsFull, which may depend on records that come later in the list.
			uint[] keys = new uint[count];
			byte* start = data;
			data += 4;
			bool hasWindowsBmp = false;
			bool hasWindowsFull = false;
			for (int i = 0; i < count; i++)
			{
				// Reads platformID and encodingID together as one big-endian key.
				uint key = BigEndian.ReadUInt32(data);
				if (key == WindowsUnicodeBmp)
				{
					hasWindowsBmp = true;
				}
				else if (key == WindowsUnicodeFull)
				{
					hasWindowsFull = true;
				}
				else if (key == WindowsSymbol)
				{
					_hasSymbolEncoding = true;
				}
				keys[i] = key;
				data += 8;
			}
			// Rewinds to byte 8, the 32-bit subtable offset of the first record; each later step
			// of 8 lands on the next record's offset field.
			data = start + 8;
			// These flags decide whether a Windows subtable also gets a Unicode-platform twin
			// record when written; they are cleared when a Unicode-platform record already
			// supplies that role.
			bool addUnicodeBmpRecord = true;
			bool addUnicodeFullRecord = true;
			for (int i = 0; i < count; i++)
			{
				uint key = keys[i];
				// The offset is measured from the start of the cmap table, and each subtable
				// begins with its 16-bit format number.
				int offset = (int)BigEndian.ReadUInt32(data);
				byte* table = start + offset;
				int format = BigEndian.ReadUInt16AsInt32(table);
				CmapSubtable subtable = null;
				switch (format)
				{
					case 0:
						// Format 0 is used only for MacRoman, and only when the font has a Windows
						// Symbol record or this is its sole record.
						if ((_hasSymbolEncoding || count == 1) && key == MacRoman)
						{
							_format0 = new ByteEncodingSubtable(table, key);
							subtable = _format0;
						}
						break;
					case 4:
						// Windows Unicode BMP always qualifies; Unicode-platform encodings 1, 2
						// and 3 qualify only when no (3,1) record exists anywhere in the font.
						// Picking a Unicode-platform record suppresses the (0,3) duplicate, since
						// that role is already present.
						if (key == WindowsUnicodeBmp || !hasWindowsBmp && (key == Unicode20Bmp || key == Unicode11 || key == Iso10646))
						{
							_unicodeFormat4 = new SegmentMappingSubtable(table, key);
							subtable = _unicodeFormat4;
							if (key != WindowsUnicodeBmp)
							{
								addUnicodeBmpRecord = false;
							}
						}
						else if (key == WindowsSymbol)
						{
							_symbolFormat4 = new SegmentMappingSubtable(table, key);
							subtable = _symbolFormat4;
						}
						else if (key == WindowsShiftJis)
						{
							_mappedFormat4 = new SegmentMappingSubtable(table, key);
							subtable = _mappedFormat4;
						}
						break;
					case 6:
						// Format 6 under MacRoman or Windows Symbol is kept without affecting the
						// duplicate-record flags.
						if (key == MacRoman || key == WindowsSymbol)
						{
							_format6 = new TrimmedArraySubtable(table, key);
							subtable = _format6;
						}
						else if (key == Unicode20Bmp || key == Unicode11 || key == Iso10646 || key == WindowsUnicodeBmp)
						{
							addUnicodeBmpRecord = false;
							_format6 = new TrimmedArraySubtable(table, key);
							subtable = _format6;
						}
						break;
					case 12:
						// Same preference as format 4: (3,10) always qualifies, and (0,4) only
						// when the font has no (3,10) record.
						if (key == WindowsUnicodeFull || !hasWindowsFull && key == Unicode20Full)
						{
							_format12 = new SegmentedCoverageSubtable(table, key);
							// Groups are in ascending code order, so the last group holds the
							// highest EndCode; an empty group list leaves _maxGlyphId unchanged.
							SegmentedCoverageSubtable.SequentialMapGroup[] groups = _format12.SequentialGroups;
							int last = groups.Length - 1;
							if (last >= 0)
							{
								_maxGlyphId = Math.Max(_maxGlyphId, groups[last].EndCode);
							}
							subtable = _format12;
							if (key != WindowsUnicodeFull)
							{
								addUnicodeFullRecord = false;
							}
						}
						break;
					case 13:
						{
							// Format 13 is accepted under any key.
							_format13 = new ManyToOneSubtable(table, key);
							ManyToOneSubtable.ConstantMapGroup[] groups = _format13.ConstantGroups;
							int last = groups.Length - 1;
							if (last >= 0)
							{
								_maxGlyphId = Math.Max(_maxGlyphId, groups[last].EndCode);
							}
							subtable = _format13;
						}
						break;
					case 14:
						// Format 14 is accepted only under Unicode variation sequences (0,5);
						// selectors are stored in ascending order, so the last is the highest.
						if (key == UnicodeVariation)
						{
							_variations = new VariationSelectorSubtable(table, key);
							VariationSelectorSubtable.VariationSelector[] selectors = _variations.Selectors;
							int last = selectors.Length - 1;
							if (last >= 0)
							{
								_maxGlyphId = Math.Max(_maxGlyphId, selectors[last].selectorValue);
							}
							subtable = _variations;
						}
						break;
					// Formats 2, 8 and 10 are recognised but not loaded, so their records are
					// absent from _subtables and from any written table.
					case 2:
					case 8:
					case 10:
						break;
					default:
						// Any other format number is handed to ErrorThrower.
						ErrorThrower.ThrowErrorInt14(format);
						break;
				}
				// A record whose key and format combination is not accepted produces no subtable
				// and is left out of the output.
				if (subtable != null)
				{
					subtables.Add(subtable);
				}
				data += 8;
			}
			_subtables = subtables.ToArray();
			// If a (3,1) format 4 subtable was chosen and no Unicode-platform record took the BMP
			// role, it also gets the (0,3) key, so the written directory carries two records
			// pointing at the same bytes.
			if (_unicodeFormat4 != null && addUnicodeBmpRecord)
			{
				_unicodeFormat4.DuplicateKey = Unicode20Bmp;
			}
			// Likewise a (3,10) format 12 subtable gets the (0,4) key when no Unicode-platform
			// full-range record was chosen.
			if (_format12 != null && addUnicodeFullRecord)
			{
				_format12.DuplicateKey = Unicode20Full;
			}
		}

		/// <summary>
		/// Writes this font's cmap merged with the cmaps of fonts[1] onward; fonts[0] is skipped.
		/// For each subtable that HasRecords, every other font contributes at most one subtable
		/// with the same key and format, and WriteMerged combines them, throwing when two fonts map
		/// one code to different glyphs.
		/// </summary>
		internal void Write(FontWriter writer, List<TableRecord> records, List<FontTables> fonts)
		{
			CmapSubtable[] subtables = _subtables;
			int subtableCount = subtables.Length;
			// Two uints per directory record, key then offset; CountEntries includes the extra
			// records that duplicate keys add.
			uint[] entries = new uint[CountEntries() << 1];
			int tableStart = writer.Position;
			// Skips the 4-byte header plus 8 bytes per record, so subtables are written after the
			// space the directory fills later. Example: 3 records give entries.Length 6 and a
			// 28-byte gap.
			writer.Position = tableStart + entries.Length * 4 + 4;
			int index = 0;
			int fontCount = fonts.Count;
			// One list reused for every subtable and cleared at the end of each iteration.
			List<CmapSubtable> others = new List<CmapSubtable>(fontCount - 1);
			for (int i = 0; i < subtableCount; i++)
			{
				CmapSubtable subtable = subtables[i];
				// Subtables that don't override HasRecords, such as the format 14
				// VariationSelectorSubtable, are left out of the written table.
				if (!subtable.HasRecords)
				{
					continue;
				}
				uint key = subtable.Key;
				int format = subtable.Format;
				for (int f = 1; f < fontCount; f++)
				{
					CmapTable other = fonts[f].CmapData;
					if (other == null)
					{
						continue;
					}
					CmapSubtable[] otherSubtables = other._subtables;
					// When the other font has the same number of subtables, the same index is
					// tried first; on a match, continue moves to the next font without the linear
					// search.
					if (otherSubtables.Length == subtableCount)
					{
						CmapSubtable candidate = otherSubtables[i];
						// Matching on both key and format means the candidate is the same subtable
						// class, which the casts in each WriteMerged rely on.
						if (candidate.Key == key && candidate.Format == format)
						{
							others.Add(candidate);
							continue;
						}
					}
					// Otherwise the first subtable with the same key and format is taken; a font
					// without one contributes nothing for this subtable.
					for (int k = 0; k < otherSubtables.Length; k++)
					{
						CmapSubtable candidate = otherSubtables[k];
						if (candidate.Key == key && candidate.Format == format)
						{
							others.Add(candidate);
							break;
						}
					}
				}
				// The offset is taken relative to tableStart, as the directory needs, and before
				// WriteMerged moves the writer.
				index = AddEntries(entries, index, subtable, writer.Position - tableStart);
				subtable.WriteMerged(writer, others);
				// Padding makes each following subtable start on a four-byte boundary; it is
				// skipped after the last one, where WriteDirectory pads instead.
				if (index != entries.Length)
				{
					writer.PadToFourBytes();
				}
				others.Clear();
			}
			WriteDirectory(writer, records, entries, tableStart);
		}

		/// <summary>
		/// Same layout steps as Write, but each subtable keeps only mappings whose glyph is in
		/// glyphs; a null set reaches every WriteSubset overload, and each then writes its mappings
		/// unchanged.
		/// </summary>
		internal void WriteGlyphSubset(FontWriter writer, List<TableRecord> records, HashSet<ushort> glyphs)
		{
			uint[] entries = new uint[CountEntries() << 1];
			int tableStart = writer.Position;
			writer.Position = tableStart + entries.Length * 4 + 4;
			int index = 0;
			for (int i = 0; i < _subtables.Length; i++)
			{
				CmapSubtable subtable = _subtables[i];
				if (subtable.HasRecords)
				{
					index = AddEntries(entries, index, subtable, writer.Position - tableStart);
					subtable.WriteSubset(writer, glyphs);
					if (index != entries.Length)
					{
						writer.PadToFourBytes();
					}
				}
			}
			WriteDirectory(writer, records, entries, tableStart);
		}

		/// <summary>
		/// Same as WriteGlyphSubset but filters by code point; a null set again writes everything
		/// unchanged.
		/// </summary>
		internal void WriteCodePointSubset(FontWriter writer, List<TableRecord> records, HashSet<int> codes)
		{
			uint[] entries = new uint[CountEntries() << 1];
			int tableStart = writer.Position;
			writer.Position = tableStart + entries.Length * 4 + 4;
			int index = 0;
			for (int i = 0; i < _subtables.Length; i++)
			{
				CmapSubtable subtable = _subtables[i];
				if (subtable.HasRecords)
				{
					index = AddEntries(entries, index, subtable, writer.Position - tableStart);
					// As in GetGlyphIndex, codes for the Shift-JIS subtable are first translated
					// through VerticalOrientationLookup; a negative lookup result has no entry and
					// that code is dropped.
					if (codes == null || subtable.Key != WindowsShiftJis)
					{
						subtable.WriteSubset(writer, codes);
					}
					else
					{
						HashSet<int> mapped = new HashSet<int>();
						CodePointMap map = UnicodeTables.VerticalOrientationLookup;
						foreach (int code in codes)
						{
							int value = map.Lookup(code);
							if (value >= 0)
							{
								mapped.Add(value);
							}
						}
						subtable.WriteSubset(writer, mapped);
					}
					if (index != entries.Length)
					{
						writer.PadToFourBytes();
					}
				}
			}
			WriteDirectory(writer, records, entries, tableStart);
		}

		/// <summary>
		/// Counts directory records: one per subtable that HasRecords plus one more for each of
		/// those with a non-zero DuplicateKey. Example: a format 4 with a duplicate and a format 12
		/// without give 3.
		/// </summary>
		private int CountEntries()
		{
			int count = 0;
			foreach (CmapSubtable subtable in _subtables)
			{
				if (subtable.HasRecords)
				{
					count++;
					if (subtable.DuplicateKey != 0u)
					{
						count++;
					}
				}
			}
			return count;
		}

		/// <summary>
		/// Stores key and offset at index and returns the next free slot; a duplicate key copies
		/// the offset just written, so both records point at the same bytes. entries must be sized
		/// by CountEntries for these writes to fit.
		/// </summary>
		private static int AddEntries(uint[] entries, int index, CmapSubtable subtable, int offset)
		{
			entries[index] = subtable.Key;
			entries[index + 1] = (uint)offset;
			index += 2;
			if (subtable.DuplicateKey != 0u)
			{
				entries[index] = subtable.DuplicateKey;
				entries[index + 1] = entries[index - 1];
				index += 2;
			}
			return index;
		}

		/// <summary>
		/// Shell sort of (key, offset) pairs by key: gaps are halved and masked to even values so
		/// every move shifts a whole pair, and the last pass always uses gap 2, an insertion sort
		/// over pairs that leaves the array fully sorted. Example: 6 entries use only gap 2; 10
		/// entries use gaps 4 then 2; a single record needs no pass.
		/// </summary>
		private static void SortEntries(uint[] entries)
		{
			int length = entries.Length;
			for (int gap = (length >> 1) & 65534; gap != 0; gap = (gap >> 1) & 65534)
			{
				for (int i = gap; i < length; i += 2)
				{
					uint key = entries[i];
					uint offset = entries[i + 1];
					int j = i;
					while (j >= gap)
					{
						int previous = j - gap;
						// Stops when the earlier key is not larger, so the pair lands after any
						// equal key.
						if (key >= entries[previous])
						{
							break;
						}
						entries[j] = entries[previous];
						entries[j + 1] = entries[previous + 1];
						j = previous;
					}
					entries[j] = key;
					entries[j + 1] = offset;
				}
			}
		}

		/// <summary>
		/// Runs after all subtables are written: the record length spans tableStart to the current
		/// position, then the header and sorted directory go into the space reserved at tableStart.
		/// The writer then returns to writer.Length and pads, so the next table starts on a
		/// four-byte boundary.
		/// </summary>
		private static void WriteDirectory(FontWriter writer, List<TableRecord> records, uint[] entries, int tableStart)
		{
			TableRecord record = new TableRecord() { Tag = TableTag.cmap, Offset = tableStart };
			// Length must be captured before the writer jumps back to tableStart.
			record.Length = writer.Position - tableStart;
			// Sorting by the packed key orders records by platform ID, then encoding ID.
			SortEntries(entries);
			writer.Position = tableStart;
			// Version 0, then numTables, which is half the entry count.
			writer.WriteUInt16(0);
			writer.WriteInt16(entries.Length >> 1);
			for (int i = 0; i < entries.Length; i++)
			{
				writer.WriteUInt32(entries[i]);
			}
			records.Add(record);
			writer.Position = writer.Length;
			writer.PadToFourBytes();
		}

		/// <summary>
		/// The format 14 subtable, or null when none was accepted.
		/// </summary>
		public VariationSelectorSubtable VariationTable
		{
			get
			{
				return _variations;
			}
		}

		/// <summary>
		/// The same array of accepted subtables that the write methods use.
		/// </summary>
		public CmapSubtable[] Subtables2
		{
			get
			{
				return _subtables;
			}
		}

		public bool HasSymbolEncoding
		{
			get
			{
				return _hasSymbolEncoding;
			}
		}

		internal int MaxGlyphId
		{
			get
			{
				return _maxGlyphId;
			}
		}

		/// <summary>
		/// Linear search returning the first accepted subtable with this platform and encoding, or
		/// null; records that were not loaded are never found.
		/// </summary>
		internal CmapSubtable FindSubtable(int platformId, int encodingId)
		{
			foreach (CmapSubtable subtable in _subtables)
			{
				if (subtable.PlatformId == platformId && subtable.EncodingId == encodingId)
				{
					return subtable;
				}
			}
			return null;
		}

		/// <summary>
		/// Tries subtables in a fixed priority and returns the first non-zero glyph: format 12,
		/// Unicode format 4, Shift-JIS format 4 through VerticalOrientationLookup, format 6, then
		/// symbol format 4 and format 0 only in fonts with a symbol record, and finally format 13.
		/// Returns 0 when none maps the code.
		/// </summary>
		internal ushort GetGlyphIndex(int code)
		{
			if (_format12 != null)
			{
				ushort glyph = _format12.GetGlyph(code);
				if (glyph != 0)
				{
					return glyph;
				}
			}
			if (_unicodeFormat4 != null)
			{
				ushort glyph = _unicodeFormat4.GetGlyph(code);
				if (glyph != 0)
				{
					return glyph;
				}
			}
			if (_mappedFormat4 != null)
			{
				// A negative lookup result means the code has no entry, and the Shift-JIS subtable
				// is skipped.
				int mapped = UnicodeTables.VerticalOrientationLookup.Lookup(code);
				if (mapped >= 0)
				{
					ushort glyph = _mappedFormat4.GetGlyph(mapped);
					if (glyph != 0)
					{
						return glyph;
					}
				}
			}
			if (_format6 != null)
			{
				ushort glyph = _format6.GetGlyph(code);
				if (glyph != 0)
				{
					return glyph;
				}
			}
			if (_hasSymbolEncoding)
			{
				if (_symbolFormat4 != null)
				{
					ushort glyph = _symbolFormat4.GetGlyph(code);
					if (glyph != 0)
					{
						return glyph;
					}
				}
				if (_format0 != null)
				{
					ushort glyph = _format0.GetGlyph(code);
					if (glyph != 0)
					{
						return glyph;
					}
					// For codes below 256, retries the symbol subtable in the 0xF000 block;
					// example: code 0x41 is looked up as 0xF041. This retry happens only when a
					// format 0 subtable exists.
					if (code < 256 && _symbolFormat4 != null)
					{
						glyph = _symbolFormat4.GetGlyph(code | 0xF000);
						if (glyph != 0)
						{
							return glyph;
						}
					}
				}
			}
			if (_format13 != null)
			{
				ushort glyph = _format13.GetGlyph(code);
				if (glyph != 0)
				{
					return glyph;
				}
			}
			return 0;
		}

		/// <summary>
		/// Adds to result each code from codes that some subtable maps to a non-zero glyph, using
		/// the same subtables under the same conditions as GetGlyphIndex. result is a set, so a
		/// code matched by several subtables appears once, and nothing is removed from it.
		/// </summary>
		internal void AddMappedCodes(HashSet<int> codes, HashSet<int> result)
		{
			if (_format12 != null)
			{
				_format12.AddMatchingCodes(codes, result);
			}
			if (_unicodeFormat4 != null)
			{
				_unicodeFormat4.AddMatchingCodes(codes, result);
			}
			if (_mappedFormat4 != null)
			{
				SegmentMappingSubtable subtable = _mappedFormat4;
				CodePointMap map = UnicodeTables.VerticalOrientationLookup;
				foreach (int code in codes)
				{
					int mapped = map.Lookup(code);
					if (mapped >= 0 && subtable.GetGlyph(mapped) != 0)
					{
						result.Add(code);
					}
				}
			}
			if (_format6 != null)
			{
				_format6.AddMatchingCodes(codes, result);
			}
			if (_hasSymbolEncoding)
			{
				if (_symbolFormat4 != null)
				{
					_symbolFormat4.AddMatchingCodes(codes, result);
				}
				if (_format0 != null)
				{
					_format0.AddMatchingCodes(codes, result);
					// The 0xF000 symbol retry runs only alongside format 0, as in GetGlyphIndex.
					_symbolFormat4?.AddMatchingSymbols(codes, result);
				}
			}
			if (_format13 != null)
			{
				_format13.AddMatchingCodes(codes, result);
			}
		}

		/// <summary>
		/// Adds every code point the kept subtables map. Unicode format 4 is scanned only when
		/// there is no format 12, and Shift-JIS format 4 only when there is neither; format 13,
		/// format 6 and the symbol subtables are always added when present.
		/// </summary>
		internal void CollectCodePoints(HashSet<int> codes)
		{
			if (_format13 != null)
			{
				foreach (ManyToOneSubtable.ConstantMapGroup group in _format13.ConstantGroups)
				{
					// Group ranges are added without checking glyphs, so every code inside a group
					// counts.
					for (int code = group.StartCode; code <= group.EndCode; code++)
					{
						codes.Add(code);
					}
				}
			}
			if (_format12 != null)
			{
				foreach (SegmentedCoverageSubtable.SequentialMapGroup group in _format12.SequentialGroups)
				{
					for (int code = group.StartCode; code <= group.EndCode; code++)
					{
						codes.Add(code);
					}
				}
			}
			else if (_unicodeFormat4 != null)
			{
				SegmentMappingSubtable subtable = _unicodeFormat4;
				// Probes every code from 0 to 65534; GetGlyph rejects 0xFFFF anyway.
				for (int code = 0; code < 65535; code++)
				{
					if (subtable.GetGlyph(code) != 0)
					{
						codes.Add(code);
					}
				}
			}
			else if (_mappedFormat4 != null)
			{
				SegmentMappingSubtable subtable = _mappedFormat4;
				// Codes 0 to 128 are probed directly, then each key of VerticalOrientationLookup
				// is added when the subtable maps its value, the reverse of the translation in
				// GetGlyphIndex.
				for (int code = 0; code < 129; code++)
				{
					if (subtable.GetGlyph(code) != 0)
					{
						codes.Add(code);
					}
				}
				CodePointMap map = UnicodeTables.VerticalOrientationLookup;
				ushort[] keys = map.Keys;
				ushort[] values = map.Values;
				for (int i = 0; i < keys.Length; i++)
				{
					if (subtable.GetGlyph(values[i]) != 0)
					{
						codes.Add((int)keys[i]);
					}
				}
			}
			if (_format6 != null)
			{
				TrimmedArraySubtable subtable = _format6;
				// TrimmedArraySubtable.GetGlyph returns 0 outside its range, so this full scan
				// adds only codes inside it.
				for (int code = 0; code < 65535; code++)
				{
					if (subtable.GetGlyph(code) != 0)
					{
						codes.Add(code);
					}
				}
			}
			// As in the lookups, symbol subtables count only when the font has a symbol record.
			if (_hasSymbolEncoding)
			{
				SegmentMappingSubtable symbol = _symbolFormat4;
				if (symbol != null)
				{
					for (int code = 0; code < 65535; code++)
					{
						if (symbol.GetGlyph(code) != 0)
						{
							codes.Add(code);
						}
					}
				}
				if (_format0 != null)
				{
					ByteEncodingSubtable subtable = _format0;
					for (int code = 0; code < 256; code++)
					{
						// A byte code counts when format 0 maps it or the symbol subtable maps its
						// 0xF000 form.
						if (subtable.GetGlyph(code) != 0 || symbol != null && symbol.GetGlyph(code | 0xF000) != 0)
						{
							codes.Add(code);
						}
					}
				}
			}
		}

		/// <summary>
		/// Base for all parsed subtables: holds the record key, an optional second directory key
		/// and a header value copied through on write. Its defaults report format -1, no records
		/// and glyph 0, so a subtype that doesn't override HasRecords is never written.
		/// </summary>
		internal class CmapSubtable
		{
			private readonly uint _key;
			/// <summary>
			/// Zero means no duplicate directory record; only the CmapTable constructor sets it.
			/// </summary>
			private uint _duplicateKey;
			/// <summary>
			/// Holds the header field that follows the length in the source subtable, the language
			/// position in the OpenType layout; BeginShortHeader and BeginLongHeader write it back
			/// in the same place.
			/// </summary>
			private int _offset;

			internal CmapSubtable(uint key)
			{
				_key = key;
			}

			public virtual int Format
			{
				get
				{
					return -1;
				}
			}

			public virtual bool HasRecords
			{
				get
				{
					return false;
				}
			}

			public virtual void WriteSubset(FontWriter writer, HashSet<ushort> glyphs)
			{
			}

			public virtual void WriteSubset(FontWriter writer, HashSet<int> codes)
			{
			}

			public virtual void WriteMerged(FontWriter writer, List<CmapSubtable> others)
			{
			}

			public virtual ushort GetGlyph(int code)
			{
				return 0;
			}

			/// <summary>
			/// Default membership test: a code is added when GetGlyph returns a non-zero glyph.
			/// </summary>
			internal virtual void AddMatchingCodes(HashSet<int> codes, HashSet<int> result)
			{
				foreach (int code in codes)
				{
					if (GetGlyph(code) != 0)
					{
						result.Add(code);
					}
				}
			}

			/// <summary>
			/// For codes below 256, tests the 0xF000 form; example: 0x20 is tested as 0xF020, and
			/// 0x20 itself goes into result.
			/// </summary>
			internal void AddMatchingSymbols(HashSet<int> codes, HashSet<int> result)
			{
				foreach (int code in codes)
				{
					if (code < 256 && GetGlyph(code | 0xF000) != 0)
					{
						result.Add(code);
					}
				}
			}

			internal uint Key
			{
				get
				{
					return _key;
				}
			}

			internal uint DuplicateKey
			{
				get
				{
					return _duplicateKey;
				}
				set
				{
					_duplicateKey = value;
				}
			}

			/// <summary>
			/// Example: key 0x00030001 gives platform 3 here and encoding 1 from EncodingId.
			/// </summary>
			public int PlatformId
			{
				get
				{
					return (int)(_key >> 16);
				}
			}

			public int EncodingId
			{
				get
				{
					return (int)(_key & 65535);
				}
			}

			public int Offset
			{
				get
				{
					return _offset;
				}
			}

			internal void SetOffset(int offset)
			{
				_offset = offset;
			}

			/// <summary>
			/// Writes the format, leaves 2 bytes for the length and writes Offset as 16 bits,
			/// returning the subtable start; PatchShortLength must run after the body to fill the
			/// length.
			/// </summary>
			protected int BeginShortHeader(FontWriter writer, ushort format, out int lengthPosition)
			{
				int start = writer.Position;
				writer.WriteUInt16(format);
				lengthPosition = writer.Position;
				writer.Position += 2;
				writer.WriteInt16(Offset);
				return start;
			}

			/// <summary>
			/// Header for formats 12 and 13: 16-bit format, 16-bit zero, 32-bit length placeholder,
			/// 32-bit Offset and a 32-bit group-count placeholder, both placeholders filled by
			/// PatchLongLength.
			/// </summary>
			protected int BeginLongHeader(FontWriter writer, ushort format, out int lengthPosition, out int countPosition)
			{
				int start = writer.Position;
				writer.WriteUInt16(format);
				writer.WriteUInt16(0);
				lengthPosition = writer.Position;
				writer.Position += 4;
				writer.WriteInt32(Offset);
				countPosition = writer.Position;
				writer.Position += 4;
				return start;
			}

			/// <summary>
			/// Length runs from the subtable start to the current position, and the writer goes
			/// back to the end so later writes follow the body.
			/// </summary>
			protected static void PatchShortLength(FontWriter writer, int start, int lengthPosition)
			{
				int end = writer.Position;
				writer.Position = lengthPosition;
				writer.WriteInt16(end - start);
				writer.Position = end;
			}

			/// <summary>
			/// Fills both placeholders from BeginLongHeader and returns the writer to the end of
			/// the body.
			/// </summary>
			protected static void PatchLongLength(FontWriter writer, int start, int lengthPosition, int countPosition, int count)
			{
				int end = writer.Position;
				writer.Position = lengthPosition;
				writer.WriteInt32(end - start);
				writer.Position = countPosition;
				writer.WriteInt32(count);
				writer.Position = end;
			}
		}

		/// <summary>
		/// Format 0: a fixed 256-byte array indexed by code, so no glyph above 255 and no code
		/// above 255 can be expressed.
		/// </summary>
		internal class ByteEncodingSubtable : CmapSubtable
		{
			private readonly byte[] _glyphIds;

			internal unsafe ByteEncodingSubtable(byte* data, uint key) : base(key)
			{
				// Layout: format at 0, length at 2, the header value at 4 and the 256 glyph bytes
				// from 6.
				SetOffset(BigEndian.ReadUInt16AsInt32(data + 4));
				_glyphIds = CoreUtilities.CopyToNewArray(data + 6, 256);
			}

			public override bool HasRecords
			{
				get
				{
					return true;
				}
			}

			/// <summary>
			/// Combines entry by entry: a zero takes the first non-zero glyph from the other
			/// tables, and two different non-zero glyphs for one code throw MergedSubsetsMismatch.
			/// </summary>
			public override void WriteMerged(FontWriter writer, List<CmapSubtable> others)
			{
				int start = BeginShortHeader(writer, 0, out int lengthPosition);
				byte[] merged = new byte[256];
				int otherCount = others.Count;
				for (int code = 0; code < 256; code++)
				{
					int glyph = _glyphIds[code];
					for (int i = 0; i < otherCount; i++)
					{
						// Write passes only subtables of equal format, so each of these is a
						// ByteEncodingSubtable.
						int otherGlyph = ((ByteEncodingSubtable)others[i])._glyphIds[code];
						if (otherGlyph != 0)
						{
							if (glyph == 0)
							{
								glyph = otherGlyph;
							}
							else if (otherGlyph != glyph)
							{
								throw new Exception(string.Format(Strings.MergedSubsetsMismatch, (object)"CmapFormat0"));
							}
						}
					}
					merged[code] = (byte)glyph;
				}
				writer.WriteBytes(merged);
				PatchShortLength(writer, start, lengthPosition);
			}

			/// <summary>
			/// Null glyphs copies the array unchanged; otherwise entries whose glyph is not in the
			/// set are zeroed, and the array keeps its full 256 length.
			/// </summary>
			public override void WriteSubset(FontWriter writer, HashSet<ushort> glyphs)
			{
				int start = BeginShortHeader(writer, 0, out int lengthPosition);
				if (glyphs == null)
				{
					writer.WriteBytes(_glyphIds);
				}
				else
				{
					byte[] subset = new byte[256];
					for (int code = 0; code < 256; code++)
					{
						byte glyph = _glyphIds[code];
						if (glyph != 0 && glyphs.Contains((ushort)glyph))
						{
							subset[code] = glyph;
						}
					}
					writer.WriteBytes(subset);
				}
				PatchShortLength(writer, start, lengthPosition);
			}

			/// <summary>
			/// Same as the glyph overload, but an entry survives when its code is in codes.
			/// </summary>
			public override void WriteSubset(FontWriter writer, HashSet<int> codes)
			{
				int start = BeginShortHeader(writer, 0, out int lengthPosition);
				if (codes == null)
				{
					writer.WriteBytes(_glyphIds);
				}
				else
				{
					byte[] subset = new byte[256];
					for (int code = 0; code < 256; code++)
					{
						byte glyph = _glyphIds[code];
						if (glyph != 0 && codes.Contains(code))
						{
							subset[code] = glyph;
						}
					}
					writer.WriteBytes(subset);
				}
				PatchShortLength(writer, start, lengthPosition);
			}

			public override int Format
			{
				get
				{
					return 0;
				}
			}

			public override ushort GetGlyph(int code)
			{
				// The unsigned compare rejects negative codes and codes 256 and above in one test.
				if ((uint)code < 256u)
				{
					return _glyphIds[code];
				}
				return 0;
			}

			/// <summary>
			/// Scans the 256 entries rather than codes, so the cost does not grow with the size of
			/// codes.
			/// </summary>
			internal override void AddMatchingCodes(HashSet<int> codes, HashSet<int> result)
			{
				for (int code = 0; code < 256; code++)
				{
					int glyph = _glyphIds[code];
					if (glyph != 0 && codes.Contains(code))
					{
						result.Add(code);
					}
				}
			}
		}

		/// <summary>
		/// Format 4: parallel segment arrays sorted by end code. In memory _idRangeOffsets holds a
		/// glyph-array index per segment, or -1 for a segment mapped by delta alone, instead of the
		/// stored byte offset; WriteSegments converts back.
		/// </summary>
		internal class SegmentMappingSubtable : CmapSubtable
		{
			private readonly ushort[] _endCodes;
			private readonly ushort[] _startCodes;
			private readonly short[] _idDeltas;
			private readonly short[] _idRangeOffsets;
			private readonly ushort[] _glyphIdArray;

			internal unsafe SegmentMappingSubtable(byte* data, uint key) : base(key)
			{
				// Only the 16-bit length is read from the header; it bounds which range offsets
				// are accepted.
				int length = BigEndian.ReadUInt16AsInt32(data + 2);
				SetOffset(BigEndian.ReadUInt16AsInt32(data + 4));
				int segCountX2 = BigEndian.ReadUInt16AsInt32(data + 6);
				int segmentCount = segCountX2 >> 1;
				ushort[] endCodes = new ushort[segmentCount];
				ushort[] startCodes = new ushort[segmentCount];
				short[] idDeltas = new short[segmentCount];
				short[] rangeOffsets = new short[segmentCount];
				// End codes start at byte 14, after format, length, the header value, segCountX2
				// and three search fields that are not read and are recomputed on write.
				data += 14;
				for (int i = 0; i < segmentCount; i++)
				{
					endCodes[i] = BigEndian.ReadUInt16BigEndian(data, i << 1);
				}
				// Skips the end codes and the 2-byte reserved pad before the start codes.
				data += segCountX2 + 2;
				for (int i = 0; i < segmentCount; i++)
				{
					startCodes[i] = BigEndian.ReadUInt16BigEndian(data, i << 1);
				}
				data += segCountX2;
				for (int i = 0; i < segmentCount; i++)
				{
					idDeltas[i] = BigEndian.ReadInt16(data, i << 1);
				}
				data += segCountX2;
				int maxIndex = -1;
				// Bytes left for the glyph array: length minus 16 fixed bytes (14-byte header plus
				// pad) and four arrays of segCountX2 bytes each. Example: length 100 with 3
				// segments leaves 100 - 24 - 16 = 60.
				int available = length - segCountX2 * 4 - 16;
				int remaining = segmentCount;
				// remaining is segmentCount - i, how many idRangeOffset entries lie from this one
				// to the end of that array, which is how far in 16-bit steps the glyph array
				// starts from this entry.
				for (int i = 0; i < segmentCount; i++, remaining--)
				{
					int rangeOffset = BigEndian.ReadUInt16AsInt32(data, i << 1);
					// A raw offset must land before the end of the table; it becomes a glyph-array
					// index. Example: 3 segments, i = 1, raw offset 10 give 10/2 - 2 = 3. A raw
					// offset of 0 gives a negative index and marks delta-only mapping with -1.
					if (rangeOffset < (remaining << 1) + available)
					{
						int index = (rangeOffset >> 1) - remaining;
						if (index >= 0)
						{
							// Tracks the highest glyph-array index any segment can reach, which
							// sets how many entries are read.
							maxIndex = Math.Max(maxIndex, index + endCodes[i] - startCodes[i]);
						}
						else
						{
							index = -1;
						}
						rangeOffsets[i] = (short)index;
					}
					else
					{
						// An out-of-range offset turns the segment into delta mapping with delta
						// equal to minus its start code, mod 65536, so each code maps to its
						// distance from the start. Example: start 0x41 gives delta 65471, and code
						// 0x43 gives (67 + 65471) & 65535 = 2.
						idDeltas[i] = (short)((65536 - startCodes[i]) & 65535);
						rangeOffsets[i] = -1;
					}
				}
				if (maxIndex >= 0)
				{
					// The glyph array follows the idRangeOffset array; only entries up to maxIndex
					// are copied.
					data += segCountX2;
					maxIndex++;
					ushort[] glyphIds = new ushort[maxIndex];
					for (int i = 0; i < maxIndex; i++)
					{
						glyphIds[i] = BigEndian.ReadUInt16BigEndian(data, i << 1);
					}
					_glyphIdArray = glyphIds;
				}
				_endCodes = endCodes;
				_startCodes = startCodes;
				_idDeltas = idDeltas;
				_idRangeOffsets = rangeOffsets;
			}

			public override bool HasRecords
			{
				get
				{
					return true;
				}
			}

			/// <summary>
			/// Rebuilds the table: computes the merged glyph for every code 0 to 65534, groups
			/// codes into runs with a constant glyph-minus-code difference, folds short nearby runs
			/// into glyph-array segments, and writes the result, sharing glyph-array windows where
			/// possible.
			/// </summary>
			public override void WriteMerged(FontWriter writer, List<CmapSubtable> others)
			{
				CmapSegment segment = null;
				List<CmapSegment> segments = new List<CmapSegment>();
				for (int code = 0; code < 65535; code++)
				{
					// Other tables are asked through GetGlyph, so their segment layout does not
					// matter; one code mapped to two different non-zero glyphs throws.
					int glyph = GetGlyph(code);
					for (int i = 0; i < others.Count; i++)
					{
						int otherGlyph = others[i].GetGlyph(code);
						if (otherGlyph != 0)
						{
							if (glyph == 0)
							{
								glyph = otherGlyph;
							}
							else if (otherGlyph != glyph)
							{
								throw new Exception(string.Format(Strings.MergedSubsetsMismatch, (object)"CmapFormat4"));
							}
						}
					}
					// A code extends the run only if its glyph keeps the run's glyph-minus-code
					// difference; example: a run starting at code 65 with glyph 3 needs code 66 to
					// map to 4. An unmapped code closes the run.
					if (glyph != 0)
					{
						if (segment == null)
						{
							segment = new CmapSegment(code, glyph);
						}
						else if (glyph == code + segment.startGlyph - segment.startCode)
						{
							segment.endCode = code;
						}
						else
						{
							segments.Add(segment);
							segment = new CmapSegment(code, glyph);
						}
					}
					else if (segment != null)
					{
						segments.Add(segment);
						segment = null;
					}
				}
				if (segment != null)
				{
					segments.Add(segment);
				}
				// Appends the terminating segment at 0xFFFF with glyph 0; its delta is written as
				// (short)(0 - 65535) = 1, so 0xFFFF + 1 wraps to glyph 0.
				segments.Add(new CmapSegment(65535, 0));
				CmapSegment previous = segments[0];
				int index = 1;
				while (index < segments.Count)
				{
					segment = segments[index];
					int start = segment.startCode;
					int previousEnd = previous.endCode;
					// A segment stays separate when the gap from the previous one is 4 or more
					// codes, when it covers 3 or more codes, or when the previous one is still
					// delta-based and covers 3 or more. Otherwise it folds into the previous
					// segment's glyph array with zeros for the codes between; example: code 10 to
					// glyph 5 and code 12 to glyph 9 become one segment 10–12 with glyphs [5, 0,
					// 9].
					if (start - previousEnd >= 4 || segment.endCode - start >= 2 || previous.glyphIds == null && previousEnd - previous.startCode >= 2)
					{
						previous = segment;
						index++;
					}
					else
					{
						List<int> glyphIds = previous.glyphIds;
						// A delta-based previous segment that reaches here covers at most two
						// codes, so its glyphs are just startGlyph and possibly startGlyph + 1.
						if (glyphIds == null)
						{
							glyphIds = new List<int>();
							if (previousEnd == previous.startCode)
							{
								glyphIds.Add(previous.startGlyph);
							}
							else
							{
								glyphIds.Add(previous.startGlyph);
								glyphIds.Add(previous.startGlyph + 1);
							}
							previous.glyphIds = glyphIds;
						}
						for (int gap = previousEnd + 1; gap < start; gap++)
						{
							glyphIds.Add(0);
						}
						if (segment.endCode == start)
						{
							glyphIds.Add(segment.startGlyph);
						}
						else
						{
							glyphIds.Add(segment.startGlyph);
							glyphIds.Add(segment.startGlyph + 1);
						}
						previous.endCode = segment.endCode;
						// index is not advanced, so the next segment is compared with the enlarged
						// previous one; once that owns a glyph array, only the gap and length
						// tests stop further folding.
						segments.RemoveAt(index);
					}
				}
				int tableStart = BeginShortHeader(writer, 4, out int lengthPosition);
				int segmentCount = segments.Count;
				WriteSearchHeader(writer, segmentCount);
				// One buffer is reused for the end codes, the start codes and finally the
				// idRangeOffset values.
				ushort[] codes = new ushort[segmentCount];
				for (int i = 0; i < segmentCount; i++)
				{
					codes[i] = (ushort)segments[i].endCode;
				}
				writer.WriteUInt16Array(codes);
				// The reserved pad between end codes and start codes.
				writer.WriteInt16(0);
				for (int i = 0; i < segmentCount; i++)
				{
					codes[i] = (ushort)segments[i].startCode;
				}
				writer.WriteUInt16Array(codes);
				short[] deltas = new short[segmentCount];
				List<int> glyphArray = new List<int>();
				for (int i = 0; i < segmentCount; i++)
				{
					segment = segments[i];
					List<int> glyphIds = segment.glyphIds;
					if (glyphIds == null)
					{
						// Delta segments need no glyph array, and their idRangeOffset is 0.
						deltas[i] = (short)(segment.startGlyph - segment.startCode);
						codes[i] = 0;
					}
					else
					{
						int count = glyphIds.Count;
						// Tries each existing position of glyphArray as a shared window: zeros
						// must line up exactly, and every non-zero pair must differ by one common
						// delta, which GetGlyph adds back. Example: stored [7, 0, 9] serves wanted
						// [17, 0, 19] with delta 10.
						int candidates = glyphArray.Count - count + 1;
						bool matched = false;
						for (int position = 0; position < candidates; position++)
						{
							int delta = 0;
							bool first = true;
							matched = true;
							for (int k = 0; k < count; k++)
							{
								int wanted = glyphIds[k];
								int existing = glyphArray[position + k];
								if (wanted == 0 || existing == 0)
								{
									if (wanted == existing)
									{
										continue;
									}
									matched = false;
									break;
								}
								if (first)
								{
									delta = wanted - existing;
									first = false;
								}
								else if (existing + delta != wanted)
								{
									matched = false;
									break;
								}
							}
							if (matched)
							{
								deltas[i] = (short)delta;
								// Byte offset from this segment's idRangeOffset entry to the
								// window, (position + segmentCount - i) * 2, the inverse of the
								// index computed when parsing.
								codes[i] = (ushort)((position + segmentCount - i) << 1);
								break;
							}
						}
						// Without a match the glyphs are appended with delta 0; when glyphArray is
						// shorter than the list, candidates is not positive and no position is
						// tried.
						if (!matched)
						{
							deltas[i] = 0;
							codes[i] = (ushort)((glyphArray.Count + segmentCount - i) << 1);
							glyphArray.AddRange(glyphIds);
						}
					}
				}
				writer.WriteInt16Array(deltas);
				writer.WriteUInt16Array(codes);
				int glyphCount = glyphArray.Count;
				for (int i = 0; i < glyphCount; i++)
				{
					writer.WriteInt16(glyphArray[i]);
				}
				PatchShortLength(writer, tableStart, lengthPosition);
			}

			/// <summary>
			/// Keeps only codes whose glyph is in glyphs, splitting segments around dropped codes,
			/// then compacts the glyph array; null glyphs writes the parsed arrays unchanged.
			/// </summary>
			public override void WriteSubset(FontWriter writer, HashSet<ushort> glyphs)
			{
				int tableStart = BeginShortHeader(writer, 4, out int lengthPosition);
				int segmentCount = _endCodes.Length;
				if (glyphs == null)
				{
					WriteSegments(writer, _endCodes, _startCodes, _idDeltas, _idRangeOffsets, _glyphIdArray);
				}
				else
				{
					List<ushort> startCodes = new List<ushort>(_startCodes);
					List<ushort> endCodes = new List<ushort>(_endCodes);
					List<short> idDeltas = new List<short>(_idDeltas);
					List<short> rangeOffsets = new List<short>(_idRangeOffsets);
					ushort[] glyphIdArray = null;
					BitArray usedGlyphIds = null;
					int glyphIdCount = 0;
					if (_glyphIdArray != null)
					{
						glyphIdCount = _glyphIdArray.Length;
						usedGlyphIds = new BitArray(glyphIdCount, false);
					}
					// Segments are walked from last to first, so inserting or removing at index
					// segment never shifts a segment still to be visited.
					int segment = segmentCount - 1;
					bool assigned = false;
					int end = -1;
					int rangeOffset = -1;
					int start = 0;
					short delta = 0;

					// Emits the run first..end of the current segment. The first run found, the
					// highest since codes go downward, reuses the segment's slot; each lower run
					// is inserted before it, keeping ascending order. Runs keep the segment's
					// delta, and an array-based run moves its index by first - start so its first
					// code reads the same entry.
					void AddSegment(int first)
					{
						if (!assigned)
						{
							startCodes[segment] = (ushort)first;
							endCodes[segment] = (ushort)end;
							if (rangeOffset >= 0)
							{
								rangeOffsets[segment] = (short)(rangeOffset + first - start);
							}
							assigned = true;
							return;
						}
						startCodes.Insert(segment, (ushort)first);
						endCodes.Insert(segment, (ushort)end);
						idDeltas.Insert(segment, delta);
						if (rangeOffset < 0)
						{
							rangeOffsets.Insert(segment, (short)(-1));
						}
						else
						{
							rangeOffsets.Insert(segment, (short)(rangeOffset + first - start));
						}
						segmentCount++;
					}

					while (segment >= 0)
					{
						start = startCodes[segment];
						int last = endCodes[segment];
						delta = idDeltas[segment];
						rangeOffset = rangeOffsets[segment];
						end = -1;
						assigned = false;
						// Codes go from high to low; end marks the top of the kept run in
						// progress, or -1 when none is open.
						for (int code = last; code >= start; code--)
						{
							int glyph;
							if (rangeOffset < 0)
							{
								glyph = (code + delta) & 65535;
							}
							else
							{
								// Mirrors GetGlyph: an array entry of 0 stays 0, anything else
								// gets the delta mod 65536.
								glyph = _glyphIdArray[code + rangeOffset - start];
								if (glyph != 0)
								{
									glyph = (glyph + delta) & 65535;
								}
							}
							if (glyphs.Contains((ushort)glyph))
							{
								if (rangeOffset >= 0)
								{
									// Marks the array entry so CompactGlyphIds keeps it.
									usedGlyphIds.Set(rangeOffset + code - start, true);
								}
								if (end < 0)
								{
									end = code;
								}
							}
							else if (end >= 0)
							{
								AddSegment(code + 1);
								end = -1;
							}
						}
						if (end >= 0)
						{
							AddSegment(start);
						}
						// A segment with no kept code is removed entirely.
						if (!assigned)
						{
							startCodes.RemoveAt(segment);
							endCodes.RemoveAt(segment);
							idDeltas.RemoveAt(segment);
							rangeOffsets.RemoveAt(segment);
							segmentCount--;
						}
						segment--;
					}
					glyphIdArray = CompactGlyphIds(usedGlyphIds, glyphIdCount, rangeOffsets, segmentCount);
					WriteSegments(writer, endCodes.ToArray(), startCodes.ToArray(), idDeltas.ToArray(), rangeOffsets, glyphIdArray);
				}
				PatchShortLength(writer, tableStart, lengthPosition);
			}

			/// <summary>
			/// Same splitting as the glyph overload, but a code is kept when it is in codes.
			/// </summary>
			public override void WriteSubset(FontWriter writer, HashSet<int> codes)
			{
				int tableStart = BeginShortHeader(writer, 4, out int lengthPosition);
				int segmentCount = _endCodes.Length;
				if (codes == null)
				{
					WriteSegments(writer, _endCodes, _startCodes, _idDeltas, _idRangeOffsets, _glyphIdArray);
				}
				else
				{
					List<ushort> startCodes = new List<ushort>(_startCodes);
					List<ushort> endCodes = new List<ushort>(_endCodes);
					List<short> idDeltas = new List<short>(_idDeltas);
					List<short> rangeOffsets = new List<short>(_idRangeOffsets);
					ushort[] glyphIdArray = null;
					BitArray usedGlyphIds = null;
					int glyphIdCount = 0;
					if (_glyphIdArray != null)
					{
						glyphIdCount = _glyphIdArray.Length;
						usedGlyphIds = new BitArray(glyphIdCount, false);
					}
					int segment = segmentCount - 1;
					bool assigned = false;
					int end = -1;
					int rangeOffset = -1;
					int start = 0;
					short delta = 0;

					void AddSegment(int first)
					{
						if (!assigned)
						{
							startCodes[segment] = (ushort)first;
							endCodes[segment] = (ushort)end;
							if (rangeOffset >= 0)
							{
								rangeOffsets[segment] = (short)(rangeOffset + first - start);
							}
							assigned = true;
							return;
						}
						startCodes.Insert(segment, (ushort)first);
						endCodes.Insert(segment, (ushort)end);
						idDeltas.Insert(segment, delta);
						if (rangeOffset < 0)
						{
							rangeOffsets.Insert(segment, (short)(-1));
						}
						else
						{
							rangeOffsets.Insert(segment, (short)(rangeOffset + first - start));
						}
						segmentCount++;
					}

					while (segment >= 0)
					{
						start = startCodes[segment];
						int last = endCodes[segment];
						delta = idDeltas[segment];
						rangeOffset = rangeOffsets[segment];
						end = -1;
						assigned = false;
						for (int code = last; code >= start; code--)
						{
							// 0xFFFF is always kept, so a segment covering it stays in the output
							// whatever codes holds.
							if (codes.Contains(code) || code == 65535)
							{
								if (rangeOffset >= 0)
								{
									usedGlyphIds.Set(rangeOffset + code - start, true);
								}
								if (end < 0)
								{
									end = code;
								}
							}
							else if (end >= 0)
							{
								AddSegment(code + 1);
								end = -1;
							}
						}
						if (end >= 0)
						{
							AddSegment(start);
						}
						if (!assigned)
						{
							startCodes.RemoveAt(segment);
							endCodes.RemoveAt(segment);
							idDeltas.RemoveAt(segment);
							rangeOffsets.RemoveAt(segment);
							segmentCount--;
						}
						segment--;
					}
					glyphIdArray = CompactGlyphIds(usedGlyphIds, glyphIdCount, rangeOffsets, segmentCount);
					WriteSegments(writer, endCodes.ToArray(), startCodes.ToArray(), idDeltas.ToArray(), rangeOffsets, glyphIdArray);
				}
				PatchShortLength(writer, tableStart, lengthPosition);
			}

			/// <summary>
			/// Drops glyph-array entries that no kept code uses and moves each array-based index
			/// down by the number dropped before it. Example: used flags [T, F, T, T] give shifts
			/// [0, -1, 1, 1] and a 3-entry array, so index 2 becomes 1. Every kept run's entries
			/// are all marked, so one shift fits the whole run. Returns null when the array is
			/// empty or nothing is used.
			/// </summary>
			private ushort[] CompactGlyphIds(BitArray usedGlyphIds, int glyphIdCount, List<short> rangeOffsets, int segmentCount)
			{
				ushort[] glyphIdArray = null;
				if (glyphIdCount != 0)
				{
					int[] shifts = new int[glyphIdCount];
					int removed = 0;
					for (int i = 0; i < glyphIdCount; i++)
					{
						if (usedGlyphIds[i])
						{
							shifts[i] = removed;
						}
						else
						{
							shifts[i] = -1;
							removed++;
						}
					}
					if (removed < glyphIdCount)
					{
						glyphIdArray = new ushort[glyphIdCount - removed];
						for (int i = 0; i < glyphIdCount; i++)
						{
							int shift = shifts[i];
							if (shift >= 0)
							{
								glyphIdArray[i - shift] = _glyphIdArray[i];
							}
						}
						for (int i = 0; i < segmentCount; i++)
						{
							int offset = rangeOffsets[i];
							if (offset >= 0)
							{
								rangeOffsets[i] = (short)(offset - shifts[offset]);
							}
						}
					}
				}
				return glyphIdArray;
			}

			/// <summary>
			/// Writes segCountX2, searchRange as 2 &lt;&lt; entrySelector with entrySelector from
			/// CoreUtilities.GetSizeClass(segmentCount), that entrySelector, and rangeShift as
			/// segCountX2 - searchRange.
			/// </summary>
			private static void WriteSearchHeader(FontWriter writer, int segmentCount)
			{
				int segCountX2 = segmentCount << 1;
				int entrySelector = CoreUtilities.GetSizeClass(segmentCount);
				int searchRange = 1 << (entrySelector + 1);
				writer.WriteInt16(segCountX2);
				writer.WriteInt16(searchRange);
				writer.WriteInt16(entrySelector);
				writer.WriteInt16(segCountX2 - searchRange);
			}

			/// <summary>
			/// Writes the body after the header: search fields, end codes, the zero pad, start
			/// codes, deltas, each index converted to a byte offset from its own entry with -1
			/// written as 0, and the glyph array if any.
			/// </summary>
			private static void WriteSegments(FontWriter writer, ushort[] endCodes, ushort[] startCodes, short[] idDeltas, IList<short> rangeOffsets, ushort[] glyphIdArray)
			{
				int segmentCount = endCodes.Length;
				WriteSearchHeader(writer, segmentCount);
				writer.WriteUInt16Array(endCodes);
				writer.WriteInt16(0);
				writer.WriteUInt16Array(startCodes);
				writer.WriteInt16Array(idDeltas);
				for (int i = 0; i < segmentCount; i++)
				{
					int offset = rangeOffsets[i];
					writer.WriteInt16(offset < 0 ? 0 : (offset + segmentCount - i) << 1);
				}
				if (glyphIdArray != null)
				{
					writer.WriteUInt16Array(glyphIdArray);
				}
			}

			public override int Format
			{
				get
				{
					return 4;
				}
			}

			/// <summary>
			/// Finds the first segment whose end code is not below code, then checks its start.
			/// Example: a delta segment 65–90 with delta -62 maps code 66 to 4. 0xFFFF and negative
			/// codes return 0 without searching.
			/// </summary>
			public override ushort GetGlyph(int code)
			{
				if ((uint)code < 65535u)
				{
					ushort[] endCodes = _endCodes;
					int low = 0;
					int high = endCodes.Length - 1;
					// Lower-bound search on the sorted end codes; the start-code test after it
					// rejects codes in the gap before the found segment.
					while (low < high)
					{
						int middle = (low + high) >> 1;
						if (endCodes[middle] < code)
						{
							low = middle + 1;
						}
						else
						{
							high = middle;
						}
					}
					int start = _startCodes[high];
					if (start <= code)
					{
						int rangeOffset = _idRangeOffsets[high];
						if (rangeOffset < 0)
						{
							return (ushort)((code + _idDeltas[high]) & 65535);
						}
						int glyph = _glyphIdArray[code + rangeOffset - start];
						if (glyph != 0)
						{
							return (ushort)((glyph + _idDeltas[high]) & 65535);
						}
					}
				}
				return 0;
			}

			/// <summary>
			/// Working run for WriteMerged: starts at startCode with startGlyph, is delta-based
			/// while glyphIds is null, and array-based once WriteMerged gives it a list covering
			/// startCode..endCode.
			/// </summary>
			private class CmapSegment
			{
				public List<int> glyphIds;
				public int startCode;
				public int endCode;
				public int startGlyph;

				public CmapSegment(int code, int glyph)
				{
					startCode = code;
					endCode = code;
					startGlyph = glyph;
				}
			}
		}

		/// <summary>
		/// Format 6: one dense glyph array for entryCount consecutive codes starting at firstCode.
		/// </summary>
		internal class TrimmedArraySubtable : CmapSubtable
		{
			private readonly ushort[] _glyphIds;
			private readonly int _firstCode;
			private readonly int _entryCount;

			internal unsafe TrimmedArraySubtable(byte* data, uint key) : base(key)
			{
				// Layout: header value at 4, firstCode at 6, entryCount at 8, glyph IDs from 10.
				SetOffset(BigEndian.ReadUInt16AsInt32(data + 4));
				_firstCode = BigEndian.ReadUInt16AsInt32(data + 6);
				int count = BigEndian.ReadUInt16AsInt32(data + 8);
				data += 10;
				ushort[] glyphIds = new ushort[count];
				fixed (ushort* target = glyphIds)
				{
					BigEndian.CopySwappingBytes(data, (byte*)target, count);
				}
				_glyphIds = glyphIds;
				_entryCount = count;
			}

			public override bool HasRecords
			{
				get
				{
					return true;
				}
			}

			/// <summary>
			/// Merges over the union span from the lowest firstCode to the highest exclusive end,
			/// with gaps left 0. Example: this table covers 32–41 and another 40–49, giving
			/// firstCode 32 and count 18.
			/// </summary>
			public override void WriteMerged(FontWriter writer, List<CmapSubtable> others)
			{
				int start = BeginShortHeader(writer, 6, out int lengthPosition);
				int firstCode = _firstCode;
				int endCode = _entryCount + firstCode;
				int otherCount = others.Count;
				for (int i = 0; i < otherCount; i++)
				{
					TrimmedArraySubtable other = (TrimmedArraySubtable)others[i];
					int otherFirst = other._firstCode;
					int otherEnd = other._entryCount + otherFirst;
					if (otherFirst < firstCode)
					{
						firstCode = otherFirst;
					}
					if (endCode < otherEnd)
					{
						endCode = otherEnd;
					}
				}
				int count = endCode - firstCode;
				writer.WriteInt16(firstCode);
				writer.WriteInt16(count);
				ushort[] merged = new ushort[count];
				int shift = _firstCode - firstCode;
				// This table's entries go in unchecked; other tables may only fill zeros or repeat
				// the same glyph, else MergedSubsetsMismatch is thrown.
				for (int i = 0; i < _entryCount; i++)
				{
					merged[shift + i] = _glyphIds[i];
				}
				for (int i = 0; i < otherCount; i++)
				{
					TrimmedArraySubtable other = (TrimmedArraySubtable)others[i];
					shift = other._firstCode - firstCode;
					int entries = other._entryCount;
					for (int k = 0; k < entries; k++)
					{
						int glyph = other._glyphIds[k];
						if (glyph != 0)
						{
							int existing = merged[shift + k];
							if (existing == 0)
							{
								merged[shift + k] = (ushort)glyph;
							}
							else if (glyph != existing)
							{
								throw new Exception(string.Format(Strings.MergedSubsetsMismatch, (object)"CmapFormat6"));
							}
						}
					}
				}
				writer.WriteUInt16Array(merged);
				PatchShortLength(writer, start, lengthPosition);
			}

			/// <summary>
			/// Trims unkept entries from both ends, zeroes unkept ones inside and shifts firstCode
			/// by the number trimmed from the front; when nothing is kept, count ends at 0 and an
			/// empty array is written.
			/// </summary>
			public override void WriteSubset(FontWriter writer, HashSet<ushort> glyphs)
			{
				int start = BeginShortHeader(writer, 6, out int lengthPosition);
				if (glyphs == null)
				{
					writer.WriteInt16(_firstCode);
					writer.WriteInt16(_entryCount);
					writer.WriteUInt16Array(_glyphIds);
				}
				else
				{
					ushort[] glyphIds = _glyphIds;
					int first = 0;
					int last = _entryCount - 1;
					// Stops one short of last, so the trailing loop decides the final entry.
					while (first < last)
					{
						ushort glyph = glyphIds[first];
						if (glyph != 0 && glyphs.Contains(glyph))
						{
							break;
						}
						first++;
					}
					while (last >= first)
					{
						ushort glyph = glyphIds[last];
						if (glyph != 0 && glyphs.Contains(glyph))
						{
							break;
						}
						last--;
					}
					int count = last - first + 1;
					ushort[] subset = new ushort[count];
					for (int i = 0; i < count; i++)
					{
						ushort glyph = glyphIds[first + i];
						if (glyph != 0 && glyphs.Contains(glyph))
						{
							subset[i] = glyph;
						}
					}
					writer.WriteInt16(_firstCode + first);
					writer.WriteInt16(count);
					writer.WriteUInt16Array(subset);
				}
				PatchShortLength(writer, start, lengthPosition);
			}

			public override void WriteSubset(FontWriter writer, HashSet<int> codes)
			{
				int start = BeginShortHeader(writer, 6, out int lengthPosition);
				if (codes == null)
				{
					writer.WriteInt16(_firstCode);
					writer.WriteInt16(_entryCount);
					writer.WriteUInt16Array(_glyphIds);
				}
				else
				{
					ushort[] glyphIds = _glyphIds;
					int first = 0;
					int last = _entryCount - 1;
					int firstCode = _firstCode;
					while (first < last)
					{
						ushort glyph = glyphIds[first];
						if (glyph != 0 && codes.Contains(first + firstCode))
						{
							break;
						}
						first++;
					}
					while (last >= first)
					{
						ushort glyph = glyphIds[last];
						if (glyph != 0 && codes.Contains(last + firstCode))
						{
							break;
						}
						last--;
					}
					int count = last - first + 1;
					ushort[] subset = new ushort[count];
					for (int i = 0; i < count; i++)
					{
						ushort glyph = glyphIds[first + i];
						if (glyph != 0 && codes.Contains(first + i + firstCode))
						{
							subset[i] = glyph;
						}
					}
					writer.WriteInt16(first + firstCode);
					writer.WriteInt16(count);
					writer.WriteUInt16Array(subset);
				}
				PatchShortLength(writer, start, lengthPosition);
			}

			public override int Format
			{
				get
				{
					return 6;
				}
			}

			public override ushort GetGlyph(int code)
			{
				// Subtracting firstCode and comparing unsigned rejects codes on either side of the
				// range in one test.
				code -= _firstCode;
				if ((uint)code < (uint)_entryCount)
				{
					return _glyphIds[code];
				}
				return 0;
			}
		}

		/// <summary>
		/// Format 12: groups of consecutive codes mapped to consecutive glyphs, sorted by start
		/// code.
		/// </summary>
		internal class SegmentedCoverageSubtable : CmapSubtable
		{
			private readonly SequentialMapGroup[] _groups;

			internal unsafe SegmentedCoverageSubtable(byte* data, uint key) : base(key)
			{
				// Layout: format, reserved, 32-bit length, 32-bit header value at 8, group count
				// at 12, then 12-byte groups of start code, end code and start glyph.
				SetOffset(BigEndian.ReadInt32(data + 8));
				int count = BigEndian.ReadInt32(data + 12);
				data += 16;
				_groups = new SequentialMapGroup[count];
				for (int i = 0; i < count; i++)
				{
					_groups[i] = new SequentialMapGroup(BigEndian.ReadInt32(data), BigEndian.ReadInt32(data + 4), BigEndian.ReadInt32(data + 8));
					data += 12;
				}
			}

			public override bool HasRecords
			{
				get
				{
					return true;
				}
			}

			/// <summary>
			/// Paints every table's groups into dense glyph arrays and re-derives groups from them;
			/// codes below 65536 and codes from 65536 up use separate arrays, so the span between
			/// the two ranges is never allocated.
			/// </summary>
			public override void WriteMerged(FontWriter writer, List<CmapSubtable> others)
			{
				int start = BeginLongHeader(writer, 12, out int lengthPosition, out int countPosition);
				// 1114112 is one past 0x10FFFF, the highest Unicode code point, so any real code
				// lowers these starts; an end of -1 marks an empty range.
				int bmpStart = 1114112;
				int bmpEnd = -1;
				int suppStart = 1114112;
				int suppEnd = -1;
				SequentialMapGroup[] groups = _groups;
				int last = groups.Length - 1;
				if (last >= 0)
				{
					int firstCode = groups[0].StartCode;
					int lastCode = groups[last].EndCode;
					if (lastCode < 65536)
					{
						bmpStart = firstCode;
						bmpEnd = lastCode;
					}
					else if (firstCode >= 65536)
					{
						suppStart = firstCode;
						suppEnd = lastCode;
					}
					else
					{
						// Groups lie on both sides of 65536: the last BMP group is found by
						// stepping back from the second-to-last group while groups start at 65536
						// or above.
						bmpStart = firstCode;
						suppEnd = lastCode;
						last--;
						while (groups[last].StartCode >= 65536)
						{
							last--;
						}
						bmpEnd = groups[last].EndCode;
						suppStart = groups[last + 1].StartCode;
					}
				}
				int otherCount = others.Count;
				for (int i = 0; i < otherCount; i++)
				{
					groups = ((SegmentedCoverageSubtable)others[i])._groups;
					last = groups.Length - 1;
					if (last >= 0)
					{
						int firstCode = groups[0].StartCode;
						int lastCode = groups[last].EndCode;
						if (lastCode < 65536)
						{
							if (firstCode < bmpStart)
							{
								bmpStart = firstCode;
							}
							if (bmpEnd < lastCode)
							{
								bmpEnd = lastCode;
							}
						}
						else if (firstCode >= 65536)
						{
							if (firstCode < suppStart)
							{
								suppStart = firstCode;
							}
							if (suppEnd < lastCode)
							{
								suppEnd = lastCode;
							}
						}
						else
						{
							if (firstCode < bmpStart)
							{
								bmpStart = firstCode;
							}
							if (suppEnd < lastCode)
							{
								suppEnd = lastCode;
							}
							last--;
							while (groups[last].StartCode >= 65536)
							{
								last--;
							}
							lastCode = groups[last].EndCode;
							firstCode = groups[last + 1].StartCode;
							if (bmpEnd < lastCode)
							{
								bmpEnd = lastCode;
							}
							if (firstCode < suppStart)
							{
								suppStart = firstCode;
							}
						}
					}
				}
				// Ends become exclusive, so end minus start is each array's length.
				bmpEnd++;
				suppEnd++;
				int[] bmpGlyphs = null;
				int[] suppGlyphs = null;
				if (bmpStart < bmpEnd)
				{
					bmpGlyphs = new int[bmpEnd - bmpStart];
				}
				if (suppStart < suppEnd)
				{
					suppGlyphs = new int[suppEnd - suppStart];
				}
				// This table's groups go in unchecked; a zero entry means unmapped, so a code
				// mapped to glyph 0 does not appear in the merged groups.
				foreach (SequentialMapGroup group in _groups)
				{
					int code = group.StartCode;
					int length = group.EndCode - code + 1;
					int glyph = group.GlyphStart;
					int[] target;
					if (code < 65536)
					{
						target = bmpGlyphs;
						code -= bmpStart;
					}
					else
					{
						target = suppGlyphs;
						code -= suppStart;
					}
					for (int k = 0; k < length; k++)
					{
						target[code + k] = glyph;
						glyph++;
					}
				}
				// Other tables may only fill zeros or agree with the glyph already there, else
				// MergedSubsetsMismatch is thrown.
				for (int i = 0; i < otherCount; i++)
				{
					foreach (SequentialMapGroup group in ((SegmentedCoverageSubtable)others[i])._groups)
					{
						int code = group.StartCode;
						int length = group.EndCode - code + 1;
						int glyph = group.GlyphStart;
						int[] target;
						if (code < 65536)
						{
							target = bmpGlyphs;
							code -= bmpStart;
						}
						else
						{
							target = suppGlyphs;
							code -= suppStart;
						}
						for (int k = 0; k < length; k++)
						{
							int existing = target[code + k];
							if (existing == 0)
							{
								target[code + k] = glyph;
							}
							else if (existing != glyph)
							{
								throw new Exception(string.Format(Strings.MergedSubsetsMismatch, (object)"CmapFormat12"));
							}
							glyph++;
						}
					}
				}
				// BMP groups come first, then supplementary ones, keeping the output in ascending
				// code order.
				List<SequentialMapGroup> merged = new List<SequentialMapGroup>();
				if (bmpStart < bmpEnd)
				{
					AppendGroups(merged, bmpGlyphs, bmpStart);
				}
				if (suppStart < suppEnd)
				{
					AppendGroups(merged, suppGlyphs, suppStart);
				}
				int groupCount = merged.Count;
				for (int i = 0; i < groupCount; i++)
				{
					SequentialMapGroup group = merged[i];
					writer.WriteInt32(group.StartCode);
					writer.WriteInt32(group.EndCode);
					writer.WriteInt32(group.GlyphStart);
				}
				PatchLongLength(writer, start, lengthPosition, countPosition, groupCount);
			}

			/// <summary>
			/// Turns a dense glyph array into sequential groups: a group continues while each glyph
			/// is one more than the last, and zeros end it. Example: [5, 6, 0, 9, 11] at firstCode
			/// 100 gives 100–101 to 5, 103 to 9 and 104 to 11.
			/// </summary>
			private static void AppendGroups(List<SequentialMapGroup> groups, int[] glyphs, int firstCode)
			{
				SequentialMapGroup current = default(SequentialMapGroup);
				// The glyph that would extend the open group, or -1 when no group is open.
				int nextGlyph = -1;
				for (int i = 0; i < glyphs.Length; i++)
				{
					int glyph = glyphs[i];
					if (glyph == 0)
					{
						if (nextGlyph >= 0)
						{
							groups.Add(current);
							nextGlyph = -1;
						}
					}
					else if (nextGlyph < 0)
					{
						current = new SequentialMapGroup(firstCode + i, glyph);
						nextGlyph = glyph + 1;
					}
					else if (nextGlyph == glyph)
					{
						current.EndCode = firstCode + i;
						nextGlyph++;
					}
					else
					{
						groups.Add(current);
						current = new SequentialMapGroup(firstCode + i, glyph);
						nextGlyph = glyph + 1;
					}
				}
				if (nextGlyph >= 0)
				{
					groups.Add(current);
				}
			}

			/// <summary>
			/// Splits each group into runs of codes whose glyph is in glyphs, each starting at
			/// GlyphStart plus its position. Example: group 100–104 to glyphs 20–24 with glyphs
			/// {21, 22, 24} writes 101–102 to 21 and 104 to 24. The count is patched after the
			/// body.
			/// </summary>
			public override void WriteSubset(FontWriter writer, HashSet<ushort> glyphs)
			{
				int start = BeginLongHeader(writer, 12, out int lengthPosition, out int countPosition);
				int groupCount = _groups.Length;
				int written = 0;
				if (glyphs == null)
				{
					for (int i = 0; i < groupCount; i++)
					{
						SequentialMapGroup group = _groups[i];
						writer.WriteInt32(group.StartCode);
						writer.WriteInt32(group.EndCode);
						writer.WriteInt32(group.GlyphStart);
					}
					written = groupCount;
				}
				else
				{
					for (int i = 0; i < groupCount; i++)
					{
						SequentialMapGroup group = _groups[i];
						int runStart = -1;
						int firstCode = group.StartCode;
						int length = group.EndCode - firstCode + 1;
						int firstGlyph = group.GlyphStart;
						for (int k = 0; k < length; k++)
						{
							if (glyphs.Contains((ushort)(firstGlyph + k)))
							{
								if (runStart < 0)
								{
									runStart = k;
								}
							}
							else if (runStart >= 0)
							{
								writer.WriteInt32(firstCode + runStart);
								writer.WriteInt32(firstCode + k - 1);
								writer.WriteInt32(firstGlyph + runStart);
								runStart = -1;
								written++;
							}
						}
						if (runStart >= 0)
						{
							writer.WriteInt32(firstCode + runStart);
							writer.WriteInt32(firstCode + length - 1);
							writer.WriteInt32(firstGlyph + runStart);
							written++;
						}
					}
				}
				PatchLongLength(writer, start, lengthPosition, countPosition, written);
			}

			/// <summary>
			/// Same splitting by code: each run of codes in codes keeps the glyph its position in
			/// the group gives.
			/// </summary>
			public override void WriteSubset(FontWriter writer, HashSet<int> codes)
			{
				int start = BeginLongHeader(writer, 12, out int lengthPosition, out int countPosition);
				int groupCount = _groups.Length;
				int written = 0;
				if (codes == null)
				{
					for (int i = 0; i < groupCount; i++)
					{
						SequentialMapGroup group = _groups[i];
						writer.WriteInt32(group.StartCode);
						writer.WriteInt32(group.EndCode);
						writer.WriteInt32(group.GlyphStart);
					}
					written = groupCount;
				}
				else
				{
					for (int i = 0; i < groupCount; i++)
					{
						SequentialMapGroup group = _groups[i];
						int runStart = -1;
						int firstCode = group.StartCode;
						int length = group.EndCode - firstCode + 1;
						int firstGlyph = group.GlyphStart;
						for (int k = 0; k < length; k++)
						{
							if (codes.Contains(firstCode + k))
							{
								if (runStart < 0)
								{
									runStart = k;
								}
							}
							else if (runStart >= 0)
							{
								writer.WriteInt32(firstCode + runStart);
								writer.WriteInt32(firstCode + k - 1);
								writer.WriteInt32(firstGlyph + runStart);
								runStart = -1;
								written++;
							}
						}
						if (runStart >= 0)
						{
							writer.WriteInt32(firstCode + runStart);
							writer.WriteInt32(firstCode + length - 1);
							writer.WriteInt32(firstGlyph + runStart);
							written++;
						}
					}
				}
				PatchLongLength(writer, start, lengthPosition, countPosition, written);
			}

			internal SequentialMapGroup[] SequentialGroups
			{
				get
				{
					return _groups;
				}
			}

			public override int Format
			{
				get
				{
					return 12;
				}
			}

			/// <summary>
			/// Binary search over groups in code order; the glyph is GlyphStart plus the code's
			/// distance from StartCode, truncated to 16 bits.
			/// </summary>
			public override ushort GetGlyph(int code)
			{
				int low = 0;
				int high = _groups.Length - 1;
				while (high >= low)
				{
					int middle = (low + high) >> 1;
					SequentialMapGroup group = _groups[middle];
					if (group.EndCode < code)
					{
						low = middle + 1;
					}
					else if (group.StartCode > code)
					{
						high = middle - 1;
					}
					else
					{
						return (ushort)(group.GlyphStart + code - group.StartCode);
					}
				}
				return 0;
			}

			/// <summary>
			/// One 12-byte format 12 group; the two-argument constructor makes a one-code group
			/// that AppendGroups grows by raising EndCode.
			/// </summary>
			internal struct SequentialMapGroup
			{
				public int StartCode;
				public int EndCode;
				public int GlyphStart;

				public SequentialMapGroup(int code, int glyph)
				{
					StartCode = code;
					EndCode = code;
					GlyphStart = glyph;
				}

				public SequentialMapGroup(int startCode, int endCode, int glyphStart)
				{
					StartCode = startCode;
					EndCode = endCode;
					GlyphStart = glyphStart;
				}
			}
		}

		/// <summary>
		/// Format 13: groups of codes that all map to one glyph.
		/// </summary>
		internal class ManyToOneSubtable : CmapSubtable
		{
			private readonly ConstantMapGroup[] _groups;

			internal unsafe ManyToOneSubtable(byte* data, uint key) : base(key)
			{
				SetOffset(BigEndian.ReadInt32(data + 8));
				int count = BigEndian.ReadInt32(data + 12);
				data += 16;
				_groups = new ConstantMapGroup[count];
				for (int i = 0; i < count; i++)
				{
					_groups[i] = new ConstantMapGroup(BigEndian.ReadInt32(data), BigEndian.ReadInt32(data + 4), BigEndian.ReadInt32(data + 8));
					data += 12;
				}
			}

			public override bool HasRecords
			{
				get
				{
					return true;
				}
			}

			/// <summary>
			/// Same approach as the format 12 merge plus a combined mode: when a table cannot be
			/// split cleanly at 65536, a single group spanning it or a group on either side of the
			/// split crossing it, one array from bmpStart to suppEnd serves both ranges.
			/// </summary>
			public override void WriteMerged(FontWriter writer, List<CmapSubtable> others)
			{
				int start = BeginLongHeader(writer, 13, out int lengthPosition, out int countPosition);
				int bmpStart = 1114112;
				int bmpEnd = -1;
				int suppStart = 1114112;
				int suppEnd = -1;
				bool combined = false;
				ConstantMapGroup[] groups = _groups;
				int last = groups.Length - 1;
				if (last >= 0)
				{
					int firstCode = groups[0].StartCode;
					int lastCode = groups[last].EndCode;
					if (lastCode < 65536)
					{
						bmpStart = firstCode;
						bmpEnd = lastCode;
					}
					else if (firstCode >= 65536)
					{
						suppStart = firstCode;
						suppEnd = lastCode;
					}
					else
					{
						bmpStart = firstCode;
						suppEnd = lastCode;
						last--;
						if (last < 0)
						{
							combined = true;
						}
						else
						{
							while (groups[last].StartCode >= 65536)
							{
								last--;
							}
							bmpEnd = groups[last].EndCode;
							suppStart = groups[last + 1].StartCode;
							// The split is unclean when the last group before it ends at 65536 or
							// above or the first after it starts below 65536.
							if (bmpEnd >= 65536 || suppStart < 65536)
							{
								combined = true;
							}
						}
					}
				}
				int otherCount = others.Count;
				for (int i = 0; i < otherCount; i++)
				{
					groups = ((ManyToOneSubtable)others[i])._groups;
					last = groups.Length - 1;
					if (last >= 0)
					{
						int firstCode = groups[0].StartCode;
						int lastCode = groups[last].EndCode;
						if (lastCode < 65536)
						{
							if (firstCode < bmpStart)
							{
								bmpStart = firstCode;
							}
							if (bmpEnd < lastCode)
							{
								bmpEnd = lastCode;
							}
						}
						else if (firstCode >= 65536)
						{
							if (firstCode < suppStart)
							{
								suppStart = firstCode;
							}
							if (suppEnd < lastCode)
							{
								suppEnd = lastCode;
							}
						}
						else
						{
							if (firstCode < bmpStart)
							{
								bmpStart = firstCode;
							}
							if (suppEnd < lastCode)
							{
								suppEnd = lastCode;
							}
							last--;
							if (last < 0)
							{
								combined = true;
								// A single group spanning 65536 has no split to find, so the
								// remaining checks are skipped for that table.
								continue;
							}
							while (groups[last].StartCode >= 65536)
							{
								last--;
							}
							lastCode = groups[last].EndCode;
							firstCode = groups[last + 1].StartCode;
							if (lastCode >= 65536 || firstCode < 65536)
							{
								combined = true;
							}
							if (bmpEnd < lastCode)
							{
								bmpEnd = lastCode;
							}
							if (firstCode < suppStart)
							{
								suppStart = firstCode;
							}
						}
					}
				}
				bmpEnd++;
				suppEnd++;
				int[] bmpGlyphs = null;
				int[] suppGlyphs = null;
				// In combined mode both targets are one array and suppStart equals bmpStart, so
				// both index from the same origin; only the BMP call to AppendGroups is made.
				if (combined)
				{
					suppStart = bmpStart;
					bmpEnd = suppEnd;
					bmpGlyphs = new int[suppEnd - bmpStart];
					suppGlyphs = bmpGlyphs;
				}
				else
				{
					if (bmpStart < bmpEnd)
					{
						bmpGlyphs = new int[bmpEnd - bmpStart];
					}
					if (suppStart < suppEnd)
					{
						suppGlyphs = new int[suppEnd - suppStart];
					}
				}
				// This table's groups go in unchecked; other tables may only fill zeros or agree,
				// else MergedSubsetsMismatch is thrown.
				foreach (ConstantMapGroup group in _groups)
				{
					int code = group.StartCode;
					int length = group.EndCode - code + 1;
					int glyph = group.GlyphId;
					int[] target;
					if (code < 65536)
					{
						target = bmpGlyphs;
						code -= bmpStart;
					}
					else
					{
						target = suppGlyphs;
						code -= suppStart;
					}
					for (int k = 0; k < length; k++)
					{
						target[code + k] = glyph;
					}
				}
				for (int i = 0; i < otherCount; i++)
				{
					foreach (ConstantMapGroup group in ((ManyToOneSubtable)others[i])._groups)
					{
						int code = group.StartCode;
						int length = group.EndCode - code + 1;
						int glyph = group.GlyphId;
						int[] target;
						if (code < 65536)
						{
							target = bmpGlyphs;
							code -= bmpStart;
						}
						else
						{
							target = suppGlyphs;
							code -= suppStart;
						}
						for (int k = 0; k < length; k++)
						{
							int existing = target[code + k];
							if (existing == 0)
							{
								target[code + k] = glyph;
							}
							else if (existing != glyph)
							{
								throw new Exception(string.Format(Strings.MergedSubsetsMismatch, (object)"CmapFormat13"));
							}
						}
					}
				}
				List<ConstantMapGroup> merged = new List<ConstantMapGroup>();
				if (bmpStart < bmpEnd)
				{
					AppendGroups(merged, bmpGlyphs, bmpStart);
				}
				if (suppStart < suppEnd && !combined)
				{
					AppendGroups(merged, suppGlyphs, suppStart);
				}
				int groupCount = merged.Count;
				for (int i = 0; i < groupCount; i++)
				{
					ConstantMapGroup group = merged[i];
					writer.WriteInt32(group.StartCode);
					writer.WriteInt32(group.EndCode);
					writer.WriteInt32(group.GlyphId);
				}
				PatchLongLength(writer, start, lengthPosition, countPosition, groupCount);
			}

			/// <summary>
			/// Groups consecutive equal non-zero glyphs; a zero or a different glyph ends the
			/// group. Example: [7, 7, 0, 7, 8] at 200 gives 200–201 to 7, 203 to 7 and 204 to 8.
			/// </summary>
			private static void AppendGroups(List<ConstantMapGroup> groups, int[] glyphs, int firstCode)
			{
				ConstantMapGroup current = default(ConstantMapGroup);
				int currentGlyph = -1;
				for (int i = 0; i < glyphs.Length; i++)
				{
					int glyph = glyphs[i];
					if (glyph == 0)
					{
						if (currentGlyph >= 0)
						{
							groups.Add(current);
							currentGlyph = -1;
						}
					}
					else if (currentGlyph < 0)
					{
						current = new ConstantMapGroup(firstCode + i, glyph);
						currentGlyph = glyph;
					}
					else if (currentGlyph == glyph)
					{
						current.EndCode = firstCode + i;
					}
					else
					{
						groups.Add(current);
						current = new ConstantMapGroup(firstCode + i, glyph);
						currentGlyph = glyph;
					}
				}
				if (currentGlyph >= 0)
				{
					groups.Add(current);
				}
			}

			/// <summary>
			/// With a glyph set, whole groups are kept or dropped by their single glyph.
			/// </summary>
			public override void WriteSubset(FontWriter writer, HashSet<ushort> glyphs)
			{
				int start = BeginLongHeader(writer, 13, out int lengthPosition, out int countPosition);
				ConstantMapGroup[] groups = _groups;
				int written;
				if (glyphs == null)
				{
					written = groups.Length;
					for (int i = 0; i < written; i++)
					{
						ConstantMapGroup group = groups[i];
						writer.WriteInt32(group.StartCode);
						writer.WriteInt32(group.EndCode);
						writer.WriteInt32(group.GlyphId);
					}
				}
				else
				{
					written = 0;
					for (int i = 0; i < groups.Length; i++)
					{
						ConstantMapGroup group = groups[i];
						if (glyphs.Contains((ushort)group.GlyphId))
						{
							writer.WriteInt32(group.StartCode);
							writer.WriteInt32(group.EndCode);
							writer.WriteInt32(group.GlyphId);
							written++;
						}
					}
				}
				PatchLongLength(writer, start, lengthPosition, countPosition, written);
			}

			/// <summary>
			/// With a code set, each group splits into runs of included codes, each run keeping the
			/// group's glyph.
			/// </summary>
			public override void WriteSubset(FontWriter writer, HashSet<int> codes)
			{
				int start = BeginLongHeader(writer, 13, out int lengthPosition, out int countPosition);
				ConstantMapGroup[] groups = _groups;
				int groupCount = groups.Length;
				int written = 0;
				if (codes == null)
				{
					for (int i = 0; i < groupCount; i++)
					{
						ConstantMapGroup group = groups[i];
						writer.WriteInt32(group.StartCode);
						writer.WriteInt32(group.EndCode);
						writer.WriteInt32(group.GlyphId);
					}
					written = groupCount;
				}
				else
				{
					for (int i = 0; i < groupCount; i++)
					{
						ConstantMapGroup group = _groups[i];
						int runStart = -1;
						int firstCode = group.StartCode;
						int length = group.EndCode - firstCode + 1;
						for (int k = 0; k < length; k++)
						{
							if (codes.Contains(firstCode + k))
							{
								if (runStart < 0)
								{
									runStart = k;
								}
							}
							else if (runStart >= 0)
							{
								writer.WriteInt32(firstCode + runStart);
								writer.WriteInt32(firstCode + k - 1);
								writer.WriteInt32(group.GlyphId);
								runStart = -1;
								written++;
							}
						}
						if (runStart >= 0)
						{
							writer.WriteInt32(firstCode + runStart);
							writer.WriteInt32(firstCode + length - 1);
							writer.WriteInt32(group.GlyphId);
							written++;
						}
					}
				}
				PatchLongLength(writer, start, lengthPosition, countPosition, written);
			}

			internal ConstantMapGroup[] ConstantGroups
			{
				get
				{
					return _groups;
				}
			}

			public override int Format
			{
				get
				{
					return 13;
				}
			}

			/// <summary>
			/// Binary search over groups in code order; every code in a group gets the same glyph.
			/// </summary>
			public override ushort GetGlyph(int code)
			{
				int low = 0;
				int high = _groups.Length - 1;
				while (low <= high)
				{
					int middle = (low + high) >> 1;
					ConstantMapGroup group = _groups[middle];
					if (group.EndCode < code)
					{
						low = middle + 1;
					}
					else if (group.StartCode > code)
					{
						high = middle - 1;
					}
					else
					{
						return (ushort)group.GlyphId;
					}
				}
				return 0;
			}

			/// <summary>
			/// One format 13 group; the two-argument constructor starts a one-code group.
			/// </summary>
			internal struct ConstantMapGroup
			{
				public int StartCode;
				public int EndCode;
				public int GlyphId;

				public ConstantMapGroup(int code, int glyph)
				{
					StartCode = code;
					EndCode = code;
					GlyphId = glyph;
				}

				public ConstantMapGroup(int startCode, int endCode, int glyphId)
				{
					StartCode = startCode;
					EndCode = endCode;
					GlyphId = glyphId;
				}
			}
		}

		/// <summary>
		/// Format 14: variation selector records with optional default ranges and non-default
		/// mappings. It doesn't override HasRecords, so the CmapTable write methods never emit it,
		/// and its Offset stays 0.
		/// </summary>
		internal class VariationSelectorSubtable : CmapSubtable
		{
			private readonly VariationSelector[] _selectors;

			internal unsafe VariationSelectorSubtable(byte* data, uint key) : base(key)
			{
				// Layout: format at 0, 32-bit length at 2, record count at 6, then 11-byte records
				// from 10, each a 24-bit selector and two 32-bit offsets from the subtable start,
				// where 0 means absent.
				int count = BigEndian.ReadInt32(data + 6);
				_selectors = new VariationSelector[count];
				int recordOffset = 10;
				for (int i = 0; i < count; i++)
				{
					VariationSelector selector = new VariationSelector(BigEndian.ReadUInt24AsInt32(data, recordOffset));
					// The selector is stored before its ranges and mappings are filled;
					// VariationSelector is a class, so the array entry sees those later
					// assignments.
					_selectors[i] = selector;
					int defaultOffset = BigEndian.ReadInt32(data, recordOffset + 3);
					int nonDefaultOffset = BigEndian.ReadInt32(data, recordOffset + 7);
					if (defaultOffset > 0)
					{
						int rangeCount = BigEndian.ReadInt32(data, defaultOffset);
						selector.unicodeRanges = new uint[rangeCount];
						defaultOffset += 4;
						for (int k = 0; k < rangeCount; k++)
						{
							// Each range is read as one 32-bit word: the upper 24 bits give the
							// start code and the low 8 bits the count of additional codes,
							// unpacked in ContainsCode.
							selector.unicodeRanges[k] = BigEndian.ReadUInt32(data, defaultOffset);
							defaultOffset += 4;
						}
					}
					if (nonDefaultOffset > 0)
					{
						int mappingCount = BigEndian.ReadInt32(data, nonDefaultOffset);
						selector.mappings = new VariationMapping[mappingCount];
						nonDefaultOffset += 4;
						for (int k = 0; k < mappingCount; k++)
						{
							// Each mapping is 5 bytes: a 24-bit code and a 16-bit glyph.
							selector.mappings[k] = new VariationMapping(BigEndian.ReadUInt24AsInt32(data, nonDefaultOffset), BigEndian.ReadUInt16BigEndian(data, nonDefaultOffset + 3));
							nonDefaultOffset += 5;
						}
					}
					recordOffset += 11;
				}
			}

			internal VariationSelector[] Selectors
			{
				get
				{
					return _selectors;
				}
			}

			public override int Format
			{
				get
				{
					return 14;
				}
			}

			/// <summary>
			/// Binary search, relying on selectors in ascending order; returns null when the value
			/// is absent.
			/// </summary>
			public VariationSelector FindSelector(int selectorValue)
			{
				int low = 0;
				int high = _selectors.Length - 1;
				while (low <= high)
				{
					int middle = (low + high) >> 1;
					VariationSelector selector = _selectors[middle];
					if (selector.selectorValue < selectorValue)
					{
						low = middle + 1;
					}
					else if (selector.selectorValue > selectorValue)
					{
						high = middle - 1;
					}
					else
					{
						return selector;
					}
				}
				return null;
			}

			/// <summary>
			/// Hides the base SetOffset: returns the first selector in stored order whose default
			/// ranges include code, or -1 if none; non-default mappings are not consulted.
			/// </summary>
			public new int SetOffset(int code)
			{
				foreach (VariationSelector selector in _selectors)
				{
					if (selector.ContainsCode(code))
					{
						return selector.selectorValue;
					}
				}
				return -1;
			}

			public class VariationSelector
			{
				public int selectorValue;
				public uint[] unicodeRanges;
				public VariationMapping[] mappings;

				public VariationSelector(int value)
				{
					selectorValue = value;
				}

				/// <summary>
				/// Binary search over default ranges, each covering start through start plus its
				/// additional count inclusive. Example: start 100 with count 2 covers 100, 101 and
				/// 102. Returns false when there are no ranges.
				/// </summary>
				public bool ContainsCode(int code)
				{
					uint[] ranges = unicodeRanges;
					if (ranges != null)
					{
						int low = 0;
						int high = ranges.Length - 1;
						while (low <= high)
						{
							int middle = (low + high) >> 1;
							uint range = ranges[middle];
							int start = (int)(range >> 8);
							if (start > code)
							{
								high = middle - 1;
							}
							else
							{
								start += (int)(range & 255);
								if (start < code)
								{
									low = middle + 1;
								}
								else
								{
									return true;
								}
							}
						}
					}
					return false;
				}

				/// <summary>
				/// Binary search over non-default mappings by code; returns 0 when the code is
				/// absent or there are no mappings.
				/// </summary>
				public ushort GetMappedGlyph(int code)
				{
					VariationMapping[] items = mappings;
					if (items != null)
					{
						int low = 0;
						int high = items.Length - 1;
						while (low <= high)
						{
							int middle = (low + high) >> 1;
							int value = items[middle].unicodeValue;
							if (value < code)
							{
								low = middle + 1;
							}
							else if (value > code)
							{
								high = middle - 1;
							}
							else
							{
								return items[middle].glyphId;
							}
						}
					}
					return 0;
				}
			}

			public struct VariationMapping
			{
				public int unicodeValue;
				public ushort glyphId;

				public VariationMapping(int unicodeValue, ushort glyphId)
				{
					this.unicodeValue = unicodeValue;
					this.glyphId = glyphId;
				}
			}
		}

		/// <summary>
		/// Values run from First = 0 to Fifth = 4, one per pass.
		/// </summary>
		public enum SortPass : int
		{
			First = 0,
			Second = 1,
			Third = 2,
			Fourth = 3,
			Fifth = 4
		}
	}
}
