/*
 * Holds the two rectangles produced by laying out a coordinate system, a logical plot rectangle
 * and the plot rectangle. Both are set once in the constructor, and private setters keep them from
 * being replaced afterwards. Null values are accepted without checks.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _CoordinateSystemLayoutResult : ICoordinateSystemLayoutResult
    {
        private IRectangle _plotLogicRectField;
        private IRectangle _plotRectField;
        public _CoordinateSystemLayoutResult(IRectangle plotLogicRect, IRectangle plotRect)
        {
            this._plotLogicRect = plotLogicRect;
            this._plotRect = plotRect;
        }
        public IRectangle _plotLogicRect
        {
            get
            {
                return this._plotLogicRectField;
            }

            private set
            {
                this._plotLogicRectField = value;
            }
        }

        public IRectangle _plotRect
        {
            get
            {
                return this._plotRectField;
            }

            private set
            {
                this._plotRectField = value;
            }
        }
    }
}
