/*
 * Returns the same format string for every index a.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal class DefaultValueFormatter:  IValueProvider
    {
        public object GetValue (int a)
        {
            return "{0} point";
        }
    }
}
