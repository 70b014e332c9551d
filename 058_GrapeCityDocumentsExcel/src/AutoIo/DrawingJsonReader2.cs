/*
 * Rebuilds drawing objects from JSON read token by token with Newtonsoft.Json.
 * ReadWorksheetDrawing is the public entry, and nested readers handle anchor choices, the three
 * anchor kinds, alternate-content wrappers, object choices and shapes. Every object is read in two
 * steps: a wrapper checks for StartObject, records the depth, steps to the first key and calls a
 * body, then checks that the depth matches again. The body switches on each key and then stores a
 * scalar, clears the member on JSON null, or calls the next reader down. One JsonReader is passed
 * through the whole chain, so each step must leave it on the last token it consumed.
 */
using System;
using Newtonsoft.Json;
namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class DrawingJsonReader2
    {
        /// <summary>
        /// Builds a DrawingObjectInfo from the JSON object under the reader, or returns null when
        /// the current value is not an object. The reader may be fresh (TokenType None) or already
        /// on the object's StartObject. On a normal return it sits on the matching EndObject, not
        /// past it, so a caller reading a larger document issues its own Read to move on.
        /// </summary>
        public static GrapeCity.Documents.Excel.AutoIo.Drawing.DrawingObjectInfo ReadWorksheetDrawing(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            // A reader that has never been read reports None, and one Read moves it onto the first
            // token. The result of this Read is not checked: on empty input the token stays None,
            // which then takes the non-object branch below.
            if
            (
                reader.TokenType
                ==
                Newtonsoft.Json.JsonToken.None
            )
            reader.Read();
            // A string, number, boolean, array or JSON null here cannot be this object, so the
            // value is handed to the handler instead of being parsed.
            if
            (
                reader.TokenType
                !=
                Newtonsoft.Json.JsonToken.StartObject
            )
            {
                // Passes a type tag, the StartObjectMarker for the expected token, and the reader
                // still positioned on the offending value. Whatever the handler does with the
                // reader decides where the caller resumes.
                handler.SkipUnknownValue
                (
                    "SjsCtDrawing",
                    UnknownValueHandler.ReferenceMarkers.StartObjectMarker,
                    reader
                );
                // A non-object value produces null rather than an exception, so a wrong-shaped
                // drawing does not stop the surrounding read.
                return null;
            }

            // Created before any key is read. Members whose keys never appear keep whatever values
            // the constructor gave them.
            var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.DrawingObjectInfo();
            // Json.NET gives an EndObject the same depth as its StartObject, and the check after
            // the body relies on that. Example: a root object is at depth 0, its keys at depth 1,
            // and its closing brace at depth 0 again. A nested object under key "c_" would open at
            // depth 1, have keys at 2, and close at 1.
            var depth = reader.Depth;
            // Moves off the opening brace onto the first PropertyName, or straight onto EndObject
            // for {}. The body requires one of those two tokens at entry. A false return means the
            // input stopped right after the opening brace.
            if
            (
                !
                reader.Read()
            )
            throw
            handler.CreateException
            (
                "Error reading from JsonReader. File was truncated."
            );
            // Fills result in place. It returns either on the EndObject that closes this object or
            // after Read has run out of tokens.
            DrawingJsonReader2.ReadWorksheetDrawingBody
            (
                reader,
                result,
                handler
            );

            // Confirms that the body stopped on the brace closing this object and not on an inner
            // or outer one. A mismatch means the parse and the token stream are out of step, so
            // the partly filled result is discarded by throwing.
            if
            (
                reader.Depth
                !=
                depth
            )
            throw
            handler.CreateException
            (
                "Error reading from JsonReader. The reader is at unexpected position."
            );

            // The reader is left on the closing EndObject. Stopping here rather than one token
            // further is what lets a parent body's while-Read land on its own next key.
            return
            result;
        }

        /// <summary>
        /// Loops over the keys of one DrawingObjectInfo object and dispatches on each. Entry
        /// precondition: the current token is a PropertyName or EndObject. Each branch must leave
        /// the reader on the last token of its value, a scalar or the value's closing brace, so the
        /// Read in the while condition lands on the next key or on this object's closing brace.
        /// </summary>
        private static void ReadWorksheetDrawingBody(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.DrawingObjectInfo target, UnknownValueHandler handler)
        {
            // A do-while because the wrapper has already advanced to the first token. Testing a
            // Read first would skip that key.
            do
            {
                // Values are consumed inside the branches, so at this level only keys and the
                // closing brace should appear. Anything else means the reader has lost its place.
                switch
                (
                    reader.TokenType
                )
                {
                    // For a PropertyName token, Value holds the key text.
                    case Newtonsoft.Json.JsonToken.PropertyName
                    :
                        var propertyName = ((string)reader.Value);
                        // A C# string switch matches ordinally and case-sensitively. A key that
                        // differs only in case, such as "N_", falls to the default branch.
                        switch
                        (
                            propertyName
                        )
                        {
                            // The "n_" value is taken as a scalar. The Read steps from the key
                            // onto its value; false means the input ended between a key and its
                            // value.
                            case
                            "n_":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            // An explicit JSON null clears Label. Each key assigns rather than
                            // merges, so the last occurrence of a repeated key wins:
                            // {"n_":"a","n_":null} leaves Label null.
                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Label = null;
                            }
                            else
                            {
                                // An array or object cannot become a string, so the whole value
                                // goes to the handler under this key name. Label keeps its earlier
                                // value, so {"n_":"a","n_":[1]} still leaves "a". The loop stays
                                // in step only if the handler finishes on the value's closing
                                // token.
                                if
                                (
                                    reader.TokenType
                                    ==
                                    Newtonsoft.Json.JsonToken.StartArray
                                    ||
                                    reader.TokenType
                                    ==
                                    Newtonsoft.Json.JsonToken.StartObject
                                )
                                {
                                    handler.SkipUnknownValue
                                    (
                                        "SjsCtDrawing",
                                        propertyName,
                                        reader
                                    );
                                }
                                else
                                {
                                    // Convert.ToString renders any scalar as text, so the number 5
                                    // becomes "5" and true becomes "True". The text then passes
                                    // through the converter instance typed with XmlEntityEscaper
                                    // before it is stored in Label.
                                    target.Label = GrapeCity.Documents.Excel.AutoIo.ValueConverter<System.String, System.String, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }
                            }
                            // The reader is on the scalar, which is already the value's last
                            // token, so no further Read is needed before the loop's own Read.
                            break;
                            // "c_" is read by ReadAnchorChoices after one Read has moved the
                            // reader from the key onto the value token.
                            case
                            "c_":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            // JSON null sets Children to null without calling the nested reader,
                            // so ReadAnchorChoices never sees a Null token from this branch.
                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Children = null;
                            }
                            else
                            {
                                // Whatever ReadAnchorChoices returns is stored as Children. The
                                // call starts on the value token and must end on that value's last
                                // token for the loop to continue correctly.
                                target.Children = DrawingJsonReader2.ReadAnchorChoices(reader, handler);
                            }
                            break;
                            // "r_" is filled through ReadNullableIntList. A JSON null clears
                            // Indexes first, so that reader is only reached for non-null values.
                            case
                            "r_":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Indexes = null;
                            }
                            else
                            {
                                // The list reader receives the reader on the value's first token.
                                // A repeated "r_" replaces the earlier list rather than appending
                                // to it.
                                target.Indexes = DrawingJsonReader2.ReadNullableIntList(reader, handler);
                            }
                            break;
                            // "rels" fills Info through ReadRelationships, following the same
                            // pattern of Read, null check, then delegation.
                            case
                            "rels":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Info = null;
                            }
                            else
                            {
                                // As in every nested branch, the returned object replaces Info
                                // outright, and the reader must come back on the value's final
                                // token.
                                target.Info = DrawingJsonReader2.ReadRelationships(reader, handler);
                            }
                            break;
                            // Unknown keys go to SkipUnknownProperty with the reader still on the
                            // key, because no value Read has happened on this path. For the next
                            // loop Read to land on a key or the closing brace, the handler must
                            // leave the reader on the last token of the skipped value.
                            default
                            :
                            handler.SkipUnknownProperty
                            (
                                "SjsCtDrawing",
                                propertyName,
                                reader
                            );
                            break;
                        }
                    // Closes the PropertyName case. Control falls to the while condition, which
                    // reads the next token.
                    break;
                    // The closing brace ends the body without another Read, which leaves the
                    // reader where the wrapper's depth check expects it.
                    case Newtonsoft.Json.JsonToken.EndObject
                    :
                    return;
                    // A stray scalar, StartArray, EndArray, or a Comment token between keys all
                    // arrive here and abort the read with an exception built by the handler.
                    default
                    :
                    throw
                    handler.CreateException
                    (
                        "Unexpected token while loading JObject. The reader is at unexpected position."
                    );
                }
            }
            // When Read returns false the loop ends without an EndObject. The wrapper's depth
            // comparison is then the check left before a partly filled result is returned.
            while
            (
                reader.Read()
            );
        }

        /// <summary>
        /// Reads one anchor-choice object into a ShapeFormat. It has the same contract as
        /// ReadWorksheetDrawing: a fresh reader or one on StartObject is accepted, a non-object
        /// value returns null, and success leaves the reader on the closing brace.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat ReadDrawingAnchorChoice(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            // Lets this reader also work on a reader that has never been read. When it is called
            // from a parent branch, the token is already the value token.
            if
            (
                reader.TokenType
                ==
                Newtonsoft.Json.JsonToken.None
            )
            reader.Read();
            if
            (
                reader.TokenType
                !=
                Newtonsoft.Json.JsonToken.StartObject
            )
            {
                // "SjsEgAnchor" is the tag the handler receives when this position holds something
                // other than an object.
                handler.SkipUnknownValue
                (
                    "SjsEgAnchor",
                    UnknownValueHandler.ReferenceMarkers.StartObjectMarker,
                    reader
                );
                return null;
            }

            // The ShapeFormat members for anchor keys that never appear keep their constructor
            // values.
            var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat();
            // Saved before stepping inside, so that it can be compared with the EndObject the body
            // finishes on.
            var depth = reader.Depth;
            // Steps onto the first key, or onto EndObject for an empty object.
            if
            (
                !
                reader.Read()
            )
            throw
            handler.CreateException
            (
                "Error reading from JsonReader. File was truncated."
            );
            // Populates result with whichever of the four anchor keys are present.
            DrawingJsonReader2.ReadDrawingAnchorChoiceBody
            (
                reader,
                result,
                handler
            );

            // Rejects any finish other than this object's own closing brace.
            if
            (
                reader.Depth
                !=
                depth
            )
            throw
            handler.CreateException
            (
                "Error reading from JsonReader. The reader is at unexpected position."
            );

            // Returned with the reader on the closing EndObject.
            return
            result;
        }

        /// <summary>
        /// Maps each anchor key to its own ShapeFormat member: "twoCellAnchor" to Fill,
        /// "oneCellAnchor" to Line, "absoluteAnchor" to Effect and "AlternateContent" to Text.
        /// Nothing stops several of them from appearing in one object; each present key sets its
        /// member independently, and a repeated key overwrites.
        /// </summary>
        private static void ReadDrawingAnchorChoiceBody(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat target, UnknownValueHandler handler)
        {
            do
            {
                // Only keys and this object's closing brace are valid here, because each branch
                // consumes its own value.
                switch
                (
                    reader.TokenType
                )
                {
                    case Newtonsoft.Json.JsonToken.PropertyName
                    :
                        var propertyName = ((string)reader.Value);
                        // Case-sensitive key match; an unlisted key goes to the handler under the
                        // "SjsEgAnchor" tag.
                        switch
                        (
                            propertyName
                        )
                        {
                            // One Read moves from the key onto its value, and then
                            // ReadTwoCellAnchor parses it as a FillFormat2.
                            case
                            "twoCellAnchor":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            // JSON null leaves Fill null without calling ReadTwoCellAnchor.
                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Fill = null;
                            }
                            else
                            {
                                // ReadTwoCellAnchor returns null for a non-object value, so a
                                // string here also ends up as a null Fill after the handler has
                                // seen it.
                                target.Fill = DrawingJsonReader2.ReadTwoCellAnchor(reader, handler);
                            }
                            break;
                            // "oneCellAnchor" goes to ReadOneCellAnchor and is stored in Line as a
                            // LineFormat.
                            case
                            "oneCellAnchor":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Line = null;
                            }
                            else
                            {
                                // Starts on the value token; on success ReadOneCellAnchor ends on
                                // that object's closing brace.
                                target.Line = DrawingJsonReader2.ReadOneCellAnchor(reader, handler);
                            }
                            break;
                            // "absoluteAnchor" goes to ReadAbsoluteAnchor and is stored in Effect
                            // as an EffectFormat.
                            case
                            "absoluteAnchor":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Effect = null;
                            }
                            else
                            {
                                // For a non-object value ReadAbsoluteAnchor returns null, and
                                // Effect is overwritten with that null.
                                target.Effect = DrawingJsonReader2.ReadAbsoluteAnchor(reader, handler);
                            }
                            break;
                            // "AlternateContent" leads into ReadAlternateContent, whose Choice
                            // branch can reach the anchor readers again. Nesting is therefore
                            // recursive, and its depth is limited only by the input and the
                            // reader.
                            case
                            "AlternateContent":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Text = null;
                            }
                            else
                            {
                                // The TextFormat2 from ReadAlternateContent replaces any earlier
                                // Text value.
                                target.Text = DrawingJsonReader2.ReadAlternateContent(reader, handler);
                            }
                            break;
                            // Keys other than the four anchor names are handed off with the reader
                            // still on the key; the handler has to consume the value.
                            default
                            :
                            handler.SkipUnknownProperty
                            (
                                "SjsEgAnchor",
                                propertyName,
                                reader
                            );
                            break;
                        }
                    break;
                    // The closing brace of the anchor-choice object ends the loop; the wrapper
                    // then runs its depth check.
                    case Newtonsoft.Json.JsonToken.EndObject
                    :
                    return;
                    // Any token other than a key or the closing brace means the position is wrong
                    // for this object.
                    default
                    :
                    throw
                    handler.CreateException
                    (
                        "Unexpected token while loading JObject. The reader is at unexpected position."
                    );
                }
            }
            // Advances to the next key after each branch has left the reader on the end of its
            // value.
            while
            (
                reader.Read()
            );
        }

        /// <summary>
        /// Reads a two-cell anchor object into a FillFormat2, with the same None handling,
        /// non-object fallback, depth capture and body call as the other wrappers.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.FillFormat2 ReadTwoCellAnchor(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if
            (
                reader.TokenType
                ==
                Newtonsoft.Json.JsonToken.None
            )
            reader.Read();
            if
            (
                reader.TokenType
                !=
                Newtonsoft.Json.JsonToken.StartObject
            )
            {
                // "SjsCtTwoCellAnchor" identifies this reader to the handler for a non-object
                // value.
                handler.SkipUnknownValue
                (
                    "SjsCtTwoCellAnchor",
                    UnknownValueHandler.ReferenceMarkers.StartObjectMarker,
                    reader
                );
                return null;
            }

            // Members whose keys are absent from the object keep the constructor's values.
            var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.FillFormat2();
            // This depth must equal the depth of the EndObject the body stops on.
            var depth = reader.Depth;
            // Steps inside the object; false means the input ended right after the opening brace.
            if
            (
                !
                reader.Read()
            )
            throw
            handler.CreateException
            (
                "Error reading from JsonReader. File was truncated."
            );
            // Populates the FillFormat2 in place.
            DrawingJsonReader2.ReadTwoCellAnchorBody
            (
                reader,
                result,
                handler
            );

            // Guards against the body finishing at a different nesting level than the one it began
            // in.
            if
            (
                reader.Depth
                !=
                depth
            )
            throw
            handler.CreateException
            (
                "Error reading from JsonReader. The reader is at unexpected position."
            );

            // The reader is left on this object's EndObject.
            return
            result;
        }

        /// <summary>
        /// "editAs" is a scalar stored in Key. "from" and "to" both go through ReadMarker, into
        /// Primary and Secondary, and "clientData" goes to Pattern. The shape keys "sp", "grpSp",
        /// "graphicFrame", "cxnSp", "pic" and "AlternateContent" fill Properties, Gradient,
        /// PatternData, Picture, Shadow and Text, the same members the one-cell and absolute anchor
        /// bodies use.
        /// </summary>
        private static void ReadTwoCellAnchorBody(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.FillFormat2 target, UnknownValueHandler handler)
        {
            do
            {
                // Only keys and the closing brace are expected at this level.
                switch
                (
                    reader.TokenType
                )
                {
                    case Newtonsoft.Json.JsonToken.PropertyName
                    :
                        var propertyName = ((string)reader.Value);
                        // Case-sensitive dispatch; unlisted keys fall to the handler under the
                        // "SjsCtTwoCellAnchor" tag.
                        switch
                        (
                            propertyName
                        )
                        {
                            // The "editAs" value is taken as a scalar and read in the same way as
                            // "n_" in the drawing body.
                            case
                            "editAs":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            // JSON null clears Key; a later "editAs" in the same object overwrites
                            // an earlier one.
                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Key = null;
                            }
                            else
                            {
                                // An array or object value goes whole to the handler under the key
                                // name, and Key keeps its previous value.
                                if
                                (
                                    reader.TokenType
                                    ==
                                    Newtonsoft.Json.JsonToken.StartArray
                                    ||
                                    reader.TokenType
                                    ==
                                    Newtonsoft.Json.JsonToken.StartObject
                                )
                                {
                                    handler.SkipUnknownValue
                                    (
                                        "SjsCtTwoCellAnchor",
                                        propertyName,
                                        reader
                                    );
                                }
                                else
                                {
                                    // A scalar is turned into text by Convert.ToString and passed
                                    // through the XmlEntityEscaper-typed converter. For example,
                                    // the number 2 is stored through the converter as the text
                                    // "2".
                                    target.Key = GrapeCity.Documents.Excel.AutoIo.ValueConverter<System.String, System.String, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }
                            }
                            // The reader is already on the scalar, which is the value's last
                            // token.
                            break;
                            // "from" and "to" call the same ReadMarker and differ only in the
                            // member they set. Swapping the two case labels would swap Primary and
                            // Secondary without any error.
                            case
                            "from":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                // JSON null clears Primary without calling ReadMarker.
                                target.Primary = null;
                            }
                            else
                            {
                                // ReadMarker receives the reader on the value token, not on the
                                // key.
                                target.Primary = DrawingJsonReader2.ReadMarker(reader, handler);
                            }
                            break;
                            // "to" is stored in Secondary, using the same ReadMarker as "from".
                            case
                            "to":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Secondary = null;
                            }
                            else
                            {
                                // A second "to" in the same object replaces this result.
                                target.Secondary = DrawingJsonReader2.ReadMarker(reader, handler);
                            }
                            break;
                            // "clientData" goes to ReadAnchorClientData and is stored in Pattern.
                            case
                            "clientData":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Pattern = null;
                            }
                            else
                            {
                                // The reader must be on the client data value's last token when
                                // the call returns.
                                target.Pattern = DrawingJsonReader2.ReadAnchorClientData(reader, handler);
                            }
                            break;
                            // "sp" is parsed by ReadShape, defined at the end of this class, into
                            // Properties.
                            case
                            "sp":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Properties = null;
                            }
                            else
                            {
                                // ReadShape returns null for a non-object value, so Properties can
                                // become null without an explicit JSON null.
                                target.Properties = DrawingJsonReader2.ReadShape(reader, handler);
                            }
                            break;
                            // "grpSp" goes to ReadGroupShape and is stored in Gradient.
                            case
                            "grpSp":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Gradient = null;
                            }
                            else
                            {
                                // The ReadGroupShape result replaces any earlier Gradient.
                                target.Gradient = DrawingJsonReader2.ReadGroupShape(reader, handler);
                            }
                            break;
                            // "graphicFrame" goes to ReadGraphicFrame and is stored in PatternData
                            // in this body.
                            case
                            "graphicFrame":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.PatternData = null;
                            }
                            else
                            {
                                // Begins on the value token, with the null case already handled
                                // above.
                                target.PatternData = DrawingJsonReader2.ReadGraphicFrame(reader, handler);
                            }
                            break;
                            // "cxnSp" goes to ReadConnector and is stored in Picture.
                            case
                            "cxnSp":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Picture = null;
                            }
                            else
                            {
                                // A repeated "cxnSp" key keeps only the last connector read.
                                target.Picture = DrawingJsonReader2.ReadConnector(reader, handler);
                            }
                            break;
                            // "pic" goes to ReadPictureShape and is stored in Shadow.
                            case
                            "pic":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Shadow = null;
                            }
                            else
                            {
                                // ReadPictureShape starts on the value token and must finish on
                                // that value's closing token.
                                target.Shadow = DrawingJsonReader2.ReadPictureShape(reader, handler);
                            }
                            break;
                            // A nested "AlternateContent" inside a two-cell anchor re-enters
                            // ReadAlternateContent, which can in turn reach ReadTwoCellAnchor
                            // again through a Choice.
                            case
                            "AlternateContent":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Text = null;
                            }
                            else
                            {
                                // The TextFormat2 from ReadAlternateContent replaces any earlier
                                // Text.
                                target.Text = DrawingJsonReader2.ReadAlternateContent(reader, handler);
                            }
                            break;
                            // Unlisted keys are passed to the handler with the reader on the key;
                            // the value has not been read on this path.
                            default
                            :
                            handler.SkipUnknownProperty
                            (
                                "SjsCtTwoCellAnchor",
                                propertyName,
                                reader
                            );
                            break;
                        }
                    break;
                    // The anchor's closing brace ends the loop without a further Read.
                    case Newtonsoft.Json.JsonToken.EndObject
                    :
                    return;
                    // Any token other than a key or the closing brace throws here.
                    default
                    :
                    throw
                    handler.CreateException
                    (
                        "Unexpected token while loading JObject. The reader is at unexpected position."
                    );
                }
            }
            // Reads the next token after each handled key.
            while
            (
                reader.Read()
            );
        }

        /// <summary>
        /// Reads a one-cell anchor object into a LineFormat, with the same wrapper steps as
        /// ReadTwoCellAnchor.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.LineFormat ReadOneCellAnchor(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if
            (
                reader.TokenType
                ==
                Newtonsoft.Json.JsonToken.None
            )
            reader.Read();
            if
            (
                reader.TokenType
                !=
                Newtonsoft.Json.JsonToken.StartObject
            )
            {
                // "SjsCtOneCellAnchor" identifies this reader to the handler when the value is not
                // an object.
                handler.SkipUnknownValue
                (
                    "SjsCtOneCellAnchor",
                    UnknownValueHandler.ReferenceMarkers.StartObjectMarker,
                    reader
                );
                return null;
            }

            // Members whose keys do not appear keep the constructor's values.
            var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.LineFormat();
            // Compared with the depth of the EndObject that ends the body.
            var depth = reader.Depth;
            if
            (
                !
                reader.Read()
            )
            throw
            handler.CreateException
            (
                "Error reading from JsonReader. File was truncated."
            );
            // Populates the LineFormat in place.
            DrawingJsonReader2.ReadOneCellAnchorBody
            (
                reader,
                result,
                handler
            );

            // Fails if the body did not finish on this object's own closing brace.
            if
            (
                reader.Depth
                !=
                depth
            )
            throw
            handler.CreateException
            (
                "Error reading from JsonReader. The reader is at unexpected position."
            );

            // Returned with the reader on the closing brace.
            return
            result;
        }

        /// <summary>
        /// Same key set as the two-cell body without "editAs" and "to", plus "ext". "ext" is read
        /// by ReadPositiveSize2d of DrawingJsonReader, a different class, and is stored in Stops.
        /// The shape keys map to the same members as in the two-cell body.
        /// </summary>
        private static void ReadOneCellAnchorBody(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.LineFormat target, UnknownValueHandler handler)
        {
            do
            {
                // Only keys and the closing brace are valid here.
                switch
                (
                    reader.TokenType
                )
                {
                    case Newtonsoft.Json.JsonToken.PropertyName
                    :
                        var propertyName = ((string)reader.Value);
                        // Case-sensitive; a key such as "to", which is valid for two-cell anchors,
                        // falls to the default branch here.
                        switch
                        (
                            propertyName
                        )
                        {
                            // "from" goes to ReadMarker and is stored in Primary, as it does in
                            // the two-cell body.
                            case
                            "from":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Primary = null;
                            }
                            else
                            {
                                // ReadMarker starts on the value token.
                                target.Primary = DrawingJsonReader2.ReadMarker(reader, handler);
                            }
                            break;
                            // "ext" is the size value; it is handed to
                            // DrawingJsonReader.ReadPositiveSize2d, not to a method of this class.
                            case
                            "ext":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Stops = null;
                            }
                            else
                            {
                                // The ReadPositiveSize2d result replaces any earlier Stops.
                                target.Stops = DrawingJsonReader.ReadPositiveSize2d(reader, handler);
                            }
                            break;
                            // "clientData" goes to ReadAnchorClientData and is stored in Pattern,
                            // as in the other anchor bodies.
                            case
                            "clientData":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Pattern = null;
                            }
                            else
                            {
                                target.Pattern = DrawingJsonReader2.ReadAnchorClientData(reader, handler);
                            }
                            break;
                            // "sp" goes to ReadShape and is stored in Properties.
                            case
                            "sp":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Properties = null;
                            }
                            else
                            {
                                // A non-object "sp" value yields null from ReadShape after the
                                // handler has seen it.
                                target.Properties = DrawingJsonReader2.ReadShape(reader, handler);
                            }
                            break;
                            // "grpSp" goes to ReadGroupShape and is stored in Gradient.
                            case
                            "grpSp":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Gradient = null;
                            }
                            else
                            {
                                target.Gradient = DrawingJsonReader2.ReadGroupShape(reader, handler);
                            }
                            break;
                            // "graphicFrame" goes to ReadGraphicFrame and is stored in
                            // PatternData.
                            case
                            "graphicFrame":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.PatternData = null;
                            }
                            else
                            {
                                target.PatternData = DrawingJsonReader2.ReadGraphicFrame(reader, handler);
                            }
                            break;
                            // "cxnSp" goes to ReadConnector and is stored in Picture.
                            case
                            "cxnSp":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Picture = null;
                            }
                            else
                            {
                                target.Picture = DrawingJsonReader2.ReadConnector(reader, handler);
                            }
                            break;
                            // "pic" goes to ReadPictureShape and is stored in Shadow.
                            case
                            "pic":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Shadow = null;
                            }
                            else
                            {
                                target.Shadow = DrawingJsonReader2.ReadPictureShape(reader, handler);
                            }
                            break;
                            // "AlternateContent" re-enters ReadAlternateContent, so one-cell
                            // anchors can nest inside their own alternate content.
                            case
                            "AlternateContent":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Text = null;
                            }
                            else
                            {
                                target.Text = DrawingJsonReader2.ReadAlternateContent(reader, handler);
                            }
                            break;
                            // Unlisted keys go to the handler under the "SjsCtOneCellAnchor" tag
                            // with the reader on the key.
                            default
                            :
                            handler.SkipUnknownProperty
                            (
                                "SjsCtOneCellAnchor",
                                propertyName,
                                reader
                            );
                            break;
                        }
                    break;
                    // The closing brace returns control to the wrapper's depth check.
                    case Newtonsoft.Json.JsonToken.EndObject
                    :
                    return;
                    // Any other token at this level aborts the read.
                    default
                    :
                    throw
                    handler.CreateException
                    (
                        "Unexpected token while loading JObject. The reader is at unexpected position."
                    );
                }
            }
            // A false Read leaves the incomplete object to the wrapper's depth comparison.
            while
            (
                reader.Read()
            );
        }

        /// <summary>
        /// Reads an absolute anchor object into an EffectFormat, following the same wrapper
        /// pattern.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.EffectFormat ReadAbsoluteAnchor(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if
            (
                reader.TokenType
                ==
                Newtonsoft.Json.JsonToken.None
            )
            reader.Read();
            if
            (
                reader.TokenType
                !=
                Newtonsoft.Json.JsonToken.StartObject
            )
            {
                // "SjsCtAbsoluteAnchor" identifies this reader to the handler for a non-object
                // value.
                handler.SkipUnknownValue
                (
                    "SjsCtAbsoluteAnchor",
                    UnknownValueHandler.ReferenceMarkers.StartObjectMarker,
                    reader
                );
                return null;
            }

            // Members for absent keys keep the constructor's values.
            var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.EffectFormat();
            // Depth of the opening brace, for the check after the body.
            var depth = reader.Depth;
            if
            (
                !
                reader.Read()
            )
            throw
            handler.CreateException
            (
                "Error reading from JsonReader. File was truncated."
            );
            // Populates the EffectFormat in place.
            DrawingJsonReader2.ReadAbsoluteAnchorBody
            (
                reader,
                result,
                handler
            );

            // A depth mismatch throws instead of returning a partly read anchor.
            if
            (
                reader.Depth
                !=
                depth
            )
            throw
            handler.CreateException
            (
                "Error reading from JsonReader. The reader is at unexpected position."
            );

            // Returned with the reader on the closing brace.
            return
            result;
        }

        /// <summary>
        /// Absolute anchors carry "pos" and "ext" where the cell-based anchors carry markers. Both
        /// are read by DrawingJsonReader methods: ReadPoint2d into Colors and ReadPositiveSize2d
        /// into Stops. "clientData" and the shape keys map as in the other anchor bodies.
        /// </summary>
        private static void ReadAbsoluteAnchorBody(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.EffectFormat target, UnknownValueHandler handler)
        {
            do
            {
                switch
                (
                    reader.TokenType
                )
                {
                    case Newtonsoft.Json.JsonToken.PropertyName
                    :
                        var propertyName = ((string)reader.Value);
                        // Case-sensitive; "from" and "to" are not listed and go to the default
                        // branch here.
                        switch
                        (
                            propertyName
                        )
                        {
                            // "pos" is read by DrawingJsonReader.ReadPoint2d and stored in Colors.
                            case
                            "pos":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                // JSON null clears Colors without calling ReadPoint2d.
                                target.Colors = null;
                            }
                            else
                            {
                                // ReadPoint2d starts on the value token and must finish on that
                                // value's closing token.
                                target.Colors = DrawingJsonReader.ReadPoint2d(reader, handler);
                            }
                            break;
                            // "ext" fills Stops through DrawingJsonReader.ReadPositiveSize2d, as
                            // in the one-cell body.
                            case
                            "ext":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Stops = null;
                            }
                            else
                            {
                                target.Stops = DrawingJsonReader.ReadPositiveSize2d(reader, handler);
                            }
                            break;
                            // "clientData" goes to ReadAnchorClientData and is stored in Pattern.
                            case
                            "clientData":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Pattern = null;
                            }
                            else
                            {
                                target.Pattern = DrawingJsonReader2.ReadAnchorClientData(reader, handler);
                            }
                            break;
                            // "sp" goes to ReadShape and is stored in Properties.
                            case
                            "sp":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Properties = null;
                            }
                            else
                            {
                                target.Properties = DrawingJsonReader2.ReadShape(reader, handler);
                            }
                            break;
                            // "grpSp" goes to ReadGroupShape and is stored in Gradient.
                            case
                            "grpSp":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Gradient = null;
                            }
                            else
                            {
                                target.Gradient = DrawingJsonReader2.ReadGroupShape(reader, handler);
                            }
                            break;
                            // "graphicFrame" goes to ReadGraphicFrame and is stored in
                            // PatternData.
                            case
                            "graphicFrame":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.PatternData = null;
                            }
                            else
                            {
                                target.PatternData = DrawingJsonReader2.ReadGraphicFrame(reader, handler);
                            }
                            break;
                            // "cxnSp" goes to ReadConnector and is stored in Picture.
                            case
                            "cxnSp":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Picture = null;
                            }
                            else
                            {
                                target.Picture = DrawingJsonReader2.ReadConnector(reader, handler);
                            }
                            break;
                            // "pic" goes to ReadPictureShape and is stored in Shadow.
                            case
                            "pic":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Shadow = null;
                            }
                            else
                            {
                                target.Shadow = DrawingJsonReader2.ReadPictureShape(reader, handler);
                            }
                            break;
                            // "AlternateContent" goes to ReadAlternateContent and is stored in
                            // Text.
                            case
                            "AlternateContent":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Text = null;
                            }
                            else
                            {
                                target.Text = DrawingJsonReader2.ReadAlternateContent(reader, handler);
                            }
                            break;
                            // Unlisted keys go to the handler under the "SjsCtAbsoluteAnchor" tag.
                            default
                            :
                            handler.SkipUnknownProperty
                            (
                                "SjsCtAbsoluteAnchor",
                                propertyName,
                                reader
                            );
                            break;
                        }
                    break;
                    // The closing brace ends the body, leaving the reader where the depth check
                    // expects.
                    case Newtonsoft.Json.JsonToken.EndObject
                    :
                    return;
                    // Any token other than a key or the closing brace throws.
                    default
                    :
                    throw
                    handler.CreateException
                    (
                        "Unexpected token while loading JObject. The reader is at unexpected position."
                    );
                }
            }
            // Advances to the next key or the closing brace.
            while
            (
                reader.Read()
            );
        }

        /// <summary>
        /// Produces a TextDefaults whose members are never set here, because the body sends every
        /// key to the handler. Any JSON object, even {}, still yields a non-null result, while a
        /// non-object yields null.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.TextDefaults ReadAlternateContentFallback(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if
            (
                reader.TokenType
                ==
                Newtonsoft.Json.JsonToken.None
            )
            reader.Read();
            if
            (
                reader.TokenType
                !=
                Newtonsoft.Json.JsonToken.StartObject
            )
            {
                // "SjsDrawingAlternateContentFallback" identifies this reader to the handler for a
                // non-object value.
                handler.SkipUnknownValue
                (
                    "SjsDrawingAlternateContentFallback",
                    UnknownValueHandler.ReferenceMarkers.StartObjectMarker,
                    reader
                );
                return null;
            }

            // Returned with only the constructor's values, since the body assigns nothing.
            var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextDefaults();
            // Still needed: the body walks every key through the handler, and the depth check
            // confirms it finished on this object's closing brace.
            var depth = reader.Depth;
            if
            (
                !
                reader.Read()
            )
            throw
            handler.CreateException
            (
                "Error reading from JsonReader. File was truncated."
            );
            // Walks the keys only so that they pass through the handler and the reader reaches the
            // end of the object.
            DrawingJsonReader2.ReadAlternateContentFallbackBody
            (
                reader,
                result,
                handler
            );

            // Guards against a handler that left the reader at a different nesting level.
            if
            (
                reader.Depth
                !=
                depth
            )
            throw
            handler.CreateException
            (
                "Error reading from JsonReader. The reader is at unexpected position."
            );

            return
            result;
        }

        /// <summary>
        /// Has no switch: every key, whatever its name, is treated as unknown. The handler must
        /// finish each value on its last token so the loop's Read can reach the next key.
        /// </summary>
        private static void ReadAlternateContentFallbackBody(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.TextDefaults target, UnknownValueHandler handler)
        {
            do
            {
                switch
                (
                    reader.TokenType
                )
                {
                    case Newtonsoft.Json.JsonToken.PropertyName
                    :
                        var propertyName = ((string)reader.Value);
                        // Called with the reader on the key for every property in the object; for
                        // {"a":1,"b":2} the handler is called twice, once for "a" and once for
                        // "b".
                        handler.SkipUnknownProperty
                        (
                            "SjsDrawingAlternateContentFallback",
                            propertyName,
                            reader
                        );
                    break;
                    // An empty object reaches this on the first pass and returns right away.
                    case Newtonsoft.Json.JsonToken.EndObject
                    :
                    return;
                    // Anything other than a key or the closing brace still throws, even though no
                    // key is kept.
                    default
                    :
                    throw
                    handler.CreateException
                    (
                        "Unexpected token while loading JObject. The reader is at unexpected position."
                    );
                }
            }
            // Moves past each skipped value to the next key.
            while
            (
                reader.Read()
            );
        }

        /// <summary>
        /// Reads an alternate-content object into a TextFormat2. It is the shared target of every
        /// "AlternateContent" key in this class.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.TextFormat2 ReadAlternateContent(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if
            (
                reader.TokenType
                ==
                Newtonsoft.Json.JsonToken.None
            )
            reader.Read();
            if
            (
                reader.TokenType
                !=
                Newtonsoft.Json.JsonToken.StartObject
            )
            {
                // "SjsCtDrawingAlternateContent" identifies this reader to the handler for a
                // non-object value.
                handler.SkipUnknownValue
                (
                    "SjsCtDrawingAlternateContent",
                    UnknownValueHandler.ReferenceMarkers.StartObjectMarker,
                    reader
                );
                return null;
            }

            // Style and Defaults stay at their constructor values when "Choice" or "Fallback" is
            // absent.
            var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextFormat2();
            // Recorded for the depth comparison after the body.
            var depth = reader.Depth;
            if
            (
                !
                reader.Read()
            )
            throw
            handler.CreateException
            (
                "Error reading from JsonReader. File was truncated."
            );
            // Populates the TextFormat2 in place.
            DrawingJsonReader2.ReadAlternateContentBody
            (
                reader,
                result,
                handler
            );

            // A depth mismatch throws rather than returning.
            if
            (
                reader.Depth
                !=
                depth
            )
            throw
            handler.CreateException
            (
                "Error reading from JsonReader. The reader is at unexpected position."
            );

            // Returned with the reader on the closing brace.
            return
            result;
        }

        /// <summary>
        /// Knows two keys: "Choice" goes into Style through ReadAlternateContentChoice, and
        /// "Fallback" goes into Defaults through ReadAlternateContentFallback. A single Choice
        /// object is expected; an array value makes the choice reader return null after the handler
        /// has seen it.
        /// </summary>
        private static void ReadAlternateContentBody(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.TextFormat2 target, UnknownValueHandler handler)
        {
            do
            {
                switch
                (
                    reader.TokenType
                )
                {
                    case Newtonsoft.Json.JsonToken.PropertyName
                    :
                        var propertyName = ((string)reader.Value);
                        // Case-sensitive; any other key goes to the handler under the
                        // "SjsCtDrawingAlternateContent" tag.
                        switch
                        (
                            propertyName
                        )
                        {
                            // Reads the "Choice" value with ReadAlternateContentChoice after
                            // moving onto the value token.
                            case
                            "Choice":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Style = null;
                            }
                            else
                            {
                                // The TextStyle from the choice reader replaces any earlier Style.
                                target.Style = DrawingJsonReader2.ReadAlternateContentChoice(reader, handler);
                            }
                            break;
                            // Reads the "Fallback" value with ReadAlternateContentFallback, whose
                            // result carries no values taken from the JSON.
                            case
                            "Fallback":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Defaults = null;
                            }
                            else
                            {
                                // Defaults receives a non-null TextDefaults whenever the value is
                                // any JSON object.
                                target.Defaults = DrawingJsonReader2.ReadAlternateContentFallback(reader, handler);
                            }
                            break;
                            // Unlisted keys are passed to the handler with the reader on the key.
                            default
                            :
                            handler.SkipUnknownProperty
                            (
                                "SjsCtDrawingAlternateContent",
                                propertyName,
                                reader
                            );
                            break;
                        }
                    break;
                    // The closing brace ends the body.
                    case Newtonsoft.Json.JsonToken.EndObject
                    :
                    return;
                    // Any token other than a key or the closing brace throws.
                    default
                    :
                    throw
                    handler.CreateException
                    (
                        "Unexpected token while loading JObject. The reader is at unexpected position."
                    );
                }
            }
            // Advances to the next key.
            while
            (
                reader.Read()
            );
        }

        /// <summary>
        /// Reads an alternate-content choice into a TextStyle. Through its anchor and
        /// AlternateContent keys it calls back into the other readers, which makes this the point
        /// where alternate content recurses.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle ReadAlternateContentChoice(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if
            (
                reader.TokenType
                ==
                Newtonsoft.Json.JsonToken.None
            )
            reader.Read();
            if
            (
                reader.TokenType
                !=
                Newtonsoft.Json.JsonToken.StartObject
            )
            {
                // "SjsCtDrawingAlternateContentChoice" identifies this reader to the handler when
                // the value is not an object.
                handler.SkipUnknownValue
                (
                    "SjsCtDrawingAlternateContentChoice",
                    UnknownValueHandler.ReferenceMarkers.StartObjectMarker,
                    reader
                );
                return null;
            }

            // Members whose keys are absent keep the constructor's values.
            var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle();
            // Compared with the closing brace's depth after the body.
            var depth = reader.Depth;
            if
            (
                !
                reader.Read()
            )
            throw
            handler.CreateException
            (
                "Error reading from JsonReader. File was truncated."
            );
            // Populates the TextStyle in place.
            DrawingJsonReader2.ReadAlternateContentChoiceBody
            (
                reader,
                result,
                handler
            );

            // Throws if the body finished at a different nesting level.
            if
            (
                reader.Depth
                !=
                depth
            )
            throw
            handler.CreateException
            (
                "Error reading from JsonReader. The reader is at unexpected position."
            );

            // Returned with the reader on the closing brace.
            return
            result;
        }

        /// <summary>
        /// Combines the "Requires" scalar, stored in Content, with every anchor key and every shape
        /// key. Anchors map to Fill, Line and Effect as in ReadDrawingAnchorChoiceBody, and shape
        /// keys map to Properties, Gradient, PatternData, Picture, Shadow and Text as in the anchor
        /// bodies.
        /// </summary>
        private static void ReadAlternateContentChoiceBody(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle target, UnknownValueHandler handler)
        {
            do
            {
                switch
                (
                    reader.TokenType
                )
                {
                    case Newtonsoft.Json.JsonToken.PropertyName
                    :
                        var propertyName = ((string)reader.Value);
                        // Case-sensitive dispatch over "Requires", the three anchor keys and the
                        // shape keys.
                        switch
                        (
                            propertyName
                        )
                        {
                            // The "Requires" value is read as a scalar, just as "n_" and "editAs"
                            // are.
                            case
                            "Requires":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            // JSON null clears Content.
                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Content = null;
                            }
                            else
                            {
                                // An array or object cannot become text, so it goes to the handler
                                // under the key name and Content keeps any earlier value.
                                if
                                (
                                    reader.TokenType
                                    ==
                                    Newtonsoft.Json.JsonToken.StartArray
                                    ||
                                    reader.TokenType
                                    ==
                                    Newtonsoft.Json.JsonToken.StartObject
                                )
                                {
                                    handler.SkipUnknownValue
                                    (
                                        "SjsCtDrawingAlternateContentChoice",
                                        propertyName,
                                        reader
                                    );
                                }
                                else
                                {
                                    // Convert.ToString turns the scalar into text, for example
                                    // true into "True". The converter instance typed with
                                    // XmlEntityEscaper then produces the value stored in Content.
                                    target.Content = GrapeCity.Documents.Excel.AutoIo.ValueConverter<System.String, System.String, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertTo(Convert.ToString(reader.Value));
                                }
                            }
                            break;
                            // "twoCellAnchor" goes to ReadTwoCellAnchor and is stored in Fill.
                            case
                            "twoCellAnchor":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Fill = null;
                            }
                            else
                            {
                                target.Fill = DrawingJsonReader2.ReadTwoCellAnchor(reader, handler);
                            }
                            break;
                            // "oneCellAnchor" goes to ReadOneCellAnchor and is stored in Line.
                            case
                            "oneCellAnchor":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Line = null;
                            }
                            else
                            {
                                target.Line = DrawingJsonReader2.ReadOneCellAnchor(reader, handler);
                            }
                            break;
                            // "absoluteAnchor" goes to ReadAbsoluteAnchor and is stored in Effect.
                            case
                            "absoluteAnchor":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Effect = null;
                            }
                            else
                            {
                                target.Effect = DrawingJsonReader2.ReadAbsoluteAnchor(reader, handler);
                            }
                            break;
                            // "sp" goes to ReadShape and is stored in Properties.
                            case
                            "sp":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Properties = null;
                            }
                            else
                            {
                                target.Properties = DrawingJsonReader2.ReadShape(reader, handler);
                            }
                            break;
                            // "grpSp" goes to ReadGroupShape and is stored in Gradient.
                            case
                            "grpSp":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Gradient = null;
                            }
                            else
                            {
                                target.Gradient = DrawingJsonReader2.ReadGroupShape(reader, handler);
                            }
                            break;
                            // "graphicFrame" goes to ReadGraphicFrame and is stored in
                            // PatternData.
                            case
                            "graphicFrame":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.PatternData = null;
                            }
                            else
                            {
                                target.PatternData = DrawingJsonReader2.ReadGraphicFrame(reader, handler);
                            }
                            break;
                            // "cxnSp" goes to ReadConnector and is stored in Picture.
                            case
                            "cxnSp":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Picture = null;
                            }
                            else
                            {
                                target.Picture = DrawingJsonReader2.ReadConnector(reader, handler);
                            }
                            break;
                            // "pic" goes to ReadPictureShape and is stored in Shadow.
                            case
                            "pic":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Shadow = null;
                            }
                            else
                            {
                                target.Shadow = DrawingJsonReader2.ReadPictureShape(reader, handler);
                            }
                            break;
                            // A choice may hold its own "AlternateContent", which calls
                            // ReadAlternateContent again. Each level adds one wrapper call and one
                            // body call to the stack.
                            case
                            "AlternateContent":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Text = null;
                            }
                            else
                            {
                                target.Text = DrawingJsonReader2.ReadAlternateContent(reader, handler);
                            }
                            break;
                            // Unlisted keys go to the handler under the
                            // "SjsCtDrawingAlternateContentChoice" tag.
                            default
                            :
                            handler.SkipUnknownProperty
                            (
                                "SjsCtDrawingAlternateContentChoice",
                                propertyName,
                                reader
                            );
                            break;
                        }
                    break;
                    // The closing brace ends the body.
                    case Newtonsoft.Json.JsonToken.EndObject
                    :
                    return;
                    // Any other token at this level throws.
                    default
                    :
                    throw
                    handler.CreateException
                    (
                        "Unexpected token while loading JObject. The reader is at unexpected position."
                    );
                }
            }
            // Advances to the next key.
            while
            (
                reader.Read()
            );
        }

        /// <summary>
        /// Reads an object holding only shape keys into an OutlineFormat, with the same wrapper
        /// steps as the other readers.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.OutlineFormat ReadObjectChoices(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            if
            (
                reader.TokenType
                ==
                Newtonsoft.Json.JsonToken.None
            )
            reader.Read();
            if
            (
                reader.TokenType
                !=
                Newtonsoft.Json.JsonToken.StartObject
            )
            {
                // "SjsEgObjectChoices" identifies this reader to the handler for a non-object
                // value.
                handler.SkipUnknownValue
                (
                    "SjsEgObjectChoices",
                    UnknownValueHandler.ReferenceMarkers.StartObjectMarker,
                    reader
                );
                return null;
            }

            // Members for absent keys keep the constructor's values.
            var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.OutlineFormat();
            // Used for the depth check after the body.
            var depth = reader.Depth;
            if
            (
                !
                reader.Read()
            )
            throw
            handler.CreateException
            (
                "Error reading from JsonReader. File was truncated."
            );
            // Populates the OutlineFormat in place.
            DrawingJsonReader2.ReadObjectChoicesBody
            (
                reader,
                result,
                handler
            );

            // Throws if the body did not stop on this object's closing brace.
            if
            (
                reader.Depth
                !=
                depth
            )
            throw
            handler.CreateException
            (
                "Error reading from JsonReader. The reader is at unexpected position."
            );

            // Returned with the reader on the closing brace.
            return
            result;
        }

        /// <summary>
        /// Shape keys only, with no anchor keys. "graphicFrame" is stored in Pattern here, while
        /// the anchor and choice bodies store it in PatternData; the other keys go to the same
        /// members as in those bodies.
        /// </summary>
        private static void ReadObjectChoicesBody(Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.OutlineFormat target, UnknownValueHandler handler)
        {
            do
            {
                switch
                (
                    reader.TokenType
                )
                {
                    case Newtonsoft.Json.JsonToken.PropertyName
                    :
                        var propertyName = ((string)reader.Value);
                        // Case-sensitive; anchor keys such as "twoCellAnchor" fall to the default
                        // branch here.
                        switch
                        (
                            propertyName
                        )
                        {
                            // "sp" goes to ReadShape and is stored in Properties.
                            case
                            "sp":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Properties = null;
                            }
                            else
                            {
                                target.Properties = DrawingJsonReader2.ReadShape(reader, handler);
                            }
                            break;
                            // "grpSp" goes to ReadGroupShape and is stored in Gradient.
                            case
                            "grpSp":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Gradient = null;
                            }
                            else
                            {
                                target.Gradient = DrawingJsonReader2.ReadGroupShape(reader, handler);
                            }
                            break;
                            // "graphicFrame" goes to ReadGraphicFrame and, unlike in the anchor
                            // bodies, is stored in Pattern.
                            case
                            "graphicFrame":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Pattern = null;
                            }
                            else
                            {
                                // The ReadGraphicFrame result replaces any earlier Pattern.
                                target.Pattern = DrawingJsonReader2.ReadGraphicFrame(reader, handler);
                            }
                            break;
                            // "cxnSp" goes to ReadConnector and is stored in Picture.
                            case
                            "cxnSp":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Picture = null;
                            }
                            else
                            {
                                target.Picture = DrawingJsonReader2.ReadConnector(reader, handler);
                            }
                            break;
                            // "pic" goes to ReadPictureShape and is stored in Shadow.
                            case
                            "pic":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Shadow = null;
                            }
                            else
                            {
                                target.Shadow = DrawingJsonReader2.ReadPictureShape(reader, handler);
                            }
                            break;
                            // "AlternateContent" goes to ReadAlternateContent and is stored in
                            // Text.
                            case
                            "AlternateContent":
                            if
                            (
                                !
                                reader.Read()
                            )
                            throw
                            handler.CreateException
                            (
                                "Error reading from JsonReader. File was truncated."
                            );

                            if
                            (
                                reader.TokenType
                                ==
                                Newtonsoft.Json.JsonToken.Null
                            )
                            {
                                target.Text = null;
                            }
                            else
                            {
                                target.Text = DrawingJsonReader2.ReadAlternateContent(reader, handler);
                            }
                            break;
                            // Unlisted keys go to the handler under the "SjsEgObjectChoices" tag.
                            default
                            :
                            handler.SkipUnknownProperty
                            (
                                "SjsEgObjectChoices",
                                propertyName,
                                reader
                            );
                            break;
                        }
                    break;
                    // The closing brace ends the body.
                    case Newtonsoft.Json.JsonToken.EndObject
                    :
                    return;
                    // Any token other than a key or the closing brace throws.
                    default
                    :
                    throw
                    handler.CreateException
                    (
                        "Unexpected token while loading JObject. The reader is at unexpected position."
                    );
                }
            }
            // Advances to the next key.
            while
            (
                reader.Read()
            );
        }

        /// <summary>
        /// Reads a shape object into a new ShapeProperties. Every "sp" branch in this class goes
        /// through it.
        /// </summary>
        private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeProperties ReadShape(Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
        {
            // Handles a reader that has not been read yet; from an "sp" branch the token is
            // already the value.
            if
            (
                reader.TokenType
                ==
                Newtonsoft.Json.JsonToken.None
            )
            reader.Read();
            if
            (
                reader.TokenType
                !=
                Newtonsoft.Json.JsonToken.StartObject
            )
            {
                // "SjsCtShape" identifies this reader to the handler when "sp" holds something
                // other than an object.
                handler.SkipUnknownValue
                (
                    "SjsCtShape",
                    UnknownValueHandler.ReferenceMarkers.StartObjectMarker,
                    reader
                );
                return null;
            }

            // Created here and filled by the three-argument overload below.
            var result = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeProperties();
            // Recorded so the check after the keys are read can confirm the overload finished on
            // this shape's closing brace.
            var depth = reader.Depth;
            // Moves onto the first key of the shape, or onto EndObject when the shape is {}.
            if
            (
                !
                reader.Read()
            )
            throw
            handler.CreateException
            (
                "Error reading from JsonReader. File was truncated."
            );
            // The key loop is the three-argument ReadShape overload, which takes the half-built
            // result. Overload resolution picks it by argument count, so this is not a recursive
            // call into this two-argument method.
            DrawingJsonReader2.ReadShape
            (
                reader,
                result,
                handler
            );

            // The same depth rule as the other wrappers: the overload must return on the EndObject
            // whose depth matches the shape's opening brace.
            if
            (
                reader.Depth
                !=
                depth
            )
            throw
            handler.CreateException
            (
                "Error reading from JsonReader. The reader is at unexpected position."
            );

            // Returned with the reader on the shape's closing brace, ready for the calling body's
            // while-Read.
            return
            result;
        }
    }
}
