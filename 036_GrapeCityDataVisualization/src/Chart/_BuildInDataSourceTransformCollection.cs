/*
 * Checks, converts and builds chart option values. A lazily created shared collection resolves
 * data-source transform plugins and applies each one to a data-source dictionary for every
 * transform option. A static converter turns loose option values into color options or
 * range-checked numbers, throwing OptionError when a value cannot be converted. Two small
 * utilities build a data option from a name, values and date formats, and test whether a
 * DataValueType holds NaN.
 */
using System.Collections.Generic;
using System.Text.Json;
using static System.Runtime.CompilerServices.RuntimeHelpers;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Collection of transform plugins. It starts with no built-in entries, so the transforms it
    /// applies come from the plugin options and collection passed to _transformDataSources.
    /// </summary>
    public class _BuildInDataSourceTransformCollection : _BuildInObjectCollection<IDataSourceTransform>
    {
        /// <summary>
        /// Shared instance, created on the first call to _defaultBuildInDataSourceTransforms and
        /// reused after that.
        /// </summary>
        static _BuildInDataSourceTransformCollection _defaultBuildInDataSourceTransforms__cache = null;

        public const string _pluginType = "DataSourceTransform";

        /// <summary>
        /// Synchronized makes the static method lock on the type, so concurrent first calls still
        /// create only one instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _BuildInDataSourceTransformCollection _defaultBuildInDataSourceTransforms()
        {
            if (_defaultBuildInDataSourceTransforms__cache == null)
            {
                _defaultBuildInDataSourceTransforms__cache = new _BuildInDataSourceTransformCollection(new List<IDataSourceTransform>());
            }

            return _defaultBuildInDataSourceTransforms__cache;
        }

        /// <summary>
        /// The constructor is private, so instances are only obtained through
        /// _defaultBuildInDataSourceTransforms.
        /// </summary>
        private _BuildInDataSourceTransformCollection(List<IDataSourceTransform> buildInPlugins) : base(buildInPlugins, cz.j("", 58536)) { }

        /// <summary>
        /// Narrows a generic plugin to a transform, returning null for a plugin that does not
        /// implement IDataSourceTransform.
        /// </summary>
        protected override IDataSourceTransform _convert(IPlugin plugin)
        {
            if (plugin is IDataSourceTransform)
            {
                return (plugin as IDataSourceTransform);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Applies transforms with options as the outer loop and transforms as the inner loop. With
        /// options o1, o2 and transforms t1, t2, the calls run o1·t1, o1·t2, o2·t1, o2·t2. Nothing
        /// is applied when the dictionary has no source list or its count fails the check.
        /// </summary>
        public void _transformDataSources(IDataSourceDictionary dataSourceDictionary, List<GrapeCity.DataVisualization.Options.ITransformOption> options, List<GrapeCity.DataVisualization.Options.IConfigPluginOption> pluginOptions, PluginCollection pluginCollection = null)
        {
            if (dataSourceDictionary._dataSources != null)
            {
                // Transforms are resolved before the count check, so _objects still runs when the
                // source list is empty.
                List<_BuildInObjectInfo<IDataSourceTransform>> transforms = _objects(pluginOptions, pluginCollection);

                if (dataSourceDictionary._dataSources.Count > cy.a(0))
                {
                    foreach (var option in options)
                    {
                        foreach (var transformInfo in transforms)
                        {
                            transformInfo.item.transform(dataSourceDictionary, option, pluginCollection);
                        }
                    }
                }
            }
        }
    }
}
internal class OptionValueConverter
{
    public static string ToAggregateString(Aggregate aggregate)
    {
        return aggregate.ToString();
    }
    /// <summary>
    /// Null input gives null. An existing IColorOption is returned as is. A value whose type name
    /// matches is parsed as a string, and a JsonElement is deserialized. Anything else throws.
    /// </summary>
    public static IColorOption ToColorOption(object a)
    {
        if ((a == null ? 0 : 1) != cy.a(0))
        {
            IColorOption result = a as IColorOption;
            if (result != null)
            {
                return result;
            }
            if (Functions.TypeOf(a) == cz.j("", 60949))
            {
                IColorOption data = _ColorOptionConverterUtility._toColorOptionFromString(_AnyTypeExtension._toString(a), null);
                if (data != null)
                {
                    return data;
                }
                // Reached when the type matched but parsing returned no color.
                throw new OptionError(ErrorCode.Cannot_convert_to_IColorOption, new[] { a });
            }
            if (a is JsonElement)
            {
                return new _ColorOptionConverter(true)._fromJson((JsonElement)a, new _JsonDeserializerSettings(null));
            }
            throw new OptionError(ErrorCode.Cannot_convert_to_IColorOption, new[] { a });
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// The lower flag controls both bounds: when true, out-of-range values are clamped; when false,
    /// they throw. With min 0 and max 100, an input of 150 returns 100 if lower is true, or throws
    /// Value_greater_than_maximun if it is false.
    /// </summary>
    public static double? ToNumber(object a, double? min = null, double? max = null, bool lower = false)
    {
        if ((a == null ? 0 : 1) != cy.a(0))
        {
            if (Functions.TypeOf(a) == cz.j("", 61926))
            {
                if (!Functions.isNaN(a))
                {
                    double? value = ObjectUtil.ToDouble(a);
                    if (min != null)
                    {
                        if (value < min)
                        {
                            if (lower == true)
                            {
                                value = min;
                            }
                            else
                            {
                                throw new OptionError(ErrorCode.Value_lower_than_minimum, new[] { a, min });
                            }
                        }
                    }
                    if (max != null)
                    {
                        if (value > max)
                        {
                            if (lower == true)
                            {
                                value = max;
                            }
                            else
                            {
                                throw new OptionError(ErrorCode.Value_greater_than_maximun, new[] { a, max });
                            }
                        }
                    }
                    return value;
                }
            }
            // Reached for NaN and for any value whose type does not match, including values that
            // are not numbers.
            throw new OptionError(ErrorCode.Cannot_convert_to_Number, new[] { a });
        }
        else
        {
            return null;
        }
    }
}


namespace GrapeCity.DataVisualization.Chart
{
    public class _DataUtility
    {
        /// <summary>
        /// Fields are set through the IDataOption interface on a new _DataOption created with no
        /// JSON source.
        /// </summary>
        public static GrapeCity.DataVisualization.Options.IDataOption _buildData(string name, List<object> values, List<string> dateFormats = default)
        {
            var _json = new GrapeCity.DataVisualization.Options._DataOption(default(JsonElement?), default(bool?));

            ((GrapeCity.DataVisualization.Options.IDataOption) _json).name = name;

            ((GrapeCity.DataVisualization.Options.IDataOption) _json).values = values;

            ((GrapeCity.DataVisualization.Options.IDataOption) _json).dateFormats = dateFormats;

            return _json;
        }
    }
}
namespace GrapeCity.DataVisualization.Chart
{
    public partial class _DataValueTypeUtility
    {
        
        /// <summary>
        /// A null value never counts as NaN, since only non-null values reach the Functions.isNaN
        /// check.
        /// </summary>
        public static bool _isNaN(GrapeCity.DataVisualization.Options.DataValueType value)
        {
            if ((value.isNull == false))
            {
                if (Functions.isNaN(value.value))
                {
                    return cy.a(1) != 0;
                }
            }
            return cy.a(0) != 0;
        }
    }
}
