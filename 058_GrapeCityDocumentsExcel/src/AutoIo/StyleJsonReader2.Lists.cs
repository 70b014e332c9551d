/*
 * Reads JSON arrays of style-related values from a Newtonsoft JsonReader into lists, and also
 * reads a few single values that may arrive as one of two token kinds. Each list type has a pair
 * of methods. The Read method checks for the array and enters it. The Fill method walks the
 * elements and passes each element token to an element reader, mostly on StyleJsonReader. Tokens
 * that fit no expected kind go to the UnknownValueHandler, which also creates the exceptions
 * thrown here. Every reader starts on a value's first token and must finish on that value's last
 * token, and the Depth checks enforce this shared position rule.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using GrapeCity.Documents.Excel.AutoIo.Styles;
    using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
    using StyleEntry = GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.StyleEntry;

    internal partial class StyleJsonReader2
    {
        /// <summary>
        /// Returns null when the current token is not an array, an empty list for [], and otherwise
        /// one entry per element in array order. The slot of each JSON null or rejected element
        /// holds null. On return the reader sits on the array's EndArray, so the caller's next Read
        /// moves past the whole value.
        /// </summary>
        private static IReadOnlyList<ConditionalSpec> ReadAnyCellTypeItemChoices(JsonReader reader, UnknownValueHandler handler)
        {
            // None means no token has been read yet, as with a fresh reader. One Read moves onto
            // the first token so that the StartArray check below sees real input.
            if (reader.TokenType == JsonToken.None)
            {
                // If there is no input here, it cannot hold an array, so this is reported as
                // truncation and the value is not skipped.
                if (!reader.Read())
                {
                    throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
                }
            }
            // Any other token kind is not fatal at this level. The handler deals with it and the
            // caller gets null, which keeps a missing or wrongly typed list distinct from an empty
            // list.
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsAnyCellTypeItemChoice", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            List<ConditionalSpec> result = new List<ConditionalSpec>();
            // Json.NET gives an EndArray the same Depth as its StartArray, so the reader must
            // report this value again once all elements have been consumed.
            int depth = reader.Depth;
            // Steps from the StartArray onto the first element, or straight onto EndArray for [].
            // Fill expects to begin on an element token, not on the opening bracket.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            // For [] the reader is already on EndArray, so Fill returns at once and the list stays
            // empty.
            FillAnyCellTypeItemChoices(reader, result, handler);
            // A mismatch means an element reader stopped short of, or ran past, the end of its
            // value, or the input ended inside the array. The method then throws rather than
            // return a list whose contents can't be matched to the array.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Walks one array's elements, starting on the first element token and stopping on
        /// EndArray, which it leaves unconsumed. Each element reader must finish on its value's
        /// last token so that the Read in the loop condition lands on the next element. If Read
        /// returns false the loop also ends, and the caller's depth check judges where the reader
        /// stopped.
        /// </summary>
        private static void FillAnyCellTypeItemChoices(JsonReader reader, List<ConditionalSpec> result, UnknownValueHandler handler)
        {
            do
            {
                ConditionalSpec item;

                // All six scalar and container kinds listed below go to one element reader, which
                // interprets the token itself. Only Null, EndArray and the remaining kinds, such
                // as Date or Undefined, are handled here. For example, [1, "a", null] gives three
                // entries, and the third is null.
                switch (reader.TokenType)
                {
                case JsonToken.StartObject:
                case JsonToken.StartArray:
                case JsonToken.Integer:
                case JsonToken.Float:

                case JsonToken.String:
                case JsonToken.Boolean:
                    item = StyleJsonReader.ReadAnyCellTypeItemChoice(reader, handler);
                    break;

                // A JSON null keeps its slot as a null entry, so each index in the list matches
                // the element's position in the array.
                case JsonToken.Null:
                    item = null;
                    break;

                // Returns while still on EndArray, so the caller's depth check compares the
                // closing bracket with the opening one.
                case JsonToken.EndArray:
                    return;

                // A token kind not listed above goes to the handler with the element marker. A
                // null placeholder is then added so that later elements keep their indexes.
                default:
                    handler.SkipUnknownValue("IReadOnlyListOfSjsAnyCellTypeItemChoice", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                    item = null;
                    break;
                }
                // Each element token leads to exactly one Add, so the list length equals the
                // number of elements the loop visited.
                result.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Same contract and steps as ReadAnyCellTypeItemChoices: null for a non-array token, an
        /// empty list for [], otherwise one entry per element. Only the element type and the label
        /// passed to the handler differ.
        /// </summary>
        private static IReadOnlyList<EmptyOptions> ReadEmptyObjects(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                if (!reader.Read())
                {
                    throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
                }
            }
            if (reader.TokenType != JsonToken.StartArray)
            {
                // Each list reader passes its own label string here, and this label is what
                // distinguishes this skip from the same call in the other readers.
                handler.SkipUnknownValue("IReadOnlyListOfSjsEmptyObject", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            List<EmptyOptions> result = new List<EmptyOptions>();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillEmptyObjects(reader, result, handler);
            // Checked after Fill for the same reason as in the other list readers: an element
            // reader that ends on the wrong token shifts every later element.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Only objects count as element values here. For example, [{}, null, 5] gives three
        /// entries: the object read by ReadEmptyObjectStyle, null, and null for the 5 after the
        /// handler has dealt with it.
        /// </summary>
        private static void FillEmptyObjects(JsonReader reader, List<EmptyOptions> result, UnknownValueHandler handler)
        {
            do
            {
                EmptyOptions item;

                switch (reader.TokenType)
                {
                // Dispatch is on the element's first token. The object reader must end on the
                // matching EndObject so that the loop's Read reaches the next element.
                case JsonToken.StartObject:
                    item = StyleJsonReader.ReadEmptyObjectStyle(reader, handler);
                    break;

                case JsonToken.Null:
                    item = null;
                    break;

                case JsonToken.EndArray:
                    return;

                default:
                    handler.SkipUnknownValue("IReadOnlyListOfSjsEmptyObject", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                    item = null;
                    break;
                }
                result.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array whose elements are objects that become RangeEntry values. It returns null
        /// when the token is not an array and throws when the reader ends up at an unexpected
        /// depth.
        /// </summary>
        private static IReadOnlyList<RangeEntry> ReadLosslessIcons(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                if (!reader.Read())
                {
                    throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
                }
            }
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsCtLosslessIcon", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            List<RangeEntry> result = new List<RangeEntry>();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillLosslessIcons(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Accepts only objects as elements. A string or number element is passed to the handler
        /// and becomes null, so ["x", {}] gives null followed by the entry built by
        /// ReadLosslessIcon.
        /// </summary>
        private static void FillLosslessIcons(JsonReader reader, List<RangeEntry> result, UnknownValueHandler handler)
        {
            do
            {
                RangeEntry item;

                // Unlike the choice list above, a bare scalar is not offered to the element reader
                // here, because ReadLosslessIcon is only called on StartObject.
                switch (reader.TokenType)
                {
                case JsonToken.StartObject:
                    item = StyleJsonReader.ReadLosslessIcon(reader, handler);
                    break;

                case JsonToken.Null:
                    item = null;
                    break;

                case JsonToken.EndArray:
                    return;

                default:
                    handler.SkipUnknownValue("IReadOnlyListOfSjsCtLosslessIcon", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                    item = null;
                    break;
                }
                result.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array of objects into StyleSection entries. It returns null when the token is
        /// not an array, an empty list for [], and throws on a depth mismatch.
        /// </summary>
        private static IReadOnlyList<StyleSection> ReadDropDownGroups(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                if (!reader.Read())
                {
                    throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
                }
            }
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsDropDownGroup", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            List<StyleSection> result = new List<StyleSection>();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillDropDownGroups(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Each object goes to ReadDropDownGroup. A JSON null or any non-object element leaves a
        /// null entry in its slot.
        /// </summary>
        private static void FillDropDownGroups(JsonReader reader, List<StyleSection> result, UnknownValueHandler handler)
        {
            do
            {
                StyleSection item;

                switch (reader.TokenType)
                {
                // The element reader is entered on StartObject and must leave the reader on that
                // object's EndObject.
                case JsonToken.StartObject:
                    item = StyleJsonReader.ReadDropDownGroup(reader, handler);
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
                result.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array whose elements may be numbers or strings into DoubleOrTextValue entries.
        /// A non-array token returns null after the handler has seen it.
        /// </summary>
        private static IReadOnlyList<DoubleOrTextValue> ReadNumberValues(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                if (!reader.Read())
                {
                    throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
                }
            }
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsNumber", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            List<DoubleOrTextValue> result = new List<DoubleOrTextValue>();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillNumberValues(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Integer, Float and String tokens all reach ReadNumber, so 3, 2.5 and "3" each give an
        /// entry. A Boolean such as true is not accepted and becomes null after the handler has
        /// seen it.
        /// </summary>
        private static void FillNumberValues(JsonReader reader, List<DoubleOrTextValue> result, UnknownValueHandler handler)
        {
            do
            {
                DoubleOrTextValue item;

                switch (reader.TokenType)
                {
                // The three cases share one branch, so ReadNumber receives the token kind
                // unchanged and is responsible for telling a numeric value from a text value.
                case JsonToken.Integer:
                case JsonToken.Float:

                case JsonToken.String:
                    item = StyleJsonReader.ReadNumber(reader, handler);
                    break;

                case JsonToken.Null:
                    item = null;
                    break;

                case JsonToken.EndArray:
                    return;

                default:
                    handler.SkipUnknownValue("IReadOnlyListOfSjsNumber", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                    item = null;
                    break;
                }
                result.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array of objects into NestedStyleItem entries. It returns null when the token
        /// is not an array and throws if the reader does not come back to the array's depth.
        /// </summary>
        private static IReadOnlyList<NestedStyleItem> ReadListItemOrOptionsOrWorkflowItems(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                if (!reader.Read())
                {
                    throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
                }
            }
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsListItemOrListOptionsOrWorkflowItem", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            List<NestedStyleItem> result = new List<NestedStyleItem>();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillListItemOrOptionsOrWorkflowItems(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Each object goes to ReadListItem. This call is made without the StyleJsonReader
        /// qualifier used by most other Fill methods, so it resolves within this class's own scope.
        /// </summary>
        private static void FillListItemOrOptionsOrWorkflowItems(JsonReader reader, List<NestedStyleItem> result, UnknownValueHandler handler)
        {
            do
            {
                NestedStyleItem item;

                switch (reader.TokenType)
                {
                // Only objects are read. Null and other kinds keep a null slot, so the list lines
                // up with the array positions.
                case JsonToken.StartObject:
                    item = ReadListItem(reader, handler);
                    break;

                case JsonToken.Null:
                    item = null;
                    break;

                case JsonToken.EndArray:
                    return;

                default:
                    handler.SkipUnknownValue("IReadOnlyListOfSjsListItemOrListOptionsOrWorkflowItem", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                    item = null;
                    break;
                }
                result.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array of objects into StyleDefinition entries. It returns null for a non-array
        /// token and an empty list for [].
        /// </summary>
        private static IReadOnlyList<StyleDefinition> ReadColumnBindingInfos(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                if (!reader.Read())
                {
                    throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
                }
            }
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsColumnBindingInfo", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            List<StyleDefinition> result = new List<StyleDefinition>();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillColumnBindingInfos(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Each object is read by ReadColumnBindingInfo. For example, [{}, {}, null] gives two
        /// definitions followed by null.
        /// </summary>
        private static void FillColumnBindingInfos(JsonReader reader, List<StyleDefinition> result, UnknownValueHandler handler)
        {
            do
            {
                StyleDefinition item;

                switch (reader.TokenType)
                {
                case JsonToken.StartObject:
                    item = StyleJsonReader.ReadColumnBindingInfo(reader, handler);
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
                result.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array of objects into StyleItem entries. It returns null when the token is not
        /// an array and throws when the closing position is wrong.
        /// </summary>
        private static IReadOnlyList<StyleItem> ReadListItemOrOptions(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                if (!reader.Read())
                {
                    throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
                }
            }
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsListItemOrListOptions", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            List<StyleItem> result = new List<StyleItem>();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillListItemOrOptions(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Each object goes to ReadListOptions, which is also called without the StyleJsonReader
        /// qualifier. Null and other token kinds become null entries.
        /// </summary>
        private static void FillListItemOrOptions(JsonReader reader, List<StyleItem> result, UnknownValueHandler handler)
        {
            do
            {
                StyleItem item;

                switch (reader.TokenType)
                {
                case JsonToken.StartObject:
                    item = ReadListOptions(reader, handler);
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
                result.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array whose elements are themselves arrays. The outer depth recorded below
        /// belongs to the outer StartArray, so the inner arrays do not affect the final check.
        /// </summary>
        private static IReadOnlyList<StringCollectionData> ReadStringArrays(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                if (!reader.Read())
                {
                    throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
                }
            }
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfStringArray", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            List<StringCollectionData> result = new List<StringCollectionData>();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillStringArrays(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Elements are nested arrays. For example, [["a","b"], null] gives two entries, and the
        /// first is built by ReadStringArray from the inner array. The inner reader must finish on
        /// the inner EndArray so that the next Read reaches the next outer element.
        /// </summary>
        private static void FillStringArrays(JsonReader reader, List<StringCollectionData> result, UnknownValueHandler handler)
        {
            do
            {
                StringCollectionData item;

                switch (reader.TokenType)
                {
                case JsonToken.StartArray:
                    item = StyleJsonReader.ReadStringArray(reader, handler);
                    break;

                case JsonToken.Null:
                    item = null;
                    break;

                // Only the outer array's closing token reaches this branch, because any inner
                // EndArray is consumed by ReadStringArray before the loop reads again.
                case JsonToken.EndArray:
                    return;

                default:
                    handler.SkipUnknownValue("IReadOnlyListOfStringArray", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                    item = null;
                    break;
                }
                result.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Internal, unlike the other list readers here, so code elsewhere in the assembly can call
        /// it. The contract is the same: null for a non-array token, otherwise one entry per
        /// element.
        /// </summary>
        internal static IReadOnlyList<string> ReadStrings(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                if (!reader.Read())
                {
                    throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
                }
            }
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfString", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            List<string> result = new List<string>();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillStrings(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Only String tokens are kept, converted with Convert.ToString. Numbers and Booleans are
        /// not coerced, so ["a", 1, null] gives "a", null and null, and the handler sees the 1.
        /// </summary>
        private static void FillStrings(JsonReader reader, List<string> result, UnknownValueHandler handler)
        {
            do
            {
                string item;

                switch (reader.TokenType)
                {
                case JsonToken.String:
                    // The reader has already produced the string value, and this call only types
                    // it as string; the reader is not advanced here.
                    item = Convert.ToString(reader.Value);
                    break;

                case JsonToken.Null:
                    item = null;
                    break;

                case JsonToken.EndArray:
                    return;

                default:
                    handler.SkipUnknownValue("IReadOnlyListOfString", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                    item = null;
                    break;
                }
                result.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array of objects into CellPadding entries. It returns null for a non-array
        /// token and throws on a depth mismatch after the elements.
        /// </summary>
        private static IReadOnlyList<CellPadding> ReadCellLayoutInfos(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                if (!reader.Read())
                {
                    throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
                }
            }
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsCellLayoutInfo", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            List<CellPadding> result = new List<CellPadding>();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillCellLayoutInfos(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Each object goes to ReadCellLayoutInfo. A JSON null keeps its slot, and any other token
        /// kind is handed to the handler and also leaves null.
        /// </summary>
        private static void FillCellLayoutInfos(JsonReader reader, List<CellPadding> result, UnknownValueHandler handler)
        {
            do
            {
                CellPadding item;

                switch (reader.TokenType)
                {
                case JsonToken.StartObject:
                    item = StyleJsonReader.ReadCellLayoutInfo(reader, handler);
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
                result.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array whose elements are arrays and turns each inner array into an
        /// ItemCollection.
        /// </summary>
        private static IReadOnlyList<ItemCollection> ReadCellStyleListLists(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                if (!reader.Read())
                {
                    throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
                }
            }
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsListOfSjsCellStyleList", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            List<ItemCollection> result = new List<ItemCollection>();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillCellStyleListLists(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Elements are nested arrays read by ReadCellStyleList2. For example, [[...], null] gives
        /// a collection followed by null. The inner reader must end on the inner EndArray, or this
        /// loop's next Read lands in the wrong place.
        /// </summary>
        private static void FillCellStyleListLists(JsonReader reader, List<ItemCollection> result, UnknownValueHandler handler)
        {
            do
            {
                ItemCollection item;

                switch (reader.TokenType)
                {
                case JsonToken.StartArray:
                    item = StyleJsonReader.ReadCellStyleList2(reader, handler);
                    break;

                case JsonToken.Null:
                    item = null;
                    break;

                case JsonToken.EndArray:
                    return;

                default:
                    handler.SkipUnknownValue("IReadOnlyListOfSjsListOfSjsCellStyleList", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                    item = null;
                    break;
                }
                result.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array of objects into CellAppearance entries. It returns null when the token is
        /// not an array and an empty list for [].
        /// </summary>
        private static IReadOnlyList<CellAppearance> ReadCellStyleLists(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                if (!reader.Read())
                {
                    throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
                }
            }
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsCellStyleList", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            List<CellAppearance> result = new List<CellAppearance>();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillCellStyleLists(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Elements here are objects read by ReadCellStyleList, whereas the list of lists above
        /// takes arrays and ReadCellStyleList2. Each Fill method picks its element reader by the
        /// one token kind it accepts.
        /// </summary>
        private static void FillCellStyleLists(JsonReader reader, List<CellAppearance> result, UnknownValueHandler handler)
        {
            do
            {
                CellAppearance item;

                switch (reader.TokenType)
                {
                case JsonToken.StartObject:
                    item = StyleJsonReader.ReadCellStyleList(reader, handler);
                    break;

                case JsonToken.Null:
                    item = null;
                    break;

                case JsonToken.EndArray:
                    return;

                default:
                    handler.SkipUnknownValue("IReadOnlyListOfSjsCellStyleList", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                    item = null;
                    break;
                }
                result.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array of objects into Thickness entries. It returns null when the token is not
        /// an array and throws when the reader ends at another depth.
        /// </summary>
        private static IReadOnlyList<Thickness> ReadTemplateRects(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                if (!reader.Read())
                {
                    throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
                }
            }
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsTemplateRect", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            List<Thickness> result = new List<Thickness>();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillTemplateRects(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Each object goes to ReadTemplateRect. For example, [{}, 0] gives a Thickness followed by
        /// null for the 0, which the handler has dealt with.
        /// </summary>
        private static void FillTemplateRects(JsonReader reader, List<Thickness> result, UnknownValueHandler handler)
        {
            do
            {
                Thickness item;

                switch (reader.TokenType)
                {
                case JsonToken.StartObject:
                    item = StyleJsonReader.ReadTemplateRect(reader, handler);
                    break;

                case JsonToken.Null:
                    item = null;
                    break;

                case JsonToken.EndArray:
                    return;

                default:
                    handler.SkipUnknownValue("IReadOnlyListOfSjsTemplateRect", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                    item = null;
                    break;
                }
                result.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads an array of objects into StyleRule2 entries with the same null, empty-list and
        /// depth rules as the other list readers.
        /// </summary>
        private static IReadOnlyList<StyleRule2> ReadDataSourceColumns(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                if (!reader.Read())
                {
                    throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
                }
            }
            if (reader.TokenType != JsonToken.StartArray)
            {
                handler.SkipUnknownValue("IReadOnlyListOfSjsDataSourceColumn", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
                return null;
            }
            List<StyleRule2> result = new List<StyleRule2>();
            int depth = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillDataSourceColumns(reader, result, handler);
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return result;
        }

        /// <summary>
        /// Each object is read by ReadDataSourceColumn, and every non-object element leaves null in
        /// its slot.
        /// </summary>
        private static void FillDataSourceColumns(JsonReader reader, List<StyleRule2> result, UnknownValueHandler handler)
        {
            do
            {
                StyleRule2 item;

                switch (reader.TokenType)
                {
                case JsonToken.StartObject:
                    item = StyleJsonReader.ReadDataSourceColumn(reader, handler);
                    break;

                case JsonToken.Null:
                    item = null;
                    break;

                case JsonToken.EndArray:
                    return;

                default:
                    handler.SkipUnknownValue("IReadOnlyListOfSjsDataSourceColumn", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
                    item = null;
                    break;
                }
                result.Add(item);
            } while (reader.Read());
        }

        /// <summary>
        /// Reads one value that may be an object or a Boolean. Only the property matching the token
        /// kind is set on a new FormatSettings. A non-null object is returned in every case,
        /// including for JSON null and for rejected tokens, where no property is set.
        /// </summary>
        private static FormatSettings ReadDefaultStyleOrBoolean(JsonReader reader, UnknownValueHandler handler)
        {
            // Unlike the list readers, this method does not check the result of this Read, so
            // empty input reaches the switch below with whatever token the reader then reports.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            // This is the depth of the value's own first token. For an object, the element reader
            // must end on the matching EndObject, which reports the same depth. For a scalar, the
            // reader does not move at all.
            int depth = reader.Depth;
            FormatSettings item = new FormatSettings();

            switch (reader.TokenType)
            {

            // An object is read as a style into Appearance, and IsEnabled is left at its default.
            case JsonToken.StartObject:
                item.Appearance = StyleJsonReader.ReadLosslessStyle(reader, handler);
                break;

            // A Boolean sets only IsEnabled. For example, false gives IsEnabled false with
            // Appearance unset.
            case JsonToken.Boolean:
                item.IsEnabled = Convert.ToBoolean(reader.Value);
                break;

            // A JSON null leaves both properties at their defaults, and the new object is still
            // returned.
            case JsonToken.Null:
                break;

            // Here the handler receives the discriminator marker rather than the array markers
            // used by the list readers. The returned object then has no property set.
            default:
                handler.SkipUnknownValue("SjsDefaultStyleOrBoolean", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                break;
            }
            // Catches an element reader or skip that moved the reader off this value's last token
            // before the caller reads again.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return item;
        }

        /// <summary>
        /// Reads a brush given either as a string or as an object. A string is kept in Key and an
        /// object is read by ReadBrush into Definition, so "x" gives Key "x" with Definition unset.
        /// A non-null entry is returned even for JSON null.
        /// </summary>
        private static StyleDefinitionEntry ReadBackgroundBrush(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            // The recorded depth must still hold after ReadBrush, which means ReadBrush has to
            // finish on the object's EndObject.
            int depth = reader.Depth;
            StyleDefinitionEntry item = new StyleDefinitionEntry();

            switch (reader.TokenType)
            {

            case JsonToken.String:
                item.Key = Convert.ToString(reader.Value);
                break;

            case JsonToken.StartObject:
                item.Definition = StyleJsonReader.ReadBrush(reader, handler);
                break;

            // Null leaves both Key and Definition unset; the entry is not replaced by null.
            case JsonToken.Null:
                break;

            default:
                handler.SkipUnknownValue("SjsBackgroundBrush", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                break;
            }
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return item;
        }

        /// <summary>
        /// Reads a formatter given either as a string or as an object. A string goes to Key and an
        /// object is read by ReadFormatterChoice into Record. Exactly one of them is set for those
        /// two kinds, and neither is set for null or rejected tokens.
        /// </summary>
        private static StyleEntry ReadFormatterOrString(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            int depth = reader.Depth;
            StyleEntry item = new StyleEntry();

            switch (reader.TokenType)
            {

            // The string is stored as given and is not parsed into a formatter here.
            case JsonToken.String:
                item.Key = Convert.ToString(reader.Value);
                break;

            case JsonToken.StartObject:
                item.Record = StyleJsonReader.ReadFormatterChoice(reader, handler);
                break;

            case JsonToken.Null:
                break;

            default:
                handler.SkipUnknownValue("SjsFormatterOrString", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                break;
            }
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return item;
        }

        /// <summary>
        /// Reads an integer given either as a JSON number or as a string. An Integer token fills
        /// LongValue. A String token is stored unparsed in TextValue, so "12" sets TextValue "12"
        /// and leaves LongValue at its default. A Float such as 1.5 is not accepted and goes to the
        /// handler.
        /// </summary>
        private static IntegerValue ReadInteger(JsonReader reader, UnknownValueHandler handler)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            int depth = reader.Depth;
            IntegerValue item = new IntegerValue();

            switch (reader.TokenType)
            {

            case JsonToken.Integer:
                // The conversion targets long, so an integer outside the long range throws here
                // instead of falling back to TextValue.
                item.LongValue = Convert.ToInt64(reader.Value);
                break;

            case JsonToken.String:
                // Text is kept as is, so a caller that needs the number has to parse TextValue
                // itself.
                item.TextValue = Convert.ToString(reader.Value);
                break;

            case JsonToken.Null:
                break;

            // Float, Boolean, object and array tokens all land here, and the returned entry then
            // has neither value set.
            default:
                handler.SkipUnknownValue("SjsInteger", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader);
                break;
            }
            // For a scalar token the reader has not moved since the depth was recorded, so in
            // practice a mismatch can only come from the handler's skip.
            if (reader.Depth != depth)
            {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return item;
        }
    }
}
