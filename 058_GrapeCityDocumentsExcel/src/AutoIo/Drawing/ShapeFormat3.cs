/*
 * Groups fill, line and effect data for a shape as three plain fields. ShapeProperties3 creates
 * one on the first write to its Fill, Line or Effect and forwards those properties here. Each
 * getter returns null until its own setter runs.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class ShapeFormat3
    {
        private FillData2 fill;
        private LineData2 line;

        private EffectData effect;

        public FillData2 Fill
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

        public LineData2 Line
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

        public EffectData Effect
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
