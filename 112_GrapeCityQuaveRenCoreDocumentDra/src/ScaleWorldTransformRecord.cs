/*
 * Reads an EMF+ scale-world-transform record and applies it to the device as a single scale
 * factor, either replacing or multiplying the current scale.
 */
using System;
using System.Globalization;
using System.IO;
using GrapeCity.Documents.Metafile.Emf.EmfPlus;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
	internal sealed class ScaleWorldTransformRecord : EmfPlusRecordBase
	{
		private readonly bool _isMultiply;
		private readonly float _sx;
		private readonly float _sy;
		private readonly float _scale;

		public ScaleWorldTransformRecord(BinaryReader reader, EmfPlusRecordType recordType,
			ushort recordFlags, uint recordSize) :
			base(recordType, recordFlags, recordSize, reader.BaseStream.Position)
		{
			if (recordType != EmfPlusRecordType.EmfPlusScaleWorldTransform)
				throw new ArgumentOutOfRangeException("recordType");
			_isMultiply = (recordFlags & 0x2000) != 0;
			// Four bytes are skipped before the two factors.
			reader.ReadInt32();
			_sx = reader.ReadSingle();
			_sy = reader.ReadSingle();
			// The scale is the ratio of the two factors, so sx 2 and sy 4 give 0.5. The device
			// receives only this ratio, while ToString still shows both factors.
			_scale = _sx / _sy;
		}

		public override void Render(RenderDevice device)
		{
			if (_isMultiply)
				device.MultiplyScaleTransform(_scale);
			else
				device.SetScaleTransform(_scale);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0} ({1}) Scale:[{2}, {3}]", RecordType,
				RecordSize - 8, _sx, _sy);
		}
	}
}
