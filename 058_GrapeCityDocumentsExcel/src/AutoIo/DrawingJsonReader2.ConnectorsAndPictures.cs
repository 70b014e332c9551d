/*
 * Reads drawing-related JSON objects (connector and picture locks, connector connections, picture
 * elements with their non-visual parts, anchor client data and 2D transforms) into drawing model
 * objects by walking a Newtonsoft JsonReader token by token. Each section has a Read method and,
 * except the transform, a matching Populate method. Read checks that the current token opens an
 * object, creates the model object, steps inside and calls Populate; Populate dispatches each
 * property name until EndObject; Read then checks the reader depth. Nested properties call other
 * Read methods, so the picture reader descends through ReadPictureNonVisual and
 * ReadNonVisualPictureProperties into ReadPictureLocks. The methods are static and share no
 * fields: all state travels in the reader's position, and odd input goes to the
 * UnknownValueHandler or becomes an exception from it.
 */
using GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo
{
    using Newtonsoft.Json;
    using System;
    internal partial class DrawingJsonReader2
    {
        /// <summary>
        /// Expects the reader either unstarted or sitting on the value token of a property. Returns
        /// a new TransformOffset filled from the object, or null when the value is not an object.
        /// In the null case the value has already been passed to the handler.
        /// </summary>
        private static TransformOffset ReadConnectorLocking(JsonReader __r, UnknownValueHandler _ctx)
        {
            // TokenType None means nothing has been read yet, as when this is the first call on a
            // fresh reader, so one Read moves onto the first token. The result of that Read is not
            // checked: on empty input the type stays None and the next test sends it to the skip
            // path.
            if(__r.TokenType==JsonToken.None)
                __r.Read();
            // Callers test for a JSON null token before calling, so reaching this branch means a
            // string, number, boolean or array stood where an object was expected. The handler
            // receives the start-object marker as the expected shape, and this method returns null
            // instead of throwing.
            if(__r.TokenType!=JsonToken.StartObject)
            {
                _ctx.SkipUnknownValue("SjsCtConnectorLocking", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, __r); 
                return null;
            }
			
            // Starts from a new object, so any property missing from the JSON keeps the type's
            // default value.
            var _ret=new TransformOffset();
            // The StartObject token and its own EndObject report the same Depth, while tokens
            // inside report deeper values. Saving the depth here lets the check after Populate
            // confirm that the reader stopped on this object's closing brace and not inside a
            // nested object.
            int _p=__r.Depth;
            // Steps past StartObject so that Populate starts on the first property name, or on
            // EndObject for an empty object {}. If the input ends right after the opening brace,
            // this throws.
            if(!__r.Read())
                throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
            // Populate returns with the reader on this object's EndObject and does not read past
            // it. The caller's own property loop makes the next Read.
            PopulateConnectorLocking(__r, _ret, _ctx);
            // Worked example: for a top-level object, StartObject has depth 0, each property name
            // inside has depth 1, and a nested object's EndObject also has depth 1. Only the outer
            // EndObject brings the value back to 0 and passes this check.
            if (__r.Depth != _p) 
                throw _ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return _ret;
        }
        /// <summary>
        /// Uses a do-while loop, so the token the reader is already on is examined before the first
        /// Read. This is why the Read method must advance past StartObject before calling it. An
        /// empty object ends on the first pass and leaves every member at its default.
        /// </summary>
        private static void PopulateConnectorLocking(JsonReader __r, TransformOffset _ret, UnknownValueHandler _ctx)
        {            
            do
            {
                // Inside an object only two tokens are accepted at this point: a property name or
                // the object's closing brace. Value tokens are always consumed inside a property
                // case or by the handler, so the loop never lands on one in a well-formed object.
                switch (__r.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            // Keys are matched by an exact, case-sensitive string switch, so a key
                            // such as "NoMove" falls to the default branch and is skipped as
                            // unknown. If a key repeats, each occurrence assigns again and the
                            // last one wins.
                            string _k = (string)__r.Value;
                            switch (_k)
                            {
                                // This case writes through a cast to ShapeStrings, while the
                                // extLst case further down writes _ret.First directly. Keep each
                                // spelling as it is when editing, so that each key keeps its own
                                // target.
                                case "noChangeAspect":
                                    {
                                        // Every case first reads once to move from the property
                                        // name onto its value. A name with nothing after it, as in
                                        // truncated input, throws here and the property is not
                                        // set.
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        // Three-way handling: a JSON null clears the member, and
                                        // an object or array is given to the handler under this
                                        // key while the member keeps any earlier value. Any other
                                        // scalar is turned into text by Convert.ToString and
                                        // passed through the XmlEntityEscaper converter. For
                                        // example, true becomes "True" before conversion, and 1
                                        // becomes "1".
                                        if(__r.TokenType==JsonToken.Null)
                                            ((ShapeStrings)_ret).First=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtConnectorLocking", _k, __r);
                                        else
                                            ((ShapeStrings)_ret).First=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                // This case and the ones through noSelect repeat the
                                // noChangeAspect pattern exactly. In case order they fill Second
                                // through Tenth, so a new lock key needs a new case with the same
                                // read, null, skip and convert steps.
                                case "noAdjustHandles":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Second=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtConnectorLocking", _k, __r);
                                        else
                                            _ret.Second=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                case "noChangeArrowheads":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Third=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtConnectorLocking", _k, __r);
                                        else
                                            _ret.Third=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                case "noChangeShapeType":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Fourth=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtConnectorLocking", _k, __r);
                                        else
                                            _ret.Fourth=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                case "noEditPoints":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Fifth=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtConnectorLocking", _k, __r);
                                        else
                                            _ret.Fifth=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                case "noGrp":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Sixth=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtConnectorLocking", _k, __r);
                                        else
                                            _ret.Sixth=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                case "noMove":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Seventh=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtConnectorLocking", _k, __r);
                                        else
                                            _ret.Seventh=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                case "noResize":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Eighth=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtConnectorLocking", _k, __r);
                                        else
                                            _ret.Eighth=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                case "noRot":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Ninth=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtConnectorLocking", _k, __r);
                                        else
                                            _ret.Ninth=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                case "noSelect":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Tenth=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtConnectorLocking", _k, __r);
                                        else
                                            _ret.Tenth=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                // Unlike the flag keys, extLst accepts any non-null token and
                                // passes it to ReadOfficeArtExtensionList with the reader on that
                                // value token. There is no object or array branch here, so how the
                                // value's shape is handled is left to that method.
                                case "extLst":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.First=null;
                                        else
                                            _ret.First=ReadOfficeArtExtensionList(__r, _ctx);
                                        break;
                                    }
                                default:
                                    // The handler receives the reader still on the property name.
                                    // The loop's next Read continues from wherever the handler
                                    // leaves the reader, so for parsing to go on correctly the
                                    // handler has to consume the whole value, including a nested
                                    // object or array.
                                    _ctx.SkipUnknownProperty("SjsCtConnectorLocking", _k, __r);
                                    break;
                            }
                            break;
                        }
                    // This is the normal exit. The reader stays on the closing brace so that the
                    // calling Read method's depth check sees the depth of the opening brace.
                    case JsonToken.EndObject:
                        return;
                    // Any other token throws, including a JSON comment token or a bare value where
                    // a property name should be.
                    default:
                        throw _ctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while(__r.Read());    
        }
        /// <summary>
        /// Same contract as ReadConnectorLocking: returns a new TransformSize, or null after giving
        /// a non-object value to the handler under the connection type name.
        /// </summary>
        private static TransformSize ReadConnectorConnection(JsonReader __r, UnknownValueHandler _ctx)
        {
            if(__r.TokenType==JsonToken.None)
                __r.Read();
            if(__r.TokenType!=JsonToken.StartObject)
            {
                _ctx.SkipUnknownValue("SjsCtConnection", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, __r); 
                return null;
            }
			
            var _ret=new TransformSize();
            // Saved for the same post-Populate depth check used by every Read method in this
            // class.
            int _p=__r.Depth;
            if(!__r.Read())
                throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
            // As with the other sections, the reader must already be on the first token inside the
            // object when Populate is called.
            PopulateConnectorConnection(__r, _ret, _ctx);
            if (__r.Depth != _p) 
                throw _ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return _ret;
        }
        /// <summary>
        /// Fills only two members: the JSON key id goes to Width and idx goes to Height. Every
        /// other key is passed to the handler.
        /// </summary>
        private static void PopulateConnectorConnection(JsonReader __r, TransformSize _ret, UnknownValueHandler _ctx)
        {            
            do
            {
                switch (__r.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string _k = (string)__r.Value;
                            switch (_k)
                            {
                                case "id":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        // A JSON null clears Width. There is no object or array
                                        // branch here, so every other token goes to
                                        // ReadIntegerValue with the reader on the value, and that
                                        // method decides how a non-integer token is handled.
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Width=null;
                                        else
                                            _ret.Width=ReadIntegerValue(__r, _ctx);
                                        break;
                                    }
                                case "idx":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        // Handled the same way as id, except the result is stored
                                        // in Height.
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Height=null;
                                        else
                                            _ret.Height=ReadIntegerValue(__r, _ctx);
                                        break;
                                    }
                                default:
                                    // Unknown keys are reported under the connection type name,
                                    // with the reader on the property name as in every other
                                    // default branch.
                                    _ctx.SkipUnknownProperty("SjsCtConnection", _k, __r);
                                    break;
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw _ctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while(__r.Read());    
        }
        /// <summary>
        /// Top-level reader for a picture object. It returns a new ShapeAnchor, or null after
        /// handing a non-object value to the handler under the picture type name.
        /// </summary>
        private static ShapeAnchor ReadPictureShape(JsonReader __r, UnknownValueHandler _ctx)
        {
            if(__r.TokenType==JsonToken.None)
                __r.Read();
            if(__r.TokenType!=JsonToken.StartObject)
            {
                _ctx.SkipUnknownValue("SjsCtPicture", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, __r); 
                return null;
            }
			
            var _ret=new ShapeAnchor();
            // The picture object holds several nested objects, and each nested Read method runs
            // its own depth check. This check covers only the picture's own braces.
            int _p=__r.Depth;
            if(!__r.Read())
                throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
            // After this returns, the reader is on the picture's EndObject, even if nested
            // sections were skipped or returned null.
            PopulatePictureShape(__r, _ret, _ctx);
            if (__r.Depth != _p) 
                throw _ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return _ret;
        }
        /// <summary>
        /// Maps picture keys to ShapeAnchor members: macro to Name, fPublished to Label, nvPicPr to
        /// Anchor, blipFill to Position, spPr to Style, style to Effects and lossless to
        /// Attributes. The first two are scalar strings; the rest are read by nested Read methods.
        /// </summary>
        private static void PopulatePictureShape(JsonReader __r, ShapeAnchor _ret, UnknownValueHandler _ctx)
        {            
            do
            {
                switch (__r.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string _k = (string)__r.Value;
                            switch (_k)
                            {
                                // macro follows the string-flag pattern. For example, "macro":
                                // "Run" stores the converter's result for "Run" in Name, while
                                // "macro": {} is skipped and leaves Name unset.
                                case "macro":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Name=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtPicture", _k, __r);
                                        else
                                            _ret.Name=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                // Boolean and numeric values are turned into text before storage.
                                // For example, "fPublished": false is stored as the converter's
                                // result for "False".
                                case "fPublished":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Label=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtPicture", _k, __r);
                                        else
                                            _ret.Label=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                // This case starts the deepest chain in this class:
                                // ReadPictureNonVisual reads cNvPicPr through
                                // ReadNonVisualPictureProperties, which reads picLocks through
                                // ReadPictureLocks. Each level returns with the reader on its own
                                // EndObject, so this loop resumes correctly.
                                case "nvPicPr":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Anchor=null;
                                        else
                                            _ret.Anchor=ReadPictureNonVisual(__r, _ctx);
                                        break;
                                    }
                                // The blipFill value goes to ReadBlipFill with the reader on its
                                // first token, and that method's result, or null, is stored in
                                // Position.
                                case "blipFill":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Position=null;
                                        else
                                            _ret.Position=ReadBlipFill(__r, _ctx);
                                        break;
                                    }
                                // Note the crossed-looking names: the spPr key fills Style, and
                                // the style key in the next case fills Effects. Search by JSON
                                // key, not by member name, when tracing a value.
                                case "spPr":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Style=null;
                                        else
                                            _ret.Style=ReadShapeProperties(__r, _ctx);
                                        break;
                                    }
                                // The style object goes to ReadShapeStyle, and the result is
                                // stored in Effects.
                                case "style":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Effects=null;
                                        else
                                            _ret.Effects=ReadShapeStyle(__r, _ctx);
                                        break;
                                    }
                                // The lossless value is read by ReadLosslessDrawingElement into
                                // Attributes. Like the other object-valued keys, a JSON null
                                // clears the member rather than skipping it.
                                case "lossless":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Attributes=null;
                                        else
                                            _ret.Attributes=ReadLosslessDrawingElement(__r, _ctx);
                                        break;
                                    }
                                default:
                                    // Unknown picture keys are reported under the picture type
                                    // name. Because each case is independent, the order of keys in
                                    // the JSON does not matter.
                                    _ctx.SkipUnknownProperty("SjsCtPicture", _k, __r);
                                    break;
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw _ctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while(__r.Read());    
        }
        /// <summary>
        /// Reads the non-visual part of a picture into a new AnchorInfo. A non-object value is
        /// given to the handler under its own type name, and null is returned.
        /// </summary>
        private static AnchorInfo ReadPictureNonVisual(JsonReader __r, UnknownValueHandler _ctx)
        {
            if(__r.TokenType==JsonToken.None)
                __r.Read();
            if(__r.TokenType!=JsonToken.StartObject)
            {
                _ctx.SkipUnknownValue("SjsCtPictureNonVisual", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, __r); 
                return null;
            }
			
            var _ret=new AnchorInfo();
            // Depth is recorded before stepping inside, as in every Read method here, so that
            // stopping on a nested object's closing brace is detected.
            int _p=__r.Depth;
            if(!__r.Read())
                throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
            PopulatePictureNonVisual(__r, _ret, _ctx);
            if (__r.Depth != _p) 
                throw _ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return _ret;
        }
        /// <summary>
        /// Only two keys are recognised: cNvPr is read by ReadNonVisualDrawingProps into Bounds,
        /// and cNvPicPr is read by ReadNonVisualPictureProperties into Info.
        /// </summary>
        private static void PopulatePictureNonVisual(JsonReader __r, AnchorInfo _ret, UnknownValueHandler _ctx)
        {            
            do
            {
                switch (__r.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string _k = (string)__r.Value;
                            switch (_k)
                            {
                                case "cNvPr":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        // A JSON null clears Bounds. Any other token, even a
                                        // scalar, is passed to ReadNonVisualDrawingProps with the
                                        // reader on that token.
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Bounds=null;
                                        else
                                            _ret.Bounds=ReadNonVisualDrawingProps(__r, _ctx);
                                        break;
                                    }
                                case "cNvPicPr":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        // Descends one more level. The returned object carries the
                                        // picture lock settings read further down the chain.
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Info=null;
                                        else
                                            _ret.Info=ReadNonVisualPictureProperties(__r, _ctx);
                                        break;
                                    }
                                default:
                                    _ctx.SkipUnknownProperty("SjsCtPictureNonVisual", _k, __r);
                                    break;
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw _ctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while(__r.Read());    
        }
        /// <summary>
        /// Returns a new AnchorPoint for the non-visual picture properties, or null after a
        /// non-object value has been given to the handler.
        /// </summary>
        private static AnchorPoint ReadNonVisualPictureProperties(JsonReader __r, UnknownValueHandler _ctx)
        {
            if(__r.TokenType==JsonToken.None)
                __r.Read();
            if(__r.TokenType!=JsonToken.StartObject)
            {
                _ctx.SkipUnknownValue("SjsCtNonVisualPictureProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, __r); 
                return null;
            }
			
            var _ret=new AnchorPoint();
            int _p=__r.Depth;
            if(!__r.Read())
                throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateNonVisualPictureProperties(__r, _ret, _ctx);
            if (__r.Depth != _p) 
                throw _ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return _ret;
        }
        /// <summary>
        /// Maps preferRelativeResize to Name as a converted string, picLocks to Mode through
        /// ReadPictureLocks, and extLst to Offset through ReadOfficeArtExtensionList.
        /// </summary>
        private static void PopulateNonVisualPictureProperties(JsonReader __r, AnchorPoint _ret, UnknownValueHandler _ctx)
        {            
            do
            {
                switch (__r.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string _k = (string)__r.Value;
                            switch (_k)
                            {
                                case "preferRelativeResize":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        // preferRelativeResize is kept as text, not as a boolean.
                                        // For example, true becomes "True" before the escaper
                                        // converter runs, and an object or array value leaves Name
                                        // unset.
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Name=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtNonVisualPictureProperties", _k, __r);
                                        else
                                            _ret.Name=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                case "picLocks":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        // A JSON null clears Mode. Otherwise ReadPictureLocks
                                        // runs; it returns null, not throwing, when the value is
                                        // not an object.
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Mode=null;
                                        else
                                            _ret.Mode=ReadPictureLocks(__r, _ctx);
                                        break;
                                    }
                                case "extLst":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        // The same extension list reader is used here as in both
                                        // lock readers, and here the result is stored in Offset.
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Offset=null;
                                        else
                                            _ret.Offset=ReadOfficeArtExtensionList(__r, _ctx);
                                        break;
                                    }
                                default:
                                    _ctx.SkipUnknownProperty("SjsCtNonVisualPictureProperties", _k, __r);
                                    break;
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw _ctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while(__r.Read());    
        }
        /// <summary>
        /// Returns a new ShapeLabel for the picture lock flags, or null after a non-object value
        /// has been given to the handler under the picture-locking type name.
        /// </summary>
        private static ShapeLabel ReadPictureLocks(JsonReader __r, UnknownValueHandler _ctx)
        {
            if(__r.TokenType==JsonToken.None)
                __r.Read();
            if(__r.TokenType!=JsonToken.StartObject)
            {
                _ctx.SkipUnknownValue("SjsCtPictureLocking", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, __r); 
                return null;
            }
			
            var _ret=new ShapeLabel();
            int _p=__r.Depth;
            if(!__r.Read())
                throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
            PopulatePictureLocks(__r, _ret, _ctx);
            if (__r.Depth != _p) 
                throw _ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return _ret;
        }
        /// <summary>
        /// Accepts the same ten flag keys as PopulateConnectorLocking, filling the same member
        /// names, plus noCrop. Here extLst is stored in Style, not First.
        /// </summary>
        private static void PopulatePictureLocks(JsonReader __r, ShapeLabel _ret, UnknownValueHandler _ctx)
        {            
            do
            {
                switch (__r.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string _k = (string)__r.Value;
                            switch (_k)
                            {
                                case "noCrop":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        // noCrop assigns _ret.First directly, while noChangeAspect
                                        // below assigns through the ShapeStrings cast. These are
                                        // the two spellings to keep separate when moving or adding
                                        // cases.
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.First=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtPictureLocking", _k, __r);
                                        else
                                            _ret.First=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                case "extLst":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        // A JSON null clears Style. Any other token goes to
                                        // ReadOfficeArtExtensionList with the reader on the value.
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Style=null;
                                        else
                                            _ret.Style=ReadOfficeArtExtensionList(__r, _ctx);
                                        break;
                                    }
                                // Uses the same cast-to-ShapeStrings assignment as in the
                                // connector lock reader, so this flag and noCrop keep their own
                                // targets.
                                case "noChangeAspect":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            ((ShapeStrings)_ret).First=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtPictureLocking", _k, __r);
                                        else
                                            ((ShapeStrings)_ret).First=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                case "noAdjustHandles":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        // From noAdjustHandles through noSelect, each case copies
                                        // the connector version, including the skip of object and
                                        // array values under this key. A flag's member keeps its
                                        // earlier value when such a value is skipped.
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Second=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtPictureLocking", _k, __r);
                                        else
                                            _ret.Second=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                case "noChangeArrowheads":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Third=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtPictureLocking", _k, __r);
                                        else
                                            _ret.Third=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                case "noChangeShapeType":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Fourth=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtPictureLocking", _k, __r);
                                        else
                                            _ret.Fourth=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                case "noEditPoints":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Fifth=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtPictureLocking", _k, __r);
                                        else
                                            _ret.Fifth=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                case "noGrp":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Sixth=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtPictureLocking", _k, __r);
                                        else
                                            _ret.Sixth=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                case "noMove":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Seventh=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtPictureLocking", _k, __r);
                                        else
                                            _ret.Seventh=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                case "noResize":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Eighth=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtPictureLocking", _k, __r);
                                        else
                                            _ret.Eighth=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                case "noRot":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Ninth=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtPictureLocking", _k, __r);
                                        else
                                            _ret.Ninth=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                case "noSelect":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        // For example, "noSelect": 1 stores the converter's result
                                        // for "1" in Tenth, and "noSelect": null sets Tenth to
                                        // null.
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Tenth=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtPictureLocking", _k, __r);
                                        else
                                            _ret.Tenth=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                default:
                                    // Unknown lock keys are reported under the picture-locking
                                    // name, not the connector one, so the handler can tell the two
                                    // lock kinds apart.
                                    _ctx.SkipUnknownProperty("SjsCtPictureLocking", _k, __r);
                                    break;
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw _ctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while(__r.Read());    
        }
        /// <summary>
        /// Returns a new NameValuePair for the anchor client data object, or null after the handler
        /// has been given a non-object value.
        /// </summary>
        private static NameValuePair ReadAnchorClientData(JsonReader __r, UnknownValueHandler _ctx)
        {
            if(__r.TokenType==JsonToken.None)
                __r.Read();
            if(__r.TokenType!=JsonToken.StartObject)
            {
                _ctx.SkipUnknownValue("SjsCtAnchorClientData", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, __r); 
                return null;
            }
			
            var _ret=new NameValuePair();
            int _p=__r.Depth;
            if(!__r.Read())
                throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
            PopulateAnchorClientData(__r, _ret, _ctx);
            if (__r.Depth != _p) 
                throw _ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            return _ret;
        }
        /// <summary>
        /// Two string flags are read: fLocksWithSheet into Name and fPrintsWithSheet into Value.
        /// Every other key is skipped through the handler.
        /// </summary>
        private static void PopulateAnchorClientData(JsonReader __r, NameValuePair _ret, UnknownValueHandler _ctx)
        {            
            do
            {
                switch (__r.TokenType)
                {
                    case JsonToken.PropertyName:
                        {
                            string _k = (string)__r.Value;
                            switch (_k)
                            {
                                case "fLocksWithSheet":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        // Worked example: {"fLocksWithSheet": false,
                                        // "fPrintsWithSheet": null} sets Name to the converter's
                                        // result for "False" and sets Value to null. With {} both
                                        // keep their defaults.
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Name=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtAnchorClientData", _k, __r);
                                        else
                                            _ret.Name=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                case "fPrintsWithSheet":
                                    {
                                        if(!__r.Read())
                                            throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
                                        // If fPrintsWithSheet holds an object or array, it is
                                        // skipped under this key and Value stays as it was.
                                        if(__r.TokenType==JsonToken.Null)
                                            _ret.Value=null;
                                        else if(__r.TokenType==JsonToken.StartObject||__r.TokenType==JsonToken.StartArray)
                                            _ctx.SkipUnknownValue("SjsCtAnchorClientData", _k, __r);
                                        else
                                            _ret.Value=ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(__r.Value));
                                        break;
                                    }
                                default:
                                    _ctx.SkipUnknownProperty("SjsCtAnchorClientData", _k, __r);
                                    break;
                            }
                            break;
                        }
                    case JsonToken.EndObject:
                        return;
                    default:
                        throw _ctx.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while(__r.Read());    
        }
        /// <summary>
        /// Builds a ShapeAnchor2 with the same opening steps as the other Read methods. The
        /// property loop, however, is delegated to DrawingJsonReader.FillTransform2d.
        /// </summary>
        private static ShapeAnchor2 ReadTransform2d(JsonReader __r, UnknownValueHandler _ctx)
        {
            if(__r.TokenType==JsonToken.None)
                __r.Read();
            if(__r.TokenType!=JsonToken.StartObject)
            {
                _ctx.SkipUnknownValue("SjsCtTransform2d", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, __r); 
                return null;
            }
			
            // As in the other readers, a fresh object means that any property the filler does not
            // set keeps its default.
            var _ret=new ShapeAnchor2();
            int _p=__r.Depth;
            if(!__r.Read())
                throw _ctx.CreateException("Error reading from JsonReader. File was truncated.");
            // FillTransform2d receives the reader already past StartObject, which is the same
            // starting position the Populate methods in this class expect.
            DrawingJsonReader.FillTransform2d(__r, _ret, _ctx);
            // DrawingJsonReader.FillTransform2d must return on the transform's own EndObject, or this
            // check raises an error.
            if (__r.Depth != _p) 
                throw _ctx.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            // Reached only when the depth matched, with the reader on the transform's own closing
            // brace so that the caller's loop can continue.
            return _ret;
        }
    }
}
