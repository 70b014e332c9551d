/*
 * Base for shape parts. Clone makes a shallow member-wise copy of the runtime type, which
 * GroupedShape, ShapeChart and ShapeConnector then deepen in their own Clone.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class ShapeBase3
    {
        // Methods
        public ShapeBase3 Clone()
        {
            return (ShapeBase3)base.MemberwiseClone();
        }
    }
}
