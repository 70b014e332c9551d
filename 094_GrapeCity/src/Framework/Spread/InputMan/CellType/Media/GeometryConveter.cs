/*
 * Lets designers expand a geometry's properties, adding nothing to ExpandableObjectConverter.
 */
using System.ComponentModel;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Media
{
    internal class GeometryConveter : ExpandableObjectConverter
    {
        public GeometryConveter()
        {
        }
    }
}
