/*
 * A template segment holding a parsed token expression. When rendered, it evaluates the token
 * through the shared token engine into an IValue and resolves the format and formatter from the
 * template proxy. It then converts the value with the plugin-selected converter's
 * _convertValueInfo, so a non-null value formats itself instead of going through the formatter.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    internal class _TokenTemplateSegment : ITemplateSegment
    {
        private readonly ITokenSyntaxExpression _syntaxExpression;
        private readonly string _format;
        private readonly _TokenSyntaxEngine _engine;
        public _TokenTemplateSegment(ITokenSyntaxExpression syntaxExpression, _TokenSyntaxEngine engine, string format = null)
        {
            _syntaxExpression = syntaxExpression;
            _format = format;
            _engine = engine;
        }

        public ISyntaxExpression syntaxExpression => _syntaxExpression;

        public string format => _format;

        /// <summary>
        /// proxy must not be null, because the format type and formatter are always read from it. A
        /// format given at construction overrides the proxy's default format for this expression.
        /// </summary>
        public string evaluate(ITemplateProxy proxy, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection)
        {
            var value = _engine.evaluate(_syntaxExpression, proxy, pluginOptions, pluginCollection);
            var format = _format == null ? proxy._getDefaultFormat(_syntaxExpression) : _format;
            var formatType = proxy._getDefaultFormatType();
            var stringFormatting = proxy._getStringFormatting();
            // Resolved on each call so plugin options can supply a different converter.
            var converter = _BuildInTextInfoConverterBuilderCollection._defaultBuildInTextInfoConverterBuilders()._textInfoConverter(pluginOptions, pluginCollection);
            return converter._convertValueInfo(value, format, formatType, stringFormatting);
        }
    }
}
