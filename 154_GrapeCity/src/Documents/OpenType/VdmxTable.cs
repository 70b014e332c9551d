/*
 * Parses a VDMX table from a raw big-endian pointer into ratio records and per-ratio height
 * groups, and writes them back through a FontWriter. The constructor reads the six-byte header,
 * then one four-byte ratio record per ratio, then one 16-bit offset per ratio. Each offset is
 * resolved against the table start to build that ratio's group. Write emits the same layout: it
 * reserves the offset array, writes the groups after it, and then seeks back to fill in each
 * group's offset relative to the table start. It finishes by registering a TableRecord and
 * padding.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{
	internal unsafe class VdmxTable : TableBase
	{
		readonly VdmxRatio[] _ratios;

		/// <summary>
		/// Holds one group per ratio, in ratio order; two ratios whose offsets point to the same
		/// bytes get separate but equal groups.
		/// </summary>
		readonly VdmxGroup[] _groups;

		readonly ushort _numRatios;

		readonly ushort _version;

		internal VdmxTable(byte* p)
		{
			_version = BigEndian.ReadUInt16BigEndian(p);
			// The count is read at offset 4; the 16-bit field at offset 2 is not read, and Write
			// emits the ratio count in both header slots.
			_numRatios = BigEndian.ReadUInt16BigEndian(p + 4);
			var n = _numRatios;
			// Keeps the table start because group offsets are relative to it, while p itself moves
			// past the header.
			var ph = p;
			p += 6;

			_ratios = new VdmxRatio[n];
			// The version decides how each ratio's first byte maps to a character set; see
			// VdmxRatio.
			var isVersionZero = _version == 0;

			for (var i = 0; i < n; i++)
			{
				_ratios[i] = new VdmxRatio(p, isVersionZero);
				p += 4;
			}

			_groups = new VdmxGroup[n];
			for (var i = 0; i < n; i++)
			{
				// The offset array follows the ratio records directly, so after the first loop p
				// already points at it.
				_groups[i] = new VdmxGroup(ph + BigEndian.ReadUInt16AsInt32(p));
				p += 2;
			}
		}

		internal void Write(FontWriter writer, List<TableRecord> tables)
		{
			var vdmx = new TableRecord() { Tag = TableTag.VDMX, Offset = writer.Position };
			var header = writer.Position;
			int numRatios = _numRatios;
			// Reserves the six-byte header plus four bytes per ratio record and two per group
			// offset; each group reserves its own space later.
			writer.EnsureCapacityAhead(numRatios * 6 + 6);
			writer.WriteUInt16(_version);
			writer.WriteInt16(numRatios);
			writer.WriteInt16(numRatios);
			for (var i = 0; i < numRatios; i++)
			{
				var r = _ratios[i];
				var ratio = 0u;
				// Turns the stored character set back into the one-byte field: 1 for the sets a
				// nonzero byte produced when reading, 0 otherwise.
				if (r.CharSet == StrokeJoin.DEFAULT_CHARSET || r.CharSet == StrokeJoin.SYMBOL_CHARSET)
					ratio = 1;
				// Packs charset, x ratio, y start and y end into one 32-bit value, most
				// significant first; charset 1 with ratios 1, 1, 1 gives 0x01010101.
				ratio = ((((ratio << 8) | r.XRatio) << 8) | r.YStartRatio) << 8 | r.YEndRatio;
				writer.WriteUInt32(ratio);
			}

			var tablepositionPos = writer.Position;
			var posGroupOffset = new int[numRatios];
			// Skips the offset array, because its values are not known until each group's position
			// has been recorded.
			writer.Position += (numRatios << 1);
			for (var i = 0; i < numRatios; i++)
			{
				posGroupOffset[i] = writer.Position;
				var g = _groups[i];
				var recs = g.Entries.Length;
				// Reserves four header bytes plus six bytes per entry.
				writer.EnsureCapacityAhead(recs * 6 + 4);
				writer.WriteInt16(recs);
				writer.WriteByte(g.StartSize);
				writer.WriteByte(g.EndSize);
				for (var j = 0; j < recs; j++)
				{
					var group = g.Entries[j];
					writer.WriteUInt16(group.PixelHeight);
					writer.WriteShort(group.MaxHeight);
					writer.WriteShort(group.MinHeight);
				}
			}

			var lastPos = writer.Position;
			// Seeks back to fill the offset array; each offset is measured from the table header
			// and written as 16 bits.
			writer.Position = tablepositionPos;
			for (var i = 0; i < numRatios; i++)
			{
				writer.WriteInt16(posGroupOffset[i] - header);
			}

			// Restores the end position so the length covers the groups and later tables do not
			// overwrite them.
			writer.Position = lastPos;
			vdmx.Length = writer.Position - vdmx.Offset;
			tables.Add(vdmx);
			writer.PadToFourBytes();
		}

		/// <summary>
		/// 获取VDMX比率记录的数量。
		/// </summary>
		public int RecordCount
		{
			get { return _numRatios; }
		}

		/// <summary>
		/// 获取VDMX组合比率。
		/// </summary>
		public VdmxRatio[] Ratios { get { return _ratios; } }

		/// <summary>
		/// 获取VDMX记录组。
		/// </summary>
		public VdmxGroup[] Groups { get { return _groups; } }

		public class VdmxGroup
		{
			readonly VdmxEntry[] _records;

			readonly byte _bStartsz;

			readonly byte _bEndsz;

			/// <summary>
			/// Reads the record count and the start and end pixel sizes, then six-byte entries of
			/// pixel height, max y and min y.
			/// </summary>
			internal unsafe VdmxGroup(byte* p)
			{
				var numRecords = BigEndian.ReadUInt16AsInt32(p);
				_bStartsz = p[2];
				_bEndsz = p[3];
				p += 4;

				var records = new VdmxEntry[numRecords];
				for (var i = 0; i < numRecords; i++)
				{
					var yPelHeight = BigEndian.ReadUInt16BigEndian(p);
					var yMax = BigEndian.ReadInt16(p + 2);
					var yMin = BigEndian.ReadInt16(p + 4);
					records[i] = new VdmxEntry(yPelHeight, yMax, yMin);
					p += 6;
				}

				_records = records;
			}

			/// <summary>
			/// 获取说明VDMX记录的数组。
			/// </summary>
			public VdmxEntry[] Entries
			{
				get
				{
					return _records;
				}
			}

			/// <summary>
			/// 获取此组记录覆盖的起始像素高度。
			/// </summary>
			public byte StartSize
			{
				get { return _bStartsz; }
			}

			/// <summary>
			/// 获取此组记录覆盖的结束像素高度。
			/// </summary>
			public byte EndSize
			{
				get { return _bEndsz; }
			}
		}

		/// <summary>
		/// 此类型用于描述VDMX表中的比率。
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public struct VdmxRatio
		{
			readonly StrokeJoin _charSet;

			readonly byte _xRatio;

			readonly byte _yStartRatio;

			readonly byte _yEndRatio;

			internal unsafe VdmxRatio(byte* p, bool isV0)
			{
				// A zero byte maps to ANSI in version 0 and OEM otherwise; any nonzero byte maps
				// to DEFAULT in version 0 and SYMBOL otherwise.
				if (*p == 0)
					_charSet = isV0 ? StrokeJoin.ANSI_CHARSET : StrokeJoin.OEM_CHARSET;
				else
					_charSet = isV0 ? StrokeJoin.DEFAULT_CHARSET : StrokeJoin.SYMBOL_CHARSET;
				_xRatio = p[1];
				_yStartRatio = p[2];
				_yEndRatio = p[3];
			}

			public StrokeJoin CharSet
			{
				get { return _charSet; }
			}

			public byte XRatio
			{
				get { return _xRatio; }
			}

			public byte YStartRatio
			{
				get { return _yStartRatio; }
			}

			public byte YEndRatio
			{
				get { return _yEndRatio; }
			}
		}

		/// <summary>
		/// 这个结构用于填充VDMX表记录
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 2)]
		public struct VdmxEntry
		{
			readonly ushort _yPelHeight;

			readonly short _yMax;

			readonly short _yMin;
			internal VdmxEntry(ushort yPelHeight, short yMax, short yMin)
			{
				_yPelHeight = yPelHeight;
				_yMax = yMax;
				_yMin = yMin;
			}

			/// <summary>
			/// 获取此记录对应的像素高度。
			/// </summary>
			public ushort PixelHeight
			{
				get { return _yPelHeight; }
			}

			/// <summary>
			/// 获取特定像素高度下字形的最大极端点y坐标。
			/// </summary>
			public short MaxHeight
			{
				get { return _yMax; }
			}

			/// <summary>
			/// 获取特定像素高度下字形的最小极端点y坐标。
			/// </summary>
			public short MinHeight
			{
				get { return _yMin; }
			}
		}
	}
}
