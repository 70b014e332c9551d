/*
 * Reads an EMF+ metafile image body into a byte array and replays it as a nested metafile when
 * rendered. The constructor checks the declared length and metafile type against dataSize. If
 * either check fails, it treats the whole remaining body as raw data. It then consumes any
 * trailing padding, so the reader ends at the object's end.
 */
using System;
using System.IO;

namespace DataDynamics.GDI.Metafiles.Records {
    internal sealed class EmfPlusMetafile : EmfPlusImageBase {
        #region fields

        private readonly EmfPlusMetafileDataType _metafileDataType;
        private readonly byte[] _metafileData;

        #endregion fields

        #region ctor

        public EmfPlusMetafile(System.IO.BinaryReader reader, EmfPlusImageDataType imageType, int dataSize)
            : base(imageType, dataSize, reader.BaseStream.Position) {
            if (imageType != EmfPlusImageDataType.ImageDataTypeMetafile)
                throw new System.ArgumentOutOfRangeException("imageType");
            _metafileDataType = (EmfPlusMetafileDataType)reader.ReadUInt32();
            int size = reader.ReadInt32();
            // 16 counts the version and image type words read by EmfPlusImage plus the metafile
            // type and size words read here.
            int bytesRead = 16;
            // Example: dataSize 100 with size 80 passes, since 16 + 80 <= 100, and leaves 4
            // padding bytes. A size of 200, or an undefined metafile type, falls back to reading
            // 92 bytes starting back at the metafile type word, with no padding.
            if (size + bytesRead > dataSize || !Enum.IsDefined(typeof(EmfPlusMetafileDataType), _metafileDataType)) {
                // invalid image block.
                size = dataSize - 8;
                // reset the stream position
                reader.BaseStream.Position -= (8);
                bytesRead = 8;
            }
            _metafileData = reader.ReadBytes(size);
            int padding = dataSize - bytesRead - size;
            if (padding > 0)
                reader.ReadBytes(padding);
        }

        #endregion ctor

        #region property

        public EmfPlusMetafileDataType MetafileDataType => _metafileDataType;

        public byte[] MetafileData => _metafileData;

        #endregion property

        #region method override

        public override void Render(IRenderDevice renderDevice) {
            // WMF data and undefined types are stored but never drawn.
            if ((_metafileDataType == EmfPlusMetafileDataType.MetafileDataTypeWmf) ||
                (_metafileDataType == EmfPlusMetafileDataType.MetafileDataTypeWmfPlaceable) ||
                !System.Enum.IsDefined(typeof(EmfPlusMetafileDataType), _metafileDataType))
                return;

            // A separate reader over the stored bytes lets the nested metafile be parsed without
            // moving the outer stream.
            System.IO.BinaryReader dreamReader = new System.IO.BinaryReader(new MemoryStream(_metafileData));

            // The handle table and the drawing context are saved before and restored after the
            // nested render. This way, objects and state created by the nested metafile do not
            // replace the outer metafile's.
            renderDevice.SaveHandleTable();
            renderDevice.SaveContext();
            MetafileReader.Render(dreamReader, renderDevice, 0f, 0f, null, true);
            renderDevice.RestoreHandleTable();
            renderDevice.RestoreContext(-1);
        }

        #endregion method override
    }
}
