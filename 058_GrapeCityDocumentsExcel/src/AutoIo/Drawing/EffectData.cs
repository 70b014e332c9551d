/*
 * Holds a single PercentValue named Color. ShapeFormat3 stores one as its Effect, and
 * ShapeProperties3 forwards its Effect property there.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class EffectData
    {
        private PercentValue color;

        public PercentValue Color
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
    }
}
