/*
 * Keeps the payload of a bitmap-typed EMF+ image as raw bytes; Render draws nothing.
 */
using System;
using System.IO;
using GrapeCity.Documents.Metafile.Emf.EmfPlus;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
	internal sealed class BitmapImageData : ImageDataBase
	{
		private readonly byte[] _data;

		public BitmapImageData(BinaryReader reader, EmfPlusImageDataType imageType, int dataSize) :
			base(imageType, dataSize, reader.BaseStream.Position)
		{
			if (imageType != EmfPlusImageDataType.ImageDataTypeBitmap)
				throw new ArgumentOutOfRangeException("imageType");

			// dataSize counts the 8 bytes of version and type already read by EmfPlusImageObject,
			// so 40 reads 32; at 8 or less Data stays null.
			if (dataSize > 8) _data = reader.ReadBytes(dataSize - 8);
		}

		public byte[] Data => _data;

		public override void Render(RenderDevice renderDevice)
		{
		}
	}
}
