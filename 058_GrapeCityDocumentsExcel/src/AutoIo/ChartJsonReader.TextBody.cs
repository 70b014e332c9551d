/*
 * Turns chart and text-body JSON into model objects by recursive descent over a Newtonsoft
 * JsonReader, with one Read/Populate pair per JSON object kind. Each Read method checks that the
 * reader sits on a StartObject, creates an empty model, steps inside and calls its Populate
 * method. Populate walks the properties up to the matching EndObject, sends each known key to the
 * Read method for the nested kind, and passes unknown keys or non-object values to the
 * UnknownValueHandler. All methods share one forward-only reader, so every call must leave it on
 * the last token it consumed; the depth saved before and checked after each object enforces this.
 */
using System;
using System.Linq;
using System.IO;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)
    partial class ChartJsonReader
    {
        #region ctStrRef SjsCtStrRef

        /// <summary>
        /// Reads an SjsCtStrRef object into a Series. Key "f" goes to SeriesShape, "strCache" goes
        /// to SeriesData through ReadStrData, and "extLst" goes to SeriesExtensions through
        /// ReadExtensionEntryList. When the current value is not an object, the method returns null
        /// rather than an empty Series, after handing the value to the handler.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.Series ReadStrRef(JsonReader reader, UnknownValueHandler handler)
        {
            #region Check if input is object or null
            // A reader that has not been read yet reports JsonToken.None, and one Read moves it
            // onto the first token. This lets the method accept a fresh reader as well as one a
            // caller has already positioned. The return value of this Read is ignored: on empty
            // input the token stays None and drops into the non-object branch below.
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            // A number, string, array or missing token where an object is expected goes to the
            // handler with the StartObject marker as the expected shape. The handler decides how
            // to report or skip it, and the caller gets null.
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtStrRef", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            #endregion
            // The model exists before any key is read. An empty object {} therefore yields a
            // Series with every property at its default value, which is different from the null
            // returned for a non-object.
            GrapeCity.Documents.Excel.AutoIo.Chart.Series result = new GrapeCity.Documents.Excel.AutoIo.Chart.Series();

            #region Read Elements
            // Depth is recorded while the reader is on StartObject. In Json.NET the matching
            // EndObject reports the same depth; for example, a top-level object has depth 0 at
            // both braces and depth 1 for its properties. A nested reader that consumes too many
            // or too few tokens leaves the reader at another depth, and the check below throws.
            int depth = reader.Depth;
            // Moves from StartObject to the first token inside it. That token is a PropertyName,
            // or EndObject for {}, and it is the token PopulateStrRef expects to start on. A false
            // result means the stream ended right after the opening brace.
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateStrRef(reader, result, handler);
            // PopulateStrRef's loop also stops when Read returns false, without seeing EndObject.
            // In that case control comes back here, and this comparison is the only remaining
            // check on where the reader stopped.
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            #endregion

            // The reader is left on this object's EndObject, so the caller's next Read moves to
            // whatever follows the object.
            return result;
        }

        /// <summary>
        /// Loops over the tokens of one object, starting on the token after StartObject and
        /// returning on that object's EndObject. Each recognised key is followed by one Read to
        /// reach its value. That value is either stored as null or passed to a nested reader that
        /// consumes it completely, so the do-while's Read lands on the next PropertyName or on
        /// EndObject.
        /// </summary>
        private static void PopulateStrRef(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.Series target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        // The cast holds because Json.NET puts the property name string in Value
                        // whenever TokenType is PropertyName.
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // "f" is read by ReadByRefString into SeriesShape. ReadByRefString
                            // receives the reader already on the value token, whatever its JSON
                            // kind.
                            case "f":
                                #region Deserialize Element
                                // Steps from the property name to its value. A false result means
                                // the file ends between a key and its value.
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // An explicit JSON null is stored directly as null, and no nested
                                // reader is called.
                                if (reader.TokenType == JsonToken.Null)
                                    target.SeriesShape = null;
                                else
                                    target.SeriesShape = ChartJsonReader.ReadByRefString(reader, handler);
                                #endregion
                                break;
                            // "strCache" holds the cached string data. It is read by ReadStrData,
                            // which expects an object.
                            case "strCache":
                                #region Deserialize Element
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                // Null is handled here rather than in ReadStrData. ReadStrData
                                // would send a Null token to SkipUnknownValue as an unexpected
                                // non-object before returning the same null. A scalar such as
                                // "strCache": 5 still takes that route and leaves SeriesData null.
                                if (reader.TokenType == JsonToken.Null)
                                    target.SeriesData = null;
                                else
                                    target.SeriesData = ChartJsonReader.ReadStrData(reader, handler);
                                #endregion
                                break;
                            // "extLst" goes to ReadExtensionEntryList, which expects an object
                            // carrying an "ext" key. PopulateStrData uses the same reader for its
                            // own "extLst".
                            case "extLst":
                                #region Deserialize Element
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.SeriesExtensions = null;
                                else
                                    target.SeriesExtensions = ChartJsonReader.ReadExtensionEntryList(reader, handler);
                                #endregion
                                break;
                            // Unknown keys go to the handler together with the schema name
                            // SjsCtStrRef, which tells it where the key appeared. To keep the loop
                            // aligned, the handler must leave the reader on the last token of the
                            // skipped value. Otherwise the next Read lands inside that value and
                            // the default branch below throws.
                            default:
                                handler.SkipUnknownProperty("SjsCtStrRef", propertyName, reader);
                                break;
                        }
                        break;
                    // EndObject at this level ends the object. The reader stays on it so the
                    // caller's depth comparison sees the closing token.
                    case JsonToken.EndObject:
                        return;
                    // Any token other than a property name or the closing brace means the reader
                    // is out of step with the object's structure. For example, a bare value
                    // appears here if some earlier step left a value unread.
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        #endregion

        #region ctStrVal SjsCtStrVal

        /// <summary>
        /// Reads an SjsCtStrVal object into a DataPoint. Key "idx" is stored in Value through
        /// ReadIntegerValue, and key "v" is stored in PointShape through ReadByRefString. It
        /// follows the same entry rules as ReadStrRef: a non-object gives null after the handler
        /// sees it, and {} gives an empty DataPoint.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.DataPoint ReadStrVal(JsonReader reader, UnknownValueHandler handler)
        {
            #region Check if input is object or null
            // The fresh-reader step shared by every Read method in this class: a reader still on
            // None is advanced once before the object check.
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtStrVal", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            #endregion
            GrapeCity.Documents.Excel.AutoIo.Chart.DataPoint result = new GrapeCity.Documents.Excel.AutoIo.Chart.DataPoint();

            #region Read Elements
            // Example with the top-level input {"idx": null}. The tokens are StartObject at depth
            // 0, PropertyName "idx" at depth 1, Null at depth 1 and EndObject at depth 0.
            // PopulateStrVal stores null in Value and returns on EndObject, and the depth of 0
            // matches the saved 0.
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // Called with the reader on the first token inside the braces, not on StartObject.
            // Calling it on StartObject would hit the default branch and throw.
            PopulateStrVal(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            #endregion

            return result;
        }

        /// <summary>
        /// Fills a DataPoint from the properties of one SjsCtStrVal object and stops on its
        /// EndObject. When a key appears twice, the later value overwrites the earlier one, because
        /// each case simply assigns.
        /// </summary>
        private static void PopulateStrVal(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.DataPoint target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // "idx" fills Value, not a separate index member. ReadIntegerValue
                            // receives the value token as is.
                            case "idx":
                                #region Deserialize Element
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Value = null;
                                else
                                    target.Value = ChartJsonReader.ReadIntegerValue(reader, handler);
                                #endregion
                                break;
                            // "v" holds the point's text and is stored in PointShape through
                            // ReadByRefString.
                            case "v":
                                #region Deserialize Element
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.PointShape = null;
                                else
                                    target.PointShape = ChartJsonReader.ReadByRefString(reader, handler);
                                #endregion
                                break;
                            // Any other key is skipped through the handler under the SjsCtStrVal
                            // name. The same alignment rule applies: the handler must leave the
                            // reader on the value's last token.
                            default:
                                handler.SkipUnknownProperty("SjsCtStrVal", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        #endregion

        #region ctStrData SjsCtStrData

        /// <summary>
        /// Reads an SjsCtStrData object into a SeriesDataModel. ReadStrRef reaches it through the
        /// "strCache" key. It calls ReadUnsignedIntValue for "ptCount", ReadStringValueOrArray for
        /// "pt" and ReadExtensionEntryList for "extLst".
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.SeriesDataModel ReadStrData(JsonReader reader, UnknownValueHandler handler)
        {
            #region Check if input is object or null
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtStrData", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            #endregion
            GrapeCity.Documents.Excel.AutoIo.Chart.SeriesDataModel result = new GrapeCity.Documents.Excel.AutoIo.Chart.SeriesDataModel();

            #region Read Elements
            // The depth saved here covers all three nested readers. If any of them stops early or
            // overruns, the check after PopulateStrData fails even when the error happened deep
            // inside the value.
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateStrData(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            #endregion

            return result;
        }

        private static void PopulateStrData(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesDataModel target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // "ptCount" is a nested object, not a bare number.
                            // ReadUnsignedIntValue requires StartObject and reads its "val" key.
                            // So {"ptCount": {"val": 3}} passes the token 3 to ReadIntegerValue,
                            // while {"ptCount": 3} goes to the handler and leaves Values null.
                            case "ptCount":
                                #region Deserialize Element
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Values = null;
                                else
                                    target.Values = ReadUnsignedIntValue(reader, handler);
                                #endregion
                                break;
                            // "pt" is stored in DataPoints. ReadStringValueOrArray receives the
                            // value token whatever its kind, and only an explicit null is
                            // intercepted before the call.
                            case "pt":
                                #region Deserialize Element
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.DataPoints = null;
                                else
                                    target.DataPoints = ChartJsonReader.ReadStringValueOrArray(reader, handler);
                                #endregion
                                break;
                            // "extLst" is read by the same ReadExtensionEntryList used by
                            // ReadStrRef, and the result goes to Extensions.
                            case "extLst":
                                #region Deserialize Element
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Extensions = null;
                                else
                                    target.Extensions = ChartJsonReader.ReadExtensionEntryList(reader, handler);
                                #endregion
                                break;
                            // Keys outside ptCount, pt and extLst are skipped under the
                            // SjsCtStrData name.
                            default:
                                handler.SkipUnknownProperty("SjsCtStrData", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        #endregion

        #region ctUnsignedInt SjsCtUnsignedInt

        /// <summary>
        /// Reads the SjsCtUnsignedInt wrapper object into a SeriesValues. Its only recognised key
        /// is "val", and the number sits inside that key rather than being the whole value.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.SeriesValues ReadUnsignedIntValue(JsonReader reader, UnknownValueHandler handler)
        {
            #region Check if input is object or null
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtUnsignedInt", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            #endregion
            GrapeCity.Documents.Excel.AutoIo.Chart.SeriesValues result = new GrapeCity.Documents.Excel.AutoIo.Chart.SeriesValues();

            #region Read Elements
            // As in the other readers, the reader must be back at this depth on the wrapper's
            // EndObject once "val" and any unknown keys have been consumed.
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateUnsignedIntValue(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            #endregion

            return result;
        }

        /// <summary>
        /// Uses an if instead of a switch because only one key is known. Every other key goes to
        /// the handler under the SjsCtUnsignedInt name.
        /// </summary>
        private static void PopulateUnsignedIntValue(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesValues target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        if (propertyName == "val")
                        {
                            #region Deserialize Element
                            // Advances from "val" to its value. A truncated stream at this point
                            // raises the truncation error rather than leaving Data unset.
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // A null "val" sets Data to null. Any other token, including a string
                            // or an object, is passed to ReadIntegerValue as is.
                            if (reader.TokenType == JsonToken.Null)
                                target.Data = null;
                            else
                                target.Data = ChartJsonReader.ReadIntegerValue(reader, handler);
                            #endregion
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsCtUnsignedInt", propertyName, reader);
                        }
                        break;
                    // Returning here, rather than after the loop, is what leaves the reader on the
                    // wrapper's closing brace for the depth check in ReadUnsignedIntValue.
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        #endregion

        #region ctExtension SjsCtExtension

        /// <summary>
        /// Reads one SjsCtExtension object into a DataLabel. The "uri" key is a scalar attribute
        /// stored in Text. The keys "dataDisplayOptions16", "showDataLabelsRange" and
        /// "datalabelsRange" are nested values read into LabelShape, LabelCaption and LabelFormat.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.DataLabel ReadExtensionEntry(JsonReader reader, UnknownValueHandler handler)
        {
            #region Check if input is object or null
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtExtension", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            #endregion
            GrapeCity.Documents.Excel.AutoIo.Chart.DataLabel result = new GrapeCity.Documents.Excel.AutoIo.Chart.DataLabel();

            #region Read Elements
            // The saved depth guards all three nested readers as well as the scalar "uri" branch.
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateExtensionEntry(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            #endregion

            return result;
        }

        private static void PopulateExtensionEntry(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.DataLabel target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // "uri" is handled as an attribute: the value is expected to be a
                            // scalar token, not an object. It is converted to text here instead of
                            // being passed to a nested reader.
                            case "uri":
                                #region Deserialize Attribute
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Text = null;
                                else
                                {
                                    // An object or array where a scalar is expected is skipped
                                    // through the handler, and Text keeps whatever value it had.
                                    // This break leaves only the inner switch, so control
                                    // continues at the outer break and then the loop's Read, as it
                                    // does for any other key.
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsCtExtension", propertyName, reader);
                                        break;
                                    }
                                    // Convert.ToString turns the scalar Json.NET parsed into text.
                                    // For example, JSON true becomes "True", and a JSON string is
                                    // returned unchanged.
                                    var value = System.Convert.ToString(reader.Value);
                                    {
                                        // The stored value is the output of the shared
                                        // ValueConverter instance parameterised with
                                        // XmlEntityEscaper, not the raw string from the JSON.
                                        target.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(value);
                                    }
                                }
                                #endregion
                                break;
                            // The value goes to ReadDataDisplayOptions16, which expects an object
                            // holding a "dispNaAsBlank" key. Anything else ends up as a null
                            // LabelShape after the handler sees it.
                            case "dataDisplayOptions16":
                                #region Deserialize Element
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.LabelShape = null;
                                else
                                    target.LabelShape = ChartJsonReader.ReadDataDisplayOptions16(reader, handler);
                                #endregion
                                break;
                            // "showDataLabelsRange" is read by ReadTextLanguageValue, and its
                            // result is stored in LabelCaption.
                            case "showDataLabelsRange":
                                #region Deserialize Element
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.LabelCaption = null;
                                else
                                    target.LabelCaption = ChartJsonReader.ReadTextLanguageValue(reader, handler);
                                #endregion
                                break;
                            // "datalabelsRange" is read by ReadDataLabelsRange into LabelFormat.
                            // Note that the key's casing differs from "showDataLabelsRange", and
                            // keys are matched case-sensitively by the switch.
                            case "datalabelsRange":
                                #region Deserialize Element
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.LabelFormat = null;
                                else
                                    target.LabelFormat = ChartJsonReader.ReadDataLabelsRange(reader, handler);
                                #endregion
                                break;
                            // Unrecognised extension keys are skipped under the SjsCtExtension
                            // name, and the DataLabel keeps the fields read so far.
                            default:
                                handler.SkipUnknownProperty("SjsCtExtension", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        #endregion

        #region dataDisplayOptions16CT SjsDataDisplayOptions16

        /// <summary>
        /// Reads an SjsDataDisplayOptions16 object into a DataLabelShape. Its single key,
        /// "dispNaAsBlank", is read by DrawingJsonReader2.ReadBooleanElement, a reader in another
        /// class that shares the same JsonReader and handler. That reader must also leave the
        /// reader on the value's last token.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.DataLabelShape ReadDataDisplayOptions16(JsonReader reader, UnknownValueHandler handler)
        {
            #region Check if input is object or null
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsDataDisplayOptions16", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            #endregion
            GrapeCity.Documents.Excel.AutoIo.Chart.DataLabelShape result = new GrapeCity.Documents.Excel.AutoIo.Chart.DataLabelShape();

            #region Read Elements
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateDataDisplayOptions16(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            #endregion

            return result;
        }

        /// <summary>
        /// Takes tokens from inside the options object until its EndObject and stores only
        /// "dispNaAsBlank". Any other key is left to the handler.
        /// </summary>
        private static void PopulateDataDisplayOptions16(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.DataLabelShape target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        if (propertyName == "dispNaAsBlank")
                        {
                            #region Deserialize Element
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // A null value sets Shape to null. Otherwise the boolean reader
                            // decides how to interpret the token, and its result is stored in
                            // Shape.
                            if (reader.TokenType == JsonToken.Null)
                                target.Shape = null;
                            else
                                target.Shape = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                            #endregion
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsDataDisplayOptions16", propertyName, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        #endregion

        #region ctExtensionList SjsCtExtensionList

        /// <summary>
        /// Reads an SjsCtExtensionList object into an ExtensionList. The entries sit under the
        /// "ext" key, so the expected JSON shape is an object wrapping them, {"ext": ...}, not a
        /// bare array. A bare array here goes to the handler and gives null.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.ExtensionList ReadExtensionEntryList(JsonReader reader, UnknownValueHandler handler)
        {
            #region Check if input is object or null
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtExtensionList", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            #endregion
            GrapeCity.Documents.Excel.AutoIo.Chart.ExtensionList result = new GrapeCity.Documents.Excel.AutoIo.Chart.ExtensionList();

            #region Read Elements
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateExtensionEntryList(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            #endregion

            return result;
        }

        /// <summary>
        /// Walks the list object's keys. It only acts on "ext" and returns on the list's EndObject.
        /// </summary>
        private static void PopulateExtensionEntryList(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ExtensionList target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // The "ext" value goes to ReadExtensionOrArray whatever its kind, and the
                        // result is stored in Items.
                        if (propertyName == "ext")
                        {
                            #region Deserialize Element
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // A null "ext" clears Items. A second "ext" key in the same object
                            // replaces the first result rather than adding to it.
                            if (reader.TokenType == JsonToken.Null)
                                target.Items = null;
                            else
                                target.Items = ChartJsonReader.ReadExtensionOrArray(reader, handler);
                            #endregion
                        }
                        else
                        {
                            handler.SkipUnknownProperty("SjsCtExtensionList", propertyName, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        #endregion

        #region pPr PPrProperty

        /// <summary>
        /// Reads a PPrProperty wrapper: an object whose only recognised key, "pPr", holds paragraph
        /// properties. They are stored in the Outline slot of a ShapeOutlineHolder. The same key
        /// and nested reader also appear in SjsTextParagraphContent, which fills a different model.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.ShapeOutlineHolder ReadPPrProperty(JsonReader reader, UnknownValueHandler handler)
        {
            #region Check if input is object or null
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("PPrProperty", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            #endregion
            GrapeCity.Documents.Excel.AutoIo.Chart.ShapeOutlineHolder result = new GrapeCity.Documents.Excel.AutoIo.Chart.ShapeOutlineHolder();

            #region Read Elements
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulatePPrProperty(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            #endregion

            return result;
        }

        private static void PopulatePPrProperty(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ShapeOutlineHolder target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // "pPr" is read by ReadTextParagraphProperties, the same reader
                        // PopulateTextParagraphContent uses for its own "pPr".
                        if (propertyName == "pPr")
                        {
                            #region Deserialize Element
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                                target.Outline = null;
                            else
                                target.Outline = ReadTextParagraphProperties(reader, handler);
                            #endregion
                        }
                        else
                        {
                            handler.SkipUnknownProperty("PPrProperty", propertyName, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        #endregion

        #region r RProperty

        /// <summary>
        /// Reads an RProperty wrapper, whose single key "r" holds one text run. The run is stored
        /// in the Fill slot of a ShapeFillHolder.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.ShapeFillHolder ReadRProperty(JsonReader reader, UnknownValueHandler handler)
        {
            #region Check if input is object or null
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("RProperty", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            #endregion
            GrapeCity.Documents.Excel.AutoIo.Chart.ShapeFillHolder result = new GrapeCity.Documents.Excel.AutoIo.Chart.ShapeFillHolder();

            #region Read Elements
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateRProperty(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            #endregion

            return result;
        }

        private static void PopulateRProperty(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ShapeFillHolder target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // "r" goes to ReadTextRun with the reader on the value token. A null
                        // clears Fill, and any other key goes to the handler.
                        if (propertyName == "r")
                        {
                            #region Deserialize Element
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                                target.Fill = null;
                            else
                                target.Fill = ReadTextRun(reader, handler);
                            #endregion
                        }
                        else
                        {
                            handler.SkipUnknownProperty("RProperty", propertyName, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        #endregion

        #region br BrProperty

        /// <summary>
        /// Reads a BrProperty wrapper, whose single key "br" holds a line break. The break is read
        /// by ReadTextLineBreak and stored in the Effect slot of a ShapeEffectHolder.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.ShapeEffectHolder ReadBrProperty(JsonReader reader, UnknownValueHandler handler)
        {
            #region Check if input is object or null
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("BrProperty", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            #endregion
            GrapeCity.Documents.Excel.AutoIo.Chart.ShapeEffectHolder result = new GrapeCity.Documents.Excel.AutoIo.Chart.ShapeEffectHolder();

            #region Read Elements
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateBrProperty(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            #endregion

            return result;
        }

        private static void PopulateBrProperty(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ShapeEffectHolder target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        if (propertyName == "br")
                        {
                            #region Deserialize Element
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            // A null "br" leaves the holder with a null Effect, but the holder
                            // itself is still returned, not null.
                            if (reader.TokenType == JsonToken.Null)
                                target.Effect = null;
                            else
                                target.Effect = ReadTextLineBreak(reader, handler);
                            #endregion
                        }
                        else
                        {
                            handler.SkipUnknownProperty("BrProperty", propertyName, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        #endregion

        #region fld FldProperty

        /// <summary>
        /// Reads an FldProperty wrapper, whose single key "fld" holds a text field. The field is
        /// read by ReadTextField into the TextFormat slot of a ShapeTextFormatHolder.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.ShapeTextFormatHolder ReadFldProperty(JsonReader reader, UnknownValueHandler handler)
        {
            #region Check if input is object or null
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("FldProperty", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            #endregion
            GrapeCity.Documents.Excel.AutoIo.Chart.ShapeTextFormatHolder result = new GrapeCity.Documents.Excel.AutoIo.Chart.ShapeTextFormatHolder();

            #region Read Elements
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateFldProperty(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            #endregion

            return result;
        }

        private static void PopulateFldProperty(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ShapeTextFormatHolder target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // Only the exact key "fld" is read. Any other key, including different
                        // casing, goes to the handler under the FldProperty name.
                        if (propertyName == "fld")
                        {
                            #region Deserialize Element
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                                target.TextFormat = null;
                            else
                                target.TextFormat = ReadTextField(reader, handler);
                            #endregion
                        }
                        else
                        {
                            handler.SkipUnknownProperty("FldProperty", propertyName, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        #endregion

        #region endParaRPr EndParaRPrProperty

        /// <summary>
        /// Reads an EndParaRPrProperty wrapper, whose single key "endParaRPr" holds character
        /// properties. They are read by ReadTextCharacterProperties and stored in the TextBody slot
        /// of a ShapeTextBodyHolder.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Chart.ShapeTextBodyHolder ReadEndParaRPrProperty(JsonReader reader, UnknownValueHandler handler)
        {
            #region Check if input is object or null
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("EndParaRPrProperty", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            #endregion
            GrapeCity.Documents.Excel.AutoIo.Chart.ShapeTextBodyHolder result = new GrapeCity.Documents.Excel.AutoIo.Chart.ShapeTextBodyHolder();

            #region Read Elements
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateEndParaRPrProperty(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            #endregion

            return result;
        }

        private static void PopulateEndParaRPrProperty(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Chart.ShapeTextBodyHolder target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        // Like the other four wrappers, this one accepts exactly one meaningful
                        // key. The object {"endParaRPr": null} therefore produces a holder with
                        // TextBody null.
                        if (propertyName == "endParaRPr")
                        {
                            #region Deserialize Element
                            if (!reader.Read())
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            if (reader.TokenType == JsonToken.Null)
                                target.TextBody = null;
                            else
                                target.TextBody = ReadTextCharacterProperties(reader, handler);
                            #endregion
                        }
                        else
                        {
                            handler.SkipUnknownProperty("EndParaRPrProperty", propertyName, reader);
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        #endregion

        #region SjsTextParagraphContent

        /// <summary>
        /// Reads one SjsTextParagraphContent object into a FillSettings. It accepts any mix of the
        /// keys pPr, r, br, fld and endParaRPr, and each key fills its own slot: Primary, Gradient,
        /// Pattern, Texture and Solid. For example, {"r": {...}, "br": null} sets Gradient from the
        /// run and Pattern to null, and leaves the other three at their defaults. The method is
        /// internal, so other readers in the assembly can call it.
        /// </summary>
        internal static GrapeCity.Documents.Excel.AutoIo.Drawing.FillSettings ReadTextParagraphContent(JsonReader reader, UnknownValueHandler handler)
        {
            #region Check if input is object or null
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsTextParagraphContent", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            #endregion
            GrapeCity.Documents.Excel.AutoIo.Drawing.FillSettings result = new GrapeCity.Documents.Excel.AutoIo.Drawing.FillSettings();

            #region Read Elements
            // The depth check after population covers all five nested readers. Whichever of them
            // is misaligned, the failure shows up here as the unexpected-position error.
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateTextParagraphContent(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            #endregion

            return result;
        }

        /// <summary>
        /// Dispatches each content key to the same nested reader the single-key wrappers above use.
        /// Keys may come in any order, and a repeated key overwrites its slot.
        /// </summary>
        private static void PopulateTextParagraphContent(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.FillSettings target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // Paragraph properties go to Primary.
                            case "pPr":
                                #region Deserialize Element
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Primary = null;
                                else
                                    target.Primary = ChartJsonReader.ReadTextParagraphProperties(reader, handler);
                                #endregion
                                break;
                            // A text run goes to Gradient.
                            case "r":
                                #region Deserialize Element
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Gradient = null;
                                else
                                    target.Gradient = ChartJsonReader.ReadTextRun(reader, handler);
                                #endregion
                                break;
                            // A line break goes to Pattern.
                            case "br":
                                #region Deserialize Element
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Pattern = null;
                                else
                                    target.Pattern = ChartJsonReader.ReadTextLineBreak(reader, handler);
                                #endregion
                                break;
                            // A text field goes to Texture.
                            case "fld":
                                #region Deserialize Element
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Texture = null;
                                else
                                    target.Texture = ChartJsonReader.ReadTextField(reader, handler);
                                #endregion
                                break;
                            // End-of-paragraph character properties go to Solid.
                            case "endParaRPr":
                                #region Deserialize Element
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Solid = null;
                                else
                                    target.Solid = ChartJsonReader.ReadTextCharacterProperties(reader, handler);
                                #endregion
                                break;
                            // Keys other than the five content kinds are skipped under the
                            // SjsTextParagraphContent name.
                            default:
                                handler.SkipUnknownProperty("SjsTextParagraphContent", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        #endregion

        #region ctTextParagraph SjsCtTextParagraph

        /// <summary>
        /// Reads an SjsCtTextParagraph object into a StyleGroup. The "n_" attribute becomes Name,
        /// and the "c_" element becomes Fills through ReadTextParagraphContentList. This method is
        /// internal, so it can be called from outside this class.
        /// </summary>
        internal static GrapeCity.Documents.Excel.AutoIo.Drawing.StyleGroup ReadTextParagraph(JsonReader reader, UnknownValueHandler handler)
        {
            #region Check if input is object or null
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtTextParagraph", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            #endregion
            GrapeCity.Documents.Excel.AutoIo.Drawing.StyleGroup result = new GrapeCity.Documents.Excel.AutoIo.Drawing.StyleGroup();

            #region Read Elements
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateTextParagraph(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            #endregion

            return result;
        }

        private static void PopulateTextParagraph(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.StyleGroup target, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // "n_" is a scalar attribute handled the same way as "uri" in
                            // PopulateExtensionEntry: converted with Convert.ToString and then
                            // passed through the XmlEntityEscaper converter.
                            case "n_":
                                #region Deserialize Attribute
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Name = null;
                                else
                                {
                                    // An object or array under "n_" is skipped through the handler
                                    // and Name is left unchanged. The break exits only the inner
                                    // switch before the outer break.
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
                                    {
                                        handler.SkipUnknownValue("SjsCtTextParagraph", propertyName, reader);
                                        break;
                                    }
                                    var value = System.Convert.ToString(reader.Value);
                                    {
                                        target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(value);
                                    }
                                }
                                #endregion
                                break;
                            // "c_" is handed to ReadTextParagraphContentList. It receives the
                            // value token whatever its kind, and its result is stored in Fills.
                            case "c_":
                                #region Deserialize Element
                                if (!reader.Read())
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                if (reader.TokenType == JsonToken.Null)
                                    target.Fills = null;
                                else
                                    target.Fills = ChartJsonReader.ReadTextParagraphContentList(reader, handler);
                                #endregion
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsCtTextParagraph", propertyName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        #endregion

        #region ctTextBody SjsCtTextBody

        /// <summary>
        /// Reads an SjsCtTextBody object into a DocumentStyles. It uses the same entry protocol as
        /// every other reader here: advance a fresh reader, return null for a non-object after the
        /// handler sees it, and otherwise create the model and populate it from inside the braces.
        /// It is internal and serves as the text-body entry point for callers in the assembly.
        /// </summary>
        internal static GrapeCity.Documents.Excel.AutoIo.Drawing.DocumentStyles ReadTextBody2(JsonReader reader, UnknownValueHandler handler)
        {
            #region Check if input is object or null
            if (reader.TokenType == JsonToken.None)
                reader.Read();
            if (reader.TokenType != JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtTextBody", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            #endregion
            GrapeCity.Documents.Excel.AutoIo.Drawing.DocumentStyles result = new GrapeCity.Documents.Excel.AutoIo.Drawing.DocumentStyles();

            #region Read Elements
            // This depth is compared after PopulateTextBody returns, so the whole text body, with
            // its paragraphs and runs, must be consumed exactly up to the closing brace.
            int depth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // PopulateTextBody must return while on this object's EndObject, as the other Populate
            // methods do, or the depth check below throws.
            PopulateTextBody(reader, result, handler);
            if (reader.Depth != depth)
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            #endregion

            return result;
        }
        #endregion

    }
}
