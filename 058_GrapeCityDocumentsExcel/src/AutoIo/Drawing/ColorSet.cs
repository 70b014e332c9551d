/*
 * Holds three independent PercentValue slots, Fill, Line and Effect, each null until set.
 * ShapeStyle creates one on the first write to its Fill, Line or Effect property and forwards all
 * three here.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class ColorSet
    {
        /// <summary>
        /// No slot is derived from another, so each must be set on its own.
        /// </summary>
        private PercentValue fill;

        private PercentValue line;

        private PercentValue effect;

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

        public PercentValue Effect
        {
            get
            {
                return this.effect;
            }
            set
            {
                this.effect = value;
            }
        }
    }
}
