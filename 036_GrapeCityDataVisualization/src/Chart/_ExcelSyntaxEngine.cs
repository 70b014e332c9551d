/*
 * Parses expressions wrapped in braces and evaluates them with the calculation engine registered
 * under "excel". parse accepts only text matching a brace-enclosed pattern. evaluate wraps the
 * identifier proxy for the engine, looks the engine up through the calculation engine builder
 * collection and converts its result to a DataValueType. One shared engine is handed out, and its
 * lock object both guards that creation and serialises every evaluation.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ExcelSyntaxEngine : ISyntaxEngine<ISyntaxExpression, IIdentifierProxy, DataValueType>, ISyntaxParser<ISyntaxExpression>
    {
        private static _ExcelSyntaxEngine _defaultExcelSyntaxEngine = null;
        private static object lockHelper = new object();

        public static _ExcelSyntaxEngine _defaultSyntaxEngine()
        {
            lock (lockHelper)
            {
                if (_defaultExcelSyntaxEngine == null)
                    _defaultExcelSyntaxEngine = new _ExcelSyntaxEngine();
                return _defaultExcelSyntaxEngine;
            }
        }

        public DataValueType evaluate(ISyntaxExpression syntaxExpression, IIdentifierProxy proxy, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection)
        {
            // Evaluation holds the same lock as instance creation, so only one evaluation runs at
            // a time across all threads.
            lock (lockHelper)
            {
                if (syntaxExpression == null)
                    return null;
                var argProxy = new CalculationEngineProxy(proxy);
                var calc = _BuildInCalculationEngineBuilderCollection._defaultBuildInCalculationEngineBuilders()._calculationEngine("excel", argProxy, pluginOptions, pluginCollection);
                // With no "excel" engine available, the result is null rather than an error.
                if (calc != null)
                    return _Utility.ToDataValueType(calc.evaluate("", syntaxExpression.syntaxExpression));
                else
                    return null;
            }
        }

        public ISyntaxExpression parse(string segmentExpression)
        {
            if (segmentExpression == null)
                return null;
            // Accepts text that, after optional surrounding whitespace, starts with "{" and ends
            // with "}" and has at least one character between them.
            var reg = new RegExp(@"^\s*{.+}\s*$");
            if (reg.test(segmentExpression))
            {
                // Only the leading brace is removed here. For " {A1} " the text becomes "{A1}" and
                // then "A1}", which is the string stored.
                segmentExpression = (segmentExpression.trim().substring(1)).trim();
                return new _SyntaxExpression(segmentExpression);
            }
            return null;
        }
    }
}
