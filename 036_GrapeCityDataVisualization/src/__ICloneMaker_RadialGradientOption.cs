/// <summary>
/// Clones a radial gradient option into a new _RadialGradientOption built around the same
/// underlying option object. Color stops and positions are each rebuilt as new lists, and every
/// entry is cloned through its own clone maker in source order. A null list stays null, and a null
/// entry stays a null slot; for stops [s1, null] the copy holds [clone of s1, null]. extentKeyword
/// is assigned directly from the source. The static field holds a shared instance, so callers need
/// not build their own.
/// </summary>
internal class __ICloneMaker_RadialGradientOption : GrapeCity.DataVisualization.Chart.ICloneMaker<GrapeCity.DataVisualization.Options.IRadialGradientOption>
{
    public GrapeCity.DataVisualization.Options.IRadialGradientOption _cloneOf(GrapeCity.DataVisualization.Options.IRadialGradientOption a)
    {
        var b = new GrapeCity.DataVisualization.Options._RadialGradientOption(null, null);
        b._setOption(a.option());
        var c = null as System.Collections.Generic.List<GrapeCity.DataVisualization.Options.IColorStopOption>;
        if (a.colorStops != null)
        {
            c = new System.Collections.Generic.List<GrapeCity.DataVisualization.Options.IColorStopOption>();
            foreach (var d in a.colorStops)
            {
                GrapeCity.DataVisualization.TypeScript.ArrayExtension.push(c, new GrapeCity.DataVisualization.Options.IColorStopOption[] { d == null ? null : GrapeCity.DataVisualization.Chart._ColorStopOptionCloneMaker._colorStopOptionCloneMaker._cloneOf(d) });
            }
        }
        b.colorStops = c;
        var e = null as System.Collections.Generic.List<GrapeCity.DataVisualization.Options.IGradientPositionOption>;
        if (a.position != null)
        {
            e = new System.Collections.Generic.List<GrapeCity.DataVisualization.Options.IGradientPositionOption>();
            foreach (var f in a.position)
            {
                GrapeCity.DataVisualization.TypeScript.ArrayExtension.push(e, new GrapeCity.DataVisualization.Options.IGradientPositionOption[] { f == null ? null : GrapeCity.DataVisualization.Chart._GradientPositionOptionCloneMaker._gradientPositionOptionCloneMaker._cloneOf(f) });
            }
        }
        b.position = e;
        b.extentKeyword = a.extentKeyword;
        return b;
    }
    public static readonly __ICloneMaker_RadialGradientOption _radialGradientOptionCloneMaker = new __ICloneMaker_RadialGradientOption();
}
