/*
 * Holds per-glyph vertical advances and top side bearings read from a vmtx table, and writes them
 * back either for one font or merged from several. The constructor reads pairs of advance and
 * bearing for the first glyphs, then bare bearings for the rest, clamping every count to what the
 * table length allows. GetAdvanceHeight repeats the last advance for glyphs beyond the pairs. Both
 * write methods emit the same pair-then-bearing layout.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{
	internal unsafe class VerticalMetricsTable : TableBase
	{
		readonly ushort[] _heights;

		/// <summary>
		/// Stores the top side bearing for every glyph, sized to numGlyphs; entries past what the
		/// table length covers stay zero.
		/// </summary>
		readonly short[] _vMetrics;

		readonly int _numHeights;
		internal VerticalMetricsTable(byte* p, int numGlyphs, int numH, int len)
		{
			// A pair is four bytes, so no more pairs are read than there are glyphs or than len/4
			// allows.
			numH = System.Math.Min(numH, System.Math.Min(numGlyphs, len >> 2));
			_heights = new ushort[numH];
			_vMetrics = new short[numGlyphs];
			_numHeights = numH;
			for (var i = 0; i < numH; i++)
			{
				_heights[i] = BigEndian.ReadUInt16BigEndian(p);
				_vMetrics[i] = BigEndian.ReadInt16(p + 2);
				p += 4;
			}

			// Bearings after the pairs are two bytes each; with len 20, three pairs and ten
			// glyphs, 8 bytes remain, so glyphs up to index 6 are read and 7 to 9 stay zero.
			numGlyphs = System.Math.Min(numGlyphs, ((len - (numH << 2)) >> 1) + numH);
			while (numH < numGlyphs)
			{
				_vMetrics[numH] = BigEndian.ReadInt16(p);
				numH++;
				p += 2;
			}
		}

		internal static void WriteMerged(FontWriter writer, List<TableRecord> tables, List<FontTables> collection, int glyphs, int numOfVerticalMetrics)
		{
			var vmtx = new TableRecord() { Tag = TableTag.vmtx, Offset = writer.Position };
			var count = collection.Count;
			var numOfVs = new int[count];
			var verticalMetrics = new ushort[count][];
			var tsbs = new short[count][];
			for (var i = 0; i < count; i++)
			{
				var table = collection[i].VmtxData;
				numOfVs[i] = table._numHeights;
				verticalMetrics[i] = table._heights;
				tsbs[i] = table._vMetrics;
			}

			// Reserves four bytes per pair and two per trailing bearing; glyphs must be at least
			// numOfVerticalMetrics.
			writer.EnsureCapacityAhead(numOfVerticalMetrics * 4 + (glyphs - numOfVerticalMetrics) * 2);
			for (var i = 0; i < numOfVerticalMetrics; i++)
			{
				var aw = 0;
				// Takes the first nonzero advance among fonts whose pair count covers glyph i, or
				// 0 when none has one.
				for (var j = 0; j < count; j++)
				{
					if (i < numOfVs[j])
					{
						aw = verticalMetrics[j][i];
						if (aw != 0)
							break;
					}
				}

				writer.WriteInt16(aw);
				var tsb = 0;
				// Takes the bearing from the first font with a nonzero value; every font's bearing
				// array must hold at least glyphs entries.
				for (var j = 0; j < count; j++)
				{
					tsb = tsbs[j][i];
					if (tsb != 0)
						break;
				}

				writer.WriteWord(tsb);
			}

			for (var i = numOfVerticalMetrics; i < glyphs; i++)
			{
				var tsb = 0;
				for (int j = 0; j < count; j++)
				{
					var lsb = tsbs[j][i];
					if (lsb != 0)
					{
						tsb = lsb;
						break;
					}
				}

				writer.WriteWord(tsb);
			}

			vmtx.Length = writer.Position - vmtx.Offset;
			tables.Add(vmtx);
			writer.PadToFourBytes();
		}

		internal void Write(FontWriter writer, List<TableRecord> tables, int glyphs, int numOfVerticalMetrics)
		{
			var vmtx = new TableRecord() { Tag = TableTag.vmtx, Offset = writer.Position };
			writer.EnsureCapacityAhead(numOfVerticalMetrics * 4 + (glyphs - numOfVerticalMetrics) * 2);
			for (int i = 0; i < numOfVerticalMetrics; i++)
			{
				// Requires numOfVerticalMetrics to be within the pairs read and glyphs to be
				// within the bearing array.
				writer.WriteUInt16(_heights[i]);
				writer.WriteShort(_vMetrics[i]);
			}

			for (int i = numOfVerticalMetrics; i < glyphs; i++)
			{
				writer.WriteShort(_vMetrics[i]);
			}

			vmtx.Length = writer.Position - vmtx.Offset;
			tables.Add(vmtx);
			writer.PadToFourBytes();
		}

		/// <summary>
		/// 返回指定字形的前进高度。
		/// </summary>
		/// <param name="index">要返回的字形的索引。</param>
		/// <returns>索引指定字形的前进高度。</returns>
		public ushort GetAdvanceHeight(int index)
		{
			if (index < _numHeights)
				return _heights[index];
			// Glyphs past the paired entries share the last pair's advance.
			return _heights[_numHeights - 1];
		}

		/// <summary>
		/// 返回指定字形的上侧边距。
		/// </summary>
		/// <param name="index">要返回的字形的索引。</param>
		/// <returns>返回字形的上侧边距。</returns>
		public short GetTopSideBearing(int index)
		{
			return _vMetrics[index];
		}
	}
}
