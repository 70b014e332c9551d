/*
 * Parses date strings to Date. With no format list it uses the platform's parser. With a list, it
 * tries each format in order through a parser built once from the "dateParser_simple" plugin and
 * returns the first valid date. Null input, an empty list or no successful format gives null.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _DateStringParser : IDateStringParser
    {
        /// <summary>
        /// The shared instance has no formats, so it always uses platform parsing.
        /// </summary>
        public static readonly _DateStringParser _dateStringParser = new _DateStringParser();
        private readonly List<string>? _formats;
        private readonly PluginCollection? _pluginCollection;
        /// <summary>
        /// The lock object is static while the cached parser is per instance, so parser creation is
        /// serialized across all instances.
        /// </summary>
        private static readonly object _defaultSyncObject = new object();
        private IDateParser? _defaultParser;

        public _DateStringParser(List<string>? formats = null, PluginCollection? pluginCollection = null)
        {
            _formats = formats;
            _pluginCollection = pluginCollection;
        }

        private IDateParser _getDefaultParser()
        {
            lock (_defaultSyncObject)
            {
                if (_defaultParser == null)
                {
                    List<IConfigPluginOption> a = new List<IConfigPluginOption>();
                    // Built with no plugin options and with this instance's plugin collection.
                    _defaultParser = _BuildInDateParserBuilderCollection._defaultBuildInDateParserBuilders()._dateParser("dateParser_simple", a, _pluginCollection);
                }

                return _defaultParser;
            }
        }

        public Date? _parseDate(string? value)
        {
            if (value == null)
            {
                return null;
            }

            if (Functions.TypeOf(value) != "string")
            {
                return null;
            }

            if (_formats == null)
            {
                var time = _NativeExtension._parseDateByPlatform(value);

                if (time != null)
                {
                    return new Date(time);
                }

                return null;
            }

            // The cached field is read before taking the lock, so the lock is only needed until a
            // parser exists.
            IDateParser? parser = _defaultParser;

            if (parser == null)
            {
                parser = _getDefaultParser();
            }

            // If no parser could be built, no format is tried and the result is null.
            if (parser != null)
            {
                foreach (string? item in _formats)
                {
                    Date? dt = parser.parse(value, item);

                    // A Date with a NaN time value counts as a failed parse, so the next format is
                    // tried.
                    if (dt != null && !Functions.isNaN(dt.valueOf()))
                    {
                        return dt;
                    }
                }
            }

            return null;
        }
    }
}
