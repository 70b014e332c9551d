/// <summary>
/// Clones a pattern option into a new _PatternOption built around the same underlying option
/// object. The color is cloned through the color clone maker, and the pattern list is rebuilt by
/// cloning each path-with-style entry in source order. A null color or a null pattern stays null,
/// an empty pattern gives a new empty list, and null entries are kept as null slots. The static
/// field holds a shared instance.
/// </summary>
internal class __ICloneMaker_PatternOption : GrapeCity.DataVisualization.Chart.ICloneMaker<GrapeCity.DataVisualization.Options.IPatternOption>
{
    public GrapeCity.DataVisualization.Options.IPatternOption _cloneOf(GrapeCity.DataVisualization.Options.IPatternOption a)
    {
        var b = new GrapeCity.DataVisualization.Options._PatternOption(null, null);
        b._setOption(a.option());
        b.color = a.color == null ? null : GrapeCity.DataVisualization.Chart._ColorOptionCloneMarker._colorOptionCloneMarker._cloneOf(a.color);
        var c = ((System.Collections.Generic.List<GrapeCity.DataVisualization.Options.IPathWithStyleOption>)null);
        if (a.pattern != null)
        {
            c = new System.Collections.Generic.List<GrapeCity.DataVisualization.Options.IPathWithStyleOption>();
            foreach (var d in a.pattern)
            {
                GrapeCity.DataVisualization.TypeScript.ArrayExtension.push(c, new GrapeCity.DataVisualization.Options.IPathWithStyleOption[] { d == null ? null : GrapeCity.DataVisualization.Chart._PathWithStyleOptionCloneMaker._pathWithStyleOptionCloneMaker._cloneOf(d) });
            }
        }
        b.pattern = c;
        return b;
    }
    public static readonly __ICloneMaker_PatternOption _patternOptionCloneMaker = new __ICloneMaker_PatternOption();
}
