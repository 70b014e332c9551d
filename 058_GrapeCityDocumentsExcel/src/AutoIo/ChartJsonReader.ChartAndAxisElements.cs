using GrapeCity.Documents.Excel.AutoIo.Chart;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
#pragma warning disable 162, 219, 612, 649, 1030, 1570, 1572, 1573, 1587, 1591, 1623, 1712
namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class ChartJsonReader
    {
        /// <summary>
        /// Reads a wrapper object whose only known property is "pie3DChart" and returns a new
        /// holder, or null when the current token is not an object. On return the reader rests on
        /// the wrapper's closing EndObject, so the caller's next Read moves past it.
        /// </summary>
        static ErrorBarsHolder ReadPie3DChart(
            JsonReader reader,
            UnknownValueHandler schemaInfo)
        {
            // A fresh reader sits on None before its first Read, so it is advanced once to reach
            // the first real token. The result of this Read is not checked, so an empty input
            // falls through to the StartObject test below.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            // A non-object value is handed to the handler instead of throwing, and the caller gets
            // null. The caller cannot tell this apart from an explicit JSON null.
            if (reader.TokenType != JsonToken.StartObject)
            {
                schemaInfo.SkipUnknownValue("SjsJsonAnonymousType837", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new ErrorBarsHolder();
            // Records the depth of the StartObject token. The matching EndObject reports the same
            // depth, which the check after Fill relies on.
            var startDepth = reader.Depth;

            // Steps from StartObject onto the first property name, or onto EndObject for an empty
            // object. Fill expects to start on that token, not on StartObject.
            if (!reader.Read())
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillPie3DChart(reader, result, schemaInfo);

            // Fill returns only on an EndObject. If that EndObject belongs to a nested object
            // because a sub-reader left the reader too early, the depth differs and the read is
            // rejected instead of silently continuing in the wrong scope.
            if (reader.Depth != startDepth)
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Walks the properties of the wrapper object until its EndObject. The loop starts on the
        /// current token, so the caller must already have stepped past StartObject.
        /// </summary>
        static void FillPie3DChart(
            JsonReader reader,
            ErrorBarsHolder obj,
            UnknownValueHandler schemaInfo)
        {
            do
            {
                // Only PropertyName and EndObject are legal here. Each property's value must be
                // fully consumed inside its case so that the next Read lands on the following
                // property name.
                switch (reader.TokenType)
                {
                case JsonToken.PropertyName:
                    var propertyName = (string)reader.Value;

                    switch (propertyName)
                    {
                    case "pie3DChart":
                        // Moves from the property name onto its value. Running out of tokens at
                        // this point means the input ended mid-property.
                        if (!reader.Read())
                        {
                            throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
                        }

                        // An explicit null stores null. The nested reader is never called with a
                        // Null token.
                        if (reader.TokenType == JsonToken.Null)
                        {
                            obj.ErrorBars = null;
                            break;
                        }

                        // The nested reader leaves the reader on the value's last token, so the
                        // loop's Read reaches the next property. The value is stored in ErrorBars
                        // even though the property is "pie3DChart".
                        obj.ErrorBars = ReadPie3dChart(reader, schemaInfo);
                        break;

                    default:
                        // The handler must consume the whole unknown value, including nested
                        // objects or arrays, or the next token would not be a property name. A
                        // property repeated in the input overwrites the earlier value, because the
                        // last one read wins.
                        schemaInfo.SkipUnknownProperty("SjsJsonAnonymousType837", propertyName, reader);
                        break;
                    }

                    break;

                case JsonToken.EndObject:
                    return;

                default:
                    // Only reachable if a value was left unconsumed or the input is malformed. A
                    // truncated input that ends the loop without EndObject is caught by the depth
                    // check in the caller.
                    throw schemaInfo.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Same shape as ReadPie3DChart for the "doughnutChart" wrapper. It returns null for a
        /// non-object value and leaves the reader on the closing EndObject.
        /// </summary>
        static MarkerHolder2 ReadDoughnutChart(
            JsonReader reader,
            UnknownValueHandler schemaInfo)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                schemaInfo.SkipUnknownValue("SjsJsonAnonymousType839", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new MarkerHolder2();
            var startDepth = reader.Depth;

            if (!reader.Read())
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            // Entered positioned on the first property name or on the EndObject of an empty
            // object. An empty object yields a holder with Marker left at its default.
            FillDoughnutChart(reader, result, schemaInfo);

            if (reader.Depth != startDepth)
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Reads the "doughnutChart" property into Marker. Any other property name is skipped
        /// through the handler under this wrapper's type name.
        /// </summary>
        static void FillDoughnutChart(
            JsonReader reader,
            MarkerHolder2 obj,
            UnknownValueHandler schemaInfo)
        {
            do
            {
                switch (reader.TokenType)
                {
                case JsonToken.PropertyName:
                    var propertyName = (string)reader.Value;

                    switch (propertyName)
                    {
                    case "doughnutChart":
                        if (!reader.Read())
                        {
                            throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
                        }

                        if (reader.TokenType == JsonToken.Null)
                        {
                            obj.Marker = null;
                            break;
                        }

                        obj.Marker = ReadDoughnutChart4(reader, schemaInfo);
                        break;

                    default:
                        schemaInfo.SkipUnknownProperty("SjsJsonAnonymousType839", propertyName, reader);
                        break;
                    }

                    break;

                case JsonToken.EndObject:
                    return;

                default:
                    throw schemaInfo.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Wrapper reader for "barChart", which returns a FillHolder whose Fill receives the nested
        /// chart.
        /// </summary>
        static FillHolder ReadBarChart(
            JsonReader reader,
            UnknownValueHandler schemaInfo)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                schemaInfo.SkipUnknownValue("SjsJsonAnonymousType841", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new FillHolder();
            var startDepth = reader.Depth;

            if (!reader.Read())
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillBarChart(reader, result, schemaInfo);

            if (reader.Depth != startDepth)
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Same property loop as the other wrappers. The only key it recognises is "barChart", and
        /// its value goes to Fill.
        /// </summary>
        static void FillBarChart(
            JsonReader reader,
            FillHolder obj,
            UnknownValueHandler schemaInfo)
        {
            do
            {
                switch (reader.TokenType)
                {
                case JsonToken.PropertyName:
                    var propertyName = (string)reader.Value;

                    switch (propertyName)
                    {
                    case "barChart":
                        if (!reader.Read())
                        {
                            throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
                        }

                        if (reader.TokenType == JsonToken.Null)
                        {
                            obj.Fill = null;
                            break;
                        }

                        obj.Fill = ReadBarChart4(reader, schemaInfo);
                        break;

                    default:
                        schemaInfo.SkipUnknownProperty("SjsJsonAnonymousType841", propertyName, reader);
                        break;
                    }

                    break;

                case JsonToken.EndObject:
                    return;

                default:
                    throw schemaInfo.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Wrapper reader for "bar3DChart", which returns a BorderHolder2 whose Border receives the
        /// nested chart.
        /// </summary>
        static BorderHolder2 ReadBar3DChart(
            JsonReader reader,
            UnknownValueHandler schemaInfo)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                schemaInfo.SkipUnknownValue("SjsJsonAnonymousType843", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new BorderHolder2();
            var startDepth = reader.Depth;

            if (!reader.Read())
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillBar3DChart(reader, result, schemaInfo);

            if (reader.Depth != startDepth)
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Reads "bar3DChart" into Border. Both null and absence leave Border null or at its
        /// default, so the two cases cannot be told apart afterwards.
        /// </summary>
        static void FillBar3DChart(
            JsonReader reader,
            BorderHolder2 obj,
            UnknownValueHandler schemaInfo)
        {
            do
            {
                switch (reader.TokenType)
                {
                case JsonToken.PropertyName:
                    var propertyName = (string)reader.Value;

                    switch (propertyName)
                    {
                    case "bar3DChart":
                        if (!reader.Read())
                        {
                            throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
                        }

                        if (reader.TokenType == JsonToken.Null)
                        {
                            obj.Border = null;
                            break;
                        }

                        obj.Border = ReadBar3dChart(reader, schemaInfo);
                        break;

                    default:
                        schemaInfo.SkipUnknownProperty("SjsJsonAnonymousType843", propertyName, reader);
                        break;
                    }

                    break;

                case JsonToken.EndObject:
                    return;

                default:
                    throw schemaInfo.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Wrapper reader for "ofPieChart". Its unknown-value type name carries the suffix "_2",
        /// unlike its neighbours, so reports under that name come from here.
        /// </summary>
        static ShadowHolder ReadOfPieChart(
            JsonReader reader,
            UnknownValueHandler schemaInfo)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                schemaInfo.SkipUnknownValue("SjsJsonAnonymousType845_2", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new ShadowHolder();
            var startDepth = reader.Depth;

            if (!reader.Read())
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillOfPieChart(reader, result, schemaInfo);

            if (reader.Depth != startDepth)
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Reads "ofPieChart" into Shadow through ReadPieChart4. Any other key is skipped and
        /// reported under "SjsJsonAnonymousType845_2".
        /// </summary>
        static void FillOfPieChart(
            JsonReader reader,
            ShadowHolder obj,
            UnknownValueHandler schemaInfo)
        {
            do
            {
                switch (reader.TokenType)
                {
                case JsonToken.PropertyName:
                    var propertyName = (string)reader.Value;

                    switch (propertyName)
                    {
                    case "ofPieChart":
                        if (!reader.Read())
                        {
                            throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
                        }

                        if (reader.TokenType == JsonToken.Null)
                        {
                            obj.Shadow = null;
                            break;
                        }

                        obj.Shadow = ReadPieChart4(reader, schemaInfo);
                        break;

                    default:
                        schemaInfo.SkipUnknownProperty("SjsJsonAnonymousType845_2", propertyName, reader);
                        break;
                    }

                    break;

                case JsonToken.EndObject:
                    return;

                default:
                    throw schemaInfo.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Wrapper reader for "surfaceChart", which returns a GlowHolder.
        /// </summary>
        static GlowHolder ReadSurfaceChart(
            JsonReader reader,
            UnknownValueHandler schemaInfo)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                schemaInfo.SkipUnknownValue("SjsJsonAnonymousType847", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new GlowHolder();
            var startDepth = reader.Depth;

            if (!reader.Read())
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillSurfaceChart(reader, result, schemaInfo);

            if (reader.Depth != startDepth)
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Reads "surfaceChart" into Glow.
        /// </summary>
        static void FillSurfaceChart(
            JsonReader reader,
            GlowHolder obj,
            UnknownValueHandler schemaInfo)
        {
            do
            {
                switch (reader.TokenType)
                {
                case JsonToken.PropertyName:
                    var propertyName = (string)reader.Value;

                    switch (propertyName)
                    {
                    case "surfaceChart":
                        if (!reader.Read())
                        {
                            throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
                        }

                        if (reader.TokenType == JsonToken.Null)
                        {
                            obj.Glow = null;
                            break;
                        }

                        obj.Glow = ReadSurfaceChart3(reader, schemaInfo);
                        break;

                    default:
                        schemaInfo.SkipUnknownProperty("SjsJsonAnonymousType847", propertyName, reader);
                        break;
                    }

                    break;

                case JsonToken.EndObject:
                    return;

                default:
                    throw schemaInfo.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Wrapper reader for "surface3DChart", which returns an EffectHolder.
        /// </summary>
        static EffectHolder ReadSurface3DChart(
            JsonReader reader,
            UnknownValueHandler schemaInfo)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                schemaInfo.SkipUnknownValue("SjsJsonAnonymousType849", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new EffectHolder();
            var startDepth = reader.Depth;

            if (!reader.Read())
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillSurface3DChart(reader, result, schemaInfo);

            if (reader.Depth != startDepth)
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Reads "surface3DChart" into Effect. The match is case-sensitive, so a "surface3dChart"
        /// key would be treated as unknown.
        /// </summary>
        static void FillSurface3DChart(
            JsonReader reader,
            EffectHolder obj,
            UnknownValueHandler schemaInfo)
        {
            do
            {
                switch (reader.TokenType)
                {
                case JsonToken.PropertyName:
                    var propertyName = (string)reader.Value;

                    switch (propertyName)
                    {
                    case "surface3DChart":
                        if (!reader.Read())
                        {
                            throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
                        }

                        if (reader.TokenType == JsonToken.Null)
                        {
                            obj.Effect = null;
                            break;
                        }

                        obj.Effect = ReadSurface3dChart(reader, schemaInfo);
                        break;

                    default:
                        schemaInfo.SkipUnknownProperty("SjsJsonAnonymousType849", propertyName, reader);
                        break;
                    }

                    break;

                case JsonToken.EndObject:
                    return;

                default:
                    throw schemaInfo.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Wrapper reader for "bubbleChart", which returns a SceneHolder.
        /// </summary>
        static SceneHolder ReadBubbleChart(
            JsonReader reader,
            UnknownValueHandler schemaInfo)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                schemaInfo.SkipUnknownValue("SjsJsonAnonymousType851", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new SceneHolder();
            var startDepth = reader.Depth;

            if (!reader.Read())
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillBubbleChart(reader, result, schemaInfo);

            if (reader.Depth != startDepth)
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Reads "bubbleChart" into Scene.
        /// </summary>
        static void FillBubbleChart(
            JsonReader reader,
            SceneHolder obj,
            UnknownValueHandler schemaInfo)
        {
            do
            {
                switch (reader.TokenType)
                {
                case JsonToken.PropertyName:
                    var propertyName = (string)reader.Value;

                    switch (propertyName)
                    {
                    case "bubbleChart":
                        if (!reader.Read())
                        {
                            throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
                        }

                        if (reader.TokenType == JsonToken.Null)
                        {
                            obj.Scene = null;
                            break;
                        }

                        obj.Scene = ReadBubbleChart4(reader, schemaInfo);
                        break;

                    default:
                        schemaInfo.SkipUnknownProperty("SjsJsonAnonymousType851", propertyName, reader);
                        break;
                    }

                    break;

                case JsonToken.EndObject:
                    return;

                default:
                    throw schemaInfo.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Wrapper reader for the category axis key "catAx", which returns a CaptionHolder.
        /// </summary>
        static CaptionHolder ReadCatAxis(
            JsonReader reader,
            UnknownValueHandler schemaInfo)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                schemaInfo.SkipUnknownValue("SjsJsonAnonymousType853", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new CaptionHolder();
            var startDepth = reader.Depth;

            if (!reader.Read())
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillCatAxis(reader, result, schemaInfo);

            if (reader.Depth != startDepth)
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Reads "catAx" into Caption. Keys are matched exactly, so "catAxis" is treated as
        /// unknown.
        /// </summary>
        static void FillCatAxis(
            JsonReader reader,
            CaptionHolder obj,
            UnknownValueHandler schemaInfo)
        {
            do
            {
                switch (reader.TokenType)
                {
                case JsonToken.PropertyName:
                    var propertyName = (string)reader.Value;

                    switch (propertyName)
                    {
                    case "catAx":
                        if (!reader.Read())
                        {
                            throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
                        }

                        if (reader.TokenType == JsonToken.Null)
                        {
                            obj.Caption = null;
                            break;
                        }

                        obj.Caption = ReadCategoryAxis2(reader, schemaInfo);
                        break;

                    default:
                        schemaInfo.SkipUnknownProperty("SjsJsonAnonymousType853", propertyName, reader);
                        break;
                    }

                    break;

                case JsonToken.EndObject:
                    return;

                default:
                    throw schemaInfo.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Wrapper reader for the value axis key "valAx", which returns an OutlineHolder2.
        /// </summary>
        static OutlineHolder2 ReadValAxis(
            JsonReader reader,
            UnknownValueHandler schemaInfo)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                schemaInfo.SkipUnknownValue("SjsJsonAnonymousType855", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new OutlineHolder2();
            var startDepth = reader.Depth;

            if (!reader.Read())
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillValAxis(reader, result, schemaInfo);

            if (reader.Depth != startDepth)
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Reads "valAx" into Outline.
        /// </summary>
        static void FillValAxis(
            JsonReader reader,
            OutlineHolder2 obj,
            UnknownValueHandler schemaInfo)
        {
            do
            {
                switch (reader.TokenType)
                {
                case JsonToken.PropertyName:
                    var propertyName = (string)reader.Value;

                    switch (propertyName)
                    {
                    case "valAx":
                        if (!reader.Read())
                        {
                            throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
                        }

                        if (reader.TokenType == JsonToken.Null)
                        {
                            obj.Outline = null;
                            break;
                        }

                        obj.Outline = ReadValueAxis2(reader, schemaInfo);
                        break;

                    default:
                        schemaInfo.SkipUnknownProperty("SjsJsonAnonymousType855", propertyName, reader);
                        break;
                    }

                    break;

                case JsonToken.EndObject:
                    return;

                default:
                    throw schemaInfo.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Wrapper reader for the date axis key "dateAx", which returns a TextFrameHolder.
        /// </summary>
        static TextFrameHolder ReadDateAxis(
            JsonReader reader,
            UnknownValueHandler schemaInfo)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                schemaInfo.SkipUnknownValue("SjsJsonAnonymousType857", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new TextFrameHolder();
            var startDepth = reader.Depth;

            if (!reader.Read())
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillDateAxis(reader, result, schemaInfo);

            if (reader.Depth != startDepth)
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Reads "dateAx" into TextFrame.
        /// </summary>
        static void FillDateAxis(
            JsonReader reader,
            TextFrameHolder obj,
            UnknownValueHandler schemaInfo)
        {
            do
            {
                switch (reader.TokenType)
                {
                case JsonToken.PropertyName:
                    var propertyName = (string)reader.Value;

                    switch (propertyName)
                    {
                    case "dateAx":
                        if (!reader.Read())
                        {
                            throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
                        }

                        if (reader.TokenType == JsonToken.Null)
                        {
                            obj.TextFrame = null;
                            break;
                        }

                        obj.TextFrame = ReadDateAxis2(reader, schemaInfo);
                        break;

                    default:
                        schemaInfo.SkipUnknownProperty("SjsJsonAnonymousType857", propertyName, reader);
                        break;
                    }

                    break;

                case JsonToken.EndObject:
                    return;

                default:
                    throw schemaInfo.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Wrapper reader for the series axis key "serAx", which returns a ChartContextHolder.
        /// </summary>
        static ChartContextHolder ReadSerAxis(
            JsonReader reader,
            UnknownValueHandler schemaInfo)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                schemaInfo.SkipUnknownValue("SjsJsonAnonymousType859", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new ChartContextHolder();
            var startDepth = reader.Depth;

            if (!reader.Read())
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillSerAxis(reader, result, schemaInfo);

            if (reader.Depth != startDepth)
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Reads "serAx" into CurrentChart.
        /// </summary>
        static void FillSerAxis(
            JsonReader reader,
            ChartContextHolder obj,
            UnknownValueHandler schemaInfo)
        {
            do
            {
                switch (reader.TokenType)
                {
                case JsonToken.PropertyName:
                    var propertyName = (string)reader.Value;

                    switch (propertyName)
                    {
                    case "serAx":
                        if (!reader.Read())
                        {
                            throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
                        }

                        if (reader.TokenType == JsonToken.Null)
                        {
                            obj.CurrentChart = null;
                            break;
                        }

                        obj.CurrentChart = ReadSeriesAxis(reader, schemaInfo);
                        break;

                    default:
                        schemaInfo.SkipUnknownProperty("SjsJsonAnonymousType859", propertyName, reader);
                        break;
                    }

                    break;

                case JsonToken.EndObject:
                    return;

                default:
                    throw schemaInfo.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Wrapper reader for "extLst". The extension list inside it is read as an object through
        /// ReadExtensionEntryList, not as an array.
        /// </summary>
        static ChartLayoutHolder2 ReadExtLst(
            JsonReader reader,
            UnknownValueHandler schemaInfo)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                schemaInfo.SkipUnknownValue("SjsJsonAnonymousType863", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new ChartLayoutHolder2();
            var startDepth = reader.Depth;

            if (!reader.Read())
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
            }

            FillExtLst(reader, result, schemaInfo);

            if (reader.Depth != startDepth)
            {
                throw schemaInfo.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return result;
        }

        /// <summary>
        /// Reads "extLst" into CurrentLayout.
        /// </summary>
        static void FillExtLst(
            JsonReader reader,
            ChartLayoutHolder2 obj,
            UnknownValueHandler schemaInfo)
        {
            do
            {
                switch (reader.TokenType)
                {
                case JsonToken.PropertyName:
                    var propertyName = (string)reader.Value;

                    switch (propertyName)
                    {
                    case "extLst":
                        if (!reader.Read())
                        {
                            throw schemaInfo.CreateException("Error reading from JsonReader. File was truncated.");
                        }

                        if (reader.TokenType == JsonToken.Null)
                        {
                            obj.CurrentLayout = null;
                            break;
                        }

                        obj.CurrentLayout = ReadExtensionEntryList(reader, schemaInfo);
                        break;

                    default:
                        schemaInfo.SkipUnknownProperty("SjsJsonAnonymousType863", propertyName, reader);
                        break;
                    }

                    break;

                case JsonToken.EndObject:
                    return;

                default:
                    throw schemaInfo.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }

    }
}
