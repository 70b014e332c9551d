/*
 * One piece of a template: a syntax expression and a format string. It is evaluated against a
 * template proxy and plugins, and yields text.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ITemplateSegment
    {
        ISyntaxExpression syntaxExpression { get; }
        string format { get; }

        string evaluate(ITemplateProxy proxy, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection);
    }
}
