/*
 * Consumes an EMF+ image body of unknown type as raw bytes, so the stream stays in step with the
 * record; it draws nothing.
 */
using System.IO;

namespace DataDynamics.GDI.Metafiles.Records {
    internal sealed class EmfPlusUnknownImage : EmfPlusImageBase {
        #region fields

        private byte[] _data;

        #endregion fields

        #region ctor

        public EmfPlusUnknownImage(BinaryReader reader, EmfPlusImageDataType imageType, int dataSize)
            : base(imageType, dataSize, reader.BaseStream.Position) {
            if (imageType != EmfPlusImageDataType.ImageDataTypeUnknown)
                throw new System.ArgumentOutOfRangeException("imageType");
            // The 8 bytes already read by EmfPlusImage are subtracted; with dataSize 8 or less,
            // nothing is read and Data stays null.
            if (dataSize > 8)
                _data = reader.ReadBytes(dataSize - 8);
        }

        #endregion ctor

        public byte[] Data => _data;

        public override void Render(IRenderDevice renderDevice) {
        }
    }
}
