/*
 * Renders a grid barcode through a BarcodeMatrix. The constructor and the Encoding setter pass it
 * the symbol type and text encoding, and Validate hands it the prepared text and calls its a().
 * DrawBarcode then reads the boolean grid from f() and fills one rectangle for each true cell.
 * MeasureContent reports only a height and leaves the width at zero.
 */
using System;
using System.Drawing;
using System.Text;
using GrapeCity.Documents.Barcode;

namespace GrapeCity.Documents.DataMatrix
{
    internal class MatrixBarcodeRenderer : BarCodeRendererBase
    {
        private readonly BarcodeMatrix matrix;

        public MatrixBarcodeRenderer(int symbolType)
        {
            matrix = new BarcodeMatrix();
            matrix.w = symbolType;
            matrix.y = base.Encoding;
        }

        public override Encoding Encoding
        {
            get
            {
                return base.Encoding;
            }
            set
            {
                base.Encoding = value;
                // Re-copied so the matrix does not keep the previous encoding after a change.
                matrix.y = base.Encoding;
            }
        }

        public override bool IsFixedSize => true;

        protected override string EncodeText(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                return text.Replace("\r", "").Replace('\n', '\u2000');
            }
            return text;
        }

        protected override void Validate()
        {
            base.Validate();
            matrix.z = EncodeText(Text);
            matrix.a();
        }

        protected override void Unsupported()
        {
            throw new NotSupportedException();
        }

        protected override SizeF MeasureContent()
        {
            // Module size is BarHeight rescaled by TargetResolution/Resolution unless Resolution
            // is -1, then floored at 1. The height is that size times matrix.x*2, and ScaleFactor
            // (-1 meaning unset) is raised to at least it. With BarHeight 3, Resolution -1 and
            // matrix.x 10, the height is 3 * 20 = 60, giving (0, 60).
            int rowCount = matrix.x * 2;
            maximumWidth = BarHeight;
            if (Resolution != -1)
            {
                maximumWidth = maximumWidth * TargetResolution / Resolution;
            }
            if (maximumWidth < 1.0)
            {
                maximumWidth = 1.0;
            }
            double minHeight = maximumWidth * rowCount;
            if (ScaleFactor == -1.0)
            {
                ScaleFactor = minHeight;
            }
            if (ScaleFactor < minHeight)
            {
                ScaleFactor = minHeight;
            }
            return new SizeF(0f, (int)ScaleFactor);
        }

        protected override void DrawBarcode(IDrawingDevice device, Color color)
        {
            double left = 0.0;
            double top = 0.0;
            // Each row is twice as tall as a module is wide, and x starts one module in from the
            // left edge.
            double rowHeight = ScalePercent(BarHeight * 2.0);
            bool[,] modules = matrix.f();
            for (int row = 0; row < matrix.x; row++)
            {
                double x = left + ScalePercent(BarHeight);
                int columnCount = matrix.e();
                for (int column = 0; column < columnCount; column++)
                {
                    if (modules[row, column])
                    {
                        DrawRectangle(device, color, x, top, x + ScalePercent(BarHeight), top + rowHeight);
                    }
                    x += ScalePercent(BarHeight);
                }
                // The row step matches the rectangle height.
                top += rowHeight;
            }
        }
    }
}
