/// <summary>
/// Treats two pattern options as equal when they are the same reference. Otherwise both must be
/// non-null and have equal type, equal color by the color comparer, and equal pattern lists. The
/// lists are compared by an array comparer that wraps the path-with-style comparer. Exactly one
/// null gives false. The conditions short-circuit from left to right, so the list is compared only
/// after type and color match.
/// </summary>
internal class __IEqualityComparer_PatternOption : GrapeCity.DataVisualization.Chart.IEqualityComparer<GrapeCity.DataVisualization.Options.IPatternOption>
{
    public bool _equalsWith(GrapeCity.DataVisualization.Options.IPatternOption a, GrapeCity.DataVisualization.Options.IPatternOption b)
    {
        if (object.ReferenceEquals(a, b))
        {
            return true;
        }
        if (a == null || b == null)
        {
            return false;
        }
        if (a.type == b.type && GrapeCity.DataVisualization.Chart._ColorOptionEqualityComparer._colorOptionEqualityComparer._equalsWith(a.color, b.color) && GrapeCity.DataVisualization.Chart._ArrayExtensionEqualityComparer._arrayExtensionEqualityComparer<GrapeCity.DataVisualization.Options.IPathWithStyleOption>(GrapeCity.DataVisualization.Chart._PathWithStyleOptionEqualityComparer._pathWithStyleOptionEqualityComparer)._equalsWith(a.pattern, b.pattern))
        {
            return true;
        }
        return false;
    }
    public static readonly __IEqualityComparer_PatternOption _patternOptionEqualityComparer = new __IEqualityComparer_PatternOption();
}
