/*
 * Builds path annotation overlay definitions, and only for bar, line, scatter and area cartesian
 * plots. A shared default instance is exposed, with name, type and priority fixed in the
 * constructor. An option that is already an IPathAnnotationOption is passed straight to
 * _PathAnnotationDefinition. A generic overlay option whose type matches is first wrapped in a new
 * _PathAnnotationOption carrying its strict mode. Every other combination returns null.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;


namespace GrapeCity.DataVisualization.Chart
{
public class _PathOverlayPlugin : IOverlayDefinitionBuilder, IQueryInterface, IPlugin
{
    public static readonly _PathOverlayPlugin _defaultPlugin = new _PathOverlayPlugin();

    public _PathOverlayPlugin()
    {
        name = "";
        type = "";
        priority = 0;
    }

    private string _name;

    public string name
    {
        get { return _name; }
        
        private set { _name = value; }
    }

    private string _type;

    public string type
    {
        get { return _type; }
        
        private set { _type = value; }
        
    }

    private double _priority;

    public double priority
    {
        get { return _priority; }
        
        private set { _priority = value; }
    }



    /// <summary>
    /// Returns this plugin when the name matches the compared value, otherwise null.
    /// </summary>
    public IQueryInterface queryInterface(string name)
    {
        return name == "" || name == "" ? this : null;
    }

    public IOverlayDefinition _buildOverlayDefinition(IPlotDefinition plotDefinition, IOption option,
        IConfigPluginOption pluginOption)
    {
        if (plotDefinition is IBarCartesianPlotDefinition 
            || plotDefinition is ILineCartesianPlotDefinition
            || plotDefinition is IScatterCartesianPlotDefinition
            || plotDefinition is IAreaCartesianPlotDefinition)
        {
            // The typed option check comes before the generic check, so a path option is never
            // wrapped again.
            if (option is IPathAnnotationOption)
            {
                var p = option as IPathAnnotationOption;
                return new _PathAnnotationDefinition(plotDefinition, p);
            }

            if (option is IOverlayOption)
            {
                var p = option as IOverlayOption;
                if (p.type == "")
                {
                    // The strict mode is read only when the option implements IOptionStrictMode.
                    // Otherwise null is passed to the new option.
                    var strictMode_ = (p as IOptionStrictMode)?._strictMode;
                    return new _PathAnnotationDefinition(plotDefinition,
                        new _PathAnnotationOption(option.option(), strictMode_));
                }
            }
        }

        // Unsupported plot kinds, other option types and a non-matching overlay type all fall
        // through to null.
        return null;
    }
}

}
