/*
 * Applies a conditional formatting action's properties to series views. A fixed set of property
 * names is mapped onto a series config's color and style fields, and any other name is sent to a
 * cached path binding. Colors are parsed with the base class helpers. "lineAspect" applies only to
 * line and area series and accepts a number or a string that is converted to a LineAspect value.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _SeriesTargetElementAction : _TargetElementAction<ISeriesView>
    {
        public _SeriesTargetElementAction(IRuleActionOption option, List<IConfigPluginOption> pluginOptions, PluginCollection pluginCollction) : base(option, pluginOptions, pluginCollction)
        {
        }

        protected override void _assign(ISeriesView target, string name, object value)
        {
            // Targets that are not ISeriesConfig receive no assignment at all, not even through
            // the path binding.
            if (target is ISeriesConfig seriesConfig)
            {
                if (name == "color")
                {
                    // "color" sets the series color as a full IColor, while the other color names
                    // set style entries as IColorOption values.
                    IColor color = this._parseColorValue(value);
                    seriesConfig.color = color;
                }
                else if (name == "borderColor")
                {
                    IColorOption borderColor = this._parseColorOptionValue(value);
                    seriesConfig.style.stroke = borderColor;
                }
                else if (name == "textColor")
                {
                    IColorOption textColor = this._parseColorOptionValue(value);
                    seriesConfig.style.fill = textColor;
                }
                else if (name == "backgroundColor")
                {
                    IColorOption backgroundColor = this._parseColorOptionValue(value);
                    seriesConfig.style.backgroundColor = backgroundColor;
                }
                else if (name == "symbolBorderColor")
                {
                    IColorOption symbolBorderColor = this._parseColorOptionValue(value);
                    seriesConfig.style.symbolStroke = symbolBorderColor;
                }
                else if (name == "symbolBackground")
                {
                    IColorOption symbolBackground = this._parseColorOptionValue(value);
                    seriesConfig.style.symbolFill = symbolBackground;
                }
                else if (target is ILineAreaSeriesConfig lineAreaSeries && name == "lineAspect")
                {
                    var aspect = this._parseEnumValue(value);
                    // A value that does not convert to a LineAspect value leaves the current
                    // aspect unchanged.
                    if (aspect == null)
                        return;

                    lineAreaSeries.lineAspect
                        = _NativeExtension._enumValueToEnum<LineAspect>(aspect.Value, typeof(LineAspect));
                }
                else
                {
                    // Unmatched names are treated as property paths on the target view.
                    _getBinding(name)._setValue(target, value);
                }
            }
        }

        private int? _parseEnumValue(object? value)
        {
            // The type test comes before each cast, so every cast matches the runtime type; values
            // of any other type yield null.
            if (Functions.TypeOf(value) == "number")
            {
                return _AnyTypeExtension._toEnumValueOrNull((double)value, typeof(LineAspect));
            }
            else if (Functions.TypeOf(value) == "string")
            {
                return _AnyTypeExtension._toEnumValueOrNull((string)value, typeof(LineAspect));
            }

            return null;
        }
    }
}
