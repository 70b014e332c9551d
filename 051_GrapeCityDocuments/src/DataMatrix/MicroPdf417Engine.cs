/*
 * Renders a MicroPDF417 symbol through the shared barcode renderer base. Validate copies the
 * public settings, the encoding and the prepared text into the encoder and calls its ac method.
 * SetModuleWidth, Measure2 and DrawBarcode then size and paint a boolean grid whose row count is
 * encoder.aq and whose column count is encoder.l(). Measure2 stores the row height and vertical
 * unit that DrawBarcode later reads.
 */
using System;
using System.Drawing;
using GrapeCity.Documents.Barcode;

namespace GrapeCity.Documents.DataMatrix
{
    internal class MicroPdf417Engine : BarCodeRendererBase
    {
        EncoderBase encoder;

        double rowHeight;

        public MicroPDF417SymbolVersion Version;

        public MicroPDF417SymbolCompactionMode CompactionMode;

        public int SegmentIndex;

        public int SegmentCount;

        public int FileId;

        public string FileName = string.Empty;

        public EncoderBase.EncodingMode Mode;

        public MicroPdf417Engine()
        {
            encoder = new EncoderBase();
            encoder.l_ = Encoding;
        }

        double GetColumnCount()
        {
            // Adds two to encoder.l(), the per-row cell count that DrawBarcode walks; Measure2
            // subtracts the two again when it computes the width.
            return encoder.l() + 2;
        }


        protected override void SetModuleWidth()
        {
            var cc = GetColumnCount();
            BarHeight = 191;
            if (Resolution != -1)
                ApplyDpiScaling();

            double cd;
            double ce = MinimumSize.Width;
            if (ce < 0)
                ce = 0;

            // Without a requested width the module width stays at the base value. Otherwise it is
            // the requested width divided by cc, so 2000 with cc 10 gives 200. A negative width is
            // clamped to 0 first, so it ends at the base value after the floor below.
            if (MinimumSize.Width != -1)
                cd = (ce * 10d / cc) / 10d;
            else
                cd = BarHeight;
            if (cd < BarHeight)
            {
                cd = BarHeight;
            }

            BarHeight = cd;
            return;
        }

        protected override SizeF Measure2()
        {
            var cc = GetColumnCount();

            minimumWidth = (cc - 2d) * BarHeight;
            double ce = minimumWidth;

            maximumWidth = BarHeight;

            if (Resolution != -1)
                maximumWidth = maximumWidth * TargetResolution / Resolution;
            maximumWidth = maximumWidth < 1d ? 1d : maximumWidth;


            // One row spans two vertical units; the measured height adds four more units, two
            // above the grid and two below.
            rowHeight = ScalePercent(maximumWidth * 2d);

            var cd = encoder.aq * (maximumWidth * 2d) + (4 * maximumWidth);
            return new SizeF((float)ce.AwayFromZero(), (float)cd.AwayFromZero());
        }

        protected override void DrawBarcode(IDrawingDevice a, System.Drawing.Color b)
        {
            double cc = 0d;
            // Drawing starts two units down, leaving the top margin that Measure2 counted.
            double cd = maximumWidth * 2d;

            var bf = this.encoder.a();

            for (int i = 0; i < encoder.aq; i++)
            {
                double cg = cc;
                for (int j = 0, cj = encoder.l(); j < cj; j++)
                {
                    if (bf[i, j])
                        DrawRectangle(a, b, cg, cd, cg + ScalePercent(BarHeight), cd + this.rowHeight);
                    cg += ScalePercent(BarHeight);
                }

                cd += this.rowHeight;
            }
            return;
        }

        protected override void Validate()
        {
            base.Validate();
            encoder.av = SegmentCount;
            encoder.au = SegmentIndex;
            encoder.aw = FileId;
            encoder.ax = FileName;

            encoder.ay = EncoderBase.EncodingMode.a;

            encoder.@as = Version;
            encoder.at = CompactionMode;
            encoder.l_ = base.Encoding;


            encoder.m_ = EncodeText(Text);


            encoder.ac();
            return;
        }

        protected override string EncodeText(string a)
        {
            if (string.IsNullOrEmpty(a))
                return a;

            // Null or empty text is returned unchanged. Otherwise carriage returns are dropped and
            // each line feed becomes U+2000.
            return a.Replace("\r", "").Replace('\n', '\u2000');
        }

        public override bool IsFixedSize => true;

        public override System.Text.Encoding Encoding {
            get => base.Encoding;
            set {
                base.Encoding = value;
                // Keeps the encoder's copy in step, so an encoding set after construction also
                // reaches it.
                encoder.l_ = base.Encoding;
            }
        }


    }
}
