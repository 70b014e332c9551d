/*
 * Encodes Value into a Micro QR module matrix and draws it as filled squares. PrepareValue passes
 * the version, error level, mask and the character set named by EncodingCodePage to the encoder,
 * then stores the resulting matrix. ComputeModules, ComputeBarcodeSize and DrawBarcode all read
 * that matrix, so PrepareValue must run before any of them. ComputeModules sets the module width,
 * ComputeBarcodeSize derives the module height from it, and DrawBarcode places modules using both.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using com.google.zxing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	#pragma warning disable 1591
	
	internal class MicroQRCodeEngine : BarcodeBase
	{
		public MicroQRCodeErrorLevel ErrorLevel = MicroQRCodeErrorLevel.L;
		public MicroQRCodeMask Mask = MicroQRCodeMask.Auto;
        public MicroQRVersion Version = MicroQRVersion.Auto;
        private const double MinModuleSize = 250.0;
        private CodeMatrix matrix;
        public int EncodingCodePage;

        protected override void ComputeModules()
        {
			int length = matrix.Array.Length;

            // Module width never drops below MinModuleSize. When ClipSize.Width is positive, the
            // width grows to fill the clip: for example, 15 rows with a clip width of 6000 give
            // 400.
            InnerModuleSize = Math.Max(InnerModuleSize, MinModuleSize);

            if (DpiX != -1)
            {
                ApplyDpiScaling();
            }

            if (ClipSize.Width > 0)
            {
				double l = length;
				InnerModuleSize = Math.Max(ClipSize.Width / l, InnerModuleSize);
			}
		}

		protected override SizeF ComputeBarcodeSize()
        {
            int length = matrix.Array.Length;
            BarHeight = InnerModuleSize;

            if (DpiX != -1)
            {
                // Corrects for non-square pixels: for example, a width of 400 at DpiX 96 and DpiY
                // 192 gives a height of 800. Heights under 1 are raised to 1.
                BarHeight = BarHeight * DpiY / DpiX;
            }

            if (BarHeight < 1)
            {
                BarHeight = 1;
            }

            NominalBarWidth = length * InnerModuleSize;

            // The row count is used as both the column count and the row count, and both sides are
            // truncated to whole units.
            return new SizeF((float)(int)NominalBarWidth, (float)(int)(length * BarHeight));
        }

        protected override void PrepareValue()
        {
            base.PrepareValue();

            Hashtable dic = new Hashtable { 
				{ EncodeHintType.MICROQRCODE_VERSION, Version },
                { EncodeHintType.ERROR_CORRECTION, ErrorLevel },
                { EncodeHintType.CHARACTER_SET, System.Text.Encoding.GetEncoding(EncodingCodePage).WebName },
                { EncodeHintType.MASK, Mask }
            };

            MicroQRCodeEncoder encoder = new MicroQRCodeEncoder();
            matrix = encoder.encode(Value, dic);
        }

        protected override void DrawBarcode(IDrawingDevice dc)
        {
			int length = matrix.Array.Length;
            double vY = 0.0;
            for (int y = 0; y < length; y += 1)
            {
                double x = 0.0;
                for (int i = 0; i < length; i++)
                {
					// Only cells equal to 1 are painted, but every cell still advances x by one
					// module width.
					if (matrix.Array[y][i] == 1)
	                {
	                    DrawBar(dc, x, vY, x + InnerModuleSize, vY + BarHeight);
	                }

					x += InnerModuleSize;
                }
                vY += BarHeight;
            }
        }
    }
	
	#pragma warning restore 1591
}
