/*
 * Unpivot transform: inherits type and names, and adds a category plus value and output names.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface IUnpivotTransformOption : ITransformOption, IOption
    {
        IUnpivotCategoryOption category { get; set; }
        string valueFieldAs { get; set; }
        string outputAs { get; set; }
    }
}
