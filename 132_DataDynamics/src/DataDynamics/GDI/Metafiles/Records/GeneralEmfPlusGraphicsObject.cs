/*
 * Holds the body of any EMF+ object that is not an image as raw bytes. It consumes exactly
 * dataSize bytes so the enclosing record's padding skip lines up, and it draws nothing.
 */
using System.Globalization;
using System.IO;

namespace DataDynamics.GDI.Metafiles.Records {
    internal sealed class GeneralEmfPlusGraphicsObject : EmfPlusGraphicsObjectBase {
        #region fields

        private readonly byte[] _data;

        #endregion fields

        public GeneralEmfPlusGraphicsObject(BinaryReader reader, EmfPlusObjectType objectType, int dataSize) : base(objectType, dataSize, reader.BaseStream.Position) {
            // With dataSize zero or negative, nothing is read and Data stays null.
            if (dataSize > 0)
                _data = reader.ReadBytes(dataSize);
        }

        public byte[] Data => _data;

        public override string ToString() {
            // The asterisks mark objects kept only as raw data.
            return string.Format(CultureInfo.InvariantCulture, "***{0} ({1})***", ObjectType, DataSize);
        }

        public override void Render(IRenderDevice renderDevice) {
        }
    }
}
