/*
 * Parameterless delegate that returns a string, the same shape as LabelGetter.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public delegate string StringGetter();
}
