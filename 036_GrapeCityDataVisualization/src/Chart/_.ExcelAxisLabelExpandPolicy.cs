/*
 * Provides an axis label expansion policy that widens a line axis's label area by the widest
 * visible label. `_expand` unions the rectangles of the visible labels and keeps that union's
 * vertical extent. It then resets the horizontal extent so the area overhangs each end of the axis
 * by half the widest label. Acting as its own builder, it offers itself only for line axis views
 * whose plugin options include one matching its type and name.
 */
using _ = GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
public class _ExcelAxisLabelExpandPolicy : IAxisLabelExpandPolicy, IAxisLabelExpandPolicyBuilder, IPlugin
{
    public static readonly _ExcelAxisLabelExpandPolicy excelAxisLabelExpandPolicy =
     new _ExcelAxisLabelExpandPolicy();
    /// <summary>
    /// Compared, together with type, against each plugin option in `_isMatchingPluginOption`.
    /// </summary>
    public string name => cz.j("", 60232);
    public string type => cz.j("", 60663);
    public double priority => 0;
    public IRectangle?_expand(ILineAxisView axisView)
    {
        // An orientation value of 1 gets no expansion. The grid line view maps any non-zero
        // orientation value to Vertical.
        if ((int)axisView._getDefinition()._orientation == 1)
        {
            return null;
        }
        // labelsRectangle stays null until the first visible label and then holds the running
        // union.
        IRectangle? union, labelsRectangle = null;
        var maxLabelWidth = 0.0;
        foreach (IAxisLabelView labelView in axisView._labelViews())
        {
            // Only labels whose visibility is exactly true add to the union and to the maximum
            // width.
            if (labelView._isVisible() is true)
            {
                var labelRectangle = axisView._getLabelViewRectangle(labelView);
                if (labelsRectangle is not null)
                {
                    union = _RectangleUtility._unionOfRectangles(labelsRectangle, labelRectangle);
                }
                else
                {
                    union = labelRectangle.clone();
                }
                labelsRectangle = union;
                maxLabelWidth = _.Math.max(maxLabelWidth, labelRectangle.width);
            }
        }
        var axisRectangle = axisView._rectangle();
        // With no visible labels, the axis rectangle supplies the vertical extent instead.
        var result = labelsRectangle is not null ? labelsRectangle : axisRectangle.clone();
        // For example, with axis left 100, axis width 400 and widest label 60, the result has left
        // 70 and width 460, giving 30 of overhang at each end.
        result.left = axisRectangle.left - maxLabelWidth / 2;
        result.width = axisRectangle.width + maxLabelWidth;
        return result;
    }
    public IAxisLabelExpandPolicy?_buildAxisLabelExpandPolicy(IAxisView axisView,
    System.Collections.Generic.List<GrapeCity.DataVisualization.Options.IConfigPluginOption>?
    pluginOptions)
    {
        if (pluginOptions is not null)
        {
            // All three conditions must hold: the list is non-empty, the view is a line axis, and
            // at least one option has this policy's type and name.
            if (pluginOptions.Count > 0 && axisView is ILineAxisView &&
                _.ArrayExtension.filter(pluginOptions, _isMatchingPluginOption).Count > 0)
            {
                return this;
            }
        }
        return null;
    }
    /// <summary>
    /// Returns itself for any of three interface names and null for every other name.
    /// </summary>
    public IQueryInterface?queryInterface(string name)=>name==cz.j("",63461)?
    this:name==cz.j("",60694)?this:name==cz.j("",60093)?this:null;
    private bool _isMatchingPluginOption(GrapeCity.DataVisualization.Options.IConfigPluginOption pluginOption) =>
    pluginOption.type == type && pluginOption.name == name;
}
}
