/*
 * Holds the image data type, data size and start position common to the EMF+ image variants, and
 * builds the same hex-addressed debug text as the graphics object base. Subclasses read their own
 * bytes in their constructors and implement Render.
 */
using System;
using System.Globalization;

namespace DataDynamics.GDI.Metafiles.Records {
    internal abstract class EmfPlusImageBase {
        #region fields

        private EmfPlusImageDataType _imageType;
        private Int32 _dataSize;
        private Int32 _position;

        #endregion fields

        #region constructor

        public EmfPlusImageBase(EmfPlusImageDataType imageType, int dataSize, long position) {
            _imageType = imageType;
            _dataSize = dataSize;
            // The long stream position is kept as an Int32 here, unlike the long kept by
            // EmfPlusGraphicsObjectBase.
            _position = (int)position;
        }

        #endregion constructor

        #region property

        public EmfPlusImageDataType ImageType => _imageType;

        public Int32 DataSize => _dataSize;

        public Int32 Position => _position;

        #endregion property

        #region method // absctract

        public abstract void Render(IRenderDevice renderDevice);

        #endregion method // absctract

        #region debugging

        public override string ToString() {
            return CreateDebugString();
        }

        protected string CreateDebugString() {
            // The size shown subtracts the 8 bytes of version and type words that EmfPlusImage
            // reads before the image body.
            return CreateDebugString(Convert.ToString(DataSize - 8));
        }

        protected string CreateDebugString(String extraData) {
            return String.Format(CultureInfo.InvariantCulture, "0x{1:x4}: {0} ({2})", ImageType, Position, extraData);
        }

        #endregion debugging
    }
}
