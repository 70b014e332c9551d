/*
 * Reads an embedded metafile from an EMF+ image. For types other than WMF, it replays the metafile
 * on the same render device between a save and a restore of the handle table and context.
 */
using System;
using System.IO;
using GrapeCity.Documents.Metafile.Emf.EmfPlus;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
	internal sealed class MetafileImageData : ImageDataBase
	{
		private readonly EmfPlusMetafileDataType _metafileDataType;
		private readonly byte[] _metafileData;

		public MetafileImageData(BinaryReader reader, EmfPlusImageDataType imageType, int dataSize) :
			base(imageType, dataSize, reader.BaseStream.Position)
		{
			if (imageType != EmfPlusImageDataType.ImageDataTypeMetafile)
				throw new ArgumentOutOfRangeException("imageType");

			_metafileDataType = (EmfPlusMetafileDataType) reader.ReadUInt32();
			int metafileDataSize = reader.ReadInt32();
			// The 16 covers the 8 bytes read by EmfPlusImageObject plus the type and size fields
			// read here.
			int header = 16;
			if (metafileDataSize + header > dataSize ||
			    !Enum.IsDefined(typeof(EmfPlusMetafileDataType), _metafileDataType))
			{
				// If the declared size overruns dataSize or the type is undefined, the two fields
				// are treated as unread and everything after the first 8 bytes becomes metafile
				// data. For example, dataSize 100 with a declared 90 gives 106 > 100, so 92 bytes
				// are read.
				metafileDataSize = (int) dataSize - 8;
				reader.BaseStream.Position -= 8;
				header = 8;
			}

			_metafileData = reader.ReadBytes(metafileDataSize);

			int skipDataSize = (int) dataSize - header - metafileDataSize;
			if (skipDataSize > 0)
			{
				reader.ReadBytes(skipDataSize);
			}
		}

		public EmfPlusMetafileDataType MetafileDataType => _metafileDataType;
		public byte[] MetafileData => _metafileData;

		public override void Render(RenderDevice renderDevice)
		{
			if (_metafileDataType == EmfPlusMetafileDataType.MetafileDataTypeWmfPlaceable ||
			    _metafileDataType == EmfPlusMetafileDataType.MetafileDataTypeWmf
			    || !Enum.IsDefined(typeof(EmfPlusMetafileDataType), _metafileDataType))
				return;

			var reader = new BinaryReader(new MemoryStream(_metafileData));

			// Saving before the nested replay and restoring after it keeps handles and state set
			// by the embedded records out of the outer metafile.
			renderDevice.SaveHandleTable();
			renderDevice.SaveContext();

			EmfRenderer.Render(reader, renderDevice, null, true);

			renderDevice.RestoreHandleTable();
			renderDevice.RestoreContext(-1);
		}
	}
}
