/*
 * Chooses how a template segment's expression text becomes an ITemplateSegment. The default
 * collection holds the token builder followed by the Excel builder. _templateSegment asks each
 * builder from _objects in turn and returns the first segment produced, so order decides which
 * builder wins when more than one accepts an expression. When no builder accepts it, an empty
 * literal segment is returned, so callers never receive null.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInTemplateSegmentBuilderCollection : _BuildInObjectCollection<ITemplateSegmentBuilder>
    {
        private static _BuildInTemplateSegmentBuilderCollection _defaultCollection = null;
        private static readonly object lockHelper = new object();

        public const string _pluginType = "TemplateSegmentBuilder";

        public static _BuildInTemplateSegmentBuilderCollection _defaultBuildInTemplateSegmentBuilders()
        {
            lock (lockHelper)
            {
                // List order is the trial order: token syntax is tried before Excel syntax.
                if (_defaultCollection == null)
                    _defaultCollection = new _BuildInTemplateSegmentBuilderCollection(new List<ITemplateSegmentBuilder>
                    {
                        _TokenTemplateSegmentBuilder._defaultTemplateSegmentBuilder(),
                        _ExcelTemplateSegmentBuilder._defaultTemplateSegmentBuilder()
                    }, _pluginType);
                return _defaultCollection;
            }
        }
        public _BuildInTemplateSegmentBuilderCollection(List<ITemplateSegmentBuilder> objects, string type) : base(objects, type)
        {
        }

        /// <summary>
        /// Plugins that are not segment builders map to null.
        /// </summary>
        protected override ITemplateSegmentBuilder _convert(IPlugin plugin)
        {
            if (plugin is ITemplateSegmentBuilder)
                return plugin as ITemplateSegmentBuilder;
            return null;
        }

        public ITemplateSegment _templateSegment(string segmentExpression, string format, List<IConfigPluginOption> pluginOptions = null, PluginCollection pluginCollection = null)
        {
            ITemplateSegment segment = null;
            // Builders return null for text they do not recognise, which moves the search on to
            // the next one.
            foreach (var object_ in _objects(pluginOptions, pluginCollection))
            {
                segment = object_.item.buildTemplateSegment(segmentExpression, format);
                if (segment != null)
                    return segment;
            }
            // An unmatched expression renders as empty text rather than failing.
            return new _LiteralTemplateSegment("");
        }
    }
}
