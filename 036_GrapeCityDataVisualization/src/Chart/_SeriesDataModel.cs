/*
 * Base for series data models. It keeps the owning plot given at construction, passes the data
 * slices to _DataModel and starts unfiltered. Subclasses supply the point list, and queryInterface
 * answers no name unless it is overridden.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _SeriesDataModel : _DataModel, ISeriesDataModel
    {
        private readonly IPlotDataModel plot;
        public bool _filtered { get; set; }
        public IPlotDataModel _plot() => plot;
        public abstract List<IPointDataModel> _points();

        public _SeriesDataModel(IPlotDataModel plot, IDataSlices dataSlices) : base(dataSlices)
        {
            this.plot = plot;
            this._filtered = false;
        }

        public virtual IQueryInterface queryInterface(string name)
        {
            return null;
        }
    }
}
