/*
 * Defines the designer's zoom range of 0.5 to 4.0, its preset steps, and conversions between scale
 * factors and percent strings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GrapeCity.QuaveRen.Design
{
    static class ZoomValues
    {
        public const float MinZoomValue = 0.5f;
        public const float MaxZoomValue = 4.0f;
        static readonly IList<float> __zoomValues = new List<float> { 0.5f, 0.75f, 1f, 1.5f, 2f, 2.5f, 3f, 3.5f, 4f }.AsReadOnly();
        static readonly IList<string> __stringValues = __zoomValues.Select(FloatToPercent).ToList().AsReadOnly();

        public static IList<string> ValueStrings { get { return __stringValues; } }
        public static IList<float> Values { get { return __zoomValues; } }

        public static string FloatToPercent(float factor)
        {
            // Rounds to a whole percent: 0.75 becomes "75%", and 1.234 becomes "123%".
            return ((int)Math.Round(factor * 100)).ToString() + "%";
        }

        public static bool PercentToFloat(string percent, out float factor)
        {
            // Surrounding whitespace and '%' are removed, so " 150% " parses to 150 and becomes
            // 1.5. Parsing uses the current UI culture's decimal separator. A null input makes
            // TryParse fail.
            percent = percent?.Trim().Trim('%');
            var success = float.TryParse(percent, NumberStyles.Float, CultureInfo.CurrentUICulture, out factor);
            if (success)
            {
                factor = factor / 100;
            }
            return success;
        }

        /// <summary>
        /// On a parse failure scaleFactor is left unchanged; on success it is clamped, so "600%"
        /// sets 4.0.
        /// </summary>
        public static bool SetScaleFactor(string percent, ref float scaleFactor)
        {
            float newScale;
            var result = PercentToFloat(percent, out newScale);
            if (result)
            {
                scaleFactor = Fit(newScale);
            }
            return result;
        }

        public static float Fit(float scaleFactor)
        {
            // Clamps to the range, for example 0.2 becomes 0.5 and 5 becomes 4.
            return Math.Min(Math.Max(scaleFactor, MinZoomValue), MaxZoomValue);
        }

        public static void Validate(float value, string propertyName)
        {
            if (value < MinZoomValue || value > MaxZoomValue)
            {
                throw new ArgumentException(
                    string.Format(Resources.CommonResources.DesignerZoomValueException, value, propertyName,
                        MaxZoomValue, MinZoomValue));
            }
        }
    }
}
