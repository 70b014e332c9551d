/*
 * The data for one series: its point data models, its plot data model, and a settable filtered
 * flag.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
  public interface ISeriesDataModel : IDataModel
  {
    List<IPointDataModel> _points();

    IPlotDataModel _plot();

    bool _filtered { get; set; }
  }
}
