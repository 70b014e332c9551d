/*
 * Builds shape properties for chart styles: CreateSpPr makes a base instance with its effects
 * array set to null, and CreateNoFillShapeProperties starts from that base, then assigns an empty
 * brush and no pen.
 */
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
    public partial class ChartStyle
    {
        #region helper functions

        internal static ShapeProperties CreateSpPr()
        {
            ShapeProperties spPr = new ShapeProperties(false);
            spPr._effects._innerArray = null;
            return spPr;
        }


        private static ShapeProperties CreateNoFillShapeProperties()
        {
            ShapeProperties spPr = CreateSpPr();
            spPr._fill = Brush.Empty;
            spPr._lineProperties = Pen.NoPen;
            return spPr;
        }

        #endregion
    }
}
