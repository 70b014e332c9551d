/*
 * Data transform kinds, selected through ITransformOption.type.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum TransformType
    {
        Aggregate,
        Bin,
        Calculate,
        Unpivot
    }
}
