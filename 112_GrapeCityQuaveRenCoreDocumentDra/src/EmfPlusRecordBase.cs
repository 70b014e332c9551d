/*
 * Base for parsed EMF+ records. It keeps the type, flags, declared size and the stream offset
 * captured before the payload, and each subclass reads its own payload and implements Render.
 */
using System;
using System.Globalization;
using GrapeCity.Documents.Metafile.Emf.EmfPlus;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
	internal abstract class EmfPlusRecordBase
	{
		private readonly EmfPlusRecordType _recordType;
		private readonly ushort _recordFlags;
		private readonly uint _recordSize;
		private readonly long _position;

		public abstract void Render(RenderDevice renderDevice);

		protected EmfPlusRecordBase(EmfPlusRecordType recordType, ushort recordFlags, uint recordSize, long position)
		{
			_recordType = recordType;
			_recordFlags = recordFlags;
			_recordSize = recordSize;
			_position = position;
		}

		protected long StreamPosition => _position;

		public EmfPlusRecordType RecordType => _recordType;
		public ushort RecordFlags => _recordFlags;
		public uint RecordSize => _recordSize;


		public override string ToString()
		{
			return GetDescription();
		}

		protected string GetDescription()
		{
			// The size minus 8 is shown as the payload length, so a 20-byte clear record starting
			// at 0x40 prints as 0x0040: EmfPlusClear (12).
			return FormatDescription(Convert.ToString(_recordSize - 8));
		}

		protected string FormatDescription(string value)
		{
			return string.Format(CultureInfo.InvariantCulture, "0x{1:x4}: {0} ({2})", _recordType, StreamPosition, value);
		}
	}
}
