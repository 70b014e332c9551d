/*
 * Converts chart drawing data from JSON into drawing model objects by pulling tokens from a
 * Newtonsoft.Json.JsonTextReader one at a time. Object readers note reader.Depth on the
 * StartObject, loop over tokens, switch on property names to fill fields, and stop at the
 * EndObject back at that depth. That way a caller regains control just past the object it handed
 * over. ReadColorTransform is the main composite: most of its properties hold a JSON array, and it
 * calls the small value readers (ReadColorModifier, ReadPercentValue and the like) or the
 * object-element readers once per element. The value readers share a readNext flag that says
 * whether the reader still has to step from a property name onto its value.
 */
namespace GrapeCity.Documents.Excel
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;

    /// <summary>
    /// Static helpers that each read one JSON value or object from a Newtonsoft.Json.JsonTextReader into a drawing
    /// model; every object reader starts with the reader positioned on the object's StartObject and
    /// returns once the matching EndObject has been consumed.
    /// </summary>
    internal partial class ChartJsonReader
    {
        /// <summary>
        /// Fills an OoLongRangeA from an object with keys "n" (into Start) and "d" (into End). A
        /// key that is absent leaves its field as new OoLongRangeA() set it, and keys not in the
        /// switch are passed over.
        /// </summary>
        public static OoLongRangeA ReadInt64Pair(Newtonsoft.Json.JsonTextReader reader)
        {
            OoLongRangeA result = new OoLongRangeA();
            // Depth of the StartObject token. Tokens inside sit deeper: for an object starting at
            // depth 2, its property names and any nested EndObject are at depth 3. Only its own
            // EndObject is back at 2, which is what the check below waits for.
            int depth = reader.Depth;
            while (reader.Read())
            {
                // Ends the walk on this object's own closing token; the >= test lets nested
                // objects close without stopping the loop. If input runs out first, Read returns
                // false and the partly filled result is returned without an error.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                {
                    break;
                }

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    // A repeated key overwrites the earlier value, since each match just assigns
                    // the field again.
                    switch (reader.Value as string)
                    {
                        case "n":
                            // Steps from the property name onto its value. Convert.ToInt64 turns a
                            // JSON null into 0 and rounds a fractional number to the nearest whole
                            // with ties to even, so 2.5 gives 2. It throws OverflowException for a
                            // number beyond the Int64 range.
                            reader.Read();
                            result.Start = Convert.ToInt64(reader.Value);
                            break;
                        case "d":
                            reader.Read();
                            result.End = Convert.ToInt64(reader.Value);
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Fills an OoLongRangeB from an object with keys "x" (into Low) and "y" (into High),
        /// converting each number rather than storing it as read.
        /// </summary>
        public static OoLongRangeB ReadPointOffset(Newtonsoft.Json.JsonTextReader reader)
        {
            OoLongRangeB result = new OoLongRangeB();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                {
                    break;
                }

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "x":
                            reader.Read();
                            result.Low = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(Convert.ToDouble(reader.Value), -1));
                            break;
                        case "y":
                            reader.Read();
                            // Uses the same conversion chain as "x", so both fields of the pair
                            // are produced the same way.
                            result.High = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(Convert.ToDouble(reader.Value), -1));
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Keyed "cx" (into Low) and "cy" (into High) and filling an OoLongRangeC, with the same
        /// FormulaUtil conversion as ReadPointOffset applied to each number.
        /// </summary>
        public static OoLongRangeC ReadExtentSize(Newtonsoft.Json.JsonTextReader reader)
        {
            OoLongRangeC result = new OoLongRangeC();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                {
                    break;
                }

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "cx":
                            reader.Read();
                            result.Low = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(Convert.ToDouble(reader.Value), -1));
                            break;
                        case "cy":
                            reader.Read();
                            result.High = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(Convert.ToDouble(reader.Value), -1));
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads one element of a "comp" array. The object's tokens are walked through to its
        /// closing token and a new OoEmptyModelA is returned. The reader is left on the element's
        /// EndObject, so the next Read in ReadColorTransform moves to the following element.
        /// </summary>
        public static OoEmptyModelA ReadComplementColor(Newtonsoft.Json.JsonTextReader reader)
        {
            OoEmptyModelA result = new OoEmptyModelA();
            // Nested objects or arrays inside the element are passed over whole, because only an
            // EndObject back at this depth ends the loop.
            int depth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                {
                    break;
                }

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string propertyName = reader.Value as string;
                }
            }

            return result;
        }

        /// <summary>
        /// Consumes one "inv" array element the same way as ReadComplementColor and returns a new
        /// OoEmptyModelB, leaving the reader on that element's EndObject.
        /// </summary>
        public static OoEmptyModelB ReadInverseColor(Newtonsoft.Json.JsonTextReader reader)
        {
            OoEmptyModelB result = new OoEmptyModelB();
            int depth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                {
                    break;
                }

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string propertyName = reader.Value as string;
                }
            }

            return result;
        }

        /// <summary>
        /// Consumes one "gray" array element through its EndObject and returns a new OoEmptyModelC.
        /// </summary>
        public static OoEmptyModelC ReadGrayscaleColor(Newtonsoft.Json.JsonTextReader reader)
        {
            OoEmptyModelC result = new OoEmptyModelC();
            int depth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                {
                    break;
                }

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string propertyName = reader.Value as string;
                }
            }

            return result;
        }

        /// <summary>
        /// Consumes one "gamma" array element through its EndObject and returns a new
        /// OoEmptyModelD.
        /// </summary>
        public static OoEmptyModelD ReadGammaColor(Newtonsoft.Json.JsonTextReader reader)
        {
            OoEmptyModelD result = new OoEmptyModelD();
            int depth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                {
                    break;
                }

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string propertyName = reader.Value as string;
                }
            }

            return result;
        }

        /// <summary>
        /// Consumes one "invGamma" array element through its EndObject and returns a new
        /// OoEmptyModelE.
        /// </summary>
        public static OoEmptyModelE ReadInvGammaColor(Newtonsoft.Json.JsonTextReader reader)
        {
            OoEmptyModelE result = new OoEmptyModelE();
            int depth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                {
                    break;
                }

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    string propertyName = reader.Value as string;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds an OoDrawingModel from a color transform object. Every key except "r", "g" and
        /// "b" maps to a JSON array, and each array is read into its own list field. Keys not in
        /// the switch are passed over, and a list field whose key never appears stays as new
        /// OoDrawingModel() left it.
        /// </summary>
        public static OoDrawingModel ReadColorTransform(Newtonsoft.Json.JsonTextReader reader)
        {
            OoDrawingModel result = new OoDrawingModel();
            // Same depth rule as the other object readers: the array loops below use their own
            // depths, so only this object's EndObject ends the outer loop.
            int depth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                {
                    break;
                }

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    // Each case assigns a new list before reading, so a key that appears twice
                    // keeps only its last array. An empty array still yields an empty, non-null
                    // list.
                    switch (reader.Value as string)
                    {
                        case "tint":
                            // "tint" elements become OoSettingGroupC entries in ShapeAnchors.
                            result.ShapeAnchors = new List<OoSettingGroupC>();
                            // Moves from the property name onto the StartArray token; the loop
                            // below then reads element tokens with no separate step.
                            reader.Read();
                            // Depth of the StartArray; elements sit one level deeper, so only the
                            // array's own EndArray matches the check below.
                            int tintDepth = reader.Depth;
                            while (reader.Read())
                            {
                                // After this break the reader sits on the EndArray, and the outer
                                // loop's next Read moves on to the next property name or to the
                                // object's EndObject.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && tintDepth >= reader.Depth)
                                {
                                    break;
                                }

                                // readNext is false because the loop's Read already placed the
                                // reader on the element. Each token is taken as one integer
                                // element, so "tint": [50000, 20000] yields two entries whose
                                // Setting values hold 50000 and 20000.
                                result.ShapeAnchors.Add(ReadPercentValue(reader, false));
                            }

                            break;
                        // "shade" follows the same array pattern into ShapeOffsets, also through
                        // ReadPercentValue.
                        case "shade":
                            result.ShapeOffsets = new List<OoSettingGroupC>();
                            reader.Read();
                            int shadeDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && shadeDepth >= reader.Depth)
                                {
                                    break;
                                }

                                result.ShapeOffsets.Add(ReadPercentValue(reader, false));
                            }

                            break;
                        // "comp" elements are objects. Each StartObject is handed to
                        // ReadComplementColor, which consumes through the element's EndObject, so
                        // the next Read lands on the next element or on the EndArray.
                        case "comp":
                            result.Markers = new List<OoEmptyModelA>();
                            reader.Read();
                            int compDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && compDepth >= reader.Depth)
                                {
                                    break;
                                }

                                // Only StartObject tokens are read as elements; any other token at
                                // this level of the array is passed over.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    result.Markers.Add(ReadComplementColor(reader));
                                }
                            }

                            break;
                        // "inv" elements go through ReadInverseColor into NodesE, with the same
                        // StartObject filter as "comp".
                        case "inv":
                            result.NodesE = new List<OoEmptyModelB>();
                            reader.Read();
                            int invDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && invDepth >= reader.Depth)
                                {
                                    break;
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    result.NodesE.Add(ReadInverseColor(reader));
                                }
                            }

                            break;
                        // "gray" elements go through ReadGrayscaleColor into NodesF, with the same
                        // StartObject filter.
                        case "gray":
                            result.NodesF = new List<OoEmptyModelC>();
                            reader.Read();
                            int grayDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && grayDepth >= reader.Depth)
                                {
                                    break;
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    result.NodesF.Add(ReadGrayscaleColor(reader));
                                }
                            }

                            break;
                        // "alpha" uses ReadPercentValue like "tint" but fills AnchorOffsets.
                        case "alpha":
                            result.AnchorOffsets = new List<OoSettingGroupC>();
                            reader.Read();
                            int alphaDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && alphaDepth >= reader.Depth)
                                {
                                    break;
                                }

                                result.AnchorOffsets.Add(ReadPercentValue(reader, false));
                            }

                            break;
                        // "alphaMod" elements become OoSettingGroupA entries through
                        // ReadPercentModifier. With readNext false the element token itself is
                        // read, and its integer lands in the entry's Setting.
                        case "alphaMod":
                            result.SettingsI = new List<OoSettingGroupA>();
                            reader.Read();
                            int alphaModDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && alphaModDepth >= reader.Depth)
                                {
                                    break;
                                }

                                result.SettingsI.Add(ReadPercentModifier(reader, false));
                            }

                            break;
                        // "alphaOff" elements become OoSettingGroupB entries through
                        // ReadPercentOffsetModifier, collected in SettingsJ.
                        case "alphaOff":
                            result.SettingsJ = new List<OoSettingGroupB>();
                            reader.Read();
                            int alphaOffDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && alphaOffDepth >= reader.Depth)
                                {
                                    break;
                                }

                                result.SettingsJ.Add(ReadPercentOffsetModifier(reader, false));
                            }

                            break;
                        // "hue" elements become OoIntSettingB entries through ReadHueValue,
                        // holding the integer directly in Value rather than in a nested setting.
                        case "hue":
                            result.IntSettingsK = new List<OoIntSettingB>();
                            reader.Read();
                            int hueDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && hueDepth >= reader.Depth)
                                {
                                    break;
                                }

                                result.IntSettingsK.Add(ReadHueValue(reader, false));
                            }

                            break;
                        // "hueMod" reuses ReadPercentModifier, like "alphaMod", but fills
                        // SettingsL.
                        case "hueMod":
                            result.SettingsL = new List<OoSettingGroupA>();
                            reader.Read();
                            int hueModDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && hueModDepth >= reader.Depth)
                                {
                                    break;
                                }

                                result.SettingsL.Add(ReadPercentModifier(reader, false));
                            }

                            break;
                        // "hueOff" elements become OoIntSettingA entries through
                        // ReadHueOffsetValue.
                        case "hueOff":
                            result.IntSettingsM = new List<OoIntSettingA>();
                            reader.Read();
                            int hueOffDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && hueOffDepth >= reader.Depth)
                                {
                                    break;
                                }

                                result.IntSettingsM.Add(ReadHueOffsetValue(reader, false));
                            }

                            break;
                        // From "sat" through "blueOff" the fifteen keys all read plain integers
                        // through ReadColorModifier into OoIntSettingC lists, each key with its
                        // own list field. Only the key-to-field pairing differs between these
                        // cases.
                        case "sat":
                            result.ValuesN = new List<OoIntSettingC>();
                            reader.Read();
                            int satDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && satDepth >= reader.Depth)
                                {
                                    break;
                                }

                                result.ValuesN.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "satMod":
                            result.ValuesO = new List<OoIntSettingC>();
                            reader.Read();
                            int satModDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && satModDepth >= reader.Depth)
                                {
                                    break;
                                }

                                result.ValuesO.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "satOff":
                            result.ValuesP = new List<OoIntSettingC>();
                            reader.Read();
                            int satOffDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && satOffDepth >= reader.Depth)
                                {
                                    break;
                                }

                                result.ValuesP.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "lum":
                            result.ValuesQ = new List<OoIntSettingC>();
                            reader.Read();
                            int lumDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && lumDepth >= reader.Depth)
                                {
                                    break;
                                }

                                result.ValuesQ.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "lumMod":
                            result.ValuesS = new List<OoIntSettingC>();
                            reader.Read();
                            int lumModDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && lumModDepth >= reader.Depth)
                                {
                                    break;
                                }

                                result.ValuesS.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "lumOff":
                            result.ValuesT = new List<OoIntSettingC>();
                            reader.Read();
                            int lumOffDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && lumOffDepth >= reader.Depth)
                                {
                                    break;
                                }

                                result.ValuesT.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        // "red", "redMod" and "redOff" fill ValuesU, ValuesV and ValuesW in that
                        // order. The lists are independent, so any subset of the three keys may
                        // appear.
                        case "red":
                            result.ValuesU = new List<OoIntSettingC>();
                            reader.Read();
                            int redDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && redDepth >= reader.Depth)
                                {
                                    break;
                                }

                                result.ValuesU.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "redMod":
                            result.ValuesV = new List<OoIntSettingC>();
                            reader.Read();
                            int redModDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && redModDepth >= reader.Depth)
                                {
                                    break;
                                }

                                result.ValuesV.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "redOff":
                            result.ValuesW = new List<OoIntSettingC>();
                            reader.Read();
                            int redOffDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && redOffDepth >= reader.Depth)
                                {
                                    break;
                                }

                                result.ValuesW.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "green":
                            result.ValuesX = new List<OoIntSettingC>();
                            reader.Read();
                            int greenDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && greenDepth >= reader.Depth)
                                {
                                    break;
                                }

                                result.ValuesX.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "greenMod":
                            result.ValuesY = new List<OoIntSettingC>();
                            reader.Read();
                            int greenModDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && greenModDepth >= reader.Depth)
                                {
                                    break;
                                }

                                result.ValuesY.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "greenOff":
                            result.ValuesZ = new List<OoIntSettingC>();
                            reader.Read();
                            int greenOffDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && greenOffDepth >= reader.Depth)
                                {
                                    break;
                                }

                                result.ValuesZ.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "blue":
                            result.ValuesAa = new List<OoIntSettingC>();
                            reader.Read();
                            int blueDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && blueDepth >= reader.Depth)
                                {
                                    break;
                                }

                                result.ValuesAa.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "blueMod":
                            result.ValuesAb = new List<OoIntSettingC>();
                            reader.Read();
                            int blueModDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && blueModDepth >= reader.Depth)
                                {
                                    break;
                                }

                                result.ValuesAb.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "blueOff":
                            result.ValuesAc = new List<OoIntSettingC>();
                            reader.Read();
                            int blueOffDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && blueOffDepth >= reader.Depth)
                                {
                                    break;
                                }

                                result.ValuesAc.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        // "gamma" elements are objects read by ReadGammaColor into ExtraListAd,
                        // with the same StartObject filter as "comp".
                        case "gamma":
                            result.ExtraListAd = new List<OoEmptyModelD>();
                            reader.Read();
                            int gammaDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && gammaDepth >= reader.Depth)
                                {
                                    break;
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    result.ExtraListAd.Add(ReadGammaColor(reader));
                                }
                            }

                            break;
                        // "invGamma" elements go through ReadInvGammaColor into ExtraListAe, with
                        // the same StartObject filter.
                        case "invGamma":
                            result.ExtraListAe = new List<OoEmptyModelE>();
                            reader.Read();
                            int invGammaDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && invGammaDepth >= reader.Depth)
                                {
                                    break;
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    result.ExtraListAe.Add(ReadInvGammaColor(reader));
                                }
                            }

                            break;
                        // "r", "g" and "b" hold single numbers, not arrays, so ReadIntegerValue is
                        // called with readNext true to step from the property name onto the value.
                        // Each result is an OoIntSettingD.
                        case "r":
                            result.SettingAf = ReadIntegerValue(reader, true);
                            break;
                        case "g":
                            result.SettingAg = ReadIntegerValue(reader, true);
                            break;
                        case "b":
                            result.SettingAh = ReadIntegerValue(reader, true);
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Wraps one integer in an OoIntSettingA. With readNext true, the default, the reader is
        /// first advanced, for a caller still sitting on a property name. Array loops pass false
        /// because they already sit on the element.
        /// </summary>
        public static OoIntSettingA ReadHueOffsetValue(Newtonsoft.Json.JsonTextReader reader, bool readNext = true)
        {
            OoIntSettingA result = new OoIntSettingA();
            if (readNext)
            {
                reader.Read();
            }

            // Convert.ToInt32 maps a JSON null to 0 and rounds a fractional number to the nearest
            // whole with ties to even (2.5 gives 2, 3.5 gives 4). It throws OverflowException for
            // values outside the Int32 range, such as an Int64 above 2147483647 from the reader.
            result.Value = Convert.ToInt32(reader.Value);
            return result;
        }

        /// <summary>
        /// Same reading rule as ReadHueOffsetValue, including the readNext step, but the result
        /// type is OoIntSettingB.
        /// </summary>
        public static OoIntSettingB ReadHueValue(Newtonsoft.Json.JsonTextReader reader, bool readNext = true)
        {
            OoIntSettingB result = new OoIntSettingB();
            if (readNext)
            {
                reader.Read();
            }

            result.Value = Convert.ToInt32(reader.Value);
            return result;
        }

        /// <summary>
        /// Reads one integer into an OoIntSettingC; ReadColorTransform uses it for the fifteen keys
        /// from "sat" through "blueOff".
        /// </summary>
        public static OoIntSettingC ReadColorModifier(Newtonsoft.Json.JsonTextReader reader, bool readNext = true)
        {
            OoIntSettingC result = new OoIntSettingC();
            if (readNext)
            {
                reader.Read();
            }

            result.Value = Convert.ToInt32(reader.Value);
            return result;
        }

        /// <summary>
        /// Reads one integer into an OoIntSettingD. The three wrapper readers below call it with
        /// readNext false, so the token they are already positioned on is read, not the one after
        /// it.
        /// </summary>
        public static OoIntSettingD ReadIntegerValue(Newtonsoft.Json.JsonTextReader reader, bool readNext = true)
        {
            OoIntSettingD result = new OoIntSettingD();
            if (readNext)
            {
                reader.Read();
            }

            result.Value = Convert.ToInt32(reader.Value);
            return result;
        }

        /// <summary>
        /// Builds an OoSettingGroupA whose Setting is an OoIntSettingD. Any advance happens here,
        /// once, and the inner ReadIntegerValue call then reads the current token. Passing true
        /// there as well would step past the value and read the token after it.
        /// </summary>
        public static OoSettingGroupA ReadPercentModifier(Newtonsoft.Json.JsonTextReader reader, bool readNext = true)
        {
            OoSettingGroupA result = new OoSettingGroupA();
            if (readNext)
            {
                reader.Read();
            }

            result.Setting = ReadIntegerValue(reader, false);
            return result;
        }

        /// <summary>
        /// Same two-step reading as ReadPercentModifier, producing an OoSettingGroupB.
        /// </summary>
        public static OoSettingGroupB ReadPercentOffsetModifier(Newtonsoft.Json.JsonTextReader reader, bool readNext = true)
        {
            OoSettingGroupB result = new OoSettingGroupB();
            if (readNext)
            {
                reader.Read();
            }

            result.Setting = ReadIntegerValue(reader, false);
            return result;
        }

        /// <summary>
        /// Same two-step reading, producing an OoSettingGroupC; ReadColorTransform uses it for
        /// "tint", "shade" and "alpha".
        /// </summary>
        public static OoSettingGroupC ReadPercentValue(Newtonsoft.Json.JsonTextReader reader, bool readNext = true)
        {
            OoSettingGroupC result = new OoSettingGroupC();
            if (readNext)
            {
                reader.Read();
            }

            result.Setting = ReadIntegerValue(reader, false);
            return result;
        }

        /// <summary>
        /// Reads an object with "dataObject", "uri" and "Fill" keys into an OoBorderModel. The four
        /// readers after it follow the same layout with a different third key, model type and
        /// called reader. ReadObjectData differs further, in that its third key replaces the result
        /// object.
        /// </summary>
        public static OoBorderModel ReadFillObject(Newtonsoft.Json.JsonTextReader reader)
        {
            OoBorderModel result = new OoBorderModel();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                {
                    break;
                }

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        // ReadDataLabelValue is given the reader still on the "dataObject"
                        // property name, not on its value; its result is kept in Tag.
                        case "dataObject":
                            result.Tag = ReadDataLabelValue(reader);
                            break;
                        case "uri":
                            // ReadAsString advances past the property name and returns the value
                            // as a string; a JSON null gives null in ClassId.
                            result.ClassId = reader.ReadAsString();
                            break;
                        case "Fill":
                            // ReadShapeFillProperties also receives the reader on the property
                            // name, and its result is stored in Border.
                            result.Border = ReadShapeFillProperties(reader);
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the same "dataObject" and "uri" keys into an OoFillModel, with "Scene3d" read by
        /// ReadScene3D into the Fill property.
        /// </summary>
        public static OoFillModel ReadScene3dObject(Newtonsoft.Json.JsonTextReader reader)
        {
            OoFillModel result = new OoFillModel();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                {
                    break;
                }

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "dataObject":
                            result.Tag = ReadDataLabelValue(reader);
                            break;
                        case "uri":
                            result.ClassId = reader.ReadAsString();
                            break;
                        case "Scene3d":
                            result.Fill = ReadScene3D(reader);
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads "dataObject" and "uri" into an OoModelBase. A "cameraTool" key swaps in the object
        /// that ReadCellRangeExt returns as the result.
        /// </summary>
        public static OoModelBase ReadObjectData(Newtonsoft.Json.JsonTextReader reader)
        {
            OoModelBase result = new OoModelBase();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                {
                    break;
                }

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "dataObject":
                            result.Tag = ReadDataLabelValue(reader);
                            break;
                        case "uri":
                            result.ClassId = reader.ReadAsString();
                            break;
                        case "cameraTool":
                            // After this assignment, later "dataObject" or "uri" keys are written
                            // onto the object from ReadCellRangeExt, and that object is what the
                            // method returns.
                            result = ReadCellRangeExt(reader);
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the shared "dataObject" and "uri" keys into an OoShadowModel, with "Line" read by
        /// ReadLineStyle into Shadow.
        /// </summary>
        public static OoShadowModel ReadLineObject(Newtonsoft.Json.JsonTextReader reader)
        {
            OoShadowModel result = new OoShadowModel();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                {
                    break;
                }

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "dataObject":
                            result.Tag = ReadDataLabelValue(reader);
                            break;
                        case "uri":
                            result.ClassId = reader.ReadAsString();
                            break;
                        case "Line":
                            // Like the other third-key readers, ReadLineStyle is handed the reader
                            // while it still sits on the "Line" property name.
                            result.Shadow = ReadLineStyle(reader);
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the shared "dataObject" and "uri" keys into an OoEffectModel, with "Shape3d" read
        /// by ReadShape3D into Effect.
        /// </summary>
        public static OoEffectModel ReadShape3dObject(Newtonsoft.Json.JsonTextReader reader)
        {
            OoEffectModel result = new OoEffectModel();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                {
                    break;
                }

                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "dataObject":
                            result.Tag = ReadDataLabelValue(reader);
                            break;
                        case "uri":
                            result.ClassId = reader.ReadAsString();
                            break;
                        case "Shape3d":
                            // ReadShape3D receives the reader on the "Shape3d" property name, as
                            // ReadScene3D does for "Scene3d".
                            result.Effect = ReadShape3D(reader);
                            break;
                    }
                }
            }

            return result;
        }
    }
}
