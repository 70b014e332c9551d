/*
 * Builds a tree of color model objects from a Newtonsoft.Json JsonReader, starting at
 * ReadColorStyle, the only public method. Each object-shaped value has two methods. An entry
 * method checks for StartObject, records the depth and steps inside. A Properties method loops
 * over property names, assigns each known value to a field of the target and recurses into nested
 * readers. Scalar or mixed values use small readers that switch on the token type. No state is
 * kept between calls except the reader position, and each method leaves the reader on the last
 * token it consumed, so the caller's next Read reaches the following token.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using System;
    using GrapeCity.Documents.Excel.AutoIo.Colors;
    /// <summary>
    /// Holds no fields, only constants and static methods, so the JsonReader and one
    /// UnknownValueHandler are the whole parsing state. The handler decides what happens to
    /// properties and values the readers here do not recognise. It also creates every exception
    /// these methods throw themselves. Exceptions raised inside Convert calls are not routed
    /// through it.
    /// </summary>
    internal  class JsonColorReader
    {
        /// <summary>
        /// Used when a Read that must reach a value, or the first member of an object or array,
        /// returns false, for example when input stops right after a property name.
        /// </summary>
        private const string TruncatedMessage = "Error reading from JsonReader. File was truncated.";
        /// <summary>
        /// Used when a reader finishes at a different depth than the token where its value started,
        /// which means it is not on the token that closes that value.
        /// </summary>
        private const string UnexpectedPositionMessage = "Error reading from JsonReader. The reader is at unexpected position.";
        private const string UnexpectedTokenMessage = "Unexpected token while loading JObject. The reader is at unexpected position.";

        /// <summary>
        /// Reads one object, from the reader's current token or from its first token if reading has
        /// not begun, and returns a populated ColorScheme. It returns null when the value is not an
        /// object. The keys "id", "meth", "n_" and "c_" fill Tint, Name, Id and Colors, and any
        /// other key goes to the handler. On return the reader sits on the object's EndObject, so a
        /// caller embedding this in a larger document calls Read to move on. Example:
        /// {"id":0.25,"c_":[]} gives Tint 0.25 and an empty Colors list, and leaves Name and Id
        /// unassigned.
        /// </summary>
        public static ColorScheme ReadColorStyle(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            // A fresh JsonReader starts on None, and one Read moves it to the first token. The
            // result of Read is not checked here: on empty input the token stays None and the
            // method falls into the non-object branch below.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            // Any other token, whether a bare number, string, array or JSON null, is handed to the
            // handler with the start-object marker in place of a property name. The method then
            // returns null rather than building a partial object.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsColorStyle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            // Created before any member is read, so an empty object {} still returns a ColorScheme
            // with every field as constructed rather than null.
            var result = new ColorScheme();
            // Depth of the StartObject token. With Newtonsoft.Json the matching EndObject reports
            // the same depth, and the check after the property loop relies on that. For a
            // top-level object this is 0, and its property names sit at depth 1.
            int depth = reader.Depth;
            // Steps from StartObject onto the first property name or, for {}, straight onto
            // EndObject. The property loop expects to begin on one of those two tokens.
            if (!reader.Read())
            {
                // A Read that returns false right after the opening brace means the object has no
                // body at all, and it is reported as truncation instead of yielding an empty
                // ColorScheme.
                throw handler.CreateException(TruncatedMessage);
            }
            // The properties method fills result in place and returns on EndObject. It never
            // replaces result, so the object returned below is the one created above.
            ReadColorStyleProperties(reader, result, handler);
            // Catches a property loop that ended without returning at this object's EndObject. For
            // a well-formed object the loop returns on EndObject at the recorded depth and the
            // check passes.
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        /// <summary>
        /// Walks the members of a ColorScheme object, starting on its first property name or on
        /// EndObject. Each known case reads one value token and assigns it, and the trailing Read
        /// of the do-while then moves past that value to the next name. Properties may come in any
        /// order, and a repeated name overwrites the earlier value, so {"meth":"a","meth":"b"} ends
        /// with Name set from "b". Keys that never appear leave their fields untouched.
        /// </summary>
        private static  void ReadColorStyleProperties(Newtonsoft.Json.JsonReader reader, ColorScheme target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        // Property names are strings in Newtonsoft.Json, so the cast holds on a
                        // PropertyName token. The string switch below compares ordinally and
                        // case-sensitively, so "ID" falls to the default case.
                        string name=(string) reader.Value;
                        switch (name)
                        {
                            // "id" is read as a number into Tint. The three-way split that follows
                            // (JSON null, nested object or array, any other scalar) is repeated
                            // for every plain string or number key in this class.
                            case "id":
                                // Moves from the property name to its value. If the input ends
                                // here, the property has a name but no value, and that is reported
                                // as truncation rather than silently ignored.
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                // An explicit JSON null clears Tint, which differs from leaving
                                // the property out: absence keeps whatever value the new
                                // ColorScheme already had.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Tint=null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                         reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    // An object or array cannot become a number here, so the whole
                                    // nested value goes to the handler under the property name and
                                    // Tint keeps its previous value. The loop's following Read
                                    // depends on the handler leaving the reader on that value's
                                    // closing token.
                                    handler.SkipUnknownValue("SjsColorStyle", name, reader);
                                }
                                else
                                {
                                    target.Tint=Convert.ToDouble(reader.Value);
                                }

                                break;
                            // Same null and nested-value handling as "id"; only the conversion of
                            // a scalar differs.
                            case "meth":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Name=null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                         reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsColorStyle", name, reader);
                                }
                                else
                                {
                                    // Convert.ToString turns any scalar into text first, so an
                                    // Integer 7 becomes "7", true becomes "True" and a Float is
                                    // formatted with the current culture. The shared string
                                    // converter is then applied, and its result is what Name
                                    // holds.
                                    target.Name=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }

                                break;
                            // Feeds Id through the same text path as "meth". A JSON null clears
                            // Id, and a nested object or array is skipped by the handler, leaving
                            // Id as it was.
                            case "n_":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Id=null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                         reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsColorStyle", name, reader);
                                }
                                else
                                {
                                    target.Id=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }

                                break;
                            case "c_":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                // Null clears Colors without calling the list reader. Any other
                                // value goes to ReadColorChoiceList, which itself returns null for
                                // a non-array after handing it to the handler. So {"c_":{}} and
                                // {"c_":5} also end with Colors null, while {"c_":[]} gives an
                                // empty list.
                                target.Colors=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadColorChoiceList(reader, handler);
                                break;
                            default:
                                // Unrecognised names are reported with this reader's label and the
                                // name. The loop relies on the handler consuming the property's
                                // value, because its next Read must land on the following name or
                                // EndObject.
                                handler.SkipUnknownProperty("SjsColorStyle", name, reader);
                                break;
                        }
                        break;
                    // Returns with the reader still on EndObject. The caller's depth check
                    // compares this token's depth with that of the StartObject.
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        // Any token other than a name or EndObject inside an object aborts the
                        // whole read, not only this member.
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads one element of the Colors array into a ColorChoice. It uses the same entry steps
        /// as ReadColorStyle: advance from None, send a non-object to the handler and return null,
        /// record the depth, step inside and verify the depth at the end. Within this class it is
        /// called from ReadColorChoiceListItems when that loop is on a StartObject token.
        /// </summary>
        private static ColorChoice ReadColorChoice(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsEgColorChoice", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            // As in ReadColorStyle, the object exists before any member is read. An element {}
            // therefore appears in the list as a ColorChoice with all six color fields unset,
            // rather than as a null entry.
            var result = new ColorChoice();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadColorChoiceProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        /// <summary>
        /// Each recognised key selects one color form and stores the nested object in a differently
        /// named field: "scrgbClr" into Rgb, "srgbClr" into Indexed, "hslClr" into Theme, "sysClr"
        /// into Auto, "schemeClr" into Gradient and "prstClr" into Pattern. Nothing here stops an
        /// element from carrying several of these keys. Each key present is read and stored
        /// independently, and a later one does not clear the others.
        /// </summary>
        private static  void ReadColorChoiceProperties(Newtonsoft.Json.JsonReader reader, ColorChoice target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        switch (name)
                        {
                            case "scrgbClr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                // A JSON null clears Rgb without calling the nested reader. Any
                                // other value, object or not, goes to ReadScRgbColor, which
                                // returns null after handing a non-object to the handler.
                                target.Rgb=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadScRgbColor(reader, handler);
                                break;
                            case "srgbClr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                // The srgbClr object is read by ReadSrgbColor, which keeps its
                                // "val" as text together with the shared transform keys. The
                                // resulting StyleSheet is stored in Indexed.
                                target.Indexed=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadSrgbColor(reader, handler);
                                break;
                            case "hslClr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                // hslClr goes through ReadHslColor, the one color form whose
                                // "hue", "sat" and "lum" accept a bare number or string as well as
                                // a wrapper object.
                                target.Theme=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadHslColor(reader, handler);
                                break;
                            case "sysClr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                // sysClr is read by ReadSystemColor, which adds a second text key,
                                // "lastClr", to "val" and the transform keys.
                                target.Auto=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadSystemColor(reader, handler);
                                break;
                            case "schemeClr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                // The schemeClr object becomes a ColorFormatSet whose "val" is
                                // kept as text. Its transform keys land in fields named unlike
                                // those of StyleBundle.
                                target.Gradient=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadSchemeColor(reader, handler);
                                break;
                            case "prstClr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                // prstClr is read by ReadPresetColor, which accepts the same keys
                                // as the schemeClr reader and fills a LabelColorFormatSet.
                                target.Pattern=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPresetColor(reader, handler);
                                break;
                            default:
                                // A key not listed above is skipped here, so an element with only
                                // unknown keys yields a ColorChoice with every color field unset.
                                handler.SkipUnknownProperty("SjsEgColorChoice", name, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an object with "r", "g" and "b" keys into a ColorTriplet, parsing each key with
        /// ReadPercentValue. The entry steps match ReadColorStyle. Example:
        /// {"r":100,"g":"50%","b":null} gives Primary with DoubleValue 100.0, Secondary with
        /// TextValue converted from "50%", and Accent cleared.
        /// </summary>
        private static ColorTriplet ReadRgb(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsRgb", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new ColorTriplet();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadRgbProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        /// <summary>
        /// The three keys map in order to Primary, Secondary and Accent. A JSON null on any of them
        /// stores null without calling ReadPercentValue, so the stored value is null rather than an
        /// empty PercentValue.
        /// </summary>
        private static  void ReadRgbProperties(Newtonsoft.Json.JsonReader reader, ColorTriplet target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        switch (name)
                        {
                            case "r":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                // ReadPercentValue works on the value token itself and does not
                                // advance the reader, so after it returns, the loop's Read moves
                                // to the next key.
                                target.Primary=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentValue(reader, handler);
                                break;
                            case "g":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Secondary=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentValue(reader, handler);
                                break;
                            case "b":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Accent=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentValue(reader, handler);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsRgb", name, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an object made only of the shared color-transform keys into a StyleBundle, with no
        /// "val" or channel keys of its own. The same key-to-reader mapping recurs in the scRGB,
        /// sRGB, system, scheme and preset readers. A change to how one transform key is parsed
        /// therefore has to be made in each of them to keep them consistent.
        /// </summary>
        private static StyleBundle ReadColorTransform(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsEgColorTransform", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new StyleBundle();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadColorTransformProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        /// <summary>
        /// Key-to-reader mapping shared by the transform readers. "tint", "shade" and "alpha" use
        /// ReadPositiveFixedPercentage, and "alphaOff" uses ReadFixedPercentage. "alphaMod" and
        /// "hueMod" use ReadPositivePercentage, "hue" uses ReadPositiveFixedAngle and "hueOff" uses
        /// ReadAngle. "inv" and "gray" use readers that keep none of the object's properties, and
        /// the keys starting with sat or lum use ReadPercentage. All of them expect an object,
        /// apart from a JSON null, which stores null.
        /// </summary>
        private static  void ReadColorTransformProperties(Newtonsoft.Json.JsonReader reader, StyleBundle target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        switch (name)
                        {
                            case "tint":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                // Example: "tint":{"val":40000} stores in LeftBorder a SolidColor
                                // whose Color has DoubleValue 40000.0. "tint":null stores null
                                // without calling the wrapper reader.
                                target.LeftBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedPercentage(reader, handler);
                                break;
                            case "shade":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.RightBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedPercentage(reader, handler);
                                break;
                            case "inv":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                // Only presence matters for "inv". Any object, even {"x":1},
                                // yields a new OutlineStyle in TopBorder with nothing taken from
                                // it, while null clears TopBorder and a bare number gives null
                                // after the handler sees it.
                                target.TopBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadInverseTransform(reader, handler);
                                break;
                            case "gray":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                // As with "inv", an object here produces an EffectsStyle whose
                                // fields come from its constructor, not from the input.
                                target.BottomBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadGrayscaleTransform(reader, handler);
                                break;
                            case "alpha":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.DiagonalBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedPercentage(reader, handler);
                                break;
                            case "alphaOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                // alphaOff is the only transform key read by ReadFixedPercentage.
                                // Its GradientColor wraps the same kind of PercentValue as the
                                // other percentage wrappers.
                                target.PatternFill=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadFixedPercentage(reader, handler);
                                break;
                            case "alphaMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.GradientFill=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositivePercentage(reader, handler);
                                break;
                            case "hue":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                // hue goes through ReadPositiveFixedAngle, whose "val" is read by
                                // ReadIntegerValue. So "hue":{"val":1.5} leaves EffectFill holding
                                // a TextureFill whose Reference is an IntegerValue with neither
                                // LongValue nor TextValue assigned, after the handler sees the
                                // Float token.
                                target.EffectFill=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedAngle(reader, handler);
                                break;
                            case "hueOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                // hueOff uses ReadAngle, which parses its "val" the same way as
                                // ReadPositiveFixedAngle but stores the result in a ShadowFill.
                                target.ShadeFill=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadAngle(reader, handler);
                                break;
                            case "hueMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.AlignFill=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositivePercentage(reader, handler);
                                break;
                            case "sat":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                // The six keys starting with sat or lum all use ReadPercentage, so
                                // "sat":{"val":"x"} gives a LineColor whose Color holds TextValue
                                // converted from "x". The six keys differ only in which field
                                // receives the result.
                                target.Bold=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "satOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Italic=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "satMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Underline=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "lum":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Strike=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "lumOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Wrap=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "lumMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Shrink=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            default:
                                // Reported under this reader's own label. A channel key such as
                                // "r" is not recognised in a bare transform object and ends up
                                // here.
                                handler.SkipUnknownProperty("SjsEgColorTransform", name, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a scrgbClr object into StyleLinks. The "r", "g" and "b" keys go through
        /// ReadPercentValue into ForegroundColor, BackgroundColor and PatternColor. The transform
        /// keys follow the ReadColorTransform mapping onto the same field names StyleBundle uses.
        /// Example: {"r":0,"lumMod":{"val":75000}} sets ForegroundColor to DoubleValue 0.0 and
        /// Shrink to a LineColor wrapping 75000.0.
        /// </summary>
        private static StyleLinks ReadScRgbColor(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtScRgbColor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new StyleLinks();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadScRgbColorProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        /// <summary>
        /// Three channel keys come first, then the transform keys. Any key absent from the input
        /// leaves its StyleLinks field as constructed.
        /// </summary>
        private static  void ReadScRgbColorProperties(Newtonsoft.Json.JsonReader reader, StyleLinks target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        switch (name)
                        {
                            case "r":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                // Channel values are bare scalars, not {"val":...} wrappers. An
                                // object given for "r" reaches ReadPercentValue's default branch,
                                // so ForegroundColor becomes a PercentValue with neither field
                                // assigned rather than null.
                                target.ForegroundColor=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentValue(reader, handler);
                                break;
                            case "g":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.BackgroundColor=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentValue(reader, handler);
                                break;
                            case "b":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.PatternColor=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentValue(reader, handler);
                                break;
                            case "tint":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                // From here on the cases repeat the transform mapping of
                                // ReadColorTransformProperties field for field.
                                target.LeftBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedPercentage(reader, handler);
                                break;
                            case "shade":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.RightBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedPercentage(reader, handler);
                                break;
                            case "inv":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.TopBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadInverseTransform(reader, handler);
                                break;
                            case "gray":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.BottomBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadGrayscaleTransform(reader, handler);
                                break;
                            case "alpha":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.DiagonalBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedPercentage(reader, handler);
                                break;
                            case "alphaOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.PatternFill=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadFixedPercentage(reader, handler);
                                break;
                            case "alphaMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.GradientFill=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositivePercentage(reader, handler);
                                break;
                            case "hue":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.EffectFill=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedAngle(reader, handler);
                                break;
                            case "hueOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.ShadeFill=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadAngle(reader, handler);
                                break;
                            case "hueMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.AlignFill=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositivePercentage(reader, handler);
                                break;
                            case "sat":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Bold=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "satOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Italic=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "satMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Underline=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "lum":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Strike=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "lumOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Wrap=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "lumMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Shrink=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtScRgbColor", name, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an object whose only recognised key is "val" into a TextWrapper, keeping the value
        /// as text. The entry steps match ReadColorStyle. A number such as {"val":255} is stored as
        /// the string "255", not parsed.
        /// </summary>
        private static TextWrapper ReadHexValue(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("HexVal", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new TextWrapper();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadHexValueProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        private static  void ReadHexValueProperties(Newtonsoft.Json.JsonReader reader, TextWrapper target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        // A repeated "val" overwrites Value with the later text. A later object or
                        // array value, however, is skipped by the handler and leaves the earlier
                        // text in place.
                        if (name == "val")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException(TruncatedMessage);
                            }

                            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                            {
                                target.Value=null;
                            }
                            else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                     reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                            {
                                handler.SkipUnknownValue("HexVal", name, reader);
                            }
                            else
                            {
                                target.Value=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                            }
                        }
                        else
                        {
                            handler.SkipUnknownProperty("HexVal", name, reader);
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an srgbClr object into a StyleSheet. "val" is stored as text in Label, and the
        /// remaining keys follow the transform mapping of ReadColorTransformProperties. Example:
        /// {"val":"A1B2C3","alpha":{"val":50000}} sets Label from "A1B2C3" and DiagonalBorder to a
        /// SolidColor wrapping 50000.0.
        /// </summary>
        private static StyleSheet ReadSrgbColor(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtSrgbColor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new StyleSheet();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadSrgbColorProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        /// <summary>
        /// Apart from "val", every key here is a transform key. An srgbClr object without "val"
        /// still yields a StyleSheet carrying only transforms, with Label unset.
        /// </summary>
        private static  void ReadSrgbColorProperties(Newtonsoft.Json.JsonReader reader, StyleSheet target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        switch (name)
                        {
                            case "val":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Label=null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                         reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    // A nested object for "val" goes to the handler and Label
                                    // keeps its prior value, so {"val":{"x":1}} produces a
                                    // StyleSheet with Label unset.
                                    handler.SkipUnknownValue("SjsCtSrgbColor", name, reader);
                                }
                                else
                                {
                                    target.Label=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }

                                break;
                            case "tint":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.LeftBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedPercentage(reader, handler);
                                break;
                            case "shade":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.RightBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedPercentage(reader, handler);
                                break;
                            case "inv":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.TopBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadInverseTransform(reader, handler);
                                break;
                            case "gray":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.BottomBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadGrayscaleTransform(reader, handler);
                                break;
                            case "alpha":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.DiagonalBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedPercentage(reader, handler);
                                break;
                            case "alphaOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.PatternFill=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadFixedPercentage(reader, handler);
                                break;
                            case "alphaMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.GradientFill=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositivePercentage(reader, handler);
                                break;
                            case "hue":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.EffectFill=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedAngle(reader, handler);
                                break;
                            case "hueOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.ShadeFill=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadAngle(reader, handler);
                                break;
                            case "hueMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.AlignFill=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositivePercentage(reader, handler);
                                break;
                            case "sat":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Bold=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "satOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Italic=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "satMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Underline=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "lum":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Strike=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "lumOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Wrap=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "lumMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Shrink=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtSrgbColor", name, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an object with "hue", "sat" and "lum" into a ColorPair. hue becomes an
        /// IntegerValue in Theme, and sat and lum become PercentValues in Start and End. Example:
        /// {"hue":120,"sat":"50%","lum":0.4} yields Theme.LongValue 120, Start.TextValue converted
        /// from "50%" and End.DoubleValue 0.4. A Float hue such as 120.5 is refused by
        /// ReadIntegerValue and leaves Theme as an empty IntegerValue.
        /// </summary>
        private static ColorPair ReadHslValues(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType34", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new ColorPair();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadHslValuesProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        /// <summary>
        /// None of the three keys accepts a {"val":...} wrapper: an object reaches the scalar
        /// readers' default branch. The hslClr reader, by contrast, takes either form.
        /// </summary>
        private static  void ReadHslValuesProperties(Newtonsoft.Json.JsonReader reader, ColorPair target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        switch (name)
                        {
                            case "hue":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Theme=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadIntegerValue(reader, handler);
                                break;
                            case "sat":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Start=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentValue(reader, handler);
                                break;
                            case "lum":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.End=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentValue(reader, handler);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsJsonAnonymousType34", name, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an hslClr object into a StyleSet. Its "hue", "sat" and "lum" keys take a bare
        /// number, a string or a wrapper object, via ReadIntegerOrAngle and ReadMixedPercentage.
        /// The keys ending in Off or Mod use the usual wrapper readers. Field assignments differ
        /// from the other transform readers: "satOff" goes to Bold, "satMod" to Italic, "lumOff" to
        /// Underline and "lumMod" to Strike. EffectFill, Wrap and Shrink are not assigned here.
        /// </summary>
        private static StyleSet ReadHslColor(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtHslColor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new StyleSet();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadHslColorProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        /// <summary>
        /// C# matches string cases by value, so placing "hue", "lum" and "sat" after the other keys
        /// in the switch has no effect on which branch runs.
        /// </summary>
        private static  void ReadHslColorProperties(Newtonsoft.Json.JsonReader reader, StyleSet target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        switch (name)
                        {
                            case "tint":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.LeftBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedPercentage(reader, handler);
                                break;
                            case "shade":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.RightBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedPercentage(reader, handler);
                                break;
                            case "inv":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.TopBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadInverseTransform(reader, handler);
                                break;
                            case "gray":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.BottomBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadGrayscaleTransform(reader, handler);
                                break;
                            case "alpha":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.DiagonalBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedPercentage(reader, handler);
                                break;
                            case "alphaOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.PatternFill=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadFixedPercentage(reader, handler);
                                break;
                            case "alphaMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.GradientFill=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositivePercentage(reader, handler);
                                break;
                            case "hueOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.ShadeFill=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadAngle(reader, handler);
                                break;
                            case "hueMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.AlignFill=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositivePercentage(reader, handler);
                                break;
                            case "satOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                // satOff fills Bold here, whereas the other transform readers put
                                // "sat" into Bold. The same offset applies to the next three keys,
                                // so code consuming a StyleSet cannot assume the field meanings
                                // used for StyleBundle.
                                target.Bold=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "satMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Italic=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "lumOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Underline=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "lumMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Strike=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "hue":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                // "hue":240 sets Geometry.Number to 240, and "hue":"240" sets
                                // Geometry.Text. "hue":{"val":240} sets Geometry.Fill to a
                                // TextureFill whose Reference holds LongValue 240.
                                target.Geometry=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadIntegerOrAngle(reader, handler);
                                break;
                            case "lum":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                // "lum":0.5 gives OutlineA.Number 0.5 and "lum":"50%" gives
                                // OutlineA.Text. "lum":{"val":50000} gives OutlineA.Line, a
                                // LineColor from ReadPercentage. "sat" fills OutlineB the same
                                // way.
                                target.OutlineA=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadMixedPercentage(reader, handler);
                                break;
                            case "sat":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.OutlineB=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadMixedPercentage(reader, handler);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtHslColor", name, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an object with two text keys into a NamePair, "val" into First and "lastClr" into
        /// Second, both through Convert.ToString and the shared string converter. Example:
        /// {"val":"a","lastClr":"b","extra":1} sets First and Second from "a" and "b" and reports
        /// "extra" to the handler.
        /// </summary>
        private static NamePair ReadColorResourceItem(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsColorResourceItem", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new NamePair();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadColorResourceItemProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        /// <summary>
        /// Either key may be missing. {} returns a NamePair with First and Second unset, and a JSON
        /// null for one key clears only that field.
        /// </summary>
        private static  void ReadColorResourceItemProperties(Newtonsoft.Json.JsonReader reader, NamePair target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        switch (name)
                        {
                            case "val":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.First=null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                         reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsColorResourceItem", name, reader);
                                }
                                else
                                {
                                    target.First=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }

                                break;
                            case "lastClr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Second=null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                         reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsColorResourceItem", name, reader);
                                }
                                else
                                {
                                    target.Second=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }

                                break;
                            default:
                                handler.SkipUnknownProperty("SjsColorResourceItem", name, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a sysClr object into a StyleRecord. "val" and "lastClr" are kept as text in
        /// FirstName and SecondName, as in ReadColorResourceItem. The remaining keys follow the
        /// transform mapping of ReadColorTransformProperties onto the same field names. Example:
        /// {"val":"w","lastClr":"x","shade":{"val":90000}} sets FirstName, SecondName and
        /// RightBorder, the last as a SolidColor wrapping 90000.0.
        /// </summary>
        private static StyleRecord ReadSystemColor(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtSystemColor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new StyleRecord();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadSystemColorProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        /// <summary>
        /// The two text keys are handled exactly like those of ReadColorResourceItemProperties. The
        /// remaining cases are the transform mapping with StyleBundle's field names.
        /// </summary>
        private static  void ReadSystemColorProperties(Newtonsoft.Json.JsonReader reader, StyleRecord target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        switch (name)
                        {
                            case "val":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.FirstName=null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                         reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtSystemColor", name, reader);
                                }
                                else
                                {
                                    target.FirstName=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }

                                break;
                            // lastClr is plain text like val, so a number such as 42 is stored as
                            // the string "42" rather than as a number.
                            case "lastClr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.SecondName=null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                         reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtSystemColor", name, reader);
                                }
                                else
                                {
                                    target.SecondName=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }

                                break;
                            case "tint":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.LeftBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedPercentage(reader, handler);
                                break;
                            case "shade":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.RightBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedPercentage(reader, handler);
                                break;
                            case "inv":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.TopBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadInverseTransform(reader, handler);
                                break;
                            case "gray":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.BottomBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadGrayscaleTransform(reader, handler);
                                break;
                            case "alpha":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.DiagonalBorder=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedPercentage(reader, handler);
                                break;
                            case "alphaOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.PatternFill=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadFixedPercentage(reader, handler);
                                break;
                            case "alphaMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.GradientFill=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositivePercentage(reader, handler);
                                break;
                            case "hue":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.EffectFill=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedAngle(reader, handler);
                                break;
                            case "hueOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.ShadeFill=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadAngle(reader, handler);
                                break;
                            case "hueMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.AlignFill=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositivePercentage(reader, handler);
                                break;
                            case "sat":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Bold=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "satOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Italic=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "satMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Underline=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "lum":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Strike=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "lumOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Wrap=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "lumMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Shrink=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtSystemColor", name, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads {"val":...} into a ValueHolder whose Value is the text of the scalar. It has the
        /// same single-key layout as ReadHexValue and ReadX11Color, and only the result type,
        /// target field and handler label differ. An object {} without "val" still returns a
        /// ValueHolder, with Value unset.
        /// </summary>
        private static ValueHolder ReadThemeColorName(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsThemeColorName", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new ValueHolder();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadThemeColorNameProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        /// <summary>
        /// With a single recognised key, an if replaces the switch. Every other name, including
        /// "Val" with a capital, goes to the handler.
        /// </summary>
        private static  void ReadThemeColorNameProperties(Newtonsoft.Json.JsonReader reader, ValueHolder target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        if (name == "val")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException(TruncatedMessage);
                            }

                            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                            {
                                target.Value=null;
                            }
                            else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                     reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                            {
                                handler.SkipUnknownValue("SjsThemeColorName", name, reader);
                            }
                            else
                            {
                                target.Value=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                            }
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsThemeColorName", name, reader);
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a schemeClr object into a ColorFormatSet. "val" is kept as text in Name. The
        /// transform keys are parsed with the same readers as in ReadColorTransformProperties but
        /// land in differently named fields. Example:
        /// {"val":"s","lumMod":{"val":75000},"lumOff":{"val":25000}} sets Name, BorderColor and
        /// LabelColor, the last two as LineColor wrappers.
        /// </summary>
        private static ColorFormatSet ReadSchemeColor(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtSchemeColor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new ColorFormatSet();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadSchemeColorProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        /// <summary>
        /// Field mapping: tint to PrimaryFormat, shade to SecondaryFormat, inv to Outline, gray to
        /// Effects, alpha to Highlight, alphaOff to Gradient, alphaMod to Pattern, hue to Texture,
        /// hueOff to Shadow, hueMod to Glow, sat to StartColor, satOff to MiddleColor, satMod to
        /// EndColor, lum to MarkerColor, lumOff to LabelColor and lumMod to BorderColor.
        /// </summary>
        private static  void ReadSchemeColorProperties(Newtonsoft.Json.JsonReader reader, ColorFormatSet target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        switch (name)
                        {
                            case "val":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                // A JSON null clears Name even if an earlier "val" in the same
                                // object had set it.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Name=null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                         reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtSchemeColor", name, reader);
                                }
                                else
                                {
                                    target.Name=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }

                                break;
                            case "tint":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.PrimaryFormat=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedPercentage(reader, handler);
                                break;
                            case "shade":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.SecondaryFormat=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedPercentage(reader, handler);
                                break;
                            case "inv":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Outline=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadInverseTransform(reader, handler);
                                break;
                            case "gray":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Effects=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadGrayscaleTransform(reader, handler);
                                break;
                            case "alpha":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Highlight=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedPercentage(reader, handler);
                                break;
                            case "alphaOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Gradient=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadFixedPercentage(reader, handler);
                                break;
                            case "alphaMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Pattern=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositivePercentage(reader, handler);
                                break;
                            case "hue":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Texture=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedAngle(reader, handler);
                                break;
                            case "hueOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Shadow=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadAngle(reader, handler);
                                break;
                            case "hueMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Glow=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositivePercentage(reader, handler);
                                break;
                            case "sat":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.StartColor=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "satOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.MiddleColor=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "satMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.EndColor=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "lum":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.MarkerColor=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "lumOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.LabelColor=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "lumMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.BorderColor=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtSchemeColor", name, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads {"val":...} into a ColorLabel, storing the scalar's text in Text. The steps match
        /// ReadHexValue. Example: {"val":"x","v":2} sets Text from "x" and reports "v" to the
        /// handler as an unknown property.
        /// </summary>
        private static ColorLabel ReadX11Color(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsX11Color", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new ColorLabel();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadX11ColorProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        /// <summary>
        /// Only "val" is read. A second "val" that is a JSON null clears Text set by an earlier
        /// one.
        /// </summary>
        private static  void ReadX11ColorProperties(Newtonsoft.Json.JsonReader reader, ColorLabel target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        if (name == "val")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException(TruncatedMessage);
                            }

                            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                            {
                                target.Text=null;
                            }
                            else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                     reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                            {
                                handler.SkipUnknownValue("SjsX11Color", name, reader);
                            }
                            else
                            {
                                target.Text=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                            }
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsX11Color", name, reader);
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a prstClr object into a LabelColorFormatSet with exactly the keys, readers and
        /// target field names used by ReadSchemeColor. A key added to one of the two readers is not
        /// recognised by the other unless it is added there too.
        /// </summary>
        private static LabelColorFormatSet ReadPresetColor(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtPresetColor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new LabelColorFormatSet();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadPresetColorProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        /// <summary>
        /// Mirrors ReadSchemeColorProperties case for case. It differs only in the target type and
        /// in the label given to the handler for unknown keys.
        /// </summary>
        private static  void ReadPresetColorProperties(Newtonsoft.Json.JsonReader reader, LabelColorFormatSet target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        switch (name)
                        {
                            case "val":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    target.Name=null;
                                }
                                else if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                         reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                {
                                    handler.SkipUnknownValue("SjsCtPresetColor", name, reader);
                                }
                                else
                                {
                                    target.Name=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }

                                break;
                            case "tint":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.PrimaryFormat=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedPercentage(reader, handler);
                                break;
                            case "shade":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.SecondaryFormat=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedPercentage(reader, handler);
                                break;
                            case "inv":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Outline=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadInverseTransform(reader, handler);
                                break;
                            case "gray":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Effects=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadGrayscaleTransform(reader, handler);
                                break;
                            case "alpha":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Highlight=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedPercentage(reader, handler);
                                break;
                            case "alphaOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Gradient=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadFixedPercentage(reader, handler);
                                break;
                            case "alphaMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Pattern=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositivePercentage(reader, handler);
                                break;
                            case "hue":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Texture=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositiveFixedAngle(reader, handler);
                                break;
                            case "hueOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Shadow=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadAngle(reader, handler);
                                break;
                            case "hueMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.Glow=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPositivePercentage(reader, handler);
                                break;
                            case "sat":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.StartColor=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "satOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.MiddleColor=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "satMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.EndColor=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "lum":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.MarkerColor=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "lumOff":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.LabelColor=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            case "lumMod":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException(TruncatedMessage);
                                }

                                target.BorderColor=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentage(reader, handler);
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtPresetColor", name, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a wrapper object {"val": scalar} into a SolidColor whose Color holds a
        /// PercentValue, and sends keys other than "val" to the handler. Example: {"val":100000}
        /// gives Color.DoubleValue 100000.0, {"val":null} sets Color to null, and {} returns a
        /// SolidColor with Color unset.
        /// </summary>
        private static SolidColor ReadPositiveFixedPercentage(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtPositiveFixedPercentage", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new SolidColor();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadPositiveFixedPercentageProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        /// <summary>
        /// Unlike the text readers, the "val" branch has no separate object-or-array test. A nested
        /// object goes straight to ReadPercentValue, whose default branch reports it to the handler
        /// and returns an empty PercentValue.
        /// </summary>
        private static  void ReadPositiveFixedPercentageProperties(Newtonsoft.Json.JsonReader reader, SolidColor target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        if (name == "val")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException(TruncatedMessage);
                            }

                            // ReadPercentValue is called on the value token and leaves the reader
                            // there, so the loop's Read moves on to the next key or to EndObject.
                            target.Color=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentValue(reader, handler);
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsCtPositiveFixedPercentage", name, reader);
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Accepts any object and returns a new NoneStyle with nothing read into it, sending every
        /// property inside to the handler. A non-object value returns null, so {} and {"a":1} both
        /// give a fresh NoneStyle while 5 gives null.
        /// </summary>
        private static NoneStyle ReadComplementTransform(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtComplementTransform", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new NoneStyle();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadComplementTransformProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        /// <summary>
        /// No keys are recognised, so each property name goes straight to the handler, which has to
        /// consume its value before the loop's next Read.
        /// </summary>
        private static  void ReadComplementTransformProperties(Newtonsoft.Json.JsonReader reader, NoneStyle target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        handler.SkipUnknownProperty("SjsCtComplementTransform", name, reader);
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Same shape as ReadComplementTransform but produces an OutlineStyle. It is the reader
        /// behind each "inv" key, where only the presence of an object is recorded.
        /// </summary>
        private static OutlineStyle ReadInverseTransform(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtInverseTransform", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new OutlineStyle();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadInverseTransformProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        private static  void ReadInverseTransformProperties(Newtonsoft.Json.JsonReader reader, OutlineStyle target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        handler.SkipUnknownProperty("SjsCtInverseTransform", name, reader);
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Produces an EffectsStyle for "gray" keys. Like ReadInverseTransform, it records only
        /// that an object was present.
        /// </summary>
        private static EffectsStyle ReadGrayscaleTransform(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtGrayscaleTransform", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new EffectsStyle();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadGrayscaleTransformProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        private static  void ReadGrayscaleTransformProperties(Newtonsoft.Json.JsonReader reader, EffectsStyle target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        handler.SkipUnknownProperty("SjsCtGrayscaleTransform", name, reader);
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Same {"val": scalar} wrapper as ReadPositiveFixedPercentage but produces a
        /// GradientColor, and it backs the "alphaOff" keys. Example: {"val":-10000} gives
        /// Color.DoubleValue -10000.0.
        /// </summary>
        private static GradientColor ReadFixedPercentage(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtFixedPercentage", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new GradientColor();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadFixedPercentageProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        /// <summary>
        /// Identical walk to ReadPositiveFixedPercentageProperties; only the wrapper type and the
        /// handler label differ.
        /// </summary>
        private static  void ReadFixedPercentageProperties(Newtonsoft.Json.JsonReader reader, GradientColor target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        if (name == "val")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException(TruncatedMessage);
                            }

                            target.Color=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentValue(reader, handler);
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsCtFixedPercentage", name, reader);
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Wrapper reader for "alphaMod" and "hueMod". {"val":"150%"} yields a PatternColor2 whose
        /// Color carries TextValue converted from "150%". A Boolean val such as true reaches
        /// ReadPercentValue's default branch and leaves an empty PercentValue.
        /// </summary>
        private static PatternColor2 ReadPositivePercentage(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtPositivePercentage", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new PatternColor2();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadPositivePercentageProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        /// <summary>
        /// Same walk again, for PatternColor2, reporting unknown keys under this reader's own
        /// label.
        /// </summary>
        private static  void ReadPositivePercentageProperties(Newtonsoft.Json.JsonReader reader, PatternColor2 target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        if (name == "val")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException(TruncatedMessage);
                            }

                            target.Color=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentValue(reader, handler);
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsCtPositivePercentage", name, reader);
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Wrapper {"val": integer} producing a TextureFill whose Reference is an IntegerValue.
        /// Besides the "hue" transform key, it is reached from ReadIntegerOrAngle when an HSL hue
        /// is given as an object. Example: {"val":600} gives Reference.LongValue 600.
        /// </summary>
        private static TextureFill ReadPositiveFixedAngle(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtPositiveFixedAngle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new TextureFill();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadPositiveFixedAngleProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        /// <summary>
        /// The "val" goes to ReadIntegerValue rather than ReadPercentValue, so only Integer and
        /// String tokens are kept.
        /// </summary>
        private static  void ReadPositiveFixedAngleProperties(Newtonsoft.Json.JsonReader reader, TextureFill target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        if (name == "val")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException(TruncatedMessage);
                            }

                            target.Reference=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadIntegerValue(reader, handler);
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsCtPositiveFixedAngle", name, reader);
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Same wrapper as ReadPositiveFixedAngle, producing a ShadowFill for "hueOff" keys. A
        /// String val such as "-30" is kept in TextValue rather than parsed into LongValue.
        /// </summary>
        private static ShadowFill ReadAngle(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtAngle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new ShadowFill();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadAngleProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        /// <summary>
        /// Identical to ReadPositiveFixedAngleProperties apart from the target type and the label.
        /// </summary>
        private static  void ReadAngleProperties(Newtonsoft.Json.JsonReader reader, ShadowFill target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        if (name == "val")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException(TruncatedMessage);
                            }

                            target.Reference=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadIntegerValue(reader, handler);
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsCtAngle", name, reader);
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Wrapper {"val": scalar} producing a LineColor. It serves the sat and lum transform keys
        /// and the object form accepted by ReadMixedPercentage. Example: {"val":20000,"val":30000}
        /// ends with Color.DoubleValue 30000.0, because the second val overwrites the first.
        /// </summary>
        private static LineColor ReadPercentage(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtPercentage", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new LineColor();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadPercentageProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        /// <summary>
        /// Any key but "val" goes to the handler, so a wrapper written with a different key, such
        /// as {"value":5}, yields a LineColor with Color unset.
        /// </summary>
        private static  void ReadPercentageProperties(Newtonsoft.Json.JsonReader reader, LineColor target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        if (name == "val")
                        {
                            if (!reader.Read())
                            {
                                throw handler.CreateException(TruncatedMessage);
                            }

                            target.Color=reader.TokenType == Newtonsoft.Json.JsonToken.Null ? null:ReadPercentValue(reader, handler);
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsCtPercentage", name, reader);
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Returns a ReflectionStyle for any object, keeping none of its properties. A non-object
        /// gives null after the handler call.
        /// </summary>
        private static ReflectionStyle ReadGammaTransform(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtGammaTransform", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new ReflectionStyle();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadGammaTransformProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        private static  void ReadGammaTransformProperties(Newtonsoft.Json.JsonReader reader, ReflectionStyle target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        handler.SkipUnknownProperty("SjsCtGammaTransform", name, reader);
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Like ReadGammaTransform, but returns a SoftEdgeStyle and reports skipped properties
        /// under its own label.
        /// </summary>
        private static SoftEdgeStyle ReadInverseGammaTransform(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtInverseGammaTransform", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            var result = new SoftEdgeStyle();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadInverseGammaTransformProperties(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        private static  void ReadInverseGammaTransformProperties(Newtonsoft.Json.JsonReader reader, SoftEdgeStyle target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string name=(string) reader.Value;
                        handler.SkipUnknownProperty("SjsCtInverseGammaTransform", name, reader);
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException(UnexpectedTokenMessage);
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads the "c_" array into a list of ColorChoice elements, keeping one entry per array
        /// element so indexes line up with the input. Elements that are null or not objects become
        /// null entries. A non-array value is handed to the handler and null is returned. The
        /// declared return type is a read-only list, but the object returned is the List built
        /// here.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<ColorChoice> ReadColorChoiceList(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            // Unlike the object readers, a failed first Read is treated as truncation here, so an
            // empty input throws rather than reaching the handler.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None && !reader.Read())
            {
                throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }

            // Example: passing {} or 5 reports it to the handler with the start-array marker and
            // returns null, which the caller stores as Colors.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsEgColorChoice", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }

            System.Collections.Generic.List<ColorChoice> result = new System.Collections.Generic.List<ColorChoice>();
            // Depth of StartArray, compared later with the depth of the matching EndArray.
            int depth = reader.Depth;
            // Moves onto the first element or, for [], onto EndArray. In the latter case the items
            // loop returns at once and an empty list comes back, not null.
            if (!reader.Read())
            {
                throw handler.CreateException(TruncatedMessage);
            }
            ReadColorChoiceListItems(reader, result, handler);
            // Fails when the item loop stopped without reaching this array's EndArray.
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        /// <summary>
        /// Consumes array elements starting on the first element's token and stops on EndArray.
        /// Each pass adds exactly one entry before the loop's Read. So [{...}, null, 7, [1]]
        /// produces four entries, a ColorChoice followed by three nulls, provided the handler
        /// consumes each skipped element.
        /// </summary>
        private static  void ReadColorChoiceListItems(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<ColorChoice> items, UnknownValueHandler handler)
        {
            // Declared outside the loop but assigned on every path that reaches Add, so no value
            // from a previous element carries over.
            ColorChoice item;
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.StartObject:
                        // ReadColorChoice returns with the reader on the element's EndObject, so
                        // the loop's Read lands on the next element or on EndArray.
                        item = ReadColorChoice(reader, handler);
                        break;
                    // An explicit null element is kept as a null entry rather than dropped, so
                    // [null] gives a list of one.
                    case Newtonsoft.Json.JsonToken.Null:
                        item = null;
                        break;
                    // Returns with the reader on EndArray, as the caller's depth check expects. No
                    // entry is added for the closing token.
                    case Newtonsoft.Json.JsonToken.EndArray:
                        return;
                    default:
                        // Numbers, strings, booleans and nested arrays are not color choices. The
                        // handler receives them with the array-element marker, and a null
                        // placeholder keeps the position.
                        handler.SkipUnknownValue("IReadOnlyListOfSjsEgColorChoice", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }
                // Add runs for every element branch, including skipped ones, which keeps the
                // list's Count equal to the array's element count.
                items.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads a scalar percentage that may be a number or text, without advancing past it.
        /// Integer and Float tokens become DoubleValue, and String tokens become TextValue after
        /// the shared string converter. The reader stays on the same token for the caller's next
        /// Read. Example: 50 gives DoubleValue 50.0, 12.5 gives 12.5, and "50%" gives TextValue
        /// converted from "50%".
        /// </summary>
        private static PercentValue ReadPercentValue(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            // Recorded before the switch, so the check below can tell whether the handler, when it
            // skips an object or array, left the reader on that value's closing token at the same
            // depth.
            int depth = reader.Depth;
            // A JSON null or an unsupported token returns this initial instance with neither field
            // set, not null. The callers in this class test for a Null token before calling and
            // store null themselves in that case.
            PercentValue result = new PercentValue();
            switch (reader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.Integer:
                case Newtonsoft.Json.JsonToken.Float:
                    result=new PercentValue();
                    result.DoubleValue=Convert.ToDouble(reader.Value);
                    break;
                case Newtonsoft.Json.JsonToken.String:
                    result=new PercentValue();
                    result.TextValue=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                    break;
                case Newtonsoft.Json.JsonToken.Null:
                    break;
                // Booleans, objects, arrays and other tokens are reported with the discriminator
                // marker, and the result stays the empty instance.
                default:
                    handler.SkipUnknownValue("SjsStPercentage", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }
			
        	// Throws if skipping an unsupported value moved the reader to a different depth. The
        	// scalar branches make no reader calls, so for them the depth cannot change.
        	if (reader.Depth != depth)
			{
				throw handler.CreateException(UnexpectedPositionMessage);
			}
			
            return result;
        }

        /// <summary>
        /// Like ReadPercentValue, but for whole numbers. An Integer token becomes LongValue via
        /// Convert.ToInt64 and a String becomes TextValue, while a Float goes to the handler.
        /// Example: 360 gives LongValue 360, "360" gives TextValue converted from "360", and null
        /// returns an IntegerValue with neither field set.
        /// </summary>
        private static IntegerValue ReadIntegerValue(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            int depth = reader.Depth;
            // As in ReadPercentValue, this initial instance is what a JSON null or an unsupported
            // token returns.
            IntegerValue result = new IntegerValue();
            switch (reader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.Integer:
                    result=new IntegerValue();
                    // Newtonsoft.Json boxes integers within the long range as long, so this
                    // conversion keeps the full 64-bit value without narrowing.
                    result.LongValue=Convert.ToInt64(reader.Value);
                    break;
                case Newtonsoft.Json.JsonToken.String:
                    result=new IntegerValue();
                    result.TextValue=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                    break;
                case Newtonsoft.Json.JsonToken.Null:
                    break;
                // Floats, Booleans, objects and arrays are all unsupported here, so 2.0 is refused
                // even though its value is whole.
                default:
                    handler.SkipUnknownValue("SjsInteger", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        /// <summary>
        /// Reads an HSL hue that may be a bare integer, a string or a {"val":...} wrapper. It
        /// stores the value in exactly one of Number, Text or Fill of a new OptionalIntSetting. The
        /// reader is left on the value's last token, either the scalar itself or the wrapper's
        /// EndObject after ReadPositiveFixedAngle, so the depth check holds in each accepted case.
        /// </summary>
        private static OptionalIntSetting ReadIntegerOrAngle(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            int depth = reader.Depth;
            var result = new OptionalIntSetting();
            switch (reader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.Integer:
                    result=new OptionalIntSetting();
                    // Convert.ToInt32 narrows the boxed long, so 2147483647 fits but 2147483648
                    // throws OverflowException instead of reaching the handler.
                    result.Number=Convert.ToInt32(reader.Value);
                    break;
                case Newtonsoft.Json.JsonToken.String:
                    result=new OptionalIntSetting();
                    result.Text=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                    break;
                case Newtonsoft.Json.JsonToken.StartObject:
                    result=new OptionalIntSetting();
                    // The nested reader starts on this StartObject and returns on its EndObject,
                    // both at the depth recorded above.
                    result.Fill=ReadPositiveFixedAngle(reader, handler);
                    break;
                case Newtonsoft.Json.JsonToken.Null:
                    break;
                // Float, Boolean and array tokens are reported with the discriminator marker,
                // leaving the fresh OptionalIntSetting with none of its three fields set.
                default:
                    handler.SkipUnknownValue("SjsIntegerOrCtPositiveFixedAngle", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }
            return result;
        }

        /// <summary>
        /// Reads an HSL "sat" or "lum" value that may be a number, a string or a {"val":...}
        /// wrapper into an OptionalDoubleSetting, setting Number, Text or Line respectively. Unlike
        /// ReadIntegerOrAngle it accepts Float tokens, so 0.75 and 75 become Number values 0.75 and
        /// 75.0.
        /// </summary>
        private static OptionalDoubleSetting ReadMixedPercentage(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            int depth = reader.Depth;
            var result = new OptionalDoubleSetting();
            switch (reader.TokenType)
            {
                case Newtonsoft.Json.JsonToken.Integer:
                case Newtonsoft.Json.JsonToken.Float:
                    result=new OptionalDoubleSetting();
                    result.Number=Convert.ToDouble(reader.Value);
                    break;
                case Newtonsoft.Json.JsonToken.String:
                    result=new OptionalDoubleSetting();
                    result.Text=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                    break;
                // The wrapper form is delegated to ReadPercentage, which returns on the wrapper's
                // EndObject. Its inner "val" is parsed by ReadPercentValue, so {"val":"x"} nests
                // as Line.Color.TextValue.
                case Newtonsoft.Json.JsonToken.StartObject:
                    result=new OptionalDoubleSetting();
                    result.Line=ReadPercentage(reader, handler);
                    break;
                case Newtonsoft.Json.JsonToken.Null:
                    break;
                default:
                    handler.SkipUnknownValue("SjsMixedPercentage", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }

            // Same position check as the other scalar readers. It fires when the reader ends at a
            // different depth from where the value started, which only the handler branch can
            // cause.
            if (reader.Depth != depth)
            {
                throw handler.CreateException(UnexpectedPositionMessage);
            }

            return result;
        }
    }
}
