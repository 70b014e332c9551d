/*
 * Base for EMF+ objects. It stores the object type, the declared data size and the stream offset
 * where the data starts, and builds a one-line description from them for ToString.
 */
using System;
using System.Globalization;
using GrapeCity.Documents.Metafile.Emf.EmfPlus;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
	internal abstract class EmfPlusObjectBase
	{
		private readonly EmfPlusObjectType _objectType;
		private readonly int _dataSize;
		private readonly long _position;

		public abstract void Render(RenderDevice renderDevice);

		protected EmfPlusObjectBase(EmfPlusObjectType objectType, int dataSize, long position)
		{
			_objectType = objectType;
			_dataSize = dataSize;
			_position = position;
		}

		public EmfPlusObjectType ObjectType => _objectType;
		public int DataSize => _dataSize;
		public long Position => _position;

		public override string ToString()
		{
			return GetDataDescription();
		}

		protected string GetDataDescription()
		{
			return FormatDescription(Convert.ToString(_dataSize - 8));
		}

		protected string FormatDescription(string value)
		{
			// The offset is printed first; for example, an image object at position 0x20 with
			// dataSize 24 prints as 0x0020: ObjectTypeImage (16).
			return string.Format(CultureInfo.InvariantCulture, "0x{1:x4}: {0} ({2})", _objectType, _position, value);
		}
	}
}
