using GrapeCity.Documents.Excel.AutoIo.Drawing;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class DrawingJsonReader2
    {
        /// <summary>
        /// Fills an existing holder from the reader, which must already be past the opening brace,
        /// at the first property name or the closing brace. It returns with the reader on the
        /// holder's EndObject token, so the caller can check that depth is back to the object's own
        /// level. If the input ends before EndObject, the loop exits without error; only the
        /// caller's depth check catches that.
        /// </summary>
        private static void PopulateSoftEdgeHolder(Newtonsoft.Json.JsonReader reader, ImageWrapper2 target, UnknownValueHandler handler)
        {
            do
            {
                // Each pass of the loop handles one property. A value reader leaves the reader on
                // that value's last token, so the Read in the while condition moves on to the next
                // property name or to EndObject.
                switch (reader.TokenType)
                {
                    // Property names are matched exactly and are case-sensitive. If a name appears
                    // twice, the later value overwrites the earlier one.
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "softEdge":
                              // Moves from the property name onto its value. A name with no value
                              // after it means the input was cut short, and this raises an error
                              // rather than leaving the target half filled.
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              // An explicit JSON null clears the property rather than being passed
                              // to the effect reader. That reader would otherwise hand the null
                              // token to the unknown-value handler and return null anyway.
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Image = null;
                               else
                                  target.Image = ReadSoftEdgesEffect(reader, handler);
                              break;
                            // Unrecognized names go to the handler together with this holder's
                            // type tag. The handler is expected to consume the whole value, so the
                            // loop stays aligned on property boundaries.
                            default:
                                handler.SkipUnknownProperty("SjsJsonAnonymousType529", propertyName, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    // Only property names and EndObject can appear at this level. Any other token
                    // means the reader has lost its place, so the error is raised here rather than
                    // letting the misplacement spread.
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Reads an object that holds a single "tint" effect. It returns null, after letting the
        /// handler consume the value, when the current token is not the start of an object. On
        /// return the reader sits on the object's EndObject token.
        /// </summary>
        private static ConnectorWrapper ReadTintHolder(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            // A reader that has not been advanced yet reports None. This lets the method accept a
            // fresh reader as well as one already positioned on a value.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            // A non-object value such as a number, a string or an array is not an error here. It
            // is reported to the handler under this type's tag, and the caller receives null.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType531", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new ConnectorWrapper();
            // The depth is recorded while on StartObject. EndObject of the same object reports the
            // same depth, which is what the check after populating relies on.
            int depth = reader.Depth;
            // Steps inside the object so that the populate loop starts on the first property name,
            // or on EndObject when the object is empty. An empty object still yields a non-null
            // result with no property set.
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateTintHolder(reader, result, handler);
            // When the populate loop stops because the input ended rather than on EndObject, the
            // reader is left deeper than the start. This check turns that silent stop into an
            // error.
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
        /// <summary>
        /// Same contract as the other populate methods: it enters after StartObject and leaves on
        /// the matching EndObject. Only "tint" is read; everything else is skipped through the
        /// handler.
        /// </summary>
        private static void PopulateTintHolder(Newtonsoft.Json.JsonReader reader, ConnectorWrapper target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "tint":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              // A null value clears the property, which also undoes any earlier
                              // "tint" in the same object.
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Connector = null;
                               else
                                  target.Connector = ReadTintEffect(reader, handler);
                              break;
                            default:
                                handler.SkipUnknownProperty("SjsJsonAnonymousType531", propertyName, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Reads an object that holds a single "xfrm" transform effect. It follows the same rules
        /// as the other holder readers: a non-object gives null after a handler skip, and a
        /// truncated body raises an error.
        /// </summary>
        private static GroupWrapper ReadTransformHolder(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType533", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new GroupWrapper();
            // The depth taken at StartObject must match the depth at the closing EndObject. See
            // the check below.
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateTransformHolder(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
        /// <summary>
        /// Enters after StartObject and stops on EndObject. Only "xfrm" is recognized.
        /// </summary>
        private static void PopulateTransformHolder(Newtonsoft.Json.JsonReader reader, GroupWrapper target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "xfrm":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Group = null;
                               else
                                  target.Group = ReadTransformEffect(reader, handler);
                              break;
                            default:
                                handler.SkipUnknownProperty("SjsJsonAnonymousType533", propertyName, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Reads the general effect container, an object whose properties each name one kind of
        /// effect. Any mix and any order is accepted, and each one that is present is read into its
        /// own member of the result. Properties left out of the JSON keep whatever default the new
        /// container has.
        /// </summary>
        private static ShapeContainer ReadEffectContainer2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                // The tag passed here identifies the container type to the handler. The
                // container's own unknown properties use the same tag, so a handler can group both
                // cases.
                handler.SkipUnknownValue("SjsEgEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new ShapeContainer();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // After this call the reader must be on the container's EndObject. Nested effect
            // readers each finish on their own EndObject, and so never leave the reader deeper
            // than this level.
            PopulateEffectContainer(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
        /// <summary>
        /// Dispatches each known effect name to its reader. The order of the cases has no effect on
        /// the result, because each name maps to a separate target member and matching is exact.
        /// </summary>
        private static void PopulateEffectContainer(Newtonsoft.Json.JsonReader reader, ShapeContainer target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // "cont" holds a nested container, so this reader can recurse through
                            // ReadEffectContainer4 to any depth the JSON has.
                            case "cont":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Fill = null;
                               else
                                  target.Fill = ReadEffectContainer4(reader, handler);
                              break;
                            // "effect" is read as a reference object rather than as an inline
                            // effect.
                            case "effect":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Title = null;
                               else
                                  target.Title = ReadEffectReference(reader, handler);
                              break;
                            case "alphaBiLevel":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Axis = null;
                               else
                                  target.Axis = ReadAlphaBiLevelEffect2(reader, handler);
                              break;
                            case "alphaCeiling":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Legend = null;
                               else
                                  target.Legend = ReadAlphaCeilingEffect2(reader, handler);
                              break;
                            case "alphaFloor":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Plot = null;
                               else
                                  target.Plot = ReadAlphaFloorEffect2(reader, handler);
                              break;
                            // "alphaInv" and "clrRepl" both go through ReadEgColorChoice, but into
                            // different members. Changing that shared reader affects both
                            // properties.
                            case "alphaInv":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Series = null;
                               else
                                  target.Series = DrawingJsonReader.ReadColorChoice(reader, handler);
                              break;
                            case "alphaMod":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Format = null;
                               else
                                  target.Format = ReadAlphaModulateEffect(reader, handler);
                              break;
                            case "alphaModFix":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Border = null;
                               else
                                  target.Border = ReadAlphaModulateFixedEffect(reader, handler);
                              break;
                            case "alphaOutset":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Marker = null;
                               else
                                  target.Marker = ReadAlphaOutsetEffect2(reader, handler);
                              break;
                            case "alphaRepl":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Label = null;
                               else
                                  target.Label = ReadAlphaReplaceEffect2(reader, handler);
                              break;
                            case "biLevel":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Gridlines = null;
                               else
                                  target.Gridlines = ReadBiLevel(reader, handler);
                              break;
                            case "blend":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.TextBody = null;
                               else
                                  target.TextBody = ReadBlendEffect2(reader, handler);
                              break;
                            case "blur":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.ErrorBars = null;
                               else
                                  target.ErrorBars = ReadBlurEffect2(reader, handler);
                              break;
                            // "clrChange" is read as an object whose "clrFrom" and "clrTo" members
                            // are themselves color choices. See PopulateColorChangeEffect.
                            case "clrChange":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Trendline = null;
                               else
                                  target.Trendline = ReadColorChangeEffect2(reader, handler);
                              break;
                            case "clrRepl":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.DataPoint = null;
                               else
                                  target.DataPoint = DrawingJsonReader.ReadColorChoice(reader, handler);
                              break;
                            // "duotone" takes a collection of color choices rather than a single
                            // one.
                            case "duotone":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.DataPoints = null;
                               else
                                  target.DataPoints = ReadColorChoices(reader, handler);
                              break;
                            case "fill":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.SeriesData = null;
                               else
                                  target.SeriesData = ReadFillProperties(reader, handler);
                              break;
                            case "fillOverlay":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Ticks = null;
                               else
                                  target.Ticks = ReadFillOverlayEffect2(reader, handler);
                              break;
                            case "glow":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.DataLabels = null;
                               else
                                  target.DataLabels = ReadGlowEffect2(reader, handler);
                              break;
                            case "grayscl":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.ChartArea = null;
                               else
                                  target.ChartArea = ReadGrayscale(reader, handler);
                              break;
                            case "hsl":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Layout = null;
                               else
                                  target.Layout = ReadHslEffect2(reader, handler);
                              break;
                            case "innerShdw":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Shape = null;
                               else
                                  target.Shape = ReadInnerShadowEffect(reader, handler);
                              break;
                            case "lum":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.View = null;
                               else
                                  target.View = ReadLuminance(reader, handler);
                              break;
                            case "outerShdw":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Sheet = null;
                               else
                                  target.Sheet = ReadOuterShadowEffect2(reader, handler);
                              break;
                            case "prstShdw":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Workbook = null;
                               else
                                  target.Workbook = ReadPresetShadowEffect2(reader, handler);
                              break;
                            case "reflection":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Comment = null;
                               else
                                  target.Comment = ReadReflectionEffect2(reader, handler);
                              break;
                            case "relOff":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Hyperlink = null;
                               else
                                  target.Hyperlink = ReadRelativeOffsetEffect2(reader, handler);
                              break;
                            // "softEdge", "tint" and "xfrm" use the same effect readers and target
                            // members as the single-effect holders above. Both shapes of input
                            // therefore fill the same members.
                            case "softEdge":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Image = null;
                               else
                                  target.Image = ReadSoftEdgesEffect(reader, handler);
                              break;
                            case "tint":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Connector = null;
                               else
                                  target.Connector = ReadTintEffect(reader, handler);
                              break;
                            case "xfrm":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Group = null;
                               else
                                  target.Group = ReadTransformEffect(reader, handler);
                              break;
                            // Any effect name not listed above is passed to the handler under the
                            // container tag. It is not treated as an error.
                            default:
                                handler.SkipUnknownProperty("SjsEgEffect", propertyName, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Reads an alpha bi-level effect. Only "thresh" is recognized, and it is read as a
        /// percentage value.
        /// </summary>
        private static AxisFormat ReadAlphaBiLevelEffect2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtAlphaBiLevelEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new AxisFormat();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateAlphaBiLevelEffect(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
        /// <summary>
        /// Enters after StartObject and leaves on EndObject. A second "thresh" replaces the first.
        /// </summary>
        private static void PopulateAlphaBiLevelEffect(Newtonsoft.Json.JsonReader reader, AxisFormat target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "thresh":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Style = null;
                               else
                                  target.Style = ReadPercentageValue(reader, handler);
                              break;
                            default:
                                handler.SkipUnknownProperty("SjsCtAlphaBiLevelEffect", propertyName, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Reads an alpha ceiling effect. The object has no recognized properties, so presence
        /// alone is what it conveys: any object, even an empty one, yields a non-null result.
        /// </summary>
        private static LegendFormat ReadAlphaCeilingEffect2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtAlphaCeilingEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new LegendFormat();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateAlphaCeilingEffect(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
        /// <summary>
        /// Every property is passed to the handler. The loop still has to walk to EndObject so that
        /// the caller's depth check passes.
        /// </summary>
        private static void PopulateAlphaCeilingEffect(Newtonsoft.Json.JsonReader reader, LegendFormat target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            default:
                                handler.SkipUnknownProperty("SjsCtAlphaCeilingEffect", propertyName, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Reads an alpha floor effect. Like the ceiling effect, it has no recognized properties,
        /// and a present object yields a non-null, empty result.
        /// </summary>
        private static PlotFormat ReadAlphaFloorEffect2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtAlphaFloorEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new PlotFormat();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateAlphaFloorEffect(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
        /// <summary>
        /// Every property is skipped through the handler. The walk to EndObject keeps the reader
        /// aligned for the caller.
        /// </summary>
        private static void PopulateAlphaFloorEffect(Newtonsoft.Json.JsonReader reader, PlotFormat target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            default:
                                handler.SkipUnknownProperty("SjsCtAlphaFloorEffect", propertyName, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Reads a fixed alpha modulation effect. Its single known property "amt" is read as a
        /// percentage.
        /// </summary>
        private static BorderFormat ReadAlphaModulateFixedEffect(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtAlphaModulateFixedEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new BorderFormat();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateAlphaModulateFixedEffect(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
        /// <summary>
        /// Enters after StartObject and leaves on EndObject. Properties other than "amt" are
        /// skipped through the handler.
        /// </summary>
        private static void PopulateAlphaModulateFixedEffect(Newtonsoft.Json.JsonReader reader, BorderFormat target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "amt":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Stroke = null;
                               else
                                  target.Stroke = ReadPercentageValue(reader, handler);
                              break;
                            default:
                                handler.SkipUnknownProperty("SjsCtAlphaModulateFixedEffect", propertyName, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Reads an alpha outset effect. Its single known property "rad" is read as an integer
        /// value.
        /// </summary>
        private static MarkerFormat ReadAlphaOutsetEffect2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtAlphaOutsetEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new MarkerFormat();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateAlphaOutsetEffect(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
        /// <summary>
        /// Enters after StartObject and leaves on EndObject. Properties other than "rad" are
        /// skipped through the handler.
        /// </summary>
        private static void PopulateAlphaOutsetEffect(Newtonsoft.Json.JsonReader reader, MarkerFormat target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "rad":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Fill = null;
                               else
                                  target.Fill = ReadIntegerValue(reader, handler);
                              break;
                            default:
                                handler.SkipUnknownProperty("SjsCtAlphaOutsetEffect", propertyName, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Reads an alpha replace effect. Its single known property "a" is read as a percentage.
        /// </summary>
        private static LabelFormat ReadAlphaReplaceEffect2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtAlphaReplaceEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new LabelFormat();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateAlphaReplaceEffect(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
        /// <summary>
        /// Enters after StartObject and leaves on EndObject. Properties other than "a" are skipped
        /// through the handler.
        /// </summary>
        private static void PopulateAlphaReplaceEffect(Newtonsoft.Json.JsonReader reader, LabelFormat target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "a":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Font = null;
                               else
                                  target.Font = ReadPercentageValue(reader, handler);
                              break;
                            default:
                                handler.SkipUnknownProperty("SjsCtAlphaReplaceEffect", propertyName, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Reads a blur effect with an integer "rad" and a scalar "grow".
        /// </summary>
        private static ErrorBarFormat ReadBlurEffect2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtBlurEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new ErrorBarFormat();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateBlurEffect(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
        /// <summary>
        /// Enters after StartObject and leaves on EndObject. "rad" and "grow" may appear in either
        /// order.
        /// </summary>
        private static void PopulateBlurEffect(Newtonsoft.Json.JsonReader reader, ErrorBarFormat target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "rad":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Color = null;
                               else
                                  target.Color = ReadIntegerValue(reader, handler);
                              break;
                            // "grow" accepts any scalar token: string, number or boolean. It is
                            // converted to text with Convert.ToString and then passed through the
                            // entity escaper before being stored.
                            case "grow":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              // An object or array where a scalar is expected goes to the handler,
                              // which consumes the whole value. The target member is left
                              // unchanged in that case, unlike an explicit null, which clears it.
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Caption = null;
                               else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                               {
                                  handler.SkipUnknownValue("SjsCtBlurEffect", propertyName, reader);
                               }
                               else
                                  target.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                              break;
                            default:
                                handler.SkipUnknownProperty("SjsCtBlurEffect", propertyName, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Reads a color change effect. It holds a scalar "useA" and two color choices, "clrFrom"
        /// and "clrTo".
        /// </summary>
        private static TrendlineFormat ReadColorChangeEffect2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtColorChangeEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new TrendlineFormat();
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateColorChangeEffect(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
        /// <summary>
        /// Enters after StartObject and leaves on EndObject. The three properties may appear in any
        /// order, and each is independent of the others.
        /// </summary>
        private static void PopulateColorChangeEffect(Newtonsoft.Json.JsonReader reader, TrendlineFormat target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // "useA" is stored as escaped text whatever scalar type it arrives as,
                            // so true and "true" both become text. A container value is skipped
                            // and the member is left as it was.
                            case "useA":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Name = null;
                               else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                               {
                                  handler.SkipUnknownValue("SjsCtColorChangeEffect", propertyName, reader);
                               }
                               else
                                  target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                              break;
                            // "clrFrom" and "clrTo" are read by the same color-choice reader into
                            // separate members. A null for either one clears only that member.
                            case "clrFrom":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.Start = null;
                               else
                                  target.Start = DrawingJsonReader.ReadColorChoice(reader, handler);
                              break;
                            case "clrTo":
                              if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                              if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                  target.End = null;
                               else
                                  target.End = DrawingJsonReader.ReadColorChoice(reader, handler);
                              break;
                            default:
                                handler.SkipUnknownProperty("SjsCtColorChangeEffect", propertyName, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        /// <summary>
        /// Reads a glow effect. Unlike the other readers here, its body is filled by
        /// ReadGlowEffectProperties, but the entry rules are the same: a non-object gives a handler
        /// skip and null, and truncation raises an error.
        /// </summary>
        private static DataLabelsFormat ReadGlowEffect2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtGlowEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            var result = new DataLabelsFormat();
            // The depth check below requires ReadGlowEffectProperties to finish on this object's
            // EndObject, as the populate methods do.
            int depth = reader.Depth;
            if (!reader.Read()) throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            ReadGlowEffectProperties(reader, result, handler);
            if (reader.Depth != depth) throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return result;
        }
    }
}
