/*
 * Builds typed worksheet-control objects from a streamed JSON token reader, one object or list at
 * a time. Each object type has an entry method that checks for the opening brace, records the
 * depth and hands off to a property loop that matches keys and assigns fields. Each list type has
 * the same pair of methods for arrays. The only shared state is the reader's position: a method
 * starts on the opening token and stops on the matching closing token, and the caller's loop calls
 * Read to move past it. Nested "c_" values recurse into sibling readers, and keys the loops do not
 * know go to the handler.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable 1591

namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// Has no fields and only static methods, so every call depends only on the reader and handler
    /// passed in, and two loads on different readers share nothing here. Object readers recurse
    /// through list readers: a ControlGroup leads to panels, shapes, cells, frames, choices and
    /// client anchors, and a client anchor built from an object calls ReadCell again. Recursion
    /// depth therefore follows the nesting depth of the input.
    /// </summary>
    internal class WorksheetControlJsonReader
    {
        /// <summary>
        /// Public entry that reads one JSON object into an OptionGroup; ReadOptionGroupItems also
        /// uses it to read each object element. The reader must be on the object's StartObject or
        /// not yet started (token None). On a normal return it is left on the matching EndObject,
        /// not past it, so a caller that goes on reading must call Read itself. Any shape error
        /// surfaces as FormatException, and the partly filled OptionGroup is lost because it is
        /// only returned at the end.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        public static GrapeCity.Documents.Excel.AutoIo.WorksheetControls.OptionGroup ReadWorksheetAlternateContent(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // None means no token has been read yet, so one Read brings up the first token. The
            // result of that Read is not checked here. On an empty stream the token stays None and
            // the StartObject test just below throws instead.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            // Only an object may start here. A top-level array, a bare string or a literal null
            // all throw, and the message carries the token type found, for example Null for a
            // literal null.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject)
                throw new System.FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", reader.GetTokenType()));
            GrapeCity.Documents.Excel.AutoIo.WorksheetControls.OptionGroup result = new GrapeCity.Documents.Excel.AutoIo.WorksheetControls.OptionGroup();
            // Depth is taken while still on the opening brace. Newtonsoft reports the same depth
            // on the matching EndObject, and the comparison after the property loop relies on
            // that. For a root object both are 0; for an object inside a root-level array both are
            // 1.
            int depth = reader.GetDepth();
            // Steps off the brace so the property loop, which inspects the current token before it
            // reads, starts on the first key. For an empty object {} it starts on EndObject
            // instead. Input that stops right after the opening brace fails here with the
            // truncation message.
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            // Fills result in place. For {} the loop returns at once and every property keeps its
            // constructor default.
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadWorksheetAlternateContentProperties(reader, result, handler);
            // Guards the exit position. The property loop can end either by returning on EndObject
            // or by Read reporting no more tokens, and only a reader back at the opening depth is
            // accepted.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }
        
        /// <summary>
        /// Walks the keys of one object until its EndObject, assigning "n_" to Name and "c_" to
        /// Options. At the top of each pass the reader is on a PropertyName or on EndObject,
        /// because each case consumes its whole value before the loop's Read. A key that appears
        /// twice is assigned twice and the later value wins; a second "c_" list replaces the first
        /// rather than adding to it.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadWorksheetAlternateContentProperties(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.OptionGroup target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // This is a do-while, so the token the caller left in place is handled before any
            // Read. That is why the entry method steps past StartObject before it calls in.
            do
            {
                switch (reader.GetTokenType())
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        // On a PropertyName token ReadRaw yields the key itself, which is cast to
                        // string for the switch. C# string switches are case-sensitive, so "N_"
                        // falls to the default branch.
                        string propertyName = (string)reader.ReadRaw();
                        switch (propertyName)
                        {
                            case "n_":
                                // Moves from the key to its value. A failed read here means the
                                // stream ended between a key and its value.
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                // A JSON null assigns nothing, so "n_": null and a missing "n_"
                                // both leave Name at its default.
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    // Objects and arrays are refused for a text field. Other
                                    // scalars pass: a number such as 12 reaches Convert.ToString
                                    // and is stored as text.
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // The stored text is the output of the XmlEntityEscaper-based
                                    // converter applied to the raw value, not the raw JSON string
                                    // itself. Every text field in this file goes through the same
                                    // converter.
                                    target.Name = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                // Leaves the reader on the scalar value. The while condition then
                                // reads the next key or EndObject.
                                break;
                            case "c_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                // Null again means no list at all. Options is left unassigned
                                // rather than set to an empty list, while "c_": [] does produce an
                                // empty list.
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    // The list reader requires StartArray and throws if it finds
                                    // an object here. It returns on the array's EndArray, which
                                    // the outer break and the while Read then step past.
                                    target.Options = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadAlternateContentChoices(reader, handler);
                                }
                                break;
                            default :
                                // Unknown keys go to the handler with the label string, the key
                                // and the reader. The reader is still on the PropertyName at this
                                // point, and its value has not been read.
                                handler.SkipUnknownProperty("SjsCtWorksheetAlternateContent", propertyName, reader);
                                // Inside a do-while, continue jumps to the while condition, so
                                // this advances with Read exactly as the break after the known
                                // keys does. The handler therefore has to leave the reader on the
                                // last token of the skipped value. Otherwise the next pass lands
                                // mid-value and hits the throwing default below.
                                continue;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        // Returns while still on the closing brace, which is the position the
                        // entry method's depth check expects.
                        return;
                    default:
                        // Any other token where a key is expected throws, for example a value left
                        // over after a skip or a StartArray.
                        throw new System.FormatException("Unexpected token while loading JObject.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one JSON object into a ControlGroup. Because it is private, its only caller is
        /// ReadAlternateContentChoiceItems, once for each object element of a "c_" array. It
        /// follows the same contract as the OptionGroup reader: it starts on StartObject or None
        /// and ends on the matching EndObject.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ControlGroup ReadAlternateContentChoice(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // Taken only if the reader is fresh. On the items path the reader already stands on
            // StartObject, so this branch is skipped.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject)
                throw new System.FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", reader.GetTokenType()));
            GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ControlGroup result = new GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ControlGroup();
            // Depth of the element's opening brace. For an object inside an array held by a key of
            // the root object this is 2, and its EndObject reports 2 as well.
            int depth = reader.GetDepth();
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            // Fills Name and Controls. Controls comes from ReadPanels, so this call is where the
            // whole panel subtree is read.
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadAlternateContentChoiceProperties(reader, result, handler);
            // An exception here propagates through ReadAlternateContentChoiceItems and
            // ReadAlternateContentChoices. One malformed element therefore fails the whole list,
            // and no partial list is returned.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }
        
        /// <summary>
        /// Key loop for a ControlGroup: "n_" fills Name and "c_" fills Controls. Any other key goes
        /// to the handler under this loop's own label string.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadAlternateContentChoiceProperties(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ControlGroup target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.GetTokenType())
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.ReadRaw();
                        switch (propertyName)
                        {
                            case "n_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                // A null value assigns nothing, so the Name set by an earlier "n_"
                                // in the same object would survive a later "n_": null.
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    // A nested object under "n_" throws, and the message names the
                                    // token type, for example Unexpected token type 'StartObject'.
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // Non-string scalars are converted with Convert.ToString
                                    // before escaping, so a JSON number becomes its text form.
                                    target.Name = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "c_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                // A null "c_" leaves Controls unassigned, which callers can tell
                                // apart from an empty list read from [].
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    // ReadPanels reads the whole array of panels, recursing into
                                    // shapes, cells and deeper, and returns on that array's
                                    // EndArray.
                                    target.Controls = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadPanels(reader, handler);
                                }
                                break;
                            default :
                                // The handler receives the reader on the unknown key and must
                                // consume exactly that key's value for the following Read to land
                                // on the next key.
                                handler.SkipUnknownProperty("SjsCtWorksheetAlternateContentChoice", propertyName, reader);
                                // Reaches the while condition just as break would, so the reader
                                // advances once after the handler returns.
                                continue;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        // A token that is neither a key nor the closing brace throws, which also
                        // catches a handler that left the reader one token short.
                        throw new System.FormatException("Unexpected token while loading JObject.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one object into a ControlSet, whose "c_" array holds OptionGroups. A ControlSet
        /// contains OptionGroups, each OptionGroup contains ControlGroups, and the object readers
        /// recurse along that chain.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ControlSet ReadControlSet(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // Advances a fresh reader to its first token. The return value is ignored, and the
            // StartObject test reports an empty stream.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            // A ControlSet must be an object; an array here throws with the token type StartArray
            // in the message.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject)
                throw new System.FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", reader.GetTokenType()));
            GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ControlSet result = new GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ControlSet();
            // Depth recorded before the Read below moves inside. After the loop, only the matching
            // EndObject reports this depth again.
            int depth = reader.GetDepth();
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            // Sets Label from "n_" and Entries from "c_". Every other key goes to the handler.
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadControlSetProperties(reader, result, handler);
            // Throws if the loop stopped anywhere other than this object's closing brace. The
            // ControlSet built so far is then discarded.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }
        
        /// <summary>
        /// Key loop for ControlSet: "n_" fills Label and "c_" fills Entries through
        /// ReadOptionGroups.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadControlSetProperties(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ControlSet target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.GetTokenType())
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.ReadRaw();
                        switch (propertyName)
                        {
                            case "n_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                // Null is tested before the container guard, so null is accepted
                                // and leaves Label unassigned, while objects and arrays throw.
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // Label receives the converted text, so its value can differ
                                    // from the characters in the JSON string.
                                    target.Label = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "c_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                // A JSON null under "c_" skips the list reader entirely and leaves
                                // Entries unassigned.
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    // ReadOptionGroups calls back into
                                    // ReadWorksheetAlternateContent for each object element, so a
                                    // ControlSet nested in the JSON recurses through the same
                                    // OptionGroup reader as the public entry.
                                    target.Entries = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadOptionGroups(reader, handler);
                                }
                                break;
                            default :
                                // The label string passed differs from one object loop to another,
                                // and the handler receives it alongside the key.
                                handler.SkipUnknownProperty("SjsCtControls", propertyName, reader);
                                continue;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw new System.FormatException("Unexpected token while loading JObject.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one object into a Placement2. Its "c_" array leads to Appearance objects and, from
        /// there, to grid regions, grid cells and cell values.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Placement2 ReadPlacement(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // A fresh reader is moved to its first token; an already positioned reader is used as
            // it stands.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            // Anything but StartObject throws before a Placement2 is created.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject)
                throw new System.FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", reader.GetTokenType()));
            GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Placement2 result = new GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Placement2();
            // Depth of the opening brace, which the matching EndObject reports again.
            int depth = reader.GetDepth();
            // Input that ends straight after the brace is reported as truncated.
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            // On return the reader stands on this object's EndObject, and every key seen has been
            // assigned or skipped.
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadPlacementProperties(reader, result, handler);
            // A mismatch here throws after the property loop has already assigned fields, and the
            // filled Placement2 is dropped with the exception.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }
        
        /// <summary>
        /// Maps five keys: "n_" to Id, "shapeId" to Anchor as an IntegerValue, "name" to Caption,
        /// "r:id" to Tag and "c_" to Children. Key order in the JSON does not matter, because each
        /// case assigns only its own field.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadPlacementProperties(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Placement2 target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.GetTokenType())
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.ReadRaw();
                        switch (propertyName)
                        {
                            case "n_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // Id is stored as converted text even when the JSON value is a
                                    // number.
                                    target.Id = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            // This key has no container guard. ReadIntegerValue does the type
                            // check itself and throws on objects, arrays, floats and booleans.
                            case "shapeId":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    // An integer 5 becomes an IntegerValue with LongValue 5; a
                                    // string "5" becomes one with TextValue set and LongValue
                                    // unset.
                                    target.Anchor = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadIntegerValue(reader, handler);
                                }
                                break;
                            case "name":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // Caption is taken from the "name" key and goes through the
                                    // same null, container and escaping rules as the other text
                                    // keys.
                                    target.Caption = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            // The key text includes the colon and must match exactly; a bare "id"
                            // goes to the handler.
                            case "r:id":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // Tag receives the converted text of the "r:id" value.
                                    target.Tag = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "c_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    // Children comes from ReadAppearances, a list that may hold
                                    // null entries where the JSON array has nulls.
                                    target.Children = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadAppearances(reader, handler);
                                }
                                break;
                            default :
                                // Unknown keys are passed on with this loop's label; the reader
                                // must be left on the last token of the skipped value.
                                handler.SkipUnknownProperty("SjsCtControl", propertyName, reader);
                                continue;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        // Reached for any token other than a key or the closing brace.
                        throw new System.FormatException("Unexpected token while loading JObject.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one object into an Appearance. Its "c_" array is read as GridRegions.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Appearance ReadAppearance(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // Only a fresh reader is advanced here; on the items path the reader already stands on
            // StartObject.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            // Elements of an appearance list must be objects; ReadAppearanceItems never calls this
            // with another token.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject)
                throw new System.FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", reader.GetTokenType()));
            GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Appearance result = new GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Appearance();
            // Depth at the opening brace, compared again after the property loop.
            int depth = reader.GetDepth();
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            // Fills the seven known fields and passes the rest to the handler.
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadAppearanceProperties(reader, result, handler);
            // A failure here discards the Appearance and aborts the enclosing list read as well.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }
        
        /// <summary>
        /// Maps seven keys: "n_" to Key, "defaultSize" to Value, "autoPict" to Format, "print" to
        /// Style, "locked" to Font, "disabled" to Color and "c_" to Parts. Every key but "c_" is
        /// stored as converted text, so a JSON true under "locked" is kept as text and not as a
        /// boolean.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadAppearanceProperties(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Appearance target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.GetTokenType())
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.ReadRaw();
                        switch (propertyName)
                        {
                            case "n_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // Key receives the converted text of "n_".
                                    target.Key = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            // "defaultSize" accepts numbers as well as strings; 10 and "10" both
                            // reach the converter as the text "10".
                            case "defaultSize":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // Value is a text field here, whatever scalar type the JSON
                                    // used.
                                    target.Value = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "autoPict":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // "autoPict" is stored in Format as converted text.
                                    target.Format = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "print":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // "print" is stored in Style as converted text.
                                    target.Style = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "locked":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // "locked" is stored in Font as converted text.
                                    target.Font = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "disabled":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // "disabled" is stored in Color as converted text.
                                    target.Color = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "c_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                // A null "c_" leaves Parts unassigned instead of empty.
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    // Parts comes from ReadGridRegions, which returns on its
                                    // EndArray.
                                    target.Parts = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadGridRegions(reader, handler);
                                }
                                break;
                            default :
                                // Unknown keys go to the handler under this loop's label.
                                handler.SkipUnknownProperty("SjsCtControlPr", propertyName, reader);
                                // Here the default ends with break rather than continue. In a
                                // do-while both reach the while condition, so unknown keys advance
                                // the same way as in the loops that use continue.
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        // Any token other than a key or EndObject throws.
                        throw new System.FormatException("Unexpected token while loading JObject.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one object into a GridRegion. Its "c_" array holds GridCells.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static GrapeCity.Documents.Excel.AutoIo.WorksheetControls.GridRegion ReadGridRegion(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // Advances a fresh reader once, without checking whether the read succeeded.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            // Rejects any non-object token with a message naming it.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject)
                throw new System.FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", reader.GetTokenType()));
            GrapeCity.Documents.Excel.AutoIo.WorksheetControls.GridRegion result = new GrapeCity.Documents.Excel.AutoIo.WorksheetControls.GridRegion();
            // Depth of the opening brace of this region.
            int depth = reader.GetDepth();
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            // Assigns Row, Column, Size and Cells as the keys arrive.
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadGridRegionProperties(reader, result, handler);
            // Only a reader back on this object's closing brace passes.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }
        
        /// <summary>
        /// Maps "n_" to Row, "moveWithCells" to Column, "sizeWithCells" to Size and "c_" to Cells.
        /// The three text keys share the same null, container and escaping rules.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadGridRegionProperties(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.GridRegion target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.GetTokenType())
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.ReadRaw();
                        switch (propertyName)
                        {
                            case "n_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // Row receives converted text, not a number.
                                    target.Row = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            // Booleans are not special-cased here; whatever scalar arrives under
                            // "moveWithCells" is turned into text.
                            case "moveWithCells":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // Column receives the converted text.
                                    target.Column = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "sizeWithCells":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // Size receives the converted text of "sizeWithCells".
                                    target.Size = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "c_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    // Cells is built by ReadGridCells; null elements in that array
                                    // become null entries.
                                    target.Cells = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadGridCells(reader, handler);
                                }
                                break;
                            default :
                                // Unknown keys go to the handler with this loop's label.
                                handler.SkipUnknownProperty("SjsCtObjectAnchor", propertyName, reader);
                                // Advances through the while condition like the known keys do.
                                continue;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw new System.FormatException("Unexpected token while loading JObject.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one object into a GridCell. Its "c_" array leads to CellValue2 entries.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static GrapeCity.Documents.Excel.AutoIo.WorksheetControls.GridCell ReadGridCell(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // A fresh reader is advanced to its first token.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            // Only an object may start a GridCell.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject)
                throw new System.FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", reader.GetTokenType()));
            GrapeCity.Documents.Excel.AutoIo.WorksheetControls.GridCell result = new GrapeCity.Documents.Excel.AutoIo.WorksheetControls.GridCell();
            // Depth of this cell's opening brace.
            int depth = reader.GetDepth();
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            // Fills Text from "n_" and Values from "c_".
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadGridCellProperties(reader, result, handler);
            // Throws unless the loop ended on the matching EndObject.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }
        
        /// <summary>
        /// Key loop for GridCell: "n_" to Text and "c_" to Values, with all other keys sent to the
        /// handler.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadGridCellProperties(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.GridCell target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.GetTokenType())
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.ReadRaw();
                        switch (propertyName)
                        {
                            case "n_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // Text receives the converted text of "n_".
                                    target.Text = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "c_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                // A null "c_" leaves Values unassigned.
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    // ReadCellValues returns on its EndArray, and the loop's Read
                                    // then moves to the next key.
                                    target.Values = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadCellValues(reader, handler);
                                }
                                break;
                            default :
                                // Unknown keys are skipped through the handler with this loop's
                                // label.
                                handler.SkipUnknownProperty("SjsCtMarker", propertyName, reader);
                                continue;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw new System.FormatException("Unexpected token while loading JObject.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one object into a CellValue2, the deepest object type on the appearance branch.
        /// Its "c_" array holds IntegerValue items rather than objects.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static GrapeCity.Documents.Excel.AutoIo.WorksheetControls.CellValue2 ReadCellValue(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // Advances a fresh reader once before the object check.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            // A CellValue2 must be an object; a bare number here throws.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject)
                throw new System.FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", reader.GetTokenType()));
            GrapeCity.Documents.Excel.AutoIo.WorksheetControls.CellValue2 result = new GrapeCity.Documents.Excel.AutoIo.WorksheetControls.CellValue2();
            // Depth of the opening brace, checked again after the loop.
            int depth = reader.GetDepth();
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            // Fills Content and Anchors; other keys go to the handler.
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadCellValueProperties(reader, result, handler);
            // A depth mismatch discards this CellValue2 and stops the whole load.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }

        /// <summary>
        /// Key loop for CellValue2: "n_" to Content and "c_" to Anchors.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadCellValueProperties(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.CellValue2 target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.GetTokenType())
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.ReadRaw();
                        switch (propertyName)
                        {
                            case "n_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // Content receives the converted text of "n_".
                                    target.Content = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "c_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    // ReadIntegerValues accepts only integers, strings and nulls
                                    // as elements. For [1, "a", null] it yields three entries: one
                                    // with LongValue 1, one with TextValue set, and a null.
                                    target.Anchors = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadIntegerValues(reader, handler);
                                }
                                break;
                            default :
                                // Unknown keys go to the handler under this loop's label.
                                handler.SkipUnknownProperty("SjsJsonAnonymousType37", propertyName, reader);
                                continue;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw new System.FormatException("Unexpected token while loading JObject.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one object into a Panel. It is reached from each object element of a
        /// ControlGroup's "c_" array.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Panel ReadPanel(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // A fresh reader is advanced; a positioned reader is used as it stands.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            // Rejects anything but StartObject.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject)
                throw new System.FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", reader.GetTokenType()));
            GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Panel result = new GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Panel();
            // Depth of the panel's opening brace.
            int depth = reader.GetDepth();
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            // Assigns Description, Anchor, Caption and Shapes as the keys arrive.
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadPanelProperties(reader, result, handler);
            // Only a reader left on the panel's EndObject passes.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }
        
        /// <summary>
        /// Maps four keys: "n_" to Description, "shapeId" to Anchor, "name" to Caption and "c_" to
        /// Shapes.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadPanelProperties(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Panel target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.GetTokenType())
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.ReadRaw();
                        switch (propertyName)
                        {
                            case "n_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // Description receives the converted text of "n_".
                                    target.Description = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "shapeId":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    // "shapeId" is read as an IntegerValue: -3 gives LongValue -3,
                                    // while 3.0, a Float token, throws in ReadIntegerValue.
                                    target.Anchor = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadIntegerValue(reader, handler);
                                }
                                break;
                            case "name":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // Caption comes from "name" and is stored as converted text.
                                    target.Caption = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "c_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    // Shapes is built by ReadShapes, which returns on the array's
                                    // EndArray.
                                    target.Shapes = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadShapes(reader, handler);
                                }
                                break;
                            default :
                                // Unknown keys go to the handler with this loop's label.
                                handler.SkipUnknownProperty("SjsJsonAnonymousType9", propertyName, reader);
                                continue;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw new System.FormatException("Unexpected token while loading JObject.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one object into a Shape2. Its "c_" array holds Cell2 objects.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Shape2 ReadShape(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // A fresh reader is advanced once before the check.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            // Only an object may start a Shape2.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject)
                throw new System.FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", reader.GetTokenType()));
            GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Shape2 result = new GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Shape2();
            // Depth at the opening brace, compared after the loop.
            int depth = reader.GetDepth();
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            // Fills the seven known fields and passes other keys to the handler.
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadShapeProperties(reader, result, handler);
            // A mismatch throws and drops the Shape2 together with its enclosing list.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }
        
        /// <summary>
        /// Uses the same seven keys as the Appearance loop, except that "n_" lands in Caption and
        /// "c_" in Items. All six text keys are stored as converted text.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadShapeProperties(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Shape2 target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.GetTokenType())
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.ReadRaw();
                        switch (propertyName)
                        {
                            case "n_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    target.Caption = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "defaultSize":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // "defaultSize" lands in Value as text, whether the JSON gave
                                    // a number or a string.
                                    target.Value = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "autoPict":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // "autoPict" is stored in Format.
                                    target.Format = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "print":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // "print" is stored in Style.
                                    target.Style = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "locked":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // "locked" is stored in Font.
                                    target.Font = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "disabled":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // "disabled" is stored in Color.
                                    target.Color = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "c_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    // ReadCells builds Cell2 objects, which lead through frames
                                    // and choices to client anchors and possibly to further cells.
                                    target.Items = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadCells(reader, handler);
                                }
                                break;
                            default :
                                handler.SkipUnknownProperty("SjsJsonAnonymousType44", propertyName, reader);
                                // Uses break instead of continue; in a do-while both go to the
                                // while condition.
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw new System.FormatException("Unexpected token while loading JObject.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one object into a Cell2. Besides ReadCellItems, it is called by ReadClientAnchor
        /// when an anchor element is an object, which makes Cell2 the point where the recursion can
        /// cycle.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Cell2 ReadCell(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // Skipped on both call paths, because ReadCellItems and ReadClientAnchor only call in
            // while on StartObject.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            // Only an object may start a Cell2.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject)
                throw new System.FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", reader.GetTokenType()));
            GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Cell2 result = new GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Cell2();
            // Depth of this cell's opening brace. Under a client anchor, ReadClientAnchor records
            // the same depth on the same token.
            int depth = reader.GetDepth();
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            // Assigns Label, Column, Size and Entries as keys arrive.
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadCellProperties(reader, result, handler);
            // Throws unless the loop ended on the matching EndObject.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }
        
        /// <summary>
        /// Maps "n_" to Label, "moveWithCells" to Column, "sizeWithCells" to Size and "c_" to
        /// Entries through ReadFrames.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadCellProperties(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Cell2 target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.GetTokenType())
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.ReadRaw();
                        switch (propertyName)
                        {
                            case "n_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // Label receives the converted text of "n_".
                                    target.Label = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "moveWithCells":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // Column receives the converted text of "moveWithCells".
                                    target.Column = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "sizeWithCells":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // Size receives the converted text of "sizeWithCells".
                                    target.Size = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "c_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    // ReadFrames reads the array of Frame2 objects, which recurses
                                    // through choices and client anchors.
                                    target.Entries = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadFrames(reader, handler);
                                }
                                break;
                            default :
                                // Unknown keys go to the handler under this loop's label.
                                handler.SkipUnknownProperty("SjsJsonAnonymousType47", propertyName, reader);
                                continue;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw new System.FormatException("Unexpected token while loading JObject.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one object into a Frame2. Its "c_" array holds Choice objects.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Frame2 ReadFrame(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // A fresh reader is advanced once.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            // Rejects any non-object token.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject)
                throw new System.FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", reader.GetTokenType()));
            GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Frame2 result = new GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Frame2();
            // Depth of the frame's opening brace.
            int depth = reader.GetDepth();
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            // Fills Tag, Anchor, Caption, Text and Choices.
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadFrameProperties(reader, result, handler);
            // A mismatch discards the Frame2 and aborts the load.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }
        
        /// <summary>
        /// Maps "n_" to Tag, "shapeId" to Anchor, "name" to Caption, "r:id" to Text and "c_" to
        /// Choices.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadFrameProperties(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Frame2 target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.GetTokenType())
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.ReadRaw();
                        switch (propertyName)
                        {
                            case "n_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // Tag receives the converted text of "n_".
                                    target.Tag = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "shapeId":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    // Integer or string values become an IntegerValue; floats and
                                    // booleans throw in ReadIntegerValue.
                                    target.Anchor = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadIntegerValue(reader, handler);
                                }
                                break;
                            case "name":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // Caption receives the converted text of "name".
                                    target.Caption = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "r:id":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // "r:id" must match exactly, colon included, and its value
                                    // lands in Text.
                                    target.Text = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "c_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    // ReadChoices builds the Choice list, with null entries kept.
                                    target.Choices = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadChoices(reader, handler);
                                }
                                break;
                            default :
                                // Unknown keys go to the handler with this loop's label.
                                handler.SkipUnknownProperty("SjsJsonAnonymousType50", propertyName, reader);
                                continue;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw new System.FormatException("Unexpected token while loading JObject.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one object into a Choice. Its "c_" array holds ClientAnchor values, the only list
        /// here whose elements may be objects, integers or strings.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Choice ReadChoice(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // A fresh reader is advanced once before the check.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            // Only an object may start a Choice.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartObject)
                throw new System.FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", reader.GetTokenType()));
            GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Choice result = new GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Choice();
            // Depth of the choice's opening brace.
            int depth = reader.GetDepth();
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            // Fills the seven known fields; other keys go to the handler.
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadChoiceProperties(reader, result, handler);
            // Throws unless the loop stopped on the matching EndObject.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }
        
        /// <summary>
        /// Uses the same seven keys as the Appearance and Shape2 loops: "n_" to Name, "defaultSize"
        /// to Value, "autoPict" to Format, "print" to Style, "locked" to Font, "disabled" to Color,
        /// and "c_" to Anchors through ReadClientAnchors.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadChoiceProperties(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Choice target, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                switch (reader.GetTokenType())
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.ReadRaw();
                        switch (propertyName)
                        {
                            case "n_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    // Name receives the converted text of "n_".
                                    target.Name = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "defaultSize":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    target.Value = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "autoPict":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    target.Format = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "print":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    target.Style = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "locked":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    target.Font = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "disabled":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartObject || reader.GetTokenType() == Newtonsoft.Json.JsonToken.StartArray)
                                        throw new System.FormatException(string.Format("Unexpected token type '{0}'.", reader.GetTokenType()));
                                    target.Color = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                                }
                                break;
                            case "c_":
                                if (!reader.Read())
                                    throw new System.FormatException("Error reading from JsonReader.");
                                if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.Null)
                                {
                                    // Each element of this array may be an object, integer or
                                    // string, and ReadClientAnchor picks which field of the anchor
                                    // to fill.
                                    target.Anchors = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadClientAnchors(reader, handler);
                                }
                                break;
                            default :
                                handler.SkipUnknownProperty("SjsJsonAnonymousType53", propertyName, reader);
                                // Uses break; the loop still advances through the while condition.
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw new System.FormatException("Unexpected token while loading JObject.");
                }
            }
            while (reader.Read());
        }

        #region Other type loaders.

        /// <summary>
        /// Public list reader that reads a JSON array into a list of ControlGroup, one entry per
        /// element. The reader must be on StartArray or fresh, and it ends on the matching
        /// EndArray. The returned IReadOnlyList is the List built here, in element order, with a
        /// null entry for each JSON null.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        public static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ControlGroup> ReadAlternateContentChoices(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // Unlike the object readers, the list readers check the result of this first Read. A
            // fresh reader over an empty stream throws here with the JArray message.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None && !reader.Read())
                throw new System.FormatException("Error reading JArray from JsonReader.");
            // Anything other than an array throws, including a single object without brackets; a
            // lone element is not wrapped into a one-item list.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartArray)
                throw new System.FormatException("Error reading JArray from JsonReader. Current JsonReader item is not an array.");
            System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ControlGroup> result = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ControlGroup>();
            // Depth of the opening bracket; the matching EndArray reports the same depth.
            int depth = reader.GetDepth();
            // Steps onto the first element, or onto EndArray for [], which yields an empty list
            // rather than null.
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadAlternateContentChoiceItems(reader, result, handler);
            // A mismatch means the items loop ended because the stream ran out rather than on this
            // array's closing bracket.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }

        /// <summary>
        /// Adds one entry per element until EndArray. Each object element is read by
        /// ReadAlternateContentChoice, which returns on that element's EndObject, and the while
        /// Read then moves to the next element. For example, [{...}, null, {...}] gives three
        /// entries with the middle one null.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadAlternateContentChoiceItems(GrapeCity.Documents.Excel.JsonReaderBase reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ControlGroup> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ControlGroup item;
                switch (reader.GetTokenType())
                {
                    // An object element is read in full before anything is added, so a failure
                    // inside it adds nothing.
                    case Newtonsoft.Json.JsonToken.StartObject:
                        item = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadAlternateContentChoice(reader, handler);
                        break;
                    // A JSON null becomes a null entry rather than being dropped.
                    case Newtonsoft.Json.JsonToken.Null:
                        item = null;
                        break;
                    // Returns on the closing bracket without reading past it.
                    case Newtonsoft.Json.JsonToken.EndArray:
                        return;
                    // Scalar or nested-array elements throw, for example [1] or [[]].
                    default:
                        throw new System.FormatException("Unexpected token while loading JArray.");
                }
                // Adds null items too, so Count equals the number of elements and callers must
                // allow for nulls.
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads the "c_" array of a ControlGroup into a list of Panel, with the same contract as
        /// the public list reader.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Panel> ReadPanels(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // A fresh reader is advanced, and an empty stream throws.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None && !reader.Read())
                throw new System.FormatException("Error reading JArray from JsonReader.");
            // The value under "c_" must be an array.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartArray)
                throw new System.FormatException("Error reading JArray from JsonReader. Current JsonReader item is not an array.");
            System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Panel> result = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Panel>();
            // Depth of the opening bracket.
            int depth = reader.GetDepth();
            // For [] the items loop starts on EndArray and returns at once.
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadPanelItems(reader, result, handler);
            // Throws unless the reader ended on this array's EndArray.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }

        /// <summary>
        /// Adds one Panel, or null, per element until EndArray.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadPanelItems(GrapeCity.Documents.Excel.JsonReaderBase reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Panel> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Panel item;
                switch (reader.GetTokenType())
                {
                    case Newtonsoft.Json.JsonToken.StartObject:
                        // ReadPanel stops on the panel's EndObject, and the while Read moves to
                        // the next element.
                        item = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadPanel(reader, handler);
                        break;
                    case Newtonsoft.Json.JsonToken.Null:
                        // Null elements are kept as null entries.
                        item = null;
                        break;
                    case Newtonsoft.Json.JsonToken.EndArray:
                        return;
                    default:
                        // Non-object, non-null elements throw.
                        throw new System.FormatException("Unexpected token while loading JArray.");
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads the "c_" array of a ControlSet into a list of OptionGroup.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.OptionGroup> ReadOptionGroups(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // Throws if a fresh reader has no tokens at all.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None && !reader.Read())
                throw new System.FormatException("Error reading JArray from JsonReader.");
            // A non-array value throws before any list is created.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartArray)
                throw new System.FormatException("Error reading JArray from JsonReader. Current JsonReader item is not an array.");
            System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.OptionGroup> result = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.OptionGroup>();
            // Depth of the opening bracket, checked after the items loop.
            int depth = reader.GetDepth();
            // Steps onto the first element or the closing bracket.
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadOptionGroupItems(reader, result, handler);
            // Throws unless the reader is back on the matching EndArray.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }

        /// <summary>
        /// Adds one OptionGroup, or null, per element until EndArray.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadOptionGroupItems(GrapeCity.Documents.Excel.JsonReaderBase reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.OptionGroup> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.WorksheetControls.OptionGroup item;
                switch (reader.GetTokenType())
                {
                    case Newtonsoft.Json.JsonToken.StartObject:
                        // Elements are read by the public entry ReadWorksheetAlternateContent; the
                        // reader already stands on StartObject, so that method's None branch is
                        // not taken.
                        item = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadWorksheetAlternateContent(reader, handler);
                        break;
                    case Newtonsoft.Json.JsonToken.Null:
                        item = null;
                        break;
                    case Newtonsoft.Json.JsonToken.EndArray:
                        return;
                    default:
                        // Scalars and nested arrays as elements throw.
                        throw new System.FormatException("Unexpected token while loading JArray.");
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads the "c_" array of a Placement2 into a list of Appearance.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Appearance> ReadAppearances(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // A fresh reader is advanced, and an empty stream throws.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None && !reader.Read())
                throw new System.FormatException("Error reading JArray from JsonReader.");
            // Only an array is accepted.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartArray)
                throw new System.FormatException("Error reading JArray from JsonReader. Current JsonReader item is not an array.");
            System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Appearance> result = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Appearance>();
            // Depth of the opening bracket.
            int depth = reader.GetDepth();
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadAppearanceItems(reader, result, handler);
            // Throws unless the items loop ended on this array's EndArray.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }

        /// <summary>
        /// Adds one Appearance, or null, per element until EndArray.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadAppearanceItems(GrapeCity.Documents.Excel.JsonReaderBase reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Appearance> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Appearance item;
                switch (reader.GetTokenType())
                {
                    case Newtonsoft.Json.JsonToken.StartObject:
                        // ReadAppearance returns on the element's EndObject, and the while Read
                        // moves on.
                        item = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadAppearance(reader, handler);
                        break;
                    case Newtonsoft.Json.JsonToken.Null:
                        item = null;
                        break;
                    case Newtonsoft.Json.JsonToken.EndArray:
                        return;
                    default:
                        // Any other element token throws.
                        throw new System.FormatException("Unexpected token while loading JArray.");
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads the "c_" array of an Appearance into a list of GridRegion.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.GridRegion> ReadGridRegions(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // Throws for a fresh reader with no tokens.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None && !reader.Read())
                throw new System.FormatException("Error reading JArray from JsonReader.");
            // Only an array is accepted.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartArray)
                throw new System.FormatException("Error reading JArray from JsonReader. Current JsonReader item is not an array.");
            System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.GridRegion> result = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.GridRegion>();
            // Depth of the opening bracket.
            int depth = reader.GetDepth();
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadGridRegionItems(reader, result, handler);
            // Throws unless the reader is on the matching EndArray.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }

        /// <summary>
        /// Adds one GridRegion, or null, per element until EndArray.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadGridRegionItems(GrapeCity.Documents.Excel.JsonReaderBase reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.GridRegion> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.WorksheetControls.GridRegion item;
                switch (reader.GetTokenType())
                {
                    case Newtonsoft.Json.JsonToken.StartObject:
                        // ReadGridRegion leaves the reader on the element's closing brace.
                        item = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadGridRegion(reader, handler);
                        break;
                    case Newtonsoft.Json.JsonToken.Null:
                        item = null;
                        break;
                    case Newtonsoft.Json.JsonToken.EndArray:
                        return;
                    default:
                        // Non-object, non-null elements throw.
                        throw new System.FormatException("Unexpected token while loading JArray.");
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads the "c_" array of a GridRegion into a list of GridCell.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.GridCell> ReadGridCells(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // A fresh reader over an empty stream throws here.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None && !reader.Read())
                throw new System.FormatException("Error reading JArray from JsonReader.");
            // Only an array is accepted.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartArray)
                throw new System.FormatException("Error reading JArray from JsonReader. Current JsonReader item is not an array.");
            System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.GridCell> result = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.GridCell>();
            // Depth of the opening bracket.
            int depth = reader.GetDepth();
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadGridCellItems(reader, result, handler);
            // Throws unless the reader ended on this array's EndArray.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }

        /// <summary>
        /// Adds one GridCell, or null, per element until EndArray.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadGridCellItems(GrapeCity.Documents.Excel.JsonReaderBase reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.GridCell> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.WorksheetControls.GridCell item;
                switch (reader.GetTokenType())
                {
                    case Newtonsoft.Json.JsonToken.StartObject:
                        // ReadGridCell returns on the element's EndObject.
                        item = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadGridCell(reader, handler);
                        break;
                    case Newtonsoft.Json.JsonToken.Null:
                        item = null;
                        break;
                    case Newtonsoft.Json.JsonToken.EndArray:
                        return;
                    default:
                        // Any other element token throws.
                        throw new System.FormatException("Unexpected token while loading JArray.");
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads the "c_" array of a GridCell into a list of CellValue2.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.CellValue2> ReadCellValues(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // Throws for a fresh reader with no tokens.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None && !reader.Read())
                throw new System.FormatException("Error reading JArray from JsonReader.");
            // Only an array is accepted.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartArray)
                throw new System.FormatException("Error reading JArray from JsonReader. Current JsonReader item is not an array.");
            System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.CellValue2> result = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.CellValue2>();
            // Depth of the opening bracket.
            int depth = reader.GetDepth();
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadCellValueItems(reader, result, handler);
            // Throws unless the reader is on the matching EndArray.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }

        /// <summary>
        /// Adds one CellValue2, or null, per element until EndArray.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadCellValueItems(GrapeCity.Documents.Excel.JsonReaderBase reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.CellValue2> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.WorksheetControls.CellValue2 item;
                switch (reader.GetTokenType())
                {
                    case Newtonsoft.Json.JsonToken.StartObject:
                        // ReadCellValue returns on the element's EndObject.
                        item = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadCellValue(reader, handler);
                        break;
                    case Newtonsoft.Json.JsonToken.Null:
                        item = null;
                        break;
                    case Newtonsoft.Json.JsonToken.EndArray:
                        return;
                    default:
                        // Non-object, non-null elements throw.
                        throw new System.FormatException("Unexpected token while loading JArray.");
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads the "c_" array of a CellValue2 into a list of IntegerValue, whose elements are
        /// scalars rather than objects.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.IntegerValue> ReadIntegerValues(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // A fresh reader over an empty stream throws here.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None && !reader.Read())
                throw new System.FormatException("Error reading JArray from JsonReader.");
            // Only an array is accepted.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartArray)
                throw new System.FormatException("Error reading JArray from JsonReader. Current JsonReader item is not an array.");
            System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.IntegerValue> result = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.IntegerValue>();
            // Depth of the opening bracket.
            int depth = reader.GetDepth();
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadIntegerValueItems(reader, result, handler);
            // Throws unless the items loop ended on this array's EndArray.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }

        /// <summary>
        /// Adds one IntegerValue, or null, per element until EndArray.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadIntegerValueItems(GrapeCity.Documents.Excel.JsonReaderBase reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.IntegerValue> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.IntegerValue item;
                switch (reader.GetTokenType())
                {
                    // Integer and String elements both go to ReadIntegerValue; floats, booleans
                    // and objects throw below as unexpected.
                    case Newtonsoft.Json.JsonToken.Integer:
                    case Newtonsoft.Json.JsonToken.String:
                        // ReadIntegerValue reads no further tokens, so the reader stays on the
                        // scalar element and the while Read moves to the next one.
                        item = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadIntegerValue(reader, handler);
                        break;
                    case Newtonsoft.Json.JsonToken.Null:
                        // A JSON null becomes a null entry, not an IntegerValue with neither field
                        // set.
                        item = null;
                        break;
                    case Newtonsoft.Json.JsonToken.EndArray:
                        return;
                    default:
                        throw new System.FormatException("Unexpected token while loading JArray.");
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads the "c_" array of a Panel into a list of Shape2.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Shape2> ReadShapes(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // Throws for a fresh reader with no tokens.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None && !reader.Read())
                throw new System.FormatException("Error reading JArray from JsonReader.");
            // Only an array is accepted.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartArray)
                throw new System.FormatException("Error reading JArray from JsonReader. Current JsonReader item is not an array.");
            System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Shape2> result = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Shape2>();
            // Depth of the opening bracket.
            int depth = reader.GetDepth();
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadShapeItems(reader, result, handler);
            // Throws unless the reader is on the matching EndArray.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }

        /// <summary>
        /// Adds one Shape2, or null, per element until EndArray.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadShapeItems(GrapeCity.Documents.Excel.JsonReaderBase reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Shape2> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Shape2 item;
                switch (reader.GetTokenType())
                {
                    case Newtonsoft.Json.JsonToken.StartObject:
                        // ReadShape returns on the element's EndObject.
                        item = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadShape(reader, handler);
                        break;
                    case Newtonsoft.Json.JsonToken.Null:
                        item = null;
                        break;
                    case Newtonsoft.Json.JsonToken.EndArray:
                        return;
                    default:
                        // Any other element token throws.
                        throw new System.FormatException("Unexpected token while loading JArray.");
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads the "c_" array of a Shape2 into a list of Cell2.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Cell2> ReadCells(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // A fresh reader over an empty stream throws here.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None && !reader.Read())
                throw new System.FormatException("Error reading JArray from JsonReader.");
            // Only an array is accepted.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartArray)
                throw new System.FormatException("Error reading JArray from JsonReader. Current JsonReader item is not an array.");
            System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Cell2> result = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Cell2>();
            // Depth of the opening bracket.
            int depth = reader.GetDepth();
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadCellItems(reader, result, handler);
            // Throws unless the reader ended on this array's EndArray.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }

        /// <summary>
        /// Adds one Cell2, or null, per element until EndArray.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadCellItems(GrapeCity.Documents.Excel.JsonReaderBase reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Cell2> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Cell2 item;
                switch (reader.GetTokenType())
                {
                    case Newtonsoft.Json.JsonToken.StartObject:
                        // ReadCell returns on the element's EndObject after reading its whole
                        // frame subtree.
                        item = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadCell(reader, handler);
                        break;
                    case Newtonsoft.Json.JsonToken.Null:
                        item = null;
                        break;
                    case Newtonsoft.Json.JsonToken.EndArray:
                        return;
                    default:
                        // Non-object, non-null elements throw.
                        throw new System.FormatException("Unexpected token while loading JArray.");
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads the "c_" array of a Cell2 into a list of Frame2.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Frame2> ReadFrames(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // Throws for a fresh reader with no tokens.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None && !reader.Read())
                throw new System.FormatException("Error reading JArray from JsonReader.");
            // Only an array is accepted.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartArray)
                throw new System.FormatException("Error reading JArray from JsonReader. Current JsonReader item is not an array.");
            System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Frame2> result = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Frame2>();
            // Depth of the opening bracket.
            int depth = reader.GetDepth();
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadFrameItems(reader, result, handler);
            // Throws unless the reader is on the matching EndArray.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }

        /// <summary>
        /// Adds one Frame2, or null, per element until EndArray.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadFrameItems(GrapeCity.Documents.Excel.JsonReaderBase reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Frame2> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Frame2 item;
                switch (reader.GetTokenType())
                {
                    case Newtonsoft.Json.JsonToken.StartObject:
                        // ReadFrame returns on the element's EndObject.
                        item = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadFrame(reader, handler);
                        break;
                    case Newtonsoft.Json.JsonToken.Null:
                        item = null;
                        break;
                    case Newtonsoft.Json.JsonToken.EndArray:
                        return;
                    default:
                        // Any other element token throws.
                        throw new System.FormatException("Unexpected token while loading JArray.");
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads the "c_" array of a Frame2 into a list of Choice.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Choice> ReadChoices(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // A fresh reader over an empty stream throws here.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None && !reader.Read())
                throw new System.FormatException("Error reading JArray from JsonReader.");
            // Only an array is accepted.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartArray)
                throw new System.FormatException("Error reading JArray from JsonReader. Current JsonReader item is not an array.");
            System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Choice> result = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Choice>();
            // Depth of the opening bracket.
            int depth = reader.GetDepth();
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadChoiceItems(reader, result, handler);
            // Throws unless the items loop ended on this array's EndArray.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }

        /// <summary>
        /// Adds one Choice, or null, per element until EndArray.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadChoiceItems(GrapeCity.Documents.Excel.JsonReaderBase reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Choice> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.WorksheetControls.Choice item;
                switch (reader.GetTokenType())
                {
                    case Newtonsoft.Json.JsonToken.StartObject:
                        // ReadChoice returns on the element's EndObject.
                        item = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadChoice(reader, handler);
                        break;
                    case Newtonsoft.Json.JsonToken.Null:
                        item = null;
                        break;
                    case Newtonsoft.Json.JsonToken.EndArray:
                        return;
                    default:
                        // Non-object, non-null elements throw.
                        throw new System.FormatException("Unexpected token while loading JArray.");
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads the "c_" array of a Choice into a list of ClientAnchor, whose elements may mix
        /// objects, integers and strings.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ClientAnchor> ReadClientAnchors(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // Throws for a fresh reader with no tokens.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None && !reader.Read())
                throw new System.FormatException("Error reading JArray from JsonReader.");
            // Only an array is accepted.
            if (reader.GetTokenType() != Newtonsoft.Json.JsonToken.StartArray)
                throw new System.FormatException("Error reading JArray from JsonReader. Current JsonReader item is not an array.");
            System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ClientAnchor> result = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ClientAnchor>();
            // Depth of the opening bracket.
            int depth = reader.GetDepth();
            if (!reader.Read())
                throw new System.FormatException("Error reading from JsonReader. File was truncated.");
            GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadClientAnchorItems(reader, result, handler);
            // Throws unless the reader is on the matching EndArray.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }

        /// <summary>
        /// Adds one ClientAnchor, or null, per element until EndArray. For example, [{...}, 4, "x"]
        /// gives three anchors, with Cell, LongValue and TextValue set respectively.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        private static void ReadClientAnchorItems(GrapeCity.Documents.Excel.JsonReaderBase reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ClientAnchor> items, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            do
            {
                GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ClientAnchor item;
                switch (reader.GetTokenType())
                {
                    // All three token types go to ReadClientAnchor, which picks the branch. An
                    // object element takes the recursive ReadCell path and leaves the reader on
                    // that object's EndObject.
                    case Newtonsoft.Json.JsonToken.StartObject:
                    case Newtonsoft.Json.JsonToken.Integer:
                    case Newtonsoft.Json.JsonToken.String:
                        item = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadClientAnchor(reader, handler);
                        break;
                    case Newtonsoft.Json.JsonToken.Null:
                        item = null;
                        break;
                    case Newtonsoft.Json.JsonToken.EndArray:
                        return;
                    default:
                        // Floats, booleans and nested arrays as elements throw.
                        throw new System.FormatException("Unexpected token while loading JArray.");
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one scalar into an IntegerValue: an Integer token fills LongValue, a String token
        /// fills TextValue, and other tokens throw. It reads no tokens beyond the optional first
        /// Read, so the reader stays on the scalar and the caller's loop advances.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        private static GrapeCity.Documents.Excel.AutoIo.IntegerValue ReadIntegerValue(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // Advances only a fresh reader; both callers already stand on the value token.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            // Taken on the scalar itself; no Read follows before the comparison below.
            int depth = reader.GetDepth();
            GrapeCity.Documents.Excel.AutoIo.IntegerValue result;
            switch (reader.GetTokenType())
            {
                case Newtonsoft.Json.JsonToken.Integer:
                    result = new GrapeCity.Documents.Excel.AutoIo.IntegerValue();
                    // Wrapping the value in Nullable gives LongValue a value even for 0, so a JSON
                    // 0 stays distinct from an unset LongValue. A JSON 42 gives LongValue 42 and
                    // leaves TextValue as it was constructed.
                    result.LongValue = new System.Nullable<long>(System.Convert.ToInt64(reader.ReadRaw()));
                    break;
                case Newtonsoft.Json.JsonToken.String:
                    result = new GrapeCity.Documents.Excel.AutoIo.IntegerValue();
                    // Text that looks numeric stays text: "42" sets TextValue through the
                    // converter and leaves LongValue unset.
                    result.TextValue = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                    break;
                case Newtonsoft.Json.JsonToken.Null:
                    result = null;
                    break;
                // Floats, booleans, objects and arrays end here with the composite-type message.
                // For example, 1.5 is not truncated to 1.
                default:
                    throw new System.FormatException("Unexpected token while loading composite type.");
            }
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }

        /// <summary>
        /// Reads one client anchor, which may be an object, an integer or a string. Each case
        /// builds a new ClientAnchor and fills only one of Cell, LongValue or TextValue.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity", Justification = "Generated code.")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoid excessive complexity")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:Avoid excessive class coupling", Justification = "Generated code.")]
        private static GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ClientAnchor ReadClientAnchor(GrapeCity.Documents.Excel.JsonReaderBase reader, GrapeCity.Documents.Excel.AutoIo.UnknownValueHandler handler)
        {
            // Advances only a fresh reader; ReadClientAnchorItems always calls in while on the
            // element.
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.None)
                reader.Read();
            // Recorded on the current token. In the scalar cases nothing is read afterwards, and
            // in the object case ReadCell ends on the EndObject, whose depth matches this one.
            int depth = reader.GetDepth();
            GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ClientAnchor result;
            switch (reader.GetTokenType())
            {
                case Newtonsoft.Json.JsonToken.StartObject:
                    result = new GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ClientAnchor();
                    // An object element becomes a Cell2 through ReadCell, which recurses into
                    // frames, choices and possibly further client anchors. ReadCell's own
                    // StartObject check passes because the reader has not moved.
                    result.Cell = GrapeCity.Documents.Excel.AutoIo.WorksheetControlJsonReader.ReadCell(reader, handler);
                    break;
                case Newtonsoft.Json.JsonToken.Integer:
                    result = new GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ClientAnchor();
                    // Integer tokens go to LongValue. Convert.ToInt64 is applied to the raw value.
                    result.LongValue = new System.Nullable<long>(System.Convert.ToInt64(reader.ReadRaw()));
                    break;
                case Newtonsoft.Json.JsonToken.String:
                    result = new GrapeCity.Documents.Excel.AutoIo.WorksheetControls.ClientAnchor();
                    // Strings are not parsed as numbers. "7" lands in TextValue as text, and
                    // LongValue stays unset.
                    result.TextValue = GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.ReadRaw()));
                    break;
                case Newtonsoft.Json.JsonToken.Null:
                    result = null;
                    break;
                default:
                    // Floats, booleans and arrays throw, and a [1.5] under a choice's "c_" fails
                    // the whole load.
                    throw new System.FormatException("Unexpected token while loading composite type.");
            }
            // Throws if the object case left the reader at a different depth from the one recorded
            // on its opening brace.
            if (reader.GetDepth() != depth)
                throw new System.FormatException("Unexpected end of content while loading.");
            return result;
        }

        #endregion
    }
}
