/// <summary>
/// Decides whether two radial gradient options are equal. The same reference gives true and exactly
/// one null gives false. Otherwise type and extentKeyword must match by ==. Then positions and
/// color stops must match through array comparers built around the gradient-position and color-stop
/// comparers. The &amp;&amp; chain stops at the first failure, so the list comparisons run only
/// when both scalar fields agree. The static field holds a shared instance.
/// </summary>
internal class __IEqualityComparer_RadialGradientOption : GrapeCity.DataVisualization.Chart.IEqualityComparer<GrapeCity.DataVisualization.Options.IRadialGradientOption>
{
    public bool _equalsWith(GrapeCity.DataVisualization.Options.IRadialGradientOption a, GrapeCity.DataVisualization.Options.IRadialGradientOption b)
    {
        if (object.ReferenceEquals(a, b))
        {
            return true;
        }
        if (a == null || b == null)
        {
            return false;
        }
        if (a.type == b.type && a.extentKeyword == b.extentKeyword && GrapeCity.DataVisualization.Chart._ArrayExtensionEqualityComparer._arrayExtensionEqualityComparer<GrapeCity.DataVisualization.Options.IGradientPositionOption>(GrapeCity.DataVisualization.Chart._GradientPositionOptionEqualityComparer._gradientPositionOptionEqualityComparer)._equalsWith(a.position, b.position) && GrapeCity.DataVisualization.Chart._ArrayExtensionEqualityComparer._arrayExtensionEqualityComparer<GrapeCity.DataVisualization.Options.IColorStopOption>(GrapeCity.DataVisualization.Chart._ColorStopOptionEqualityComparer._colorStopOptionEqualityComparer)._equalsWith(a.colorStops, b.colorStops))
        {
            return true;
        }
        return false;
    }
    public static readonly __IEqualityComparer_RadialGradientOption _radialGradientOptionEqualityComparer = new __IEqualityComparer_RadialGradientOption();
}
