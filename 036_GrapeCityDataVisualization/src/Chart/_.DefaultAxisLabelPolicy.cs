/*
 * Supplies fixed default behaviour for axis labels and grid lines. The label layout policy always
 * allows word wrapping, uses angle 0 and a layout count of 2, applies no overflow mode and has no
 * separators. It acts as its own builder, so every request gets the same shared instance. The grid
 * line policy shows a grid line only when labels are not being rendered and the axis position is
 * not Default.
 */
namespace GrapeCity.DataVisualization.Chart
{
public class _DefaultAxisLabelLayoutPolicy : IAxisLabelLayoutPolicy, IAxisLabelLayoutPolicyBuilder
{
    public bool _canWordWrap(string word, double size, IRender render)
    {
        return true;
    }
    public double _autoChangeAngle(double? angle)
    {
        // The argument is discarded, so the result is 0 for every angle, including null.
        var _ = angle;
        return 0;
    }
    public double _layoutCount()
    {
        return 2;
    }
    public GrapeCity.DataVisualization.Options.TextOverflow? _autoOverflow(double? angle)
    {
        // For a nullable enum, default is null, meaning no overflow mode is chosen.
        return default;
    }
    public System.Collections.Generic.List<string>?_wordWrapSeparators(){return null;}
    /// <summary>
    /// Ignores both the axis and the options.
    /// </summary>
    public IAxisLabelLayoutPolicy _buildAxisLabelLayoutPolicy(IAxisView axisView, System.Collections.Generic.List<GrapeCity.DataVisualization.Options.IConfigPluginOption>?pluginOptions){return this;}
    /// <summary>
    /// Returns itself for either of two interface names and null for any other name.
    /// </summary>
    public IQueryInterface?queryInterface(string name)=>name==cz.j("",60270)?this:name==cz.j("",62977)?this:null;
    public static readonly _DefaultAxisLabelLayoutPolicy defaultAxisLabelLayoutPolicy=new _DefaultAxisLabelLayoutPolicy();
}
public class _DefaultGridLineDisplayPolicy : IGridLineDisplayPolicy
{
    public bool _shouldDisplay(GrapeCity.DataVisualization.Options.AxisPosition axisPosition, IRenderContext context)
    {
        // For example, with _renderLabel false and a non-Default position this returns true, while
        // with _renderLabel true it returns false for every position.
        if (!context._renderLabel)
        {
            if (axisPosition != GrapeCity.DataVisualization.Options.AxisPosition.Default)
        return true;
    }
    return false;
}
    public static readonly _DefaultGridLineDisplayPolicy _defaultGridLineDisplayPolicy=new _DefaultGridLineDisplayPolicy();
}
}
