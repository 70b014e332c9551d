/*
 * Parses the body of an EMF+ image object and hands the rest to one image class, chosen by the
 * image's data type. The constructor reads a packed 32-bit version word and then a type word. It
 * then builds an unknown, metafile, bitmap or generic image, which consumes the remaining bytes
 * using the same dataSize. Render forwards to that image.
 */
using System.IO;
using System.Globalization;

namespace DataDynamics.GDI.Metafiles.Records {
    internal sealed class EmfPlusImage : EmfPlusGraphicsObjectBase {
        #region fields

        private int _metafileSignature;
        private EmfPlusGraphicsVersion _graphicsVersion;
        private EmfPlusImageDataType _type;
        private EmfPlusImageBase _image;

        #endregion fields

        #region ctor

        /// <summary>
        /// Reads and initializes the Emf record.
        /// ASSUMPTION: the stream is by default little endian
        /// </summary>
        /// <param name="reader">The reader to read from.</param>
        /// <param name="objectType">Emf+ Object Type</param>
        /// <param name="dataSize">DataSize</param>
        public EmfPlusImage(BinaryReader reader, EmfPlusObjectType objectType, int dataSize)
            : base(objectType, dataSize, reader.BaseStream.Position) {
            // Only image objects are accepted; EmfPlusObject makes the same type test before it
            // constructs this class.
            if (objectType != EmfPlusObjectType.ObjectTypeImage)
                throw new System.ArgumentOutOfRangeException("objectType");
            uint data = reader.ReadUInt32();
            // The high 20 bits hold the signature and the low 12 bits hold the version; for
            // example, 0x12345678 gives signature 0x12345 and version 0x678.
            _metafileSignature = (int)((data >> 12) & 0xFFFFF);
            _graphicsVersion = (EmfPlusGraphicsVersion)(data & 0x00000FFF);
            // These two words are the 8 bytes that EmfPlusUnknownImage and EmfPlusMetafile
            // subtract from dataSize when they size their own data.
            _type = (EmfPlusImageDataType)reader.ReadUInt32();
            switch (_type) {
                case EmfPlusImageDataType.ImageDataTypeUnknown:
                    _image = new EmfPlusUnknownImage(reader, _type, dataSize);
                    break;
                case EmfPlusImageDataType.ImageDataTypeMetafile:
                    _image = new EmfPlusMetafile(reader, _type, dataSize);
                    break;
                case EmfPlusImageDataType.ImageDataTypeBitmap:
                    _image = new EmfPlusBitmap(reader, _type, dataSize);
                    break;
                // These named metafile variants, and any type value not matched above, all go to
                // the generic image reader.
                case EmfPlusImageDataType.ImageDataTypeMetafile_WMF:
                case EmfPlusImageDataType.ImageDataTypeMetafile_EMF:
                case EmfPlusImageDataType.ImageDataTypeMetafile_EMFPlus:
                case EmfPlusImageDataType.ImageDataTypeMetafile_EMF_Earlier:
                default:
                    _image = new GenericEmfPlusImage(reader, _type, dataSize);
                    break;
            }
        }

        #endregion ctor

        #region property

        public int MetafileSignature => _metafileSignature;

        public EmfPlusGraphicsVersion GraphicsVersion => _graphicsVersion;

        public EmfPlusImageDataType Type => _type;

        #endregion property

        #region debugging

        /// <summary>
        /// Unlike the base debug string, this shows the full DataSize and the image type, with no
        /// stream address.
        /// </summary>
        public override string ToString() {
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1}) Image:{2}", ObjectType, DataSize, _type);
        }

        #endregion debugging

        #region method override

        /// <summary>
        /// Drawing is delegated entirely to the image chosen in the constructor.
        /// </summary>
        public override void Render(IRenderDevice renderDevice) {
            if (_image != null)
                _image.Render(renderDevice);
        }

        #endregion method override
    }
}
