/*
 * Holds the header values shared by the EMF+ graphics objects parsed from an object record: the
 * object type, the data size read before the body, and the stream position where that body starts.
 * Subclasses supply Render. ToString builds a debug line from these values, with the address shown
 * in hex.
 */
using System;
using System.Globalization;

namespace DataDynamics.GDI.Metafiles.Records {
    internal abstract class EmfPlusGraphicsObjectBase {
        #region fields

        private EmfPlusObjectType _objectType;
        private Int32 _dataSize;
        private Int64 _position;

        #endregion fields

        #region method abstract

        public abstract void Render(IRenderDevice renderDevice);

        #endregion method abstract

        #region ctor

        /// <summary>
        /// Callers pass the reader's stream position before they read any body bytes, so Position
        /// marks where the object data begins.
        /// </summary>
        protected EmfPlusGraphicsObjectBase(EmfPlusObjectType objectType, int dataSize, long position) {
            _objectType = objectType;
            _dataSize = dataSize;
            _position = position;
        }

        #endregion ctor

        #region property

        public virtual EmfPlusObjectType ObjectType => _objectType;

        public virtual Int32 DataSize => _dataSize;

        public virtual Int64 Position => _position;

        #endregion property

        #region Debugging

        public override string ToString() {
            return CreateDebugString();
        }

        protected string CreateDebugString() {
            // The size shown is DataSize minus 8; for example, DataSize 20 gives "12".
            return CreateDebugString(Convert.ToString(DataSize - 8));
        }

        protected string CreateDebugString(String extraData) {
            // Position is printed as lowercase hex padded to four digits, so an image object at
            // position 26 with DataSize 20 gives "0x001a: ObjectTypeImage (12)".
            return String.Format(CultureInfo.InvariantCulture, "0x{1:x4}: {0} ({2})", ObjectType, Position, extraData);
        }

        #endregion Debugging
    }
}
