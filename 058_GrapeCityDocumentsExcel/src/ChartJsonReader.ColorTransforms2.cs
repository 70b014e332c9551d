/*
 * Turns a chart color-transform object, read from a Newtonsoft JsonTextReader, into a
 * SheetDrawingInfo, and adds two small readers for an auto-valued caption and a control kind. All
 * three methods share one pattern. Each records the depth of the token the reader is on when
 * called, reads forward token by token, and stops at the first EndObject at that depth or
 * shallower, so it expects to start on the object's StartObject and leaves the reader on the
 * matching EndObject. ReadColorTransforms2 matches property names; most of them carry an array
 * whose elements other ChartJsonReader helpers parse into a list stored on one property of the
 * result. The methods are static and keep no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
    internal partial class ChartJsonReader  
    {
        /// <summary>
        /// Reads one object of transform arrays and scalar settings, and each recognized name fills
        /// exactly one property of the returned info. Properties whose names never appear keep
        /// whatever the new SheetDrawingInfo set them to. For example,
        /// {"tint":[...],"lumMod":[...]} sets only Anchors and Tables. A name that occurs twice
        /// replaces the earlier list rather than adding to it, because each case assigns a freshly
        /// built list.
        /// </summary>
        public static SheetDrawingInfo ReadColorTransforms2(Newtonsoft.Json.JsonTextReader reader)
        {
            SheetDrawingInfo info = new SheetDrawingInfo();
            // Depth of the opening token. EndObject tokens of nested objects sit deeper than this,
            // so only the object's own closing brace, or an enclosing one, passes the break test
            // below.
            var depth = reader.Depth;
            while (reader.Read())
            {
                // Breaking here leaves the reader on the closing brace, so the caller's next Read
                // moves past this object rather than into its contents.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;

                // Only property names drive the switch, and values are consumed inside the cases.
                // Names not listed match no case. Because the loop keeps reading token by token,
                // names nested inside the value of such an unlisted property are also tested
                // against this switch.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "tint":
                            var tintList = new List<OoSettingGroupC>();
                            // This Read steps from the property name onto the StartArray, so
                            // tintDepth records the array's own depth. The matching EndArray has
                            // that same depth, while EndArray tokens of any nested arrays are
                            // deeper and do not end the loop.
                            reader.Read();
                            var tintDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && tintDepth >= reader.Depth)
                                    break;
                                // Every token met inside the array is passed to ReadPercentValue,
                                // with no StartObject check. The loop therefore depends on that
                                // helper consuming a whole element before returning; otherwise the
                                // next Read would land inside the element and hand its inner
                                // tokens to the helper again.
                                tintList.Add(ReadPercentValue(reader, false));
                            }
                            // An empty array still produces an assignment, so Anchors becomes an
                            // empty list rather than keeping its earlier value.
                            info.Anchors = tintList;
                            break;
                        case "shade":
                            var shadeList = new List<OoSettingGroupC>();
                            reader.Read();
                            var shadeDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && shadeDepth >= reader.Depth)
                                    break;
                                shadeList.Add(ReadPercentValue(reader, false));
                            }
                            info.Guides = shadeList;
                            break;
                        // The comp, inv, gray, gamma and invGamma cases differ from the rest. They
                        // call their element reader only when the token is a StartObject, so
                        // scalars or nulls in these arrays are passed over rather than parsed.
                        case "comp":
                            var compList = new List<OoEmptyModelA>();
                            reader.Read();
                            var compDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && compDepth >= reader.Depth)
                                    break;
                                // ReadComplementColor receives the reader on the element's
                                // StartObject. To keep the loop aligned, it has to return with the
                                // reader on that element's EndObject, whose depth is greater than
                                // compDepth and so does not end the loop.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    compList.Add(ReadComplementColor(reader));
                            }
                            info.Connectors = compList;
                            break;
                        // inv and gray follow the comp pattern, filling Groups and Legends with
                        // OoEmptyModelB and OoEmptyModelC items.
                        case "inv":
                            var invList = new List<OoEmptyModelB>();
                            reader.Read();
                            var invDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && invDepth >= reader.Depth)
                                    break;
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    invList.Add(ReadInverseColor(reader));
                            }
                            info.Groups = invList;
                            break;
                        case "gray":
                            var grayList = new List<OoEmptyModelC>();
                            reader.Read();
                            var grayDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && grayDepth >= reader.Depth)
                                    break;
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    grayList.Add(ReadGrayscaleColor(reader));
                            }
                            info.Legends = grayList;
                            break;
                        // alpha reuses the percent-value reader used for tint and shade, and its
                        // list is stored in Notes.
                        case "alpha":
                            var alphaList = new List<OoSettingGroupC>();
                            reader.Read();
                            var alphaDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && alphaDepth >= reader.Depth)
                                    break;
                                alphaList.Add(ReadPercentValue(reader, false));
                            }
                            info.Notes = alphaList;
                            break;
                        // alphaMod and hueMod share ReadPercentModifier and the OoSettingGroupA
                        // list type, going to Fills and Shadows respectively.
                        case "alphaMod":
                            var alphaModList = new List<OoSettingGroupA>();
                            reader.Read();
                            var alphaModDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && alphaModDepth >= reader.Depth)
                                    break;
                                alphaModList.Add(ReadPercentModifier(reader, false));
                            }
                            info.Fills = alphaModList;
                            break;
                        // alphaOff is the only case using ReadPercentOffsetModifier, and its list
                        // lands in Borders.
                        case "alphaOff":
                            var alphaOffList = new List<OoSettingGroupB>();
                            reader.Read();
                            var alphaOffDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && alphaOffDepth >= reader.Depth)
                                    break;
                                alphaOffList.Add(ReadPercentOffsetModifier(reader, false));
                            }
                            info.Borders = alphaOffList;
                            break;
                        // hue and hueOff use different readers with different result types.
                        // ReadHueValue builds OoIntSettingB items for Lines, while
                        // ReadHueOffsetValue below builds OoIntSettingA items for Textures.
                        case "hue":
                            var hueList = new List<OoIntSettingB>();
                            reader.Read();
                            var hueDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && hueDepth >= reader.Depth)
                                    break;
                                hueList.Add(ReadHueValue(reader, false));
                            }
                            info.Lines = hueList;
                            break;
                        case "hueMod":
                            var hueModList = new List<OoSettingGroupA>();
                            reader.Read();
                            var hueModDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && hueModDepth >= reader.Depth)
                                    break;
                                hueModList.Add(ReadPercentModifier(reader, false));
                            }
                            info.Shadows = hueModList;
                            break;
                        case "hueOff":
                            var hueOffList = new List<OoIntSettingA>();
                            reader.Read();
                            var hueOffDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && hueOffDepth >= reader.Depth)
                                    break;
                                hueOffList.Add(ReadHueOffsetValue(reader, false));
                            }
                            info.Textures = hueOffList;
                            break;
                        // From sat through blueOff, fifteen cases use ReadColorModifier and
                        // produce OoIntSettingC lists. They differ only in which property receives
                        // the list, so changing how one channel is parsed means editing each of
                        // these copies separately.
                        case "sat":
                            var satList = new List<OoIntSettingC>();
                            reader.Read();
                            var satDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && satDepth >= reader.Depth)
                                    break;
                                satList.Add(ReadColorModifier(reader, false));
                            }
                            info.Paths = satList;
                            break;
                        case "satMod":
                            var satModList = new List<OoIntSettingC>();
                            reader.Read();
                            var satModDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && satModDepth >= reader.Depth)
                                    break;
                                satModList.Add(ReadColorModifier(reader, false));
                            }
                            info.Markers = satModList;
                            break;
                        case "satOff":
                            var satOffList = new List<OoIntSettingC>();
                            reader.Read();
                            var satOffDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && satOffDepth >= reader.Depth)
                                    break;
                                satOffList.Add(ReadColorModifier(reader, false));
                            }
                            info.Labels = satOffList;
                            break;
                        // lum, lumMod and lumOff fill Images, Tables and Charts, in that order.
                        case "lum":
                            var lumList = new List<OoIntSettingC>();
                            reader.Read();
                            var lumDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && lumDepth >= reader.Depth)
                                    break;
                                lumList.Add(ReadColorModifier(reader, false));
                            }
                            info.Images = lumList;
                            break;
                        case "lumMod":
                            var lumModList = new List<OoIntSettingC>();
                            reader.Read();
                            var lumModDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && lumModDepth >= reader.Depth)
                                    break;
                                lumModList.Add(ReadColorModifier(reader, false));
                            }
                            info.Tables = lumModList;
                            break;
                        case "lumOff":
                            var lumOffList = new List<OoIntSettingC>();
                            reader.Read();
                            var lumOffDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && lumOffDepth >= reader.Depth)
                                    break;
                                lumOffList.Add(ReadColorModifier(reader, false));
                            }
                            info.Charts = lumOffList;
                            break;
                        // red, redMod and redOff fill Bars, Arrows and Callouts, in that order.
                        case "red":
                            var redList = new List<OoIntSettingC>();
                            reader.Read();
                            var redDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && redDepth >= reader.Depth)
                                    break;
                                redList.Add(ReadColorModifier(reader, false));
                            }
                            info.Bars = redList;
                            break;
                        case "redMod":
                            var redModList = new List<OoIntSettingC>();
                            reader.Read();
                            var redModDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && redModDepth >= reader.Depth)
                                    break;
                                redModList.Add(ReadColorModifier(reader, false));
                            }
                            info.Arrows = redModList;
                            break;
                        case "redOff":
                            var redOffList = new List<OoIntSettingC>();
                            reader.Read();
                            var redOffDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && redOffDepth >= reader.Depth)
                                    break;
                                redOffList.Add(ReadColorModifier(reader, false));
                            }
                            info.Callouts = redOffList;
                            break;
                        // green, greenMod and greenOff fill Frames, Hyperlinks and Comments, in
                        // that order.
                        case "green":
                            var greenList = new List<OoIntSettingC>();
                            reader.Read();
                            var greenDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && greenDepth >= reader.Depth)
                                    break;
                                greenList.Add(ReadColorModifier(reader, false));
                            }
                            info.Frames = greenList;
                            break;
                        case "greenMod":
                            var greenModList = new List<OoIntSettingC>();
                            reader.Read();
                            var greenModDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && greenModDepth >= reader.Depth)
                                    break;
                                greenModList.Add(ReadColorModifier(reader, false));
                            }
                            info.Hyperlinks = greenModList;
                            break;
                        case "greenOff":
                            var greenOffList = new List<OoIntSettingC>();
                            reader.Read();
                            var greenOffDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && greenOffDepth >= reader.Depth)
                                    break;
                                greenOffList.Add(ReadColorModifier(reader, false));
                            }
                            info.Comments = greenOffList;
                            break;
                        // blue, blueMod and blueOff fill Cells, Fonts and Effects, in that order.
                        case "blue":
                            var blueList = new List<OoIntSettingC>();
                            reader.Read();
                            var blueDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && blueDepth >= reader.Depth)
                                    break;
                                blueList.Add(ReadColorModifier(reader, false));
                            }
                            info.Cells = blueList;
                            break;
                        case "blueMod":
                            var blueModList = new List<OoIntSettingC>();
                            reader.Read();
                            var blueModDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && blueModDepth >= reader.Depth)
                                    break;
                                blueModList.Add(ReadColorModifier(reader, false));
                            }
                            info.Fonts = blueModList;
                            break;
                        case "blueOff":
                            var blueOffList = new List<OoIntSettingC>();
                            reader.Read();
                            var blueOffDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && blueOffDepth >= reader.Depth)
                                    break;
                                blueOffList.Add(ReadColorModifier(reader, false));
                            }
                            info.Effects = blueOffList;
                            break;
                        // gamma and invGamma hold objects parsed by ReadGammaColor and
                        // ReadInvGammaColor, going to Pictures and Embeds. As with comp,
                        // non-object tokens inside these arrays are passed over.
                        case "gamma":
                            var gammaList = new List<OoEmptyModelD>();
                            reader.Read();
                            var gammaDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && gammaDepth >= reader.Depth)
                                    break;
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    gammaList.Add(ReadGammaColor(reader));
                            }
                            info.Pictures = gammaList;
                            break;
                        case "invGamma":
                            var invGammaList = new List<OoEmptyModelE>();
                            reader.Read();
                            var invGammaDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && invGammaDepth >= reader.Depth)
                                    break;
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                    invGammaList.Add(ReadInvGammaColor(reader));
                            }
                            info.Embeds = invGammaList;
                            break;
                        // hue1 holds a single scalar rather than an array, so the reader steps
                        // onto the value token and Convert.ToInt32 turns it into Flags. A JSON
                        // integer arrives as a long and converts directly, and a JSON null gives
                        // 0. A numeric string such as "12" gives 12, while a non-numeric string
                        // throws FormatException.
                        case "hue1":
                            reader.Read();
                            info.Flags = Convert.ToInt32(reader.Value);
                            break;
                        // Unlike hue1, sat1 and lum1 call ReadIntegerValue with the reader still
                        // on the property name, leaving the move onto the value to that helper.
                        case "sat1":
                            info.StartMarker = ReadIntegerValue(reader, true);
                            break;
                        case "lum1":
                            info.EndMarker = ReadIntegerValue(reader, true);
                            break;
                    }
                }
            }

            // Reached either when the closing brace is found or when Read returns false at the end
            // of input; in both cases the info built so far is returned.
            return info;
        }


        /// <summary>
        /// Reads an object and keeps only its val property, as the Caption of the returned layers.
        /// A value of "0" is replaced by the word auto, so {"val":"0"} yields Caption auto, while
        /// {"val":"12"} yields 12. Other property names pass through the switch without effect.
        /// </summary>
        public static ChartLayers ReadAutoValue(Newtonsoft.Json.JsonTextReader reader)
        {
            ChartLayers layers = new ChartLayers();
            var depth = reader.Depth;
            while (reader.Read())
            {
                // Same depth rule as ReadColorTransforms2: only the EndObject at the starting
                // depth ends the read, so any nested objects are walked through token by token.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "val":
                            // ReadAsString advances onto the value and returns it as text, so a
                            // numeric 0 in the JSON also becomes "0" and takes the auto branch. A
                            // JSON null gives null, which fails the comparison below and is stored
                            // as null.
                            var value = reader.ReadAsString();
                            // string.Equals compares ordinally, so only the exact text 0 matches;
                            // "00" or " 0" are kept unchanged.
                            if (string.Equals(value, "0"))
                                value = "auto";
                            // If val appears more than once, the last occurrence wins, since each
                            // one overwrites Caption.
                            layers.Caption = value;
                            break;
                    }
                }
            }

            return layers;
        }

        /// <summary>
        /// Steps over the whole object starting at the reader's current token without examining any
        /// of its properties. It returns SystemColor.scrollBar whatever the object contains.
        /// </summary>
        public static SystemColor ReadControlKind(Newtonsoft.Json.JsonTextReader reader)
        {
            var kind = SystemColor.scrollBar;
            var depth = reader.Depth;
            // The loop only moves the reader. Its effect is to leave the reader on the object's
            // closing brace, so the caller continues after this object instead of reading its
            // properties as its own.
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
            }

            return kind;
        }
    }
}
