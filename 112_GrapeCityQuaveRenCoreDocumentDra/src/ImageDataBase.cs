/*
 * Base for the readers of EMF+ image payloads. It stores the image type, the declared size and the
 * stream offset, and formats them for ToString in the same way as the object and record bases.
 */
using System;
using System.Globalization;
using GrapeCity.Documents.Metafile.Emf.EmfPlus;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
	internal abstract class ImageDataBase
	{
		private readonly EmfPlusImageDataType _imageType;
		private readonly int _dataSize;
		private readonly int _position;

		public abstract void Render(RenderDevice renderDevice);

		public ImageDataBase(EmfPlusImageDataType imageType, int dataSize, long position)
		{
			_imageType = imageType;
			_dataSize = dataSize;
			_position = (int) position;
		}

		public EmfPlusImageDataType ImageType => _imageType;
		public int DataSize => _dataSize;
		public int Position => _position;

		public override string ToString()
		{
			return GetDescription();
		}

		protected string GetDescription()
		{
			// The printed size drops 8 header bytes, so a DataSize of 40 prints as 32.
			return FormatDescription(Convert.ToString(DataSize - 8));
		}

		protected string FormatDescription(string value)
		{
			return string.Format(CultureInfo.InvariantCulture, "0x{1:x4}: {0} ({2})", ImageType, Position, value);
		}
	}
}
