/*
 * Builds a tree of slicer cache objects from a JSON token stream read through Newtonsoft.Json.
 * Reading starts at LoadSlicerCacheRoot and goes down through private methods, most of them in
 * pairs: an entry method checks that the reader is on StartObject or StartArray and records the
 * reader depth, then a loop method reads the contents, and the entry method confirms that the
 * reader has come back to that depth on the matching closing token. Every method works on the same
 * forward-only reader, so each one leaves the reader on the last token of the value it read, and
 * the caller's next Read moves on from there. Properties that are not recognised, and values of
 * the wrong shape, go to the UnknownValueHandler, which also builds the exceptions thrown for
 * truncated input or tokens in the wrong place.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// The class has only static methods and no fields, so it keeps no state between calls; all
    /// position state lives in the JsonReader passed in. Every private method here is reached
    /// through a chain of calls that starts at LoadSlicerCacheRoot.
    /// </summary>
    internal class SlicerCacheReader {
        
        /// <summary>
        /// Public entry point. It accepts a reader that has not started yet (TokenType None) or one
        /// already on the root StartObject. Any other first token goes to objHandler, and the
        /// method returns the type's default value instead of throwing. On success the reader is
        /// left on the root's EndObject, not past it. Example: {"slicerCacheDefinition":null}
        /// yields a SlicerCacheRoot whose Cache is null.
        /// </summary>
        public static GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheRoot LoadSlicerCacheRoot(Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            // A new JsonReader reports None before its first Read, so one Read moves it onto the
            // first token. The result of this Read is not checked; for empty input the token stays
            // None and the StartObject test below sends it to the handler.
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject) {
                // The label and StartObjectMarker go to the handler with the reader. Whatever the
                // handler does, this method then returns the default value, so callers of
                // LoadSlicerCacheRoot must be ready for a result that carries nothing.
                objHandler.SkipUnknownValue("SjsCtSlicerCacheRoot", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return default(global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheRoot);
            }
            // The object is created before any property is read, so an empty object {} still
            // yields an instance whose fields keep the values the constructor gave them.
            global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheRoot retVal = new global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheRoot();
            // This is the depth of the StartObject token. Newtonsoft.Json reports the matching
            // EndObject at the same depth, and the property names inside one level deeper. For a
            // root object, StartObject and EndObject are at depth 0 and each property name is at
            // depth 1.
            int originalDepth = reader.Depth;
            // Moves from StartObject onto the first property name, or straight onto EndObject for
            // {}. If the input ends right after the opening brace, it is reported as truncated.
            if (!reader.Read()) throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
            // Fills retVal in place and returns once the reader reaches this object's EndObject.
            DeserializeSjsCtSlicerCacheRootProperties(reader, retVal, objHandler);
            // Checks the hand-off between methods: the property loop must stop on this object's
            // own EndObject. If the reader ends up at any other depth, an exception is thrown
            // instead of returning a partly read object.
            if (reader.Depth != originalDepth) throw objHandler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }
        
        /// <summary>
        /// Property loop for the root object. It starts with the reader on the first token after
        /// StartObject. Each pass handles one property and leaves the reader on the last token of
        /// its value, so the Read in the while condition lands on the next property name or on
        /// EndObject. Only slicerCacheDefinition is read into a field. If the same name appears
        /// twice, the later value replaces the earlier one.
        /// </summary>
        private static void DeserializeSjsCtSlicerCacheRootProperties(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheRoot retVal, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            do {
                switch (reader.TokenType) {
                    case JsonToken.PropertyName:
                        // A PropertyName token carries the name as a string in Value, so this cast
                        // is safe on this branch.
                        string jsonPropName = (string)reader.Value;
                        switch (jsonPropName) {
                            // The same steps apply to every nested-object property in this class:
                            // move onto the value, store null for JSON null, and otherwise hand
                            // off with the reader on the value's first token.
                            case "slicerCacheDefinition":
                                // A property name must be followed by a value. If the stream ends
                                // here, the input is reported as truncated instead of leaving the
                                // field unset without notice.
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // JSON null clears the field explicitly. This differs from leaving
                                // the property out, which keeps whatever value the constructor
                                // set.
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Cache = null;
                                }
                                else {
                                    // Deserialize0000 reads the whole nested object and returns
                                    // with the reader on its EndObject. A non-object value, such
                                    // as a number, goes to the handler, and the default result is
                                    // stored in Cache.
                                    retVal.Cache = Deserialize0000(reader, objHandler);
                                }
                                break;
                            default:
                                // The reader is still on the PropertyName token, not on the value,
                                // so the handler receives the name and has to deal with the value
                                // itself. The loop's next Read continues from wherever the handler
                                // leaves the reader.
                                objHandler.SkipUnknownProperty("SjsCtSlicerCacheRoot", jsonPropName, reader);
                                break;
                        }
                        break;
                    // The loop ends on EndObject and leaves the reader there, which is what the
                    // depth check in LoadSlicerCacheRoot expects.
                    case JsonToken.EndObject:
                        return;
                    // After a value has been read, the only tokens allowed inside an object are a
                    // property name or the closing brace. Any other token means the reader is out
                    // of step, so reading stops with an exception.
                    default:
                        throw objHandler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        
        /// <summary>
        /// Reads one slicer cache definition object. It has the same contract as
        /// LoadSlicerCacheRoot: it starts with the reader on the value that follows
        /// slicerCacheDefinition and returns with the reader on the matching EndObject. For a
        /// non-object value it hands the value to the handler and returns the default. Example:
        /// "slicerCacheDefinition":"x" gives a String token, which is skipped, and Cache receives
        /// the default.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheDefinition Deserialize0000(Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            // When called from the root loop the reader is already on the value, so this Read only
            // runs if the method were started on a reader that has not begun.
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject) {
                // The label passed here is the one that belongs to the definition object, so the
                // handler can tell which level had a value of the wrong shape.
                objHandler.SkipUnknownValue("SjsCtSlicerCacheDefinition", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return default(global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheDefinition);
            }
            global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheDefinition retVal = new global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheDefinition();
            // For a definition nested under the root, StartObject is at depth 1, so the matching
            // EndObject must also report depth 1 when Deserialize0001 returns.
            int originalDepth = reader.Depth;
            if (!reader.Read()) throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
            // Deserialize0001 fills the fields of retVal in place. Properties that do not appear
            // leave their fields as the constructor set them.
            Deserialize0001(reader, retVal, objHandler);
            if (reader.Depth != originalDepth) throw objHandler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }
        
        /// <summary>
        /// Property loop for the definition object. Two properties are plain text (name,
        /// sourceName) and three are nested objects (pivotTables, data, extLst). JSON names go into
        /// fields with different names: sourceName goes to Caption, pivotTables to Levels and
        /// extLst to Selection. Fields whose property never appears keep their constructor values.
        /// </summary>
        private static void Deserialize0001(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheDefinition retVal, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            do {
                switch (reader.TokenType) {
                    case JsonToken.PropertyName:
                        string jsonPropName = (string)reader.Value;
                        switch (jsonPropName) {
                            case "name":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Name = null;
                                }
                                else if (((reader.TokenType == JsonToken.StartObject) 
                                            || (reader.TokenType == JsonToken.StartArray))) {
                                    objHandler.SkipUnknownValue("SjsCtSlicerCacheDefinition", jsonPropName, reader);
                                }
                                else {
                                    // Any scalar is accepted and turned into text with
                                    // Convert.ToString before it reaches the converter. A JSON
                                    // number 12 becomes "12" and true becomes "True".
                                    // Convert.ToString(object) formats numbers with the current
                                    // culture. If the reader is set to parse dates, a date-like
                                    // string arrives as a Date token and is reformatted here as
                                    // well.
                                    retVal.Name = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // sourceName is stored in Caption. Null, objects or arrays, and
                            // scalars are handled exactly as for name above.
                            case "sourceName":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Caption = null;
                                }
                                else if (((reader.TokenType == JsonToken.StartObject) 
                                            || (reader.TokenType == JsonToken.StartArray))) {
                                    objHandler.SkipUnknownValue("SjsCtSlicerCacheDefinition", jsonPropName, reader);
                                }
                                else {
                                    retVal.Caption = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // pivotTables holds an object, not an array. The list itself is under
                            // that object's pivotTable property. The wrapper object is stored in
                            // Levels through Deserialize0002.
                            case "pivotTables":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Levels = null;
                                }
                                else {
                                    // Deserialize0002 returns with the reader on the wrapper's
                                    // EndObject, so the next Read in this loop finds the next
                                    // property name of the definition.
                                    retVal.Levels = Deserialize0002(reader, objHandler);
                                }
                                break;
                            // data is nested two objects deep: data, then tabular, then the
                            // details. These are read by Deserialize0007 and then Deserialize0009,
                            // and each level checks its own depth.
                            case "data":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Data = null;
                                }
                                else {
                                    retVal.Data = Deserialize0007(reader, objHandler);
                                }
                                break;
                            // The definition's extLst is read as a SlicerCacheSelection by
                            // Deserialize0020. The tabular cache has its own extLst, which
                            // Deserialize0015 reads into a different type, so the two are not
                            // interchangeable.
                            case "extLst":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Selection = null;
                                }
                                else {
                                    retVal.Selection = Deserialize0020(reader, objHandler);
                                }
                                break;
                            default:
                                // The switch compares names case by case and exactly. A name such
                                // as "Name" with a capital letter does not match "name"; it goes
                                // to the handler and fills no field.
                                objHandler.SkipUnknownProperty("SjsCtSlicerCacheDefinition", jsonPropName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw objHandler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        
        /// <summary>
        /// Reads the pivotTables wrapper object, whose only recognised content is the pivotTable
        /// array. {"pivotTable":[...]} yields a SlicerCacheLevels whose Levels holds the list. {}
        /// yields one whose Levels keeps its initial value.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheLevels Deserialize0002(Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject) {
                // A value that is not an object, such as an array given directly under
                // pivotTables, goes to the handler here. The definition's Levels field then
                // receives the default.
                objHandler.SkipUnknownValue("SjsCtSlicerCachePivotTables", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return default(global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheLevels);
            }
            global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheLevels retVal = new global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheLevels();
            int originalDepth = reader.Depth;
            if (!reader.Read()) throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
            // Reads the wrapper's properties until its EndObject, which must be at the depth
            // recorded just above.
            Deserialize0003(reader, retVal, objHandler);
            if (reader.Depth != originalDepth) throw objHandler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }
        
        /// <summary>
        /// Property loop for the wrapper. pivotTable must be a JSON array. If an object arrives
        /// instead, Deserialize0029 passes it to the handler and the default is stored.
        /// </summary>
        private static void Deserialize0003(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheLevels retVal, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            do {
                switch (reader.TokenType) {
                    case JsonToken.PropertyName:
                        string jsonPropName = (string)reader.Value;
                        switch (jsonPropName) {
                            case "pivotTable":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                // "pivotTable":null sets Levels to null. This differs from an
                                // empty array [], which yields an empty list.
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Levels = null;
                                }
                                else {
                                    // Deserialize0029 returns with the reader on the array's
                                    // EndArray. That is the last token of the value, which is
                                    // where this loop expects the reader to be.
                                    retVal.Levels = Deserialize0029(reader, objHandler);
                                }
                                break;
                            default:
                                objHandler.SkipUnknownProperty("SjsCtSlicerCachePivotTables", jsonPropName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw objHandler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        
        /// <summary>
        /// Reads one element of the pivotTable array. The element loop calls it with the reader on
        /// the element's StartObject and expects it to return on the matching EndObject.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheLevel Deserialize0005(Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject) {
                objHandler.SkipUnknownValue("SjsCtSlicerCachePivotTable", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return default(global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheLevel);
            }
            global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheLevel retVal = new global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheLevel();
            int originalDepth = reader.Depth;
            if (!reader.Read()) throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
            // For an element inside the array, the StartObject depth recorded above includes every
            // enclosing object and the array itself. The matching EndObject must report that same
            // depth.
            Deserialize0006(reader, retVal, objHandler);
            if (reader.Depth != originalDepth) throw objHandler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }
        
        /// <summary>
        /// Property loop for one pivot table element. tabId is read into Source through
        /// DeserializeSjsInteger, and name into Text as text. Example: {"tabId":3,"name":"PT1"}
        /// yields a Source whose LongValue is 3, and Text set from "PT1" after conversion.
        /// </summary>
        private static void Deserialize0006(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheLevel retVal, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            do {
                switch (reader.TokenType) {
                    case JsonToken.PropertyName:
                        string jsonPropName = (string)reader.Value;
                        switch (jsonPropName) {
                            case "tabId":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Source = null;
                                }
                                else {
                                    // DeserializeSjsInteger reads the current value token without
                                    // moving the reader. The reader is still on the scalar when
                                    // this case breaks, and the loop's Read moves on to the next
                                    // name. A quoted "3" goes into TextValue, not LongValue.
                                    retVal.Source = DeserializeSjsInteger(reader, objHandler);
                                }
                                break;
                            case "name":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Text = null;
                                }
                                else if (((reader.TokenType == JsonToken.StartObject) 
                                            || (reader.TokenType == JsonToken.StartArray))) {
                                    // An object or array given for name goes to the handler under
                                    // this element's label, and Text keeps its previous value.
                                    objHandler.SkipUnknownValue("SjsCtSlicerCachePivotTable", jsonPropName, reader);
                                }
                                else {
                                    retVal.Text = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            default:
                                objHandler.SkipUnknownProperty("SjsCtSlicerCachePivotTable", jsonPropName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw objHandler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        
        /// <summary>
        /// Reads the data object. Only its tabular property is recognised, so {"tabular":{...}}
        /// fills Data and anything else leaves Data at its initial value.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheDataHost Deserialize0007(Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject) {
                objHandler.SkipUnknownValue("SjsCtSlicerCacheData", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return default(global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheDataHost);
            }
            global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheDataHost retVal = new global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheDataHost();
            int originalDepth = reader.Depth;
            if (!reader.Read()) throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
            // Reads the data object's properties. The depth check that follows makes sure the
            // nested tabular object did not leave the reader inside itself.
            Deserialize0008(reader, retVal, objHandler);
            if (reader.Depth != originalDepth) throw objHandler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }
        
        /// <summary>
        /// Property loop for the data object. Only tabular is read, and it becomes the
        /// SlicerCacheDetails stored in Data.
        /// </summary>
        private static void Deserialize0008(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheDataHost retVal, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            do {
                switch (reader.TokenType) {
                    case JsonToken.PropertyName:
                        string jsonPropName = (string)reader.Value;
                        switch (jsonPropName) {
                            case "tabular":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Data = null;
                                }
                                else {
                                    // Deserialize0009 reads the whole tabular object and leaves
                                    // the reader on its EndObject.
                                    retVal.Data = Deserialize0009(reader, objHandler);
                                }
                                break;
                            default:
                                objHandler.SkipUnknownProperty("SjsCtSlicerCacheData", jsonPropName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw objHandler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        
        /// <summary>
        /// Reads the tabular cache object, which has the most properties in this class: one
        /// integer, four text fields, a nested items object and a nested extLst object.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheDetails Deserialize0009(Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject) {
                objHandler.SkipUnknownValue("SjsCtTabularSlicerCache", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return default(global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheDetails);
            }
            global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheDetails retVal = new global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheDetails();
            int originalDepth = reader.Depth;
            if (!reader.Read()) throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
            // Fills the fields of the tabular object in place. Properties may arrive in any order,
            // because each one is matched by name as it comes.
            Deserialize0010(reader, retVal, objHandler);
            if (reader.Depth != originalDepth) throw objHandler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }
        
        /// <summary>
        /// Property loop for the tabular cache. pivotCacheId goes to Reference, sortOrder to
        /// Caption, customListSort to SourceName, showMissing to Key, crossFilter to FilterText,
        /// items to Criteria and extLst to Sort. Each field is filled only if its property appears.
        /// </summary>
        private static void Deserialize0010(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheDetails retVal, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            do {
                switch (reader.TokenType) {
                    case JsonToken.PropertyName:
                        string jsonPropName = (string)reader.Value;
                        switch (jsonPropName) {
                            case "pivotCacheId":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Reference = null;
                                }
                                else {
                                    // pivotCacheId keeps both integer and string forms. 7 sets
                                    // LongValue to 7, while "7" sets TextValue and leaves
                                    // LongValue as the constructor set it.
                                    retVal.Reference = DeserializeSjsInteger(reader, objHandler);
                                }
                                break;
                            case "sortOrder":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Caption = null;
                                }
                                else if (((reader.TokenType == JsonToken.StartObject) 
                                            || (reader.TokenType == JsonToken.StartArray))) {
                                    objHandler.SkipUnknownValue("SjsCtTabularSlicerCache", jsonPropName, reader);
                                }
                                else {
                                    // sortOrder is kept as text and not checked against any set of
                                    // values here; any scalar is accepted.
                                    retVal.Caption = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            case "customListSort":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.SourceName = null;
                                }
                                else if (((reader.TokenType == JsonToken.StartObject) 
                                            || (reader.TokenType == JsonToken.StartArray))) {
                                    objHandler.SkipUnknownValue("SjsCtTabularSlicerCache", jsonPropName, reader);
                                }
                                else {
                                    retVal.SourceName = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // showMissing and crossFilter are stored as text, not as booleans.
                            // JSON false arrives as a Boolean token and becomes "False" through
                            // Convert.ToString before the converter. A string value is passed on
                            // as its own text.
                            case "showMissing":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Key = null;
                                }
                                else if (((reader.TokenType == JsonToken.StartObject) 
                                            || (reader.TokenType == JsonToken.StartArray))) {
                                    objHandler.SkipUnknownValue("SjsCtTabularSlicerCache", jsonPropName, reader);
                                }
                                else {
                                    // Key stores the text form of showMissing, so code reading Key
                                    // compares strings, for example "True" rather than a bool.
                                    retVal.Key = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            case "crossFilter":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.FilterText = null;
                                }
                                else if (((reader.TokenType == JsonToken.StartObject) 
                                            || (reader.TokenType == JsonToken.StartArray))) {
                                    objHandler.SkipUnknownValue("SjsCtTabularSlicerCache", jsonPropName, reader);
                                }
                                else {
                                    retVal.FilterText = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            // items is an object holding count and the i array. Deserialize0011
                            // reads it into Criteria.
                            case "items":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Criteria = null;
                                }
                                else {
                                    retVal.Criteria = Deserialize0011(reader, objHandler);
                                }
                                break;
                            // This extLst is read into a SlicerCacheSortOrder by Deserialize0015,
                            // unlike the definition's extLst.
                            case "extLst":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Sort = null;
                                }
                                else {
                                    retVal.Sort = Deserialize0015(reader, objHandler);
                                }
                                break;
                            default:
                                objHandler.SkipUnknownProperty("SjsCtTabularSlicerCache", jsonPropName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw objHandler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        
        /// <summary>
        /// Reads the items object of a tabular cache. It returns with the reader on the object's
        /// EndObject, or returns the default after giving a non-object value to the handler.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheCriteria Deserialize0011(Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject) {
                objHandler.SkipUnknownValue("SjsCtTabularSlicerCacheItems", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return default(global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheCriteria);
            }
            global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheCriteria retVal = new global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheCriteria();
            int originalDepth = reader.Depth;
            if (!reader.Read()) throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
            // Reads count and i in whatever order they appear. The depth check afterwards makes
            // sure the i array was read through to its EndArray.
            Deserialize0012(reader, retVal, objHandler);
            if (reader.Depth != originalDepth) throw objHandler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }
        
        /// <summary>
        /// Property loop for items. count goes into Owner and the i array into Entries. The two are
        /// not compared: {"count":5,"i":[{}]} yields an Owner whose LongValue is 5 and a single
        /// entry.
        /// </summary>
        private static void Deserialize0012(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheCriteria retVal, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            do {
                switch (reader.TokenType) {
                    case JsonToken.PropertyName:
                        string jsonPropName = (string)reader.Value;
                        switch (jsonPropName) {
                            case "count":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Owner = null;
                                }
                                else {
                                    // count goes through DeserializeSjsInteger, so a Float such as
                                    // 5.0 is not rounded. It goes to the handler, and Owner holds
                                    // an IntegerValue with neither form set.
                                    retVal.Owner = DeserializeSjsInteger(reader, objHandler);
                                }
                                break;
                            case "i":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Entries = null;
                                }
                                else {
                                    // Deserialize0031 yields a list that keeps the order and the
                                    // number of the array's elements, including null placeholders.
                                    retVal.Entries = Deserialize0031(reader, objHandler);
                                }
                                break;
                            default:
                                objHandler.SkipUnknownProperty("SjsCtTabularSlicerCacheItems", jsonPropName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw objHandler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        
        /// <summary>
        /// Reads one element of the i array. The element loop calls it only for StartObject tokens
        /// and expects it to return on the matching EndObject.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheEntry Deserialize0013(Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject) {
                objHandler.SkipUnknownValue("SjsCtTabularSlicerCacheItem", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return default(global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheEntry);
            }
            global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheEntry retVal = new global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheEntry();
            int originalDepth = reader.Depth;
            if (!reader.Read()) throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
            // Reads x, s and nd. The object's EndObject must then be at the same depth as its
            // StartObject.
            Deserialize0014(reader, retVal, objHandler);
            if (reader.Depth != originalDepth) throw objHandler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }
        
        /// <summary>
        /// Property loop for one item. x is read into Source as an integer, and s and nd into Name
        /// and Value as text. Example: {"x":0,"s":true} yields a Source whose LongValue is 0, and a
        /// Name built from "True".
        /// </summary>
        private static void Deserialize0014(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheEntry retVal, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            do {
                switch (reader.TokenType) {
                    case JsonToken.PropertyName:
                        string jsonPropName = (string)reader.Value;
                        switch (jsonPropName) {
                            case "x":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Source = null;
                                }
                                else {
                                    // x goes into an IntegerValue and not a plain number, so a
                                    // string x such as "0" is kept as TextValue.
                                    retVal.Source = DeserializeSjsInteger(reader, objHandler);
                                }
                                break;
                            case "s":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Name = null;
                                }
                                else if (((reader.TokenType == JsonToken.StartObject) 
                                            || (reader.TokenType == JsonToken.StartArray))) {
                                    objHandler.SkipUnknownValue("SjsCtTabularSlicerCacheItem", jsonPropName, reader);
                                }
                                else {
                                    retVal.Name = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            case "nd":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Value = null;
                                }
                                else if (((reader.TokenType == JsonToken.StartObject) 
                                            || (reader.TokenType == JsonToken.StartArray))) {
                                    objHandler.SkipUnknownValue("SjsCtTabularSlicerCacheItem", jsonPropName, reader);
                                }
                                else {
                                    // nd is text like s, so a numeric nd such as 1 is stored from
                                    // "1".
                                    retVal.Value = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            default:
                                objHandler.SkipUnknownProperty("SjsCtTabularSlicerCacheItem", jsonPropName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw objHandler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        
        /// <summary>
        /// Reads the tabular cache's extLst object. Only its ext array is recognised, and it fills
        /// Keys.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSortOrder Deserialize0015(Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject) {
                objHandler.SkipUnknownValue("SjsCtExtensionList", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return default(global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSortOrder);
            }
            global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSortOrder retVal = new global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSortOrder();
            int originalDepth = reader.Depth;
            if (!reader.Read()) throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
            // Reads the ext array and any unknown properties until the object's EndObject.
            Deserialize0016(reader, retVal, objHandler);
            if (reader.Depth != originalDepth) throw objHandler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }
        
        /// <summary>
        /// Property loop for the tabular extLst. ext must be an array of objects, read by
        /// Deserialize0033 into SlicerCacheSortKey entries.
        /// </summary>
        private static void Deserialize0016(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSortOrder retVal, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            do {
                switch (reader.TokenType) {
                    case JsonToken.PropertyName:
                        string jsonPropName = (string)reader.Value;
                        switch (jsonPropName) {
                            case "ext":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Keys = null;
                                }
                                else {
                                    // "ext":null stores null in Keys, while "ext":[] yields an
                                    // empty list.
                                    retVal.Keys = Deserialize0033(reader, objHandler);
                                }
                                break;
                            default:
                                objHandler.SkipUnknownProperty("SjsCtExtensionList", jsonPropName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw objHandler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        
        /// <summary>
        /// Reads one element of the tabular ext array. Only uri is recognised. Every other property
        /// in the element, however deeply nested, goes to the handler.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSortKey Deserialize0018(Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject) {
                objHandler.SkipUnknownValue("SjsCtExtension", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return default(global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSortKey);
            }
            global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSortKey retVal = new global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSortKey();
            int originalDepth = reader.Depth;
            if (!reader.Read()) throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
            // Reads the element's properties. The depth check makes sure that values skipped by
            // the handler did not leave the reader in the middle of the element.
            Deserialize0019(reader, retVal, objHandler);
            if (reader.Depth != originalDepth) throw objHandler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }
        
        /// <summary>
        /// Property loop for an ext element. uri is stored in Name as text. An element with no uri
        /// keeps Name at its initial value.
        /// </summary>
        private static void Deserialize0019(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSortKey retVal, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            do {
                switch (reader.TokenType) {
                    case JsonToken.PropertyName:
                        string jsonPropName = (string)reader.Value;
                        switch (jsonPropName) {
                            case "uri":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Name = null;
                                }
                                else if (((reader.TokenType == JsonToken.StartObject) 
                                            || (reader.TokenType == JsonToken.StartArray))) {
                                    objHandler.SkipUnknownValue("SjsCtExtension", jsonPropName, reader);
                                }
                                else {
                                    // A uri given as a number, for example 5, is still accepted
                                    // and stored from "5", because any scalar goes through
                                    // Convert.ToString.
                                    retVal.Name = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            default:
                                objHandler.SkipUnknownProperty("SjsCtExtension", jsonPropName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw objHandler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        
        /// <summary>
        /// Reads the definition's extLst object. Only its ext array is recognised, and it fills
        /// Selections.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSelection Deserialize0020(Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject) {
                objHandler.SkipUnknownValue("SjsCtSlicerCacheExtensionList", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return default(global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSelection);
            }
            global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSelection retVal = new global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSelection();
            int originalDepth = reader.Depth;
            if (!reader.Read()) throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
            // Reads ext and any unknown properties until the object's EndObject.
            Deserialize0021(reader, retVal, objHandler);
            if (reader.Depth != originalDepth) throw objHandler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }
        
        /// <summary>
        /// Property loop for the definition's extLst. ext is read by Deserialize0035 into
        /// SlicerCacheSelectionEntry items, not into the sort keys used by the tabular extLst.
        /// </summary>
        private static void Deserialize0021(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSelection retVal, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            do {
                switch (reader.TokenType) {
                    case JsonToken.PropertyName:
                        string jsonPropName = (string)reader.Value;
                        switch (jsonPropName) {
                            case "ext":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Selections = null;
                                }
                                else {
                                    // Deserialize0035 leaves the reader on the array's EndArray,
                                    // the last token of this property's value.
                                    retVal.Selections = Deserialize0035(reader, objHandler);
                                }
                                break;
                            default:
                                objHandler.SkipUnknownProperty("SjsCtSlicerCacheExtensionList", jsonPropName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw objHandler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        
        /// <summary>
        /// Reads one element of the definition's ext array. An element can carry tableSlicerCache,
        /// slicerCacheHideItemsWithNoData, both or neither.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSelectionEntry Deserialize0023(Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject) {
                objHandler.SkipUnknownValue("SjsCtSlicerCacheExt", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return default(global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSelectionEntry);
            }
            global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSelectionEntry retVal = new global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSelectionEntry();
            int originalDepth = reader.Depth;
            if (!reader.Read()) throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
            // Reads the two optional sub-objects. The depth check confirms that the reader is back
            // on this element's EndObject.
            Deserialize0024(reader, retVal, objHandler);
            if (reader.Depth != originalDepth) throw objHandler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }
        
        /// <summary>
        /// Property loop for a definition ext element. tableSlicerCache goes to Range through
        /// Deserialize0025, and slicerCacheHideItemsWithNoData goes to Marker through
        /// Deserialize0027.
        /// </summary>
        private static void Deserialize0024(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSelectionEntry retVal, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            do {
                switch (reader.TokenType) {
                    case JsonToken.PropertyName:
                        string jsonPropName = (string)reader.Value;
                        switch (jsonPropName) {
                            case "tableSlicerCache":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Range = null;
                                }
                                else {
                                    retVal.Range = Deserialize0025(reader, objHandler);
                                }
                                break;
                            case "slicerCacheHideItemsWithNoData":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Marker = null;
                                }
                                else {
                                    // Marker records only that the property was present as an
                                    // object. Deserialize0027 reads nothing into it.
                                    retVal.Marker = Deserialize0027(reader, objHandler);
                                }
                                break;
                            default:
                                objHandler.SkipUnknownProperty("SjsCtSlicerCacheExt", jsonPropName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw objHandler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        
        /// <summary>
        /// Reads the tableSlicerCache object. It returns with the reader on its EndObject, or
        /// returns the default when the value is not an object.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheRange Deserialize0025(Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject) {
                objHandler.SkipUnknownValue("SjsCtSlicerCacheTableSlicerCache", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return default(global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheRange);
            }
            global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheRange retVal = new global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheRange();
            int originalDepth = reader.Depth;
            if (!reader.Read()) throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
            // Reads tableId, column and the two text settings. The depth check confirms that the
            // reader is back on this object's EndObject.
            Deserialize0026(reader, retVal, objHandler);
            if (reader.Depth != originalDepth) throw objHandler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }
        
        /// <summary>
        /// Property loop for tableSlicerCache. tableId goes to Start and column to End as integers;
        /// sortOrder goes to StartText and crossFilter to EndText as text. Example:
        /// {"tableId":1,"column":2} yields Start.LongValue 1 and End.LongValue 2, and the text
        /// fields are not touched.
        /// </summary>
        private static void Deserialize0026(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheRange retVal, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            do {
                switch (reader.TokenType) {
                    case JsonToken.PropertyName:
                        string jsonPropName = (string)reader.Value;
                        switch (jsonPropName) {
                            case "tableId":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.Start = null;
                                }
                                else {
                                    retVal.Start = DeserializeSjsInteger(reader, objHandler);
                                }
                                break;
                            case "column":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.End = null;
                                }
                                else {
                                    // column is read the same way as tableId, so "column":"B"
                                    // lands in End.TextValue and End.LongValue keeps its initial
                                    // value.
                                    retVal.End = DeserializeSjsInteger(reader, objHandler);
                                }
                                break;
                            case "sortOrder":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.StartText = null;
                                }
                                else if (((reader.TokenType == JsonToken.StartObject) 
                                            || (reader.TokenType == JsonToken.StartArray))) {
                                    objHandler.SkipUnknownValue("SjsCtSlicerCacheTableSlicerCache", jsonPropName, reader);
                                }
                                else {
                                    retVal.StartText = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            case "crossFilter":
                                if (!reader.Read()) {
                                    throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == JsonToken.Null) {
                                    retVal.EndText = null;
                                }
                                else if (((reader.TokenType == JsonToken.StartObject) 
                                            || (reader.TokenType == JsonToken.StartArray))) {
                                    objHandler.SkipUnknownValue("SjsCtSlicerCacheTableSlicerCache", jsonPropName, reader);
                                }
                                else {
                                    // crossFilter is text here as in the tabular cache: JSON true
                                    // becomes "True" before conversion.
                                    retVal.EndText = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                                }
                                break;
                            default:
                                objHandler.SkipUnknownProperty("SjsCtSlicerCacheTableSlicerCache", jsonPropName, reader);
                                break;
                        }
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw objHandler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        
        /// <summary>
        /// Reads the slicerCacheHideItemsWithNoData object. It has no recognised properties, so the
        /// result only shows that the object was present.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheMarker Deserialize0027(Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartObject) {
                objHandler.SkipUnknownValue("SjsCtSlicerCacheHideItemsWithNoData", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return default(global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheMarker);
            }
            global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheMarker retVal = new global::GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheMarker();
            int originalDepth = reader.Depth;
            if (!reader.Read()) throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
            // Even with nothing to read, the loop still has to walk to the EndObject, so that the
            // caller continues after this object.
            Deserialize0028(reader, retVal, objHandler);
            if (reader.Depth != originalDepth) throw objHandler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }
        
        /// <summary>
        /// Property loop that recognises no names: every property goes to the handler. {} and
        /// {"a":1} both yield a SlicerCacheMarker with its fields as the constructor set them.
        /// Tokens out of place still raise the usual exception.
        /// </summary>
        private static void Deserialize0028(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheMarker retVal, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            do {
                switch (reader.TokenType) {
                    case JsonToken.PropertyName:
                        string jsonPropName = (string)reader.Value;
                        objHandler.SkipUnknownProperty("SjsCtSlicerCacheHideItemsWithNoData", jsonPropName, reader);
                        break;
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw objHandler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        
        /// <summary>
        /// Entry method for the pivotTable array. Unlike the object readers, it throws when the
        /// reader has not started and the first Read finds nothing. A value that is not an array,
        /// such as {}, goes to the handler with StartArrayMarker, and null is returned because the
        /// return type is an interface.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheLevel> Deserialize0029(Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            if ((reader.TokenType == global::Newtonsoft.Json.JsonToken.None) && (!reader.Read())) {
                throw objHandler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartArray) {
                objHandler.SkipUnknownValue("IReadOnlyListOfSjsCtSlicerCachePivotTable", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return default(System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheLevel>);
            }
            // The list is created before any element is read, so [] yields an empty list with
            // Count 0, not null.
            System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheLevel> retVal = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheLevel>();
            // This is the depth of StartArray. Newtonsoft.Json reports the matching EndArray at
            // this same depth, and the elements one level deeper.
            int originalDepth = reader.Depth;
            // Moves onto the first element, or straight onto EndArray for an empty array.
            if (!reader.Read()) throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
            Deserialize0030(reader, retVal, objHandler);
            if (reader.Depth != originalDepth) throw objHandler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }
        
        /// <summary>
        /// Element loop. Every token other than EndArray adds exactly one entry, so positions in
        /// the list match positions in the JSON array. Example: [{"tabId":1},null,7] yields three
        /// entries: a SlicerCacheLevel, null, and null for the 7 that went to the handler.
        /// </summary>
        private static void Deserialize0030(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheLevel> retVal, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            do {
                GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheLevel curValue;
                switch (reader.TokenType) {
                    case JsonToken.StartObject:
                        // Deserialize0005 returns on the element's EndObject, so the loop's Read
                        // lands on the next element or on EndArray.
                        curValue = Deserialize0005(reader, objHandler);
                        break;
                    // A JSON null element is kept as a null entry, not dropped, so code that uses
                    // the list must check each element.
                    case JsonToken.Null:
                        curValue = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        // Numbers, strings, booleans and nested arrays go to the handler with
                        // ArrayElementMarker. A null placeholder is then added to keep the count
                        // aligned with the input.
                        objHandler.SkipUnknownValue("IReadOnlyListOfSjsCtSlicerCachePivotTable", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        curValue = default(GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheLevel);
                        break;
                }
                // All three non-EndArray cases reach this Add. EndArray returns before it.
                retVal.Add(curValue);
            } while (reader.Read());
        }
        
        /// <summary>
        /// Entry method for the items i array. It has the same shape as Deserialize0029: it throws
        /// on an empty unstarted reader, returns null for a value that is not an array, and returns
        /// an empty list for [].
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheEntry> Deserialize0031(Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            if ((reader.TokenType == global::Newtonsoft.Json.JsonToken.None) && (!reader.Read())) {
                throw objHandler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartArray) {
                objHandler.SkipUnknownValue("IReadOnlyListOfSjsCtTabularSlicerCacheItem", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return default(System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheEntry>);
            }
            System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheEntry> retVal = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheEntry>();
            int originalDepth = reader.Depth;
            if (!reader.Read()) throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
            // Reads the elements until EndArray. The depth check confirms that EndArray matches
            // the StartArray recorded above.
            Deserialize0032(reader, retVal, objHandler);
            if (reader.Depth != originalDepth) throw objHandler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }
        
        /// <summary>
        /// Element loop for i. Example: [{"x":0},{"x":1}] yields two SlicerCacheEntry objects, in
        /// order, whose Source.LongValue is 0 and 1.
        /// </summary>
        private static void Deserialize0032(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheEntry> retVal, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            do {
                GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheEntry curValue;
                switch (reader.TokenType) {
                    case JsonToken.StartObject:
                        // Each object element is read by Deserialize0013, which leaves the reader
                        // on that element's EndObject.
                        curValue = Deserialize0013(reader, objHandler);
                        break;
                    case JsonToken.Null:
                        curValue = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        // A scalar element such as "a" goes to the handler and is represented by a
                        // null entry, so Entries.Count still equals the number of array elements.
                        objHandler.SkipUnknownValue("IReadOnlyListOfSjsCtTabularSlicerCacheItem", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        curValue = default(GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheEntry);
                        break;
                }
                retVal.Add(curValue);
            } while (reader.Read());
        }
        
        /// <summary>
        /// Entry method for the ext array of the tabular cache's extLst. It returns null for a
        /// value that is not an array and an empty list for [].
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSortKey> Deserialize0033(Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            if ((reader.TokenType == global::Newtonsoft.Json.JsonToken.None) && (!reader.Read())) {
                throw objHandler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartArray) {
                objHandler.SkipUnknownValue("IReadOnlyListOfSjsCtExtension", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return default(System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSortKey>);
            }
            System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSortKey> retVal = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSortKey>();
            int originalDepth = reader.Depth;
            if (!reader.Read()) throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
            // Reads the sort-key elements. The depth check confirms that the array was consumed
            // through its EndArray.
            Deserialize0034(reader, retVal, objHandler);
            if (reader.Depth != originalDepth) throw objHandler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }
        
        /// <summary>
        /// Element loop for the tabular ext array. Objects become SlicerCacheSortKey entries
        /// through Deserialize0018, and null elements and unsupported tokens become null entries.
        /// </summary>
        private static void Deserialize0034(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSortKey> retVal, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            do {
                GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSortKey curValue;
                switch (reader.TokenType) {
                    case JsonToken.StartObject:
                        // Deserialize0018 reads only uri from each element and leaves the reader
                        // on the element's EndObject.
                        curValue = Deserialize0018(reader, objHandler);
                        break;
                    case JsonToken.Null:
                        curValue = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        objHandler.SkipUnknownValue("IReadOnlyListOfSjsCtExtension", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        curValue = default(GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSortKey);
                        break;
                }
                retVal.Add(curValue);
            } while (reader.Read());
        }
        
        /// <summary>
        /// Entry method for the ext array of the definition's extLst. It returns null for a value
        /// that is not an array and an empty list for [].
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSelectionEntry> Deserialize0035(Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            if ((reader.TokenType == global::Newtonsoft.Json.JsonToken.None) && (!reader.Read())) {
                throw objHandler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            }
            if (reader.TokenType != global::Newtonsoft.Json.JsonToken.StartArray) {
                objHandler.SkipUnknownValue("IReadOnlyListOfSjsCtSlicerCacheExt", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return default(System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSelectionEntry>);
            }
            System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSelectionEntry> retVal = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSelectionEntry>();
            int originalDepth = reader.Depth;
            if (!reader.Read()) throw objHandler.CreateException("Error reading from JsonReader. File was truncated.");
            // Reads the selection-entry elements. The depth check confirms that the array was
            // consumed through its EndArray.
            Deserialize0036(reader, retVal, objHandler);
            if (reader.Depth != originalDepth) throw objHandler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }
        
        /// <summary>
        /// Element loop for the definition ext array. Objects become SlicerCacheSelectionEntry
        /// entries through Deserialize0023. Example: [{},null] yields an entry whose Range and
        /// Marker keep their initial values, followed by a null entry.
        /// </summary>
        private static void Deserialize0036(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSelectionEntry> retVal, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            do {
                GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSelectionEntry curValue;
                switch (reader.TokenType) {
                    case JsonToken.StartObject:
                        // Deserialize0023 leaves the reader on the element's EndObject, so the
                        // next Read reaches the next element.
                        curValue = Deserialize0023(reader, objHandler);
                        break;
                    case JsonToken.Null:
                        curValue = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        objHandler.SkipUnknownValue("IReadOnlyListOfSjsCtSlicerCacheExt", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        curValue = default(GrapeCity.Documents.Excel.AutoIo.SlicerCache.SlicerCacheSelectionEntry);
                        break;
                }
                retVal.Add(curValue);
            } while (reader.Read());
        }
        
        /// <summary>
        /// Reads an integer-typed property into an IntegerValue, which can hold either a number or
        /// text. Unlike the object and array readers, it does not move the reader past its token:
        /// it looks only at the current token and leaves the reader there for the caller's loop. It
        /// always returns a new IntegerValue, even for tokens it cannot use.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.IntegerValue DeserializeSjsInteger(Newtonsoft.Json.JsonReader reader, global::GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler objHandler) {
            if (reader.TokenType == global::Newtonsoft.Json.JsonToken.None) reader.Read();
            // The depth is recorded so that, if the handler leaves the reader at a different depth
            // while skipping an unsupported value, an exception is thrown instead of returning.
            int originalDepth = reader.Depth;
            GrapeCity.Documents.Excel.AutoIo.IntegerValue retVal = new GrapeCity.Documents.Excel.AutoIo.IntegerValue();
            switch (reader.TokenType) {
                // An Integer token goes into LongValue through Convert.ToInt64. For example, 42
                // gives LongValue 42, and TextValue is not touched.
                case JsonToken.Integer:
                    retVal.LongValue = System.Convert.ToInt64(reader.Value);
                    break;
                // String tokens are kept as text and not parsed: "42" goes into TextValue and
                // LongValue is not set. Callers decide what a textual value means.
                case JsonToken.String:
                    retVal.TextValue = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value));
                    break;
                // Null yields an IntegerValue with both fields as the constructor set them. The
                // callers in this class check for JSON null themselves and store a null field
                // instead.
                case JsonToken.Null:
                    break;
                // Float tokens such as 1.5, Boolean tokens, objects and arrays go to the handler.
                // The returned IntegerValue is left as the constructor set it, so 1.5 is never
                // rounded into LongValue.
                default:
                    objHandler.SkipUnknownValue("SjsInteger", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                    break;
            }
            // Scalar tokens do not change the depth, so the check only matters when the handler
            // moves the reader while skipping a value.
            if (reader.Depth != originalDepth) throw objHandler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return retVal;
        }
    }
}
