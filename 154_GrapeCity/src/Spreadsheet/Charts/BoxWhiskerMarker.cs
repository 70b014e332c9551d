/*
 * Supplies box-and-whisker shapes for chart data points. It subclasses Marker and overrides shape
 * creation, so each data point shape it produces is a BoxWhiskerDataPointShape.
 */
using GrapeCity.IO.Packaging;

using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Spreadsheet.Charts.Data;

namespace GrapeCity.Spreadsheet.Charts
{
    internal class BoxWhiskerMarker : Marker
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BoxWhiskerMarker"/> class.
        /// </summary>
        public BoxWhiskerMarker() { }

        /// <summary>
        /// Passes the marker style and shape properties straight to the base Marker constructor.
        /// </summary>
        public BoxWhiskerMarker(MarkerStyle symbol, ShapeProperties spPr) : base(symbol, spPr) { }
        #endregion

        internal override DataPointShape CreateDataPointShape(ShapeProperties shapeProperties, AutoShapeType type, int chartIndex, int seriesIndex, int dataPointIndex, ChartElement element = ChartElement.DataPointMarker, int catIndex = -1)
        {
            // The arguments are reordered for the shape constructor: catIndex comes before
            // element, and the extra double argument is always NaN here.
            return new BoxWhiskerDataPointShape(shapeProperties, type, chartIndex, seriesIndex, dataPointIndex, catIndex, double.NaN, element);
        }
    }
}
