/*
 * Parses an EMF+ image object header and hands the rest of its data to an ImageDataBase reader
 * chosen by the image type. Rendering is delegated to that reader. Metafile, Unknown and Bitmap
 * types have dedicated readers. Every other type falls back to RawImageData, so an unrecognised
 * type value still consumes its bytes.
 */
using System;
using System.Globalization;
using System.IO;
using GrapeCity.Documents.Metafile.Emf.EmfPlus;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
	internal sealed class EmfPlusImageObject : EmfPlusObjectBase
	{
		private readonly int _imageSignature;
		private readonly EmfPlusGraphicsVersion _graphicsVersion;
		private readonly EmfPlusImageDataType _imageType;

		private readonly ImageDataBase _imageData;

		public EmfPlusImageObject(BinaryReader reader, EmfPlusObjectType objectType, int dataSize) :
			base(objectType, dataSize, reader.BaseStream.Position)
		{
			if (objectType != EmfPlusObjectType.ObjectTypeImage)
				throw new ArgumentOutOfRangeException("objectType");

			uint version = reader.ReadUInt32();

			// The top 20 bits form the signature and the low 12 bits the graphics version; for
			// example, 0x12345678 gives 0x12345 and 0x678.
			_imageSignature = (int) (version >> 12);
			_graphicsVersion = (EmfPlusGraphicsVersion) (version & 0xFFF);
			_imageType = (EmfPlusImageDataType) reader.ReadUInt32();

			// dataSize is passed on unchanged, and each reader counts the 8 bytes read above as
			// part of it.
			switch (_imageType)
			{
				case EmfPlusImageDataType.ImageDataTypeMetafile:
					_imageData = new MetafileImageData(reader, _imageType, dataSize);
					break;
				case EmfPlusImageDataType.ImageDataTypeUnknown:
					_imageData = new UnknownImageData(reader, _imageType, dataSize);
					break;
				case EmfPlusImageDataType.ImageDataTypeBitmap:
					_imageData = new BitmapImageData(reader, _imageType, dataSize);
					break;
				default:
					_imageData = new RawImageData(reader, _imageType, dataSize);
					break;
			}
		}

		public int MetafileSignature => _imageSignature;
		public EmfPlusGraphicsVersion GraphicsVersion => _graphicsVersion;
		public EmfPlusImageDataType Type => _imageType;

		public override void Render(RenderDevice renderDevice)
		{
			if (_imageData != null)
				_imageData.Render(renderDevice);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0} ({1}) Image:{2}", ObjectType, DataSize, _imageType);
		}
	}
}
