/*
 * Turns template values into display text, and picks which converter does it.
 * _BuildInTextInfoConverter is one shared instance, created on first request. It formats values
 * through an IStringFormatting when one is given and otherwise falls back to the value's own text.
 * _BuildInTextInfoConverterBuilderCollection keeps only the plugins that are converter builders.
 * It asks each builder in turn to build a converter with its option and falls back to the shared
 * built-in converter when none does. The default collection is created with an empty builder list,
 * so any builder it tries comes through the plugin options or plugin collection passed in.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _BuildInTextInfoConverter : ITextInfoConverter
    {
        private static _BuildInTextInfoConverter _defaultConverter = null;
        private static object lockHelper = new object();
        public static _BuildInTextInfoConverter _buildInTextInfoConverter()
        {
            // The lock makes concurrent first callers share one instance instead of each creating
            // their own.
            lock (lockHelper)
            {
                if (_defaultConverter == null)
                    _defaultConverter = new _BuildInTextInfoConverter();
                return _defaultConverter;
            }
        }

        /// <summary>
        /// With a formatter present, a missing format is filled in from the formatter's default for
        /// numbers or dates. Without a formatter, a null value gives "" and any other value gives
        /// its toString.
        /// </summary>
        public string _convertDataValue(DataValueType value, string format, string formatType, IStringFormatting stringFormatting)
        {
            if (stringFormatting != null)
            {
                if (format == null)
                {
                    if (_Utility.IsNumber(value))
                    {
                        format = stringFormatting.defaultFormat(DataType.DataValueTypeNumber);
                    }
                    else if (_Utility.IsDate(value))
                    {
                        format = stringFormatting.defaultFormat(DataType.DataValueTypeDate);
                    }
                }
                // The format can still be null here when the value is neither a number nor a date,
                // and it is passed on as null.
                return stringFormatting.format(format, value, formatType);
            }
            if (value != null)
                return value.toString();
            return "";
        }
        /// <summary>
        /// A non-null value formats itself with the given format and type, and the formatter is not
        /// consulted. The formatter is used only for a null value, which it receives as null, and
        /// with neither present the result is "".
        /// </summary>
        public string _convertValueInfo(IValue value, string format, string formatType, IStringFormatting stringFormatting)
        {
            if (value != null)
                return value._toString(format, formatType);
            if (stringFormatting != null)
                return stringFormatting.format(format, null, formatType);
            return "";
        }
    }

    public class _BuildInTextInfoConverterBuilderCollection : _BuildInObjectCollection<ITextInfoConverterBuilder>
    {
        private static _BuildInTextInfoConverterBuilderCollection _defaultCollection = null;
        private static readonly object lockHelper = new object();

        /// <summary>
        /// This type name is handed to the base collection, which uses it to match plugins of this
        /// kind.
        /// </summary>
        public const string _pluginType = "TextInfoConverterBuilder";

        public static _BuildInTextInfoConverterBuilderCollection _defaultBuildInTextInfoConverterBuilders()
        {
            lock (lockHelper)
            {
                if (_defaultCollection == null)
                    _defaultCollection = new _BuildInTextInfoConverterBuilderCollection(new List<ITextInfoConverterBuilder>
                    {
                    }, _pluginType);
                return _defaultCollection;
            }
        }
        public _BuildInTextInfoConverterBuilderCollection(List<ITextInfoConverterBuilder> objects, string type) : base(objects, type)
        {
        }

        /// <summary>
        /// Plugins of any other kind map to null.
        /// </summary>
        protected override ITextInfoConverterBuilder _convert(IPlugin plugin)
        {
            if (plugin is ITextInfoConverterBuilder)
                return plugin as ITextInfoConverterBuilder;
            return null;
        }

        /// <summary>
        /// Builders are tried in the order _objects yields them, and the first non-null converter
        /// wins. A builder returning null just passes the turn to the next one.
        /// </summary>
        public ITextInfoConverter _textInfoConverter(List<IConfigPluginOption> pluginOptions = null, PluginCollection pluginCollection = null)
        {
            foreach (var object_ in _objects(pluginOptions, pluginCollection))
            {
                var converter = object_.item._build(object_.option);
                if (converter != null)
                    return converter;
            }
            // Used when there are no builders or none built a converter, so callers always get a
            // converter back.
            return _BuildInTextInfoConverter._buildInTextInfoConverter();
        }
    }
}
