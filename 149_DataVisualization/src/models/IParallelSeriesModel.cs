/*
 * A parallel series with its shape, parent plot, list of points and color.
 */
using System.Collections.Generic;

namespace DataVisualization.models
{
    public interface IParallelSeriesModel : ISeriesModel, IDataModel, IModel
    {
        IShape Shape { get; }
        IParallelPlotModel parent { get; }
        List<IParallelPointModel> points { get; }
        string color { get; }
    }
}
