/*
 * Maps CSS color keywords to rgb() strings, so _RgbaColor.fromCss can turn a name into text its
 * rgb( branch parses. The lookup ignores case. Anything not in the table, such as hex or
 * functional notation, passes through unchanged, so every color string can be routed through here
 * first.
 */
using System.Collections.Generic;

namespace DataVisualization.core {
    class _CssNamedColor {
        /// <summary>
        /// All keys are lowercase; toCssRgbaColor lowercases its argument to match them.
        /// </summary>
        private Dictionary<string, string> __namedColors = new Dictionary<string, string>();

        /// <summary>
        /// The table is filled once per instance. _RgbaColor keeps a single static instance, so it
        /// is built once, when that type is first used.
        /// </summary>
        public _CssNamedColor() {
            // Each value uses the rgb(r, g, b) form with three comma-separated integers, the
            // three-part shape that _RgbaColor.fromCss requires. "transparent" has no entry here;
            // _RgbaColor.fromCss handles it itself.
            this.__namedColors["aliceblue"] = "rgb(240, 248, 255)";
            this.__namedColors["antiquewhite"] = "rgb(250, 235, 215)";
            // Some values have a space after the opening parenthesis. int.Parse accepts leading
            // and trailing whitespace by default, so " 0" parses as 0.
            this.__namedColors["aqua"] = "rgb( 0, 255, 255)";
            this.__namedColors["aquamarine"] = "rgb(127, 255, 212)";
            this.__namedColors["azure"] = "rgb(240, 255, 255)";
            this.__namedColors["beige"] = "rgb(245, 245, 220)";
            this.__namedColors["bisque"] = "rgb(255, 228, 196)";
            this.__namedColors["black"] = "rgb( 0, 0, 0)";
            this.__namedColors["blanchedalmond"] = "rgb(255, 235, 205)";
            this.__namedColors["blue"] = "rgb( 0, 0, 255)";
            this.__namedColors["blueviolet"] = "rgb(138, 43, 226)";
            this.__namedColors["brown"] = "rgb(165, 42, 42)";
            this.__namedColors["burlywood"] = "rgb(222, 184, 135)";
            this.__namedColors["cadetblue"] = "rgb( 95, 158, 160)";
            this.__namedColors["chartreuse"] = "rgb(127, 255, 0)";
            this.__namedColors["chocolate"] = "rgb(210, 105, 30)";
            this.__namedColors["coral"] = "rgb(255, 127, 80)";
            this.__namedColors["cornflowerblue"] = "rgb(100, 149, 237)";
            this.__namedColors["cornsilk"] = "rgb(255, 248, 220)";
            this.__namedColors["crimson"] = "rgb(220, 20, 60)";
            // Has the same value as aqua. Repeated values are fine because only keys must be
            // unique, and the indexer overwrites a repeated key instead of throwing.
            this.__namedColors["cyan"] = "rgb( 0, 255, 255)";
            this.__namedColors["darkblue"] = "rgb( 0, 0, 139)";
            this.__namedColors["darkcyan"] = "rgb( 0, 139, 139)";
            this.__namedColors["darkgoldenrod"] = "rgb(184, 134, 11)";
            this.__namedColors["darkgray"] = "rgb(169, 169, 169)";
            this.__namedColors["darkgreen"] = "rgb( 0, 100, 0)";
            // Both the gray and grey spellings are listed for each gray-family name, so either
            // spelling resolves to the same value.
            this.__namedColors["darkgrey"] = "rgb(169, 169, 169)";
            this.__namedColors["darkkhaki"] = "rgb(189, 183, 107)";
            this.__namedColors["darkmagenta"] = "rgb(139, 0, 139)";
            this.__namedColors["darkolivegreen"] = "rgb( 85, 107, 47)";
            this.__namedColors["darkorange"] = "rgb(255, 140, 0)";
            this.__namedColors["darkorchid"] = "rgb(153, 50, 204)";
            this.__namedColors["darkred"] = "rgb(139, 0, 0)";
            this.__namedColors["darksalmon"] = "rgb(233, 150, 122)";
            this.__namedColors["darkseagreen"] = "rgb(143, 188, 143)";
            this.__namedColors["darkslateblue"] = "rgb( 72, 61, 139)";
            this.__namedColors["darkslategray"] = "rgb( 47, 79, 79)";
            this.__namedColors["darkslategrey"] = "rgb( 47, 79, 79)";
            this.__namedColors["darkturquoise"] = "rgb( 0, 206, 209)";
            this.__namedColors["darkviolet"] = "rgb(148, 0, 211)";
            this.__namedColors["deeppink"] = "rgb(255, 20, 147)";
            this.__namedColors["deepskyblue"] = "rgb( 0, 191, 255)";
            this.__namedColors["dimgray"] = "rgb(105, 105, 105)";
            this.__namedColors["dimgrey"] = "rgb(105, 105, 105)";
            this.__namedColors["dodgerblue"] = "rgb( 30, 144, 255)";
            this.__namedColors["firebrick"] = "rgb(178, 34, 34)";
            this.__namedColors["floralwhite"] = "rgb(255, 250, 240)";
            this.__namedColors["forestgreen"] = "rgb( 34, 139, 34)";
            // Has the same value as magenta further down.
            this.__namedColors["fuchsia"] = "rgb(255, 0, 255)";
            this.__namedColors["gainsboro"] = "rgb(220, 220, 220)";
            this.__namedColors["ghostwhite"] = "rgb(248, 248, 255)";
            this.__namedColors["gold"] = "rgb(255, 215, 0)";
            this.__namedColors["goldenrod"] = "rgb(218, 165, 32)";
            this.__namedColors["gray"] = "rgb(128, 128, 128)";
            this.__namedColors["grey"] = "rgb(128, 128, 128)";
            this.__namedColors["green"] = "rgb( 0, 128, 0)";
            this.__namedColors["greenyellow"] = "rgb(173, 255, 47)";
            this.__namedColors["honeydew"] = "rgb(240, 255, 240)";
            this.__namedColors["hotpink"] = "rgb(255, 105, 180)";
            this.__namedColors["indianred"] = "rgb(205, 92, 92)";
            this.__namedColors["indigo"] = "rgb( 75, 0, 130)";
            this.__namedColors["ivory"] = "rgb(255, 255, 240)";
            this.__namedColors["khaki"] = "rgb(240, 230, 140)";
            this.__namedColors["lavender"] = "rgb(230, 230, 250)";
            this.__namedColors["lavenderblush"] = "rgb(255, 240, 245)";
            this.__namedColors["lawngreen"] = "rgb(124, 252, 0)";
            this.__namedColors["lemonchiffon"] = "rgb(255, 250, 205)";
            this.__namedColors["lightblue"] = "rgb(173, 216, 230)";
            this.__namedColors["lightcoral"] = "rgb(240, 128, 128)";
            this.__namedColors["lightcyan"] = "rgb(224, 255, 255)";
            this.__namedColors["lightgoldenrodyellow"] = "rgb(250, 250, 210)";
            this.__namedColors["lightgray"] = "rgb(211, 211, 211)";
            this.__namedColors["lightgreen"] = "rgb(144, 238, 144)";
            this.__namedColors["lightgrey"] = "rgb(211, 211, 211)";
            this.__namedColors["lightpink"] = "rgb(255, 182, 193)";
            this.__namedColors["lightsalmon"] = "rgb(255, 160, 122)";
            this.__namedColors["lightseagreen"] = "rgb( 32, 178, 170)";
            this.__namedColors["lightskyblue"] = "rgb(135, 206, 250)";
            this.__namedColors["lightslategray"] = "rgb(119, 136, 153)";
            this.__namedColors["lightslategrey"] = "rgb(119, 136, 153)";
            this.__namedColors["lightsteelblue"] = "rgb(176, 196, 222)";
            this.__namedColors["lightyellow"] = "rgb(255, 255, 224)";
            this.__namedColors["lime"] = "rgb( 0, 255, 0)";
            this.__namedColors["limegreen"] = "rgb( 50, 205, 50)";
            this.__namedColors["linen"] = "rgb(250, 240, 230)";
            this.__namedColors["magenta"] = "rgb(255, 0, 255)";
            this.__namedColors["maroon"] = "rgb(128, 0, 0)";
            this.__namedColors["mediumaquamarine"] = "rgb(102, 205, 170)";
            this.__namedColors["mediumblue"] = "rgb( 0, 0, 205)";
            this.__namedColors["mediumorchid"] = "rgb(186, 85, 211)";
            this.__namedColors["mediumpurple"] = "rgb(147, 112, 219)";
            this.__namedColors["mediumseagreen"] = "rgb( 60, 179, 113)";
            this.__namedColors["mediumslateblue"] = "rgb(123, 104, 238)";
            this.__namedColors["mediumspringgreen"] = "rgb( 0, 250, 154)";
            this.__namedColors["mediumturquoise"] = "rgb( 72, 209, 204)";
            this.__namedColors["mediumvioletred"] = "rgb(199, 21, 133)";
            this.__namedColors["midnightblue"] = "rgb( 25, 25, 112)";
            this.__namedColors["mintcream"] = "rgb(245, 255, 250)";
            this.__namedColors["mistyrose"] = "rgb(255, 228, 225)";
            this.__namedColors["moccasin"] = "rgb(255, 228, 181)";
            this.__namedColors["navajowhite"] = "rgb(255, 222, 173)";
            this.__namedColors["navy"] = "rgb( 0, 0, 128)";
            this.__namedColors["oldlace"] = "rgb(253, 245, 230)";
            this.__namedColors["olive"] = "rgb(128, 128, 0)";
            this.__namedColors["olivedrab"] = "rgb(107, 142, 35)";
            this.__namedColors["orange"] = "rgb(255, 165, 0)";
            this.__namedColors["orangered"] = "rgb(255, 69, 0)";
            this.__namedColors["orchid"] = "rgb(218, 112, 214)";
            this.__namedColors["palegoldenrod"] = "rgb(238, 232, 170)";
            this.__namedColors["palegreen"] = "rgb(152, 251, 152)";
            this.__namedColors["paleturquoise"] = "rgb(175, 238, 238)";
            this.__namedColors["palevioletred"] = "rgb(219, 112, 147)";
            this.__namedColors["papayawhip"] = "rgb(255, 239, 213)";
            this.__namedColors["peachpuff"] = "rgb(255, 218, 185)";
            this.__namedColors["peru"] = "rgb(205, 133, 63)";
            this.__namedColors["pink"] = "rgb(255, 192, 203)";
            this.__namedColors["plum"] = "rgb(221, 160, 221)";
            this.__namedColors["powderblue"] = "rgb(176, 224, 230)";
            this.__namedColors["purple"] = "rgb(128, 0, 128)";
            this.__namedColors["red"] = "rgb(255, 0, 0)";
            this.__namedColors["rosybrown"] = "rgb(188, 143, 143)";
            this.__namedColors["royalblue"] = "rgb( 65, 105, 225)";
            this.__namedColors["saddlebrown"] = "rgb(139, 69, 19)";
            this.__namedColors["salmon"] = "rgb(250, 128, 114)";
            this.__namedColors["sandybrown"] = "rgb(244, 164, 96)";
            this.__namedColors["seagreen"] = "rgb( 46, 139, 87)";
            this.__namedColors["seashell"] = "rgb(255, 245, 238)";
            this.__namedColors["sienna"] = "rgb(160, 82, 45)";
            this.__namedColors["silver"] = "rgb(192, 192, 192)";
            this.__namedColors["skyblue"] = "rgb(135, 206, 235)";
            this.__namedColors["slateblue"] = "rgb(106, 90, 205)";
            this.__namedColors["slategray"] = "rgb(112, 128, 144)";
            this.__namedColors["slategrey"] = "rgb(112, 128, 144)";
            this.__namedColors["snow"] = "rgb(255, 250, 250)";
            this.__namedColors["springgreen"] = "rgb( 0, 255, 127)";
            this.__namedColors["steelblue"] = "rgb( 70, 130, 180)";
            this.__namedColors["tan"] = "rgb(210, 180, 140)";
            this.__namedColors["teal"] = "rgb( 0, 128, 128)";
            this.__namedColors["thistle"] = "rgb(216, 191, 216)";
            this.__namedColors["tomato"] = "rgb(255, 99, 71)";
            this.__namedColors["turquoise"] = "rgb( 64, 224, 208)";
            this.__namedColors["violet"] = "rgb(238, 130, 238)";
            this.__namedColors["wheat"] = "rgb(245, 222, 179)";
            this.__namedColors["white"] = "rgb(255, 255, 255)";
            this.__namedColors["whitesmoke"] = "rgb(245, 245, 245)";
            this.__namedColors["yellow"] = "rgb(255, 255, 0)";
            this.__namedColors["yellowgreen"] = "rgb(154, 205, 50)";
        }

        /// <summary>
        /// Returns the mapped rgb() string for a known name and otherwise the input unchanged. A
        /// null name throws NullReferenceException from ToLower.
        /// </summary>
        public string toCssRgbaColor(string name) {
            if (this.__namedColors.ContainsKey(name.ToLower())) {
                return this.__namedColors[name.ToLower()];
            }

            // Unknown names come back as given, e.g. "#ff0000" or "rgb(1,2,3)", and the caller's
            // own parsing handles them.
            return name;
        }
    }
}
