/*
 * Parses an EMF+ object record found inside a GDI comment and keeps the graphics object it
 * defines. The constructor splits recordFlags into a continuation bit, an object type and an
 * object ID, then reads the object's data size. It builds an image object or a raw generic object
 * from the body, then skips any bytes left before the record's end. Render passes straight through
 * to the stored object.
 */
using System.IO;
using System.Globalization;

namespace DataDynamics.GDI.Metafiles.Records {
    internal sealed class EmfPlusObject : EmfPlusRecordBase {
        #region fields

        private bool _isContinues;
        private EmfPlusObjectType _objectType;
        private int _objectID;
        private EmfPlusGraphicsObjectBase _object;

        #endregion fields

        #region ctor

        /// <summary>
        /// Reads and initializes the Emf record.
        /// ASSUMPTION: the stream is by default little endian
        /// </summary>
        /// <param name="reader">The reader to read from.</param>
        /// <param name="recordType">EmfPlus record type (it is always EmfPlusRecordType.EmfPlusObject )</param>
        /// <param name="recordFlags">EmfPlusRecordFlags for the record.</param>
        /// <param name="recordSize">Size of the record in bytes.</param>
        public EmfPlusObject(BinaryReader reader, EmfPlusRecordType recordType, ushort recordFlags, uint recordSize) : base(recordType, recordFlags, recordSize, reader.BaseStream.Position) {
            if (recordType != EmfPlusRecordType.EmfPlusObject)
                throw new System.ArgumentOutOfRangeException("recordType");
            // Flags example: 0x8502 gives IsContinues true, object type 5 and object ID 2.
            _isContinues = ((recordFlags & 0x8000) != 0);
            _objectType = (EmfPlusObjectType)((recordFlags >> 8) & 0x7F);
            _objectID = (recordFlags & 0xFF);
            // EmfPlusImage and its image readers size their reads from this dataSize, and
            // GeneralEmfPlusGraphicsObject reads exactly that many bytes.
            int dataSize = reader.ReadInt32();
            if (_objectType == EmfPlusObjectType.ObjectTypeImage) {
                _object = new EmfPlusImage(reader, _objectType, dataSize);
            } else {
                _object = new GeneralEmfPlusGraphicsObject(reader, _objectType, dataSize);
            }
            // 12 is the 8-byte header read by GdiComment plus the 4-byte data size word; for
            // example, RecordSize 40 with dataSize 24 leaves 4 bytes to skip.
            int required = (int)RecordSize - 12 - dataSize;
            if (required > 0)
                reader.ReadBytes(required);
        }

        #endregion ctor

        #region property

        public EmfPlusObjectType ObjectType => _objectType;

        public int ObjectID => _objectID;

        public bool IsContinues => _isContinues;
        #endregion property

        #region Debugging

        public override string ToString() {
            // The size shown leaves out the 8-byte record header.
            return string.Format(CultureInfo.InvariantCulture, "{0} ({1}) Object:[{2}]", RecordType, RecordSize - 8, _objectType);
        }

        #endregion Debugging

        #region method override

        public override void Render(IRenderDevice device) {
            _object.Render(device);
        }

        #endregion method override
    }
}
