using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using GrapeCity.Documents.Imaging.Windows;
using Font = GrapeCity.Documents.Text.Font;
using Xunit;

namespace GrapeCity.Documents.Tests
{
    /// <summary>060's WIC imaging: images loaded into GcWicBitmap, transformed, converted and saved,
    /// and drawn on through its Direct2D graphics.</summary>
    public class WicBitmapTests
    {
        private static byte[] Png(Bitmap bitmap)
        {
            using (var ms = new MemoryStream())
            {
                bitmap.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        private static Color PixelOfPng(MemoryStream png, int x, int y)
        {
            png.Position = 0;
            using (var saved = new Bitmap(png))
                return saved.GetPixel(x, y);
        }

        [Fact]
        public void Load_RotateConvertAndSave_KeepsThePixelsWhereTheTransformPutsThem()
        {
            byte[] data;
            using (var source = new Bitmap(4, 2))
            {
                using (var g = Graphics.FromImage(source))
                    g.Clear(Color.Blue);
                source.SetPixel(0, 0, Color.Red);
                data = Png(source);
            }

            using (var wic = new GcWicBitmap(data))
            using (var rotated = wic.Transform(new FlipRotator(WicTransformOptions.Rotate90), new FormatConverter(WicPixelFormat.Format24bppBGR)))
            using (var png = new MemoryStream())
            {
                Assert.Equal(WicPixelFormat.Format32bppPBGRA, wic.PixelFormat);
                Assert.Equal(new[] { 2, 4 }, new[] { rotated.PixelWidth, rotated.PixelHeight });
                Assert.Equal(WicPixelFormat.Format24bppBGR, rotated.PixelFormat);

                // ICO has no encoder.
                Assert.Throws<ArgumentException>(() => rotated.Save(png, WicContainerFormat.Ico));
                rotated.SaveAsPng(png);
                // Turned clockwise, the top-left corner goes to the top-right.
                Assert.Equal(Color.Red.ToArgb(), PixelOfPng(png, 1, 0).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), PixelOfPng(png, 0, 0).ToArgb());
            }
        }

        [Fact]
        public void CreateGraphics_FillsAndWritesOnTheRenderTarget_AndTheSavedImageShowsIt()
        {
            using (var wic = new GcWicBitmap(120, 60, true))
            using (var png = new MemoryStream())
            {
                using (var g = wic.CreateGraphics(Color.White))
                {
                    // One graphics at a time, and no saving while it is open.
                    // (The messages are the keys of the message resource, which the code base doesn't hold.)
                    Assert.Equal("TooManyGraphics", Assert.Throws<Exception>(() => wic.CreateGraphics()).Message);
                    Assert.Equal("GraphicsExists", Assert.Throws<Exception>(() => wic.SaveAsPng(new MemoryStream())).Message);
                    g.FillRectangle(new RectangleF(0, 0, 10, 10), Color.Red);
                    // Glyph runs of the font, 60 DIPs high from (60, 0).
                    g.DrawString("l", Font.FromFile(FontFile), 60, Color.Black, new PointF(60, 0));
                }

                wic.SaveAsPng(png);
                png.Position = 0;
                using (var saved = new Bitmap(png))
                {
                    Assert.Equal(Color.Red.ToArgb(), saved.GetPixel(5, 5).ToArgb());
                    Assert.Equal(Color.White.ToArgb(), saved.GetPixel(40, 30).ToArgb());
                    int dark = 0;
                    for (int x = 60; x < 120; x++)
                        for (int y = 0; y < 60; y++)
                            dark += saved.GetPixel(x, y).R < 64 ? 1 : 0;
                    // The stem of the "l" is about 5 by 45 DIPs.
                    Assert.InRange(dark, 100, 600);
                }
            }
        }

        private const string FontFile = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
    }
}
