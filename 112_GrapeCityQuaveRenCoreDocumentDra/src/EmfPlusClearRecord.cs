/*
 * Reads an EMF+ clear record and paints the whole device area with its color.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using GrapeCity.Documents.Metafile.Emf.EmfPlus;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
	internal sealed class EmfPlusClearRecord : EmfPlusRecordBase
	{
		private readonly Color _color;

		public EmfPlusClearRecord(BinaryReader reader, EmfPlusRecordType recordType, ushort recordFlags,
			uint recordSize) :
			base(recordType, recordFlags, recordSize, reader.BaseStream.Position)
		{
			if (recordType != EmfPlusRecordType.EmfPlusClear)
				throw new ArgumentOutOfRangeException("recordType");

			// skip 4 bytes
			reader.ReadInt32();

			// read ARGB
			int argb = reader.ReadInt32();

			// FromArgb takes the packed 32-bit value with alpha in the top byte, so 0x80FF0000
			// gives half-transparent red.
			_color = Color.FromArgb(argb);
		}

		public override void Render(RenderDevice device)
		{
			// The rectangle spans the device from the origin to its full Size.
			device.FillRectangle(new Rectangle(0, 0, device.Size.Width, device.Size.Height), _color);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0} ({1}) PaintColor:[{2}]", RecordType, RecordSize - 8,
				_color);
		}
	}
}
