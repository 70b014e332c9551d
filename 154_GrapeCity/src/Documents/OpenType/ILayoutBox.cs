using System.Drawing;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.OpenType
{
    internal interface ILayoutBox
    {
        ILayoutBox Copy(LayoutAnalyzer.PropertyBag2 map);

        Quadrilateral GetQuadrilateral();

        RectangleF GetBounds();

        int GetMinOffset();
    }
}
