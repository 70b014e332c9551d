/*
 * Reads JSON objects from a Newtonsoft JsonReader token by token and fills the Drawing model types
 * from them, without building an intermediate tree except for one free-form property. Each Read
 * method checks the current token, creates the target object, steps past the opening brace and
 * hands off to a matching Populate method. That Populate method walks the property-name tokens,
 * maps known keys onto model properties and returns on the closing brace, after which the Read
 * method confirms the reader is back at its starting depth. Nested values are read by calling
 * other Read methods, some of them in this partial class. The only thing these methods share is
 * the reader's position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using JSIO = System.IO;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo {
    internal partial class DrawingJsonReader2 {
        
        /// <summary>
        /// Reads one extension-list object and returns a new OptionGroup, or null when the current
        /// token is not an object. The same outline is used by every Read method in this file:
        /// unwrap a leading array token, reject non-objects through the handler, step onto the
        /// first token inside the braces, populate, then verify depth. On return the reader sits on
        /// the object's EndObject. The caller's loop relies on that, because its next Read must
        /// land on the following property name rather than inside this object.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.OptionGroup ReadOfficeArtExtensionList(Newtonsoft.Json.JsonReader reader, UnknownValueHandler deserializer) {
            // Steps from an array's StartArray token onto the token that follows it, so an object
            // given as the first array element is read the same way as a bare object. The return
            // value of this Read is not checked.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                reader.Read();
            }
            // An empty array, a scalar, or anything else that is not an object ends here. The
            // handler is told which type was expected and which marker was missing, and the method
            // yields null instead of a partly filled instance.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) {
                deserializer.SkipUnknownValue("SjsEgOfficeArtExtensionList", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            // The instance is created before any property is seen, so an empty object {} still
            // returns a non-null OptionGroup with only constructor defaults.
            GrapeCity.Documents.Excel.AutoIo.Drawing.OptionGroup __y0 = new GrapeCity.Documents.Excel.AutoIo.Drawing.OptionGroup();
            // Json.NET gives an object's StartObject and its matching EndObject the same Depth. If
            // this object is the value of a top-level property, both tokens report depth 1 while
            // its own property names report depth 2. The saved number is compared again after
            // populating.
            int __startDepth0 = reader.Depth;
            // read prefix
            if (!reader.Read()) {
                throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // Populate is entered on the first token inside the braces: either a PropertyName, or
            // EndObject when the object is empty.
            PopulateOfficeArtExtensionList(reader, __y0, deserializer);
            // If Populate left through its loop condition or stopped on some inner EndObject, the
            // depth differs from the saved value and the read fails. This keeps a misaligned
            // reader from silently corrupting the parent object's parse.
            if (reader.Depth != __startDepth0) {
                throw deserializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return __y0;
        }
        
        /// <summary>
        /// Fills an existing OptionGroup from the current object, starting on the first token after
        /// StartObject and returning on the matching EndObject. Only the key "ext" is recognised. A
        /// key that appears twice is assigned twice, so the later value wins. A missing key leaves
        /// the property as the constructor set it.
        /// </summary>
        private static void PopulateOfficeArtExtensionList(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.OptionGroup __t1, UnknownValueHandler deserializer) {
            do {
                // Between property values the reader may legally sit only on a PropertyName or on
                // the closing EndObject. Any other token means the previous value was not fully
                // consumed, or the input is malformed.
                switch (reader.TokenType) {
                    case Newtonsoft.Json.JsonToken.PropertyName: {
                        string propertyName = ((string)(reader.Value));
                        if ((propertyName == "ext")) {
                            // Moves from the key onto its value. If no token follows a property
                            // name, the input ended mid-object and the read aborts.
                            if (!reader.Read()) {
                                throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            // An explicit JSON null is stored as null rather than skipped, so it
                            // overwrites any value set earlier in the same object.
                            if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                __t1.List = null;
                            }
                            else {
                                // Whatever token the value starts with is passed to
                                // ReadOfficeArtExtensionsValue. That callee must stop on the
                                // value's last token, because the do-while's Read then advances
                                // past it to the next key.
                                __t1.List = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadOfficeArtExtensionsValue(reader, deserializer);
                            }
                        }
                        else {
                            // Keys other than "ext" are handed to the unknown-property handler
                            // together with this type's tag. The loop still calls Read afterwards,
                            // so the handler is expected to leave the reader on the last token of
                            // the skipped value.
                            deserializer.SkipUnknownProperty("SjsEgOfficeArtExtensionList", propertyName, reader);
                        }
                    }
                        break;
                    // Returning here without calling Read leaves the reader on this object's
                    // EndObject. That is the position the caller's depth check expects.
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    // A StartObject, a scalar or an array token in key position ends parsing with
                    // an exception built by the handler rather than being skipped.
                    default:
                        throw deserializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        
        /// <summary>
        /// Reads one relationship object into a new MetadataItem using the same unwrap, check,
        /// populate and depth-verify sequence as the extension-list reader. It returns null after
        /// reporting through the handler when the token is not an object.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.MetadataItem ReadRelationship(Newtonsoft.Json.JsonReader reader, UnknownValueHandler deserializer) {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) {
                deserializer.SkipUnknownValue("SjsCtRelationship", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.MetadataItem __y0 = new GrapeCity.Documents.Excel.AutoIo.Drawing.MetadataItem();
            // This saved depth is what lets a truncated or misaligned relationship object be
            // detected after PopulateRelationship returns.
            int __startDepth0 = reader.Depth;
            // read prefix
            if (!reader.Read()) {
                throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // PopulateRelationship starts on the first key or on EndObject. For {"Id":"r1"} the
            // reader here sits on the PropertyName "Id".
            PopulateRelationship(reader, __y0, deserializer);
            if (reader.Depth != __startDepth0) {
                throw deserializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return __y0;
        }
        
        /// <summary>
        /// Fills a MetadataItem from five string-valued keys whose targets do not share their
        /// names. The key "n_" goes to Name, "Id" to Kind, "Type" to Source, "Target" to Target and
        /// "TargetMode" to Note. Each key follows the same three-way rule: null clears the
        /// property, an object or array is skipped and leaves the property untouched, and any other
        /// scalar is converted to text.
        /// </summary>
        private static void PopulateRelationship(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.MetadataItem __t2, UnknownValueHandler deserializer) {
            do {
                switch (reader.TokenType) {
                    case Newtonsoft.Json.JsonToken.PropertyName: {
                        string propertyName = ((string)(reader.Value));
                        // Matching is exact and case-sensitive: "id" or "target" fall through to
                        // the default branch and are skipped as unknown.
                        switch (propertyName) {
                            case "n_":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // Null is handled before the container check so that a literal
                                // null clears Name instead of being reported as an unknown value.
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t2.Name = null;
                                    break;
                                }
                                // Containers cannot be converted to a string, so they are skipped
                                // whole with the key name passed along. Name then keeps whatever
                                // it held before, which is null unless an earlier duplicate key
                                // set it.
                                if (((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) 
                                            || (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))) {
                                    deserializer.SkipUnknownValue("SjsCtRelationship", propertyName, reader);
                                    break;
                                }
                                {
                                    // Convert.ToString turns any scalar token into text before it
                                    // goes through the shared ValueConverter instance. For
                                    // example, a JSON number 12 becomes "12" and a JSON true
                                    // becomes "True", so non-string inputs are accepted rather
                                    // than rejected.
                                    __t2.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // The relationship's "Id" key is stored in Kind, not in a property
                            // named Id.
                            case "Id":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t2.Kind = null;
                                    break;
                                }
                                if (((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) 
                                            || (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))) {
                                    deserializer.SkipUnknownValue("SjsCtRelationship", propertyName, reader);
                                    break;
                                }
                                {
                                    // Same conversion path as Name: Convert.ToString of the
                                    // scalar, then the ValueConverter instance.
                                    __t2.Kind = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // The "Type" key lands in Source. Code that writes this object back
                            // must use the same mapping in reverse.
                            case "Type":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t2.Source = null;
                                    break;
                                }
                                if (((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) 
                                            || (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))) {
                                    deserializer.SkipUnknownValue("SjsCtRelationship", propertyName, reader);
                                    break;
                                }
                                {
                                    __t2.Source = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // "Target" is the one key in this object whose model property has the
                            // same name.
                            case "Target":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t2.Target = null;
                                    break;
                                }
                                if (((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) 
                                            || (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))) {
                                    deserializer.SkipUnknownValue("SjsCtRelationship", propertyName, reader);
                                    break;
                                }
                                {
                                    __t2.Target = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // "TargetMode" is stored in Note. When the key is absent, Note stays
                            // at its default, which the caller must treat as "not specified".
                            case "TargetMode":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t2.Note = null;
                                    break;
                                }
                                if (((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) 
                                            || (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))) {
                                    deserializer.SkipUnknownValue("SjsCtRelationship", propertyName, reader);
                                    break;
                                }
                                {
                                    __t2.Note = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // Any other key, including differently cased forms of the known ones,
                            // is skipped through the handler under the relationship type's tag.
                            default:
                                deserializer.SkipUnknownProperty("SjsCtRelationship", propertyName, reader);
                                break;
                        }
                    }
                        break;
                    // Ending on EndObject without an extra Read is what keeps ReadRelationship's
                    // depth comparison equal.
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw deserializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        
        /// <summary>
        /// Reads the relationships container object into a new MetadataGroup. Its child entries
        /// come from the "c_" key and are read by ReadRelationships2. Structure and failure
        /// handling match the other Read methods in this file.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.MetadataGroup ReadRelationships(Newtonsoft.Json.JsonReader reader, UnknownValueHandler deserializer) {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) {
                deserializer.SkipUnknownValue("SjsCtRelationships", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.MetadataGroup __y0 = new GrapeCity.Documents.Excel.AutoIo.Drawing.MetadataGroup();
            // For a container passed at the top of the stream this is depth 0, and
            // PopulateRelationships must return on the EndObject that also reports depth 0.
            int __startDepth0 = reader.Depth;
            // read prefix
            if (!reader.Read()) {
                throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateRelationships(reader, __y0, deserializer);
            if (reader.Depth != __startDepth0) {
                throw deserializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return __y0;
        }
        
        /// <summary>
        /// Fills a MetadataGroup from "n_" into Title, "xmlns" into Code and "c_" into Entries. The
        /// first two keys are scalar strings. The child list is handed to another reader, which
        /// decides how arrays or objects under "c_" are consumed.
        /// </summary>
        private static void PopulateRelationships(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.MetadataGroup __t3, UnknownValueHandler deserializer) {
            do {
                switch (reader.TokenType) {
                    case Newtonsoft.Json.JsonToken.PropertyName: {
                        string propertyName = ((string)(reader.Value));
                        switch (propertyName) {
                            case "n_":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // A null "n_" explicitly clears Title, overriding a value from an
                                // earlier duplicate key.
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t3.Title = null;
                                    break;
                                }
                                // An object or array under "n_" is skipped and not converted, so
                                // Title is left unchanged in that case.
                                if (((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) 
                                            || (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))) {
                                    deserializer.SkipUnknownValue("SjsCtRelationships", propertyName, reader);
                                    break;
                                }
                                {
                                    __t3.Title = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // "xmlns" is read as an ordinary string property into Code. It gets
                            // the same conversion as the other string keys and no special
                            // namespace handling here.
                            case "xmlns":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t3.Code = null;
                                    break;
                                }
                                if (((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) 
                                            || (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))) {
                                    deserializer.SkipUnknownValue("SjsCtRelationships", propertyName, reader);
                                    break;
                                }
                                {
                                    __t3.Code = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // Unlike the scalar keys, "c_" has no container check here. Its value,
                            // whatever token it starts with, is passed to ReadRelationships2 for
                            // that reader to accept or skip.
                            case "c_":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // Null is filtered out before delegating, so ReadRelationships2 is
                                // called only for non-null values and Entries becomes null for an
                                // explicit null.
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t3.Entries = null;
                                    break;
                                }
                                {
                                    // ReadRelationships2 must finish on the last token of the "c_"
                                    // value. Otherwise the loop's next Read would not land on a
                                    // key and the default branch would throw.
                                    __t3.Entries = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadRelationships2(reader, deserializer);
                                }
                                break;
                            default:
                                // Keys outside n_, xmlns and c_ are skipped under the container's
                                // type tag.
                                deserializer.SkipUnknownProperty("SjsCtRelationships", propertyName, reader);
                                break;
                        }
                    }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw deserializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        
        /// <summary>
        /// Reads a lossless drawing-element object into a new ExtensionFlags, or returns null after
        /// reporting a non-object value to the handler.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ExtensionFlags ReadLosslessDrawingElement(Newtonsoft.Json.JsonReader reader, UnknownValueHandler deserializer) {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) {
                deserializer.SkipUnknownValue("SjsCtLosslessDrawingElement", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.ExtensionFlags __y0 = new GrapeCity.Documents.Excel.AutoIo.Drawing.ExtensionFlags();
            // The depth recorded here is compared after PopulateLosslessDrawingElement, which may
            // itself consume a whole nested object for "formulaItems".
            int __startDepth0 = reader.Depth;
            // read prefix
            if (!reader.Read()) {
                throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
            }
            PopulateLosslessDrawingElement(reader, __y0, deserializer);
            if (reader.Depth != __startDepth0) {
                throw deserializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return __y0;
        }
        
        /// <summary>
        /// Fills ExtensionFlags from "allowMove" into FlagA, "allowResize" into FlagSet,
        /// "allowRotate" into FlagB, "showHandle" into FlagC, "formulaItems" into Extras and
        /// "isFloatingObject" into FlagD. FlagA through FlagD are converted inline from scalars.
        /// FlagSet is delegated to ReadInt32OrBoolean, and Extras is captured as a raw JObject.
        /// </summary>
        private static void PopulateLosslessDrawingElement(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ExtensionFlags __t4, UnknownValueHandler deserializer) {
            do {
                switch (reader.TokenType) {
                    case Newtonsoft.Json.JsonToken.PropertyName: {
                        string propertyName = ((string)(reader.Value));
                        switch (propertyName) {
                            // "allowMove" sets FlagA. A null token stores null, so absent and
                            // explicitly null look the same only if the constructor default is
                            // also null.
                            case "allowMove":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t4.FlagA = null;
                                    break;
                                }
                                if (((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) 
                                            || (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))) {
                                    deserializer.SkipUnknownValue("SjsCtLosslessDrawingElement", propertyName, reader);
                                    break;
                                }
                                {
                                    // Convert.ToBoolean accepts a JSON boolean directly. It maps
                                    // an integer token to true when non-zero, so 0 gives false and
                                    // 2 gives true. It parses the strings "true" and "false"
                                    // case-insensitively and throws FormatException for any other
                                    // string.
                                    __t4.FlagA = System.Convert.ToBoolean(reader.Value);
                                }
                                break;
                            // "allowResize" is not converted here. Its value may be more than a
                            // plain boolean, and it is parsed by ReadInt32OrBoolean.
                            case "allowResize":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // Only null is screened before the delegate, so containers reach
                                // ReadInt32OrBoolean instead of being skipped at this level.
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t4.FlagSet = null;
                                    break;
                                }
                                {
                                    // ReadInt32OrBoolean is entered on the value token and must
                                    // leave the reader on that value's last token for the loop to
                                    // continue at the next key.
                                    __t4.FlagSet = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadInt32OrBoolean(reader, deserializer);
                                }
                                break;
                            // "allowRotate" maps to FlagB with the same null, container-skip and
                            // Convert.ToBoolean handling as allowMove.
                            case "allowRotate":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t4.FlagB = null;
                                    break;
                                }
                                if (((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) 
                                            || (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))) {
                                    deserializer.SkipUnknownValue("SjsCtLosslessDrawingElement", propertyName, reader);
                                    break;
                                }
                                {
                                    __t4.FlagB = System.Convert.ToBoolean(reader.Value);
                                }
                                break;
                            // "showHandle" maps to FlagC, converted the same way as the other
                            // inline flags.
                            case "showHandle":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t4.FlagC = null;
                                    break;
                                }
                                if (((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) 
                                            || (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))) {
                                    deserializer.SkipUnknownValue("SjsCtLosslessDrawingElement", propertyName, reader);
                                    break;
                                }
                                {
                                    __t4.FlagC = System.Convert.ToBoolean(reader.Value);
                                }
                                break;
                            // "formulaItems" is kept as an untyped JSON object in Extras rather
                            // than mapped onto model properties.
                            case "formulaItems":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t4.Extras = null;
                                    break;
                                }
                                {
                                    // JsonSerializer.CreateDefault picks up any global
                                    // JsonConvert.DefaultSettings, so application-wide converter
                                    // settings can affect this one property. A new serializer is
                                    // created each time the key is met.
                                    Newtonsoft.Json.JsonSerializer JsonSerializerType = Newtonsoft.Json.JsonSerializer.CreateDefault();
                                    // Deserialize reads from the current StartObject through its
                                    // matching EndObject and leaves the reader on that EndObject.
                                    // The loop's Read then moves straight to the next key. For
                                    // {"formulaItems":{"a":1},"isFloatingObject":true}, the next
                                    // key seen is "isFloatingObject".
                                    Newtonsoft.Json.Linq.JObject JObjectType_InplaceProcessing_SjsCtLosslessDrawingElement_Deserialize_JObject__Type = JsonSerializerType.Deserialize<Newtonsoft.Json.Linq.JObject>(reader);
                                    __t4.Extras = JObjectType_InplaceProcessing_SjsCtLosslessDrawingElement_Deserialize_JObject__Type;
                                }
                                break;
                            // "isFloatingObject" maps to FlagD and uses the same Convert.ToBoolean
                            // rules as the other inline flags.
                            case "isFloatingObject":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t4.FlagD = null;
                                    break;
                                }
                                if (((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) 
                                            || (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))) {
                                    deserializer.SkipUnknownValue("SjsCtLosslessDrawingElement", propertyName, reader);
                                    break;
                                }
                                {
                                    __t4.FlagD = System.Convert.ToBoolean(reader.Value);
                                }
                                break;
                            default:
                                // Unrecognised keys are skipped under the lossless drawing-element
                                // tag, leaving their target properties unchanged.
                                deserializer.SkipUnknownProperty("SjsCtLosslessDrawingElement", propertyName, reader);
                                break;
                        }
                    }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw deserializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        
        /// <summary>
        /// Reads a lossless border-style object into a new NumericSettings. A non-object token is
        /// reported to the handler and yields null.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.NumericSettings ReadLosslessBorderStyle(Newtonsoft.Json.JsonReader reader, UnknownValueHandler deserializer) {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) {
                deserializer.SkipUnknownValue("SjsLosslessBorderStyle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.NumericSettings __y0 = new GrapeCity.Documents.Excel.AutoIo.Drawing.NumericSettings();
            int __startDepth0 = reader.Depth;
            // read prefix
            if (!reader.Read()) {
                throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // On success the border-style object has been fully consumed and the reader is on its
            // EndObject, the same depth recorded just above.
            PopulateLosslessBorderStyle(reader, __y0, deserializer);
            if (reader.Depth != __startDepth0) {
                throw deserializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return __y0;
        }
        
        /// <summary>
        /// Fills NumericSettings from "width" into Scale (double), "color" into Format (string),
        /// "transparency" into Offset (double) and "dashStyle" into Precision (int). All four keys
        /// are scalars that share the null-clears, container-skips, otherwise-convert rule.
        /// </summary>
        private static void PopulateLosslessBorderStyle(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.NumericSettings __t5, UnknownValueHandler deserializer) {
            do {
                switch (reader.TokenType) {
                    case Newtonsoft.Json.JsonToken.PropertyName: {
                        string propertyName = ((string)(reader.Value));
                        switch (propertyName) {
                            // "width" is stored in Scale. Integer and floating JSON numbers are
                            // both accepted.
                            case "width":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t5.Scale = null;
                                    break;
                                }
                                if (((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) 
                                            || (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))) {
                                    deserializer.SkipUnknownValue("SjsLosslessBorderStyle", propertyName, reader);
                                    break;
                                }
                                {
                                    __t5.Scale = System.Convert.ToDouble(reader.Value);
                                }
                                break;
                            // "color" is kept as text in Format. It is not parsed into a colour
                            // structure here.
                            case "color":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t5.Format = null;
                                    break;
                                }
                                if (((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) 
                                            || (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))) {
                                    deserializer.SkipUnknownValue("SjsLosslessBorderStyle", propertyName, reader);
                                    break;
                                }
                                {
                                    // The colour value goes through Convert.ToString and the
                                    // ValueConverter instance like every other string in this
                                    // file, so a numeric colour such as 255 is stored as "255".
                                    __t5.Format = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            case "transparency":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t5.Offset = null;
                                    break;
                                }
                                if (((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) 
                                            || (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))) {
                                    deserializer.SkipUnknownValue("SjsLosslessBorderStyle", propertyName, reader);
                                    break;
                                }
                                {
                                    __t5.Offset = System.Convert.ToDouble(reader.Value);
                                }
                                break;
                            // "dashStyle" is read as an integer into Precision, not as a named
                            // style.
                            case "dashStyle":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t5.Precision = null;
                                    break;
                                }
                                if (((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) 
                                            || (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))) {
                                    deserializer.SkipUnknownValue("SjsLosslessBorderStyle", propertyName, reader);
                                    break;
                                }
                                {
                                    // Convert.ToInt32 rounds a floating value to the nearest
                                    // integer with ties to even, so 2.5 becomes 2 and 3.5 becomes
                                    // 4. A value outside the Int32 range throws OverflowException
                                    // instead of wrapping.
                                    __t5.Precision = System.Convert.ToInt32(reader.Value);
                                }
                                break;
                            default:
                                // Unknown border-style keys are skipped by the handler under this
                                // type's tag.
                                deserializer.SkipUnknownProperty("SjsLosslessBorderStyle", propertyName, reader);
                                break;
                        }
                    }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw deserializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        
        /// <summary>
        /// Reads a text run properties object into a new ShapeProperties5. Non-objects are reported
        /// under the tag passed here and produce null.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeProperties5 ReadTextRunProperties(Newtonsoft.Json.JsonReader reader, UnknownValueHandler deserializer) {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) {
                deserializer.SkipUnknownValue("SjsJsonAnonymousType174", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeProperties5 __y0 = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeProperties5();
            int __startDepth0 = reader.Depth;
            // read prefix
            if (!reader.Read()) {
                throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // PopulateTextRunProperties may call several nested readers, and all of them must
            // return with the reader inside this object for the depth check below to pass.
            PopulateTextRunProperties(reader, __y0, deserializer);
            if (reader.Depth != __startDepth0) {
                throw deserializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return __y0;
        }
        
        /// <summary>
        /// Fills ShapeProperties5 from a mix of string and nested keys. "lang", "altLang", "b",
        /// "i", "u" and "strike" go to Name, Label, Description, Title, Subtitle and Caption as
        /// text. "sz" and "baseline" use numeric helper readers. "ln" uses the line reader, the
        /// four font keys share ReadTextFont, and "rtl" uses ReadBooleanElement.
        /// </summary>
        private static void PopulateTextRunProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeProperties5 __t6, UnknownValueHandler deserializer) {
            do {
                switch (reader.TokenType) {
                    case Newtonsoft.Json.JsonToken.PropertyName: {
                        string propertyName = ((string)(reader.Value));
                        switch (propertyName) {
                            // "lang" is stored in Name as text.
                            case "lang":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t6.Name = null;
                                    break;
                                }
                                if (((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) 
                                            || (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))) {
                                    deserializer.SkipUnknownValue("SjsJsonAnonymousType174", propertyName, reader);
                                    break;
                                }
                                {
                                    __t6.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // "altLang" goes to Label with identical handling to lang.
                            case "altLang":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t6.Label = null;
                                    break;
                                }
                                if (((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) 
                                            || (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))) {
                                    deserializer.SkipUnknownValue("SjsJsonAnonymousType174", propertyName, reader);
                                    break;
                                }
                                {
                                    __t6.Label = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // "sz" is delegated to ReadIntegerValue rather than converted inline,
                            // so there is no container check at this level.
                            case "sz":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t6.Geometry = null;
                                    break;
                                }
                                {
                                    // Geometry receives whatever ReadIntegerValue returns. The
                                    // helper must leave the reader on the size value's last token.
                                    __t6.Geometry = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadIntegerValue(reader, deserializer);
                                }
                                break;
                            // "b" is taken as a string into Description, so a JSON true arrives as
                            // "True" and a 1 arrives as "1". It is not converted to a bool.
                            case "b":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t6.Description = null;
                                    break;
                                }
                                if (((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) 
                                            || (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))) {
                                    deserializer.SkipUnknownValue("SjsJsonAnonymousType174", propertyName, reader);
                                    break;
                                }
                                {
                                    __t6.Description = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // "i" is stored as text in Title, with the same string conversion as
                            // "b".
                            case "i":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t6.Title = null;
                                    break;
                                }
                                if (((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) 
                                            || (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))) {
                                    deserializer.SkipUnknownValue("SjsJsonAnonymousType174", propertyName, reader);
                                    break;
                                }
                                {
                                    __t6.Title = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // "u" is stored as text in Subtitle. Any underline value, whether
                            // number or word, is kept verbatim as its string form.
                            case "u":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t6.Subtitle = null;
                                    break;
                                }
                                if (((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) 
                                            || (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))) {
                                    deserializer.SkipUnknownValue("SjsJsonAnonymousType174", propertyName, reader);
                                    break;
                                }
                                {
                                    __t6.Subtitle = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // "strike" is stored as text in Caption.
                            case "strike":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t6.Caption = null;
                                    break;
                                }
                                if (((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) 
                                            || (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))) {
                                    deserializer.SkipUnknownValue("SjsJsonAnonymousType174", propertyName, reader);
                                    break;
                                }
                                {
                                    __t6.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // "baseline" goes to Border through ReadPercentageValue. Only null is
                            // screened before the call.
                            case "baseline":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t6.Border = null;
                                    break;
                                }
                                {
                                    __t6.Border = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadPercentageValue(reader, deserializer);
                                }
                                break;
                            // "ln" is parsed by ReadLineProperties, the same reader used for "ln"
                            // in the shape-properties object further down, and stored in Font.
                            case "ln":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t6.Font = null;
                                    break;
                                }
                                {
                                    __t6.Font = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadLineProperties(reader, deserializer);
                                }
                                break;
                            // "latin", "ea", "cs" and "sym" are all parsed by ReadTextFont. They
                            // land in Top, Left, Width and Height respectively, so each font slot
                            // keeps its own separate instance.
                            case "latin":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t6.Top = null;
                                    break;
                                }
                                {
                                    __t6.Top = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadTextFont(reader, deserializer);
                                }
                                break;
                            // "ea" fills Left using the same ReadTextFont call as latin.
                            case "ea":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t6.Left = null;
                                    break;
                                }
                                {
                                    __t6.Left = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadTextFont(reader, deserializer);
                                }
                                break;
                            // "cs" fills Width.
                            case "cs":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t6.Width = null;
                                    break;
                                }
                                {
                                    __t6.Width = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadTextFont(reader, deserializer);
                                }
                                break;
                            // "sym" fills Height.
                            case "sym":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t6.Height = null;
                                    break;
                                }
                                {
                                    __t6.Height = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadTextFont(reader, deserializer);
                                }
                                break;
                            // "rtl" is delegated to ReadBooleanElement and stored in Margin. Null
                            // stores null without calling the helper.
                            case "rtl":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t6.Margin = null;
                                    break;
                                }
                                {
                                    __t6.Margin = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadBooleanElement(reader, deserializer);
                                }
                                break;
                            default:
                                // Any other run-property key is skipped under the tag this
                                // object's Read method used.
                                deserializer.SkipUnknownProperty("SjsJsonAnonymousType174", propertyName, reader);
                                break;
                        }
                    }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw deserializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        
        /// <summary>
        /// Reads a shape-properties object into a new SheetElement by delegating to
        /// PopulateShapeProperties, whose name differs from this method's. A non-object token is
        /// reported to the handler and yields null.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.SheetElement ReadShapeProperties2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler deserializer) {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) {
                deserializer.SkipUnknownValue("SjsJsonAnonymousType224", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.SheetElement __y0 = new GrapeCity.Documents.Excel.AutoIo.Drawing.SheetElement();
            int __startDepth0 = reader.Depth;
            // read prefix
            if (!reader.Read()) {
                throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // From here PopulateShapeProperties may recurse into ReadOfficeArtExtensionList in
            // this file when an "extLst" key appears.
            PopulateShapeProperties(reader, __y0, deserializer);
            if (reader.Depth != __startDepth0) {
                throw deserializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return __y0;
        }
        
        /// <summary>
        /// Fills SheetElement from "bwMode" into Name as text, "xfrm" into Layout, "ln" into Fill,
        /// "scene3d" into Legend, "sp3d" into Axis and "extLst" into Plot. Apart from bwMode, every
        /// key hands its value to a dedicated reader after screening out null.
        /// </summary>
        private static void PopulateShapeProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.SheetElement __t7, UnknownValueHandler deserializer) {
            do {
                switch (reader.TokenType) {
                    case Newtonsoft.Json.JsonToken.PropertyName: {
                        string propertyName = ((string)(reader.Value));
                        switch (propertyName) {
                            // "bwMode" is the only scalar key here. An object or array under it is
                            // skipped and Name is left unchanged.
                            case "bwMode":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t7.Name = null;
                                    break;
                                }
                                if (((reader.TokenType == Newtonsoft.Json.JsonToken.StartObject) 
                                            || (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray))) {
                                    deserializer.SkipUnknownValue("SjsJsonAnonymousType224", propertyName, reader);
                                    break;
                                }
                                {
                                    __t7.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // "xfrm" is read by ReadTransform2d into Layout. That callee is
                            // responsible for accepting or skipping whatever token it is given.
                            case "xfrm":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t7.Layout = null;
                                    break;
                                }
                                {
                                    __t7.Layout = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadTransform2d(reader, deserializer);
                                }
                                break;
                            // "ln" uses ReadLineProperties, as in the text run reader, but stores
                            // the result in Fill.
                            case "ln":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t7.Fill = null;
                                    break;
                                }
                                {
                                    __t7.Fill = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadLineProperties(reader, deserializer);
                                }
                                break;
                            // "scene3d" is parsed by ReadScene3D and stored in Legend.
                            case "scene3d":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t7.Legend = null;
                                    break;
                                }
                                {
                                    __t7.Legend = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadScene3D(reader, deserializer);
                                }
                                break;
                            // "sp3d" is parsed by ReadShape3D and stored in Axis.
                            case "sp3d":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t7.Axis = null;
                                    break;
                                }
                                {
                                    __t7.Axis = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadShape3D(reader, deserializer);
                                }
                                break;
                            // "extLst" is read by ReadOfficeArtExtensionList. That method unwraps
                            // a leading array, returns null for a non-object after reporting it,
                            // and otherwise ends on the list's EndObject so the loop resumes at
                            // the next key.
                            case "extLst":
                                if (!reader.Read()) {
                                    throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                    __t7.Plot = null;
                                    break;
                                }
                                {
                                    __t7.Plot = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadOfficeArtExtensionList(reader, deserializer);
                                }
                                break;
                            default:
                                // Keys outside the six known ones are skipped under this object's
                                // tag.
                                deserializer.SkipUnknownProperty("SjsJsonAnonymousType224", propertyName, reader);
                                break;
                        }
                    }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw deserializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        
        /// <summary>
        /// Reads a shape-geometry wrapper object into a new SettingsHolder. A non-object token is
        /// reported through the handler and yields null.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.SettingsHolder ReadShapeGeometry(Newtonsoft.Json.JsonReader reader, UnknownValueHandler deserializer) {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) {
                deserializer.SkipUnknownValue("SjsJsonAnonymousType614", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            GrapeCity.Documents.Excel.AutoIo.Drawing.SettingsHolder __y0 = new GrapeCity.Documents.Excel.AutoIo.Drawing.SettingsHolder();
            int __startDepth0 = reader.Depth;
            // read prefix
            if (!reader.Read()) {
                throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // The wrapper normally has a single key, but PopulateShapeGeometry tolerates and skips
            // any others before the closing brace.
            PopulateShapeGeometry(reader, __y0, deserializer);
            if (reader.Depth != __startDepth0) {
                throw deserializer.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return __y0;
        }
        
        /// <summary>
        /// Fills SettingsHolder from the single recognised key "custGeom". Its value goes to
        /// ReadCustomGeometry2d and is stored in Settings. As with the extension list, the if/else
        /// replaces a switch because only one key is known.
        /// </summary>
        private static void PopulateShapeGeometry(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.SettingsHolder __t8, UnknownValueHandler deserializer) {
            do {
                switch (reader.TokenType) {
                    case Newtonsoft.Json.JsonToken.PropertyName: {
                        string propertyName = ((string)(reader.Value));
                        if ((propertyName == "custGeom")) {
                            if (!reader.Read()) {
                                throw deserializer.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            // Null clears Settings. Any other token, including a scalar, is passed
                            // on to ReadCustomGeometry2d to handle.
                            if ((reader.TokenType == Newtonsoft.Json.JsonToken.Null)) {
                                __t8.Settings = null;
                            }
                            else {
                                // ReadCustomGeometry2d must end on the last token of the custGeom
                                // value, otherwise the next loop iteration meets a non-key token
                                // and throws.
                                __t8.Settings = GrapeCity.Documents.Excel.AutoIo.DrawingJsonReader2.ReadCustomGeometry2d(reader, deserializer);
                            }
                        }
                        else {
                            // Every other key is skipped under this type's tag, so extra keys next
                            // to custGeom do not stop the read.
                            deserializer.SkipUnknownProperty("SjsJsonAnonymousType614", propertyName, reader);
                        }
                    }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw deserializer.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
    }
}
