/*
 * Creates value options tagged as star, pixel or percentage, and parses strings such as "12px",
 * "50%" or a bare number into them. _parseValueWithUnit extracts the leading number and checks the
 * suffix. The string parsers try units in turn and send bare numbers to
 * _parseNumberPixelPercentageValueOption, which picks pixel or percentage by range.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public static class _ValueOptionExtension
    {

        public static IValueOption _starValueOption(this double value) => new _ValueOption {
            type = ValueOptionType.Star,
            value = value
        };

        public static IValueOption _pixelValueOption(this double value) => new _ValueOption {
            type = ValueOptionType.Pixel,
            value = value
        };

        public static IValueOption _percentageValueOption(this double value) => new _ValueOption {
            type = ValueOptionType.Percentage,
            value = value
        };

        public static double _parseValueWithUnit(this string str, string unit)
        {
            // Trimming and lowercasing let " 12PX " match the unit "px" and let an exponent
            // written as "E" match the pattern.
            str = str.trim().toLowerCase();

            // The pattern takes an unsigned number with an optional fraction and exponent plus
            // trailing spaces, so "-3px" yields NaN.
            const string NumberPct = @"^\s*(\d+(\.\d+)?(?:e[-+]?\d+)?)\s*";

            var re = new RegExp(NumberPct, "");
            var found = str.match(re);

            // The rest must equal the unit exactly, and an empty unit means a bare number; "12.5
            // px" matches "12.5 " and leaves "px", giving 12.5.
            if (found != null && str.slice(found[0].Length) == unit)
            {
                return Functions.parseFloat(found[0]);
            }

            return double.NaN;
        }
        
        public static IValueOption _parseNumberPixelPercentageValueOption(double num, double? minPercentage, double? maxPercentage, bool leftClose, bool rightClose = default)
        {
            // A number inside the range, or on a closed end, becomes a percentage kept as given,
            // not divided by 100; one outside becomes pixels. With min 0, max 1, leftClose true
            // and rightClose false, 0 and 0.5 become percentages, while 1 and 20 become pixels. A
            // null bound leaves that side open, and NaN gives null.
            if (Functions.isNaN(num) == false)
            {
                if (minPercentage != null)
                {
                    if (num < minPercentage.Value)
                    {
                        return _pixelValueOption(num);
                    }
                    else if (leftClose == false && num == minPercentage.Value)
                    {
                        return _pixelValueOption(num);
                    }
                }

                if (maxPercentage != null)
                {
                    if (num > maxPercentage.Value)
                    {
                        return _pixelValueOption(num);
                    }
                    else if (rightClose == false && num == maxPercentage.Value)
                    {
                        return _pixelValueOption(num);
                    }
                }

                return (_ValueOptionExtension._percentageValueOption(num));
            }
            
            return null;
        }

        public static IValueOption _parseStringPixelPercentageValueOption(string str, double? minPercentage, double? maxPercentage, bool leftClose, bool rightClose)
        {
            // Units are tried in the order px, %, then bare; a string that matches none gives
            // null.
            var pixelValue = _ValueOptionExtension._parseValueWithUnit(str, "px");
            if (Functions.isNaN(pixelValue) == false)
            {
                return (_pixelValueOption(pixelValue));
            }

            var percentageValue = _ValueOptionExtension._parseValueWithUnit(str, "%");
            if (Functions.isNaN(percentageValue) == false)
            {
                // A percent suffix is scaled to a fraction, so "50%" gives a percentage of 0.5.
                return (_ValueOptionExtension._percentageValueOption(percentageValue / 100));
            }
            
            var samePPValue = _ValueOptionExtension._parseValueWithUnit(str, "");
            if (Functions.isNaN(samePPValue) == false)
            {
                return _parseNumberPixelPercentageValueOption(samePPValue, minPercentage, maxPercentage, leftClose, rightClose);
            }
        
            return null;
        }
        
        /// <summary>
        /// Accepts only "px" or bare numbers, both as pixels, so "50%" gives null.
        /// </summary>
        public static IValueOption _parseStringPixelValueOption(string str)
        {
            var pixelValue = _ValueOptionExtension._parseValueWithUnit(str, "px");
            if (Functions.isNaN(pixelValue) == false)
            {
                return (_pixelValueOption(pixelValue));
            }

            pixelValue = _ValueOptionExtension._parseValueWithUnit(str, "");
            if (Functions.isNaN(pixelValue) == false)
            {
                return _pixelValueOption(pixelValue);
            }
            return null;
        }

    }
}
