/*
 * Keeps the payload of an image whose type is Unknown as raw bytes and draws nothing.
 */
using System;
using System.IO;
using GrapeCity.Documents.Metafile.Emf.EmfPlus;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
	internal sealed class UnknownImageData : ImageDataBase
	{
		private readonly byte[] _data;

		public UnknownImageData(BinaryReader reader, EmfPlusImageDataType imageType, int dataSize) :
			base(imageType, dataSize, reader.BaseStream.Position)
		{
			if (imageType != EmfPlusImageDataType.ImageDataTypeUnknown)
				throw new ArgumentOutOfRangeException("imageType");

			// The 8 bytes of version and type already read are part of dataSize, so 24 reads 16;
			// at 8 or less Data stays null.
			if (dataSize > 8) _data = reader.ReadBytes(dataSize - 8);
		}

		public byte[] Data => _data;

		public override void Render(RenderDevice renderDevice)
		{
		}
	}
}
