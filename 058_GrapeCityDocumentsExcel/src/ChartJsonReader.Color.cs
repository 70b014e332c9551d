/*
 * Reads one chart color object from a Newtonsoft.Json streaming reader into a DrawingContainer,
 * one JSON property at a time, as part of the ChartJsonReader partial class. Most recognised
 * properties hold an array of color transforms. Each array is walked with its own depth check, and
 * each element is handed to a per-kind helper such as ReadPercentValue or ReadColorModifier, whose
 * result goes into a fixed DrawingContainer list. Two scalar properties fill Theme and Payload
 * instead. ReadColor and SkipColor both stop on the EndObject that closes the object they started
 * in, so the caller can keep reading the enclosing JSON right after either returns.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
    internal partial class ChartJsonReader
    {
        /// <summary>
        /// When called with the reader on the color object's StartObject, it returns with the
        /// reader on the matching EndObject. Properties that never appear leave their members as
        /// the new DrawingContainer holds them. A property that appears twice replaces the earlier
        /// list, so the last occurrence wins. If the input ends before the closing brace, Read
        /// returns false and the partly filled model is still returned.
        /// </summary>
        public static DrawingContainer ReadColor(Newtonsoft.Json.JsonTextReader reader)
        {
            DrawingContainer model = new DrawingContainer();
            // Json.NET gives a StartObject and its EndObject the same depth, and the object's
            // property names sit one level deeper. For {"val":3} read from the top, StartObject
            // and EndObject are depth 0 and "val" is depth 1.
            int startCursorPosition = reader.Depth;
            // Each pass consumes one token. The inner array loops advance the same reader, so
            // after a case ends, this loop resumes from the token that follows the array's closing
            // bracket.
            while (reader.Read())
            {
                // Only an EndObject at or above the starting depth ends the loop. The EndObject of
                // a nested object is deeper, for example depth 2 for an object inside an array
                // property, so the loop passes over it.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startCursorPosition >= reader.Depth) break;
                // Every PropertyName token that reaches this check is matched, whatever its depth.
                // The values of unrecognised properties are not skipped, so the names inside them
                // are also run through the switch below.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    // Matching is ordinal and case-sensitive, so "Tint" matches no case and is
                    // ignored.
                    switch (reader.Value as string)
                    {
                        // Every array case follows the same pattern. One Read moves from the
                        // property name to the StartArray, and its depth is saved. The inner loop
                        // then reads until the EndArray at that same depth. With {"tint":[...]} at
                        // the top level, the StartArray and its EndArray are both depth 1 and the
                        // elements are depth 2.
                        case "tint":
                            var tintList = new List<OoSettingGroupC>();
                            reader.Read();
                            int tintCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                // Arrays nested inside an element close at a deeper depth, so only
                                // this array's own closing bracket stops the loop.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && tintCursorLoop >= reader.Depth) break;
                                // Unlike the comp, inv and gray cases, no token-type test is made
                                // here. Every token the loop lands on, including a StartObject, is
                                // passed to ReadPercentValue. How far that helper moves the reader
                                // decides which token the next iteration examines.
                                tintList.Add(ReadPercentValue(reader, false));
                            }
                            // The assignment comes after the loop, so an empty array still sets
                            // RootItems to an empty list rather than leaving it untouched.
                            model.RootItems = tintList;
                            break;
                        // shade uses the same helper and element type as tint, but its list goes
                        // into Items.
                        case "shade":
                            var shadeList = new List<OoSettingGroupC>();
                            reader.Read();
                            int shadeCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && shadeCursorLoop >= reader.Depth) break;
                                shadeList.Add(ReadPercentValue(reader, false));
                            }
                            model.Items = shadeList;
                            break;
                        // comp, inv and gray add an element only when the token is a StartObject.
                        // Scalars or nulls inside these arrays are read past without adding
                        // anything.
                        case "comp":
                            var compList = new List<OoEmptyModelA>();
                            reader.Read();
                            int compCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && compCursorLoop >= reader.Depth) break;
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) compList.Add(ReadComplementColor(reader));
                            }
                            model.Markers = compList;
                            break;
                        // inv results go to Labels and gray results to Groups, just as comp
                        // results go to Markers.
                        case "inv":
                            var invList = new List<OoEmptyModelB>();
                            reader.Read();
                            int invCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && invCursorLoop >= reader.Depth) break;
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) invList.Add(ReadInverseColor(reader));
                            }
                            model.Labels = invList;
                            break;
                        case "gray":
                            var grayList = new List<OoEmptyModelC>();
                            reader.Read();
                            int grayCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && grayCursorLoop >= reader.Depth) break;
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) grayList.Add(ReadGrayscaleColor(reader));
                            }
                            model.Groups = grayList;
                            break;
                        // alpha shares ReadPercentValue with tint and shade. alphaMod and alphaOff
                        // use ReadPercentModifier and ReadPercentOffsetModifier, each with its own
                        // result type.
                        case "alpha":
                            var alphaList = new List<OoSettingGroupC>();
                            reader.Read();
                            int alphaCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && alphaCursorLoop >= reader.Depth) break;
                                alphaList.Add(ReadPercentValue(reader, false));
                            }
                            model.Outlines = alphaList;
                            break;
                        case "alphaMod":
                            var alphaModList = new List<OoSettingGroupA>();
                            reader.Read();
                            int alphaModCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && alphaModCursorLoop >= reader.Depth) break;
                                alphaModList.Add(ReadPercentModifier(reader, false));
                            }
                            model.Fills = alphaModList;
                            break;
                        case "alphaOff":
                            var alphaOffList = new List<OoSettingGroupB>();
                            reader.Read();
                            int alphaOffCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && alphaOffCursorLoop >= reader.Depth) break;
                                alphaOffList.Add(ReadPercentOffsetModifier(reader, false));
                            }
                            model.Strokes = alphaOffList;
                            break;
                        // hue and hueOff have their own helpers and integer-setting types. hueMod
                        // instead reuses ReadPercentModifier, like alphaMod.
                        case "hue":
                            var hueList = new List<OoIntSettingB>();
                            reader.Read();
                            int hueCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && hueCursorLoop >= reader.Depth) break;
                                hueList.Add(ReadHueValue(reader, false));
                            }
                            model.Shadows = hueList;
                            break;
                        case "hueMod":
                            var hueModList = new List<OoSettingGroupA>();
                            reader.Read();
                            int hueModCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && hueModCursorLoop >= reader.Depth) break;
                                hueModList.Add(ReadPercentModifier(reader, false));
                            }
                            model.Effects = hueModList;
                            break;
                        case "hueOff":
                            var hueOffList = new List<OoIntSettingA>();
                            reader.Read();
                            int hueOffCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && hueOffCursorLoop >= reader.Depth) break;
                                hueOffList.Add(ReadHueOffsetValue(reader, false));
                            }
                            model.Connectors = hueOffList;
                            break;
                        // This case and the fourteen after it (the sat, lum, red, green and blue
                        // variants) all read through ReadColorModifier into OoIntSettingC lists.
                        // They differ only in the DrawingContainer property they fill.
                        case "sat":
                            var satList = new List<OoIntSettingC>();
                            reader.Read();
                            int satCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && satCursorLoop >= reader.Depth) break;
                                satList.Add(ReadColorModifier(reader, false));
                            }
                            model.LeftShapes = satList;
                            break;
                        case "satMod":
                            var satModList = new List<OoIntSettingC>();
                            reader.Read();
                            int satModCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && satModCursorLoop >= reader.Depth) break;
                                satModList.Add(ReadColorModifier(reader, false));
                            }
                            model.RightShapes = satModList;
                            break;
                        case "satOff":
                            var satOffList = new List<OoIntSettingC>();
                            reader.Read();
                            int satOffCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && satOffCursorLoop >= reader.Depth) break;
                                satOffList.Add(ReadColorModifier(reader, false));
                            }
                            model.TopShapes = satOffList;
                            break;
                        case "lum":
                            var lumList = new List<OoIntSettingC>();
                            reader.Read();
                            int lumCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && lumCursorLoop >= reader.Depth) break;
                                lumList.Add(ReadColorModifier(reader, false));
                            }
                            model.BottomShapes = lumList;
                            break;
                        case "lumMod":
                            var lumModList = new List<OoIntSettingC>();
                            reader.Read();
                            int lumModCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && lumModCursorLoop >= reader.Depth) break;
                                lumModList.Add(ReadColorModifier(reader, false));
                            }
                            model.FrontShapes = lumModList;
                            break;
                        case "lumOff":
                            var lumOffList = new List<OoIntSettingC>();
                            reader.Read();
                            int lumOffCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && lumOffCursorLoop >= reader.Depth) break;
                                lumOffList.Add(ReadColorModifier(reader, false));
                            }
                            model.BackShapes = lumOffList;
                            break;
                        case "red":
                            var redList = new List<OoIntSettingC>();
                            reader.Read();
                            int redCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && redCursorLoop >= reader.Depth) break;
                                redList.Add(ReadColorModifier(reader, false));
                            }
                            model.InnerShapes = redList;
                            break;
                        case "redMod":
                            var redModList = new List<OoIntSettingC>();
                            reader.Read();
                            int redModCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && redModCursorLoop >= reader.Depth) break;
                                redModList.Add(ReadColorModifier(reader, false));
                            }
                            model.OuterShapes = redModList;
                            break;
                        case "redOff":
                            var redOffList = new List<OoIntSettingC>();
                            reader.Read();
                            int redOffCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && redOffCursorLoop >= reader.Depth) break;
                                redOffList.Add(ReadColorModifier(reader, false));
                            }
                            model.HeaderShapes = redOffList;
                            break;
                        case "green":
                            var greenList = new List<OoIntSettingC>();
                            reader.Read();
                            int greenCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && greenCursorLoop >= reader.Depth) break;
                                greenList.Add(ReadColorModifier(reader, false));
                            }
                            model.FooterShapes = greenList;
                            break;
                        case "greenMod":
                            var greenModList = new List<OoIntSettingC>();
                            reader.Read();
                            int greenModCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && greenModCursorLoop >= reader.Depth) break;
                                greenModList.Add(ReadColorModifier(reader, false));
                            }
                            model.MarkerShapes = greenModList;
                            break;
                        case "greenOff":
                            var greenOffList = new List<OoIntSettingC>();
                            reader.Read();
                            int greenOffCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && greenOffCursorLoop >= reader.Depth) break;
                                greenOffList.Add(ReadColorModifier(reader, false));
                            }
                            model.TextShapes = greenOffList;
                            break;
                        case "blue":
                            var blueList = new List<OoIntSettingC>();
                            reader.Read();
                            int blueCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && blueCursorLoop >= reader.Depth) break;
                                blueList.Add(ReadColorModifier(reader, false));
                            }
                            model.ImageShapes = blueList;
                            break;
                        case "blueMod":
                            var blueModList = new List<OoIntSettingC>();
                            reader.Read();
                            int blueModCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && blueModCursorLoop >= reader.Depth) break;
                                blueModList.Add(ReadColorModifier(reader, false));
                            }
                            model.LineShapes = blueModList;
                            break;
                        case "blueOff":
                            var blueOffList = new List<OoIntSettingC>();
                            reader.Read();
                            int blueOffCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && blueOffCursorLoop >= reader.Depth) break;
                                blueOffList.Add(ReadColorModifier(reader, false));
                            }
                            model.AreaShapes = blueOffList;
                            break;
                        // The gamma and invGamma helpers take no flag argument. As with tint,
                        // every token inside the array is passed on without a type check.
                        case "gamma":
                            var gammaList = new List<OoEmptyModelD>();
                            reader.Read();
                            int gammaCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && gammaCursorLoop >= reader.Depth) break;
                                gammaList.Add(ReadGammaColor(reader));
                            }
                            model.Notes = gammaList;
                            break;
                        case "invGamma":
                            var invGammaList = new List<OoEmptyModelE>();
                            reader.Read();
                            int invGammaCursorLoop = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && invGammaCursorLoop >= reader.Depth) break;
                                invGammaList.Add(ReadInvGammaColor(reader));
                            }
                            model.Annotations = invGammaList;
                            break;
                        // val is read with a separate Read. The token after the name is converted
                        // with Convert.ToInt32 and cast to SystemColor.
                        case "val":
                            reader.Read();
                            // Convert.ToInt32 turns a null value into 0 and rounds floating values
                            // to even, so 2.5 becomes 2 and 3.5 becomes 4. A numeric string is
                            // parsed, a non-numeric one throws FormatException, and an integer
                            // outside Int32 range throws OverflowException. The enum cast does not
                            // check that the number is a defined SystemColor member, so 999 is
                            // stored as it is.
                            model.Theme = (SystemColor)Convert.ToInt32(reader.Value);
                            break;
                        // ReadAsString advances the reader and returns the value as a string in
                        // one call, so no separate Read is needed. A JSON null yields a null
                        // string, which is passed to HexStringToBytes unchanged.
                        case "lastClr":
                            model.Payload = HexStringToBytes(reader.ReadAsString());
                            break;
                    }
                }
            }
            // The reader now sits on the object's EndObject, or at the end of input, so the
            // caller's next Read continues after this color object.
            return model;
        }
        /// <summary>
        /// Consumes one color object without building anything. It uses the same depth rule as
        /// ReadColor, so nested objects and arrays are passed over and the reader finishes on the
        /// closing EndObject.
        /// </summary>
        public static ColorSchemeKind SkipColor(Newtonsoft.Json.JsonTextReader reader)
        {
            // This value is never reassigned below, so it is the result for every input, including
            // an empty object and input that ends early.
            ColorSchemeKind model = ColorSchemeKind.bg1;
            int startCursorPosition = reader.Depth;
            while (reader.Read())
            {
                // For {"a":{"b":1}} read from depth 0, the inner EndObject is at depth 1 and fails
                // the test, so only the outer brace at depth 0 ends the loop.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && startCursorPosition >= reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    // The property name is read and discarded; nothing in the object affects the
                    // return value.
                    _ = reader.Value;
                }
            }
            return model;
        }
    }
}
