namespace GrapeCity.Documents.Excel.AutoIo
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.AutoIo.WorksheetControls;
    using Newtonsoft.Json;
    /// <summary>
    /// Turns the JSON tokens for a worksheet's alternate content and form controls into typed
    /// objects. Each object type has one Read/Populate pair and each array type has one list/items
    /// pair. Every reader expects the JSON reader on the first token of its value, or on None for a
    /// reader not yet started. It returns with the reader on the last token it consumed: the
    /// EndObject or EndArray for containers, or the value itself for scalars. The caller's next
    /// Read then moves on to the following token. Unknown names and values of the wrong shape go to
    /// the UnknownValueHandler. Truncated input, or a reader left at the wrong depth, ends in an
    /// exception built by ctx.CreateException.
    /// </summary>
    internal class WorksheetControlsReader
    {
        /// <summary>
        /// The only public entry point. It returns null, not an empty OptionGroup, when the current
        /// value is not an object, and hands that value to ctx for skipping. Nesting reached from
        /// here runs OptionGroup, then ControlGroup list, Panel list, Shape2 list, Cell2 list,
        /// Frame2 list, Choice list and ClientAnchor list. A ClientAnchor object leads back into
        /// Cell2, so recursion goes as deep as the input nests.
        /// </summary>
        public static OptionGroup ReadAlternateContent(JsonReader reader, UnknownValueHandler ctx)
        {
            // A reader that has not been read yet sits on None, and one Read moves it to the first
            // token. The result of that Read is not checked. An empty source therefore stays on
            // None and takes the skip path below, not the truncation error.
            if (reader.TokenType == JsonToken.None) 
                reader.Read();
            // Anything other than an object, including a JSON null, is skipped through ctx with
            // the start-object marker and yields null.
            if (reader.TokenType != JsonToken.StartObject) 
            { 
                ctx.SkipUnknownValue("SjsCtWorksheetAlternateContent", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader); 
                return null; 
            } 
            OptionGroup result=new OptionGroup(); 
            // This is the depth of the StartObject token. Json.NET gives the matching EndObject
            // the same depth. Comparing after Populate therefore shows the loop stopped on this
            // object's own closing brace and not on one nested inside it. Example: in {"c_":[{}]}
            // the outer braces are at depth 0, "c_" and the brackets are at depth 1, and the inner
            // braces are at depth 2.
            int depth = reader.Depth; 
            // Step off the StartObject so Populate starts on the first PropertyName, or directly
            // on EndObject for {}. An empty object therefore leaves every property at its default.
            // A stream that ends right after the opening brace is reported as truncated.
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
            PopulateOptionGroup(reader, result, ctx); 
            // Catches a nested reader or ctx that left the reader at another depth. On success the
            // reader stays on the closing brace, and the caller's Read moves past it.
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position."); 
            return result; 
        }
        
        /// <summary>
        /// Fills an OptionGroup. It expects the reader on a PropertyName or on this object's
        /// EndObject. The do-while handles the current token before reading, because the caller has
        /// already advanced. Each property case must leave the reader on the last token of that
        /// property's value, so the loop's Read lands on the next PropertyName or on EndObject.
        /// Properties are applied in order, so when a name repeats the last one wins, including a
        /// null that clears an earlier value.
        /// </summary>
        private static void PopulateOptionGroup(JsonReader reader, OptionGroup deserializedObject, UnknownValueHandler ctx) 
        { 
            do
            { 
                switch(reader.TokenType) 
                { 
                    case JsonToken.PropertyName:
                        {
                            string name = ((string) (reader.Value));
                            switch(name)
                            {
                                case "n_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    // An explicit null is stored rather than ignored, so it
                                    // overrides an earlier n_ in the same object.
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Name = null; 
                                        break; 
                                    } 
                                    // An object or array where text is expected is handed to ctx,
                                    // which must stop on its closing token. Name keeps whatever
                                    // value it already had.
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsCtWorksheetAlternateContent", name, reader);
                                        break;
                                    }
                                    // Every other scalar is turned into text by Convert.ToString
                                    // and then passed through the XmlEntityEscaper converter. This
                                    // covers strings, integers, floats and booleans. For example,
                                    // 42 becomes "42" and true becomes "True".
                                    deserializedObject.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "c_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    // Null clears Options. Any other token goes to
                                    // ReadControlGroupList. That method skips a non-array and
                                    // returns null, so a scalar or object here also leaves Options
                                    // null. An empty array gives an empty list.
                                    if (reader.TokenType == JsonToken.Null) 
                                        deserializedObject.Options = null; 
                                    else 
                                        deserializedObject.Options = ReadControlGroupList(reader, ctx); 
                                    break;
                                default:
                                    // The name is passed to ctx while the reader is still on the
                                    // PropertyName. The handler must consume the value so the loop
                                    // resumes at the next name.
                                    ctx.SkipUnknownProperty("SjsCtWorksheetAlternateContent", name, reader);
                                    break;
                            }
                            break;
                        }
                    // The closing brace ends the loop with the reader still on it. The depth check
                    // in ReadAlternateContent depends on this.
                    case JsonToken.EndObject:
                        return; 
                    // Any other token where a name or closing brace belongs throws. This includes
                    // a JSON comment token, and a value token left over when a skip did not
                    // consume the whole value.
                    default:
                        throw ctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position."); 
                }
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads one ControlGroup with the same contract as ReadAlternateContent. A non-object
        /// yields null after a ctx skip. Otherwise the reader ends on the object's EndObject at the
        /// starting depth.
        /// </summary>
        private static ControlGroup ReadControlGroup(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if (reader.TokenType == JsonToken.None) 
                reader.Read(); 
            if (reader.TokenType != JsonToken.StartObject) 
            { 
                ctx.SkipUnknownValue("SjsCtWorksheetAlternateContentChoice", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader); 
                return null; 
            } 
            ControlGroup result=new ControlGroup(); 
            int depth = reader.Depth; 
            // An object cut off after its opening brace is reported as truncated.
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
            PopulateControlGroup(reader, result, ctx); 
            // The reader must be back on this object's closing brace.
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position."); 
            return result; 
        }

        /// <summary>
        /// Maps n_ to Name and c_ to Controls, which holds a Panel list. Other names go to ctx. The
        /// loop rules are the same as in PopulateOptionGroup.
        /// </summary>
        private static void PopulateControlGroup(JsonReader reader, ControlGroup deserializedObject, UnknownValueHandler ctx) 
        { 
            do
            { 
                switch(reader.TokenType) 
                { 
                    case JsonToken.PropertyName:
                        {
                            string name = ((string) (reader.Value));
                            switch(name)
                            {
                                case "n_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Name = null; 
                                        break; 
                                    } 
                                    // A nested value is skipped, and Name keeps its current value.
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsCtWorksheetAlternateContentChoice", name, reader);
                                        break;
                                    }
                                    deserializedObject.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "c_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    // A non-array value for c_ gets null from ReadPanelList after
                                    // ctx skips it, the same result as an explicit null.
                                    if (reader.TokenType == JsonToken.Null) 
                                        deserializedObject.Controls = null; 
                                    else 
                                        deserializedObject.Controls = ReadPanelList(reader, ctx); 
                                    break;
                                default:
                                    ctx.SkipUnknownProperty("SjsCtWorksheetAlternateContentChoice", name, reader);
                                    break;
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        return; 
                    default:
                        // A token other than a name or the closing brace ends the read with an
                        // exception.
                        throw ctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position."); 
                }
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads one ControlSet. A non-object yields null after a ctx skip. Otherwise the reader
        /// ends on the matching EndObject.
        /// </summary>
        private static ControlSet ReadControlSet(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if (reader.TokenType == JsonToken.None) 
                reader.Read(); 
            if (reader.TokenType != JsonToken.StartObject) 
            { 
                ctx.SkipUnknownValue("SjsCtControls", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader); 
                return null; 
            } 
            ControlSet result=new ControlSet(); 
            int depth = reader.Depth; 
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
            PopulateControlSet(reader, result, ctx); 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position."); 
            return result; 
        }

        /// <summary>
        /// Maps n_ to Label and c_ to Entries. Entries holds OptionGroup objects, so each element
        /// recurses into ReadAlternateContent.
        /// </summary>
        private static void PopulateControlSet(JsonReader reader, ControlSet deserializedObject, UnknownValueHandler ctx) 
        { 
            do
            { 
                switch(reader.TokenType) 
                { 
                    case JsonToken.PropertyName:
                        {
                            string name = ((string) (reader.Value));
                            switch(name)
                            {
                                case "n_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Label = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsCtControls", name, reader);
                                        break;
                                    }
                                    deserializedObject.Label = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "c_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    // Null clears Entries. A non-array value is skipped by
                                    // ReadOptionGroupList and also leaves Entries null.
                                    if (reader.TokenType == JsonToken.Null) 
                                        deserializedObject.Entries = null; 
                                    else 
                                        deserializedObject.Entries = ReadOptionGroupList(reader, ctx); 
                                    break;
                                default:
                                    ctx.SkipUnknownProperty("SjsCtControls", name, reader);
                                    break;
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        return; 
                    default:
                        throw ctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position."); 
                }
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads one Placement2. A non-object yields null after a ctx skip. Otherwise the reader
        /// ends on the matching EndObject.
        /// </summary>
        private static Placement2 ReadPlacement(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if (reader.TokenType == JsonToken.None) 
                reader.Read(); 
            if (reader.TokenType != JsonToken.StartObject) 
            { 
                ctx.SkipUnknownValue("SjsCtControl", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader); 
                return null; 
            } 
            Placement2 result=new Placement2(); 
            int depth = reader.Depth; 
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
            PopulatePlacement(reader, result, ctx); 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position."); 
            return result; 
        }

        /// <summary>
        /// Maps five names: n_ to Id, shapeId to Anchor, name to Caption, r:id to Tag, and c_ to
        /// Children. The switch matches names exactly and case-sensitively, so "Name" or "shapeid"
        /// go to ctx as unknown.
        /// </summary>
        private static void PopulatePlacement(JsonReader reader, Placement2 deserializedObject, UnknownValueHandler ctx) 
        { 
            do
            { 
                switch(reader.TokenType) 
                { 
                    case JsonToken.PropertyName:
                        {
                            string name = ((string) (reader.Value));
                            switch(name)
                            {
                                case "n_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Id = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsCtControl", name, reader);
                                        break;
                                    }
                                    deserializedObject.Id = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "shapeId":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    // Unlike the text properties, shapeId has no object-or-array
                                    // test. A nested value goes to ReadInteger, which hands it to
                                    // ctx.
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Anchor = null; 
                                        break; 
                                    } 
                                    // ReadInteger always returns an object. An integer sets
                                    // LongValue and a string sets TextValue. A float, boolean,
                                    // object or array is skipped by ctx and still yields an
                                    // IntegerValue with neither set. So Anchor is non-null for
                                    // every token except JSON null.
                                    deserializedObject.Anchor = ReadInteger(reader, ctx); 
                                    break;
                                case "name":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Caption = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsCtControl", name, reader);
                                        break;
                                    }
                                    deserializedObject.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                // The property name is the literal "r:id", colon included.
                                case "r:id":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Tag = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsCtControl", name, reader);
                                        break;
                                    }
                                    deserializedObject.Tag = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "c_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    // Children is read as a list of Appearance objects. A null or
                                    // non-array value leaves it null.
                                    if (reader.TokenType == JsonToken.Null) 
                                        deserializedObject.Children = null; 
                                    else 
                                        deserializedObject.Children = ReadAppearanceList(reader, ctx); 
                                    break;
                                default:
                                    ctx.SkipUnknownProperty("SjsCtControl", name, reader);
                                    break;
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        return; 
                    default:
                        throw ctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position."); 
                }
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads one Appearance. A non-object yields null after a ctx skip. Otherwise the reader
        /// ends on the matching EndObject.
        /// </summary>
        private static Appearance ReadAppearance(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if (reader.TokenType == JsonToken.None) 
                reader.Read(); 
            if (reader.TokenType != JsonToken.StartObject) 
            { 
                ctx.SkipUnknownValue("SjsCtControlPr", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader); 
                return null; 
            } 
            Appearance result=new Appearance(); 
            int depth = reader.Depth; 
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
            PopulateAppearance(reader, result, ctx); 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position."); 
            return result; 
        }

        /// <summary>
        /// Maps n_ to Key, defaultSize to Value, autoPict to Format, print to Style, locked to
        /// Font, disabled to Color, and c_ to Parts. All six scalar properties keep the text form
        /// of the JSON value. A boolean such as "locked": false is stored as the string "False",
        /// not parsed.
        /// </summary>
        private static void PopulateAppearance(JsonReader reader, Appearance deserializedObject, UnknownValueHandler ctx) 
        { 
            do
            { 
                switch(reader.TokenType) 
                { 
                    case JsonToken.PropertyName:
                        {
                            string name = ((string) (reader.Value));
                            switch(name)
                            {
                                case "n_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Key = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsCtControlPr", name, reader);
                                        break;
                                    }
                                    deserializedObject.Key = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "defaultSize":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Value = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsCtControlPr", name, reader);
                                        break;
                                    }
                                    deserializedObject.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "autoPict":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Format = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsCtControlPr", name, reader);
                                        break;
                                    }
                                    deserializedObject.Format = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "print":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Style = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsCtControlPr", name, reader);
                                        break;
                                    }
                                    deserializedObject.Style = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "locked":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Font = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsCtControlPr", name, reader);
                                        break;
                                    }
                                    deserializedObject.Font = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "disabled":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Color = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsCtControlPr", name, reader);
                                        break;
                                    }
                                    deserializedObject.Color = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "c_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    // Parts is read as a GridRegion list. A null or non-array
                                    // value leaves it null.
                                    if (reader.TokenType == JsonToken.Null) 
                                        deserializedObject.Parts = null; 
                                    else 
                                        deserializedObject.Parts = ReadGridRegionList(reader, ctx); 
                                    break;
                                default:
                                    ctx.SkipUnknownProperty("SjsCtControlPr", name, reader);
                                    break;
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        return; 
                    default:
                        throw ctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position."); 
                }
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads one GridRegion. A non-object yields null after a ctx skip. Otherwise the reader
        /// ends on the matching EndObject.
        /// </summary>
        private static GridRegion ReadGridRegion(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if (reader.TokenType == JsonToken.None) 
                reader.Read(); 
            if (reader.TokenType != JsonToken.StartObject) 
            { 
                ctx.SkipUnknownValue("SjsCtObjectAnchor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader); 
                return null; 
            } 
            GridRegion result=new GridRegion(); 
            int depth = reader.Depth; 
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
            PopulateGridRegion(reader, result, ctx); 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position."); 
            return result; 
        }

        /// <summary>
        /// Maps n_ to Row, moveWithCells to Column, sizeWithCells to Size, and c_ to Cells, which
        /// holds a GridCell list. Row, Column and Size hold text, so a number such as 3 is stored
        /// as "3".
        /// </summary>
        private static void PopulateGridRegion(JsonReader reader, GridRegion deserializedObject, UnknownValueHandler ctx) 
        { 
            do
            { 
                switch(reader.TokenType) 
                { 
                    case JsonToken.PropertyName:
                        {
                            string name = ((string) (reader.Value));
                            switch(name)
                            {
                                case "n_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Row = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsCtObjectAnchor", name, reader);
                                        break;
                                    }
                                    deserializedObject.Row = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "moveWithCells":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Column = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsCtObjectAnchor", name, reader);
                                        break;
                                    }
                                    deserializedObject.Column = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "sizeWithCells":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Size = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsCtObjectAnchor", name, reader);
                                        break;
                                    }
                                    deserializedObject.Size = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "c_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                        deserializedObject.Cells = null; 
                                    else 
                                        deserializedObject.Cells = ReadGridCellList(reader, ctx); 
                                    break;
                                default:
                                    ctx.SkipUnknownProperty("SjsCtObjectAnchor", name, reader);
                                    break;
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        return; 
                    default:
                        throw ctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position."); 
                }
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads one GridCell. A non-object yields null after a ctx skip. Otherwise the reader ends
        /// on the matching EndObject.
        /// </summary>
        private static GridCell ReadGridCell(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if (reader.TokenType == JsonToken.None) 
                reader.Read(); 
            if (reader.TokenType != JsonToken.StartObject) 
            { 
                ctx.SkipUnknownValue("SjsCtMarker", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader); 
                return null; 
            } 
            GridCell result=new GridCell(); 
            int depth = reader.Depth; 
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
            PopulateGridCell(reader, result, ctx); 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position."); 
            return result; 
        }

        /// <summary>
        /// Maps n_ to Text and c_ to Values, which holds a CellValue2 list. Unknown names go to
        /// ctx.
        /// </summary>
        private static void PopulateGridCell(JsonReader reader, GridCell deserializedObject, UnknownValueHandler ctx) 
        { 
            do
            { 
                switch(reader.TokenType) 
                { 
                    case JsonToken.PropertyName:
                        {
                            string name = ((string) (reader.Value));
                            switch(name)
                            {
                                case "n_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Text = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsCtMarker", name, reader);
                                        break;
                                    }
                                    deserializedObject.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "c_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                        deserializedObject.Values = null; 
                                    else 
                                        deserializedObject.Values = ReadCellValueList(reader, ctx); 
                                    break;
                                default:
                                    ctx.SkipUnknownProperty("SjsCtMarker", name, reader);
                                    break;
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        return; 
                    default:
                        throw ctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position."); 
                }
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads one CellValue2. A non-object yields null after a ctx skip. Otherwise the reader
        /// ends on the matching EndObject.
        /// </summary>
        private static CellValue2 ReadCellValue(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if (reader.TokenType == JsonToken.None) 
                reader.Read(); 
            if (reader.TokenType != JsonToken.StartObject) 
            { 
                ctx.SkipUnknownValue("SjsJsonAnonymousType37", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader); 
                return null; 
            } 
            CellValue2 result=new CellValue2(); 
            int depth = reader.Depth; 
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
            PopulateCellValue(reader, result, ctx); 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position."); 
            return result; 
        }

        /// <summary>
        /// Maps n_ to Content and c_ to Anchors. Anchors is built by ReadIntegerList, whose
        /// elements may be JSON integers or strings.
        /// </summary>
        private static void PopulateCellValue(JsonReader reader, CellValue2 deserializedObject, UnknownValueHandler ctx) 
        { 
            do
            { 
                switch(reader.TokenType) 
                { 
                    case JsonToken.PropertyName:
                        {
                            string name = ((string) (reader.Value));
                            switch(name)
                            {
                                case "n_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Content = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsJsonAnonymousType37", name, reader);
                                        break;
                                    }
                                    deserializedObject.Content = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "c_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                        deserializedObject.Anchors = null; 
                                    else 
                                        deserializedObject.Anchors = ReadIntegerList(reader, ctx); 
                                    break;
                                default:
                                    ctx.SkipUnknownProperty("SjsJsonAnonymousType37", name, reader);
                                    break;
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        return; 
                    default:
                        throw ctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position."); 
                }
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads one Panel. A non-object yields null after a ctx skip. Otherwise the reader ends on
        /// the matching EndObject.
        /// </summary>
        private static Panel ReadPanel(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if (reader.TokenType == JsonToken.None) 
                reader.Read(); 
            if (reader.TokenType != JsonToken.StartObject) 
            { 
                ctx.SkipUnknownValue("SjsJsonAnonymousType9", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader); 
                return null; 
            } 
            Panel result=new Panel(); 
            int depth = reader.Depth; 
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
            PopulatePanel(reader, result, ctx); 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position."); 
            return result; 
        }

        /// <summary>
        /// Maps n_ to Description, shapeId to Anchor, name to Caption, and c_ to Shapes, which
        /// holds a Shape2 list.
        /// </summary>
        private static void PopulatePanel(JsonReader reader, Panel deserializedObject, UnknownValueHandler ctx) 
        { 
            do
            { 
                switch(reader.TokenType) 
                { 
                    case JsonToken.PropertyName:
                        {
                            string name = ((string) (reader.Value));
                            switch(name)
                            {
                                case "n_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Description = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsJsonAnonymousType9", name, reader);
                                        break;
                                    }
                                    deserializedObject.Description = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "shapeId":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Anchor = null; 
                                        break; 
                                    } 
                                    // Same rule as the other shapeId readers: any non-null token
                                    // yields a non-null IntegerValue, possibly with nothing set.
                                    deserializedObject.Anchor = ReadInteger(reader, ctx); 
                                    break;
                                case "name":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Caption = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsJsonAnonymousType9", name, reader);
                                        break;
                                    }
                                    deserializedObject.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "c_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                        deserializedObject.Shapes = null; 
                                    else 
                                        deserializedObject.Shapes = ReadShapeList(reader, ctx); 
                                    break;
                                default:
                                    ctx.SkipUnknownProperty("SjsJsonAnonymousType9", name, reader);
                                    break;
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        return; 
                    default:
                        throw ctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position."); 
                }
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads one Shape2. A non-object yields null after a ctx skip. Otherwise the reader ends
        /// on the matching EndObject.
        /// </summary>
        private static Shape2 ReadShape(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if (reader.TokenType == JsonToken.None) 
                reader.Read(); 
            if (reader.TokenType != JsonToken.StartObject) 
            { 
                ctx.SkipUnknownValue("SjsJsonAnonymousType44", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader); 
                return null; 
            } 
            Shape2 result=new Shape2(); 
            int depth = reader.Depth; 
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
            PopulateShape(reader, result, ctx); 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position."); 
            return result; 
        }

        /// <summary>
        /// Uses the same seven names as PopulateAppearance, except that n_ fills Caption and c_
        /// fills Items with a Cell2 list. Scalar values are stored as text, so booleans become
        /// "True" or "False".
        /// </summary>
        private static void PopulateShape(JsonReader reader, Shape2 deserializedObject, UnknownValueHandler ctx) 
        { 
            do
            { 
                switch(reader.TokenType) 
                { 
                    case JsonToken.PropertyName:
                        {
                            string name = ((string) (reader.Value));
                            switch(name)
                            {
                                case "n_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Caption = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsJsonAnonymousType44", name, reader);
                                        break;
                                    }
                                    deserializedObject.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "defaultSize":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Value = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsJsonAnonymousType44", name, reader);
                                        break;
                                    }
                                    deserializedObject.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "autoPict":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Format = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsJsonAnonymousType44", name, reader);
                                        break;
                                    }
                                    deserializedObject.Format = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "print":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Style = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsJsonAnonymousType44", name, reader);
                                        break;
                                    }
                                    deserializedObject.Style = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "locked":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Font = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsJsonAnonymousType44", name, reader);
                                        break;
                                    }
                                    deserializedObject.Font = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "disabled":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Color = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsJsonAnonymousType44", name, reader);
                                        break;
                                    }
                                    deserializedObject.Color = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "c_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                        deserializedObject.Items = null; 
                                    else 
                                        deserializedObject.Items = ReadCellList(reader, ctx); 
                                    break;
                                default:
                                    ctx.SkipUnknownProperty("SjsJsonAnonymousType44", name, reader);
                                    break;
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        return; 
                    default:
                        throw ctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position."); 
                }
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads one Cell2. It is reached both from Shape2's c_ list and from ReadClientAnchor,
        /// which closes the cycle Cell2, Frame2, Choice, ClientAnchor, Cell2.
        /// </summary>
        private static Cell2 ReadCell(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if (reader.TokenType == JsonToken.None) 
                reader.Read(); 
            if (reader.TokenType != JsonToken.StartObject) 
            { 
                ctx.SkipUnknownValue("SjsJsonAnonymousType47", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader); 
                return null; 
            } 
            Cell2 result=new Cell2(); 
            int depth = reader.Depth; 
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
            PopulateCell(reader, result, ctx); 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position."); 
            return result; 
        }

        /// <summary>
        /// Maps n_ to Label, moveWithCells to Column, sizeWithCells to Size, and c_ to Entries,
        /// which holds a Frame2 list.
        /// </summary>
        private static void PopulateCell(JsonReader reader, Cell2 deserializedObject, UnknownValueHandler ctx) 
        { 
            do
            { 
                switch(reader.TokenType) 
                { 
                    case JsonToken.PropertyName:
                        {
                            string name = ((string) (reader.Value));
                            switch(name)
                            {
                                case "n_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Label = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsJsonAnonymousType47", name, reader);
                                        break;
                                    }
                                    deserializedObject.Label = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "moveWithCells":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Column = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsJsonAnonymousType47", name, reader);
                                        break;
                                    }
                                    deserializedObject.Column = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "sizeWithCells":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Size = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsJsonAnonymousType47", name, reader);
                                        break;
                                    }
                                    deserializedObject.Size = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "c_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                        deserializedObject.Entries = null; 
                                    else 
                                        deserializedObject.Entries = ReadFrameList(reader, ctx); 
                                    break;
                                default:
                                    ctx.SkipUnknownProperty("SjsJsonAnonymousType47", name, reader);
                                    break;
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        return; 
                    default:
                        throw ctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position."); 
                }
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads one Frame2. A non-object yields null after a ctx skip. Otherwise the reader ends
        /// on the matching EndObject.
        /// </summary>
        private static Frame2 ReadFrame(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if (reader.TokenType == JsonToken.None) 
                reader.Read(); 
            if (reader.TokenType != JsonToken.StartObject) 
            { 
                ctx.SkipUnknownValue("SjsJsonAnonymousType50", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader); 
                return null; 
            } 
            Frame2 result=new Frame2(); 
            int depth = reader.Depth; 
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
            PopulateFrame(reader, result, ctx); 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position."); 
            return result; 
        }

        /// <summary>
        /// Maps n_ to Tag, shapeId to Anchor, name to Caption, r:id to Text, and c_ to Choices.
        /// </summary>
        private static void PopulateFrame(JsonReader reader, Frame2 deserializedObject, UnknownValueHandler ctx) 
        { 
            do
            { 
                switch(reader.TokenType) 
                { 
                    case JsonToken.PropertyName:
                        {
                            string name = ((string) (reader.Value));
                            switch(name)
                            {
                                case "n_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Tag = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsJsonAnonymousType50", name, reader);
                                        break;
                                    }
                                    deserializedObject.Tag = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "shapeId":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Anchor = null; 
                                        break; 
                                    } 
                                    // Same rule as the other shapeId readers: any non-null token
                                    // yields a non-null IntegerValue, possibly with nothing set.
                                    deserializedObject.Anchor = ReadInteger(reader, ctx); 
                                    break;
                                case "name":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Caption = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsJsonAnonymousType50", name, reader);
                                        break;
                                    }
                                    deserializedObject.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "r:id":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Text = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsJsonAnonymousType50", name, reader);
                                        break;
                                    }
                                    deserializedObject.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "c_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                        deserializedObject.Choices = null; 
                                    else 
                                        deserializedObject.Choices = ReadChoiceList(reader, ctx); 
                                    break;
                                default:
                                    ctx.SkipUnknownProperty("SjsJsonAnonymousType50", name, reader);
                                    break;
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        return; 
                    default:
                        throw ctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position."); 
                }
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads one Choice. A non-object yields null after a ctx skip. Otherwise the reader ends
        /// on the matching EndObject.
        /// </summary>
        private static Choice ReadChoice(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if (reader.TokenType == JsonToken.None) 
                reader.Read(); 
            if (reader.TokenType != JsonToken.StartObject) 
            { 
                ctx.SkipUnknownValue("SjsJsonAnonymousType53", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader); 
                return null; 
            } 
            Choice result=new Choice(); 
            int depth = reader.Depth; 
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
            PopulateChoice(reader, result, ctx); 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position."); 
            return result; 
        }

        /// <summary>
        /// Uses the same seven names as PopulateAppearance, with n_ filling Name. Here c_ fills
        /// Anchors through ReadClientAnchorList, whose elements may be objects, integers or
        /// strings.
        /// </summary>
        private static void PopulateChoice(JsonReader reader, Choice deserializedObject, UnknownValueHandler ctx) 
        { 
            do
            { 
                switch(reader.TokenType) 
                { 
                    case JsonToken.PropertyName:
                        {
                            string name = ((string) (reader.Value));
                            switch(name)
                            {
                                case "n_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Name = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsJsonAnonymousType53", name, reader);
                                        break;
                                    }
                                    deserializedObject.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "defaultSize":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Value = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsJsonAnonymousType53", name, reader);
                                        break;
                                    }
                                    deserializedObject.Value = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "autoPict":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Format = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsJsonAnonymousType53", name, reader);
                                        break;
                                    }
                                    deserializedObject.Format = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "print":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Style = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsJsonAnonymousType53", name, reader);
                                        break;
                                    }
                                    deserializedObject.Style = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "locked":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Font = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsJsonAnonymousType53", name, reader);
                                        break;
                                    }
                                    deserializedObject.Font = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "disabled":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                    { 
                                        deserializedObject.Color = null; 
                                        break; 
                                    } 
                                    if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) 
                                    {
                                        ctx.SkipUnknownValue("SjsJsonAnonymousType53", name, reader);
                                        break;
                                    }
                                    deserializedObject.Color = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    break;
                                case "c_":
                                    if (!reader.Read()) 
                                        throw ctx.CreateException("Error reading from JsonReader. File was truncated."); 
                                    if (reader.TokenType == JsonToken.Null) 
                                        deserializedObject.Anchors = null; 
                                    else 
                                        deserializedObject.Anchors = ReadClientAnchorList(reader, ctx); 
                                    break;
                                default:
                                    ctx.SkipUnknownProperty("SjsJsonAnonymousType53", name, reader);
                                    break;
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        return; 
                    default:
                        throw ctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position."); 
                }
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads an array of ControlGroup objects. Unlike the object readers, a reader not yet
        /// started that cannot produce a first token throws a truncation error here. A value that
        /// is not an array, including an object or scalar, is skipped through ctx with the
        /// start-array marker and yields null.
        /// </summary>
        private static IReadOnlyList<ControlGroup> ReadControlGroupList(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if(reader.TokenType == JsonToken.None && !reader.Read()) 
                throw ctx.CreateException("Error reading JArray from JsonReader. File was truncated."); 
            if (reader.TokenType != JsonToken.StartArray) 
            { 
                ctx.SkipUnknownValue("IReadOnlyListOfSjsCtWorksheetAlternateContentChoice", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader); 
                return null; 
            }
            // The list is built locally and returned as IReadOnlyList.
            List<ControlGroup> deserializedList=new List<ControlGroup>(); 
            // This is the depth of the StartArray token. The matching EndArray has the same depth,
            // which the check after the items loop compares against.
            int depth = reader.Depth; 
            // Step onto the first element or onto EndArray. An empty array [] therefore returns an
            // empty list, not null.
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated.");  
            ReadControlGroupItems(reader, deserializedList, ctx); 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");  
            return deserializedList; 
        }

        /// <summary>
        /// Reads the current element first, then advances. It adds exactly one entry per array
        /// element, so indices in the result match the JSON array. Objects become ControlGroup
        /// values. A null becomes a null entry. Anything else is skipped by ctx and also recorded
        /// as null. Example: [{"n_":"a"}, 5, null] gives three entries, and the last two are null.
        /// </summary>
        private static void ReadControlGroupItems(JsonReader reader, List<ControlGroup> deserializedList, UnknownValueHandler ctx) 
        { 
            do
            {  
                switch(reader.TokenType) 
                { 
                    case JsonToken.StartObject:
                        // ReadControlGroup returns with the reader on the element's EndObject, so
                        // the loop's Read moves to the next element.
                        deserializedList.Add(ReadControlGroup(reader, ctx));
                        break;
                    case JsonToken.Null:
                        deserializedList.Add(null);
                        break;
                    // Return while still on the closing bracket so the depth check in the list
                    // reader sees the StartArray depth.
                    case JsonToken.EndArray:
                        return;
                    default:
                        ctx.SkipUnknownValue("IReadOnlyListOfSjsCtWorksheetAlternateContentChoice", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader); 
                        // The null placeholder keeps later elements at their JSON index.
                        deserializedList.Add(null);
                        break;
                } 
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads an array of Panel objects. A reader with no first token throws. A non-array value
        /// is skipped and gives null, and [] gives an empty list.
        /// </summary>
        private static IReadOnlyList<Panel> ReadPanelList(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if(reader.TokenType == JsonToken.None && !reader.Read()) 
                throw ctx.CreateException("Error reading JArray from JsonReader. File was truncated."); 
            if (reader.TokenType != JsonToken.StartArray) 
            { 
                ctx.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType9", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader); 
                return null; 
            }
            List<Panel> deserializedList=new List<Panel>(); 
            int depth = reader.Depth; 
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated.");  
            ReadPanelItems(reader, deserializedList, ctx); 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");  
            return deserializedList; 
        }

        /// <summary>
        /// Keeps one entry per element: a Panel for each object, and null for a JSON null or a
        /// skipped element.
        /// </summary>
        private static void ReadPanelItems(JsonReader reader, List<Panel> deserializedList, UnknownValueHandler ctx) 
        { 
            do
            {  
                switch(reader.TokenType) 
                { 
                    case JsonToken.StartObject:
                        deserializedList.Add(ReadPanel(reader, ctx));
                        break;
                    case JsonToken.Null:
                        deserializedList.Add(null);
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        ctx.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType9", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader); 
                        deserializedList.Add(null);
                        break;
                } 
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads an array of OptionGroup objects for ControlSet. A non-array value is skipped and
        /// gives null, and [] gives an empty list.
        /// </summary>
        private static IReadOnlyList<OptionGroup> ReadOptionGroupList(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if(reader.TokenType == JsonToken.None && !reader.Read()) 
                throw ctx.CreateException("Error reading JArray from JsonReader. File was truncated."); 
            if (reader.TokenType != JsonToken.StartArray) 
            { 
                ctx.SkipUnknownValue("IReadOnlyListOfSjsCtWorksheetAlternateContent", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader); 
                return null; 
            }
            List<OptionGroup> deserializedList=new List<OptionGroup>(); 
            int depth = reader.Depth; 
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated.");  
            ReadOptionGroupItems(reader, deserializedList, ctx); 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");  
            return deserializedList; 
        }

        /// <summary>
        /// Each object element goes through the public ReadAlternateContent. Nulls and skipped
        /// elements keep their slot as null.
        /// </summary>
        private static void ReadOptionGroupItems(JsonReader reader, List<OptionGroup> deserializedList, UnknownValueHandler ctx) 
        { 
            do
            {  
                switch(reader.TokenType) 
                { 
                    case JsonToken.StartObject:
                        deserializedList.Add(ReadAlternateContent(reader, ctx));
                        break;
                    case JsonToken.Null:
                        deserializedList.Add(null);
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        ctx.SkipUnknownValue("IReadOnlyListOfSjsCtWorksheetAlternateContent", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader); 
                        deserializedList.Add(null);
                        break;
                } 
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads an array of Appearance objects. A non-array value is skipped and gives null, and
        /// [] gives an empty list.
        /// </summary>
        private static IReadOnlyList<Appearance> ReadAppearanceList(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if(reader.TokenType == JsonToken.None && !reader.Read()) 
                throw ctx.CreateException("Error reading JArray from JsonReader. File was truncated."); 
            if (reader.TokenType != JsonToken.StartArray) 
            { 
                ctx.SkipUnknownValue("IReadOnlyListOfSjsCtControlPr", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader); 
                return null; 
            }
            List<Appearance> deserializedList=new List<Appearance>(); 
            int depth = reader.Depth; 
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated.");  
            ReadAppearanceItems(reader, deserializedList, ctx); 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");  
            return deserializedList; 
        }

        /// <summary>
        /// Keeps one entry per element, with null for a JSON null or a skipped element.
        /// </summary>
        private static void ReadAppearanceItems(JsonReader reader, List<Appearance> deserializedList, UnknownValueHandler ctx) 
        { 
            do
            {  
                switch(reader.TokenType) 
                { 
                    case JsonToken.StartObject:
                        deserializedList.Add(ReadAppearance(reader, ctx));
                        break;
                    case JsonToken.Null:
                        deserializedList.Add(null);
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        ctx.SkipUnknownValue("IReadOnlyListOfSjsCtControlPr", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader); 
                        deserializedList.Add(null);
                        break;
                } 
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads an array of GridRegion objects. A non-array value is skipped and gives null, and
        /// [] gives an empty list.
        /// </summary>
        private static IReadOnlyList<GridRegion> ReadGridRegionList(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if(reader.TokenType == JsonToken.None && !reader.Read()) 
                throw ctx.CreateException("Error reading JArray from JsonReader. File was truncated."); 
            if (reader.TokenType != JsonToken.StartArray) 
            { 
                ctx.SkipUnknownValue("IReadOnlyListOfSjsCtObjectAnchor", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader); 
                return null; 
            }
            List<GridRegion> deserializedList=new List<GridRegion>(); 
            int depth = reader.Depth; 
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated.");  
            ReadGridRegionItems(reader, deserializedList, ctx); 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");  
            return deserializedList; 
        }

        /// <summary>
        /// Keeps one entry per element, with null for a JSON null or a skipped element.
        /// </summary>
        private static void ReadGridRegionItems(JsonReader reader, List<GridRegion> deserializedList, UnknownValueHandler ctx) 
        { 
            do
            {  
                switch(reader.TokenType) 
                { 
                    case JsonToken.StartObject:
                        deserializedList.Add(ReadGridRegion(reader, ctx));
                        break;
                    case JsonToken.Null:
                        deserializedList.Add(null);
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        ctx.SkipUnknownValue("IReadOnlyListOfSjsCtObjectAnchor", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader); 
                        deserializedList.Add(null);
                        break;
                } 
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads an array of GridCell objects. A non-array value is skipped and gives null, and []
        /// gives an empty list.
        /// </summary>
        private static IReadOnlyList<GridCell> ReadGridCellList(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if(reader.TokenType == JsonToken.None && !reader.Read()) 
                throw ctx.CreateException("Error reading JArray from JsonReader. File was truncated."); 
            if (reader.TokenType != JsonToken.StartArray) 
            { 
                ctx.SkipUnknownValue("IReadOnlyListOfSjsCtMarker", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader); 
                return null; 
            }
            List<GridCell> deserializedList=new List<GridCell>(); 
            int depth = reader.Depth; 
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated.");  
            ReadGridCellItems(reader, deserializedList, ctx); 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");  
            return deserializedList; 
        }

        /// <summary>
        /// Keeps one entry per element, with null for a JSON null or a skipped element.
        /// </summary>
        private static void ReadGridCellItems(JsonReader reader, List<GridCell> deserializedList, UnknownValueHandler ctx) 
        { 
            do
            {  
                switch(reader.TokenType) 
                { 
                    case JsonToken.StartObject:
                        deserializedList.Add(ReadGridCell(reader, ctx));
                        break;
                    case JsonToken.Null:
                        deserializedList.Add(null);
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        ctx.SkipUnknownValue("IReadOnlyListOfSjsCtMarker", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader); 
                        deserializedList.Add(null);
                        break;
                } 
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads an array of CellValue2 objects. A non-array value is skipped and gives null, and
        /// [] gives an empty list.
        /// </summary>
        private static IReadOnlyList<CellValue2> ReadCellValueList(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if(reader.TokenType == JsonToken.None && !reader.Read()) 
                throw ctx.CreateException("Error reading JArray from JsonReader. File was truncated."); 
            if (reader.TokenType != JsonToken.StartArray) 
            { 
                ctx.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType37", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader); 
                return null; 
            }
            List<CellValue2> deserializedList=new List<CellValue2>(); 
            int depth = reader.Depth; 
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated.");  
            ReadCellValueItems(reader, deserializedList, ctx); 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");  
            return deserializedList; 
        }

        /// <summary>
        /// Keeps one entry per element, with null for a JSON null or a skipped element.
        /// </summary>
        private static void ReadCellValueItems(JsonReader reader, List<CellValue2> deserializedList, UnknownValueHandler ctx) 
        { 
            do
            {  
                switch(reader.TokenType) 
                { 
                    case JsonToken.StartObject:
                        deserializedList.Add(ReadCellValue(reader, ctx));
                        break;
                    case JsonToken.Null:
                        deserializedList.Add(null);
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        ctx.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType37", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader); 
                        deserializedList.Add(null);
                        break;
                } 
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads an array of integer-or-text values. A non-array value is skipped and gives null,
        /// and [] gives an empty list.
        /// </summary>
        private static IReadOnlyList<IntegerValue> ReadIntegerList(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if(reader.TokenType == JsonToken.None && !reader.Read()) 
                throw ctx.CreateException("Error reading JArray from JsonReader. File was truncated."); 
            if (reader.TokenType != JsonToken.StartArray) 
            { 
                ctx.SkipUnknownValue("IReadOnlyListOfSjsInteger", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader); 
                return null; 
            }
            List<IntegerValue> deserializedList=new List<IntegerValue>(); 
            int depth = reader.Depth; 
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated.");  
            ReadIntegerItems(reader, deserializedList, ctx); 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");  
            return deserializedList; 
        }

        /// <summary>
        /// Elements are scalars, so ReadInteger leaves the reader on the element itself and the
        /// loop's Read moves to the next one.
        /// </summary>
        private static void ReadIntegerItems(JsonReader reader, List<IntegerValue> deserializedList, UnknownValueHandler ctx) 
        { 
            do
            {  
                switch(reader.TokenType) 
                { 
                    // Integers and strings both go to ReadInteger. Floats, booleans, objects and
                    // arrays fall to the default branch and become null entries. A JSON null also
                    // gives a null entry, not an empty IntegerValue, which differs from a null
                    // passed straight to ReadInteger.
                    case JsonToken.Integer:
                    case JsonToken.String:
                        deserializedList.Add(ReadInteger(reader, ctx));
                        break;
                    case JsonToken.Null:
                        deserializedList.Add(null);
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        ctx.SkipUnknownValue("IReadOnlyListOfSjsInteger", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader); 
                        deserializedList.Add(null);
                        break;
                } 
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads an array of Shape2 objects. A non-array value is skipped and gives null, and []
        /// gives an empty list.
        /// </summary>
        private static IReadOnlyList<Shape2> ReadShapeList(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if(reader.TokenType == JsonToken.None && !reader.Read()) 
                throw ctx.CreateException("Error reading JArray from JsonReader. File was truncated."); 
            if (reader.TokenType != JsonToken.StartArray) 
            { 
                ctx.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType44", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader); 
                return null; 
            }
            List<Shape2> deserializedList=new List<Shape2>(); 
            int depth = reader.Depth; 
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated.");  
            ReadShapeItems(reader, deserializedList, ctx); 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");  
            return deserializedList; 
        }

        /// <summary>
        /// Keeps one entry per element, with null for a JSON null or a skipped element.
        /// </summary>
        private static void ReadShapeItems(JsonReader reader, List<Shape2> deserializedList, UnknownValueHandler ctx) 
        { 
            do
            {  
                switch(reader.TokenType) 
                { 
                    case JsonToken.StartObject:
                        deserializedList.Add(ReadShape(reader, ctx));
                        break;
                    case JsonToken.Null:
                        deserializedList.Add(null);
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        ctx.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType44", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader); 
                        deserializedList.Add(null);
                        break;
                } 
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads an array of Cell2 objects. A non-array value is skipped and gives null, and []
        /// gives an empty list.
        /// </summary>
        private static IReadOnlyList<Cell2> ReadCellList(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if(reader.TokenType == JsonToken.None && !reader.Read()) 
                throw ctx.CreateException("Error reading JArray from JsonReader. File was truncated."); 
            if (reader.TokenType != JsonToken.StartArray) 
            { 
                ctx.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType47", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader); 
                return null; 
            }
            List<Cell2> deserializedList=new List<Cell2>(); 
            int depth = reader.Depth; 
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated.");  
            ReadCellItems(reader, deserializedList, ctx); 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");  
            return deserializedList; 
        }

        /// <summary>
        /// Keeps one entry per element, with null for a JSON null or a skipped element.
        /// </summary>
        private static void ReadCellItems(JsonReader reader, List<Cell2> deserializedList, UnknownValueHandler ctx) 
        { 
            do
            {  
                switch(reader.TokenType) 
                { 
                    case JsonToken.StartObject:
                        deserializedList.Add(ReadCell(reader, ctx));
                        break;
                    case JsonToken.Null:
                        deserializedList.Add(null);
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        ctx.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType47", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader); 
                        deserializedList.Add(null);
                        break;
                } 
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads an array of Frame2 objects. A non-array value is skipped and gives null, and []
        /// gives an empty list.
        /// </summary>
        private static IReadOnlyList<Frame2> ReadFrameList(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if(reader.TokenType == JsonToken.None && !reader.Read()) 
                throw ctx.CreateException("Error reading JArray from JsonReader. File was truncated."); 
            if (reader.TokenType != JsonToken.StartArray) 
            { 
                ctx.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType50", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader); 
                return null; 
            }
            List<Frame2> deserializedList=new List<Frame2>(); 
            int depth = reader.Depth; 
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated.");  
            ReadFrameItems(reader, deserializedList, ctx); 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");  
            return deserializedList; 
        }

        /// <summary>
        /// Keeps one entry per element, with null for a JSON null or a skipped element.
        /// </summary>
        private static void ReadFrameItems(JsonReader reader, List<Frame2> deserializedList, UnknownValueHandler ctx) 
        { 
            do
            {  
                switch(reader.TokenType) 
                { 
                    case JsonToken.StartObject:
                        deserializedList.Add(ReadFrame(reader, ctx));
                        break;
                    case JsonToken.Null:
                        deserializedList.Add(null);
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        ctx.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType50", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader); 
                        deserializedList.Add(null);
                        break;
                } 
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads an array of Choice objects. A non-array value is skipped and gives null, and []
        /// gives an empty list.
        /// </summary>
        private static IReadOnlyList<Choice> ReadChoiceList(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if(reader.TokenType == JsonToken.None && !reader.Read()) 
                throw ctx.CreateException("Error reading JArray from JsonReader. File was truncated."); 
            if (reader.TokenType != JsonToken.StartArray) 
            { 
                ctx.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType53", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader); 
                return null; 
            }
            List<Choice> deserializedList=new List<Choice>(); 
            int depth = reader.Depth; 
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated.");  
            ReadChoiceItems(reader, deserializedList, ctx); 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");  
            return deserializedList; 
        }

        /// <summary>
        /// Keeps one entry per element, with null for a JSON null or a skipped element.
        /// </summary>
        private static void ReadChoiceItems(JsonReader reader, List<Choice> deserializedList, UnknownValueHandler ctx) 
        { 
            do
            {  
                switch(reader.TokenType) 
                { 
                    case JsonToken.StartObject:
                        deserializedList.Add(ReadChoice(reader, ctx));
                        break;
                    case JsonToken.Null:
                        deserializedList.Add(null);
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        ctx.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType53", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader); 
                        deserializedList.Add(null);
                        break;
                } 
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads the mixed array under a Choice's c_. A non-array value is skipped and gives null,
        /// and [] gives an empty list.
        /// </summary>
        private static IReadOnlyList<ClientAnchor> ReadClientAnchorList(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if(reader.TokenType == JsonToken.None && !reader.Read()) 
                throw ctx.CreateException("Error reading JArray from JsonReader. File was truncated."); 
            if (reader.TokenType != JsonToken.StartArray) 
            { 
                ctx.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType56", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader); 
                return null; 
            }
            List<ClientAnchor> deserializedList=new List<ClientAnchor>(); 
            int depth = reader.Depth; 
            if(!reader.Read()) 
                throw ctx.CreateException("Error reading from JsonReader. File was truncated.");  
            ReadClientAnchorItems(reader, deserializedList, ctx); 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");  
            return deserializedList; 
        }

        private static void ReadClientAnchorItems(JsonReader reader, List<ClientAnchor> deserializedList, UnknownValueHandler ctx) 
        { 
            do
            {  
                switch(reader.TokenType) 
                { 
                    // Three element shapes are accepted, each wrapped in a ClientAnchor by
                    // ReadClientAnchor: an object, an integer or a string. Any other element kind
                    // is skipped by ctx and recorded as null.
                    case JsonToken.StartObject:
                    case JsonToken.Integer:
                    case JsonToken.String:
                        deserializedList.Add(ReadClientAnchor(reader, ctx));
                        break;
                    case JsonToken.Null:
                        deserializedList.Add(null);
                        break;
                    case JsonToken.EndArray:
                        return;
                    default:
                        ctx.SkipUnknownValue("IReadOnlyListOfSjsJsonAnonymousType56", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader); 
                        deserializedList.Add(null);
                        break;
                } 
            } while(reader.Read()); 
        }

        /// <summary>
        /// Reads one scalar that may be written either as a JSON number or as text. It always
        /// returns a new IntegerValue, never null. A JSON null, or a value that ctx skips, leaves
        /// both LongValue and TextValue unset. Depth is taken at the value token itself. For a
        /// scalar the reader does not move. For a skipped object or array, ctx must stop on the
        /// closing token, which has the same depth as the opening one.
        /// </summary>
        private static IntegerValue ReadInteger(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if (reader.TokenType == JsonToken.None) 
                reader.Read(); 
            int depth = reader.Depth; 
            IntegerValue result=new IntegerValue(); 
            switch(reader.TokenType) 
            { 
                case JsonToken.Integer:
                    // Json.NET reports an integer too large for a long as a BigInteger.
                    // Convert.ToInt64 cannot convert that and throws, so such a value never
                    // reaches ctx.
                    result.LongValue = Convert.ToInt64(reader.Value);
                    break;
                case JsonToken.String:
                    // A string is kept as text after the XmlEntityEscaper conversion and is not
                    // parsed. For example, "12" sets TextValue and leaves LongValue unset.
                    result.TextValue = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                    break;
                case JsonToken.Null:
                    break;
                default:
                    // Floats, booleans, objects and arrays land here. A value of 1.5 is skipped,
                    // not truncated to 1, and the returned IntegerValue stays empty.
                    ctx.SkipUnknownValue("SjsInteger", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader); 
                    break;
            } 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position."); 
            return result; 
        }

        /// <summary>
        /// One element of a Choice's c_ array. The element may be an object, an integer or a
        /// string. An object is read as a Cell2, an integer is kept as a long, and a string is kept
        /// as text. A JSON null, or a value that ctx skips, gives a ClientAnchor with none of these
        /// set rather than null. The depth check works as in ReadInteger: ReadCell stops on the
        /// object's EndObject, which has the depth recorded here.
        /// </summary>
        private static ClientAnchor ReadClientAnchor(JsonReader reader, UnknownValueHandler ctx) 
        { 
            if (reader.TokenType == JsonToken.None) 
                reader.Read(); 
            // For a scalar element the reader does not move, so this depth is checked against the
            // same token.
            int depth = reader.Depth; 
            ClientAnchor result=new ClientAnchor(); 
            switch(reader.TokenType) 
            { 
                case JsonToken.StartObject:
                    // ReadCell consumes the whole object and stops on its EndObject.
                    result.Cell = ReadCell(reader, ctx);
                    break;
                case JsonToken.Integer:
                    // An integer that does not fit in a long throws here, as it does in
                    // ReadInteger, instead of going to ctx.
                    result.LongValue = Convert.ToInt64(reader.Value);
                    break;
                case JsonToken.String:
                    result.TextValue = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                    break;
                case JsonToken.Null:
                    break;
                default:
                    ctx.SkipUnknownValue("SjsJsonAnonymousType56", UnknownValueHandler.ReferenceMarkers.JTokenDiscriminatorMarker, reader); 
                    break;
            } 
            if(reader.Depth!=depth) 
                throw ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position."); 
            return result; 
        }
    }
}
