using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DataDynamics.JaldaFen.Ttf
{
	/// <summary>
	/// MsUnicodeFormat
	/// </summary>
	internal class MsUnicodeFormat12 : MsUnicodeFormat4
	{
		/// <summary>
		/// Groups must be sorted by end code ascending for the binary search in GetGlyphIndex to be
		/// valid.
		/// </summary>
		public readonly List<uint> EndCount32;
		public readonly uint[] StartCharCode;
		public readonly uint[] StartGlyphCode;

		public MsUnicodeFormat12(int groupCount)
		{
			EndCount32 = new List<uint>(groupCount);
			StartCharCode = new uint[groupCount];
			StartGlyphCode = new uint[groupCount];
		}

		public override int GetGlyphIndex(uint ch)
		{
			// A miss yields the complement of the first larger end code, which is the only group
			// that could contain ch.
			var segment = EndCount32.BinarySearch(ch);
			if (segment < 0)
				segment = ~segment;
			if (segment == EndCount32.Count)
				return -1;
			if (StartCharCode[segment] > ch || EndCount32[segment] < ch)
				return -1;
			// Glyph ids run consecutively inside a group, e.g. start 0x41 at glyph 36 maps 0x43 to
			// glyph 38.
			return (int)(StartGlyphCode[segment] + (ch - StartCharCode[segment]));
		}

		/// <summary>
		/// Ignores the search hint and always resets it to 0, since groups are found by binary
		/// search.
		/// </summary>
		public override int GetGlyphIndex(uint ch, ref int posSeg)
		{
			posSeg = 0;
			return GetGlyphIndex(ch);
		}
	}


	internal class MsUnicodeFormat4
	{
		public bool bSymbolFont;
		public ushort[] endCount;
		public ushort entrySelector;

		/* First segment - endCount[0] to startCount[0]
         * Last segment - 0xFFFF to 0xFFFF
         *
         * format;					// Format
         * length;					// Length in bytes. 
         *							// This is a subtable length and not the length for the entire cmap table.
         * language;				//
         *
         * segCountX2;				// segCount * 2
         * searchRange;				// Precomputed parameters for efficient searching.
         * entrySelector;			// = log2(searchRange/2)
         * rangeShift;				// = segCount*2-searchRange
         *
         * endCount[segCount];		// End character code for each segment					
         * <reservedPad>;			// This value should be zero.
         * startCount[segCount];	// Start character code for each segment.
         * idDelta[segCount];		// Delta for all character codes in segment.
         * idRangeOffset[segCount];	// Range offset for all character codes in segment.
         * glyphIndexArray[X];		// Glyph index array (arbitrary length)
         */
		public ushort format;
		public ushort[] glyphIdArray;
		public short[] idDelta;							// may have negative elements
		public ushort[] idRangeOffset;
		public ushort language;
		public ushort length;
		public ushort rangeShift;

		public ushort searchRange;
		public ushort segCountX2;
		public ushort[] startCount;

		public int SegmentCount
		{
			get { return segCountX2 / 2; }
		}

		///<summary>
		/// Get character range for this segment
		///</summary>
		public void GetCharRange(int segmentIndex, out ushort start, out ushort end)
		{
			start = startCount[segmentIndex];
			end = endCount[segmentIndex];
		}

		/// <summary>
		/// Gets the glyph index for the given Unicode character.
		/// </summary>
		/// <param name="ch"></param>
		/// <returns></returns>
		public virtual int GetGlyphIndex(uint ch)
		{
			var posSeg = 0;
			return GetGlyphIndex(ch, ref posSeg);
		}

		/// <summary>
		/// Scans from posSeg onward and, on a hit, stores the matching segment back into posSeg, so
		/// sorted lookups can resume there; a miss returns -1 and leaves posSeg unchanged.
		/// </summary>
		public virtual int GetGlyphIndex(uint ch, ref int posSeg)
		{
			var glyphIndex = -1;

			// Format 4 only covers the Basic Multilingual Plane.
			if (ch > 0xFFFF)
				return -1;

			var segCount = (segCountX2 / 2);

			var i = posSeg;
			for (; i < segCount; i++)
			{
				// Symbol fonts (cmap encoding = symbol) usually map their character
				// codes to 0xF000 + charCode. Some symbol fonts don't, so the code
				// is only shifted when the segment itself lies in the 0xF000 range.
				ushort ch2 = (ushort)ch;
				if (bSymbolFont && (startCount[i] & 0xFF00) == 0xF000)
				{
					ch2 = (ushort)(0xF000 | ch);
				}

				ushort startCode = startCount[i];
				ushort endCode = endCount[i];

				if (ch2 >= startCode && ch2 <= endCode)
				{
					int idLocation;

					if (idRangeOffset[i] == 0)
					{
						// Offset in idDelta (modulo 65536)
						var offsetModulo65536 = (startCode + idDelta[i]) & 0xFFFF;

						// Result can exceed 0xFFFF here since it is not masked, unlike the array
						// path below.
						var idGlyph1 = ch2 - startCode + offsetModulo65536;
						glyphIndex = idGlyph1;

						break;
					}

					// Index into glyphIdArray, relative to this segment's idRangeOffset entry
					idLocation = i + idRangeOffset[i] / 2 - segCount + ch2 - startCode;

					// Check for broken fonts...
					if (idLocation >= glyphIdArray.Length)
						continue;

					glyphIndex = (glyphIdArray[idLocation] + idDelta[i]) & 0xFFFF;
					break;
				}
			} // for

			if (glyphIndex != -1)
				posSeg = i;

			return glyphIndex;
		}

		/// <summary>
		/// Builds a format 4 subtable from parallel lists, with charList ascending and glyphList
		/// giving each code's glyph. A run of codes with consecutive glyphs becomes one segment,
		/// e.g. codes 65,66,67 with glyphs 10,11,12 give one segment with idDelta -55.
		/// </summary>
		public static MsUnicodeFormat4 CreatePartialTable(IList<uint> charList, IList<int> glyphList)
		{
			var size = 0;

			// Compute the segments
			var segmentStart = new List<ushort>();
			var segmentCount = new List<ushort>();
			var segmentGlyphEnd = new List<ushort>();

			while (size < charList.Count)
			{
				var index = size;
				var segmentsCount = 1;

				for (; index < charList.Count - 1; index++)
				{
					if ((ushort)charList[index] + 1 != (ushort)charList[index + 1])
						break;

					if (glyphList[index] + 1 != glyphList[index + 1])
						break;

					segmentsCount++;
				}

				// Stores the run's first list index, its length, and its last list index.
				segmentStart.Add((ushort)size);
				segmentCount.Add((ushort)segmentsCount);
				segmentGlyphEnd.Add((ushort)index);

				size += segmentsCount;
			}

			// One extra segment is reserved for the terminating 0xFFFF entry required by format 4.
			var groupCount = (ushort)(segmentStart.Count + 1);
			var table = new MsUnicodeFormat4();
			table.format = 4;
			table.language = 0;
			table.endCount = new ushort[groupCount];
			table.startCount = new ushort[groupCount];
			table.idDelta = new short[groupCount];
			table.idRangeOffset = new ushort[groupCount];
			table.glyphIdArray = new ushort[4] { 0, 0xD001, 0x3600, 0 };
			// 16 header bytes, 8 per segment, and the 8-byte glyphIdArray written by Write; 3
			// segments give 48.
			table.length = (ushort)(24 + 8 * groupCount);
			table.segCountX2 = (ushort)(groupCount * 2);
			var tmp = groupCount;
			ushort power = 2;
			// Leaves entrySelector and searchRange at the highest set bit of groupCount, times 2
			// for searchRange: 5 segments give entrySelector 2, searchRange 8, rangeShift 2.
			for (var i = 0; i < 16; i++)
			{
				if (tmp % 2 == 1)
				{
					table.entrySelector = (ushort)i;
					table.searchRange = power;
				}
				tmp >>= 1;
				power <<= 1;
			}
			table.rangeShift = (ushort)((2 * groupCount) - table.searchRange);

			for (var pos = 0; pos < groupCount - 1; pos++)
			{
				table.startCount[pos] = (ushort)charList[segmentStart[pos]];
				table.endCount[pos] = (ushort)(table.startCount[pos] + segmentCount[pos] - 1);

				var offsetGlyphArray = 24 + (segmentGlyphEnd[pos] * 2);
				var offsetidRangeOffset = 16 + (6 * groupCount) + (pos * 2);

				var delta = glyphList[segmentStart[pos]] - table.startCount[pos];
				// A delta that fits in a short maps the run with idDelta alone; otherwise
				// idRangeOffset points into glyphIdArray.
				if (delta >= -0x7fff && delta <= 0x7fff)
				{
					table.idDelta[pos] = (short)delta;
					table.idRangeOffset[pos] = 0;
				}
				else
				{
					table.idRangeOffset[pos] = (ushort)(offsetGlyphArray - offsetidRangeOffset);
					table.idDelta[pos] = 0;
				}
			}

			// The last segment with the terminating Unicode value
			table.startCount[groupCount - 1] = 0xFFFF;
			table.endCount[groupCount - 1] = 0xFFFF;
			table.idRangeOffset[groupCount - 1] = 0;
			// Maps 0xFFFF to glyph 0 modulo 65536, as the terminating segment requires.
			table.idDelta[groupCount - 1] = 1;

			return table;
		}

		/// <summary>
		/// Writes big-endian fields in format 4 order; the reserved pad must sit between endCount
		/// and startCount or every later array is misread.
		/// </summary>
		public void Write(Stream stm)
		{
			Mot.WriteUSHORT(stm, format);
			Mot.WriteUSHORT(stm, length);
			Mot.WriteUSHORT(stm, language);

			Mot.WriteUSHORT(stm, segCountX2);
			Mot.WriteUSHORT(stm, searchRange);
			Mot.WriteUSHORT(stm, entrySelector);
			Mot.WriteUSHORT(stm, rangeShift);

			var segCount = segCountX2 / 2;
			for (var pos = 0; pos < segCount; pos++)
				Mot.WriteUSHORT(stm, endCount[pos]);

			// Reserved padding
			stm.WriteByte(0);
			stm.WriteByte(0);

			for (var pos = 0; pos < segCount; pos++)
				Mot.WriteUSHORT(stm, startCount[pos]);

			for (var pos = 0; pos < segCount; pos++)
				Mot.WriteSHORT(stm, idDelta[pos]);

			for (var pos = 0; pos < segCount; pos++)
				Mot.WriteUSHORT(stm, idRangeOffset[pos]);

			for (var pos = 0; pos < glyphIdArray.Length; pos++)
				Mot.WriteUSHORT(stm, glyphIdArray[pos]);
		}
	}
}
