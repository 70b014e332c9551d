using System;
using System.IO;
using System.Drawing.Drawing2D;

namespace DataDynamics.GDI.Metafiles.Records
{
    /*
    typedef struct EmfPlusBitmap_
    {
        UINT32 Stride;					// Stride (scan width) of the bitmap data
        INT32 PixelFormat;				// Pixel format of the bitmap data.
        INT32 Type;						// Can only be PixelDataTypeBGRA,
                                        // indicating 32-bit pixels, 8 bits for alpha,
                                        // red, green, blue in that order from MSB to
                                        // LSB. Alpha bits are now used. GDI supports
                                        // transparent/translucent images now.
        UINT32 Width;					// Width of the image in pixels
        UINT32 Height;					// Height of the image in pixels
        BYTE BitmapData[];				// The raster data in BGRA format
    } EmfPlusBitmap;
    */

    internal sealed class EmfPlusBitmap : EmfPlusImageBase
    {
        private byte[] _data;

        public EmfPlusBitmap(BinaryReader reader, EmfPlusImageDataType imageType, int dataSize)
            : base(imageType, dataSize, reader.BaseStream.Position)
        {
            if (imageType != EmfPlusImageDataType.ImageDataTypeBitmap)
                throw new ArgumentOutOfRangeException("imageType");

            if (dataSize > 8)
            {
                _data = reader.ReadBytes(dataSize - 8);
            }
        }

        public byte[] Data { get { return _data; } }

        public override void Render(IRenderDevice renderDevice)
        {
        }
    }

}
