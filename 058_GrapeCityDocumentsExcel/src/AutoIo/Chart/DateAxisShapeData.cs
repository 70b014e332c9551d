/*
 * Stores the eight shape slots that DateAxisModel forwards to. That model creates one instance on
 * the first shape write.
 */
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using GrapeCity.Documents.Excel.AutoIo;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class DateAxisShapeData
    {
        private RefText frame;
        private ChartOutlineHolder layout;
        /// <summary>
        /// The three ChartSubtitleHolder fields, position, border and fill, are independent. So are
        /// the two ChartGradientHolder fields, alignment and format.
        /// </summary>
        private ChartSubtitleHolder position;
        private ChartGradientHolder alignment;
        private ChartSubtitleHolder border;
        private ChartGradientHolder format;
        private ChartSubtitleHolder fill;
        /// <summary>
        /// The ExtensionList here backs the model's Outline property.
        /// </summary>
        private ExtensionList outline;

        public RefText Frame { get { return this.frame; } set { this.frame = value; } }

        public ChartOutlineHolder Layout { get { return this.layout; } set { this.layout = value; } }

        public ChartSubtitleHolder Position { get { return this.position; } set { this.position = value; } }

        public ChartGradientHolder Alignment { get { return this.alignment; } set { this.alignment = value; } }

        public ChartSubtitleHolder Border { get { return this.border; } set { this.border = value; } }

        public ChartGradientHolder Format { get { return this.format; } set { this.format = value; } }

        public ChartSubtitleHolder Fill { get { return this.fill; } set { this.fill = value; } }

        public ExtensionList Outline { get { return this.outline; } set { this.outline = value; } }

    }
}
