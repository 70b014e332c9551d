/*
 * Defines a string-returning label getter and a set of label positions; the lowercase inside and
 * outside share their values with Inside and Outside.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public delegate string LabelGetter();
    public enum LabelPosition { NotSet, Center, Inside, Outside,
    parallel,
    inside = Inside,
    outside = Outside }
}
