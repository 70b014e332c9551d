/*
 * A template segment that outputs fixed text. Whatever expression and plugin context is supplied,
 * rendering returns the stored text after escaped characters are normalised.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LiteralTemplateSegment : ITemplateSegment
    {
        private readonly ISyntaxExpression _syntaxExpression;
        private readonly string _format;
        public _LiteralTemplateSegment(string text)
        {
            _syntaxExpression = new _SyntaxExpression(text);
            _format = null;
        }

        public ISyntaxExpression syntaxExpression => _syntaxExpression;

        public string format => _format;

        /// <summary>
        /// The proxy and plugin arguments are ignored, and no formatting or converter lookup
        /// happens here.
        /// </summary>
        public string evaluate(ITemplateProxy proxy, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollection)
        {
            return _EscapedCharacterStringUtility._normalize(this.syntaxExpression.syntaxExpression);
        }
    }
}
