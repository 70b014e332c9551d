/*
 * Turns an axis value into label text, either through a supplied string formatter using the axis's
 * label format and format-type option, or through the value's own string form.
 */
using GrapeCity.DataVisualization.Options;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _AxisLabelBuilder
    {
        private static _AxisLabelBuilder _defaultInstance;

        /// <summary>
        /// Lazily creates one shared instance; the Synchronized attribute makes concurrent first
        /// calls wait, so only one instance is created.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static _AxisLabelBuilder defaultAxisLabelBuilder()
        {
            if (_defaultInstance == null)
            {
                _defaultInstance = new _AxisLabelBuilder();
            }
            return _defaultInstance;
        }

        public string buildLabel(IAxisView axisView, IStringFormatting stringFormatting, DataValueType value, List<DataValueType> keys)
        {
            if (stringFormatting != null)
            {
                var formatOption = axisView._getDefinition()._option.format;
                var format = axisView._getLabelFormat(value, keys);
                // When the axis option has no format, a null type is passed to the formatter.
                return stringFormatting.format(format, value, formatOption != null ? formatOption.type : null);
            }
            else if(value != null)
            {
                return value.toString();
            }
            // Reached only when there is neither a formatter nor a value.
            return null;
        }
    }
}
