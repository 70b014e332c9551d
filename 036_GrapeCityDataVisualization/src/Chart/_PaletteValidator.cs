/*
 * Filters a list of color strings into a new list of trimmed entries that _ColorUtility can parse,
 * keeping the literal text null as a placeholder. Unparsable colors are reported as OutOfRange and
 * dropped. Null, empty or whitespace-only entries are dropped, and are reported as IsNull only
 * when _getInstanceStrictMode returns non-null for the instance. A null palette yields an empty
 * list.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PaletteValidator : _BaseValidator<List<string>>
    {
        public _PaletteValidator(bool strictMode = true) : base(strictMode)
        {
        }

        public override List<string> validate(List<string> palette, string propName, object instance)
        {
            if (palette == null)
            {
                return new List<string>();
            }

            var result = new List<string>();

            foreach (var colorString in palette)
            {
                var colorTrim = colorString?.trim();
                if (colorTrim != null && colorTrim != "")
                {
                    // The word null passes through unchecked, so an entry of "  null " becomes
                    // "null".
                    if (colorTrim == "null")
                    {
                        result.push("null");
                        continue;
                    }

                    if (_ColorUtility._toStringColor(colorTrim) == null)
                    {
                        this._processError<string>(colorTrim, propName, instance, ErrorCode.OutOfRange);
                        continue;
                    }

                    result.push(colorTrim);
                    continue;
                }

                // Reached only for null or blank entries, which are never added to the result.
                if (_getInstanceStrictMode(instance) != null)
                {
                    this._processError<string>(colorTrim, propName, instance, ErrorCode.IsNull);
                }
            }

            return result;
        }
    }
}
