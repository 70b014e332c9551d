/*
 * Reads an EMF+ object record: it decodes the flags, reads the object's data size, builds an image
 * object or a generic byte holder, and then discards any bytes left in the record. Render is
 * passed straight to the object.
 */
using System;
using System.Globalization;
using System.IO;
using GrapeCity.Documents.Metafile.Emf.EmfPlus;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
	internal sealed class EmfPlusObjectRecord : EmfPlusRecordBase
	{
		private readonly bool _isContinues;
		private readonly EmfPlusObjectType _objectType;
		private readonly int _objectId;
		private readonly EmfPlusObjectBase _object;

		public EmfPlusObjectRecord(BinaryReader reader, EmfPlusRecordType recordType, ushort recordFlags,
			uint recordSize) :
			base(recordType, recordFlags, recordSize, reader.BaseStream.Position)
		{
			if (recordType != EmfPlusRecordType.EmfPlusObject)
				throw new ArgumentOutOfRangeException("recordType");

			// 1ccc cccc oooo oooo
			_isContinues = (recordFlags & 0x8000) != 0;
			// Bit 15 marks a continued object, bits 8 to 14 hold the object type and bits 0 to 7
			// the id; flags 0x8205 give continued, type 2, id 5.
			_objectType = (EmfPlusObjectType) ((recordFlags >> 8) & 0x7F);
			_objectId = recordFlags & 0xFF;

			var dataSize = reader.ReadInt32();
			if (_objectType == EmfPlusObjectType.ObjectTypeImage)
			{
				_object = new EmfPlusImageObject(reader, _objectType, dataSize);
			}
			else
			{
				_object = new GenericObjectData(reader, _objectType, dataSize);
			}

			// Bytes the record declares beyond 12 plus the object data are read and dropped. For
			// example, recordSize 40 with dataSize 20 skips 8, and a zero or negative result skips
			// nothing.
			int skipDataSize = (int) recordSize - 12 - dataSize;
			if (skipDataSize > 0)
			{
				reader.ReadBytes(skipDataSize);
			}
		}

		public EmfPlusObjectType ObjectType => _objectType;
		public int ObjectID => _objectId;
		public bool IsContinues => _isContinues;

		public override void Render(RenderDevice device)
		{
			_object.Render(device);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0} ({1}) Object:[{2}]", RecordType, RecordSize - 8,
				_objectType);
		}
	}
}
