/*
 * Reads chart data from a Json.NET token stream and builds the matching OOModels objects, such as
 * colour lists, hyperlink settings, numeric and string caches and references, category sources and
 * manual layouts. Every object reader notes the reader depth on entry, reads until an EndObject at
 * that depth or shallower, and switches on property names. Nested object values go to other
 * readers in this class, and each of those returns with the reader on the EndObject of the value
 * it consumed, so the caller's loop goes on with the next property. Array values are read with a
 * do/while that starts on the StartArray token, passes each element on, and stops at the matching
 * EndArray. Scalar readers advance one token and convert its Value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

#nullable enable
namespace GrapeCity.Documents.Excel
{
    internal partial class ChartJsonReader
    {
        /// <summary>
        /// Reads one object whose six array properties each fill a different list on ShapeListSet,
        /// each through its own element reader; for example "scrgbClr" elements go through
        /// ReadColorTransform into ShapeStyles, and "prstClr" elements go through ReadColorChoice
        /// into DrawingModels. A property that is absent leaves its list as the constructor set it.
        /// A property that appears twice replaces the earlier list.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ShapeListSet ReadColorList(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ShapeListSet c = new GrapeCity.Documents.Excel.Drawing.OOModels.ShapeListSet();
            // The depth on entry is the limit for the closing brace. When a caller enters on a
            // property name at depth 1, that property's object value starts at depth 1, its own
            // properties are at depth 2, and its EndObject is back at depth 1.
            var endLevel = a.Depth;
            while (a.Read())
            {
                // The comparison is >= rather than ==, so the same test stops at the right brace
                // whether the reader entered on the property name or on the StartObject of an
                // array element. The EndObject of a deeper nested object has a greater depth and
                // does not stop the loop.
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                // Only property names are dispatched. The value tokens of any property not named
                // in the switch are passed over one at a time by this same loop until the closing
                // EndObject.
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "scrgbClr":
                            var typedCollectionb4d64e8b4f4247ed866587c32c2f3e4c = new List<GrapeCity.Documents.Excel.Drawing.OOModels.OoDrawingModel>();
                            // The Read moves from the property name onto the StartArray token, and
                            // the depth of that token becomes the limit for the matching EndArray.
                            a.Read();
                            var endb4d64e8b4f4247ed866587c32c2f3e4c = a.Depth;
                            // The do/while first looks at the StartArray token itself. That token
                            // is neither EndArray nor StartObject, so it is skipped, and the walk
                            // goes on to the first element.
                            do
                            {
                                // Only the EndArray at the captured depth ends the walk. An
                                // EndArray of a deeper nested array inside an element has already
                                // been consumed by the element reader.
                                if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && endb4d64e8b4f4247ed866587c32c2f3e4c >= a.Depth) break;
                                if (a.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    // The element reader leaves the reader on that element's
                                    // EndObject, so the next Read lands on the next element or on
                                    // the closing EndArray. Elements that are not objects, such as
                                    // a bare number or null, are skipped.
                                    typedCollectionb4d64e8b4f4247ed866587c32c2f3e4c.Add(ReadColorTransform(a));
                                }
                            }
                            while (a.Read());
                            // The list is assigned after the walk, so an empty JSON array gives an
                            // empty list rather than null.
                            c.ShapeStyles = typedCollectionb4d64e8b4f4247ed866587c32c2f3e4c;
                            break;
                        case "srgbClr":
                            // Same array walk as "scrgbClr"; here each element object is read by
                            // ReadColorTransforms and the list becomes BodyStyles.
                            var typedCollection7b8bc9028a9645fd878228ce8d238f46 = new List<GrapeCity.Documents.Excel.Drawing.OOModels.SheetDrawingModel>();
                            a.Read();
                            var end7b8bc9028a9645fd878228ce8d238f46 = a.Depth;
                            do
                            {
                                if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && end7b8bc9028a9645fd878228ce8d238f46 >= a.Depth) break;
                                if (a.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    typedCollection7b8bc9028a9645fd878228ce8d238f46.Add(ReadColorTransforms(a));
                                }
                            }
                            while (a.Read());
                            c.BodyStyles = typedCollection7b8bc9028a9645fd878228ce8d238f46;
                            break;
                        case "hslClr":
                            // Same array walk; the elements go through ReadColorTransforms2 into
                            // TextStyles.
                            var typedCollectioncd194b9e0f9544edad7e96adafec04d0 = new List<GrapeCity.Documents.Excel.Drawing.OOModels.SheetDrawingInfo>();
                            a.Read();
                            var endcd194b9e0f9544edad7e96adafec04d0 = a.Depth;
                            do
                            {
                                if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && endcd194b9e0f9544edad7e96adafec04d0 >= a.Depth) break;
                                if (a.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    typedCollectioncd194b9e0f9544edad7e96adafec04d0.Add(ReadColorTransforms2(a));
                                }
                            }
                            while (a.Read());
                            c.TextStyles = typedCollectioncd194b9e0f9544edad7e96adafec04d0;
                            break;
                        case "sysClr":
                            // Same array walk; the elements go through ReadColor into LineStyles.
                            var typedCollectione3ca803e70424a85938369b01e22a2c2 = new List<GrapeCity.Documents.Excel.Drawing.OOModels.DrawingContainer>();
                            a.Read();
                            var ende3ca803e70424a85938369b01e22a2c2 = a.Depth;
                            do
                            {
                                if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && ende3ca803e70424a85938369b01e22a2c2 >= a.Depth) break;
                                if (a.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    typedCollectione3ca803e70424a85938369b01e22a2c2.Add(ReadColor(a));
                                }
                            }
                            while (a.Read());
                            c.LineStyles = typedCollectione3ca803e70424a85938369b01e22a2c2;
                            break;
                        case "schemeClr":
                            // Same array walk; the elements go through ReadTransforms into
                            // FrameStyles.
                            var typedCollectiona6b03d40f6ea48f2ace30e5c477c4dc7 = new List<GrapeCity.Documents.Excel.Drawing.OOModels.DrawingContainerLite>();
                            a.Read();
                            var enda6b03d40f6ea48f2ace30e5c477c4dc7 = a.Depth;
                            do
                            {
                                if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && enda6b03d40f6ea48f2ace30e5c477c4dc7 >= a.Depth) break;
                                if (a.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    typedCollectiona6b03d40f6ea48f2ace30e5c477c4dc7.Add(ReadTransforms(a));
                                }
                            }
                            while (a.Read());
                            c.FrameStyles = typedCollectiona6b03d40f6ea48f2ace30e5c477c4dc7;
                            break;
                        case "prstClr":
                            // Same array walk; the elements go through ReadColorChoice into
                            // DrawingModels.
                            var typedCollection6bd8f145f51a44649e25119999bc0ae9 = new List<GrapeCity.Documents.Excel.Drawing.OOModels.DrawingModelCollections>();
                            a.Read();
                            var end6bd8f145f51a44649e25119999bc0ae9 = a.Depth;
                            do
                            {
                                if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && end6bd8f145f51a44649e25119999bc0ae9 >= a.Depth) break;
                                if (a.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    typedCollection6bd8f145f51a44649e25119999bc0ae9.Add(ReadColorChoice(a));
                                }
                            }
                            while (a.Read());
                            c.DrawingModels = typedCollection6bd8f145f51a44649e25119999bc0ae9;
                            break;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Consumes the whole object, up to its closing EndObject, so that the caller's loop
        /// resumes after it. The property names are read but nothing is assigned from them, so the
        /// returned value is ColorMode.clr for any input.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ColorMode ReadColorSchemeValue(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ColorMode c = GrapeCity.Documents.Excel.Drawing.OOModels.ColorMode.clr;
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    _ = a.Value;
                }
            }
            return c;
        }

        /// <summary>
        /// Maps "embed" to Text, "name" to AltText and "builtIn" to Visible. Any other property is
        /// passed over by the loop.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.TextSettings ReadSoundInfo(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.TextSettings c = new GrapeCity.Documents.Excel.Drawing.OOModels.TextSettings();
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "embed":
                            // ReadAsString advances to the value token and returns it as a string.
                            // A JSON null gives null here.
                            c.Text = a.ReadAsString();
                            break;
                        case "name":
                            c.AltText = a.ReadAsString();
                            break;
                        case "builtIn":
                            // Advances onto the value token before converting it. A JSON true or
                            // false converts directly, a JSON null gives Value null and converts
                            // to false, the string "true" is parsed, and a string such as "yes"
                            // makes Convert.ToBoolean throw a FormatException.
                            a.Read();
                            c.Visible = Convert.ToBoolean(a.Value);
                            break;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Reads a hyperlink-like object. Two properties, "snd" and "extLst", hold nested objects
        /// and go to their own readers. The remaining properties are strings read with
        /// ReadAsString, or booleans read with Read followed by Convert.ToBoolean.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.TextBodyProperties ReadHyperlink(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.TextBodyProperties c = new GrapeCity.Documents.Excel.Drawing.OOModels.TextBodyProperties();
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "snd":
                            // ReadSoundInfo is entered on the "snd" property name, so its depth
                            // limit equals that name's depth. It stops on the nested object's
                            // EndObject at the same depth, and the next Read here reaches the
                            // following property.
                            c.TextSettings = ReadSoundInfo(a);
                            break;
                        case "extLst":
                            c.ItemList = ReadExtensionList(a);
                            break;
                        case "id":
                            c.Name = a.ReadAsString();
                            break;
                        case "invalidUrl":
                            c.Caption = a.ReadAsString();
                            break;
                        case "action":
                            c.Description = a.ReadAsString();
                            break;
                        case "tgtFrame":
                            c.Hint = a.ReadAsString();
                            break;
                        case "tooltip":
                            c.Tooltip = a.ReadAsString();
                            break;
                        case "history":
                            // The three boolean properties follow the same two-step read as
                            // "builtIn" in ReadSoundInfo, so a JSON null becomes false rather than
                            // leaving the property unset.
                            a.Read();
                            c.Wrap = Convert.ToBoolean(a.Value);
                            break;
                        case "highlightClick":
                            a.Read();
                            c.AutoFit = Convert.ToBoolean(a.Value);
                            break;
                        case "endSnd":
                            a.Read();
                            c.Locked = Convert.ToBoolean(a.Value);
                            break;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Called with the reader on the property name. The Read moves onto the value, which
        /// ReadValueAttribute and FormulaUtil.ToBoolean turn into the flag. IsSet becomes true even
        /// when the value is false, which tells an explicit false apart from a flag that was never
        /// read.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.BoolFlag ReadFlagValue(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.BoolFlag c = new GrapeCity.Documents.Excel.Drawing.OOModels.BoolFlag();
            a.Read();
            c.Value = FormulaUtil.ToBoolean(ReadValueAttribute(a));
            c.IsSet = true;
            return c;
        }

        /// <summary>
        /// Reads one value token. A JSON integer such as 3 becomes 3.0, and a JSON null becomes 0.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.DoubleValue ReadDoubleValue(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.DoubleValue c = new GrapeCity.Documents.Excel.Drawing.OOModels.DoubleValue();
            a.Read();
            c.Number = Convert.ToDouble(a.Value);
            return c;
        }

        /// <summary>
        /// Reads one value token as an unsigned index. A JSON null gives 0, and a negative number
        /// such as -1 makes Convert.ToUInt32 throw an OverflowException.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.UIntValue ReadUIntValue(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.UIntValue c = new GrapeCity.Documents.Excel.Drawing.OOModels.UIntValue();
            a.Read();
            c.Index = Convert.ToUInt32(a.Value);
            return c;
        }

        /// <summary>
        /// Pass false when the reader already sits on the value token, so the conversion uses the
        /// current token instead of skipping past it. Json.NET holds JSON integers as Int64, so a
        /// value outside the int range, such as 3000000000, throws an OverflowException.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.IntValue ReadIntValue(Newtonsoft.Json.JsonTextReader a, bool readPropertyName = true)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.IntValue c = new GrapeCity.Documents.Excel.Drawing.OOModels.IntValue();
            if (readPropertyName) a.Read();
            c.Count = Convert.ToInt32(a.Value);
            return c;
        }

        /// <summary>
        /// Keeps only the "id" property, stored as Name. Every other property is passed over by the
        /// loop.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.StringValue ReadIdReference(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.StringValue c = new GrapeCity.Documents.Excel.Drawing.OOModels.StringValue();
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "id":
                            c.Name = a.ReadAsString();
                            break;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Reads one extension entry. Its "dataObject" payload is decoded by ReadDataLabelValue
        /// into one of several holder types, or into a bare object, and "uri" is stored as Guid.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionEntry ReadDataLabelExt(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionEntry c = new GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionEntry();
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "dataObject":
                            c.Payload = ReadDataLabelValue(a);
                            break;
                        case "uri":
                            c.Guid = a.ReadAsString();
                            break;
                        case "showDataLabelsRange":
                            // ReadAsBoolean returns a nullable bool, so a JSON null leaves Flag
                            // unset. A flag built here sets only Value; unlike ReadFlagValue, it
                            // does not set IsSet.
                            if (a.ReadAsBoolean() is bool showDataLabelsRange) c.Flag = new GrapeCity.Documents.Excel.Drawing.OOModels.BoolFlag() { Value = showDataLabelsRange };
                            break;
                        // Unrecognized properties are handed to SheetSerializer2.ReadJsonValue
                        // instead of being walked token by token by this loop.
                        default:
                            { GrapeCity.Documents.Excel.SheetSerializer2.ReadJsonValue(a); break; }
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// The "ext" array gives the Entries list, one ReadDataLabelExt result per object element.
        /// The "dumy" boolean sets Locked with the same null-to-false conversion as the other
        /// booleans.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList ReadExtensionList2(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList c = new GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList();
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "ext":
                            var typedCollectiond7347c80beab4e52add039688645f1ff = new List<GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionEntry>();
                            a.Read();
                            var endd7347c80beab4e52add039688645f1ff = a.Depth;
                            do
                            {
                                if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && endd7347c80beab4e52add039688645f1ff >= a.Depth) break;
                                if (a.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    typedCollectiond7347c80beab4e52add039688645f1ff.Add(ReadDataLabelExt(a));
                                }
                            }
                            while (a.Read());
                            c.Entries = typedCollectiond7347c80beab4e52add039688645f1ff;
                            break;
                        case "dumy":
                            a.Read();
                            c.Locked = Convert.ToBoolean(a.Value);
                            break;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// The properties can arrive in any order, so each candidate is only stored while the
        /// object is read. The type of the result is chosen after the closing brace, from
        /// extDataType together with whichever candidates were found.
        /// </summary>
        public static object ReadDataLabelValue(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions3? spPr = null;
            GrapeCity.Documents.Excel.Drawing.OOModels.NamedValueSet? dlblRangeCache = null;
            var endLevel = a.Depth;
            // This is nullable so that a missing "extDataType" differs from an explicit 0. A
            // missing value matches none of the branches below.
            int? extDataType = null;
            string? f = null;
            string? dispNaAsBlank = null;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "extDataType":
                            a.Read();
                            // Read moves onto the value, and Convert.ToInt32 accepts a JSON
                            // integer or a numeric string. A JSON null becomes 0, which selects
                            // the shape-properties branch.
                            extDataType = Convert.ToInt32(a.Value);
                            break;
                        case "spPr":
                            spPr = ReadShapeProperties2(a);
                            break;
                        case "dlblRangeCache":
                            dlblRangeCache = ReadStringCache(a);
                            break;
                        case "f":
                            f = a.ReadAsString();
                            break;
                        case "dispNaAsBlank":
                            dispNaAsBlank = a.ReadAsString();
                            break;
                        default:
                            { GrapeCity.Documents.Excel.SheetSerializer2.ReadJsonValue(a); break; }
                    }
                }
            }
            // Type 0 needs shape properties. For example, {"extDataType":0,"spPr":{...}} gives a
            // ReferenceHolder, while {"extDataType":0} with no "spPr" falls through to the bare
            // object at the end.
            if (extDataType == 0 && spPr is not null)
            {
                return new GrapeCity.Documents.Excel.Drawing.OOModels.ReferenceHolder() { Reference = spPr };
            }
            if (extDataType == 1)
            {
                // Either part is enough. For example, {"extDataType":1,"f":"Sheet1!$A$1"} gives a
                // FormulaHolder whose FormulaSettings is null, and a cache with no "f" gives a
                // null Formula.
                if (dlblRangeCache is not null || f is not null)
                {
                    return new GrapeCity.Documents.Excel.Drawing.OOModels.FormulaHolder() { FormulaSettings = dlblRangeCache, Formula = f };
                }
            }
            // Only the exact string "1" counts. A value of "0" or "true", or a missing
            // "dispNaAsBlank", falls through to the bare object, and the flag is built by the
            // explicit bool conversion on BoolFlag.
            if (extDataType == 2 && dispNaAsBlank is not null && dispNaAsBlank.Equals("1"))
            {
                return new GrapeCity.Documents.Excel.Drawing.OOModels.FlagHolder() { Flag = (GrapeCity.Documents.Excel.Drawing.OOModels.BoolFlag)true };
            }
            // The result is never null. Any combination not matched above, such as extDataType 3,
            // a missing type, or type 1 with neither "f" nor "dlblRangeCache", yields a plain
            // object.
            return new Object();
        }

        /// <summary>
        /// Keeps only "cellRange", which creates a new ShapeNameInfo whose Name is that string.
        /// Transform stays null when the property is absent, and a repeated "cellRange" replaces
        /// the earlier instance.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.OoTransformModel ReadCellRangeExt(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.OoTransformModel c = new GrapeCity.Documents.Excel.Drawing.OOModels.OoTransformModel();
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "cellRange":
                            c.Transform = new GrapeCity.Documents.Excel.Drawing.OOModels.ShapeNameInfo();
                            c.Transform.Name = a.ReadAsString();
                            break;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Wraps the result of ReadShapeProperties2 for the "spPr" property. ReadDataLabelValue
        /// returns this same ReferenceHolder type for extDataType 0.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ReferenceHolder ReadShapeProperties(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ReferenceHolder c = new GrapeCity.Documents.Excel.Drawing.OOModels.ReferenceHolder();
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "spPr":
                            c.Reference = ReadShapeProperties2(a);
                            break;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Reads one numeric point object. Its "v" value is kept as a string in Title, "idx" is an
        /// unsigned index stored in Code, and "formatCode" goes into Note.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.NamedRef ReadNumericPoint(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.NamedRef c = new GrapeCity.Documents.Excel.Drawing.OOModels.NamedRef();
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "v":
                            c.Title = a.ReadAsString();
                            break;
                        case "idx":
                            a.Read();
                            c.Code = Convert.ToUInt32(a.Value);
                            break;
                        case "formatCode":
                            c.Note = a.ReadAsString();
                            break;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Reads both "numCache" and "numLit" objects. Unlike ReadNumericPoint, this reader expects
        /// "pt" as an array of plain strings rather than point objects.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionPart ReadNumericCache(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionPart c = new GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionPart();
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "formatCode":
                            c.Key = a.ReadAsString();
                            break;
                        case "ptCount":
                            // ReadUIntValue is entered on the "ptCount" property name and does its
                            // own Read onto the count value.
                            c.Index = ReadUIntValue(a);
                            break;
                        case "pt":
                            var typedCollection377be4a9720f47f88dbe03fc5b125966 = new List<GrapeCity.Documents.Excel.Drawing.OOModels.NamedRef>();
                            a.Read();
                            var end377be4a9720f47f88dbe03fc5b125966 = a.Depth;
                            // Each point's Code is its position among the string elements of the
                            // array, counting from 0, and not an index read from the JSON.
                            uint num = 0U;
                            do
                            {
                                if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && end377be4a9720f47f88dbe03fc5b125966 >= a.Depth) break;
                                // Only string tokens become points, and only they advance the
                                // counter. For ["1.5", null, "2"], the points are "1.5" with Code
                                // 0 and "2" with Code 1, while JSON numbers and nulls are skipped.
                                if (a.TokenType == Newtonsoft.Json.JsonToken.String)
                                {
                                    typedCollection377be4a9720f47f88dbe03fc5b125966.Add(new GrapeCity.Documents.Excel.Drawing.OOModels.NamedRef { Title = Convert.ToString(a.Value), Code = num });
                                    ++num;
                                }
                            }
                            while (a.Read());
                            c.NamedRefs = typedCollection377be4a9720f47f88dbe03fc5b125966;
                            break;
                        case "extLst":
                            // Extension lists at this level use ReadExtensionList2, so each entry
                            // goes through ReadDataLabelExt.
                            c.ExtensionList = ReadExtensionList2(a);
                            break;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Reads a numeric reference. "f" is kept as a string in Identifier, "numCache" becomes the
        /// ExtensionPart, and "extLst" becomes the ExtensionItems.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionContent ReadNumericReference(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionContent c = new GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionContent();
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "f":
                            c.Identifier = a.ReadAsString();
                            break;
                        case "numCache":
                            c.ExtensionPart = ReadNumericCache(a);
                            break;
                        case "extLst":
                            c.ExtensionItems = ReadExtensionList2(a);
                            break;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// "numRef" and "numLit" are stored in separate properties. If both appear, both are kept,
        /// and the caller decides which one applies.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionContainer ReadNumericDataSource(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionContainer c = new GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionContainer();
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "numRef":
                            c.Content = ReadNumericReference(a);
                            break;
                        case "numLit":
                            c.Extension = ReadNumericCache(a);
                            break;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Reads one string point object. Its text "v" goes into Name, and its explicit "idx" goes
        /// into Value as an unsigned integer.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.NamedValue ReadStringPoint(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.NamedValue c = new GrapeCity.Documents.Excel.Drawing.OOModels.NamedValue();
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "v":
                            c.Name = a.ReadAsString();
                            break;
                        case "idx":
                            a.Read();
                            c.Value = Convert.ToUInt32(a.Value);
                            break;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Same point-array shape as ReadNumericCache. Each string in "pt" becomes a NamedValue
        /// whose Value is its position among the strings; for example, ["Q1","Q2"] gives Values 0
        /// and 1.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.NamedValueSet ReadStringCache(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.NamedValueSet c = new GrapeCity.Documents.Excel.Drawing.OOModels.NamedValueSet();
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "ptCount":
                            c.Index = ReadUIntValue(a);
                            break;
                        case "pt":
                            var typedCollectionf85f80bb1abf4a7fba5a5d2267ed057d = new List<GrapeCity.Documents.Excel.Drawing.OOModels.NamedValue>();
                            a.Read();
                            var endf85f80bb1abf4a7fba5a5d2267ed057d = a.Depth;
                            // Counts only string elements, so a null or numeric entry does not use
                            // up an index.
                            uint num = 0U;
                            do
                            {
                                if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && endf85f80bb1abf4a7fba5a5d2267ed057d >= a.Depth) break;
                                if (a.TokenType == Newtonsoft.Json.JsonToken.String)
                                {
                                    typedCollectionf85f80bb1abf4a7fba5a5d2267ed057d.Add(new GrapeCity.Documents.Excel.Drawing.OOModels.NamedValue { Name = Convert.ToString(a.Value), Value = num });
                                    ++num;
                                }
                            }
                            while (a.Read());
                            c.Values = typedCollectionf85f80bb1abf4a7fba5a5d2267ed057d;
                            break;
                        case "extLst":
                            c.Extensions = ReadExtensionList2(a);
                            break;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Reads a string reference. "f" goes into Title, "strCache" goes through ReadStringCache
        /// into Data, and "extLst" goes into Extensions.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionGroup ReadStringReference(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionGroup c = new GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionGroup();
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "f":
                            c.Title = a.ReadAsString();
                            break;
                        case "strCache":
                            c.Data = ReadStringCache(a);
                            break;
                        case "extLst":
                            c.Extensions = ReadExtensionList2(a);
                            break;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Reads series text. It holds either a string reference, rich text read by ReadTextBody,
        /// or text data, and each goes into its own property, so more than one can be set.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.GroupedExtension ReadSeriesText(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.GroupedExtension c = new GrapeCity.Documents.Excel.Drawing.OOModels.GroupedExtension();
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "strRef":
                            c.Group = ReadStringReference(a);
                            break;
                        case "rich":
                            c.Font = ReadTextBody(a, false);
                            break;
                        case "txData":
                            c.Layout = ReadTextData(a);
                            break;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Reads text data. "f" is handed to ParseFormulaReference and the result goes into Id,
        /// while "v" is read as one raw token.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ExternalReference ReadTextData(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ExternalReference c = new GrapeCity.Documents.Excel.Drawing.OOModels.ExternalReference();
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "f":
                            c.Id = ParseFormulaReference(a);
                            break;
                        case "v":
                            a.Read();
                            // Convert.ToString turns a JSON null into an empty string, whereas
                            // ReadAsString elsewhere returns null. The stored Name is therefore
                            // never null when "v" is present.
                            c.Name = Convert.ToString(a.Value);
                            break;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Reads one value token as text. A JSON number such as 5 becomes "5", and a JSON null
        /// becomes an empty string.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.TextValue ReadStringValue(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.TextValue c = new GrapeCity.Documents.Excel.Drawing.OOModels.TextValue();
            a.Read();
            c.Text = Convert.ToString(a.Value);
            return c;
        }

        /// <summary>
        /// Unlike ReadStringCache, the "pt" elements here are objects read by ReadStringPoint. Each
        /// point keeps the "idx" written in the JSON instead of its position in the array.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.NamedValueList ReadStringPointList(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.NamedValueList c = new GrapeCity.Documents.Excel.Drawing.OOModels.NamedValueList();
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "pt":
                            var typedCollection71278d1713174f1394628dcc27f8cfeb = new List<GrapeCity.Documents.Excel.Drawing.OOModels.NamedValue>();
                            a.Read();
                            var end71278d1713174f1394628dcc27f8cfeb = a.Depth;
                            do
                            {
                                if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && end71278d1713174f1394628dcc27f8cfeb >= a.Depth) break;
                                if (a.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    typedCollection71278d1713174f1394628dcc27f8cfeb.Add(ReadStringPoint(a));
                                }
                            }
                            while (a.Read());
                            c.Values = typedCollection71278d1713174f1394628dcc27f8cfeb;
                            break;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Reads a multi-level cache. Each object in the "lvl" array is a full string cache, read
        /// by ReadStringCache with its own "ptCount" and points, and the levels keep their array
        /// order in Groups.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.NamedValueGroupSet ReadMultiLevelCache(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.NamedValueGroupSet c = new GrapeCity.Documents.Excel.Drawing.OOModels.NamedValueGroupSet();
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "ptCount":
                            c.Index = ReadUIntValue(a);
                            break;
                        case "lvl":
                            var typedCollectione14732fb8e144d1c93b16319803cf701 = new List<GrapeCity.Documents.Excel.Drawing.OOModels.NamedValueSet>();
                            a.Read();
                            var ende14732fb8e144d1c93b16319803cf701 = a.Depth;
                            do
                            {
                                if (a.TokenType == Newtonsoft.Json.JsonToken.EndArray && ende14732fb8e144d1c93b16319803cf701 >= a.Depth) break;
                                if (a.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    typedCollectione14732fb8e144d1c93b16319803cf701.Add(ReadStringCache(a));
                                }
                            }
                            while (a.Read());
                            c.Groups = typedCollectione14732fb8e144d1c93b16319803cf701;
                            break;
                        case "extLst":
                            c.Extensions = ReadExtensionList2(a);
                            break;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Reads a multi-level string reference. The formula text goes into Text, the multi-level
        /// cache into Fill, and the extension list into Outline.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ChartText ReadMultiLevelStringReference(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ChartText c = new GrapeCity.Documents.Excel.Drawing.OOModels.ChartText();
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "f":
                            c.Text = a.ReadAsString();
                            break;
                        case "multiLvlStrCache":
                            c.Fill = ReadMultiLevelCache(a);
                            break;
                        case "extLst":
                            c.Outline = ReadExtensionList2(a);
                            break;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Five alternative category sources are each stored in their own property: multi-level
        /// string reference, numeric reference, numeric literal, string reference and string
        /// literal. When the JSON holds several of them, all are kept.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ChartSeries ReadCategorySource(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ChartSeries c = new GrapeCity.Documents.Excel.Drawing.OOModels.ChartSeries();
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "multiLvlStrRef":
                            c.Title = ReadMultiLevelStringReference(a);
                            break;
                        case "numRef":
                            c.Line = ReadNumericReference(a);
                            break;
                        case "numLit":
                            c.Marker = ReadNumericCache(a);
                            break;
                        case "strRef":
                            c.Label = ReadStringReference(a);
                            break;
                        case "strLit":
                            c.Tooltip = ReadStringCache(a);
                            break;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Reads a text value source. A string reference goes into Font and a literal "v" string
        /// into Caption, and either or both may be set.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.AxisTitle ReadTextValueSource(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.AxisTitle c = new GrapeCity.Documents.Excel.Drawing.OOModels.AxisTitle();
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "strRef":
                            c.Font = ReadStringReference(a);
                            break;
                        case "v":
                            c.Caption = a.ReadAsString();
                            break;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Like ReadColorSchemeValue, consumes the object up to its closing brace and returns
        /// LayoutTarget.inner for any content.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.LayoutTarget ReadLayoutTargetMode(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.LayoutTarget c = GrapeCity.Documents.Excel.Drawing.OOModels.LayoutTarget.inner;
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    _ = a.Value;
                }
            }
            return c;
        }

        /// <summary>
        /// Called on the property name. The Read moves onto the number, which is cast straight to
        /// LayoutTarget. C# enum casts do not check the range, so the stored value is whatever
        /// integer came in.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.LabelPlacementOptions ReadLayoutTarget(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.LabelPlacementOptions c = new GrapeCity.Documents.Excel.Drawing.OOModels.LabelPlacementOptions();
            a.Read();
            c.Placement = (GrapeCity.Documents.Excel.Drawing.OOModels.LayoutTarget)Convert.ToInt32(a.Value);
            return c;
        }

        /// <summary>
        /// Consumes the object up to its closing brace and returns DimensionMode.edge for any
        /// content.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.DimensionMode ReadEdgeMode(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.DimensionMode c = GrapeCity.Documents.Excel.Drawing.OOModels.DimensionMode.edge;
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    _ = a.Value;
                }
            }
            return c;
        }

        /// <summary>
        /// Reads one integer token and casts it to DimensionMode without checking the range, the
        /// same way ReadLayoutTarget handles LayoutTarget.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ScaleOptions ReadLayoutMode(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ScaleOptions c = new GrapeCity.Documents.Excel.Drawing.OOModels.ScaleOptions();
            a.Read();
            c.Unit = (GrapeCity.Documents.Excel.Drawing.OOModels.DimensionMode)Convert.ToInt32(a.Value);
            return c;
        }

        /// <summary>
        /// The four mode properties each go through ReadLayoutMode and the four position and size
        /// numbers through ReadDoubleValue. The mapping is: "xMode" to Frame, "yMode" to Grid,
        /// "wMode" to Wall, "hMode" to Floor, "x" to LineStyle, "y" to BarStyle, "w" to Ribbon and
        /// "h" to Shadow.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.PlotArea ReadManualLayout(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.PlotArea c = new GrapeCity.Documents.Excel.Drawing.OOModels.PlotArea();
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "layoutTarget":
                            c.Layout = ReadLayoutTarget(a);
                            break;
                        case "xMode":
                            c.Frame = ReadLayoutMode(a);
                            break;
                        case "yMode":
                            c.Grid = ReadLayoutMode(a);
                            break;
                        case "wMode":
                            c.Wall = ReadLayoutMode(a);
                            break;
                        case "hMode":
                            c.Floor = ReadLayoutMode(a);
                            break;
                        case "x":
                            c.LineStyle = ReadDoubleValue(a);
                            break;
                        case "y":
                            c.BarStyle = ReadDoubleValue(a);
                            break;
                        case "w":
                            c.Ribbon = ReadDoubleValue(a);
                            break;
                        case "h":
                            c.Shadow = ReadDoubleValue(a);
                            break;
                        case "extLst":
                            c.Geometry = ReadExtensionList2(a);
                            break;
                    }
                }
            }
            return c;
        }

        /// <summary>
        /// Reads a plot layout. The optional "manualLayout" object becomes Body and "extLst"
        /// becomes Format. A layout without "manualLayout" leaves Body as the constructor set it.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.LegendOptions ReadPlotLayout(Newtonsoft.Json.JsonTextReader a)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.LegendOptions c = new GrapeCity.Documents.Excel.Drawing.OOModels.LegendOptions();
            var endLevel = a.Depth;
            while (a.Read())
            {
                if (a.TokenType == Newtonsoft.Json.JsonToken.EndObject && endLevel >= a.Depth) break;
                if (a.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (a.Value as string)
                    {
                        case "manualLayout":
                            c.Body = ReadManualLayout(a);
                            break;
                        case "extLst":
                            c.Format = ReadExtensionList2(a);
                            break;
                    }
                }
            }
            return c;
        }
    }
}
