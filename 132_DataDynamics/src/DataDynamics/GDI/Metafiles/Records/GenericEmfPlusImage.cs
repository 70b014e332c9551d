/*
 * Keeps an EMF+ image of a data type that has no dedicated decoder: the constructor stores the raw
 * bytes past an 8-byte lead-in, and Render draws nothing.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace DataDynamics.GDI.Metafiles.Records
{
    internal sealed class GenericEmfPlusImage : EmfPlusImageBase
    {
        #region Private Fields
        private byte[] _data;
        #endregion

        #region Constructors
        public GenericEmfPlusImage(System.IO.BinaryReader reader, EmfPlusImageDataType imageType, int dataSize)
            : base(imageType, dataSize, reader.BaseStream.Position)
        {
            // dataSize counts those 8 bytes, so a size of 20 reads 12 bytes, while a size of 8 or
            // less leaves Data null.
            if (dataSize > 8)
            {
                _data = reader.ReadBytes(dataSize - 8);
            }
        }
        #endregion

        #region Public Properties
        public byte[] Data
        {
            get
            {
                return _data;
            }
        }
        #endregion

        #region MetafileEntry Implementation
        public override void Render(IRenderDevice renderDevice)
        {
        }
        #endregion
    }
}
