/*
 * Reads a VORG table holding a default vertical origin plus per-glyph overrides, looks up a
 * glyph's origin, and writes the table back, optionally keeping only the glyphs in a subset.
 * Lookup uses binary search over the glyph indices, so they must be in ascending order as read;
 * glyphs missing from the list get the default.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{
	internal unsafe class VerticalOriginTable : TableBase
	{
		readonly int[] _glyphIndex;
		readonly short[] _vert;
		readonly int _numVertYCoords;
		readonly short _defaultVert;

		/// <summary>
		/// 默认的垂直原点y坐标.
		/// </summary>
		public short DefaultOriginY
		{
			get { return _defaultVert; }
		}

		/// <summary>
		/// VORG列表中具有非默认y坐标的记录数量.
		/// </summary>
		public int MetricCount
		{
			get { return _numVertYCoords; }
		}

		/// <summary>
		/// VORG记录中字形索引的列表.
		/// </summary>
		public int[] GlyphIndices
		{
			get { return _glyphIndex; }
		}

		/// <summary>
		/// 列出非默认垂直y坐标，它对应于记录VORG表中字形的索引。
		/// </summary>
		public short[] OriginYs
		{
			get { return _vert; }
		}

		internal unsafe VerticalOriginTable(byte* p)
		{
			// Skips the first four bytes, the version; the default origin is at offset 4 and the
			// record count at 6, with four-byte records starting at offset 8.
			_defaultVert = BigEndian.ReadInt16(p + 4);
			var n = BigEndian.ReadUInt16AsInt32(p + 6);
			_numVertYCoords = n;
			_glyphIndex = new int[n];
			_vert = new short[n];
			p += 8;
			for (var i = 0; i < n; i++)
			{
				_glyphIndex[i] = BigEndian.ReadUInt16AsInt32(p);
				_vert[i] = BigEndian.ReadInt16(p + 2);
				p += 4;
			}
		}

		internal void Write(FontWriter writer, List<TableRecord> tables, HashSet<ushort> subset)
		{
			var vorg = new TableRecord() { Tag = TableTag.VORG, Offset = writer.Position };
			// Writes version 1.0 regardless of the version read.
			writer.WriteUInt16(1);
			writer.WriteUInt16(0);
			writer.WriteShort(_defaultVert);
			var countOffset = writer.Position;
			// Leaves room for the count, which is known only after filtering and is filled in
			// below.
			writer.Position += 2;

			var len = 0;
			var vorgRecords = _numVertYCoords;
			if (subset == null)
			{
				for (var i = 0; i < vorgRecords; i++)
				{
					writer.WriteInt16(_glyphIndex[i]);
					writer.WriteShort(_vert[i]);
				}

				len = vorgRecords;
			}
			else
			{
				// Records keep their original order and glyph indices are written unchanged, so
				// the output stays sorted for GetOriginY.
				for (var i = 0; i < vorgRecords; i++)
				{
					var index = _glyphIndex[i];
					if (subset.Contains((ushort)index))
					{
						writer.WriteInt16(index);
						writer.WriteShort(_vert[i]);
						len++;
					}
				}
			}

			var lastPos = writer.Position;
			writer.Position = countOffset;
			writer.WriteInt16(len);
			writer.Position = lastPos;
			vorg.Length = writer.Position - vorg.Offset;
			tables.Add(vorg);
		}

		/// <summary>
		/// 查找特定字形索引的垂直原点.
		/// </summary>
		/// <param name="glyphIndex">要搜索的字形的索引</param>
		/// <returns>指定字形的垂直原点.</returns>
		public short GetOriginY(int glyphIndex)
		{
			var left = 0;
			var right = _numVertYCoords - 1;
			var p = _glyphIndex;
			while (left <= right)
			{
				// With indices 3, 7, 12, searching for 5 checks 7, then 3, then stops with left
				// past right and returns the default.
				var mid = (left + right) >> 1;
				var n = p[mid];
				if (n < glyphIndex)
				{
					left = mid + 1;
				}
				else if (n > glyphIndex)
				{
					right = mid - 1;
				}
				else
				{
					return _vert[mid];
				}
			}

			return _defaultVert;
		}
	}
}
