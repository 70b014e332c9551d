/*
 * Turns JSON arrays into read-only lists of style objects for the partial StyleJsonReader class,
 * with one pair of methods per element type. Each Read method checks that the reader is on an
 * opening bracket and records its depth. It then steps onto the first element and hands off to its
 * Fill partner, which walks the elements in a do-while loop and calls a per-element reader for
 * each one. Null elements and unrecognised elements both become null entries, so the result keeps
 * one entry per array element. Non-array input goes to the UnknownValueHandler and yields null.
 * Truncated input, or a reader that stops at the wrong depth, raises an exception created by that
 * handler.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using GrapeCity.Documents.Excel.AutoIo.Styles;
    internal partial class StyleJsonReader
    {
        /// <summary>
        /// Reads an array of timeline style nodes into StyleAttributeGroup items. It returns null,
        /// not an empty list, when the current value is not an array, and returns an empty list for
        /// []. After a successful read the reader rests on the array's closing bracket, so a caller
        /// that continues with the next property must call Read itself.
        /// </summary>
        private static IReadOnlyList<StyleAttributeGroup> ReadTimelineStyleNodes(JsonReader reader, UnknownValueHandler handler)
        {
            // JsonToken.None means the reader has not been advanced yet. One Read is tried so the
            // method also works on a fresh reader. If there is no token at all, the input is
            // treated as truncated.
            if (reader.TokenType == JsonToken.None && !reader.Read())
                throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            // Anything other than an opening bracket, such as a single object or a string where a
            // list is expected, is passed to the handler with the start-array marker, and no list
            // is built.
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsCtTimelineStyleNode", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var list = new List<StyleAttributeGroup>();
            // This is the depth of the opening bracket. Json.NET reports the same depth for the
            // matching closing bracket, and the check after the fill relies on that.
            var startDepth = reader.Depth;
            // Moves past the opening bracket so the fill loop starts on the first element, or
            // directly on EndArray when the array is empty.
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            FillTimelineStyleNodes(reader, list, handler);
            // Fill returns on its own only at an EndArray. If its loop ended because Read ran out
            // of input, the reader is left elsewhere. When that position's depth differs from
            // startDepth, this check raises an error instead of returning a partial list.
            if (reader.Depth != startDepth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return list;
        }
        /// <summary>
        /// Appends one entry per array element, starting at the reader's current token. Each
        /// element reader must leave the reader on the element's last token, because the Read in
        /// the while condition is what moves on to the next element. Example: [{...}, null, 7]
        /// yields three entries: a parsed node, null, and null.
        /// </summary>
        private static void FillTimelineStyleNodes(JsonReader reader, List<StyleAttributeGroup> items, UnknownValueHandler handler)
        {
            do
            {
                StyleAttributeGroup item;
                switch (reader.TokenType)
                {
                    // An object is the only element shape parsed for this list.
                    case JsonToken.StartObject:
                        item = ReadTimelineStyleNode(reader, handler);
                        break;
                    // Explicit nulls are kept as null entries, so each position in the list
                    // matches the same position in the JSON array.
                    case JsonToken.Null:
                        item = null;
                        break;
                    // The closing bracket ends the list without adding an entry. The reader stays
                    // on it for the depth check in ReadTimelineStyleNodes.
                    case JsonToken.EndArray:
                        return;
                    default:
                        // Any other token, such as a number, a string, a nested array or a
                        // comment, is passed to the handler with the array-element marker and is
                        // recorded as null.
                        handler.SkipUnknownValue("IReadOnlyListOfSjsCtTimelineStyleNode", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }
                // Runs for every case except EndArray, so a null element and an unrecognised
                // element each still take a slot.
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads an array of slicer style element objects into StyleEntry items, using the same
        /// steps as ReadTimelineStyleNodes. It returns null for non-array input and an empty list
        /// for [].
        /// </summary>
        private static IReadOnlyList<StyleEntry> ReadSlicerStyleElements(JsonReader reader, UnknownValueHandler handler)
        {
            // Advances a fresh reader once so that the array check below sees a real token.
            if (reader.TokenType == JsonToken.None && !reader.Read())
                throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            if (reader.TokenType != JsonToken.StartArray)
            {
                // Each list passes its own type name string to the handler together with the
                // marker.
                handler.SkipUnknownValue("IReadOnlyListOfSjsCtSlicerStyleElement", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var list = new List<StyleEntry>();
            var startDepth = reader.Depth;
            // If input stops right after the opening bracket, there is neither an element nor a
            // closing bracket to start on, so this throws.
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            FillSlicerStyleElements(reader, list, handler);
            // A truncated array such as [{...}, {...} with no closing bracket ends the fill loop
            // through a failed Read instead of EndArray. It is rejected here when the depth no
            // longer matches.
            if (reader.Depth != startDepth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return list;
        }
        /// <summary>
        /// Only JSON objects are parsed, through ReadSlicerStyleElement. Null elements and skipped
        /// elements still add a null, so [{...}, true] gives a list of two entries.
        /// </summary>
        private static void FillSlicerStyleElements(JsonReader reader, List<StyleEntry> items, UnknownValueHandler handler)
        {
            do
            {
                StyleEntry item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        item = ReadSlicerStyleElement(reader, handler);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    // Returning here leaves the reader on the array's closing bracket, which is
                    // the position the caller's depth check expects.
                    case JsonToken.EndArray:
                        return;
                    default:
                        // A non-object element is reported under the slicer element list name and
                        // is then recorded as null.
                        handler.SkipUnknownValue("IReadOnlyListOfSjsCtSlicerStyleElement", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }
                // The entry is added after the switch so that the parsed, null and skipped cases
                // share one append.
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads an array of timeline style element objects into StyleAttribute items, with the
        /// same null-versus-empty rules as the other Read methods: a non-array value gives null and
        /// [] gives an empty list.
        /// </summary>
        private static IReadOnlyList<StyleAttribute> ReadTimelineStyleElements(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
                throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsCtTimelineStyleElement", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            // The list is created only after the opening bracket is confirmed, so a rejected value
            // never produces a partial list.
            var list = new List<StyleAttribute>();
            var startDepth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            FillTimelineStyleElements(reader, list, handler);
            // The reader must be back at the depth of the opening bracket, which means on its
            // matching EndArray.
            if (reader.Depth != startDepth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return list;
        }
        /// <summary>
        /// Walks the elements of a timeline style element array. The loop ends either at EndArray,
        /// which returns, or when Read reports that there is no more input.
        /// </summary>
        private static void FillTimelineStyleElements(JsonReader reader, List<StyleAttribute> items, UnknownValueHandler handler)
        {
            do
            {
                StyleAttribute item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        // ReadTimelineStyleElement is entered on StartObject. It has to finish on
                        // the matching EndObject, or the loop's next Read would land inside the
                        // object.
                        item = ReadTimelineStyleElement(reader, handler);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        // A scalar or nested array in this list is reported under the timeline
                        // element list name and is recorded as null.
                        handler.SkipUnknownValue("IReadOnlyListOfSjsCtTimelineStyleElement", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads an array whose elements may be strings or objects into StyleKey2 items. The outer
        /// checks are the same as in the other Read methods.
        /// </summary>
        private static IReadOnlyList<StyleKey2> ReadStringOrCellTypeItemOptions(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
                throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            if (reader.TokenType != JsonToken.StartArray)
            {
                // A bare string or object in place of the array is also rejected here; single
                // values are not wrapped into a one-item list.
                handler.SkipUnknownValue("IReadOnlyListOfSjsStringOrCellTypeItemOption", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var list = new List<StyleKey2>();
            var startDepth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // The fill starts on the first element, which may be a string token as well as an
            // object.
            FillStringOrCellTypeItemOptions(reader, list, handler);
            if (reader.Depth != startDepth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return list;
        }
        /// <summary>
        /// Unlike the object-only lists, elements here may be either an object or a bare string.
        /// Both shapes are handed to the same reader, ReadStringOrCellTypeItemOption.
        /// </summary>
        private static void FillStringOrCellTypeItemOptions(JsonReader reader, List<StyleKey2> items, UnknownValueHandler handler)
        {
            do
            {
                StyleKey2 item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                    // Example: ["a", {...}, 3] gives a parsed string entry, a parsed object entry,
                    // and a null for the 3 after the handler sees it.
                    case JsonToken.String:
                        item = ReadStringOrCellTypeItemOption(reader, handler);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        // Numbers, booleans and nested arrays fall through to the handler for this
                        // list.
                        handler.SkipUnknownValue("IReadOnlyListOfSjsStringOrCellTypeItemOption", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// This method is internal rather than private, so other classes in the assembly can read
        /// check box list item arrays in the same way. It returns null for non-array input.
        /// </summary>
        internal static IReadOnlyList<StyleItem2> ReadCheckBoxListItems(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
                throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsCheckBoxListItem", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var list = new List<StyleItem2>();
            var startDepth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // The fill begins on the first element, or on EndArray for [].
            FillCheckBoxListItems(reader, list, handler);
            if (reader.Depth != startDepth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return list;
        }
        /// <summary>
        /// Collects StyleItem2 entries for a check box list. A string element and an object element
        /// are both accepted.
        /// </summary>
        private static void FillCheckBoxListItems(JsonReader reader, List<StyleItem2> items, UnknownValueHandler handler)
        {
            do
            {
                StyleItem2 item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                    // Both accepted shapes go through ReadCheckBoxListItem, which must end on the
                    // element's last token, the string itself or the EndObject.
                    case JsonToken.String:
                        item = ReadCheckBoxListItem(reader, handler);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        // Numbers, booleans and nested arrays are not item shapes here, so they
                        // are reported and recorded as null.
                        handler.SkipUnknownValue("IReadOnlyListOfSjsCheckBoxListItem", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads an array of choice values into ConditionalSpec items. This is the internal entry
        /// point for the most permissive element list in this class.
        /// </summary>
        internal static IReadOnlyList<ConditionalSpec> ReadAnyCellTypeItemChoices(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
                throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsAnyCellTypeItemChoice", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var list = new List<ConditionalSpec>();
            var startDepth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // The elements may themselves be arrays, so the depth recorded above is what tells the
            // outer EndArray apart from an inner one.
            FillAnyCellTypeItemChoices(reader, list, handler);
            if (reader.Depth != startDepth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return list;
        }
        /// <summary>
        /// Accepts the widest set of element shapes in this class: objects, strings, nested arrays,
        /// booleans and numbers all go to ReadAnyCellTypeItemChoice. Only tokens outside that set,
        /// for example a Date, Bytes, Raw or comment token, reach the handler.
        /// </summary>
        private static void FillAnyCellTypeItemChoices(JsonReader reader, List<ConditionalSpec> items, UnknownValueHandler handler)
        {
            do
            {
                ConditionalSpec item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                    case JsonToken.String:
                    // A nested array element starts at StartArray. ReadAnyCellTypeItemChoice has
                    // to consume it up to its own EndArray. Otherwise that inner EndArray would
                    // reach this switch, end the loop early, and fail the depth check.
                    case JsonToken.StartArray:
                    case JsonToken.Boolean:
                    case JsonToken.Float:
                    case JsonToken.Integer:
                        // Example: [true, 2.5, "x", [1]] yields four entries, each built by the
                        // same choice reader.
                        item = ReadAnyCellTypeItemChoice(reader, handler);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        handler.SkipUnknownValue("IReadOnlyListOfSjsAnyCellTypeItemChoice", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads an array of objects into EmptyOptions items. It is internal and follows the same
        /// array steps as the other Read methods.
        /// </summary>
        internal static IReadOnlyList<EmptyOptions> ReadEmptyObjects(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
                throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsEmptyObject", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var list = new List<EmptyOptions>();
            var startDepth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // A [] input skips the loop body entirely, because the first token seen is EndArray.
            FillEmptyObjects(reader, list, handler);
            if (reader.Depth != startDepth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return list;
        }
        /// <summary>
        /// Fills EmptyOptions entries. Every object element is still passed to an element reader,
        /// not skipped, so the reader position after each element comes from that reader.
        /// </summary>
        private static void FillEmptyObjects(JsonReader reader, List<EmptyOptions> items, UnknownValueHandler handler)
        {
            do
            {
                EmptyOptions item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        // ReadEmptyObjectStyle is entered on StartObject and must end on the
                        // matching EndObject for the loop to stay aligned.
                        item = ReadEmptyObjectStyle(reader, handler);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        // Non-object elements are reported under the empty-object list name and
                        // are recorded as null.
                        handler.SkipUnknownValue("IReadOnlyListOfSjsEmptyObject", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads an array of lossless icon objects into RangeEntry items. It returns null for a
        /// non-array value and an empty list for [].
        /// </summary>
        private static IReadOnlyList<RangeEntry> ReadLosslessIcons(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
                throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsCtLosslessIcon", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var list = new List<RangeEntry>();
            var startDepth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // Leaves the reader on the closing bracket when the array is complete.
            FillLosslessIcons(reader, list, handler);
            if (reader.Depth != startDepth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return list;
        }
        /// <summary>
        /// Only objects are parsed, through ReadLosslessIcon. For example, [null, {...}] gives null
        /// followed by one parsed entry, so the indices match the JSON.
        /// </summary>
        private static void FillLosslessIcons(JsonReader reader, List<RangeEntry> items, UnknownValueHandler handler)
        {
            do
            {
                RangeEntry item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        // The element reader must stop on EndObject, because the while condition
                        // performs the step to the next element.
                        item = ReadLosslessIcon(reader, handler);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        // Anything other than an object, null or the closing bracket is reported
                        // to the handler and recorded as null.
                        handler.SkipUnknownValue("IReadOnlyListOfSjsCtLosslessIcon", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads an array of drop-down group objects into StyleSection items. It is internal, and
        /// is rejected with a null result when the value is not an array.
        /// </summary>
        internal static IReadOnlyList<StyleSection> ReadDropDownGroups(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
                throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsDropDownGroup", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var list = new List<StyleSection>();
            var startDepth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // On return, the reader should be on the closing bracket of this array and not of an
            // enclosing one.
            FillDropDownGroups(reader, list, handler);
            if (reader.Depth != startDepth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return list;
        }
        /// <summary>
        /// Only object elements are read as groups, through ReadDropDownGroup. Nested arrays and
        /// scalars are reported and recorded as null.
        /// </summary>
        private static void FillDropDownGroups(JsonReader reader, List<StyleSection> items, UnknownValueHandler handler)
        {
            do
            {
                StyleSection item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        // ReadDropDownGroup must leave the reader on the group's EndObject.
                        item = ReadDropDownGroup(reader, handler);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        handler.SkipUnknownValue("IReadOnlyListOfSjsDropDownGroup", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads an array of numeric-or-text values into DoubleOrTextValue items. It is internal
        /// and returns null when the value is not an array.
        /// </summary>
        internal static IReadOnlyList<DoubleOrTextValue> ReadNumbers(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
                throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsNumber", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var list = new List<DoubleOrTextValue>();
            var startDepth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // The fill starts on the first value token, or on EndArray for an empty array.
            FillNumbers(reader, list, handler);
            if (reader.Depth != startDepth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return list;
        }
        /// <summary>
        /// Integers, floats and strings are all read by ReadNumber, so [1, 2.5, "3"] yields three
        /// values. An object, a boolean or a nested array is not accepted here and goes to the
        /// handler.
        /// </summary>
        private static void FillNumbers(JsonReader reader, List<DoubleOrTextValue> items, UnknownValueHandler handler)
        {
            do
            {
                DoubleOrTextValue item;
                switch (reader.TokenType)
                {
                    case JsonToken.Integer:
                    case JsonToken.Float:
                    case JsonToken.String:
                        // Each accepted element is a single token, so after ReadNumber the loop's
                        // Read moves straight to the next element.
                        item = ReadNumber(reader, handler);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        // For example, in [1, true] the true is reported under the number list
                        // name and is recorded as null, giving two entries.
                        handler.SkipUnknownValue("IReadOnlyListOfSjsNumber", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads an array of list item objects into NestedStyleItem items. The element parsing is
        /// delegated to StyleJsonReader2.
        /// </summary>
        internal static IReadOnlyList<NestedStyleItem> ReadListItemOrListOptionsOrWorkflowItems(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
                throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsListItemOrListOptionsOrWorkflowItem", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var list = new List<NestedStyleItem>();
            var startDepth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // The elements are parsed outside this class, but the depth check below still confirms
            // the reader ended on this array's closing bracket.
            FillListItemOrListOptionsOrWorkflowItems(reader, list, handler);
            if (reader.Depth != startDepth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return list;
        }
        /// <summary>
        /// Accepts only object elements and passes each one to StyleJsonReader2.ReadListItem.
        /// </summary>
        private static void FillListItemOrListOptionsOrWorkflowItems(JsonReader reader, List<NestedStyleItem> items, UnknownValueHandler handler)
        {
            do
            {
                NestedStyleItem item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        // This loop relies on ReadListItem following the same end-on-EndObject
                        // rule as the element readers in this class. If it did not, elements would
                        // be skipped or the depth check would fail.
                        item = StyleJsonReader2.ReadListItem(reader, handler);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        // Strings, numbers and nested arrays are reported under this list's name
                        // and are recorded as null.
                        handler.SkipUnknownValue("IReadOnlyListOfSjsListItemOrListOptionsOrWorkflowItem", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads an array of column binding info objects into StyleDefinition items. It is internal
        /// and uses the same array steps as the other Read methods.
        /// </summary>
        internal static IReadOnlyList<StyleDefinition> ReadColumnBindingInfos(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
                throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsColumnBindingInfo", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var list = new List<StyleDefinition>();
            var startDepth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // A failed Read inside the fill ends the loop without throwing, so the depth
            // comparison below is what catches a cut-off array.
            FillColumnBindingInfos(reader, list, handler);
            if (reader.Depth != startDepth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return list;
        }
        /// <summary>
        /// Each object element becomes one StyleDefinition, read through ReadColumnBindingInfo.
        /// Nulls and unrecognised tokens still take a slot in the list.
        /// </summary>
        private static void FillColumnBindingInfos(JsonReader reader, List<StyleDefinition> items, UnknownValueHandler handler)
        {
            do
            {
                StyleDefinition item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        // ReadColumnBindingInfo starts on StartObject and must finish on the
                        // matching EndObject.
                        item = ReadColumnBindingInfo(reader, handler);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        handler.SkipUnknownValue("IReadOnlyListOfSjsColumnBindingInfo", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads an array of list option objects into StyleItem items. It is the counterpart of
        /// ReadListItemOrListOptionsOrWorkflowItems, but its element parsing goes to a different
        /// method.
        /// </summary>
        internal static IReadOnlyList<StyleItem> ReadListItemOrListOptions(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
                throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsListItemOrListOptions", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var list = new List<StyleItem>();
            var startDepth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // The fill leaves the reader on EndArray when it returns normally.
            FillListItemOrListOptions(reader, list, handler);
            if (reader.Depth != startDepth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return list;
        }
        /// <summary>
        /// Accepts only object elements and passes each one to StyleJsonReader2.ReadListOptions,
        /// not to ReadListItem as the NestedStyleItem list above does.
        /// </summary>
        private static void FillListItemOrListOptions(JsonReader reader, List<StyleItem> items, UnknownValueHandler handler)
        {
            do
            {
                StyleItem item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        // Like ReadListItem above, this external reader has to stop on the
                        // object's EndObject.
                        item = StyleJsonReader2.ReadListOptions(reader, handler);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        handler.SkipUnknownValue("IReadOnlyListOfSjsListItemOrListOptions", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads an array of string arrays into StringCollectionData items. It returns null for a
        /// non-array value and an empty list for [].
        /// </summary>
        private static IReadOnlyList<StringCollectionData> ReadStringArrays(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
                throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfStringArray", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var list = new List<StringCollectionData>();
            var startDepth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // Here the first element is itself an opening bracket, which sits one level deeper
            // than startDepth.
            FillStringArrays(reader, list, handler);
            if (reader.Depth != startDepth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return list;
        }
        /// <summary>
        /// The elements are themselves arrays, so each one starts at StartArray. ReadStringArray
        /// must finish on the inner EndArray, because an EndArray seen at the top of this switch
        /// ends the outer list. Example: [["a","b"], null, ["c"]] gives three entries with null in
        /// the middle.
        /// </summary>
        private static void FillStringArrays(JsonReader reader, List<StringCollectionData> items, UnknownValueHandler handler)
        {
            do
            {
                StringCollectionData item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartArray:
                        // Example of why the inner reader must finish on the inner bracket: if it
                        // stopped one token early, the loop's Read would land on the inner
                        // EndArray. The loop would return there, the depth would then be one
                        // deeper than startDepth, and the caller would throw.
                        item = ReadStringArray(reader, handler);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        // An object or a scalar in place of an inner array is reported and
                        // recorded as null.
                        handler.SkipUnknownValue("IReadOnlyListOfStringArray", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads an array of cell layout info objects into CellPadding items, following the same
        /// steps as the other Read methods.
        /// </summary>
        private static IReadOnlyList<CellPadding> ReadCellLayoutInfos(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
                throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsCellLayoutInfo", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var list = new List<CellPadding>();
            var startDepth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // The fill appends to the list in place; the list is returned only after the depth
            // check passes.
            FillCellLayoutInfos(reader, list, handler);
            if (reader.Depth != startDepth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return list;
        }
        /// <summary>
        /// Only object elements are parsed, through ReadCellLayoutInfo. For example, [{...}, "x"]
        /// gives one parsed entry and a null for the string.
        /// </summary>
        private static void FillCellLayoutInfos(JsonReader reader, List<CellPadding> items, UnknownValueHandler handler)
        {
            do
            {
                CellPadding item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        // ReadCellLayoutInfo must end on the object's EndObject so that the next
                        // Read reaches the following element.
                        item = ReadCellLayoutInfo(reader, handler);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        handler.SkipUnknownValue("IReadOnlyListOfSjsCellLayoutInfo", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads a list of lists. The outer array's elements are inner arrays read by
        /// ReadCellStyleList2, whereas ReadCellStyleLists below takes object elements.
        /// </summary>
        private static IReadOnlyList<ItemCollection> ReadCellStyleListCollections(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
                throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsListOfSjsCellStyleList", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var list = new List<ItemCollection>();
            var startDepth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // Each inner array opens one level below startDepth, so only the outer closing bracket
            // satisfies the check below.
            FillCellStyleListCollections(reader, list, handler);
            if (reader.Depth != startDepth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return list;
        }
        /// <summary>
        /// Each StartArray element is one inner collection. For example, [[{...}], [], null] yields
        /// three entries: two collections and a null.
        /// </summary>
        private static void FillCellStyleListCollections(JsonReader reader, List<ItemCollection> items, UnknownValueHandler handler)
        {
            do
            {
                ItemCollection item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartArray:
                        // ReadCellStyleList2 consumes a whole inner array and must stop on its
                        // EndArray. An inner EndArray reaching this switch would end the outer
                        // loop early.
                        item = ReadCellStyleList2(reader, handler);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        // Objects and scalars are not inner collections here, so they are reported
                        // and recorded as null.
                        handler.SkipUnknownValue("IReadOnlyListOfSjsListOfSjsCellStyleList", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }
                items.Add(item);
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads an array of cell style list objects into CellAppearance items. It returns null
        /// when the value is not an array and an empty list for [].
        /// </summary>
        private static IReadOnlyList<CellAppearance> ReadCellStyleLists(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None && !reader.Read())
                throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsCellStyleList", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            var list = new List<CellAppearance>();
            var startDepth = reader.Depth;
            if (!reader.Read())
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            // The fill starts on the first object, or on EndArray for an empty array.
            FillCellStyleLists(reader, list, handler);
            if (reader.Depth != startDepth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return list;
        }
        /// <summary>
        /// Each object element becomes one CellAppearance, read through ReadCellStyleList. Nested
        /// arrays are not accepted at this level, unlike in FillCellStyleListCollections.
        /// </summary>
        private static void FillCellStyleLists(JsonReader reader, List<CellAppearance> items, UnknownValueHandler handler)
        {
            do
            {
                CellAppearance item;
                switch (reader.TokenType)
                {
                    case JsonToken.StartObject:
                        // ReadCellStyleList must finish on the object's EndObject for the loop to
                        // stay on element boundaries.
                        item = ReadCellStyleList(reader, handler);
                        break;
                    case JsonToken.Null:
                        item = null;
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        // Anything other than an object, null or the closing bracket is reported
                        // under the cell style list name and is recorded as null.
                        handler.SkipUnknownValue("IReadOnlyListOfSjsCellStyleList", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                        item = null;
                        break;
                }
                items.Add(item);
            }
            while (reader.Read());
        }

    }
}
