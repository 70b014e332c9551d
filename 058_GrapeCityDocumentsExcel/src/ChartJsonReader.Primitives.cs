/*
 * Turns JSON chart drawing data into GrapeCity.Documents.Excel.Drawing.OOModels objects by
 * stepping one token at a time through a Newtonsoft JsonTextReader that all the methods share.
 * Each reader method notes reader.Depth on entry and reads until an EndObject at that depth or
 * shallower. It returns with the reader on that closing brace, so the caller's loop picks up at
 * the next property. Properties are picked by a case-sensitive switch on their name. Scalars take
 * one Read and a Convert call, and nested objects go to another Read method with the reader still
 * on the property name. A missing property leaves the new object's default, and a repeated one
 * overwrites the earlier value.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    // The spreadsheet engine's NamedColor stands in the global namespace, which outranks this file's usings.
    using NamedColor = GrapeCity.Documents.Excel.Drawing.OOModels.NamedColor;

    internal partial class ChartJsonReader
    {
        /// <summary>
        /// Builds a DrawingModelCollections from one color object whose properties are arrays of
        /// color modifiers, plus the two scalars "val" and "valSpecified". Each array goes into a
        /// new list, which is assigned to one fixed property: "tint" to ShapeEntries, "lumMod" to
        /// QuadSegments, and so on. A repeated name replaces the earlier list instead of adding to
        /// it. The reader must sit on the token just before the object, such as the property name
        /// "prstClr" in ReadFillColor.
        /// </summary>
        public static DrawingModelCollections ReadColorChoice(Newtonsoft.Json.JsonTextReader reader)
        {
            DrawingModelCollections obj = new DrawingModelCollections();
            // Worked depth: if the name "prstClr" is at depth 3, its object value opens at depth
            // 3. Inner names such as "tint" are at depth 4, array items are at 5 and deeper, and
            // this object's closing brace is back at depth 3. Only that brace passes the break
            // test below, so closing braces of nested objects never end this loop.
            int prevDepth = reader.Depth;
            while (reader.Read())
            {
                // Unknown property names match no case, and their tokens are read past one at a
                // time. Only the EndObject back at prevDepth stops the loop. If the input ends
                // first, Read returns false and the object built so far is returned.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && prevDepth >= reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    // String switch matching is ordinal and case-sensitive, so "Tint" or "TINT"
                    // matches no case and its array is read past unused.
                    switch (reader.Value as string)
                    {
                        // The tint, shade and alpha arrays share one pattern. Step onto the
                        // StartArray, record its depth, then pass every token before the matching
                        // EndArray to ReadPercentValue with false as its second argument.
                        case "tint":
                            var tints = new List<OoSettingGroupC>();
                            // This Read moves from the property name onto the value, which must be
                            // an array; its token type is not checked here.
                            reader.Read();
                            // With "tint" at depth 4, the StartArray and its closing EndArray are
                            // both at depth 4 and the items at 5, so only the matching EndArray
                            // ends the inner loop. An empty "[]" ends on the first Read and gives
                            // an empty list.
                            int tintDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && tintDepth >= reader.Depth) break;
                                // No StartObject test guards this call, unlike the comp, inv,
                                // gray, gamma and invGamma branches. Every token in the array
                                // except the closing bracket reaches ReadPercentValue, which must
                                // read its whole item so the next Read here lands on the next item
                                // or the EndArray.
                                tints.Add(ReadPercentValue(reader, false));
                            }
                            // The list is assigned even when empty, so "tint": [] gives an empty
                            // list rather than leaving the property as constructed.
                            obj.ShapeEntries = tints;
                            // Every case ends in continue, which resumes the outer while loop;
                            // that is why the switch needs no break statements.
                            continue;
                        case "shade":
                            var shades = new List<OoSettingGroupC>();
                            // Same steps as "tint": onto the StartArray, then each item through
                            // ReadPercentValue, with the result stored in GroupEntries.
                            reader.Read();
                            int shadeDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && shadeDepth >= reader.Depth) break;
                                shades.Add(ReadPercentValue(reader, false));
                            }
                            obj.GroupEntries = shades;
                            continue;
                        // The comp, inv, gray, gamma and invGamma branches only act on StartObject
                        // tokens. Scalars such as null or numbers inside the array are passed
                        // over, and each object element is handed to its reader while the reader
                        // is on the element's opening brace.
                        case "comp":
                            var comps = new List<OoEmptyModelA>();
                            reader.Read();
                            int compDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && compDepth >= reader.Depth) break;
                                // Here the helper is entered on the brace itself, not on a
                                // property name as in the scalar-modifier branches.
                                // ReadComplementColor must therefore read through the element's
                                // EndObject, so that this loop next sees the following element or
                                // the closing bracket.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    comps.Add(ReadComplementColor(reader));
                            }
                            obj.ChartEntries = comps;
                            continue;
                        case "inv":
                            var invs = new List<OoEmptyModelB>();
                            reader.Read();
                            int invDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && invDepth >= reader.Depth) break;
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    invs.Add(ReadInverseColor(reader));
                            }
                            obj.TextEntries = invs;
                            continue;
                        case "gray":
                            var grays = new List<OoEmptyModelC>();
                            reader.Read();
                            int grayDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && grayDepth >= reader.Depth) break;
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    grays.Add(ReadGrayscaleColor(reader));
                            }
                            obj.FillEntries = grays;
                            continue;
                        // "alpha" repeats the "tint" pattern exactly, including the unguarded call
                        // to ReadPercentValue with false, and stores the list in FrameEntries.
                        case "alpha":
                            var alphas = new List<OoSettingGroupC>();
                            reader.Read();
                            int alphaDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && alphaDepth >= reader.Depth) break;
                                alphas.Add(ReadPercentValue(reader, false));
                            }
                            obj.FrameEntries = alphas;
                            continue;
                        // "alphaMod" and "hueMod" both use ReadPercentModifier and OoSettingGroupA
                        // lists, so a change to that helper affects both properties.
                        case "alphaMod":
                            var alphaMods = new List<OoSettingGroupA>();
                            reader.Read();
                            int alphaModDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && alphaModDepth >= reader.Depth) break;
                                alphaMods.Add(ReadPercentModifier(reader, false));
                            }
                            obj.PathEntries = alphaMods;
                            continue;
                        // "alphaOff" is the only branch using ReadPercentOffsetModifier; its
                        // OoSettingGroupB list is stored in GuideEntries.
                        case "alphaOff":
                            var alphaOffs = new List<OoSettingGroupB>();
                            reader.Read();
                            int alphaOffDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && alphaOffDepth >= reader.Depth) break;
                                alphaOffs.Add(ReadPercentOffsetModifier(reader, false));
                            }
                            obj.GuideEntries = alphaOffs;
                            continue;
                        // "hue" reads OoIntSettingB items through ReadHueValue. "hueOff" below
                        // uses a different helper and item type, ReadHueOffsetValue and
                        // OoIntSettingA.
                        case "hue":
                            var hues = new List<OoIntSettingB>();
                            reader.Read();
                            int hueDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && hueDepth >= reader.Depth) break;
                                hues.Add(ReadHueValue(reader, false));
                            }
                            obj.LayerEntries = hues;
                            continue;
                        case "hueMod":
                            var hueMods = new List<OoSettingGroupA>();
                            reader.Read();
                            int hueModDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && hueModDepth >= reader.Depth) break;
                                hueMods.Add(ReadPercentModifier(reader, false));
                            }
                            obj.AltPathEntries = hueMods;
                            continue;
                        // Same array pattern; items from ReadHueOffsetValue go to
                        // HyperlinkEntries.
                        case "hueOff":
                            var hueOffs = new List<OoIntSettingA>();
                            reader.Read();
                            int hueOffDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && hueOffDepth >= reader.Depth) break;
                                hueOffs.Add(ReadHueOffsetValue(reader, false));
                            }
                            obj.HyperlinkEntries = hueOffs;
                            continue;
                        // The fifteen branches from "sat" to "blueOff" (each of sat, lum, red,
                        // green and blue with its Mod and Off forms) all read OoIntSettingC items
                        // through ReadColorModifier with false. They differ only in the target
                        // property, so a change to ReadColorModifier reaches all fifteen.
                        case "sat":
                            var sats = new List<OoIntSettingC>();
                            reader.Read();
                            int satDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && satDepth >= reader.Depth) break;
                                sats.Add(ReadColorModifier(reader, false));
                            }
                            obj.LineSegments = sats;
                            continue;
                        case "satMod":
                            var satMods = new List<OoIntSettingC>();
                            reader.Read();
                            int satModDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && satModDepth >= reader.Depth) break;
                                satMods.Add(ReadColorModifier(reader, false));
                            }
                            obj.ArcSegments = satMods;
                            continue;
                        case "satOff":
                            var satOffs = new List<OoIntSettingC>();
                            reader.Read();
                            int satOffDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && satOffDepth >= reader.Depth) break;
                                satOffs.Add(ReadColorModifier(reader, false));
                            }
                            obj.CurveSegments = satOffs;
                            continue;
                        // The lum trio follows the same pattern: "lum" to CubicSegments, "lumMod"
                        // to QuadSegments, "lumOff" to CloseSegments.
                        case "lum":
                            var lums = new List<OoIntSettingC>();
                            reader.Read();
                            int lumDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && lumDepth >= reader.Depth) break;
                                lums.Add(ReadColorModifier(reader, false));
                            }
                            obj.CubicSegments = lums;
                            continue;
                        case "lumMod":
                            var lumMods = new List<OoIntSettingC>();
                            reader.Read();
                            int lumModDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && lumModDepth >= reader.Depth) break;
                                lumMods.Add(ReadColorModifier(reader, false));
                            }
                            obj.QuadSegments = lumMods;
                            continue;
                        case "lumOff":
                            var lumOffs = new List<OoIntSettingC>();
                            reader.Read();
                            int lumOffDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && lumOffDepth >= reader.Depth) break;
                                lumOffs.Add(ReadColorModifier(reader, false));
                            }
                            obj.CloseSegments = lumOffs;
                            continue;
                        // The red trio is stored in MoveSegments, StartSegments and EndSegments,
                        // in that order.
                        case "red":
                            var reds = new List<OoIntSettingC>();
                            reader.Read();
                            int redDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && redDepth >= reader.Depth) break;
                                reds.Add(ReadColorModifier(reader, false));
                            }
                            obj.MoveSegments = reds;
                            continue;
                        case "redMod":
                            var redMods = new List<OoIntSettingC>();
                            reader.Read();
                            int redModDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && redModDepth >= reader.Depth) break;
                                redMods.Add(ReadColorModifier(reader, false));
                            }
                            obj.StartSegments = redMods;
                            continue;
                        case "redOff":
                            var redOffs = new List<OoIntSettingC>();
                            reader.Read();
                            int redOffDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && redOffDepth >= reader.Depth) break;
                                redOffs.Add(ReadColorModifier(reader, false));
                            }
                            obj.EndSegments = redOffs;
                            continue;
                        // The green trio is stored in LeftSegments, RightSegments and TopSegments.
                        case "green":
                            var greens = new List<OoIntSettingC>();
                            reader.Read();
                            int greenDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && greenDepth >= reader.Depth) break;
                                greens.Add(ReadColorModifier(reader, false));
                            }
                            obj.LeftSegments = greens;
                            continue;
                        case "greenMod":
                            var greenMods = new List<OoIntSettingC>();
                            reader.Read();
                            int greenModDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && greenModDepth >= reader.Depth) break;
                                greenMods.Add(ReadColorModifier(reader, false));
                            }
                            obj.RightSegments = greenMods;
                            continue;
                        case "greenOff":
                            var greenOffs = new List<OoIntSettingC>();
                            reader.Read();
                            int greenOffDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && greenOffDepth >= reader.Depth) break;
                                greenOffs.Add(ReadColorModifier(reader, false));
                            }
                            obj.TopSegments = greenOffs;
                            continue;
                        // The blue trio is stored in BottomSegments, InnerSegments and
                        // OuterSegments.
                        case "blue":
                            var blues = new List<OoIntSettingC>();
                            reader.Read();
                            int blueDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && blueDepth >= reader.Depth) break;
                                blues.Add(ReadColorModifier(reader, false));
                            }
                            obj.BottomSegments = blues;
                            continue;
                        case "blueMod":
                            var blueMods = new List<OoIntSettingC>();
                            reader.Read();
                            int blueModDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && blueModDepth >= reader.Depth) break;
                                blueMods.Add(ReadColorModifier(reader, false));
                            }
                            obj.InnerSegments = blueMods;
                            continue;
                        case "blueOff":
                            var blueOffs = new List<OoIntSettingC>();
                            reader.Read();
                            int blueOffDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && blueOffDepth >= reader.Depth) break;
                                blueOffs.Add(ReadColorModifier(reader, false));
                            }
                            obj.OuterSegments = blueOffs;
                            continue;
                        // "gamma" and "invGamma" return to the StartObject-guarded pattern. Only
                        // object elements reach ReadGammaColor or ReadInvGammaColor, and any other
                        // token in the array is skipped.
                        case "gamma":
                            var gammas = new List<OoEmptyModelD>();
                            reader.Read();
                            int gammaDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && gammaDepth >= reader.Depth) break;
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    gammas.Add(ReadGammaColor(reader));
                            }
                            obj.EffectEntries = gammas;
                            continue;
                        case "invGamma":
                            var invGammas = new List<OoEmptyModelE>();
                            reader.Read();
                            int invGammaDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && invGammaDepth >= reader.Depth) break;
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    invGammas.Add(ReadInvGammaColor(reader));
                            }
                            obj.ImageEntries = invGammas;
                            continue;
                        // For the scalar cases a single Read moves from the name onto the value
                        // token, whose boxed Value is then converted.
                        case "val":
                            reader.Read();
                            // Newtonsoft boxes JSON integers as Int64, and Convert.ToInt32 narrows
                            // them. For "val": 7 this gives 7 and stores (NamedColor)7. A value
                            // above Int32.MaxValue throws OverflowException, and a null token
                            // converts to 0. The enum cast does no range check, so a number with
                            // no matching NamedColor member is stored as it is.
                            obj.ThemeSettings = (NamedColor)Convert.ToInt32(reader.Value);
                            continue;
                        case "valSpecified":
                            reader.Read();
                            // Convert.ToBoolean keeps JSON true and false and turns a null token
                            // into false. A number becomes true unless it is zero. A string is
                            // parsed as "true" or "false" ignoring case, and any other text throws
                            // FormatException.
                            obj.ThemeSet = Convert.ToBoolean(reader.Value);
                            continue;
                    }
                }
            }
            // On a normal exit the reader rests on this object's closing brace, so the caller's
            // next Read moves to the following property.
            return obj;
        }

        /// <summary>
        /// Collects the "ext" entries of an extension-list object into ShapeItemList.Items, with
        /// each entry read by ReadObjectData. The "ext" value may be an array of objects or a
        /// single object.
        /// </summary>
        public static ShapeItemList ReadExtensionList(Newtonsoft.Json.JsonTextReader reader)
        {
            ShapeItemList obj = new ShapeItemList();
            int prevDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && prevDepth >= reader.Depth) break;
                // Only the name "ext" is acted on; the tokens of every other property are read
                // past by the outer loop.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "ext")
                {
                    var extensions = new List<OoModelBase>();
                    // Unlike the array cases in ReadColorChoice, the token type after this Read is
                    // tested before the array loop.
                    reader.Read();
                    var extDepth = reader.Depth;
                    // "ext": [{…}] and "ext": {…} give the same one-item Items list. A two-element
                    // array gives two items in document order.
                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                    {
                        while (reader.Read())
                        {
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && extDepth >= reader.Depth) break;
                            // Array elements that are not objects are skipped without adding
                            // anything.
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                            {
                                // ReadObjectData is entered on the element's StartObject and must
                                // leave the reader on its EndObject, so that this loop sees the
                                // next element or the closing bracket.
                                extensions.Add(ReadObjectData(reader));
                            }
                        }
                    }
                    else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                    {
                        extensions.Add(ReadObjectData(reader));
                    }
                    // When the value is neither an array nor an object, for example null, an empty
                    // list is still assigned. A second "ext" replaces the first list.
                    obj.Items = extensions;
                }
            }
            return obj;
        }

        /// <summary>
        /// Reads "sx" into Start and "sy" into End through ReadInt64Pair. There is no Read before
        /// the call, so the helper is entered on the property name and reads the value itself.
        /// </summary>
        public static ConnectorEnds ReadScaleFactors(Newtonsoft.Json.JsonTextReader reader)
        {
            ConnectorEnds obj = new ConnectorEnds();
            int prevDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && prevDepth >= reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "sx":
                            obj.Start = ReadInt64Pair(reader);
                            continue;
                        case "sy":
                            obj.End = ReadInt64Pair(reader);
                            continue;
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// Fills a LineEndSettings from a transform object. "off" goes to HeadStyle through
        /// ReadPointOffset, "ext" to TailStyle through ReadExtentSize, "rot" to Size, and the two
        /// flip flags to HeadEnabled and TailEnabled.
        /// </summary>
        public static LineEndSettings ReadTransform2D(Newtonsoft.Json.JsonTextReader reader)
        {
            LineEndSettings obj = new LineEndSettings();
            int prevDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && prevDepth >= reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "off":
                            obj.HeadStyle = ReadPointOffset(reader);
                            continue;
                        case "ext":
                            obj.TailStyle = ReadExtentSize(reader);
                            continue;
                        case "rot":
                            reader.Read();
                            // Convert.ToInt32 keeps an integer token such as 5400000 unchanged. A
                            // fractional token is rounded to even, so 2.5 gives 2 and 3.5 gives 4,
                            // and a value outside Int32 range throws OverflowException.
                            obj.Size = Convert.ToInt32(reader.Value);
                            continue;
                        case "flipH":
                            reader.Read();
                            // The flip flags go through StyleWriter.ParseFlag with the raw token
                            // value, while ReadGroupTransform2D converts its flags with
                            // Convert.ToBoolean. Changing one of these readers does not change how
                            // the other reads its flags.
                            obj.HeadEnabled = StyleWriter.ParseFlag(reader.Value);
                            continue;
                        case "flipV":
                            reader.Read();
                            obj.TailEnabled = StyleWriter.ParseFlag(reader.Value);
                            continue;
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// Like ReadTransform2D, but it also reads the child offset and extent. "off" and "ext"
        /// fill StartHead and StartTail, while "chOff" and "chExt" fill EndHead and EndTail. Each
        /// pair uses the same two helpers, so both point/size pairs have the same model types.
        /// </summary>
        public static LineEndPair ReadGroupTransform2D(Newtonsoft.Json.JsonTextReader reader)
        {
            LineEndPair obj = new LineEndPair();
            int prevDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && prevDepth >= reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "off":
                            obj.StartHead = ReadPointOffset(reader);
                            continue;
                        case "ext":
                            obj.StartTail = ReadExtentSize(reader);
                            continue;
                        case "chOff":
                            obj.EndHead = ReadPointOffset(reader);
                            continue;
                        case "chExt":
                            obj.EndTail = ReadExtentSize(reader);
                            continue;
                        case "rot":
                            reader.Read();
                            // The rotation is read the same way as in ReadTransform2D but stored
                            // in Weight. The same rounding and overflow rules apply.
                            obj.Weight = Convert.ToInt32(reader.Value);
                            continue;
                        case "flipH":
                            reader.Read();
                            // Convert.ToBoolean maps null to false and a nonzero number to true,
                            // and it parses "true" or "false" strings ignoring case.
                            obj.StartEnabled = Convert.ToBoolean(reader.Value);
                            continue;
                        case "flipV":
                            reader.Read();
                            obj.EndEnabled = Convert.ToBoolean(reader.Value);
                            continue;
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// Reads "x", "y" and "z" into Primary, Secondary and Tertiary of a LongTriple. A
        /// coordinate that is absent keeps the new object's default.
        /// </summary>
        public static LongTriple ReadPoint3D(Newtonsoft.Json.JsonTextReader reader)
        {
            LongTriple obj = new LongTriple();
            int prevDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && prevDepth >= reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "x":
                            reader.Read();
                            // Integer tokens arrive as Int64 and pass through unchanged. A
                            // fractional number rounds to even, so 2.5 gives 2. A numeric string
                            // such as "12" is parsed, and null gives 0.
                            obj.Primary = Convert.ToInt64(reader.Value);
                            continue;
                        case "y":
                            reader.Read();
                            obj.Secondary = Convert.ToInt64(reader.Value);
                            continue;
                        case "z":
                            reader.Read();
                            obj.Tertiary = Convert.ToInt64(reader.Value);
                            continue;
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// Same structure as ReadPoint3D, but it reads the delta names "dx", "dy" and "dz" into a
        /// LongTriple2.
        /// </summary>
        public static LongTriple2 ReadOffset3D(Newtonsoft.Json.JsonTextReader reader)
        {
            LongTriple2 obj = new LongTriple2();
            int prevDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && prevDepth >= reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "dx":
                            reader.Read();
                            obj.Primary = Convert.ToInt64(reader.Value);
                            continue;
                        case "dy":
                            reader.Read();
                            obj.Secondary = Convert.ToInt64(reader.Value);
                            continue;
                        case "dz":
                            reader.Read();
                            obj.Tertiary = Convert.ToInt64(reader.Value);
                            continue;
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// Reads "lat", "lon" and "rev" into an IntTriple as Int32. A value beyond Int32 range,
        /// such as 3000000000, throws OverflowException instead of being truncated.
        /// </summary>
        public static IntTriple ReadLatLon(Newtonsoft.Json.JsonTextReader reader)
        {
            IntTriple obj = new IntTriple();
            int prevDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && prevDepth >= reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "lat":
                            reader.Read();
                            obj.Primary = Convert.ToInt32(reader.Value);
                            continue;
                        case "lon":
                            reader.Read();
                            obj.Secondary = Convert.ToInt32(reader.Value);
                            continue;
                        case "rev":
                            reader.Read();
                            obj.Tertiary = Convert.ToInt32(reader.Value);
                            continue;
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// Reads the "l", "t", "r" and "b" edges into an EdgeValues. This is the only reader in
        /// this file that can return null.
        /// </summary>
        public static EdgeValues ReadRectangleBounds(Newtonsoft.Json.JsonTextReader reader)
        {
            EdgeValues obj = new EdgeValues();
            int prevDepth = reader.Depth;
            while (reader.Read())
            {
                // For a property like "srcRect": null, the name and the Null token share a depth,
                // so the first Read returns null and the model is discarded. A Null nested deeper
                // has a greater depth and does not match this test, and this test runs before the
                // EndObject check.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null && prevDepth == reader.Depth) return null;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && prevDepth >= reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "l":
                            // Each edge passes true as the second argument to ReadIntegerValue,
                            // unlike the false passed to the modifier readers above. The helper is
                            // entered on the edge's property name.
                            obj.Left = ReadIntegerValue(reader, true);
                            continue;
                        case "t":
                            obj.Top = ReadIntegerValue(reader, true);
                            continue;
                        case "r":
                            obj.Right = ReadIntegerValue(reader, true);
                            continue;
                        case "b":
                            obj.Bottom = ReadIntegerValue(reader, true);
                            continue;
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// Reads through a whole object without looking at any property and always returns
        /// Alignment.tl. Consuming the tokens still matters: it leaves the reader on the object's
        /// closing brace, so the caller's loop is not thrown off by the skipped content.
        /// </summary>
        public static Alignment ReadIgnoredFill(Newtonsoft.Json.JsonTextReader reader)
        {
            Alignment obj = Alignment.tl;
            int prevDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && prevDepth >= reader.Depth) break;
            }
            return obj;
        }

        /// <summary>
        /// Routes each of six color-kind names to its own reader and property. scrgbClr goes to
        /// Fill, srgbClr to Line, hslClr to Shadow, sysClr to Glow, schemeClr to SoftEdge and
        /// prstClr to ThreeD. When several kinds appear, each fills its own property and none
        /// clears another.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ShapeProperties ReadFillColor(Newtonsoft.Json.JsonTextReader reader)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ShapeProperties obj = new GrapeCity.Documents.Excel.Drawing.OOModels.ShapeProperties();
            int prevDepth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && prevDepth >= reader.Depth) break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "scrgbClr":
                            obj.Fill = ReadColorTransform(reader);
                            continue;
                        case "srgbClr":
                            obj.Line = ReadColorTransforms(reader);
                            continue;
                        case "hslClr":
                            obj.Shadow = ReadColorTransforms2(reader);
                            continue;
                        case "sysClr":
                            obj.Glow = ReadColor(reader);
                            continue;
                        case "schemeClr":
                            obj.SoftEdge = ReadTransforms(reader);
                            continue;
                        case "prstClr":
                            // ReadColorChoice is entered on the "prstClr" name, matching the depth
                            // trace in that method. It returns on the nested object's closing
                            // brace, and this loop continues from there.
                            obj.ThreeD = ReadColorChoice(reader);
                            continue;
                    }
                }
            }
            // The reader is left on this object's own EndObject, or at the end of input if the
            // stream ran out first.
            return obj;
        }
    }
}
