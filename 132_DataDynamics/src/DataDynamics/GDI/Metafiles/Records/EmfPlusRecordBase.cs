using System;
using System.Globalization;

namespace DataDynamics.GDI.Metafiles.Records {
    /// <summary>
    /// Base type for all other Emf Plus records.
    /// </summary>
    internal abstract class EmfPlusRecordBase {
        #region fields

        private readonly EmfPlusRecordType _recordType;
        private readonly ushort _recordFlags;
        private readonly uint _recordSize;
        private readonly long _position;

        #endregion fields

        #region ctor

        /// <summary>
        /// Base initializer of the Emf Plus record.
        /// </summary>
        /// <param name="recordType">EmfRecordType for the record.</param>
        /// <param name="recordFlags">Flags of the record.</param>
        /// <param name="recordSize">Size of the record in bytes.</param>
        /// <param name="position">Position of the record in the stream.</param>
        protected EmfPlusRecordBase(EmfPlusRecordType recordType, ushort recordFlags, uint recordSize, long position) {
            _recordType = recordType;
            _recordFlags = recordFlags;
            _recordSize = recordSize;
            _position = position;
        }

        #endregion ctor

        #region property

        protected long Position => _position;

        public virtual EmfPlusRecordType RecordType => _recordType;

        public virtual UInt16 RecordFlags => _recordFlags;

        public virtual UInt32 RecordSize => _recordSize;

        #endregion property

        #region method // abstract

        public abstract void Render(IRenderDevice renderDevice);

        #endregion method // abstract

        #region Debugging

        /// <summary>
        /// Hex edit string.
        /// </summary>
        public override string ToString() {
            return CreateDebugString();
        }

        protected string CreateDebugString() {
            return CreateDebugString(Convert.ToString(RecordSize - 8));
        }

        protected string CreateDebugString(String extraData) {
            return String.Format(CultureInfo.InvariantCulture, "0x{1:x4}: {0} ({2})", RecordType, Position, extraData);
        }

        #endregion Debugging
    }
}
