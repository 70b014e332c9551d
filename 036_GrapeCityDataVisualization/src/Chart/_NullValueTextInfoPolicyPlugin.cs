/*
 * Converts data values and value infos to display text, using a configured fallback value whenever
 * the input is null. NullValueTextInfoPolicyPlugin is the plugin that builds these converters. It
 * answers interface queries for its two builder names. _build reads the fallback from the plugin
 * option's arguments, either as a typed arguments option or by wrapping the raw option.
 */
using GrapeCity.DataVisualization.Options;
using System;

namespace GrapeCity.DataVisualization.Chart
{
    class _NullValueTextInfoPolicyPlugin : ITextInfoConverter
    {
        /// <summary>
        /// Fallback used in place of a null input; it can itself be null when the plugin has no
        /// arguments.
        /// </summary>
        private DataValueType _nullValueTextInfo;

        public _NullValueTextInfoPolicyPlugin(DataValueType nullValueTextInfo)
        {
            _nullValueTextInfo = nullValueTextInfo;
        }

        /// <summary>
        /// When formatting support is given and no format is passed, a default number or date-time
        /// format is chosen from the value's type before formatting. Without formatting support,
        /// the value's own string form is returned, or an empty string when there is no value.
        /// </summary>
        public string _convertDataValue(DataValueType dataValueType, string format, string exponentFormat, IStringFormatting stringFormatting)
        {
            DataValueType realDateType = dataValueType;
            if (realDateType == null)
            {
                realDateType = _nullValueTextInfo;
            }

            if (stringFormatting != null)
            {
                // A type that is neither a number nor a date-time keeps a null format.
                if (format == null)
                {
                    if (realDateType.isNumber())
                    {
                        format  = stringFormatting.defaultFormat(DataType.Number, true);
                    }
                    else
                        if (realDateType.isDateTime())
                    {
                        format = stringFormatting.defaultFormat(DataType.DateTime, true);
                    }
                }
                return stringFormatting.format(format, realDateType, exponentFormat);
            }
            else
                if(realDateType != null)
            {
                return realDateType.toString();
            }

            return "";
        }

        /// <summary>
        /// A null value info is replaced by a _DataValueInfo that wraps the fallback together with
        /// the supplied formatting, so the fallback goes through the same _toString path.
        /// </summary>
        public string _convertValueInfo(IValue valueInfo, string format, string exponentFormat, IStringFormatting stringFormatting)
        {
            IValue realValueInfo = valueInfo;

            if (realValueInfo == null)
            {
                realValueInfo = new _DataValueInfo(_nullValueTextInfo, stringFormatting);
            }

            return realValueInfo._toString (format, exponentFormat);
        }
    }
}


namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Builder that produces null-value text converters from plugin options.
    /// </summary>
    public class NullValueTextInfoPolicyPlugin : ITextInfoConverterBuilder, IQueryInterface, IPlugin
    {
        private string _name;

        /**
         * plugin name
         */
        public string name { get => _name; private set => _name = value; }

        private string _type;

        /**
         * plugin type
         */
        public string type { get => _type; private set => _type = value; }

        private double _priority;

        /**
         * plugin priority
         */
        public double priority { get => _priority; private set => _priority = value; }

        /**
         * create a NullValueTextInfoPolicyPlugin instance
         */
        public NullValueTextInfoPolicyPlugin()
        {
            this.name = "DataValueTypePlugin";
            this.type = "NullValueTextInfoPolicyPlugin";
            this.priority = 100;
        }

        /**
         * Query whether the plugin has method or data with specified name.
         * @param name - the query interface name
         */
        public IQueryInterface queryInterface(string name)
        {
            // Both the provider name and the builder name resolve to this instance; any other name
            // yields null.
            if (name == "IValueTextInfoConverterProviderPlugin" || name == "ITextInfoConverterBuilder")
            {
                return this;
            }
            return null;
        }

        /// <summary>
        /// Shared instance with the fixed name, type and priority set in the constructor.
        /// </summary>
        public static readonly NullValueTextInfoPolicyPlugin defaultPlugin = new NullValueTextInfoPolicyPlugin();

        public ITextInfoConverter _build(IConfigPluginOption pluginOption)
        {
            // Without a plugin option, no converter is built and null is returned.
            if (pluginOption != null)
            {
                var option = pluginOption.arguments;
                if (option == null)
                {
                    // No arguments still produce a converter, but with a null fallback, so null
                    // inputs stay null.
                    return new _NullValueTextInfoPolicyPlugin(null);
                }

                if (option is INullValueTextInfoPolicyPluginArgumentsOption)
                {
                    return new _NullValueTextInfoPolicyPlugin((option as INullValueTextInfoPolicyPluginArgumentsOption).value);
                }
                else
                {
                    // A strict-mode flag is carried over only when the arguments implement
                    // IOptionStrictMode; the raw option is then wrapped so that its fallback value
                    // can be read.
                    var strictMode = ((option as IOptionStrictMode) == null ? null : ((IOptionStrictMode)option)._strictMode);
                    var formattingStringHintOption =  new _NullValueTextInfoPolicyPluginArgumentsOption(option.option(), strictMode);
                    
                    return new _NullValueTextInfoPolicyPlugin(formattingStringHintOption.value);
                }

            }
            return null;
        }
    }
}
