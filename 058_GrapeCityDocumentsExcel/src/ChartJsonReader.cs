namespace GrapeCity.Documents.Excel
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.Drawing.OOModels;

    /// <summary>
    /// Static helpers that each read one JSON value or object from a JsonReader2 into a drawing
    /// model; every object reader starts with the reader positioned on the object's StartObject and
    /// returns once the matching EndObject has been consumed.
    /// </summary>
    internal partial class ChartJsonReader
    {
        public static OoLongRangeA ReadInt64Pair(JsonReader2 reader)
        {
            OoLongRangeA result = new OoLongRangeA();
            // The depth is captured on the StartObject token, so the EndObject test below matches
            // only this object's closing brace and not the end of a nested child object, whose
            // depth is greater.
            int depth = reader.mi;
            while (reader.zf())
            {
                // Comparing with >= rather than == also stops the loop if the reader has already
                // moved out past this object's level, so a caller never reads tokens that belong
                // to the enclosing object.
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi)
                {
                    break;
                }

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    switch (reader.mg as string)
                    {
                        // Each property handler advances one token onto the value before
                        // converting it; the switch expects the value to be a scalar token and not
                        // a nested object or array.
                        case "n":
                            reader.zf();
                            // Convert.ToInt64 throws on a non-numeric string, and a fractional
                            // double is rounded to the nearest integer (banker's rounding) before
                            // being stored.
                            result.Start = Convert.ToInt64(reader.mg);
                            break;
                        case "d":
                            reader.zf();
                            result.End = Convert.ToInt64(reader.mg);
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads an x/y position given in points and stores it in EMU; a property that is absent
        /// leaves its field at the default of OoLongRangeB.
        /// </summary>
        public static OoLongRangeB ReadPointOffset(JsonReader2 reader)
        {
            OoLongRangeB result = new OoLongRangeB();
            int depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi)
                {
                    break;
                }

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    switch (reader.mg as string)
                    {
                        case "x":
                            reader.zf();
                            // Points become pixels first and then EMU, so any rounding in the
                            // pixel step carries into the stored EMU value; the -1 argument is
                            // passed through to FormulaUtil unchanged.
                            result.Low = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(Convert.ToDouble(reader.mg), -1));
                            break;
                        case "y":
                            reader.zf();
                            result.High = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(Convert.ToDouble(reader.mg), -1));
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads a cx/cy extent in points and stores it in EMU, with the same conversion chain as
        /// ReadPointOffset; width goes to Low and height to High.
        /// </summary>
        public static OoLongRangeC ReadExtentSize(JsonReader2 reader)
        {
            OoLongRangeC result = new OoLongRangeC();
            int depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi)
                {
                    break;
                }

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    switch (reader.mg as string)
                    {
                        case "cx":
                            reader.zf();
                            result.Low = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(Convert.ToDouble(reader.mg), -1));
                            break;
                        case "cy":
                            reader.zf();
                            result.High = FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels(Convert.ToDouble(reader.mg), -1));
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The properties of this object carry no data: the loop only skips tokens until the
        /// object's closing brace, so an instance is produced just to record that the entry was
        /// present.
        /// </summary>
        public static OoEmptyModelA ReadComplementColor(JsonReader2 reader)
        {
            OoEmptyModelA result = new OoEmptyModelA();
            int depth = reader.mi;

            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi)
                {
                    break;
                }

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    // The name is read but not used; any value token that follows is skipped by
                    // the next iteration of the loop.
                    string propertyName = reader.mg as string;
                }
            }

            return result;
        }

        /// <summary>
        /// Like ReadComplementColor, this skips the object's contents and returns an empty model
        /// whose presence is what counts.
        /// </summary>
        public static OoEmptyModelB ReadInverseColor(JsonReader2 reader)
        {
            OoEmptyModelB result = new OoEmptyModelB();
            int depth = reader.mi;

            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi)
                {
                    break;
                }

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    string propertyName = reader.mg as string;
                }
            }

            return result;
        }

        /// <summary>
        /// Skips the object's contents and returns an empty model so the caller can record that the
        /// entry was present.
        /// </summary>
        public static OoEmptyModelC ReadGrayscaleColor(JsonReader2 reader)
        {
            OoEmptyModelC result = new OoEmptyModelC();
            int depth = reader.mi;

            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi)
                {
                    break;
                }

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    string propertyName = reader.mg as string;
                }
            }

            return result;
        }

        /// <summary>
        /// Skips the object's contents and returns an empty model so the caller can record that the
        /// entry was present.
        /// </summary>
        public static OoEmptyModelD ReadGammaColor(JsonReader2 reader)
        {
            OoEmptyModelD result = new OoEmptyModelD();
            int depth = reader.mi;

            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi)
                {
                    break;
                }

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    string propertyName = reader.mg as string;
                }
            }

            return result;
        }

        /// <summary>
        /// Skips the object's contents and returns an empty model so the caller can record that the
        /// entry was present.
        /// </summary>
        public static OoEmptyModelE ReadInvGammaColor(JsonReader2 reader)
        {
            OoEmptyModelE result = new OoEmptyModelE();
            int depth = reader.mi;

            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi)
                {
                    break;
                }

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    string propertyName = reader.mg as string;
                }
            }

            return result;
        }

        /// <summary>
        /// Reads a colour's list of transforms. Every array-valued key creates a new list, so if a
        /// key is repeated, only the last array is kept. A key that is absent leaves its list null
        /// rather than empty.
        /// </summary>
        public static OoDrawingModel ReadColorTransform(JsonReader2 reader)
        {
            OoDrawingModel result = new OoDrawingModel();
            int depth = reader.mi;

            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi)
                {
                    break;
                }

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    switch (reader.mg as string)
                    {
                        case "tint":
                            // The list is allocated before the array is read, so an empty array
                            // gives an empty list rather than null.
                            result.ShapeAnchors = new List<OoSettingGroupC>();
                            // Moves onto the StartArray token so its depth can be captured; the
                            // loop that follows then reads each element and stops at the matching
                            // EndArray.
                            reader.zf();
                            int tintDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && tintDepth >= reader.mi)
                                {
                                    break;
                                }

                                // Passing false reuses the token the loop has just read, because
                                // the element is already the current token; passing true would
                                // skip every other element.
                                result.ShapeAnchors.Add(ReadPercentValue(reader, false));
                            }

                            break;
                        case "shade":
                            result.ShapeOffsets = new List<OoSettingGroupC>();
                            reader.zf();
                            int shadeDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && shadeDepth >= reader.mi)
                                {
                                    break;
                                }

                                result.ShapeOffsets.Add(ReadPercentValue(reader, false));
                            }

                            break;
                        case "comp":
                            result.Markers = new List<OoEmptyModelA>();
                            reader.zf();
                            int compDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && compDepth >= reader.mi)
                                {
                                    break;
                                }

                                // Only object elements are read here, and anything else in the
                                // array is ignored. The nested reader consumes through the
                                // element's EndObject, so the array loop resumes at the next
                                // element.
                                if (reader.mf == JsonTokenType.StartObject)
                                {
                                    result.Markers.Add(ReadComplementColor(reader));
                                }
                            }

                            break;
                        case "inv":
                            result.NodesE = new List<OoEmptyModelB>();
                            reader.zf();
                            int invDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && invDepth >= reader.mi)
                                {
                                    break;
                                }

                                if (reader.mf == JsonTokenType.StartObject)
                                {
                                    result.NodesE.Add(ReadInverseColor(reader));
                                }
                            }

                            break;
                        case "gray":
                            result.NodesF = new List<OoEmptyModelC>();
                            reader.zf();
                            int grayDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && grayDepth >= reader.mi)
                                {
                                    break;
                                }

                                if (reader.mf == JsonTokenType.StartObject)
                                {
                                    result.NodesF.Add(ReadGrayscaleColor(reader));
                                }
                            }

                            break;
                        case "alpha":
                            result.AnchorOffsets = new List<OoSettingGroupC>();
                            reader.zf();
                            int alphaDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && alphaDepth >= reader.mi)
                                {
                                    break;
                                }

                                result.AnchorOffsets.Add(ReadPercentValue(reader, false));
                            }

                            break;
                        case "alphaMod":
                            result.SettingsI = new List<OoSettingGroupA>();
                            reader.zf();
                            int alphaModDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && alphaModDepth >= reader.mi)
                                {
                                    break;
                                }

                                // Alpha modulation is read as a percent modifier, while alpha uses
                                // the percent-value form and alphaOff uses the offset form; all
                                // three hold a single integer.
                                result.SettingsI.Add(ReadPercentModifier(reader, false));
                            }

                            break;
                        case "alphaOff":
                            result.SettingsJ = new List<OoSettingGroupB>();
                            reader.zf();
                            int alphaOffDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && alphaOffDepth >= reader.mi)
                                {
                                    break;
                                }

                                result.SettingsJ.Add(ReadPercentOffsetModifier(reader, false));
                            }

                            break;
                        case "hue":
                            result.IntSettingsK = new List<OoIntSettingB>();
                            reader.zf();
                            int hueDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && hueDepth >= reader.mi)
                                {
                                    break;
                                }

                                // Hue and hue offset use their own integer setting types, but each
                                // still stores just the raw integer from the JSON.
                                result.IntSettingsK.Add(ReadHueValue(reader, false));
                            }

                            break;
                        case "hueMod":
                            result.SettingsL = new List<OoSettingGroupA>();
                            reader.zf();
                            int hueModDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && hueModDepth >= reader.mi)
                                {
                                    break;
                                }

                                result.SettingsL.Add(ReadPercentModifier(reader, false));
                            }

                            break;
                        case "hueOff":
                            result.IntSettingsM = new List<OoIntSettingA>();
                            reader.zf();
                            int hueOffDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && hueOffDepth >= reader.mi)
                                {
                                    break;
                                }

                                result.IntSettingsM.Add(ReadHueOffsetValue(reader, false));
                            }

                            break;
                        case "sat":
                            result.ValuesN = new List<OoIntSettingC>();
                            reader.zf();
                            int satDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && satDepth >= reader.mi)
                                {
                                    break;
                                }

                                // All saturation, luminance and red/green/blue channel entries
                                // share the same integer modifier type; the key alone decides
                                // which list an entry goes into.
                                result.ValuesN.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "satMod":
                            result.ValuesO = new List<OoIntSettingC>();
                            reader.zf();
                            int satModDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && satModDepth >= reader.mi)
                                {
                                    break;
                                }

                                result.ValuesO.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "satOff":
                            result.ValuesP = new List<OoIntSettingC>();
                            reader.zf();
                            int satOffDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && satOffDepth >= reader.mi)
                                {
                                    break;
                                }

                                result.ValuesP.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "lum":
                            result.ValuesQ = new List<OoIntSettingC>();
                            reader.zf();
                            int lumDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && lumDepth >= reader.mi)
                                {
                                    break;
                                }

                                result.ValuesQ.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "lumMod":
                            result.ValuesS = new List<OoIntSettingC>();
                            reader.zf();
                            int lumModDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && lumModDepth >= reader.mi)
                                {
                                    break;
                                }

                                result.ValuesS.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "lumOff":
                            result.ValuesT = new List<OoIntSettingC>();
                            reader.zf();
                            int lumOffDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && lumOffDepth >= reader.mi)
                                {
                                    break;
                                }

                                result.ValuesT.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "red":
                            result.ValuesU = new List<OoIntSettingC>();
                            reader.zf();
                            int redDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && redDepth >= reader.mi)
                                {
                                    break;
                                }

                                result.ValuesU.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "redMod":
                            result.ValuesV = new List<OoIntSettingC>();
                            reader.zf();
                            int redModDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && redModDepth >= reader.mi)
                                {
                                    break;
                                }

                                result.ValuesV.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "redOff":
                            result.ValuesW = new List<OoIntSettingC>();
                            reader.zf();
                            int redOffDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && redOffDepth >= reader.mi)
                                {
                                    break;
                                }

                                result.ValuesW.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "green":
                            result.ValuesX = new List<OoIntSettingC>();
                            reader.zf();
                            int greenDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && greenDepth >= reader.mi)
                                {
                                    break;
                                }

                                result.ValuesX.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "greenMod":
                            result.ValuesY = new List<OoIntSettingC>();
                            reader.zf();
                            int greenModDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && greenModDepth >= reader.mi)
                                {
                                    break;
                                }

                                result.ValuesY.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "greenOff":
                            result.ValuesZ = new List<OoIntSettingC>();
                            reader.zf();
                            int greenOffDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && greenOffDepth >= reader.mi)
                                {
                                    break;
                                }

                                result.ValuesZ.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "blue":
                            result.ValuesAa = new List<OoIntSettingC>();
                            reader.zf();
                            int blueDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && blueDepth >= reader.mi)
                                {
                                    break;
                                }

                                result.ValuesAa.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "blueMod":
                            result.ValuesAb = new List<OoIntSettingC>();
                            reader.zf();
                            int blueModDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && blueModDepth >= reader.mi)
                                {
                                    break;
                                }

                                result.ValuesAb.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "blueOff":
                            result.ValuesAc = new List<OoIntSettingC>();
                            reader.zf();
                            int blueOffDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && blueOffDepth >= reader.mi)
                                {
                                    break;
                                }

                                result.ValuesAc.Add(ReadColorModifier(reader, false));
                            }

                            break;
                        case "gamma":
                            result.ExtraListAd = new List<OoEmptyModelD>();
                            reader.zf();
                            int gammaDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && gammaDepth >= reader.mi)
                                {
                                    break;
                                }

                                if (reader.mf == JsonTokenType.StartObject)
                                {
                                    result.ExtraListAd.Add(ReadGammaColor(reader));
                                }
                            }

                            break;
                        case "invGamma":
                            result.ExtraListAe = new List<OoEmptyModelE>();
                            reader.zf();
                            int invGammaDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && invGammaDepth >= reader.mi)
                                {
                                    break;
                                }

                                if (reader.mf == JsonTokenType.StartObject)
                                {
                                    result.ExtraListAe.Add(ReadInvGammaColor(reader));
                                }
                            }

                            break;
                        case "r":
                            // Unlike the array keys, r, g and b are single values, so true makes
                            // the helper advance onto the value token itself.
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
        /// With readNext false, the caller must already be on the value token; with true (the
        /// default), the reader first advances one token from a property name.
        /// </summary>
        public static OoIntSettingA ReadHueOffsetValue(JsonReader2 reader, bool readNext = true)
        {
            OoIntSettingA result = new OoIntSettingA();
            if (readNext)
            {
                reader.zf();
            }

            // Convert.ToInt32 rounds fractional numbers and throws OverflowException when a value
            // is outside the Int32 range.
            result.Value = Convert.ToInt32(reader.mg);
            return result;
        }

        public static OoIntSettingB ReadHueValue(JsonReader2 reader, bool readNext = true)
        {
            OoIntSettingB result = new OoIntSettingB();
            if (readNext)
            {
                reader.zf();
            }

            result.Value = Convert.ToInt32(reader.mg);
            return result;
        }

        public static OoIntSettingC ReadColorModifier(JsonReader2 reader, bool readNext = true)
        {
            OoIntSettingC result = new OoIntSettingC();
            if (readNext)
            {
                reader.zf();
            }

            // A null token value converts to 0 under Convert.ToInt32 and does not throw.
            result.Value = Convert.ToInt32(reader.mg);
            return result;
        }

        public static OoIntSettingD ReadIntegerValue(JsonReader2 reader, bool readNext = true)
        {
            OoIntSettingD result = new OoIntSettingD();
            if (readNext)
            {
                reader.zf();
            }

            result.Value = Convert.ToInt32(reader.mg);
            return result;
        }

        /// <summary>
        /// Wraps a single integer in a group; the reader is advanced at most once here, so the
        /// inner call must not advance again.
        /// </summary>
        public static OoSettingGroupA ReadPercentModifier(JsonReader2 reader, bool readNext = true)
        {
            OoSettingGroupA result = new OoSettingGroupA();
            if (readNext)
            {
                reader.zf();
            }

            // Passing false here ensures the reader is not advanced a second time, which would
            // read the token after the value.
            result.Setting = ReadIntegerValue(reader, false);
            return result;
        }

        public static OoSettingGroupB ReadPercentOffsetModifier(JsonReader2 reader, bool readNext = true)
        {
            OoSettingGroupB result = new OoSettingGroupB();
            if (readNext)
            {
                reader.zf();
            }

            result.Setting = ReadIntegerValue(reader, false);
            return result;
        }

        public static OoSettingGroupC ReadPercentValue(JsonReader2 reader, bool readNext = true)
        {
            OoSettingGroupC result = new OoSettingGroupC();
            if (readNext)
            {
                reader.zf();
            }

            result.Setting = ReadIntegerValue(reader, false);
            return result;
        }

        /// <summary>
        /// Reads an extension object whose payload is under "Fill". A repeated key overwrites the
        /// earlier value, and keys that are not recognised are skipped.
        /// </summary>
        public static OoBorderModel ReadFillObject(JsonReader2 reader)
        {
            OoBorderModel result = new OoBorderModel();
            int depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi)
                {
                    break;
                }

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    switch (reader.mg as string)
                    {
                        case "dataObject":
                            result.Tag = ReadDataLabelValue(reader);
                            break;
                        case "uri":
                            // The "uri" value is read through the reader's own helper rather than
                            // by advancing and converting, as the numeric properties do.
                            result.ClassId = reader.zh();
                            break;
                        case "Fill":
                            result.Border = ReadShapeFillProperties(reader);
                            break;
                    }
                }
            }

            return result;
        }

        public static OoFillModel ReadScene3dObject(JsonReader2 reader)
        {
            OoFillModel result = new OoFillModel();
            int depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi)
                {
                    break;
                }

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    switch (reader.mg as string)
                    {
                        case "dataObject":
                            result.Tag = ReadDataLabelValue(reader);
                            break;
                        case "uri":
                            result.ClassId = reader.zh();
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
        /// When "cameraTool" appears, the result object is replaced with the one read from it. A
        /// "dataObject" or "uri" read earlier is then lost, and only keys that come after it are
        /// set on the new object.
        /// </summary>
        public static OoModelBase ReadObjectData(JsonReader2 reader)
        {
            OoModelBase result = new OoModelBase();
            int depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi)
                {
                    break;
                }

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    switch (reader.mg as string)
                    {
                        case "dataObject":
                            result.Tag = ReadDataLabelValue(reader);
                            break;
                        case "uri":
                            result.ClassId = reader.zh();
                            break;
                        case "cameraTool":
                            // The replacement comes back from ReadCellRangeExt, so from here on,
                            // later "dataObject" and "uri" keys are written to that instance.
                            result = ReadCellRangeExt(reader);
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The line style from the "Line" key is stored in the member named Shadow, and
        /// "dataObject" and "uri" are handled the same way as in the other extension readers.
        /// </summary>
        public static OoShadowModel ReadLineObject(JsonReader2 reader)
        {
            OoShadowModel result = new OoShadowModel();
            int depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi)
                {
                    break;
                }

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    switch (reader.mg as string)
                    {
                        case "dataObject":
                            result.Tag = ReadDataLabelValue(reader);
                            break;
                        case "uri":
                            result.ClassId = reader.zh();
                            break;
                        case "Line":
                            result.Shadow = ReadLineStyle(reader);
                            break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads a 3D shape extension. The 3D properties under "Shape3d" are stored in the member
        /// named Effect, next to the shared "dataObject" and "uri" fields.
        /// </summary>
        public static OoEffectModel ReadShape3dObject(JsonReader2 reader)
        {
            OoEffectModel result = new OoEffectModel();
            int depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi)
                {
                    break;
                }

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    switch (reader.mg as string)
                    {
                        case "dataObject":
                            result.Tag = ReadDataLabelValue(reader);
                            break;
                        case "uri":
                            result.ClassId = reader.zh();
                            break;
                        case "Shape3d":
                            result.Effect = ReadShape3D(reader);
                            break;
                    }
                }
            }

            return result;
        }
    }
}
