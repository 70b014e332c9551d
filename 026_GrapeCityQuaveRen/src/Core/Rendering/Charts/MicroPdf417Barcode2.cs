/*
 * Turns a value into a MicroPDF417 symbol by driving a MicroPdf417Encoder2 through the BarcodeBase
 * flow. PrepareValue copies the public symbol settings and the cleaned value into the encoder and
 * encodes. ComputeModules and ComputeBarcodeSize then size modules and rows from the encoder's
 * column and row counts, and DrawBarcode paints the encoder's boolean matrix row by row. Sizing
 * and drawing read the encoder's encoded state, so they rely on PrepareValue having run first.
 */
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using System.Drawing;
using System.Text;
using System;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class MicroPdf417Barcode2 : BarcodeBase
    {
        private MicroPdf417Encoder2 encoder;
        private double rowHeight;

        public MicroPDF417SymbolVersion SymbolVersion;

		public MicroPDF417SymbolCompactionMode CompactionMode;

        public string OptionInformation = string.Empty;

        public int SegmentIndex;
        public int SegmentCount;

        public int FileID;

        public MicroPdf417Encoder2.Linkage LinkageStatus;

        public MicroPdf417Barcode2()
        {
            encoder = new MicroPdf417Encoder2();
            // Starts the encoder on the same encoding as the base class; the Encoding setter keeps
            // them matched afterwards.
            encoder.Encoding = base.Encoding;
        }
        private double GetTotalColumnModules()
        {
            // The two extra modules are one-module margins on the left and right, matching the 2 *
            // InnerModuleSize added to the width in ComputeBarcodeSize.
            return encoder.GetColumnModules() + 2;
        }
        protected override void ComputeModules()
        {
            double value = GetTotalColumnModules();
            double b = value;
            InnerModuleSize = 191;
            if (DpiX != -1)
            {
                ApplyDpiScaling();
            }

            double unit = ClipSize.Width;
            if (unit < 0)
            {
                unit = 0;
            }

            // With a clip width set, the module is that width divided by the total columns (unit *
            // 10 / b / 10 equals unit / b). For example, width 1000 over 20 columns gives 50. A
            // negative width counts as 0.
            double value1 = ClipSize.Width != -1 ? unit * 10d / b / 10 : InnerModuleSize;
            // Keeps the larger of the clip-derived and default or DPI-scaled size, so a clip width
            // can only enlarge modules.
            if (value1 >= InnerModuleSize)
            {
                InnerModuleSize = value1;
            }
            else
            {
                InnerModuleSize = InnerModuleSize;
            }
        }
        protected override System.Drawing.SizeF ComputeBarcodeSize()
        {
            double um = GetTotalColumnModules();
            this.NominalBarWidth = (um - 2) * InnerModuleSize;
            double xx = this.NominalBarWidth + InnerModuleSize * 2;
            this.BarHeight = InnerModuleSize;
            if (DpiX != -1)
            {
                // Scales by DpiY / DpiX so modules keep the same physical height and width on
                // devices with unequal resolutions.
                this.BarHeight = this.BarHeight * DpiY / DpiX;
            }

            if (this.BarHeight < 1)
            {
                this.BarHeight = 1;
            }

            this.rowHeight = ApplyBarRatio(this.BarHeight * 2);
            // Each row takes two bar heights, plus two bar heights above and two below. For
            // example, 10 rows with BarHeight 3 gives 10 * 6 + 12 = 72.
            double yy = encoder.SymbolRow * BarHeight * 2d + 4 * BarHeight;
            return new SizeF((int)xx, (int)yy);
        }
        protected override void DrawBarcode(IDrawingDevice dc)
        {
            double x = 0;
            // Starts two bar heights down, leaving the top margin counted in ComputeBarcodeSize.
            double j = BarHeight * 2;
            bool[,] xx = encoder.DrawBar();
            for (int i = 0; i < encoder.SymbolRow; i++)
            {
                // Starts one module in, past the left margin.
                double xm = x + ApplyBarRatio(this.InnerModuleSize);
                int k = encoder.GetColumnModules();
                for (int jj = 0; jj < k; jj++)
                {
                    if (xx[i, jj] == true)
                    {
                        this.DrawBar(dc, xm, j, xm + ApplyBarRatio(this.InnerModuleSize), j + this.rowHeight);
                    }

                    xm += ApplyBarRatio(this.InnerModuleSize);
                }

                j += rowHeight;
            }
        }

        protected override void PrepareValue()
        {
            base.PrepareValue();
            encoder.SegmentCount = this.SegmentCount;
            encoder.SegmentIndex = this.SegmentIndex;
            this.encoder.FileID = this.FileID;
            this.encoder.OptionInformation = this.OptionInformation;
            this.encoder.LinkageStatus = this.LinkageStatus;
            this.encoder.SymbolVersion = this.SymbolVersion;
            this.encoder.CompactionMode = CompactionMode;
            encoder.Encoding = base.Encoding;
            encoder.Value = PreprocessValue(Value);
            encoder.Encode();
        }
        
        protected override string PreprocessValue(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return value.Replace("\r", "").Replace('\n', '\u2000');
            }

            return value;
        }

        public override bool HasFnc1Support => true;

        public override Encoding Encoding
        {
            get
            {
                return base.Encoding;
            }
            set
            {
                base.Encoding = value;
                // Passes the new encoding on to the encoder so the next Encode uses it.
                encoder.Encoding = base.Encoding;
            }
        }
    }
}
