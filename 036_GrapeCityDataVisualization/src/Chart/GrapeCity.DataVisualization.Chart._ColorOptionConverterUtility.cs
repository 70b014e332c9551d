/*
 * Converts color settings, given either as CSS-like strings or as JSON objects, into color option
 * objects: plain CSS colors, linear and radial gradients, and patterns. String input is tried as a
 * CSS color, then as a linear-gradient(...) form and then as a radial-gradient(...) form, and the
 * first parser that returns non-null wins. Gradient strings are split into top-level comma parts.
 * A leading direction, angle, shape or position part is decoded, and the remaining parts go
 * through the public color-stop parser. JSON objects are dispatched on their type field, or
 * failing that on an image or color field, and are filled by the option JSON reader. Unreadable
 * input gives null, except an unknown type in strict mode, which throws.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Text.Json;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Holds only static converters and keeps no state between calls.
    /// </summary>
    public class _ColorOptionConverterUtility
    {
        /// <summary>
        /// Returns null when the trimmed string matches none of the three forms. Only this method
        /// supplies default settings; the other public methods read settings.strictMode directly
        /// and so need a non-null argument.
        /// </summary>
        public static IColorOption _toColorOptionFromString(string value, _JsonDeserializerSettings settings = null)
        {
            if (settings == null) { settings = new _JsonDeserializerSettings(); };

            value = value.trim();

            {
                // The CSS color check runs first, so a string it accepts is never examined as a
                // gradient.
                var option = _cssColorFromCssColorString(value, settings);
                if (option != null) return option;
            }    
            
            {
                var option = _linearGradientFromCssLinearGradientString(value, settings);
                if (option != null) return option;
            }    
            
            {
                var option = _radialGradientFromCssRadialGradientString(value, settings);
                if (option != null) return option;
            }

            return null;
        }

        /// <summary>
        /// Dispatch order is type, then image, then color, so an object carrying both image and
        /// color becomes a pattern.
        /// </summary>
        public static IColorOption _toColorOptionFromObject(JsonElement value, _JsonDeserializerSettings settings)
        {           
            if (value._has("type"))
            {
                var valueOfType = value._get("type");
                // A type value that names no ColorOptionType member skips the image and color
                // checks and goes straight to the strict-mode check below.
                var typeNumber = valueOfType._toEnumValueOrNull(typeof(ColorOptionType));
                if (typeNumber != null)
                {
                    var type = typeNumber.Value._enumValueToEnum<ColorOptionType>(typeof(ColorOptionType));
                    if (type == ColorOptionType.LinearGradient)
                    {
                        JsonElement? json = null;
                        var option = new _LinearGradientOption(json, settings.strictMode);
                        _OptionJsonReader._fromJson(option, value, settings); 
                        // A gradient left with no color stops after reading is discarded, so this
                        // branch never returns an empty linear gradient; the radial branch below
                        // does the same.
                        if (option.colorStops.Count > 0)
                            return option;
                        return null;
                    }
                    if (type == ColorOptionType.RadialGradient)
                    {
                        JsonElement? json = null;                        
                        var option = new _RadialGradientOption(json, settings.strictMode);
                        _OptionJsonReader._fromJson(option, value, settings);
                        if (option.colorStops.Count > 0)
                            return option;
                        return null;
                    }
                    if (type == ColorOptionType.Pattern)
                    {
                        JsonElement? json = null;
                        // Pattern and CSS objects are returned as read, with no check on their
                        // content.
                        return _OptionJsonReader._fromJson(new _PatternOption(json, settings.strictMode), value, settings);   
                    }
                    if (type == ColorOptionType.CSS)
                    {
                        JsonElement? json = null;
                        return _OptionJsonReader._fromJson(new _CssColorOption(json, settings.strictMode), value, settings);
                    }
                }

                // Reached only when a type field is present but not handled above: strict mode
                // throws TypeNotFound with the offending value, otherwise the result is null.
                var strictMode = settings.strictMode;
                if (strictMode != null && strictMode == true)
                {
                    throw new OptionError(ErrorCode.TypeNotFound, valueOfType);
                }
                return null;        
            }

            if (value._has("image"))
            {
                JsonElement? json = null;
                return _OptionJsonReader._fromJson(new _PatternOption(json, settings.strictMode), value, settings);   
            }

            if (value._has("color"))
            {
                JsonElement? json = null;
                return _OptionJsonReader._fromJson(new _CssColorOption(json, settings.strictMode), value, settings);
            }

            return null;                   
        }

        /// <summary>
        /// Splits at the last space: "blue" gives a stop-less color, "blue 25%" gives stop 0.25 and
        /// "blue 0.4" gives stop 0.4.
        /// </summary>
        public static IColorStopOption _toColorStopOptionFromString(string value, _JsonDeserializerSettings settings)
        {
            value = value.trim();

            // find separator to split color and stop
            var separator = value.lastIndexOf(" ");
            if (separator == -1)
            {
                // No spaces are found, there is no stop value.
                var color = _ColorUtility._toStringColor(value);
                if (color == null)
                    return null;
                return new _ColorStopOption(default, settings.strictMode)
                {
                    color = color,
                    stop = null
                };
            }

            // Everything before the last space must parse as a color, or the result is null.
            var stopColor = _ColorUtility._toStringColor(value.slice(0, separator).trim());
            if (stopColor != null)
            {
                var restValue = value.slice(separator + 1); // after space
                // A bare percent sign after the space still yields a color stop, with no stop
                // value.
                if (restValue == "%")
                {
                    return new _ColorStopOption(default, settings.strictMode)
                    {
                        color = stopColor,
                        stop = null,
                    };
                }
                if (restValue.charAt(restValue.Length - 1) == "%")
                {
                    // For "25%" the sign is dropped and 25 parses, giving stop 25 / 100 = 0.25; a
                    // part that does not parse as a number makes the method return null.
                    var percentageValue = Functions.parseFloat(restValue.slice(0, restValue.Length - 1)); // slice to "%" is excluded
                    if (!Functions.isNaN(percentageValue))
                    {
                        return new _ColorStopOption(default, settings.strictMode)
                        {
                            color = stopColor,
                            stop = percentageValue / 100,
                        };
                    }
                }
                else
                {
                    var doubleValue = Functions.parseFloat(restValue);
                    if (!Functions.isNaN(doubleValue))
                    {
                        return new _ColorStopOption(default, settings.strictMode)
                        {
                            color = stopColor,
                            stop = doubleValue,
                        };
                    }
                }
            }
            // Reached when the color part is invalid or the stop value is not a number.
            return null;
        }

        #region private utilities

        /// <summary>
        /// Null input gives null, and the settings argument is unused. The option utility
        /// recognizes and normalizes the color string, and the factory builds the option from that
        /// result.
        /// </summary>
        static ICssColorOption _cssColorFromCssColorString(string value, _JsonDeserializerSettings _)
        {
            switch (value == null)
            {
                case true:
                    return null;
            }
            var cssColorString = _OptionUtility._toStringColorFromString(value);
            switch (cssColorString == null)
            {
                case true:
                    return null;
            }
            return _ColorOptionFactory._buildCssColorOptionFromCss(cssColorString);
        }

        static ILinearGradientOption _linearGradientFromCssLinearGradientString(string value, _JsonDeserializerSettings _)
        {
           // The pattern is anchored at both ends and the greedy group 2 runs up to the final
           // closing parenthesis, so "linear-gradient(45deg, red, blue)" yields "45deg, red,
           // blue".
           var found = value.match(new RegExp(@"^(repeating-)?linear-gradient\((.+)\)$")); 
           switch (found == null)
           {
                case true:
                    return null;
           }

            // Repeating gradients yield null, and the radial pattern cannot match this text
            // either, so the whole string converts to null.
            switch (found.get(1) == "repeating-")
            {
                case true:
                    return null;
            }

            return _linearGradientFromCssLinearGradientFunctionString(found.get(2), _);
        }

        static IRadialGradientOption _radialGradientFromCssRadialGradientString(string value, _JsonDeserializerSettings _)
        {
           var found = value.match(new RegExp(@"^(repeating-)?radial-gradient\((.+)\)$")); 
           switch (found == null)
           {
                case true:
                    return null;
           }

            // Repeating radial gradients likewise yield null.
            switch (found.get(1) == "repeating-")
            {
                case true:
                    return null;
            }

            return _radialGradientFromCssRadialGradientFunctionString(found.get(2), _);
        }

        static IRadialGradientOption _radialGradientFromCssRadialGradientFunctionString(string value, _JsonDeserializerSettings settings)
        {
            JsonElement? json = null;

            // Group 1 is the shape, group 2 is the word after it plus any trailing whitespace,
            // group 3 is that word alone and group 4 is the following comma; the position pattern
            // adds further groups. The combined pattern is unanchored, so it matches the first
            // circle or ellipse anywhere in the text.
            var shapePattern = @"(circle|ellipse)\s*(([^,\s]+)\s*)?(,\s*)?";
            var positionPattern = @"((at\s+)(([^,\s]*)\s*)?)?([^,]*)?(,)?";
            var regexpResult = value.match(new RegExp(shapePattern + positionPattern));
            // The lookahead rejects a comma that is followed by a closing parenthesis before any
            // opening one, so "rgb(1,2,3) 10%" stays a single part.
            var asArray = value.split(new RegExp(@",\s*(?![^(]*\))")); // commas inside parentheses are ignored
            IRadialGradientOption option = new _RadialGradientOption(json, settings.strictMode);

            if (regexpResult != null && (regexpResult.get(2) != null || regexpResult.get(4) != null))
            { // the first element holds the shape, extent or position, not a color stop
                asArray.shift();
            }

            var colors = new List<IColorStopOption>();
            for (var i = 0; i < asArray.Count; i++)
            {
                // Parts that are not valid color stops are left out of the list.
                var colorStop = _toColorStopOptionFromString(asArray[i], settings);
                switch (colorStop != null)
                {
                    case true: colors.push(colorStop); break;
                }
            }
            option.colorStops = colors;

            // Only the four CSS extent keywords are recognized, and any other group 2 text leaves
            // extentKeyword unset here. For example, "circle closest-side, red, blue" captures
            // "closest-side" in group 2, so the first part is dropped, red and blue become stops
            // and the extent is ClosestSide.
            if (regexpResult != null && regexpResult.get(2) != null)
            {
                if (regexpResult.get(2) == "closest-side")
                    option.extentKeyword = GradientExtentKeyword.ClosestSide;
                else if (regexpResult.get(2) == "closest-corner")
                    option.extentKeyword = GradientExtentKeyword.ClosestCorner;
                else if (regexpResult.get(2) == "farthest-side")
                    option.extentKeyword = GradientExtentKeyword.FarthestSide;
                else if (regexpResult.get(2) == "farthest-corner")
                    option.extentKeyword = GradientExtentKeyword.FarthestCorner;
            }

            if (regexpResult != null && regexpResult.get(4) != null)
            {
                // The captured text is trimmed, and the position parser returns one x entry and
                // one y entry.
                option.position = _radialGradientPositionFromCssPositionString(regexpResult.get(4).trim(), settings);
            }

            return option;
        }

        /// <summary>
        /// Builds an x and y position pair from whitespace-separated tokens, starting at offset 0.5
        /// from Left and 0.5 from Top.
        /// </summary>
        static List<IGradientPositionOption> _radialGradientPositionFromCssPositionString(
            string value, _JsonDeserializerSettings settings)
        {
            JsonElement? json = null;

            var parts = value.split(new RegExp(@"\s+"));
            var count = parts.Count;

            IGradientPositionOption x = new _GradientPositionOption(json, settings.strictMode);
            IGradientPositionOption y = new _GradientPositionOption(json, settings.strictMode);
            x.keyword = GradientPositionKeyword.Left;
            x.offset = 0.5;
            y.keyword = GradientPositionKeyword.Top;
            y.offset = 0.5;

            for (var i = 0; i < count; i++)
            {                       
                var part = parts[i];

                // A token counts as a percentage when its first percent sign is its last
                // character, and its number is divided by 100.
                if (part.search("%") == part.Length - 1) // ex. position parameter is 70%
                {
                    part = part.slice(0, part.Length - 1);
                    var offset = Functions.ToNumber(part) / 100;
                    if (!Functions.isNaN(offset))
                    {
                        // The axis that receives the offset depends on the token count and on the
                        // previous token. For "30% 70%", the first token gives x Left 0.3. The
                        // previous token of the second is not top or bottom, so it gives y offset
                        // 0.7, and y keeps the Top keyword.
                        if (count == 1 || i == 0)
                        { // only 1 length keyword option
                            x.keyword = GradientPositionKeyword.Left;
                            x.offset = offset;
                        }
                        else if (count == 2 && i == 1)
                        {
                            if (parts[i - 1] == "top" || parts[i - 1] == "bottom")
                                x.offset = offset; // x position option is set
                            else
                                y.offset = offset; // y position option is set
                        }
                        else if (count == 4)
                        { // x position and y position option are set
                            // For "right 20% bottom 10%", right sets x Right 0, 20% follows right
                            // so x offset becomes 0.2, bottom sets y Bottom 0, and 10% follows
                            // bottom so y offset becomes 0.1.
                            if (parts[i - 1] == "left" || parts[i - 1] == "right")
                                x.offset = offset; // x position option is set
                            if (parts[i - 1] == "top" || parts[i - 1] == "bottom")
                                y.offset = offset; // y position option is set
                        }
                    }
                }

                // An edge keyword resets its axis offset to 0, so a percentage only takes effect
                // when it comes after its keyword; other words such as center leave the current
                // values.
                if (part == "top")
                {
                    y.keyword = GradientPositionKeyword.Top;
                    y.offset = 0;
                }
                else if (part == "bottom")
                {
                    y.keyword = GradientPositionKeyword.Bottom;
                    y.offset = 0;
                }
                else if (part == "left")
                {
                    x.keyword = GradientPositionKeyword.Left;
                    x.offset = 0;
                }
                else if (part == "right")
                {
                    x.keyword = GradientPositionKeyword.Right;
                    x.offset = 0;
                }
            }
            // The list order is x first, then y.
            return new List<IGradientPositionOption> { x, y };
        }

        /// <summary>
        /// Decodes an optional leading direction or angle part, then turns each remaining part into
        /// a color stop.
        /// </summary>
        static ILinearGradientOption _linearGradientFromCssLinearGradientFunctionString(
            string value, _JsonDeserializerSettings settings)
        {
            JsonElement? json = null;
            ILinearGradientOption angle = new _LinearGradientOption(json, settings.strictMode);

            var asArray = value.split(new RegExp(@",\s*(?![^(]*\))"));
            var colorParts = asArray;

            if (asArray[0].slice(0, 2) == "to")
            {
                // "to top right" is lowercased, split on single spaces and each word capitalized
                // and joined into "ToTopRight", which is then parsed as a GradientSideOrCorner
                // name.
                var words = asArray[0].toLowerCase().split(" ");
                var resultValue = "";
                for (var i = 0; i < words.Count; i++)
                {
                    resultValue = resultValue + words[i].substring(0, 1).toUpperCase() + words[i].substring(1);
                }
                asArray[0] = resultValue;
            }

            if (asArray[0].slice(0, 2) == "To")
            {
                // A direction that names no enum member sets the angle to 0 instead of failing,
                // and the part is excluded from the color stops in either case.
                var parsedEnum = asArray[0]._toEnumValueOrNull(typeof(GradientSideOrCorner));
                if (parsedEnum == null)
                {
                    angle.angle = 0;
                }
                else
                {
                    angle.angle = _LinearGradientAngleOptionConverter._toAngleFromGradientSideOrCorner(
                        parsedEnum.Value._enumValueToEnum<GradientSideOrCorner>(
                            typeof(GradientSideOrCorner)));
                }
                colorParts = asArray.slice(1);
            }

            // This check runs on the possibly rewritten first part. "ToTopRight" does not end in
            // deg, and both branches slice from asArray, so the first part is dropped only once.
            // "45deg" gives angle 45, and a non-numeric prefix leaves the angle unchanged but
            // still drops the part.
            if (asArray[0].search("deg") == asArray[0].Length - "deg".Length)
            {
                var angleValue = Functions.ToNumber(asArray[0].slice(0, asArray[0].Length - "deg".Length));
                if (!Functions.isNaN(angleValue))
                {
                    angle.angle = angleValue;
                }
                colorParts = asArray.slice(1);
            }

            // When the first part is neither a direction nor an angle, it is read as a color stop
            // and the angle keeps its constructed value.
            var colors = new List<IColorStopOption>();
            for (var i = 0; i < colorParts.Count; i++)
            {
                colors.push(_toColorStopOptionFromString(colorParts[i], settings));
            }
            angle.colorStops = colors;
            return angle;
        }
        #endregion
    }
}
