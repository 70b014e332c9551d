/*
 * Fallback holder for image types with no dedicated reader. It keeps the payload after the 8
 * header bytes and draws nothing.
 */
using System.IO;
using GrapeCity.Documents.Metafile.Emf.EmfPlus;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
	internal sealed class RawImageData : ImageDataBase
	{
		private readonly byte[] _data;

		public RawImageData(BinaryReader reader, EmfPlusImageDataType imageType, int dataSize) :
			base(imageType, dataSize, reader.BaseStream.Position)
		{
			if (dataSize > 8) _data = reader.ReadBytes(dataSize - 8);
		}

		public byte[] Data => _data;

		public override void Render(RenderDevice renderDevice)
		{
		}
	}
}
