/*
 * Supplies date parsers from plugins. One lazily created shared collection of date-parser
 * builders, of plugin type "DateParser", asks each configured builder in turn for a parser of the
 * requested type. When none gives one, it falls back to a built-in parser that calls
 * _Globalize._parseDate.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{

    public class _BuildInDateParserBuilderCollection : _BuildInObjectCollection<IDateParserBuilder>
    {
        private static _BuildInDateParserBuilderCollection _builtInModifierBuilders;

        /// <summary>
        /// Synchronized, so concurrent first calls create only one shared instance.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public static _BuildInDateParserBuilderCollection _defaultBuildInDateParserBuilders()
        {
            if (_builtInModifierBuilders == null)
            {
                _builtInModifierBuilders = new _BuildInDateParserBuilderCollection(new List<IDateParserBuilder>(), "DateParser");
            }
            return _builtInModifierBuilders;
        }

        public _BuildInDateParserBuilderCollection(List<IDateParserBuilder> objects, string type) : base(objects, type)
        {
        }

        public const string _pluginType = "DateParser";

        /// <summary>
        /// Plugins that are not date-parser builders convert to null.
        /// </summary>
        protected override IDateParserBuilder _convert(IPlugin plugin)
        {
            if (plugin is IDateParserBuilder)
            {
                return plugin as IDateParserBuilder;
            }
            return null;
        }

        public IDateParser _dateParser(string type, List<IConfigPluginOption> options, PluginCollection pluginCollection = null)
        {
            // The first builder that returns a non-null parser wins, in the order _objects yields
            // them.
            foreach (var resultWithOption in this._objects(options, pluginCollection))
            {
                var item = resultWithOption.item;
                var dateParser = item.buildDateParser(type);
                if (dateParser != null) return dateParser;
            }
            // Each call that reaches the fallback gets a new built-in parser.
            return new _BuildInDateParser();
        }
    }

    public class _BuildInDateParser : IDateParser
    {
        public Date parse(string value, string format)
        {
            return _Globalize._parseDate(value, format);
        }
    }
}
