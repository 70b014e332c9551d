/*
 * Holds a Color IntegerValue plus Fill and Line PercentValue slots as plain fields, each null
 * until its own setter runs.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class ParagraphFormat
    {
        /// <summary>
        /// Color has the IntegerValue type that ShapeProperties3.Color and TransformInfo also use,
        /// while Fill and Line match ColorSet's types.
        /// </summary>
        private IntegerValue color;

        private PercentValue fill;

        private PercentValue line;

        public IntegerValue Color
        {
            get
            {
                return this.color;
            }
            set
            {
                this.color = value;
            }
        }

        public PercentValue Fill
        {
            get
            {
                return this.fill;
            }
            set
            {
                this.fill = value;
            }
        }

        public PercentValue Line
        {
            get
            {
                return this.line;
            }
            set
            {
                this.line = value;
            }
        }
    }
}
