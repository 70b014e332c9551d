/*
 * Per-series settings: a read-only style option and a color that can be replaced.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ISeriesConfig
    {
        IDataPointStyleOption style { get;  }

        IColor color {
            get;
            set;
        }
    }
}
