/*
 * Callback given a scroll's new value followed by its old value.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public delegate void ScrollCallback(double newValue, double oldValue);
}
