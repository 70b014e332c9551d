/*
 * Stores the seven shape slots that CategoryAxisModel forwards to. That model allocates one
 * instance on the first shape write and reads through it afterwards. Every field is a plain slot
 * that starts as null, with no checks on assignment.
 */
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using GrapeCity.Documents.Excel.AutoIo;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class CategoryAxisShapeData
    {
        private RefText frame;
        private ChartTitleTextHolder fill;
        private ChartOutlineHolder layout;
        /// <summary>
        /// Position and Alignment have the same type but are independent fields.
        /// </summary>
        private ChartShadowHolder position;
        private ChartShadowHolder alignment;
        /// <summary>
        /// Border and Frame are both RefText and are likewise kept apart.
        /// </summary>
        private RefText border;
        private ExtensionList format;

        public RefText Frame { get { return this.frame; } set { this.frame = value; } }

        public ChartTitleTextHolder Fill { get { return this.fill; } set { this.fill = value; } }

        public ChartOutlineHolder Layout { get { return this.layout; } set { this.layout = value; } }

        public ChartShadowHolder Position { get { return this.position; } set { this.position = value; } }

        public ChartShadowHolder Alignment { get { return this.alignment; } set { this.alignment = value; } }

        public RefText Border { get { return this.border; } set { this.border = value; } }

        public ExtensionList Format { get { return this.format; } set { this.format = value; } }

    }
}
