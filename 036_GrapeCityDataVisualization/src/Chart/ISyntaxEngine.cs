/*
 * Evaluates a parsed syntax expression against a queryable proxy, using the plugin options and
 * plugin collection it is given. The result is of whatever TValue type the caller chooses.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface ISyntaxEngine<
        TSyntax, TProxy, TValue> where TSyntax : ISyntaxExpression where TProxy : IQueryInterface
    {
        TValue evaluate(TSyntax syntaxExpression, TProxy proxy, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection);
    }
}
