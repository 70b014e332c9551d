using System.Drawing;
using Color = System.Drawing.Color;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Win;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    /// <summary>SpreadWindowGraphics.CreateDrawingSurface: 154 shapes painted on a GDI+ Graphics (the ribbon's gallery previews).</summary>
    public class DrawingSurfaceTests
    {
        static Bitmap PaintEllipse(bool showColor, bool flip = false)
        {
            var bitmap = new Bitmap(60, 60);
            using (var spread = new RalraNo(LegacyBehaviors.None))
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                var workbook = (Workbook)spread.AsWorkbook();
                var shape = (Shape)((IWorksheet)workbook.ActiveSheet).Shapes.AddShape(flip ? AutoShapeType.RightTriangle : AutoShapeType.Ellipse, 0, 0, 40, 40);
                ((IShape)shape).Fill.ForeColor.ARGB = unchecked((int)0xFFFF0000);
                ((IShape)shape).Line.Visible = false;
                if (flip)
                    shape.HorizontalFlip = true;
                var graphics = new SpreadWindowGraphics(g, 0);
                var surface = graphics.CreateDrawingSurface(workbook);
                surface.ShowColor = showColor;
                // The rectangle is given by its edges.
                shape.Paint(workbook, surface, new GrapeCity.Drawing.Rectangle(10, 10, 50, 50));
                graphics.Dispose();
            }
            return bitmap;
        }

        [Fact]
        public void Ellipse_IsFilledWithinItsOutline()
        {
            using (var bitmap = PaintEllipse(true))
            {
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(30, 30).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(12, 12).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(55, 30).ToArgb());
            }
        }

        [Fact]
        public void ShapeText_IsDrawnInTheShape()
        {
            using (var bitmap = new Bitmap(120, 80))
            using (var spread = new RalraNo(LegacyBehaviors.None))
            using (var g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                var workbook = (Workbook)spread.AsWorkbook();
                var shape = (Shape)((IWorksheet)workbook.ActiveSheet).Shapes.AddShape(AutoShapeType.Rectangle, 0, 0, 100, 60);
                // The default theme holds no style fills or lines: the shape shows only its text.
                ((IShape)shape).TextFrame.TextRange.Text = "Hello";
                ((IShape)shape).TextFrame.TextRange.Font.Fill.ForeColor.ARGB = unchecked((int)0xFF000000);
                var graphics = new SpreadWindowGraphics(g, 0);
                shape.Paint(workbook, graphics.CreateDrawingSurface(workbook), new GrapeCity.Drawing.Rectangle(0, 0, 100, 60));
                graphics.Dispose();
                int dark = 0;
                for (int x = 0; x < 100; x++)
                    for (int y = 0; y < 60; y++)
                        if (bitmap.GetPixel(x, y).R < 128)
                            dark++;
                Assert.True(dark > 10, dark.ToString());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(110, 70).ToArgb());
            }
        }

        [Fact]
        public void WithoutColor_TheFillIsGrey()
        {
            using (var bitmap = PaintEllipse(false))
            {
                var c = bitmap.GetPixel(30, 30);
                Assert.True(c.R == c.G && c.G == c.B && c.R < 255, c.ToString());
            }
        }

        [Fact]
        public void FlippedTriangle_HasItsRightAngleOnTheRight()
        {
            // The right triangle's right angle is at the bottom left (its upright side on the left); flipped
            // horizontally it is on the right: a quarter down, the triangle is a quarter of the width wide.
            using (var bitmap = PaintEllipse(true, true))
            {
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(45, 20).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(15, 20).ToArgb());
            }
        }
    }
}
