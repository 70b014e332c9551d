/*
 * Turns a JSON gradient direction into an angle in degrees. _fromJson first tries a
 * GradientSideOrCorner name, which _toAngleFromGradientSideOrCorner maps to an angle. It then
 * tries a number or numeric string through _convertNumber. Null or unreadable input falls back to
 * the default angle given to the constructor.
 */
using System;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Options
{
    public class _LinearGradientAngleOptionConverter : _JsonDeserializerConverter<double?>
    {
        /// <summary>
        /// Angle returned for JSON null and after a failed conversion.
        /// </summary>
        private double _defaultValue;

        public _LinearGradientAngleOptionConverter(bool strictMode, double defaultValue) : base(strictMode)
        {
            _defaultValue = defaultValue;
        }

        public override double? _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {

            if (!(!json.IsNullJsonElement()))
            {
                return _defaultValue;
            }
            int? value2 = _AnyTypeExtension._toEnumValueOrNull(json, typeof(GradientSideOrCorner));
            // A matching side or corner name wins over numeric parsing; for example, topleft
            // becomes 225.
            if (!(value2 == null))
            {
                return _toAngleFromGradientSideOrCorner(_NativeExtension._enumValueToEnum<GradientSideOrCorner>(value2.Value, typeof(GradientSideOrCorner)));
            }
            var value = _convertNumber(json);
            if (!(global::GrapeCity.DataVisualization.TypeScript.Functions.isNaN(value)))
            {
                return value;
            }
            _processError(json, settings, ErrorCode.TYPE_UNEXPECTED);
            return _defaultValue;
        }


        /// <summary>
        /// The eight directions step by 45 degrees: bottom 0, bottomright 45, right 90, topright
        /// 135, top 180, topleft 225, left 270 and bottomleft 315. Any other value gives 0, the
        /// same as bottom.
        /// </summary>
        public static double _toAngleFromGradientSideOrCorner(GradientSideOrCorner value)
        {
            switch ((int)(value))
            {
                case (int)GradientSideOrCorner.right:
                    return 90.0;
                case (int)GradientSideOrCorner.bottomright:
                    return 45.0;
                case (int)GradientSideOrCorner.bottom:
                    return 0.0;
                case (int)GradientSideOrCorner.bottomleft:
                    return 315.0;
                case (int)GradientSideOrCorner.left:
                    return 270.0;
                case (int)GradientSideOrCorner.topleft:
                    return 225.0;
                case (int)GradientSideOrCorner.top:
                    return 180.0;
                case (int)GradientSideOrCorner.topright:
                    return 135.0;
                default:
                    return 0.0;
            }
        }

        /// <summary>
        /// A string is read with parseFloat, and anything that is neither a string nor a number
        /// returns NaN. The caller's NaN check therefore sends both unreadable strings and other
        /// kinds to the error path.
        /// </summary>
        private double _convertNumber(JsonElement json)
        {
            if (json._isString())
            {
                return Functions.parseFloat(json._getString());
            }
            if (json._isNumber())
            {
                return json._getNumber();
            }
            return double.NaN;
        }
    }

}
