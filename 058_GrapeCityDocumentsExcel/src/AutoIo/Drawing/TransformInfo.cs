/*
 * Holds one IntegerValue. ShapeTransform2 creates one on the first write to Position and forwards
 * that property to it.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class TransformInfo
    {
        private IntegerValue transform;

        public IntegerValue Transform
        {
            get
            {
                return this.transform;
            }
            set
            {
                this.transform = value;
            }
        }
    }
}
