/*
 * Holds the three shape slots that SeriesAxisModel forwards to: two ChartShadowHolder gridline
 * fields and an ExtensionList. That model allocates one instance on the first shape write.
 */
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using GrapeCity.Documents.Excel.AutoIo;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class SeriesAxisShapeData
    {
        private ChartShadowHolder majorGridlines;
        private ChartShadowHolder minorGridlines;
        private ExtensionList format;

        public ChartShadowHolder MajorGridlines { get { return this.majorGridlines; } set { this.majorGridlines = value; } }

        public ChartShadowHolder MinorGridlines { get { return this.minorGridlines; } set { this.minorGridlines = value; } }

        public ExtensionList Format { get { return this.format; } set { this.format = value; } }

    }
}
