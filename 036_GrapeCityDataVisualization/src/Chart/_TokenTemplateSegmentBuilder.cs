/*
 * Recognises token expressions and turns them into segments. buildTemplateSegment returns null for
 * empty text or text the token engine cannot parse, which tells the builder collection to move on
 * to the next builder. Otherwise it pairs the parsed expression with the shared token engine and
 * the optional format. queryInterface answers only to its own builder name.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _TokenTemplateSegmentBuilder : ITemplateSegmentBuilder, IQueryInterface
    {
        private static _TokenTemplateSegmentBuilder _defaultBuilder = null;
        private static object lockHelper = new object();
        public static _TokenTemplateSegmentBuilder _defaultTemplateSegmentBuilder()
        {
            lock (lockHelper)
            {
                if (_defaultBuilder == null)
                    _defaultBuilder = new _TokenTemplateSegmentBuilder();
                return _defaultBuilder;
            }
        }
        /// <summary>
        /// All builder instances share the token engine's default instance.
        /// </summary>
        private readonly _TokenSyntaxEngine _syntaxEngine = _TokenSyntaxEngine._defaultSyntaxEngine();

        public ITemplateSegment buildTemplateSegment(string segmentExpression, string format = null)
        {
            // Null or empty text is rejected before the engine is asked to parse it.
            if (segmentExpression == null || segmentExpression.Length <= 0)
                return null;
            var syntax = _syntaxEngine.parse(segmentExpression);
            if (syntax != null)
                return new _TokenTemplateSegment(syntax, _syntaxEngine, format);
            return null;
        }

        public IQueryInterface queryInterface(string name)
        {
            if (name == "TokenTemplateSegmentBuilder")
                return this;
            return null;
        }
    }
}
