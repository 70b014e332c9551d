/*
 * A data-point shape for box-and-whisker charts that also keeps the categorized index given at
 * construction. It stores the passed value, which defaults to NaN, and turns selection display
 * off.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    class BoxWhiskerDataPointShape : DataPointShape
    {
        private int _categorizedIndex;

        internal int CategorizedIndex
        {
            get { return _categorizedIndex; }
        }
        
        internal BoxWhiskerDataPointShape(ShapeProperties shapeProperties, AutoShapeType type, int chartIndex, int seriesIndex, int dataPointIndex, int catIndex, double value = double.NaN, ChartElement element = ChartElement.DataPoint)
            : base(shapeProperties, type, chartIndex, seriesIndex, dataPointIndex, element)
        {
            _categorizedIndex = catIndex;
            Value = value;
            ShowSelection = false;
        }
    }
}
