/*
 * Holds a row and column pair that names a cell in a grid. As a struct it is copied on assignment,
 * and both fields default to zero.
 */
using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Core.Resources;

using Other = GrapeCity.QuaveRen.Chart.Core.Resources;
using GrapeCity.QuaveRen.Chart.Core.Drawing;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal struct GridCell
    {
        #region members

        public int Row;
        public int Column;

        #endregion
    }
}
