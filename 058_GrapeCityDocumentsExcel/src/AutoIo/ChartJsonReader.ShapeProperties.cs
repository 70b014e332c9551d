using System;
using System.Linq;
using GrapeCity.Documents.Excel.AutoIo;

namespace GrapeCity.Documents.Excel.AutoIo
{
    using TextConverter = ValueConverter<string, string, XmlEntityEscaper>;

    internal partial class ChartJsonReader
    {
        /// <summary>
        /// Copies one page-setup JSON object into v, one property per loop pass. The reader must
        /// already be on the first token inside the object, which is the token after StartObject.
        /// It returns with the reader on the matching EndObject, and the caller then checks the
        /// depth. If the input ends before EndObject, the loop simply stops and does not throw.
        /// </summary>
        static void FillPageSetup(Newtonsoft.Json.JsonReader reader, Chart.LegendStyle v, UnknownValueHandler handler)
        {
            // A do/while is used because the caller has already advanced onto the first property.
            // Calling Read before the first check would skip that property. An empty object
            // arrives here as EndObject on the first pass and returns at once, leaving every field
            // of v untouched.
            do
            {
                // Each pass sees only a PropertyName or the closing EndObject. The value handlers
                // leave the reader on the last token of the value, so the next Read lands on the
                // following key.
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        // The JSON key decides which member of v is written. The member names here
                        // do not match the key names, so the pairing in this switch is the only
                        // record of which key fills which member.
                        string k = (string)reader.Value;
                        switch (k)
                        {
                            // Integer property: JSON null clears the member, and anything else
                            // goes through ReadIntegerValue. Which token kinds are accepted, and
                            // what happens on a nested value, is decided there and not here.
                            case "paperSize":
                                // This moves from the key to its value. A false result means the
                                // stream ended between a key and its value, and this is reported
                                // as truncation rather than left for a later check to catch.
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Frame = null;
                                }
                                else
                                { 
                                    v.Frame = ReadIntegerValue(reader, handler);
                                }
                            break;
                    
                            // String properties share one shape. Null clears the member, an object
                            // or array is skipped whole as an unknown value, and any scalar,
                            // whether number, bool or string, is turned into text and then passed
                            // through the text converter.
                            case "paperHeight":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                        
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Title = null;
                                }
                                else
                                { 
                                    // A nested container is skipped instead of converted, because
                                    // Convert.ToString on a start token's Value would not give the
                                    // container's content. The member keeps whatever value it had
                                    // before.
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                        reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                        handler.SkipUnknownValue("SjsCtPageSetup", k, reader);
                                    else
                                    {
                                        // Convert.ToString on a JSON number or bool gives its .NET
                                        // text form under the current culture, for example true
                                        // becomes "True". So a bool-typed key such as a flag still
                                        // lands here as text.
                                        v.Title = TextConverter.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                            break;
                    
                            case "paperWidth":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                        
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Subtitle = null;
                                }
                                else
                                { 
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                        reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                        handler.SkipUnknownValue("SjsCtPageSetup", k, reader);
                                    else
                                    {
                                        v.Subtitle = TextConverter.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                            break;
                    
                            // This follows the same integer pattern as paperSize. A repeated key
                            // is not an error: the last occurrence in the object wins.
                            case "firstPageNumber":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Background = null;
                                }
                                else
                                { 
                                    v.Background = ReadIntegerValue(reader, handler);
                                }
                            break;
                    
                            case "orientation":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                        
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Font = null;
                                }
                                else
                                { 
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                        reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                        handler.SkipUnknownValue("SjsCtPageSetup", k, reader);
                                    else
                                    {
                                        v.Font = TextConverter.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                            break;
                    
                            // This key is read as text even though it holds a flag. A JSON true is
                            // stored as the string "True" and not as a bool.
                            case "blackAndWhite":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                        
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.FontName = null;
                                }
                                else
                                { 
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                        reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                        handler.SkipUnknownValue("SjsCtPageSetup", k, reader);
                                    else
                                    {
                                        v.FontName = TextConverter.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                            break;
                    
                            case "draft":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                        
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.FontSize = null;
                                }
                                else
                                { 
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                        reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                        handler.SkipUnknownValue("SjsCtPageSetup", k, reader);
                                    else
                                    {
                                        v.FontSize = TextConverter.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                            break;
                    
                            // This is also a flag read as text, with the same "True" and "False"
                            // result for bool tokens.
                            case "useFirstPageNumber":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                        
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Color = null;
                                }
                                else
                                { 
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                        reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                        handler.SkipUnknownValue("SjsCtPageSetup", k, reader);
                                    else
                                    {
                                        v.Color = TextConverter.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                            break;
                    
                            // horizontalDpi, verticalDpi and copies all use the integer path. A
                            // null value for one does not affect the others.
                            case "horizontalDpi":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.TextFrame = null;
                                }
                                else
                                { 
                                    v.TextFrame = ReadIntegerValue(reader, handler);
                                }
                            break;
                    
                            case "verticalDpi":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.TextBackground = null;
                                }
                                else
                                { 
                                    v.TextBackground = ReadIntegerValue(reader, handler);
                                }
                            break;
                    
                            case "copies":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.TextOutline = null;
                                }
                                else
                                { 
                                    v.TextOutline = ReadIntegerValue(reader, handler);
                                }
                            break;
                    
                            // An unrecognised key is passed to the handler, which must consume its
                            // whole value, so that the next Read lands on the next key and not
                            // inside a nested value.
                            default:
                                handler.SkipUnknownProperty("SjsCtPageSetup", k, reader);
                            break;
                        }
                        // This ends the outer token switch. It does not read ahead, because the
                        // loop condition does.
                        break;
                    // Returning on EndObject leaves the reader on it, which is the depth the
                    // caller saved before entering.
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    // Any other token at property level means the reader is out of step with the
                    // object structure, and this is treated as a hard error instead of being
                    // skipped.
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
        
        
        /// <summary>
        /// Reads a relationship-id object, or returns null after skipping a value that is not an
        /// object. A fresh reader (None) is advanced once so that a top-level call works. The
        /// result of that Read is not checked, so an empty stream falls through to the skip path.
        /// </summary>
        private static Chart.NoteModel ReadRelationId(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler){
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            // A non-object value, such as a bare string or an array, is not an error here. It is
            // skipped and the caller gets null.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsCtRelId", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            Chart.NoteModel obj = new Chart.NoteModel();
            // This records the depth of the StartObject. After Fill returns, the reader must sit
            // on the matching EndObject at this same depth. Any other depth means a nested value
            // was not fully consumed.
            int slot = reader.Depth;
            // This steps past StartObject so that Fill starts on the first key, or on EndObject
            // for {}.
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillRelationId(reader, obj, handler);
            // This catches a Fill that stopped early, for example when the input ran out
            // mid-object and the do/while ended with Read returning false.
            if (reader.Depth != slot) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }
        
        /// <summary>
        /// Holds a single known key, "r:id", with the colon being part of the JSON key text. Every
        /// other key is skipped.
        /// </summary>
        static void FillRelationId(Newtonsoft.Json.JsonReader reader, Chart.NoteModel v, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string k = (string)reader.Value;
                        // An if is used instead of a switch because there is only one known key.
                        // The handling is otherwise the same as the multi-key readers.
                        if(k == "r:id"){
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            // null clears Text. An object or array is skipped and Text keeps its
                            // prior value.
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                            {
                                v.Text = null;
                            }
                            else
                            { 
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                        reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                    handler.SkipUnknownValue("SjsCtRelId", k, reader);
                                else
                                {
                                    v.Text = TextConverter.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }
                            }
                        }
                        else {
                            handler.SkipUnknownProperty("SjsCtRelId", k, reader);
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }



        /// <summary>
        /// Border style reader, with the same contract as ReadRelationId: it returns null and skips
        /// any value that is not an object, and it throws on truncation or a depth mismatch.
        /// </summary>
        private static Drawing.NumericSettings ReadLosslessBorderStyle(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler){
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsLosslessBorderStyle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            Drawing.NumericSettings obj = new Drawing.NumericSettings();
            int slot = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillLosslessBorderStyle(reader, obj, handler);
            if (reader.Depth != slot) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }
        
        /// <summary>
        /// Fills width, color, transparency and dashStyle. Unlike the page-setup reader, the
        /// numeric fields here are converted inline with Convert and not through ReadIntegerValue.
        /// </summary>
        static void FillLosslessBorderStyle(Newtonsoft.Json.JsonReader reader, Drawing.NumericSettings v, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string k = (string)reader.Value;
                        switch (k)
                        {
                            case "width":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Scale = null;
                                }
                                else
                                { 
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                        reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                        handler.SkipUnknownValue("SjsLosslessBorderStyle", k, reader);
                                    else
                                    {
                                        // A bool token converts to 1.0 or 0.0 here instead of
                                        // failing.
                                        v.Scale = Convert.ToDouble(reader.Value);
                                    }
                                }
                                break;
                            case "color":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Format = null;
                                }
                                else
                                { 
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                        reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                        handler.SkipUnknownValue("SjsLosslessBorderStyle", k, reader);
                                    else
                                    {
                                        v.Format = TextConverter.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            // transparency uses the same double conversion as width, so the same
                            // culture and bool rules apply.
                            case "transparency":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Offset = null;
                                }
                                else
                                { 
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                        reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                        handler.SkipUnknownValue("SjsLosslessBorderStyle", k, reader);
                                    else
                                    {
                                        v.Offset = Convert.ToDouble(reader.Value);
                                    }
                                }
                                break;
                            // Convert.ToInt32 on a JSON float rounds to the nearest integer, with
                            // halves going to even, so 2.5 becomes 2 and 3.5 becomes 4. A value
                            // outside the Int32 range throws OverflowException.
                            case "dashStyle":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Precision = null;
                                }
                                else
                                { 
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                        reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                        handler.SkipUnknownValue("SjsLosslessBorderStyle", k, reader);
                                    else
                                    {
                                        v.Precision = Convert.ToInt32(reader.Value);
                                    }
                                }
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsLosslessBorderStyle", k, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }



        /// <summary>
        /// Reads one paragraph-content object. Each known key holds a nested object, and that
        /// object is read by its own Read* method.
        /// </summary>
        private static Chart.SeriesFormatSet2 ReadParagraphContent(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler){
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType1584", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            Chart.SeriesFormatSet2 obj = new Chart.SeriesFormatSet2();
            int slot = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillParagraphContent(reader, obj, handler);
            if (reader.Depth != slot) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }
        
        /// <summary>
        /// Every branch stores the result of a nested Read*. That call may itself return null after
        /// skipping a non-object value, so a member can end up null even when the key was present
        /// with a non-null value.
        /// </summary>
        static void FillParagraphContent(Newtonsoft.Json.JsonReader reader, Chart.SeriesFormatSet2 v, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string k = (string)reader.Value;
                        switch (k)
                        {
                            // After the null check, the nested reader is entered with the reader
                            // on the value's first token, usually StartObject. It is expected to
                            // leave the reader on that value's last token.
                            case "pPr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.DataFormat = null;
                                }
                                else
                                { 
                                    v.DataFormat = ReadTextParagraphProperties(reader, handler);
                                }
                                break;
                            // Only one run is kept. If "r" appears more than once, the later one
                            // replaces the earlier.
                            case "r":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.PointFormat = null;
                                }
                                else
                                { 
                                    v.PointFormat = ReadTextRun(reader, handler);
                                }
                                break;
                            case "br":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.LineFormat = null;
                                }
                                else
                                { 
                                    v.LineFormat = ReadTextLineBreak(reader, handler);
                                }
                                break;
                            case "fld":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.AreaFormat = null;
                                }
                                else
                                { 
                                    v.AreaFormat = ReadTextField(reader, handler);
                                }
                                break;
                            // endParaRPr reuses the character-properties reader and not the run
                            // reader.
                            case "endParaRPr":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.MarkerFormat = null;
                                }
                                else
                                { 
                                    v.MarkerFormat = ReadTextCharacterProperties(reader, handler);
                                }
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsJsonAnonymousType1584", k, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }



        /// <summary>
        /// Text run properties reader. It returns null and skips the value when the value is not an
        /// object.
        /// </summary>
        private static Drawing.ShapeProperties5 ReadTextRunProperties(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler){
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType174", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            Drawing.ShapeProperties5 obj = new Drawing.ShapeProperties5();
            int slot = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillTextRunProperties(reader, obj, handler);
            if (reader.Depth != slot) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }
        
        /// <summary>
        /// Mixes scalar keys with nested font and line objects. The four font keys (latin, ea, cs,
        /// sym) all use ReadTextFont but go to separate members.
        /// </summary>
        static void FillTextRunProperties(Newtonsoft.Json.JsonReader reader, Drawing.ShapeProperties5 v, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string k = (string)reader.Value;
                        switch (k)
                        {
                            case "lang":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Name = null;
                                }
                                else
                                { 
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                        reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                        handler.SkipUnknownValue("SjsJsonAnonymousType174", k, reader);
                                    else
                                    {
                                        v.Name = TextConverter.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            case "altLang":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Label = null;
                                }
                                else
                                { 
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                        reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                        handler.SkipUnknownValue("SjsJsonAnonymousType174", k, reader);
                                    else
                                    {
                                        v.Label = TextConverter.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            // sz goes through ReadIntegerValue. Which numeric forms it accepts is
                            // decided there.
                            case "sz":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Geometry = null;
                                }
                                else
                                { 
                                    v.Geometry = ReadIntegerValue(reader, handler);
                                }
                                break;
                            // b, i, u and strike are stored as text like the other scalar strings,
                            // so a JSON true becomes "True".
                            case "b":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Description = null;
                                }
                                else
                                { 
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                        reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                        handler.SkipUnknownValue("SjsJsonAnonymousType174", k, reader);
                                    else
                                    {
                                        v.Description = TextConverter.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            case "i":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Title = null;
                                }
                                else
                                { 
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                        reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                        handler.SkipUnknownValue("SjsJsonAnonymousType174", k, reader);
                                    else
                                    {
                                        v.Title = TextConverter.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            case "u":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Subtitle = null;
                                }
                                else
                                { 
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                        reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                        handler.SkipUnknownValue("SjsJsonAnonymousType174", k, reader);
                                    else
                                    {
                                        v.Subtitle = TextConverter.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            case "strike":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Caption = null;
                                }
                                else
                                { 
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                        reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                        handler.SkipUnknownValue("SjsJsonAnonymousType174", k, reader);
                                    else
                                    {
                                        v.Caption = TextConverter.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            // baseline is read by ReadPercentageValue and not as a plain integer
                            // or text, so its accepted forms follow that helper.
                            case "baseline":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Border = null;
                                }
                                else
                                { 
                                    v.Border = ReadPercentageValue(reader, handler);
                                }
                                break;
                            case "ln":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Font = null;
                                }
                                else
                                { 
                                    v.Font = ReadCtLineProperties(reader, handler);
                                }
                                break;
                            case "latin":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Top = null;
                                }
                                else
                                { 
                                    v.Top = ReadTextFont(reader, handler);
                                }
                                break;
                            case "ea":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Left = null;
                                }
                                else
                                { 
                                    v.Left = ReadTextFont(reader, handler);
                                }
                                break;
                            case "cs":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Width = null;
                                }
                                else
                                { 
                                    v.Width = ReadTextFont(reader, handler);
                                }
                                break;
                            case "sym":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Height = null;
                                }
                                else
                                { 
                                    v.Height = ReadTextFont(reader, handler);
                                }
                                break;
                            // rtl goes through DrawingJsonReader2.ReadBooleanElement and not the text path used by the
                            // other flags.
                            case "rtl":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Margin = null;
                                }
                                else
                                { 
                                    v.Margin = DrawingJsonReader2.ReadBooleanElement(reader, handler);
                                }
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsJsonAnonymousType174", k, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }



        /// <summary>
        /// Shape properties reader. It fills the model through FillShapeProperties. The Read method
        /// carries a "2" suffix but the Fill method does not.
        /// </summary>
        private static Drawing.SheetElement ReadShapeProperties2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler){
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType224", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            Drawing.SheetElement obj = new Drawing.SheetElement();
            int slot = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillShapeProperties(reader, obj, handler);
            if (reader.Depth != slot) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }
        
        /// <summary>
        /// Only bwMode is a scalar. Every other known key holds an object, which is read by its own
        /// reader.
        /// </summary>
        static void FillShapeProperties(Newtonsoft.Json.JsonReader reader, Drawing.SheetElement v, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string k = (string)reader.Value;
                        switch (k)
                        {
                            case "bwMode":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Name = null;
                                }
                                else
                                { 
                                    if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject ||
                                        reader.TokenType == Newtonsoft.Json.JsonToken.StartArray)
                                        handler.SkipUnknownValue("SjsJsonAnonymousType224", k, reader);
                                    else
                                    {
                                        v.Name = TextConverter.Instance.ConvertTo(Convert.ToString(reader.Value));
                                    }
                                }
                                break;
                            case "xfrm":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Layout = null;
                                }
                                else
                                { 
                                    v.Layout = DrawingJsonReader.ReadTransform2d(reader, handler);
                                }
                                break;
                            // ln uses the same line reader as a text run's ln, stored here in
                            // Fill.
                            case "ln":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Fill = null;
                                }
                                else
                                { 
                                    v.Fill = ReadCtLineProperties(reader, handler);
                                }
                                break;
                            case "scene3d":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Legend = null;
                                }
                                else
                                { 
                                    v.Legend = ReadScene3d(reader, handler);
                                }
                                break;
                            case "sp3d":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Axis = null;
                                }
                                else
                                { 
                                    v.Axis = ReadShape3dObject(reader, handler);
                                }
                                break;
                            // The extension list is read in full through its own reader instead of
                            // being skipped as unknown.
                            case "extLst":
                                if (!reader.Read())
                                {
                                    throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                                }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                {
                                    v.Plot = null;
                                }
                                else
                                { 
                                    v.Plot = ReadOfficeArtExtensionList(reader, handler);
                                }
                                break;
                            default:
                                handler.SkipUnknownProperty("SjsJsonAnonymousType224", k, reader);
                                break;
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }



        /// <summary>
        /// Wrapper object whose only known key is custGeom. An object with no such key leaves
        /// Settings at its default.
        /// </summary>
        private static Drawing.SettingsHolder ReadCustomGeometry(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler){
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType614", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            Drawing.SettingsHolder obj = new Drawing.SettingsHolder();
            int slot = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillCustomGeometry(reader, obj, handler);
            if (reader.Depth != slot) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }
        
        static void FillCustomGeometry(Newtonsoft.Json.JsonReader reader, Drawing.SettingsHolder v, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string k = (string)reader.Value;
                        // The inner geometry reader is entered on the value token and must consume
                        // the value through its end, or the depth check in ReadCustomGeometry
                        // throws.
                        if(k == "custGeom"){
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                            {
                                v.Settings = null;
                            }
                            else
                            { 
                                v.Settings = DrawingJsonReader.ReadCustomGeometry(reader, handler);
                            }
                        }
                        else {
                            handler.SkipUnknownProperty("SjsJsonAnonymousType614", k, reader);
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }



        /// <summary>
        /// Wrapper object whose only known key is prstGeom. It follows the same single-key pattern
        /// as ReadCustomGeometry.
        /// </summary>
        private static Drawing.OptionsHolder ReadPresetGeometry(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler){
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType616", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            Drawing.OptionsHolder obj = new Drawing.OptionsHolder();
            int slot = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillPresetGeometry(reader, obj, handler);
            if (reader.Depth != slot) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }
        
        static void FillPresetGeometry(Newtonsoft.Json.JsonReader reader, Drawing.OptionsHolder v, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string k = (string)reader.Value;
                        if(k == "prstGeom"){
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                            {
                                v.Options = null;
                            }
                            else
                            { 
                                v.Options = ReadPresetGeometry2d(reader, handler);
                            }
                        }
                        else {
                            handler.SkipUnknownProperty("SjsJsonAnonymousType616", k, reader);
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }



        /// <summary>
        /// Wrapper object whose only known key is effectLst. The list itself is read by
        /// ReadEffectListObject.
        /// </summary>
        private static Drawing.FormattingHolder ReadEffectList(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler){
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None)
            {
                reader.Read();
            }
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject)
            {
                handler.SkipUnknownValue("SjsJsonAnonymousType453", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }
            Drawing.FormattingHolder obj = new Drawing.FormattingHolder();
            int slot = reader.Depth;
            if (!reader.Read())
            {
                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
            }
            FillEffectList(reader, obj, handler);
            if (reader.Depth != slot) {
                throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }
            return obj;
        }
        
        static void FillEffectList(Newtonsoft.Json.JsonReader reader, Drawing.FormattingHolder v, UnknownValueHandler handler)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string k = (string)reader.Value;
                        if(k == "effectLst"){
                            if (!reader.Read())
                            {
                                throw handler.CreateException("Error reading from JsonReader. File was truncated.");
                            }
                            // An explicit null clears Formatting. A missing key leaves it
                            // unchanged.
                            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                            {
                                v.Formatting = null;
                            }
                            else
                            { 
                                v.Formatting = ReadEffectListObject(reader, handler);
                            }
                        }
                        else {
                            handler.SkipUnknownProperty("SjsJsonAnonymousType453", k, reader);
                        }
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            } while (reader.Read());
        }
    }
}
