/*
 * Reads the fixed-layout vertical header into fields and writes it back as a 36-byte record,
 * optionally replacing the count of vertical metrics. The constructor and Write both use fixed
 * offsets, so the bytes between offsets 24 and 33 are not kept and are written back as zeros.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{
	internal unsafe class VerticalHeaderTable : TableBase
	{
		readonly int _version;

		readonly short _vertTypoAscender;

		readonly short _vertTypoDescender;

		readonly short _vertTypoLineGap;

		readonly short _advanceHeightMax;

		readonly short _minTop;

		readonly short _minBottom;

		readonly short _yMaxExtent;

		readonly short _caretSlopeRise;

		readonly short _caretSlopeRun;
		readonly short _caretOffset;
		readonly ushort _numberOfVMetrics;

		internal VerticalHeaderTable(byte* p)
		{
			_version = BigEndian.ReadInt32(p);
			_vertTypoAscender = BigEndian.ReadInt16(p + 4);
			_vertTypoDescender = BigEndian.ReadInt16(p + 6);
			_vertTypoLineGap = BigEndian.ReadInt16(p + 8);
			_advanceHeightMax = BigEndian.ReadInt16(p + 10);
			_minTop = BigEndian.ReadInt16(p + 12);
			_minBottom = BigEndian.ReadInt16(p + 14);
			_yMaxExtent = BigEndian.ReadInt16(p + 16);
			_caretSlopeRise = BigEndian.ReadInt16(p + 18);
			_caretSlopeRun = BigEndian.ReadInt16(p + 20);
			_caretOffset = BigEndian.ReadInt16(p + 22);
			// Skips the bytes at offsets 24 to 33; the metric count sits at offset 34, the last
			// field of the 36-byte header.
			_numberOfVMetrics = BigEndian.ReadUInt16BigEndian(p + 34);
		}

		internal void Write(FontWriter writer, List<TableRecord> tables, int nOfMetrics = -1)
		{
			var vhea = new TableRecord() { Tag = TableTag.vhea, Offset = writer.Position };
			// A four-byte version, ten 16-bit metrics, ten zero bytes and the 16-bit count add up
			// to 36 bytes.
			writer.EnsureCapacityAhead(36);
			writer.WriteInt32(_version);
			writer.WriteShort(_vertTypoAscender);
			writer.WriteShort(_vertTypoDescender);
			writer.WriteShort(_vertTypoLineGap);
			writer.WriteShort(_advanceHeightMax);
			writer.WriteShort(_minTop);
			writer.WriteShort(_minBottom);
			writer.WriteShort(_yMaxExtent);
			writer.WriteShort(_caretSlopeRise);
			writer.WriteShort(_caretSlopeRun);
			writer.WriteShort(_caretOffset);
			// These ten zero bytes fill offsets 24 to 33, which the constructor does not read.
			writer.WriteUInt32(0);
			writer.WriteUInt32(0);
			writer.WriteUInt16(0);
			// A negative nOfMetrics, the default, keeps the count read from the font; any other
			// value replaces it, for output whose vertical metrics count differs from the source.
			if (nOfMetrics < 0)
				writer.WriteUInt16(_numberOfVMetrics);
			else
				writer.WriteInt16(nOfMetrics);
			vhea.Length = writer.Position - vhea.Offset;
			tables.Add(vhea);
			writer.PadToFourBytes();
		}


		public int Version { get { return _version; } }
		public short Ascent
		{
			get { return _vertTypoAscender; }
		}

		public short Descent
		{
			get { return _vertTypoDescender; }
		}

		public short LineGap
		{
			get { return _vertTypoLineGap; }
		}

		public short AdvanceHeightMax
		{
			get { return _advanceHeightMax; }
		}

		public short MinTopSideBearing
		{
			get { return _minTop; }
		}

		public short MinBottomSideBearing
		{
			get { return _minBottom; }
		}

		public short YMaxExtent
		{
			get { return _yMaxExtent; }
		}

		public short CaretSlopeRise
		{
			get { return _caretSlopeRise; }
		}

		public short CaretSlopeRun
		{
			get { return _caretSlopeRun; }
		}

		public short CaretOffset
		{
			get { return _caretOffset; }
		}

		public ushort NumberOfVMetrics
		{
			get { return _numberOfVMetrics; }
		}
	}
}
