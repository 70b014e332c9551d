/*
 * Base definition for parallel coordinate systems that extracts the parallel axis option from the
 * plot area option once, at construction. The plot area option is used directly when it is already
 * a parallel option. Otherwise its raw option is wrapped in _ParallelPlotAreaOption. Either way, a
 * found axis has its plots list emptied and its type set to Parallel.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseParallelCoordinateSystemDefinition :
        _BaseCoordinateSystemDefinition,
        IParallelCoordinateSystemDefinition
    {
        public _BaseParallelCoordinateSystemDefinition(
             IPlotListLayoutDefinition layoutDefinition,
                 string type,
                 HAlign? hAlign,
                 VAlign? vAlign,
                  ICoordinateSystemViewBuilder coordinateSystemViewBuilder)
              : base(layoutDefinition, type, hAlign, vAlign,
                      coordinateSystemViewBuilder)
        {
            // Runs after the base constructor, which supplies the inherited _plotAreaOption read
            // here.
            _axisOption = _getAxisOption(_plotAreaOption);
        }
        private IParallelAxisOption _getAxisOption(IPlotAreaOption a)
        {
            if (a is IParallelPlotAreaOption)
            {
                var option = (a as IParallelPlotAreaOption).parallel;
                var axis = option != null ? option.axis : null;
                if (axis != null)
                {
                    // This mutates the axis option object itself, clearing any plots it listed and
                    // forcing the Parallel axis type.
                    axis.plots.setLength(0);
                    axis.type = AxisType.Parallel;
                }
                return axis;
            }
            else if (a.option() != null)
            {
                // The raw option is wrapped, passing the strict-mode flag when the option exposes
                // one and null otherwise.
                var solidOption = new _ParallelPlotAreaOption(a.option(), (a as IOptionStrictMode)?._strictMode);
                var option = solidOption.parallel;

                var axis = option != null ? option.axis : null;
                if (axis != null)
                {
                    axis.plots.setLength(0);
                    axis.type = AxisType.Parallel;
                }
                return axis;
            }
            else
            {
                // Neither a parallel option nor a raw option, so there is no axis option.
                return null;
            }
        }
        private IParallelAxisOption _axisOption;
        public IParallelAxisOption _getParallelAxisOption() {
            return _axisOption;
        }
    }
}
