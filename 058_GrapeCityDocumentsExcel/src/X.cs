/*
 * Turns chart settings stored as JSON into the drawing-model objects of the chart (title, 3-D
 * view, surfaces, data tables, data labels, markers, data points, trendlines, error bars) by
 * walking one shared Newtonsoft JsonTextReader forward. Object readers take the reader on a
 * property name or a StartObject, dispatch each property name through a switch to a smaller
 * reader, and stop on the EndObject at their own starting depth. Scalar readers step one token
 * from the property name to its value and convert it. The reader's position is the only state the
 * methods share, so each call must leave the reader where its caller's loop expects to pick up
 * again.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
    internal partial class
 ChartJsonReader
    {
        /// <summary>
        /// Reads a title object into a DataSeries, or returns null when the JSON value is null. The
        /// caller leaves the reader on the "title" property name or on its StartObject. Properties
        /// are read in whatever order they appear; names not in the switch are passed over by the
        /// loop.
        /// </summary>
        public static DataSeries ReadTitle(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new DataSeries();
            // Depth marks the level of the property or object the reader starts on; the closing
            // brace of this object has that same depth, while its own properties sit one level
            // deeper. For example, starting on "title" at depth 1 gives inner properties at depth
            // 2 and the closing EndObject at depth 1.
            int depth = reader.Depth;
            while (reader.Read())
            {
                // A null at or above the starting depth means the title value itself is JSON null,
                // as in "title": null, so no DataSeries is built; null values deeper down belong
                // to child properties and are skipped.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null && depth >= reader.Depth)
                    return null;
                // Only the EndObject at the starting depth ends the title; an EndObject left
                // behind by a nested value is deeper and does not match.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                // Only property names are dispatched; value tokens of properties without a case
                // are read and skipped by the loop.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "pos":
                            {
                                reader.Read();
                                // The integer after "pos" is cast straight to DataLabelAnchor with
                                // no range check, so 3 becomes (DataLabelAnchor)3 even if no
                                // member has that value; a null value converts to 0 and a
                                // non-numeric string throws FormatException.
                                result.ArrowType = (DataLabelAnchor)Convert.ToInt32(reader.Value);
                                break;
                            }
                        case "align":
                            {
                                reader.Read();
                                // Same conversion as "pos", stored as a ScaleAnchor in Alignment.
                                result.Alignment = (ScaleAnchor)Convert.ToInt32(reader.Value);
                                break;
                            }
                        case "tx":
                            {
                                // Sub-readers are called with the reader still on the property
                                // name and move through the value on their own, which is why these
                                // cases do not call Read first.
                                result.Position = ReadSeriesText(reader);
                                break;
                            }
                        case "layout":
                            {
                                result.Legend = ReadPlotLayout(reader);
                                break;
                            }
                        case "overlay":
                            {
                                result.Geometry = ReadFlagValue(reader);
                                break;
                            }
                        case "spPr":
                            {
                                result.Transform = ReadShapeProperties2(reader);
                                break;
                            }
                        case "txPr":
                            {
                                // The false argument is passed to ReadTextBody for text properties
                                // of titles, data tables, data labels and trendline labels alike.
                                result.Outline = ReadTextBody(reader, false);
                                break;
                            }
                        case "extLst":
                            {
                                result.Format = ReadExtensionList2(reader);
                                break;
                            }
                    }
                }
            }
            // If the JSON object ends without any known property, an empty DataSeries is still
            // returned rather than null.
            return result;
        }

        /// <summary>
        /// Reads an sbyte rotation from either a plain number or an object holding it under "val".
        /// </summary>
        public static SByteValue ReadRotX(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new SByteValue();
            // Moves from the "rotX" property name onto its value token, which ReadValueAttribute
            // then inspects.
            reader.Read();
            // Convert.ToSByte throws OverflowException for values outside -128 to 127 and gives 0
            // when ReadValueAttribute returns null.
            result.Value = Convert.ToSByte(ReadValueAttribute(reader));
            return result;
        }

        /// <summary>
        /// Returns the scalar at the reader's current token, unwrapping the form {"val": x} when
        /// the token is a StartObject. For 15 it returns 15 without moving; for {"val": 15} it
        /// reads two tokens and returns 15, leaving the reader on 15 so the object's EndObject is
        /// read later by the caller's loop at a deeper level than the caller's own close.
        /// </summary>
        public static object ReadValueAttribute(Newtonsoft.Json.JsonTextReader reader)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
            {
                reader.Read();
                // Only a first property named "val" is unwrapped; an object whose first property
                // has another name falls through to return null.
                if (reader.Value.Equals("val"))
                {
                    reader.Read();
                    return reader.Value;
                }
            }
            else return reader.Value;
            // Reached only for an object that does not start with "val"; numeric callers turn this
            // null into 0.
            return null;
        }

        /// <summary>
        /// Same two-step read as ReadRotX, converting to ushort; negative values or values above
        /// 65535 throw OverflowException.
        /// </summary>
        public static UShortPercentValue ReadHPercent(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new UShortPercentValue();
            reader.Read();
            result.Value = Convert.ToUInt16(ReadValueAttribute(reader));
            return result;
        }

        /// <summary>
        /// Reads "rotY" the same way as ReadHPercent, into a UShortZeroValue.
        /// </summary>
        public static UShortZeroValue ReadRotY(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new UShortZeroValue();
            reader.Read();
            result.Value = Convert.ToUInt16(ReadValueAttribute(reader));
            return result;
        }

        /// <summary>
        /// Reads "depthPercent" the same way as ReadHPercent, into a UShortHundredValue.
        /// </summary>
        public static UShortHundredValue ReadDepthPercent(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new UShortHundredValue();
            reader.Read();
            result.Value = Convert.ToUInt16(ReadValueAttribute(reader));
            return result;
        }

        /// <summary>
        /// Reads "perspective" as a byte through ReadValueAttribute; values outside 0 to 255 throw
        /// OverflowException.
        /// </summary>
        public static ByteThirtyValue ReadPerspective(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new ByteThirtyValue();
            reader.Read();
            result.Value = Convert.ToByte(ReadValueAttribute(reader));
            return result;
        }

        /// <summary>
        /// Reads a 3-D view object into a ShapeStyle, mapping each known property to a field
        /// through the readers above. Unlike ReadTitle there is no null check, so the result is
        /// never null.
        /// </summary>
        public static ShapeStyle ReadView3D(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new ShapeStyle();
            int depth = reader.Depth;
            while (reader.Read())
            {
                // The nested {"val": x} objects handled by ReadValueAttribute end one level below
                // the starting depth, so their EndObject tokens do not stop this loop.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "rotX":
                            {
                                // The sbyte rotation lands in the Opacity field; the field names
                                // here follow the model class, not the JSON keys.
                                result.Opacity = ReadRotX(reader);
                                break;
                            }
                        case "hPercent":
                            {
                                result.Width = ReadHPercent(reader);
                                break;
                            }
                        case "rotY":
                            {
                                result.Height = ReadRotY(reader);
                                break;
                            }
                        case "depthPercent":
                            {
                                result.Rotation = ReadDepthPercent(reader);
                                break;
                            }
                        case "rAngAx":
                            {
                                result.Geometry = ReadFlagValue(reader);
                                break;
                            }
                        case "perspective":
                            {
                                result.Depth = ReadPerspective(reader);
                                break;
                            }
                        case "extLst":
                            {
                                result.Format = ReadExtensionList2(reader);
                                break;
                            }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a chart surface (floor or wall style object) into a TextBox2: a thickness value,
        /// shape properties, picture options and extensions.
        /// </summary>
        public static TextBox2 ReadSurface(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new TextBox2();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "thickness":
                            {
                                // "thickness" goes through ReadUIntValue with the reader on the
                                // property name, the same call used for "idx" and "explosion"
                                // elsewhere.
                                result.Paragraph = ReadUIntValue(reader);
                                break;
                            }
                        case "spPr":
                            {
                                result.Transform = ReadShapeProperties2(reader);
                                break;
                            }
                        case "pictureOptions":
                            {
                                result.Hyperlink = ReadPictureOptions(reader);
                                break;
                            }
                        case "extLst":
                            {
                                result.Format = ReadExtensionList2(reader);
                                break;
                            }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a data-table object into a Picture2; its four border and key flags each go to a
        /// separate geometry field through ReadFlagValue.
        /// </summary>
        public static Picture2 ReadDataTable(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new Picture2();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "showHorzBorder":
                            {
                                result.Geometry = ReadFlagValue(reader);
                                break;
                            }
                        case "showVertBorder":
                            {
                                result.LineGeometry = ReadFlagValue(reader);
                                break;
                            }
                        case "showOutline":
                            {
                                result.ShapeGeometry = ReadFlagValue(reader);
                                break;
                            }
                        case "showKeys":
                            {
                                result.EffectGeometry = ReadFlagValue(reader);
                                break;
                            }
                        case "spPr":
                            {
                                result.Transform = ReadShapeProperties2(reader);
                                break;
                            }
                        case "txPr":
                            {
                                result.Outline = ReadTextBody(reader, false);
                                break;
                            }
                        case "extLst":
                            {
                                result.Format = ReadExtensionList2(reader);
                                break;
                            }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Plain scalar reader without the "val" wrapper: advances once from the property name and
        /// converts the raw token to ushort, throwing OverflowException outside 0 to 65535 and
        /// giving 0 for null.
        /// </summary>
        public static ShadowBlurValue ReadUInt16Value(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new ShadowBlurValue();
            reader.Read();
            result.Value = Convert.ToUInt16(reader.Value);
            return result;
        }

        /// <summary>
        /// Like ReadUInt16Value but for sbyte; the value must lie in -128 to 127.
        /// </summary>
        public static SByteZeroValue ReadSByteValue(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new SByteZeroValue();
            reader.Read();
            result.Value = Convert.ToSByte(reader.Value);
            return result;
        }

        /// <summary>
        /// Advances to the value and casts its integer to Bar3DShape without checking that the
        /// number names a member.
        /// </summary>
        public static BoxShapeOption ReadFanValue(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new BoxShapeOption();
            reader.Read();
            // Convert.ToInt32 on a fractional number rounds to the nearest even integer, so 2.5
            // becomes 2 before the cast.
            result.Shape = (Bar3DShape)Convert.ToInt32(reader.Value);
            return result;
        }

        /// <summary>
        /// Reads a raw uint; negative numbers throw OverflowException.
        /// </summary>
        public static UIntHundredValue ReadUInt32Value(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new UIntHundredValue();
            reader.Read();
            result.Value = Convert.ToUInt32(reader.Value);
            return result;
        }

        /// <summary>
        /// Consumes an object up to its closing EndObject and returns SizeTarget.area whatever the
        /// object holds; the enum value read from JSON comes through ReadPlotAreaTypeElement
        /// instead.
        /// </summary>
        public static SizeTarget ReadPlotAreaType(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = SizeTarget.area;
            int depth = reader.Depth;
            while (reader.Read())
            {
                // Stops on the EndObject at the starting depth so the caller resumes after this
                // object.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    var prop = reader.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Advances to the value and casts the integer to SizeTarget, storing it in a new
        /// FillAreaOption.
        /// </summary>
        public static FillAreaOption ReadPlotAreaTypeElement(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new FillAreaOption();
            reader.Read();
            result.Area = (SizeTarget)Convert.ToInt32(reader.Value);
            return result;
        }

        /// <summary>
        /// Same conversion as ReadUInt16Value, stored in a UShortNoneValue.
        /// </summary>
        public static UShortNoneValue ReadUInt16Item(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new UShortNoneValue();
            reader.Read();
            result.Value = Convert.ToUInt16(reader.Value);
            return result;
        }

        /// <summary>
        /// Advances once and converts to byte; values above 255 or below 0 throw OverflowException.
        /// </summary>
        public static ByteTenValue ReadByteValue(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new ByteTenValue();
            reader.Read();
            result.Value = Convert.ToByte(reader.Value);
            return result;
        }

        /// <summary>
        /// Maps the current token to ValueSourceType without advancing, so the caller must already
        /// sit on the value token. For example 2 gives percent, while 4, 7 or -1 give auto.
        /// </summary>
        public static ValueSourceType ReadValueBasis(Newtonsoft.Json.JsonTextReader reader)
        {
            // Convert.ToInt32 turns a null value into 0, so a null maps to pos rather than to the
            // auto default.
            switch (Convert.ToInt32(reader.Value))
            {
                case 0:
                    return ValueSourceType.pos;
                case 1:
                    return ValueSourceType.val;
                case 2:
                    return ValueSourceType.percent;
                case 3:
                    return ValueSourceType.cust;
                default:
                    // Any integer outside 0 to 3 falls back to auto instead of throwing.
                    return ValueSourceType.auto;
            }
        }

        /// <summary>
        /// Advances from the property name to the value before ReadValueBasis, which reads the
        /// current token only.
        /// </summary>
        public static AutoModeOption ReadValueBasisElement(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new AutoModeOption();
            reader.Read();
            result.Mode = ReadValueBasis(reader);
            return result;
        }

        /// <summary>
        /// Reads an object whose "secondPiePt" property holds an array of objects and collects one
        /// UIntValue per object into ItemList.Items.
        /// </summary>
        public static ItemList ReadPieSecondaryPoints(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new ItemList();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                // Any other property name is passed over; if "secondPiePt" appears more than once,
                // the last array replaces the earlier list.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && (reader.Value as string) == "secondPiePt")
                {
                    var list = new List<UIntValue>();
                    // Moves from the property name onto the StartArray token, whose depth then
                    // marks where the array ends.
                    reader.Read();
                    // The array's EndArray has the same depth as its StartArray, which is what the
                    // inner loop tests for.
                    int listDepth = reader.Depth;
                    while (reader.Read())
                    {
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && listDepth >= reader.Depth)
                            break;
                        // Only object elements are read; numbers or nulls inside the array are
                        // skipped, so [ {...}, 5, {...} ] yields two items.
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                            list.Add(ReadUIntValue(reader));
                    }
                    // An empty array still sets Items to an empty list; Items is assigned only
                    // when the property is present.
                    result.Items = list;
                }
            }
            return result;
        }

        /// <summary>
        /// Same raw ushort conversion as ReadUInt16Value, stored in a UShortSeventyFiveValue.
        /// </summary>
        public static UShortSeventyFiveValue ReadUInt16Index(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new UShortSeventyFiveValue();
            reader.Read();
            result.Value = Convert.ToUInt16(reader.Value);
            return result;
        }

        /// <summary>
        /// Reads a number-format object into FlaggedText: the format code into Name, "sourceLinked"
        /// into Visible and "sourceLinkedSpecified" into VisibleSet.
        /// </summary>
        public static FlaggedText ReadNumberFormat(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new FlaggedText();
            // Visible starts as true so that a number format without "sourceLinked" keeps that
            // value; only an explicit value changes it.
            result.Visible = true;
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "formatCode":
                            {
                                // ReadAsString advances to the value and returns it as a string,
                                // so this case needs no separate Read; a JSON null gives a null
                                // Name.
                                result.Name = reader.ReadAsString();
                                break;
                            }
                        case "sourceLinked":
                            {
                                reader.Read();
                                // Convert.ToBoolean accepts a JSON boolean or the strings "true"
                                // and "false", and turns null into false.
                                result.Visible = Convert.ToBoolean(reader.Value);
                                break;
                            }
                        case "sourceLinkedSpecified":
                            {
                                reader.Read();
                                // Records whether "sourceLinked" was marked as specified; it is
                                // read on its own and does not change Visible.
                                result.VisibleSet = Convert.ToBoolean(reader.Value);
                                break;
                            }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Consumes an object through its closing EndObject and returns TextAlignment2.ctr
        /// regardless of its properties; ReadTextAlignmentElement reads the actual enum number.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.TextAlignment2 ReadTextAlignment(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = GrapeCity.Documents.Excel.Drawing.OOModels.TextAlignment2.ctr;
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    var prop = reader.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Advances to the value and casts its integer to TextAlignment2, wrapped in a Wrapper.
        /// </summary>
        public static Wrapper ReadTextAlignmentElement(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new Wrapper();
            reader.Read();
            result.Inner = (GrapeCity.Documents.Excel.Drawing.OOModels.TextAlignment2)Convert.ToInt32(reader.Value);
            return result;
        }

        /// <summary>
        /// Consumes an object and returns DataLabelPosition2.bestFit whatever it contains; the
        /// label position read from JSON comes through ReadLabelPlacementElement.
        /// </summary>
        public static DataLabelPosition2 ReadLabelPlacement(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = DataLabelPosition2.bestFit;
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    var prop = reader.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Advances to the value and casts the integer to DataLabelPosition2; this is the reader
        /// used for "dLblPos" by all three data-label readers below.
        /// </summary>
        public static MarkerRef ReadLabelPlacementElement(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new MarkerRef();
            reader.Read();
            result.Marker = (DataLabelPosition2)Convert.ToInt32(reader.Value);
            return result;
        }

        /// <summary>
        /// Reads one data-label object into a ShapeBase. The same property names and field targets
        /// appear in ReadDataLabelItem and ReadDataLabels, so a change to one mapping must be made
        /// in all three to keep them consistent.
        /// </summary>
        public static ShapeBase ReadDataLabel(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new ShapeBase();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        // The "delete" flag is stored in Geometry, the same field every data-label
                        // reader uses for it.
                        case "delete":
                            {
                                result.Geometry = ReadFlagValue(reader);
                                break;
                            }
                        case "numFmt":
                            {
                                result.TextBody = ReadNumberFormat(reader);
                                break;
                            }
                        case "spPr":
                            {
                                result.Transform = ReadShapeProperties2(reader);
                                break;
                            }
                        case "txPr":
                            {
                                result.Outline = ReadTextBody(reader, false);
                                break;
                            }
                        case "dLblPos":
                            {
                                result.Marker = ReadLabelPlacementElement(reader);
                                break;
                            }
                        case "showLegendKey":
                            {
                                result.Fill = ReadFlagValue(reader);
                                break;
                            }
                        case "showVal":
                            {
                                result.Line = ReadFlagValue(reader);
                                break;
                            }
                        case "showCatName":
                            {
                                result.Shadow = ReadFlagValue(reader);
                                break;
                            }
                        case "showSerName":
                            {
                                result.Glow = ReadFlagValue(reader);
                                break;
                            }
                        case "showPercent":
                            {
                                result.SoftEdge = ReadFlagValue(reader);
                                break;
                            }
                        case "showBubbleSize":
                            {
                                result.Effect = ReadFlagValue(reader);
                                break;
                            }
                        case "separator":
                            {
                                // ReadAsString reads the separator text directly from the next
                                // token.
                                result.Name = reader.ReadAsString();
                                break;
                            }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads one entry of a "dLbl" array into a GroupShape. It handles the data-label
        /// properties of ReadDataLabel plus "idx", "layout" and "tx", which identify and position a
        /// single label.
        /// </summary>
        public static GroupShape ReadDataLabelItem(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new GroupShape();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "idx":
                            {
                                result.Paragraph = ReadUIntValue(reader);
                                break;
                            }
                        case "layout":
                            {
                                result.Legend = ReadPlotLayout(reader);
                                break;
                            }
                        case "tx":
                            {
                                result.Position = ReadSeriesText(reader);
                                break;
                            }
                        case "extLst":
                            {
                                // Extensions of a single label go through ReadExtensionFlags into
                                // GlowPart, unlike the ReadExtensionList2 used for most other
                                // objects here.
                                result.GlowPart = ReadExtensionFlags(reader);
                                break;
                            }
                        case "delete":
                            {
                                result.Geometry = ReadFlagValue(reader);
                                break;
                            }
                        case "numFmt":
                            {
                                result.TextBody = ReadNumberFormat(reader);
                                break;
                            }
                        case "spPr":
                            {
                                result.Transform = ReadShapeProperties2(reader);
                                break;
                            }
                        case "txPr":
                            {
                                result.Outline = ReadTextBody(reader, false);
                                break;
                            }
                        case "dLblPos":
                            {
                                result.Marker = ReadLabelPlacementElement(reader);
                                break;
                            }
                        case "showLegendKey":
                            {
                                result.Fill = ReadFlagValue(reader);
                                break;
                            }
                        case "showVal":
                            {
                                result.Line = ReadFlagValue(reader);
                                break;
                            }
                        case "showCatName":
                            {
                                result.Shadow = ReadFlagValue(reader);
                                break;
                            }
                        case "showSerName":
                            {
                                result.Glow = ReadFlagValue(reader);
                                break;
                            }
                        case "showPercent":
                            {
                                result.SoftEdge = ReadFlagValue(reader);
                                break;
                            }
                        case "showBubbleSize":
                            {
                                result.Effect = ReadFlagValue(reader);
                                break;
                            }
                        case "separator":
                            {
                                result.Name = reader.ReadAsString();
                                break;
                            }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a data-labels object into a ChartGroup: an array of individual labels, leader-line
        /// settings and extensions, plus the shared data-label properties that apply to every
        /// label.
        /// </summary>
        public static ChartGroup ReadDataLabels(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new ChartGroup();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        // The array replaces Children each time "dLbl" is seen; array elements
                        // that are not objects are skipped, as in ReadPieSecondaryPoints.
                        case "dLbl":
                            {
                                var list = new List<GroupShape>();
                                reader.Read();
                                int listDepth = reader.Depth;
                                while (reader.Read())
                                {
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && listDepth >= reader.Depth)
                                        break;
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                        list.Add(ReadDataLabelItem(reader));
                                }
                                result.Children = list;
                                break;
                            }
                        case "showLeaderLines":
                            {
                                result.Shape = ReadFlagValue(reader);
                                break;
                            }
                        case "leaderLines":
                            {
                                // Leader-line formatting is read with ReadDropLines, the same
                                // reader name used for other line elements.
                                result.SoftEdgeLayer = ReadDropLines(reader);
                                break;
                            }
                        case "extLst":
                            {
                                // The extension list of the whole label group goes through
                                // ReadLeaderLineExtensions into Reflection.
                                result.Reflection = ReadLeaderLineExtensions(reader);
                                break;
                            }
                        case "delete":
                            {
                                result.Geometry = ReadFlagValue(reader);
                                break;
                            }
                        case "numFmt":
                            {
                                result.TextBody = ReadNumberFormat(reader);
                                break;
                            }
                        case "spPr":
                            {
                                result.Transform = ReadShapeProperties2(reader);
                                break;
                            }
                        case "txPr":
                            {
                                result.Outline = ReadTextBody(reader, false);
                                break;
                            }
                        case "dLblPos":
                            {
                                result.Marker = ReadLabelPlacementElement(reader);
                                break;
                            }
                        case "showLegendKey":
                            {
                                result.Fill = ReadFlagValue(reader);
                                break;
                            }
                        case "showVal":
                            {
                                result.Line = ReadFlagValue(reader);
                                break;
                            }
                        case "showCatName":
                            {
                                result.Shadow = ReadFlagValue(reader);
                                break;
                            }
                        case "showSerName":
                            {
                                result.Glow = ReadFlagValue(reader);
                                break;
                            }
                        case "showPercent":
                            {
                                result.SoftEdge = ReadFlagValue(reader);
                                break;
                            }
                        case "showBubbleSize":
                            {
                                result.Effect = ReadFlagValue(reader);
                                break;
                            }
                        case "separator":
                            {
                                result.Name = reader.ReadAsString();
                                break;
                            }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Consumes an object and returns MarkerSymbol.circle whatever it holds; the symbol read
        /// from JSON comes through ReadMarkerSymbolElement.
        /// </summary>
        public static MarkerSymbol ReadMarkerSymbol(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = MarkerSymbol.circle;
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    var prop = reader.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Advances to the value and casts the integer to MarkerSymbol, stored in
        /// AnimationHolder.Animation.
        /// </summary>
        public static AnimationHolder ReadMarkerSymbolElement(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new AnimationHolder();
            reader.Read();
            result.Animation = (MarkerSymbol)Convert.ToInt32(reader.Value);
            return result;
        }

        /// <summary>
        /// Reads a marker size given in points and stores it as a byte after
        /// FormulaUtil.PointsToPixels converts it.
        /// </summary>
        public static ByteFiveValue ReadMarkerSize(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new ByteFiveValue();
            reader.Read();
            result.Value = Convert.ToByte(FormulaUtil.PointsToPixels(Convert.ToDouble(reader.Value), -1));
            return result;
        }

        /// <summary>
        /// Reads a marker object into LineOptions: symbol into Animation, converted size into
        /// Width, plus shape properties and extensions.
        /// </summary>
        public static LineOptions ReadMarker(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new LineOptions();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "symbol":
                            {
                                result.Animation = ReadMarkerSymbolElement(reader);
                                break;
                            }
                        case "size":
                            {
                                result.Width = ReadMarkerSize(reader);
                                break;
                            }
                        case "spPr":
                            {
                                result.Transform = ReadShapeProperties2(reader);
                                break;
                            }
                        case "extLst":
                            {
                                result.Format = ReadExtensionList2(reader);
                                break;
                            }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads one data-point override into a ComplexShape; "idx" names the point, and the marker
        /// object is read by ReadMarker into Line.
        /// </summary>
        public static ComplexShape ReadDataPoint(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new ComplexShape();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "idx":
                            {
                                result.Paragraph = ReadUIntValue(reader);
                                break;
                            }
                        case "invertIfNegative":
                            {
                                result.Geometry = ReadFlagValue(reader);
                                break;
                            }
                        case "marker":
                            {
                                result.Line = ReadMarker(reader);
                                break;
                            }
                        case "bubble3D":
                            {
                                result.Fill = ReadFlagValue(reader);
                                break;
                            }
                        case "explosion":
                            {
                                // "explosion" is read with the same ReadUIntValue call as "idx"
                                // but stored in Caption.
                                result.Caption = ReadUIntValue(reader);
                                break;
                            }
                        case "spPr":
                            {
                                result.Transform = ReadShapeProperties2(reader);
                                break;
                            }
                        case "pictureOptions":
                            {
                                result.Hyperlink = ReadPictureOptions(reader);
                                break;
                            }
                        case "extLst":
                            {
                                result.Format = ReadExtensionList2(reader);
                                break;
                            }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Consumes an object and returns TrendlineType2.exp whatever it contains; the trendline
        /// type read from JSON comes through ReadAxisCrossKindElement.
        /// </summary>
        public static TrendlineType2 ReadAxisCrossKind(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = TrendlineType2.exp;
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    var prop = reader.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Advances to the value and casts the integer to TrendlineType2, stored in OptionalValue;
        /// ReadTrendline uses it for "trendlineType".
        /// </summary>
        public static OptionalValue ReadAxisCrossKindElement(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new OptionalValue();
            reader.Read();
            result.Value = (TrendlineType2)Convert.ToInt32(reader.Value);
            return result;
        }

        /// <summary>
        /// Advances once and converts the trendline order to a byte; values outside 0 to 255 throw
        /// OverflowException.
        /// </summary>
        public static ByteTwoValue ReadOrderValue(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new ByteTwoValue();
            reader.Read();
            result.Value = Convert.ToByte(reader.Value);
            return result;
        }

        /// <summary>
        /// Reads the trendline period the same way as ReadOrderValue, into an OptionalByte.
        /// </summary>
        public static OptionalByte ReadPeriodValue(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new OptionalByte();
            reader.Read();
            result.Value = Convert.ToByte(reader.Value);
            return result;
        }

        /// <summary>
        /// Reads a trendline label into a LabelBox with layout, text, number format, shape and text
        /// properties, and extensions.
        /// </summary>
        public static LabelBox ReadTrendlineLabel(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new LabelBox();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "layout":
                            {
                                result.Legend = ReadPlotLayout(reader);
                                break;
                            }
                        case "tx":
                            {
                                result.Position = ReadSeriesText(reader);
                                break;
                            }
                        case "numFmt":
                            {
                                result.Text = ReadNumberFormat(reader);
                                break;
                            }
                        case "spPr":
                            {
                                result.Transform = ReadShapeProperties2(reader);
                                break;
                            }
                        case "txPr":
                            {
                                result.Outline = ReadTextBody(reader, false);
                                break;
                            }
                        case "extLst":
                            {
                                result.Format = ReadExtensionList2(reader);
                                break;
                            }
                    }
                }
            }
            // After the object has been read, a text body from "txPr" that lacks shape properties
            // gets an empty ShapeTextProperties, so code reading Outline.Shape on a trendline
            // label finds an object; a label without "txPr" keeps Outline unset.
            if (result.Outline != null)
            {
                if (result.Outline.Shape == null)
                    result.Outline.Shape = new ShapeTextProperties();
            }
            return result;
        }

        /// <summary>
        /// Reads a trendline object into a SeriesFrame; the three double settings forward, backward
        /// and intercept go to Brush, Brush2 and Brush3 through ReadDoubleValue.
        /// </summary>
        public static SeriesFrame ReadTrendline(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new SeriesFrame();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "name":
                            {
                                // ReadAsString advances to the value, so the trendline name is
                                // taken without a separate Read.
                                result.Name = reader.ReadAsString();
                                break;
                            }
                        case "spPr":
                            {
                                result.Transform = ReadShapeProperties2(reader);
                                break;
                            }
                        case "trendlineType":
                            {
                                // The type is cast from the integer in the JSON; the
                                // TrendlineType2.exp default of ReadAxisCrossKind plays no part
                                // here.
                                result.Optional = ReadAxisCrossKindElement(reader);
                                break;
                            }
                        case "order":
                            {
                                result.ByteTwo = ReadOrderValue(reader);
                                break;
                            }
                        case "period":
                            {
                                result.OptionalByte = ReadPeriodValue(reader);
                                break;
                            }
                        case "forward":
                            {
                                result.Brush = ReadDoubleValue(reader);
                                break;
                            }
                        case "backward":
                            {
                                result.Brush2 = ReadDoubleValue(reader);
                                break;
                            }
                        case "intercept":
                            {
                                result.Brush3 = ReadDoubleValue(reader);
                                break;
                            }
                        case "dispRSqr":
                            {
                                result.Geometry = ReadFlagValue(reader);
                                break;
                            }
                        case "dispEq":
                            {
                                result.Geometry2 = ReadFlagValue(reader);
                                break;
                            }
                        case "trendlineLbl":
                            {
                                result.LabelBox = ReadTrendlineLabel(reader);
                                break;
                            }
                        case "extLst":
                            {
                                result.Format = ReadExtensionList2(reader);
                                break;
                            }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Consumes an object and returns AxisDirection.x whatever it contains; the direction read
        /// from JSON comes through ReadErrDirectionElement.
        /// </summary>
        public static AxisDirection ReadErrDirection(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = AxisDirection.x;
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    var prop = reader.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Advances to the value and casts the integer to AxisDirection, stored in
        /// SymbolHolder.Symbol.
        /// </summary>
        public static SymbolHolder ReadErrDirectionElement(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new SymbolHolder();
            reader.Read();
            result.Symbol = (AxisDirection)Convert.ToInt32(reader.Value);
            return result;
        }

        /// <summary>
        /// Consumes an object and returns ErrorBarDirection2.both whatever it holds; the bar type
        /// read from JSON comes through ReadErrBarTypeElement.
        /// </summary>
        public static ErrorBarDirection2 ReadErrBarType(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = ErrorBarDirection2.both;
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    var prop = reader.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Advances to the value and casts the integer to ErrorBarDirection2, stored in
        /// ResizeModeOption.Mode.
        /// </summary>
        public static ResizeModeOption ReadErrBarTypeElement(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new ResizeModeOption();
            reader.Read();
            result.Mode = (ErrorBarDirection2)Convert.ToInt32(reader.Value);
            return result;
        }

        /// <summary>
        /// Consumes an object and returns ErrorBarAmountType.cust whatever it contains; the value
        /// type read from JSON comes through ReadErrValTypeElement.
        /// </summary>
        public static ErrorBarAmountType ReadErrValType(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = ErrorBarAmountType.cust;
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    var prop = reader.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Advances to the value and casts the integer to ErrorBarAmountType, stored in
        /// SizeModeOption.Mode.
        /// </summary>
        public static SizeModeOption ReadErrValTypeElement(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new SizeModeOption();
            reader.Read();
            result.Mode = (ErrorBarAmountType)Convert.ToInt32(reader.Value);
            return result;
        }

        /// <summary>
        /// Reads an error-bars object into a SeriesRoot: direction, bar type and value type as enum
        /// holders, the no-end-cap flag, custom plus and minus data sources, a fixed value and
        /// formatting.
        /// </summary>
        public static SeriesRoot ReadErrorBars(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new SeriesRoot();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "errDir":
                            {
                                result.SymbolHolder = ReadErrDirectionElement(reader);
                                break;
                            }
                        case "errBarType":
                            {
                                result.Resize = ReadErrBarTypeElement(reader);
                                break;
                            }
                        case "errValType":
                            {
                                result.Size = ReadErrValTypeElement(reader);
                                break;
                            }
                        case "noEndCap":
                            {
                                result.Geometry = ReadFlagValue(reader);
                                break;
                            }
                        case "plus":
                            {
                                // Custom plus and minus amounts are read by ReadNumericDataSource
                                // into Shadow and Shadow2 respectively.
                                result.Shadow = ReadNumericDataSource(reader);
                                break;
                            }
                        case "minus":
                            {
                                result.Shadow2 = ReadNumericDataSource(reader);
                                break;
                            }
                        case "val":
                            {
                                result.Brush = ReadDoubleValue(reader);
                                break;
                            }
                        case "spPr":
                            {
                                result.Transform = ReadShapeProperties2(reader);
                                break;
                            }
                        case "extLst":
                            {
                                result.Format = ReadExtensionList2(reader);
                                break;
                            }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads an object whose only recognised property is "spPr" and wraps the resulting shape
        /// properties in a TransformHolder; every other property is passed over.
        /// </summary>
        public static TransformHolder ReadShapeProps(Newtonsoft.Json.JsonTextReader reader)
        {
            var result = new TransformHolder();
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                    break;
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "spPr":
                            {
                                result.Transform = ReadShapeProperties2(reader);
                                break;
                            }
                    }
                }
            }
            return result;
        }
    }
}
