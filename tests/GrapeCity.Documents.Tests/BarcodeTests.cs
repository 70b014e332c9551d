using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using GrapeCity.Documents.Barcode;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Text;
using Font = GrapeCity.Documents.Text.Font;
using Xunit;
using ZXing;
using ZXing.Common;

namespace GrapeCity.Documents.Tests
{
    public class BarcodeTests
    {
        private const string FontFile = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";

        private static IxmeZo NewBarcode(CodeType codeType, string text)
        {
            var barcode = new IxmeZo { CodeType = codeType, Text = text };
            barcode.TextFormat = new TextFormat { Font = Font.FromFile(FontFile), FontSize = 10 };
            return barcode;
        }

        // One graphics a drawing: unlicensed, the library allows ten in a process.
        private static GcBitmap Draw(IxmeZo barcode)
        {
            var bitmap = new GcBitmap(600, 600, true);
            try
            {
                using (var g = bitmap.CreateGraphics(Color.White))
                {
                    g.Renderer.Aliased = true;
                    var size = g.MeasureBarcode(barcode);
                    g.DrawBarcode(barcode, new RectangleF(new PointF((600 - size.Width) / 2, (600 - size.Height) / 2), size));
                }
                return bitmap;
            }
            catch
            {
                bitmap.Dispose();
                throw;
            }
        }

        // Reads the drawn image back with ZXing's reader, on a white margin (the quiet zone).
        private static Result Decode(GcBitmap bitmap, BarcodeFormat format)
        {
            const int margin = 20;
            int width = bitmap.PixelWidth + 2 * margin, height = bitmap.PixelHeight + 2 * margin;
            var luminance = new byte[width * height];
            for (int i = 0; i < luminance.Length; i++)
                luminance[i] = 255;
            for (int y = 0; y < bitmap.PixelHeight; y++)
                for (int x = 0; x < bitmap.PixelWidth; x++)
                    luminance[(y + margin) * width + x + margin] = (byte)((bitmap[x, y] >> 8) & 0xFF);
            var source = new RGBLuminanceSource(luminance, width, height, RGBLuminanceSource.BitmapFormat.Gray8);
            var hints = new Dictionary<DecodeHintType, object>
            {
                { DecodeHintType.POSSIBLE_FORMATS, new List<BarcodeFormat> { format } },
                { DecodeHintType.TRY_HARDER, true },
            };
            return new MultiFormatReader().decode(new BinaryBitmap(new HybridBinarizer(source)), hints);
        }

        // Job: draw a code into an image (MeasureBarcode and DrawBarcode on a bitmap's graphics,
        // through the renderer and the engine) and read the value back from the pixels.
        // IxmeZo.ToGcBitmap applies the placeholder key its code holds, which the licence check
        // refuses, so the image is drawn as its callers draw on their own graphics.
        [Theory]
        [InlineData(CodeType.QRCode, BarcodeFormat.QR_CODE, "https://example.org/doc?id=42")]
        [InlineData(CodeType.QRCode, BarcodeFormat.QR_CODE, "ORDER 2026-0042/LOT:7")]
        [InlineData(CodeType.QRCode, BarcodeFormat.QR_CODE, "4006381333931")]
        [InlineData(CodeType.Code_128auto, BarcodeFormat.CODE_128, "ORDER-2026-0042")]
        [InlineData(CodeType.DataMatrix, BarcodeFormat.DATA_MATRIX, "Lot 7 / 2026")]
        public void DrawAndReadBack(CodeType codeType, BarcodeFormat format, string text)
        {
            var barcode = NewBarcode(codeType, text);
            barcode.ScaleFactor = 2;
            using (var bitmap = Draw(barcode))
            {
                var result = Decode(bitmap, format);
                Assert.NotNull(result);
                Assert.Equal(text, result.Text);
            }
        }

        // A long value takes a QR version with version information and blocks of two lengths.
        [Fact]
        public void LongQRCodeReadsBack()
        {
            string text = string.Join(" ", Enumerable.Range(1, 50).Select(i => "item" + i));
            var barcode = NewBarcode(CodeType.QRCode, text);
            barcode.ScaleFactor = 2;
            using (var bitmap = Draw(barcode))
                Assert.Equal(text, Decode(bitmap, BarcodeFormat.QR_CODE).Text);
        }

        // Error paths: a value the symbology can't encode is refused with BadValue, and one longer
        // than the largest QR version holds with TooBigValue.
        [Theory]
        [InlineData(CodeType.EAN_13, "NOT DIGITS", 1, BarCodeException.EnumErrorCode.BadValue)]
        [InlineData(CodeType.QRCode, "0123456789", 800, BarCodeException.EnumErrorCode.TooBigValue)]
        public void InvalidValueForSymbologyIsRefused(CodeType codeType, string text, int repeat, BarCodeException.EnumErrorCode expected)
        {
            var barcode = NewBarcode(codeType, string.Concat(Enumerable.Repeat(text, repeat)));
            var ex = Assert.Throws<BarCodeException>(() => Draw(barcode));
            Assert.Equal(expected, ex.ErrorCode);
        }
    }
}
