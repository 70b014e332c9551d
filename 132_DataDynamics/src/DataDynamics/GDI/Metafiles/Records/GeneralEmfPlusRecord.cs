/*
 * Keeps any EMF+ record that has no dedicated parser as raw bytes, so GdiComment can move past it
 * to the next record; it draws nothing.
 */
using System.IO;
using System.Globalization;

namespace DataDynamics.GDI.Metafiles.Records {
    internal sealed class GeneralEmfPlusRecord : EmfPlusRecordBase {
        #region fields

        private readonly byte[] _data;

        #endregion fields

        #region ctor

        public GeneralEmfPlusRecord(System.IO.BinaryReader reader, EmfPlusRecordType recordType, ushort recordFlags, uint recordSize) : base(recordType, recordFlags, recordSize, reader.BaseStream.Position) {
            // The body length is RecordSize minus the 8-byte header already read; for example,
            // RecordSize 20 reads 12 bytes.
            if (RecordSize - 8 > 0)
                _data = reader.ReadBytes((int)RecordSize - 8);
        }

        #endregion ctor

        public byte[] Data => _data;

        public override string ToString() {
            // The asterisks mark records kept only as raw data.
            return string.Format(CultureInfo.InvariantCulture, "***{0} ({1})***", RecordType, RecordSize - 8);
        }

        public override void Render(IRenderDevice renderDevice) {
        }
    }
}
