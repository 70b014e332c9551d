/*
 * Recognises Excel-style brace expressions and turns them into segments. buildTemplateSegment
 * returns null for empty text or text the Excel engine cannot parse, which tells the builder
 * collection to try the next builder. Otherwise it wraps the parse result, the shared engine and
 * the optional format in a segment. queryInterface answers only to its own builder name.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ExcelTemplateSegmentBuilder : ITemplateSegmentBuilder, IQueryInterface
    {
        private static _ExcelTemplateSegmentBuilder _defaultBuilder = null;
        private static object lockHelper = new object();
        public static _ExcelTemplateSegmentBuilder _defaultTemplateSegmentBuilder()
        {
            lock (lockHelper)
            {
                if (_defaultBuilder == null)
                    _defaultBuilder = new _ExcelTemplateSegmentBuilder();
                return _defaultBuilder;
            }
        }

        /// <summary>
        /// Every builder instance uses the one shared Excel engine, so segments it creates evaluate
        /// under that engine's single lock.
        /// </summary>
        private readonly _ExcelSyntaxEngine _syntaxEngine = _ExcelSyntaxEngine._defaultSyntaxEngine();

        /// <summary>
        /// Null or empty text returns null before parsing is attempted.
        /// </summary>
        public ITemplateSegment buildTemplateSegment(string segmentExpression, string format = null)
        {
            if (segmentExpression == null || segmentExpression.Length <= 0)
                return null;
            var syntax = _syntaxEngine.parse(segmentExpression);
            if (syntax != null)
                return new _ExcelTemplateSegment(syntax, _syntaxEngine, format);
            return null;
        }

        public IQueryInterface queryInterface(string name)
        {
            if (name == "ExcelTemplateSegmentBuilder")
                return this;
            return null;
        }
    }
}
