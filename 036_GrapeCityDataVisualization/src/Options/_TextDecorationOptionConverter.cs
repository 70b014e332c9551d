/*
 * Converts JSON into a text decoration option with overline, lineThrough and underline flags. It
 * accepts three forms: a comma-separated string of flag names, a number read as a bit mask of
 * TextDecoration values, or an object passed to _fromJsonExt. Null gives null. Any other kind
 * reports an error and gives null.
 */
using System.Linq;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Options
{
    public class _TextDecorationOptionConverter : _BaseOptionConverter<ITextDecorationOption>
    {
        public _TextDecorationOptionConverter(bool strictMode) : base(strictMode)
        {
        }

        public override ITextDecorationOption _fromJson(JsonElement json, _JsonDeserializerSettings settings)
        {
            if (json.itNull())
            {
                return null;
            }
            if (json.isString())
            {
                var @string = json.valueAsString();
                // Flags start as null, so in the string form a flag that is not named stays null
                // rather than false.
                bool? overline = null;
                bool? lineThrough = null;
                bool? underline = null;

                // Tokens are trimmed, so "underline, overline" matches both names. Repeating a
                // name only sets the same flag again.
                foreach (var e in @string.split(",").Select(s => s.trim()))
                {
                    if (e == "overline")
                    {
                        overline = true;
                    }
                    else if (e == "lineThrough")
                    {
                        lineThrough = true;
                    }
                    else if (e == "underline")
                    {
                        underline = true;
                    }
                    else
                    {
                        // An unknown token reports an error against the whole string but does not
                        // stop the loop. "underline,bold" still returns underline set to true.
                        _processError(json, settings, ErrorCode.UnknownProperty);
                    }
                }
                return new _TextDecorationOption(null, settings.strictMode) { overline = overline, lineThrough = lineThrough, underline = underline };
            }
            else if (json.isNumber())
            {
                var _enum = json.valueAsInt32();
                // Each flag is true when its TextDecoration bit is present in the number. Unlike
                // the string form, all three flags are set to true or false. A value that combines
                // the Overline and Underline bits gives lineThrough false.
                var overline = ((int)TextDecoration.Overline & _enum) > 0;
                var lineThrough = ((int)TextDecoration.LineThrough & _enum) > 0;
                var underline = ((int)TextDecoration.Underline & _enum) > 0;
                return new _TextDecorationOption(null, settings.strictMode) { overline = overline, lineThrough = lineThrough, underline = underline };
            }
            else if (json.isObject())
            {
                return this._fromJsonExt(new _TextDecorationOption(null, settings.strictMode), json, settings);
            }
            _processError(json, settings, ErrorCode.UnknownProperty);
            return null;
        }
    }
}
