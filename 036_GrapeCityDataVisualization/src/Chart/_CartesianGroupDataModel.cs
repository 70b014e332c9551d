/*
 * Holds one group of a Cartesian plot's data: its owning plot, x and y dimensions, x and value
 * encoding definitions, and the group's series and points. Both lists start empty in the
 * constructor and are returned by reference, so callers fill and read them in place.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianGroupDataModel : _DataModel, ICartesianGroupDataModel
    {
        #region 变量
        private readonly ICartesianPlotDataModel plot;
        private List<ICartesianSeriesDataModel> seriesList;
        private readonly List<ICartesianPointDataModel> points;
        private readonly IDimension x;
        private readonly IDimension y;
        private readonly IValueEncodingDefinition yValueDefintion;
        private readonly IEncodingDefinition xEncodingDefinition;
        #endregion
        #region 构造
        /// <summary>
        /// The given dimensions and definitions are stored as passed, with no null checks.
        /// </summary>
        public _CartesianGroupDataModel(ICartesianPlotDataModel plot, IDimension xDimension, IDimension yDimension, IEncodingDefinition xDefinition, IValueEncodingDefinition valueDefinition, IDataSlices dataSlices) : base(dataSlices)
        {
            this.plot = plot;
            x = xDimension;
            y = yDimension;
            seriesList = new List<ICartesianSeriesDataModel>();
            points = new List<ICartesianPointDataModel>();
            xEncodingDefinition = xDefinition;
            yValueDefintion = valueDefinition;
        }
        #endregion

        public ICartesianPlotDataModel _plot()
        {
            return plot;
        }
        public List<ICartesianSeriesDataModel> _seriesList()
        {
            return seriesList;
        }
        /// <summary>
        /// Leaves out every series whose _filtered flag is set; the full list stays available from
        /// _seriesList.
        /// </summary>
        public List<ICartesianSeriesDataModel> _filteredSeriesList()
        {
            return seriesList.filter(a => !a._filtered);
        }
        public List<ICartesianPointDataModel> _points()
        {
            return points;
        }

        public IDimension _x()
        {
            return x;
        }
        public IDimension _y()
        {
            return y;
        }
        public IEncodingDefinition _xEncodingDefinition()
        {
            // Both branches return the stored field, so a null definition comes back as null.
            if (xEncodingDefinition != null)
            {
                return xEncodingDefinition;
            }
            return null;
        }
        public IValueEncodingDefinition _yValueDefinition()
        {
            return yValueDefintion;
        }
        public IQueryInterface queryInterface(string name)
        {
            // Every name yields null; this model exposes no query interfaces.
            return null;
        }
    }
}
