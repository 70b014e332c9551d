/*
 * Turns JSON objects read from a Newtonsoft JsonReader into drawing model objects for duotone and
 * bi-level effects, gradient fills, extensions, line dashes, joins and ends, preset geometry and
 * geometry guides. Each JSON object type has a Read method and a Populate method. Read moves past
 * an optional property name, requires a StartObject token, creates the target, steps inside, lets
 * Populate fill it, then checks that the reader finished on the matching EndObject by comparing
 * depths. Populate loops over property names, assigns known keys either as converted text or
 * through nested Read calls, and hands unknown keys and unusable values to the
 * UnknownValueHandler. The handler also builds the exceptions thrown for truncated or misplaced
 * input. The reader's position is the only state passed between calls, so every step must leave it
 * where the next one expects it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;


namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class DrawingJsonReader
    {
        
        /// <summary>
        /// Entry point for one duotone JSON object. It accepts the reader either on the property
        /// name that owns the object or on its StartObject token. It returns a filled TabStopList,
        /// or null when the value is not an object. On success the reader is left on the object's
        /// EndObject, so a caller's property loop can advance past it with a single Read.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.TabStopList ReadDuotoneObject(JsonReader reader, UnknownValueHandler handler) {
            GrapeCity.Documents.Excel.AutoIo.Drawing.TabStopList result = default(GrapeCity.Documents.Excel.AutoIo.Drawing.TabStopList);
            // Callers that dispatch on a property name may pass the reader still on that name, and
            // one Read moves it to the value. The result of this Read is not checked. If the input
            // ends here, whatever token remains is not StartObject, so the skip path below handles
            // it.
            if (reader.TokenType == JsonToken.PropertyName) {
                reader.Read();
            }
            // A scalar or array in place of the object is not treated as an error. The handler is
            // given the value under the SjsDuotoneObject label and null is returned, so a property
            // read through this method ends up null, the same as for an explicit JSON null.
            if (reader.TokenType != JsonToken.StartObject) {
                handler.SkipUnknownValue("SjsDuotoneObject", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            result = new GrapeCity.Documents.Excel.AutoIo.Drawing.TabStopList();
            // This is the depth of the StartObject token. Json.NET reports the matching EndObject
            // at the same depth, and the check after Populate relies on that.
            int depth = reader.Depth;
            // Steps onto the first token inside the object, which Populate expects to be a
            // property name, or the EndObject for an empty {}.
            if (reader.Read() == false) {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateDuotoneObject(reader, result, handler);
            // If Populate returned anywhere other than this object's own EndObject, the depth
            // differs and reading fails instead of handing back a half-read object.
            if (reader.Depth != depth) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        
        /// <summary>
        /// Walks the properties of a duotone object, starting on the first token after StartObject.
        /// Only the c_ key is read; its value goes to Stops through ReadColorChoices, and every
        /// other key is passed to the handler to be skipped. Each branch must leave the reader on
        /// the last token of the value it handled, so that the Read in the while condition lands on
        /// the next property name or on the closing brace.
        /// </summary>
        private static void PopulateDuotoneObject(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.TabStopList target, UnknownValueHandler handler) {
                do {
                    switch (reader.TokenType) {
                        case JsonToken.PropertyName:
                            string propertyName = (string)reader.Value;
                            if ((propertyName == "c_")) {
                                // A value must follow every key. A failed Read here means the
                                // input ended between a key and its value.
                                if ((reader.Read() == false)) {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // A JSON null is stored as null without calling ReadColorChoices.
                                // If c_ appears more than once, the last occurrence wins because
                                // each one overwrites Stops.
                                if ((reader.TokenType == JsonToken.Null)) {
                                    target.Stops = null;
                                }
                                else {
                                    target.Stops = ReadColorChoices(reader, handler);
                                }
                            }
                            else {
                                // Unknown keys are tolerated rather than rejected. The type label
                                // lets the handler know which object the key appeared in.
                                handler.SkipUnknownProperty("SjsDuotoneObject", propertyName, reader);
                            }
                            break;
                        case JsonToken.EndObject:
                            return ;
                        default:
                            // Any token other than a property name or the closing brace means the
                            // reader is out of step with the object's structure, so reading stops
                            // with an exception instead of guessing.
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                }
                while ((reader.Read() != false));
            }
        
        /// <summary>
        /// Uses the same entry contract as ReadDuotoneObject, but for the bi-level effect object,
        /// and produces a FontSize. It is declared internal, so code outside this partial class can
        /// read the object directly.
        /// </summary>
        internal static GrapeCity.Documents.Excel.AutoIo.Drawing.FontSize ReadBiLevelEffect(JsonReader reader, UnknownValueHandler handler) {
            GrapeCity.Documents.Excel.AutoIo.Drawing.FontSize result = default(GrapeCity.Documents.Excel.AutoIo.Drawing.FontSize);
            // Advances from the owning property name to its value when the caller has not already
            // done so.
            if (reader.TokenType == JsonToken.PropertyName) {
                reader.Read();
            }
            // Non-object values are consumed by the handler under SjsCtBiLevelEffect, and the
            // method yields null.
            if (reader.TokenType != JsonToken.StartObject) {
                handler.SkipUnknownValue("SjsCtBiLevelEffect", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            result = new GrapeCity.Documents.Excel.AutoIo.Drawing.FontSize();
            // The StartObject depth is recorded so that the closing EndObject can be matched after
            // Populate returns.
            int depth = reader.Depth;
            if (reader.Read() == false) {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateBiLevelEffect(reader, result, handler);
            // The depth must match, which shows that Populate stopped exactly on this object's
            // closing brace.
            if (reader.Depth != depth) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        
        /// <summary>
        /// Reads thresh into Value through ReadPercentageValue and skips other keys under the
        /// SjsCtBiLevelEffect label. For {"thresh": null}, Value becomes null. For {}, Populate
        /// returns at once and Value keeps whatever a new FontSize starts with.
        /// </summary>
        private static void PopulateBiLevelEffect(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.FontSize target, UnknownValueHandler handler) {
                do {
                    switch (reader.TokenType) {
                        case JsonToken.PropertyName:
                            string propertyName = (string)reader.Value;
                            if ((propertyName == "thresh")) {
                                // The value after thresh must exist; running out of input here is
                                // reported as truncation.
                                if ((reader.Read() == false)) {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // An explicit null clears Value rather than passing a Null token
                                // to ReadPercentageValue.
                                if ((reader.TokenType == JsonToken.Null)) {
                                    target.Value = null;
                                }
                                else {
                                    target.Value = ReadPercentageValue(reader, handler);
                                }
                            }
                            else {
                                handler.SkipUnknownProperty("SjsCtBiLevelEffect", propertyName, reader);
                            }
                            break;
                        case JsonToken.EndObject:
                            return ;
                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                }
                while ((reader.Read() != false));
            }
        
        /// <summary>
        /// Builds a SeriesHolder2 from a gradient fill object. The six known keys map onto
        /// properties whose names differ from the keys: flip to Title, rotWithShape to Formula,
        /// gsLst to Values, tileRect to Format, lin to Content and path to Image. It is internal,
        /// with the same reader position contract as the other Read methods.
        /// </summary>
        internal static GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesHolder2 ReadGradientFillProperties(JsonReader reader, UnknownValueHandler handler) {
            GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesHolder2 result = default(GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesHolder2);
            if (reader.TokenType == JsonToken.PropertyName) {
                reader.Read();
            }
            // A gradient fill given as a scalar or array is skipped through the handler, and null
            // is returned.
            if (reader.TokenType != JsonToken.StartObject) {
                handler.SkipUnknownValue("SjsCtGradientFillProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            result = new GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesHolder2();
            // The recorded depth is compared after Populate to confirm that the reader closed this
            // object and not a nested one.
            int depth = reader.Depth;
            if (reader.Read() == false) {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateGradientFillProperties(reader, result, handler);
            if (reader.Depth != depth) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        
        /// <summary>
        /// Dispatches each key with a switch. The flip and rotWithShape keys are converted inline
        /// to text, and the four object-valued keys are delegated to their nested readers. Unlisted
        /// keys go to the handler, so extra keys in the input do not stop the read.
        /// </summary>
        private static void PopulateGradientFillProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesHolder2 target, UnknownValueHandler handler) {
                do {
                    switch (reader.TokenType) {
                        case JsonToken.PropertyName:
                            string propertyName = (string)reader.Value;
                            switch (propertyName) {
                                case "flip" : 
                                    if ((reader.Read() == false)) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    // A JSON null sets Title to null. This differs from an absent
                                    // flip key, which leaves Title as constructed.
                                    if ((reader.TokenType == JsonToken.Null)) {
                                        target.Title = null;
                                    }
                                    else {
                                        // An object or array cannot become a string, so the
                                        // handler is given the whole value. The break leaves the
                                        // property switch before the assignment, so Title keeps
                                        // its previous value.
                                        if (((reader.TokenType == JsonToken.StartObject) 
                                                    || (reader.TokenType == JsonToken.StartArray))) {
                                            handler.SkipUnknownValue("SjsCtGradientFillProperties", propertyName, reader);
                                            break;
                                        }
                                        // Any scalar is turned into text with Convert.ToString and
                                        // then passed through the XmlEntityEscaper converter. A
                                        // JSON true, for example, becomes "True" before
                                        // conversion, and a floating-point number is formatted
                                        // with the current culture.
                                        target.Title = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                    }
                                    break;
                                case "rotWithShape" : 
                                    if ((reader.Read() == false)) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    // A JSON null clears Formula, just as flip clears Title.
                                    if ((reader.TokenType == JsonToken.Null)) {
                                        target.Formula = null;
                                    }
                                    else {
                                        // rotWithShape follows the same text path as flip, so a
                                        // boolean arrives in Formula as text such as "True".
                                        if (((reader.TokenType == JsonToken.StartObject) 
                                                    || (reader.TokenType == JsonToken.StartArray))) {
                                            handler.SkipUnknownValue("SjsCtGradientFillProperties", propertyName, reader);
                                            break;
                                        }
                                        target.Formula = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                    }
                                    break;
                                case "gsLst" : 
                                    // The reader moves from the gsLst key onto its value before
                                    // the null check and delegation.
                                    if ((reader.Read() == false)) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if ((reader.TokenType == JsonToken.Null)) {
                                        target.Values = null;
                                    }
                                    else {
                                        // The gradient stop list is handed to ReadGradientStopList
                                        // with the reader on the value's first token. This method
                                        // and that one must agree that the reader ends on the
                                        // value's last token.
                                        target.Values = ReadGradientStopList(reader, handler);
                                    }
                                    break;
                                case "tileRect" : 
                                    if ((reader.Read() == false)) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    // A null tileRect clears Format without calling
                                    // ReadRelativeRect.
                                    if ((reader.TokenType == JsonToken.Null)) {
                                        target.Format = null;
                                    }
                                    else {
                                        // The rectangle value is read by ReadRelativeRect and
                                        // stored in Format.
                                        target.Format = ReadRelativeRect(reader, handler);
                                    }
                                    break;
                                case "lin" : 
                                    if ((reader.Read() == false)) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if ((reader.TokenType == JsonToken.Null)) {
                                        target.Content = null;
                                    }
                                    else {
                                        // The lin object is parsed by ReadLinearShadeProperties
                                        // into Content.
                                        target.Content = ReadLinearShadeProperties(reader, handler);
                                    }
                                    break;
                                case "path" : 
                                    if ((reader.Read() == false)) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if ((reader.TokenType == JsonToken.Null)) {
                                        target.Image = null;
                                    }
                                    else {
                                        // The path object is parsed by ReadPathShadeProperties
                                        // into Image. Nothing here stops both lin and path from
                                        // being present; each fills its own property
                                        // independently.
                                        target.Image = ReadPathShadeProperties(reader, handler);
                                    }
                                    break;
                                default:
                                    // Keys outside the six above are reported to the handler under
                                    // SjsCtGradientFillProperties.
                                    handler.SkipUnknownProperty("SjsCtGradientFillProperties", propertyName, reader);
                                    break;
                            }
                            // This break leaves the outer token switch. The breaks inside the key
                            // cases only leave the inner property switch.
                            break;
                        case JsonToken.EndObject:
                            return ;
                        default:
                            // Tokens other than property names and the closing brace are rejected
                            // here, in the same way as in every other Populate loop in this class.
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                }
                while ((reader.Read() != false));
            }
        
        /// <summary>
        /// Reads one extension object into an OptionItem. The uri key goes to Name as text,
        /// cameraTool goes to Value through ReadExtCameraTool, and compatExt goes to Detail through
        /// ReadExtCompatExt. It is internal and follows the shared Read contract: the reader may
        /// start on the owning name or on StartObject, and it ends on EndObject.
        /// </summary>
        internal static GrapeCity.Documents.Excel.AutoIo.Drawing.OptionItem ReadOfficeArtExtension(JsonReader reader, UnknownValueHandler handler) {
            GrapeCity.Documents.Excel.AutoIo.Drawing.OptionItem result = default(GrapeCity.Documents.Excel.AutoIo.Drawing.OptionItem);
            if (reader.TokenType == JsonToken.PropertyName) {
                reader.Read();
            }
            // A non-object extension is skipped through the handler under SjsCtOfficeArtExtension,
            // and null is returned.
            if (reader.TokenType != JsonToken.StartObject) {
                handler.SkipUnknownValue("SjsCtOfficeArtExtension", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            result = new GrapeCity.Documents.Excel.AutoIo.Drawing.OptionItem();
            int depth = reader.Depth;
            // Moves inside the object so that Populate starts on the first key or on an immediate
            // EndObject.
            if (reader.Read() == false) {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateOfficeArtExtension(reader, result, handler);
            // Confirms that the reader came back to the StartObject depth, which means it rests on
            // this extension's closing brace.
            if (reader.Depth != depth) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        
        /// <summary>
        /// Fills an OptionItem from an extension object. It has one string key and two
        /// nested-object keys, and any other key is skipped through the handler. Repeated keys
        /// overwrite earlier ones.
        /// </summary>
        private static void PopulateOfficeArtExtension(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.OptionItem target, UnknownValueHandler handler) {
                do {
                    switch (reader.TokenType) {
                        case JsonToken.PropertyName:
                            string propertyName = (string)reader.Value;
                            switch (propertyName) {
                                case "uri" : 
                                    if ((reader.Read() == false)) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    // A null uri clears Name.
                                    if ((reader.TokenType == JsonToken.Null)) {
                                        target.Name = null;
                                    }
                                    else {
                                        // An object or array given for uri is skipped, and the
                                        // break leaves Name unchanged.
                                        if (((reader.TokenType == JsonToken.StartObject) 
                                                    || (reader.TokenType == JsonToken.StartArray))) {
                                            handler.SkipUnknownValue("SjsCtOfficeArtExtension", propertyName, reader);
                                            break;
                                        }
                                        // A scalar uri is stringified and passed through the
                                        // XmlEntityEscaper converter before it is stored.
                                        target.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                    }
                                    break;
                                case "cameraTool" : 
                                    if ((reader.Read() == false)) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if ((reader.TokenType == JsonToken.Null)) {
                                        target.Value = null;
                                    }
                                    else {
                                        // The cameraTool value is delegated to ReadExtCameraTool,
                                        // and its result is stored in Value.
                                        target.Value = ReadExtCameraTool(reader, handler);
                                    }
                                    break;
                                case "compatExt" : 
                                    if ((reader.Read() == false)) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if ((reader.TokenType == JsonToken.Null)) {
                                        target.Detail = null;
                                    }
                                    else {
                                        // The compatExt value is delegated to ReadExtCompatExt,
                                        // and its result is stored in Detail.
                                        target.Detail = ReadExtCompatExt(reader, handler);
                                    }
                                    break;
                                default:
                                    // Any other key inside an extension is given to the handler
                                    // with the SjsCtOfficeArtExtension label.
                                    handler.SkipUnknownProperty("SjsCtOfficeArtExtension", propertyName, reader);
                                    break;
                            }
                            break;
                        case JsonToken.EndObject:
                            return ;
                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                }
                while ((reader.Read() != false));
            }
        
        /// <summary>
        /// Reads the object that wraps an extension list into an OptionGroup. Only its ext key is
        /// used, and the object's own structure is checked with the same depth comparison as the
        /// other Read methods.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.OptionGroup ReadOfficeArtExtensionList(JsonReader reader, UnknownValueHandler handler) {
            GrapeCity.Documents.Excel.AutoIo.Drawing.OptionGroup result = default(GrapeCity.Documents.Excel.AutoIo.Drawing.OptionGroup);
            if (reader.TokenType == JsonToken.PropertyName) {
                reader.Read();
            }
            // A scalar or array in place of the wrapper object is skipped under
            // SjsEgOfficeArtExtensionList, and the method returns null.
            if (reader.TokenType != JsonToken.StartObject) {
                handler.SkipUnknownValue("SjsEgOfficeArtExtensionList", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            result = new GrapeCity.Documents.Excel.AutoIo.Drawing.OptionGroup();
            int depth = reader.Depth;
            if (reader.Read() == false) {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateOfficeArtExtensionList(reader, result, handler);
            if (reader.Depth != depth) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        
        /// <summary>
        /// Assigns whatever ReadOfficeArtExtensionChoice returns for the ext value to List. Other
        /// keys are skipped.
        /// </summary>
        private static void PopulateOfficeArtExtensionList(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.OptionGroup target, UnknownValueHandler handler) {
                do {
                    switch (reader.TokenType) {
                        case JsonToken.PropertyName:
                            string propertyName = (string)reader.Value;
                            if ((propertyName == "ext")) {
                                if ((reader.Read() == false)) {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // A null ext clears List rather than delegating.
                                if ((reader.TokenType == JsonToken.Null)) {
                                    target.List = null;
                                }
                                else {
                                    // The entire ext value, whatever its shape, is interpreted by
                                    // ReadOfficeArtExtensionChoice.
                                    target.List = ReadOfficeArtExtensionChoice(reader, handler);
                                }
                            }
                            else {
                                handler.SkipUnknownProperty("SjsEgOfficeArtExtensionList", propertyName, reader);
                            }
                            break;
                        case JsonToken.EndObject:
                            return ;
                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                }
                while ((reader.Read() != false));
            }
        
        /// <summary>
        /// Reads a preset line dash object into a ShapeName whose Value holds the val key as text.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeName ReadPresetLineDashProperties(JsonReader reader, UnknownValueHandler handler) {
            GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeName result = default(GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeName);
            if (reader.TokenType == JsonToken.PropertyName) {
                reader.Read();
            }
            // A non-object value is skipped under SjsCtPresetLineDashProperties, and null is
            // returned.
            if (reader.TokenType != JsonToken.StartObject) {
                handler.SkipUnknownValue("SjsCtPresetLineDashProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeName();
            int depth = reader.Depth;
            if (reader.Read() == false) {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulatePresetLineDashProperties(reader, result, handler);
            if (reader.Depth != depth) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        
        /// <summary>
        /// Reads val into Value and skips other keys. Unlike the break form used in some other
        /// methods, an if/else pair keeps an object or array value from reaching the assignment.
        /// Either way, Value is left unchanged for such values.
        /// </summary>
        private static void PopulatePresetLineDashProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeName target, UnknownValueHandler handler) {
                do {
                    switch (reader.TokenType) {
                        case JsonToken.PropertyName:
                            string propertyName = (string)reader.Value;
                            if ((propertyName == "val")) {
                                if ((reader.Read() == false)) {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // A JSON null clears Value.
                                if ((reader.TokenType == JsonToken.Null)) {
                                    target.Value = null;
                                }
                                else {
                                    if (((reader.TokenType == JsonToken.StartObject) 
                                                || (reader.TokenType == JsonToken.StartArray))) {
                                        // An object or array for val cannot be stringified
                                        // meaningfully, so the handler is given the value.
                                        handler.SkipUnknownValue("SjsCtPresetLineDashProperties", propertyName, reader);
                                    }
                                    else {
                                        // A scalar val is converted with Convert.ToString and then
                                        // passed through the XmlEntityEscaper converter.
                                        target.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                    }
                                }
                            }
                            else {
                                handler.SkipUnknownProperty("SjsCtPresetLineDashProperties", propertyName, reader);
                            }
                            break;
                        case JsonToken.EndObject:
                            return ;
                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                }
                while ((reader.Read() != false));
            }
        
        /// <summary>
        /// Reads one dash stop object into a DataRange. The d key goes to Minimum and sp goes to
        /// Maximum, both through ReadPercentageValue.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.DataRange ReadDashStop(JsonReader reader, UnknownValueHandler handler) {
            GrapeCity.Documents.Excel.AutoIo.Drawing.DataRange result = default(GrapeCity.Documents.Excel.AutoIo.Drawing.DataRange);
            if (reader.TokenType == JsonToken.PropertyName) {
                reader.Read();
            }
            // A dash stop given as a scalar or array is skipped under SjsCtDashStop and yields
            // null.
            if (reader.TokenType != JsonToken.StartObject) {
                handler.SkipUnknownValue("SjsCtDashStop", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            result = new GrapeCity.Documents.Excel.AutoIo.Drawing.DataRange();
            int depth = reader.Depth;
            if (reader.Read() == false) {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateDashStop(reader, result, handler);
            if (reader.Depth != depth) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        
        /// <summary>
        /// Fills Minimum and Maximum independently. For example, {"sp": null} leaves Minimum as
        /// constructed and sets Maximum to null, while {"d": null, "d": …} keeps the second d
        /// because it overwrites the first.
        /// </summary>
        private static void PopulateDashStop(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.DataRange target, UnknownValueHandler handler) {
                do {
                    switch (reader.TokenType) {
                        case JsonToken.PropertyName:
                            string propertyName = (string)reader.Value;
                            switch (propertyName) {
                                case "d" : 
                                    if ((reader.Read() == false)) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    // A null d clears Minimum instead of calling
                                    // ReadPercentageValue.
                                    if ((reader.TokenType == JsonToken.Null)) {
                                        target.Minimum = null;
                                    }
                                    else {
                                        // The d value is parsed by ReadPercentageValue with the
                                        // reader on the value token.
                                        target.Minimum = ReadPercentageValue(reader, handler);
                                    }
                                    break;
                                case "sp" : 
                                    if ((reader.Read() == false)) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    // A null sp clears Maximum.
                                    if ((reader.TokenType == JsonToken.Null)) {
                                        target.Maximum = null;
                                    }
                                    else {
                                        // The sp value is parsed by ReadPercentageValue in the
                                        // same way as d.
                                        target.Maximum = ReadPercentageValue(reader, handler);
                                    }
                                    break;
                                default:
                                    // Keys other than d and sp are reported under SjsCtDashStop.
                                    handler.SkipUnknownProperty("SjsCtDashStop", propertyName, reader);
                                    break;
                            }
                            break;
                        case JsonToken.EndObject:
                            return ;
                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                }
                while ((reader.Read() != false));
            }
        
        /// <summary>
        /// Reads a dash stop list object into a SeriesList, whose Items comes from the ds key.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesList ReadDashStopList(JsonReader reader, UnknownValueHandler handler) {
            GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesList result = default(GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesList);
            if (reader.TokenType == JsonToken.PropertyName) {
                reader.Read();
            }
            // When the list is not an object, the handler consumes it and null is returned.
            if (reader.TokenType != JsonToken.StartObject) {
                handler.SkipUnknownValue("SjsCtDashStopList", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            result = new GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesList();
            int depth = reader.Depth;
            if (reader.Read() == false) {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateDashStopList(reader, result, handler);
            if (reader.Depth != depth) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        
        /// <summary>
        /// Uses only the ds key. Its value is handed to ReadDashStops, and every other key is
        /// skipped under SjsCtDashStopList.
        /// </summary>
        private static void PopulateDashStopList(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesList target, UnknownValueHandler handler) {
                do {
                    switch (reader.TokenType) {
                        case JsonToken.PropertyName:
                            string propertyName = (string)reader.Value;
                            if ((propertyName == "ds")) {
                                if ((reader.Read() == false)) {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // A null ds clears Items.
                                if ((reader.TokenType == JsonToken.Null)) {
                                    target.Items = null;
                                }
                                else {
                                    // ReadDashStops receives the reader on the ds value's first
                                    // token, and its result replaces Items.
                                    target.Items = ReadDashStops(reader, handler);
                                }
                            }
                            else {
                                handler.SkipUnknownProperty("SjsCtDashStopList", propertyName, reader);
                            }
                            break;
                        case JsonToken.EndObject:
                            return ;
                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                }
                while ((reader.Read() != false));
            }
        
        /// <summary>
        /// Reads a round line join object into a FillData2. No key is mapped, so the result carries
        /// no data from the JSON. Only the fact that it is non-null reflects that an object was
        /// present.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.FillData2 ReadLineJoinRound(JsonReader reader, UnknownValueHandler handler) {
            GrapeCity.Documents.Excel.AutoIo.Drawing.FillData2 result = default(GrapeCity.Documents.Excel.AutoIo.Drawing.FillData2);
            if (reader.TokenType == JsonToken.PropertyName) {
                reader.Read();
            }
            // A round join given as a non-object is skipped under SjsCtLineJoinRound and returns
            // null. That is the one case where the caller gets no FillData2.
            if (reader.TokenType != JsonToken.StartObject) {
                handler.SkipUnknownValue("SjsCtLineJoinRound", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            result = new GrapeCity.Documents.Excel.AutoIo.Drawing.FillData2();
            // The depth check still runs, so even this content-free object must be well formed and
            // fully consumed.
            int depth = reader.Depth;
            if (reader.Read() == false) {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateLineJoinRound(reader, result, handler);
            if (reader.Depth != depth) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        
        /// <summary>
        /// Every key is passed to the handler to be skipped. For {"x": 1}, x is skipped and the
        /// FillData2 stays as constructed. Tokens that are neither names nor EndObject still throw,
        /// so malformed content is not silently accepted.
        /// </summary>
        private static void PopulateLineJoinRound(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.FillData2 target, UnknownValueHandler handler) {
                do {
                    switch (reader.TokenType) {
                        case JsonToken.PropertyName:
                            string propertyName = (string)reader.Value;
                            handler.SkipUnknownProperty("SjsCtLineJoinRound", propertyName, reader);
                            break;
                        case JsonToken.EndObject:
                            return ;
                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                }
                while ((reader.Read() != false));
            }
        
        /// <summary>
        /// Reads a bevel line join object into a LineData2. As with the round join, no key is
        /// mapped and only the object's presence is recorded.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.LineData2 ReadLineJoinBevel(JsonReader reader, UnknownValueHandler handler) {
            GrapeCity.Documents.Excel.AutoIo.Drawing.LineData2 result = default(GrapeCity.Documents.Excel.AutoIo.Drawing.LineData2);
            if (reader.TokenType == JsonToken.PropertyName) {
                reader.Read();
            }
            // A non-object bevel value is skipped under SjsCtLineJoinBevel, and the method returns
            // null.
            if (reader.TokenType != JsonToken.StartObject) {
                handler.SkipUnknownValue("SjsCtLineJoinBevel", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            result = new GrapeCity.Documents.Excel.AutoIo.Drawing.LineData2();
            int depth = reader.Depth;
            if (reader.Read() == false) {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateLineJoinBevel(reader, result, handler);
            if (reader.Depth != depth) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        
        /// <summary>
        /// Skips every property under SjsCtLineJoinBevel while checking that the reader stays on
        /// names until EndObject.
        /// </summary>
        private static void PopulateLineJoinBevel(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.LineData2 target, UnknownValueHandler handler) {
                do {
                    switch (reader.TokenType) {
                        case JsonToken.PropertyName:
                            string propertyName = (string)reader.Value;
                            handler.SkipUnknownProperty("SjsCtLineJoinBevel", propertyName, reader);
                            break;
                        case JsonToken.EndObject:
                            return ;
                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                }
                while ((reader.Read() != false));
            }
        
        /// <summary>
        /// Reads a miter line join object into an EffectData, storing the lim key in Color through
        /// ReadPercentageValue.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.EffectData ReadLineJoinMiterProperties(JsonReader reader, UnknownValueHandler handler) {
            GrapeCity.Documents.Excel.AutoIo.Drawing.EffectData result = default(GrapeCity.Documents.Excel.AutoIo.Drawing.EffectData);
            if (reader.TokenType == JsonToken.PropertyName) {
                reader.Read();
            }
            // A miter join that is not an object is skipped under SjsCtLineJoinMiterProperties,
            // and null is returned.
            if (reader.TokenType != JsonToken.StartObject) {
                handler.SkipUnknownValue("SjsCtLineJoinMiterProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            result = new GrapeCity.Documents.Excel.AutoIo.Drawing.EffectData();
            int depth = reader.Depth;
            if (reader.Read() == false) {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateLineJoinMiterProperties(reader, result, handler);
            if (reader.Depth != depth) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        
        /// <summary>
        /// Only lim is mapped; other keys are skipped. An empty {} returns an EffectData whose
        /// Color is untouched.
        /// </summary>
        private static void PopulateLineJoinMiterProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.EffectData target, UnknownValueHandler handler) {
                do {
                    switch (reader.TokenType) {
                        case JsonToken.PropertyName:
                            string propertyName = (string)reader.Value;
                            if ((propertyName == "lim")) {
                                if ((reader.Read() == false)) {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // A null lim clears Color without calling ReadPercentageValue.
                                if ((reader.TokenType == JsonToken.Null)) {
                                    target.Color = null;
                                }
                                else {
                                    // The lim value is parsed as a percentage value and stored in
                                    // Color.
                                    target.Color = ReadPercentageValue(reader, handler);
                                }
                            }
                            else {
                                handler.SkipUnknownProperty("SjsCtLineJoinMiterProperties", propertyName, reader);
                            }
                            break;
                        case JsonToken.EndObject:
                            return ;
                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                }
                while ((reader.Read() != false));
            }
        
        /// <summary>
        /// Reads a line end object into a TextStyle3. The type, w and len keys are all kept as
        /// text, in FontName, FontSize and FontColor.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle3 ReadLineEndProperties(JsonReader reader, UnknownValueHandler handler) {
            GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle3 result = default(GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle3);
            if (reader.TokenType == JsonToken.PropertyName) {
                reader.Read();
            }
            // A line end given as a scalar or array is skipped under SjsCtLineEndProperties, and
            // null is returned.
            if (reader.TokenType != JsonToken.StartObject) {
                handler.SkipUnknownValue("SjsCtLineEndProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            result = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle3();
            int depth = reader.Depth;
            if (reader.Read() == false) {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateLineEndProperties(reader, result, handler);
            if (reader.Depth != depth) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        
        /// <summary>
        /// Maps the three line end keys to text properties. Object or array values for any of them
        /// are skipped and leave the property unchanged. The type and w cases use a break for this,
        /// and the len case uses if/else, with the same result.
        /// </summary>
        private static void PopulateLineEndProperties(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle3 target, UnknownValueHandler handler) {
                do {
                    switch (reader.TokenType) {
                        case JsonToken.PropertyName:
                            string propertyName = (string)reader.Value;
                            switch (propertyName) {
                                case "type" : 
                                    if ((reader.Read() == false)) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    // A null type clears FontName.
                                    if ((reader.TokenType == JsonToken.Null)) {
                                        target.FontName = null;
                                    }
                                    else {
                                        // The break exits the property switch, so FontName keeps
                                        // its earlier value when type holds an object or array.
                                        if (((reader.TokenType == JsonToken.StartObject) 
                                                    || (reader.TokenType == JsonToken.StartArray))) {
                                            handler.SkipUnknownValue("SjsCtLineEndProperties", propertyName, reader);
                                            break;
                                        }
                                        // A scalar type is stringified and passed through the
                                        // XmlEntityEscaper converter before it is stored.
                                        target.FontName = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                    }
                                    break;
                                case "w" : 
                                    if ((reader.Read() == false)) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if ((reader.TokenType == JsonToken.Null)) {
                                        // A null w clears FontSize.
                                        target.FontSize = null;
                                    }
                                    else {
                                        if (((reader.TokenType == JsonToken.StartObject) 
                                                    || (reader.TokenType == JsonToken.StartArray))) {
                                            handler.SkipUnknownValue("SjsCtLineEndProperties", propertyName, reader);
                                            break;
                                        }
                                        // Numeric w values are stored as text, formatted by
                                        // Convert.ToString with the current culture, after the
                                        // converter step.
                                        target.FontSize = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                    }
                                    break;
                                case "len" : 
                                    if ((reader.Read() == false)) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    if ((reader.TokenType == JsonToken.Null)) {
                                        // A null len clears FontColor.
                                        target.FontColor = null;
                                    }
                                    else {
                                        if (((reader.TokenType == JsonToken.StartObject) 
                                                    || (reader.TokenType == JsonToken.StartArray))) {
                                            // An object or array for len is skipped, and the else
                                            // below is bypassed.
                                            handler.SkipUnknownValue("SjsCtLineEndProperties", propertyName, reader);
                                        }
                                        else {
                                            // A scalar len is stringified and passed through the
                                            // converter into FontColor.
                                            target.FontColor = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                        }
                                    }
                                    break;
                                default:
                                    // Keys other than type, w and len are reported under
                                    // SjsCtLineEndProperties.
                                    handler.SkipUnknownProperty("SjsCtLineEndProperties", propertyName, reader);
                                    break;
                            }
                            break;
                        case JsonToken.EndObject:
                            return ;
                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                }
                while ((reader.Read() != false));
            }
        
        /// <summary>
        /// Reads a preset geometry object into a LegendEntry. The prst key becomes Caption as text,
        /// and avLst is parsed by ReadGeomGuideList into Items. It is internal and follows the
        /// shared position contract: it starts on the owning name or StartObject and ends on the
        /// matching EndObject.
        /// </summary>
        internal static GrapeCity.Documents.Excel.AutoIo.Drawing.LegendEntry ReadPresetGeometry2d(JsonReader reader, UnknownValueHandler handler) {
            GrapeCity.Documents.Excel.AutoIo.Drawing.LegendEntry result = default(GrapeCity.Documents.Excel.AutoIo.Drawing.LegendEntry);
            if (reader.TokenType == JsonToken.PropertyName) {
                reader.Read();
            }
            // A preset geometry that is not an object is skipped under SjsCtPresetGeometry2d, and
            // null is returned.
            if (reader.TokenType != JsonToken.StartObject) {
                handler.SkipUnknownValue("SjsCtPresetGeometry2d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            result = new GrapeCity.Documents.Excel.AutoIo.Drawing.LegendEntry();
            int depth = reader.Depth;
            if (reader.Read() == false) {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulatePresetGeometry2d(reader, result, handler);
            // Verifies that the reader returned to the StartObject depth, and so did not stop
            // inside the avLst value.
            if (reader.Depth != depth) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        
        /// <summary>
        /// Handles prst and avLst and skips any other key. Each key overwrites its property, so a
        /// repeated key keeps its last value.
        /// </summary>
        private static void PopulatePresetGeometry2d(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.LegendEntry target, UnknownValueHandler handler) {
                do {
                    switch (reader.TokenType) {
                        case JsonToken.PropertyName:
                            string propertyName = (string)reader.Value;
                            switch (propertyName) {
                                case "prst" : 
                                    if ((reader.Read() == false)) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    // A null prst clears Caption.
                                    if ((reader.TokenType == JsonToken.Null)) {
                                        target.Caption = null;
                                    }
                                    else {
                                        // An object or array prst is skipped, and the break leaves
                                        // Caption as it was.
                                        if (((reader.TokenType == JsonToken.StartObject) 
                                                    || (reader.TokenType == JsonToken.StartArray))) {
                                            handler.SkipUnknownValue("SjsCtPresetGeometry2d", propertyName, reader);
                                            break;
                                        }
                                        // A scalar prst is stringified and passed through the
                                        // XmlEntityEscaper converter into Caption.
                                        target.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                    }
                                    break;
                                case "avLst" : 
                                    if ((reader.Read() == false)) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    // A null avLst clears Items without calling ReadGeomGuideList.
                                    if ((reader.TokenType == JsonToken.Null)) {
                                        target.Items = null;
                                    }
                                    else {
                                        // The adjust value list is delegated to ReadGeomGuideList,
                                        // and its result replaces Items.
                                        target.Items = ReadGeomGuideList(reader, handler);
                                    }
                                    break;
                                default:
                                    handler.SkipUnknownProperty("SjsCtPresetGeometry2d", propertyName, reader);
                                    break;
                            }
                            break;
                        case JsonToken.EndObject:
                            return ;
                        default:
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                }
                while ((reader.Read() != false));
            }
        
        /// <summary>
        /// Reads a single geometry guide object into a ValueTag, with name as TagName and fmla as
        /// TagValue, both kept as text. It is internal, like PopulateGeomGuide, so list readers
        /// elsewhere can call either one.
        /// </summary>
        internal static GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag ReadGeomGuide(JsonReader reader, UnknownValueHandler handler) {
            GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag result = default(GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag);
            if (reader.TokenType == JsonToken.PropertyName) {
                reader.Read();
            }
            // A guide that is not an object is skipped under SjsCtGeomGuide, and null is returned.
            if (reader.TokenType != JsonToken.StartObject) {
                handler.SkipUnknownValue("SjsCtGeomGuide", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag();
            int depth = reader.Depth;
            if (reader.Read() == false) {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateGeomGuide(reader, result, handler);
            // The closing-depth check ensures that the reader rests on this guide's EndObject
            // before a list reader advances to the next guide.
            if (reader.Depth != depth) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }
        
        /// <summary>
        /// It is internal, so callers can fill an existing ValueTag. The precondition is that the
        /// reader is already on the first token after the guide's StartObject, not on the
        /// StartObject itself. That token would fall into the default case and throw. On return,
        /// the reader rests on the guide's EndObject.
        /// </summary>
        internal static void PopulateGeomGuide(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag target, UnknownValueHandler handler) {
                do {
                    switch (reader.TokenType) {
                        case JsonToken.PropertyName:
                            string propertyName = (string)reader.Value;
                            switch (propertyName) {
                                case "name" : 
                                    if ((reader.Read() == false)) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    // A null name clears TagName.
                                    if ((reader.TokenType == JsonToken.Null)) {
                                        target.TagName = null;
                                    }
                                    else {
                                        // An object or array name is skipped, and the break leaves
                                        // TagName unchanged.
                                        if (((reader.TokenType == JsonToken.StartObject) 
                                                    || (reader.TokenType == JsonToken.StartArray))) {
                                            handler.SkipUnknownValue("SjsCtGeomGuide", propertyName, reader);
                                            break;
                                        }
                                        // A scalar name is stringified and passed through the
                                        // XmlEntityEscaper converter before it becomes TagName.
                                        target.TagName = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                    }
                                    break;
                                case "fmla" : 
                                    if ((reader.Read() == false)) {
                                        throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                    }
                                    // A null fmla clears TagValue.
                                    if ((reader.TokenType == JsonToken.Null)) {
                                        target.TagValue = null;
                                    }
                                    else {
                                        if (((reader.TokenType == JsonToken.StartObject) 
                                                    || (reader.TokenType == JsonToken.StartArray))) {
                                            // An object or array fmla is handed to the handler,
                                            // and TagValue keeps its previous value.
                                            handler.SkipUnknownValue("SjsCtGeomGuide", propertyName, reader);
                                        }
                                        else {
                                            // A scalar fmla is stored as converted text. A numeric
                                            // formula value, for example, arrives as its
                                            // Convert.ToString form.
                                            target.TagValue = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                        }
                                    }
                                    break;
                                default:
                                    // Keys other than name and fmla are reported under
                                    // SjsCtGeomGuide.
                                    handler.SkipUnknownProperty("SjsCtGeomGuide", propertyName, reader);
                                    break;
                            }
                            break;
                        case JsonToken.EndObject:
                            return ;
                        default:
                            // Any stray token inside a guide object stops the read with an
                            // exception, just as in the other Populate loops.
                            throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                    }
                }
                while ((reader.Read() != false));
            }
    }
}
