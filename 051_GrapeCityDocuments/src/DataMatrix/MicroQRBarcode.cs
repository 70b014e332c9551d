/*
 * Renders a Micro QR symbol as a grid of filled squares. Validate encodes Text into a
 * MicroQRMatrix, passing the version, error level, code page and mask options. Until Validate
 * runs, matrix stays null, so the other overrides depend on it having been called first.
 * UpdateModuleSize and CalculateSize fix the module width (BarHeight) and module height
 * (maximumWidth). DrawBarcode then reuses both values to place each dark module.
 */
using System.Collections;
using System.Drawing;
using System.Text;
using GrapeCity.Documents.Barcode;
using GrapeCity.Documents.Imaging;

namespace GrapeCity.Documents.DataMatrix
{
    internal class MicroQRBarcode : BarCodeRendererBase
    {
        // Minimal unit to draw module - dilate symbol extra
        private const double MinimumModuleSize = 250;
        /// <summary>
        /// BarHeight serves as the width of one square module and is raised to at least 250. A
        /// positive MinimumSize.Width then forces length times BarHeight to reach it: for example,
        /// width 4000 over 11 modules gives at least about 363.6.
        /// </summary>
        protected override void UpdateModuleSize()
        {
            double length = this.matrix.Modules.Length;
            this.BarHeight = System.Math.Max(this.BarHeight, MinimumModuleSize);
            if (this.Resolution != -1)
            {
                this.ApplyDpiScaling();
            }
            if (this.MinimumSize.Width > 0)
            {
                this.BarHeight = System.Math.Max(this.MinimumSize.Width / length, this.BarHeight);
            }
        }

        private MicroQRMatrix matrix;
        /// <summary>
        /// Module height starts from BarHeight, is rescaled by TargetResolution over Resolution
        /// when a resolution is set, and is never below 1. The size is both products truncated to
        /// int; for example, 11 modules at 300 gives width 3300.
        /// </summary>
        protected override SizeF CalculateSize()
        {
            double length = this.matrix.Modules.Length;
            maximumWidth = this.BarHeight;
            if (this.Resolution != -1)
            {
                maximumWidth = maximumWidth * TargetResolution / this.Resolution;
            }
            if (maximumWidth < 1)
            {
                maximumWidth = 1;
            }
            minimumWidth = length * this.BarHeight;
            return new SizeF((float)(int)minimumWidth, (float)(int)(length * maximumWidth));
        }

        protected override void Validate()
        {
            base.Validate();
            // Options reach the encoder in a Hashtable whose TextAlignment2 keys tag the version,
            // error level, the code page's web encoding name and the mask.
            this.matrix = (new MicroQREncoder()).Encode(this.Text, new
                Hashtable { { TextAlignment2.Center, this.Version }, { TextAlignment2.None, this.ErrorLevel }, {
                    TextAlignment2.Left,
                    Encoding.GetEncoding(this.CodePage).WebName
                }, { TextAlignment2.Right, this.Mask } });
        }

        protected override void DrawBarcode(IDrawingDevice a, Color b)
        {
            int length = this.matrix.Modules.Length;
            double y = 0;
            int row = 0;
            while (row < length)
            {
                double x = 0;
                int column = 0;
                while (column < length)
                {
                    // Only modules equal to 1 are drawn, so any other value leaves the background
                    // showing. x and y advance by one module width and height per step.
                    if (this.matrix.Modules[row][column] == 1)
                    {
                        this.DrawRectangle(a, b, x, y, x + this.BarHeight, y + maximumWidth);
                    }
                    column++;
                    x = x + this.BarHeight;
                }
                row++;
                y = y + maximumWidth;
            }
        }

        public MicroQRCodeErrorLevel ErrorLevel = MicroQRCodeErrorLevel.L;
        public MicroQRCodeMask Mask = MicroQRCodeMask.Auto;
        public MicroQRVersion Version = MicroQRVersion.Auto;
        public int CodePage;
    }
}
