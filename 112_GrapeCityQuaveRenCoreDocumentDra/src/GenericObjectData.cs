/*
 * Keeps the data of any non-image EMF+ object as raw bytes; Render draws nothing.
 */
using System.IO;
using GrapeCity.Documents.Metafile.Emf.EmfPlus;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
	internal sealed class GenericObjectData : EmfPlusObjectBase
	{
		private readonly byte[] _data;

		public GenericObjectData(BinaryReader reader, EmfPlusObjectType objectType, int dataSize) :
			base(objectType, dataSize, reader.BaseStream.Position)
		{
			// Unlike the image readers, this reads all dataSize bytes; Data stays null when
			// dataSize is zero or less.
			if (dataSize > 0)
			{
				_data = reader.ReadBytes(dataSize);
			}
		}

		public byte[] Data => _data;

		public override void Render(RenderDevice renderDevice)
		{
		}
	}
}
