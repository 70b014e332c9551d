/*
 * Reads the bullet, spacing and paragraph-property parts of a drawing's JSON form from a
 * Newtonsoft JsonReader into model objects. Each Read method checks that the reader stands on a
 * StartObject, creates the target object, steps inside and hands off to the matching Populate
 * method, then checks that the reader came back to the same depth. Each Populate method walks the
 * object's tokens up to EndObject, switching on property names, and hands unrecognised names and
 * unusable values to the UnknownValueHandler along with a type label. PopulateParagraphProperties
 * is the hub that calls most of the other readers. The methods keep no state of their own; they
 * share only the reader position and the context, so each one must leave the reader on the last
 * token it consumed.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using System;
    using Newtonsoft.Json;
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    internal partial class DrawingJsonReader2
    {
        /// <summary>
        /// Fills output.Text from the "val" property of an object whose first inner token is
        /// already current. Because this is a do-while, that token is tested before any Read, so
        /// calling this while still on StartObject would fall into the default branch and throw.
        /// The method returns with the reader on EndObject. If "val" appears twice in one object,
        /// each occurrence is assigned in turn and the last one wins.
        /// </summary>
        private static void PopulateBulletSizePercent(Newtonsoft.Json.JsonReader reader, ShadowText output, UnknownValueHandler context)
        {
            do
            {
                // Only PropertyName and EndObject are legal at this point because every value
                // branch consumes its whole value first; any other token means the reader is not
                // inside an object body where a name or the closing brace should come next.
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        // Json.NET gives property names as strings in Value, so this cast holds
                        // whenever TokenType is PropertyName.
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "val":
                                // Steps from the name to its value. A false return means the input
                                // ended right after a property name, and this is raised as
                                // truncation rather than ignored.
                                if (!reader.Read())
                                { throw context.CreateException("Error reading from JsonReader. File was truncated."); }

                                // An explicit JSON null clears Text, which also overrides a value
                                // set by an earlier "val" in the same object.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.Text = null; }
                                else
                                {
                                    // An array or object cannot become a string, so it goes to
                                    // SkipUnknownValue and Text keeps its previous value. Any
                                    // other scalar is turned into text by Convert.ToString, so the
                                    // number 150 becomes "150" and true becomes "True", and that
                                    // text is passed through the XmlEntityEscaper converter before
                                    // it is stored.
                                    if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                    { context.SkipUnknownValue("SjsCtTextBulletSizePercent", propertyName, reader); }
                                    else
                                    { output.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value)); }
                                }

                                break;
                            default:
                                // Names other than "val" go to the handler under this type label.
                                // The loop's next Read needs the reader to be left on the last
                                // token of that property's value.
                                context.SkipUnknownProperty("SjsCtTextBulletSizePercent", propertyName, reader);
                                break;
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        // Returns while still on EndObject, without reading past it, so the Read
                        // wrapper can compare depths and the enclosing loop's own Read moves on
                        // from there.
                        return;
                    default:
                        // Reached for a token such as a bare value or StartArray where a property
                        // name was required.
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Uses the same walk as PopulateBulletSizePercent, but "val" is numeric: a non-null value
        /// is read by ReadIntegerValue into output.Measure. Unlike the string fields, arrays and
        /// objects are not filtered out here, so ReadIntegerValue alone decides what happens with
        /// them.
        /// </summary>
        private static void PopulateBulletSizePoint(Newtonsoft.Json.JsonReader reader, ShadowOffset output, UnknownValueHandler context)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "val":
                                if (!reader.Read())
                                { throw context.CreateException("Error reading from JsonReader. File was truncated."); }

                                // A null clears Measure, so {"val": null} yields a ShadowOffset
                                // whose Measure is null even if an earlier "val" had set it.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.Measure = null; }
                                else
                                { output.Measure = ReadIntegerValue(reader, context); }

                                break;
                            default:
                                // Any other property of the point-size object is given to the
                                // handler, and Measure is left as it is.
                                context.SkipUnknownProperty("SjsCtTextBulletSizePoint", propertyName, reader);
                                break;
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Reads one point-size object. When the reader is not on StartObject, it lets the handler
        /// skip the value and returns null; otherwise it returns a new ShadowOffset filled by
        /// PopulateBulletSizePoint. An empty object {} still produces a ShadowOffset, with Measure
        /// left at its default.
        /// </summary>
        private static ShadowOffset ReadBulletSizePoint(Newtonsoft.Json.JsonReader reader, UnknownValueHandler context)
        {
            // TokenType None means nothing has been read yet, as with a fresh reader, and one Read
            // brings it to the first token. The result of that Read is not checked: an empty input
            // leaves the type at None, and the non-object branch below handles it.
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                // A scalar or array where an object is expected does not throw here. It is skipped
                // under the StartObjectMarker and the caller gets null, so the caller's field ends
                // up null just as it would for a JSON null.
                context.SkipUnknownValue("SjsCtTextBulletSizePoint", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            ShadowOffset output = new ShadowOffset();

            // style holds the depth of the StartObject. In Json.NET the matching EndObject reports
            // that same depth while the tokens inside report one more, for example 3 for both
            // braces and 4 for "val". The check after the walk therefore confirms that it stopped
            // at this object's own closing brace.
            int style = reader.Depth;
            // Moves onto the first inner token, which is where Populate expects to start. If the
            // input ends right after the opening brace, this is reported as truncation.
            if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }

            DrawingJsonReader2.PopulateBulletSizePoint(reader, output, context);
            // A different depth means the walk stopped somewhere other than this object's
            // EndObject. That raises an exception instead of returning a partly filled object.
            if (reader.Depth != style)
            {
                throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            // The reader is still on EndObject here, and the caller's loop advances past it.
            return output;
        }

        /// <summary>
        /// Recognises no property names. Every property is passed to SkipUnknownProperty, so the
        /// GlowEffect comes back exactly as it was created.
        /// </summary>
        private static void PopulateBulletTypefaceFollowText(Newtonsoft.Json.JsonReader reader, GlowEffect output, UnknownValueHandler context)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        context.SkipUnknownProperty("SjsCtTextBulletTypefaceFollowText", propertyName, reader);
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Wraps PopulateBulletTypefaceFollowText with the same start, null and depth rules as the
        /// other Read methods. For input such as {} or {"x": 1} it returns a fresh GlowEffect; for
        /// a non-object value it skips the value and returns null.
        /// </summary>
        private static GlowEffect ReadBulletTypefaceFollowText(Newtonsoft.Json.JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == JsonToken.None)
            {
                // Moves a reader that has not started onto its first token, so the object check
                // below sees real input.
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                context.SkipUnknownValue("SjsCtTextBulletTypefaceFollowText", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            GlowEffect output = new GlowEffect();

            // Depth of the opening brace, which is compared again once the walk returns.
            int style = reader.Depth;
            if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }

            // Must be called only after the Read above, so that the walk starts on the first
            // property or directly on EndObject for {}.
            DrawingJsonReader2.PopulateBulletTypefaceFollowText(reader, output, context);
            if (reader.Depth != style)
            {
                throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return output;
        }

        /// <summary>
        /// Like the typeface walk, this has no known properties. The only difference is the label
        /// given to the handler, which lets skipped names be reported against this object type.
        /// </summary>
        private static void PopulateNoBullet(Newtonsoft.Json.JsonReader reader, ReflectionEffect output, UnknownValueHandler context)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        context.SkipUnknownProperty("SjsCtTextNoBullet", propertyName, reader);
                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Returns a new ReflectionEffect for any object value, whatever it contains. A non-null
        /// result therefore shows only that an object value was present at this point.
        /// </summary>
        private static ReflectionEffect ReadNoBullet(Newtonsoft.Json.JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                // For a non-object value, the handler is called with the StartObjectMarker in
                // place of a property name, since the problem is the value's type and not an
                // unknown key.
                context.SkipUnknownValue("SjsCtTextNoBullet", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            ReflectionEffect output = new ReflectionEffect();

            int style = reader.Depth;
            if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }

            DrawingJsonReader2.PopulateNoBullet(reader, output, context);
            if (reader.Depth != style)
            {
                throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return output;
        }

        /// <summary>
        /// Reads two properties of the auto-number object: "type" as text into Name, and "startAt"
        /// as an integer into Measure. They may come in either order. A missing one leaves its
        /// field at the default, and a repeated one is assigned again.
        /// </summary>
        private static void PopulateAutonumberBullet(Newtonsoft.Json.JsonReader reader, ReflectionSettings output, UnknownValueHandler context)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "type":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                // A null "type" clears Name. Nested values under "type" are
                                // skipped and leave Name as it was, and any other scalar takes the
                                // same Convert.ToString and converter path as the other string
                                // fields.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.Name = null; }
                                else
                                {
                                    if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                    { context.SkipUnknownValue("SjsCtTextAutonumberBullet", propertyName, reader); }
                                    else
                                    { output.Name = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value)); }
                                }
                                break;
                            case "startAt":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                // "startAt" goes through ReadIntegerValue, and a null clears
                                // Measure.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.Measure = null; }
                                else
                                { output.Measure = ReadIntegerValue(reader, context); }
                                break;
                            default:
                                context.SkipUnknownProperty("SjsCtTextAutonumberBullet", propertyName, reader);
                                break;
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Gives a ReflectionSettings for an auto-number object, or null after skipping when the
        /// value is not an object. Truncation right after the brace and a depth mismatch both
        /// throw.
        /// </summary>
        private static ReflectionSettings ReadAutonumberBullet(Newtonsoft.Json.JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                context.SkipUnknownValue("SjsCtTextAutonumberBullet", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            ReflectionSettings output = new ReflectionSettings();

            int style = reader.Depth;
            // Enters the object. The walk below then sees "type" or "startAt" first, or EndObject
            // when the object is empty.
            if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }

            DrawingJsonReader2.PopulateAutonumberBullet(reader, output, context);
            if (reader.Depth != style)
            {
                throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return output;
        }

        /// <summary>
        /// "char" is the only recognised property. A scalar value becomes Address as text, so the
        /// number 42 is stored as the two-character string "42" and not as a numeric value.
        /// </summary>
        private static void PopulateCharBullet(Newtonsoft.Json.JsonReader reader, HyperlinkTarget output, UnknownValueHandler context)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "char":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.Address = null; }
                                else
                                {
                                    // An array or object under "char" is skipped and Address keeps
                                    // its earlier value, so {"char": []} produces a
                                    // HyperlinkTarget with Address unset.
                                    if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                    { context.SkipUnknownValue("SjsCtTextCharBullet", propertyName, reader); }
                                    else
                                    { output.Address = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value)); }
                                }

                                break;
                            default:
                                context.SkipUnknownProperty("SjsCtTextCharBullet", propertyName, reader);
                                break;
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Returns a HyperlinkTarget for a char-bullet object, following the same null, truncation
        /// and depth rules as the other wrappers.
        /// </summary>
        private static HyperlinkTarget ReadCharBullet(Newtonsoft.Json.JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                context.SkipUnknownValue("SjsCtTextCharBullet", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            HyperlinkTarget output = new HyperlinkTarget();

            int style = reader.Depth;
            if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }

            DrawingJsonReader2.PopulateCharBullet(reader, output, context);
            if (reader.Depth != style)
            {
                throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return output;
        }

        /// <summary>
        /// "blip" is read by ReadBlip into Link. This method does not check the value type itself,
        /// so a non-object value is left to ReadBlip.
        /// </summary>
        private static void PopulateBlipBullet(Newtonsoft.Json.JsonReader reader, HyperlinkSettings output, UnknownValueHandler context)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "blip":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                // A null "blip" clears Link without calling ReadBlip.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.Link = null; }
                                else
                                { output.Link = ReadBlip(reader, context); }
                                break;
                            default:
                                context.SkipUnknownProperty("SjsCtTextBlipBullet", propertyName, reader);
                                break;
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Returns a HyperlinkSettings for a picture-bullet object, or null after skipping when the
        /// value is not an object.
        /// </summary>
        private static HyperlinkSettings ReadBlipBullet(Newtonsoft.Json.JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                context.SkipUnknownValue("SjsCtTextBlipBullet", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            HyperlinkSettings output = new HyperlinkSettings();

            int style = reader.Depth;
            if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }

            // The nested ReadBlip call inside this walk must return on its own EndObject.
            // Otherwise the loop would resume inside the blip and could end at the wrong brace,
            // which the depth check below then reports.
            DrawingJsonReader2.PopulateBlipBullet(reader, output, context);
            if (reader.Depth != style)
            {
                throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return output;
        }

        /// <summary>
        /// Reads a spacing object that can hold a percentage form under "spcPct", stored in Dash
        /// through ReadSpacingPercent, and a point form under "spcPts", stored in Join through
        /// ReadSpacingPoint. Nothing here makes the two exclusive: if both keys appear, both fields
        /// are filled.
        /// </summary>
        private static void PopulateLineSpacing(Newtonsoft.Json.JsonReader reader, LineStyle2 output, UnknownValueHandler context)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "spcPct":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                // A null "spcPct" clears Dash. Otherwise the nested object is
                                // read, and a non-object value gives null through
                                // ReadSpacingPercent's skip path.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.Dash = null; }
                                else
                                { output.Dash = DrawingJsonReader2.ReadSpacingPercent(reader, context); }
                                break;
                            case "spcPts":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                // The point form is stored in Join independently of Dash, so
                                // reading one form never clears the other.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.Join = null; }
                                else
                                { output.Join = DrawingJsonReader2.ReadSpacingPoint(reader, context); }
                                break;
                            default:
                                context.SkipUnknownProperty("SjsCtTextSpacing", propertyName, reader);
                                break;
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Used for three properties of the paragraph object, each result being its own LineStyle2
        /// instance. Changing this reader changes how all three are loaded.
        /// </summary>
        private static LineStyle2 ReadLineSpacing(Newtonsoft.Json.JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                // The label is the shared spacing name and not a line-spacing one, because the
                // same reader serves all three spacing properties.
                context.SkipUnknownValue("SjsCtTextSpacing", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            LineStyle2 output = new LineStyle2();

            int style = reader.Depth;
            if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }

            DrawingJsonReader2.PopulateLineSpacing(reader, output, context);
            if (reader.Depth != style)
            {
                throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return output;
        }

        /// <summary>
        /// "val" is read by ReadIntegerValue into Measure. The number is stored as it comes, with
        /// no scaling here.
        /// </summary>
        private static void PopulateSpacingPercent(Newtonsoft.Json.JsonReader reader, DashStyle2 output, UnknownValueHandler context)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "val":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.Measure = null; }
                                else
                                { output.Measure = ReadIntegerValue(reader, context); }
                                break;
                            default:
                                context.SkipUnknownProperty("SjsCtTextSpacingPercent", propertyName, reader);
                                break;
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Returns a DashStyle2 for a percentage spacing object, or null after skipping when the
        /// value is not an object.
        /// </summary>
        private static DashStyle2 ReadSpacingPercent(Newtonsoft.Json.JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                context.SkipUnknownValue("SjsCtTextSpacingPercent", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            DashStyle2 output = new DashStyle2();

            int style = reader.Depth;
            // An object cut off right after its opening brace throws here, before any DashStyle2
            // could be returned half filled.
            if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }

            DrawingJsonReader2.PopulateSpacingPercent(reader, output, context);
            if (reader.Depth != style)
            {
                throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return output;
        }

        /// <summary>
        /// Mirrors PopulateSpacingPercent for the point form. "val" goes through ReadIntegerValue
        /// into Measure, and a null clears it.
        /// </summary>
        private static void PopulateSpacingPoint(Newtonsoft.Json.JsonReader reader, JoinStyle output, UnknownValueHandler context)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            case "val":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.Measure = null; }
                                else
                                { output.Measure = ReadIntegerValue(reader, context); }

                                break;
                            default:
                                // Unknown keys in the point object are reported under the
                                // spacing-point label, which keeps them apart from the percentage
                                // object's keys.
                                context.SkipUnknownProperty("SjsCtTextSpacingPoint", propertyName, reader);
                                break;
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Returns a JoinStyle for a point spacing object, or null after skipping when the value is
        /// not an object.
        /// </summary>
        private static JoinStyle ReadSpacingPoint(Newtonsoft.Json.JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                context.SkipUnknownValue("SjsCtTextSpacingPoint", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            JoinStyle output = new JoinStyle();

            int style = reader.Depth;
            if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }

            DrawingJsonReader2.PopulateSpacingPoint(reader, output, context);
            // The depth must match the opening brace, so a walk that ended inside a nested value
            // throws instead of returning.
            if (reader.Depth != style)
            {
                throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return output;
        }

        /// <summary>
        /// Builds a ShapeInfo from one paragraph-properties object. It follows the same wrapper
        /// rules as the others: null for a non-object value after skipping, and a throw on
        /// truncation right after the opening brace or on a depth mismatch.
        /// </summary>
        private static ShapeInfo ReadParagraphProperties(Newtonsoft.Json.JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                context.SkipUnknownValue("SjsCtTextParagraphProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            ShapeInfo output = new ShapeInfo();

            int style = reader.Depth;
            if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }

            // Called once the reader is on the first inner token. The walk returns on the
            // EndObject that has the depth stored in style.
            DrawingJsonReader2.PopulateParagraphProperties(reader, output, context);
            if (reader.Depth != style)
            {
                throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            return output;
        }

        /// <summary>
        /// Handles 26 property names of three kinds: five integers read by ReadIntegerValue, six
        /// scalars stored as converted text, and fifteen nested objects passed to Read methods in
        /// this class or on DrawingJsonReader. The bullet colour, size, font and kind alternatives
        /// each go to separate members, so several can be set at once; nothing here chooses between
        /// them. Every JSON null clears its member, and every unknown name goes to the handler.
        /// </summary>
        private static void PopulateParagraphProperties(Newtonsoft.Json.JsonReader reader, ShapeInfo output, UnknownValueHandler context)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        string propertyName = (string)reader.Value;
                        switch (propertyName)
                        {
                            // The integer keys map as marL to RefA, marR to RefB, lvl to RefC,
                            // indent to RefD and defTabSz to RefE. The loop's next Read relies on
                            // the reader staying on the value token after ReadIntegerValue.
                            case "marL":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.RefA = null; }
                                else
                                { output.RefA = ReadIntegerValue(reader, context); }
                                break;
                            case "marR":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.RefB = null; }
                                else
                                { output.RefB = ReadIntegerValue(reader, context); }
                                break;
                            case "lvl":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.RefC = null; }
                                else
                                { output.RefC = ReadIntegerValue(reader, context); }
                                break;
                            case "indent":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.RefD = null; }
                                else
                                { output.RefD = ReadIntegerValue(reader, context); }
                                break;
                            // The string keys share one pattern. A null clears the member, an
                            // array or object is skipped and leaves the member as it was, and any
                            // other scalar goes through Convert.ToString and then the
                            // XmlEntityEscaper converter. For example, "algn": "ctr" sets NameText
                            // from the text ctr.
                            case "algn":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.NameText = null; }
                                else
                                {
                                    if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                    { context.SkipUnknownValue("SjsCtTextParagraphProperties", propertyName, reader); }
                                    else
                                    { output.NameText = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value)); }
                                }
                                break;
                            case "defTabSz":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.RefE = null; }
                                else
                                { output.RefE = ReadIntegerValue(reader, context); }
                                break;
                            // "rtl" accepts a boolean as well as a string, because
                            // Convert.ToString turns true into "True" before the converter runs
                            // and IdText is set from that.
                            case "rtl":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.IdText = null; }
                                else
                                {
                                    if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                    { context.SkipUnknownValue("SjsCtTextParagraphProperties", propertyName, reader); }
                                    else
                                    { output.IdText = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value)); }
                                }
                                break;
                            // eaLnBrk, latinLnBrk, hangingPunct and fontAlgn fill LabelText,
                            // NoteText, CodeText and TitleText, in that order, by the same text
                            // path.
                            case "eaLnBrk":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.LabelText = null; }
                                else
                                {
                                    if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                    { context.SkipUnknownValue("SjsCtTextParagraphProperties", propertyName, reader); }
                                    else
                                    { output.LabelText = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value)); }
                                }
                                break;
                            case "latinLnBrk":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.NoteText = null; }
                                else
                                {
                                    if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                    { context.SkipUnknownValue("SjsCtTextParagraphProperties", propertyName, reader); }
                                    else
                                    { output.NoteText = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value)); }
                                }
                                break;
                            case "hangingPunct":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.CodeText = null; }
                                else
                                {
                                    if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                    { context.SkipUnknownValue("SjsCtTextParagraphProperties", propertyName, reader); }
                                    else
                                    { output.CodeText = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value)); }
                                }
                                break;
                            case "fontAlgn":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.TitleText = null; }
                                else
                                {
                                    if (reader.TokenType == JsonToken.StartArray || reader.TokenType == JsonToken.StartObject)
                                    { context.SkipUnknownValue("SjsCtTextParagraphProperties", propertyName, reader); }
                                    else
                                    { output.TitleText = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(System.Convert.ToString(reader.Value)); }
                                }
                                break;
                            // From here on the values are nested objects. The first four readers
                            // (colour follows text, colour choice, size follows text and size
                            // percent) belong to DrawingJsonReader and get the same reader and
                            // context.
                            case "buClrTx":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.Transform = null; }
                                else
                                { output.Transform = DrawingJsonReader.ReadBulletColorFollowText(reader, context); }
                                break;
                            case "buClr":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.Format = null; }
                                else
                                { output.Format = DrawingJsonReader.ReadColorChoice(reader, context); }
                                break;
                            case "buSzTx":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.StyleColor = null; }
                                else
                                { output.StyleColor = DrawingJsonReader.ReadBulletSizeFollowText(reader, context); }
                                break;
                            case "buSzPct":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.StyleLine = null; }
                                else
                                { output.StyleLine = DrawingJsonReader.ReadBulletSizePercent(reader, context); }
                                break;
                            // buSzPts, buFontTx, buNone, buAutoNum, buChar and buBlip use the
                            // wrappers above. Each of those returns null for a non-object value,
                            // so a member can end up null even when the JSON does not hold null.
                            case "buSzPts":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.StyleFill = null; }
                                else
                                { output.StyleFill = DrawingJsonReader2.ReadBulletSizePoint(reader, context); }
                                break;
                            case "buFontTx":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.TextBody = null; }
                                else
                                { output.TextBody = DrawingJsonReader2.ReadBulletTypefaceFollowText(reader, context); }
                                break;
                            // buFont goes through ReadTextFont into TextLabel. Only the null test
                            // is made here; any other value is passed straight on.
                            case "buFont":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.TextLabel = null; }
                                else
                                { output.TextLabel = ReadTextFont(reader, context); }
                                break;
                            case "buNone":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.Geometry = null; }
                                else
                                { output.Geometry = DrawingJsonReader2.ReadNoBullet(reader, context); }
                                break;
                            case "buAutoNum":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.Line = null; }
                                else
                                { output.Line = DrawingJsonReader2.ReadAutonumberBullet(reader, context); }
                                break;
                            case "buChar":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.Fill = null; }
                                else
                                { output.Fill = DrawingJsonReader2.ReadCharBullet(reader, context); }
                                break;
                            case "buBlip":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.Effects = null; }
                                else
                                { output.Effects = DrawingJsonReader2.ReadBlipBullet(reader, context); }
                                break;
                            // defRPr goes through ReadCharacterProperties2 in this class, which
                            // builds a ShapeDetails.
                            case "defRPr":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.Detail = null; }
                                else
                                { output.Detail = ReadCharacterProperties2(reader, context); }
                                break;
                            // lnSpc, spcBef and spcAft all use ReadLineSpacing and fill ItemA,
                            // ItemB and ItemC respectively. Each call returns its own LineStyle2.
                            case "lnSpc":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.ItemA = null; }
                                else
                                { output.ItemA = DrawingJsonReader2.ReadLineSpacing(reader, context); }
                                break;
                            case "spcBef":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.ItemB = null; }
                                else
                                { output.ItemB = DrawingJsonReader2.ReadLineSpacing(reader, context); }
                                break;
                            case "spcAft":
                                if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
                                { output.ItemC = null; }
                                else
                                { output.ItemC = DrawingJsonReader2.ReadLineSpacing(reader, context); }
                                break;
                            default:
                                // Any name not listed above is given to the handler under the
                                // paragraph-properties label instead of raising here.
                                context.SkipUnknownProperty("SjsCtTextParagraphProperties", propertyName, reader);
                                break;
                        }

                        break;
                    case Newtonsoft.Json.JsonToken.EndObject:
                        return;
                    default:
                        // Reached if a nested reader left the reader on a token other than the
                        // last one of its value, or if the body is not a sequence of properties.
                        throw context.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// Wraps a character-properties object into a ShapeDetails. The filling step is named
        /// ReadTextCharacterProperties and not Populate, but it is called the same way: the reader
        /// is on the first inner token, the output is passed in, and the reader must come back on
        /// an EndObject at the recorded depth.
        /// </summary>
        private static ShapeDetails ReadCharacterProperties2(Newtonsoft.Json.JsonReader reader, UnknownValueHandler context)
        {
            if (reader.TokenType == JsonToken.None)
            {
                reader.Read();
            }

            if (reader.TokenType != JsonToken.StartObject)
            {
                // A non-object defRPr value is skipped under the character-properties label, and
                // the paragraph's Detail member becomes null.
                context.SkipUnknownValue("SjsCtTextCharacterProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
                return null;
            }

            ShapeDetails output = new ShapeDetails();

            int style = reader.Depth;
            if (!reader.Read()) { throw context.CreateException("Error reading from JsonReader. File was truncated."); }

            // The depth check below is the only guard here that this fill stopped on the matching
            // closing brace.
            DrawingJsonReader2.ReadTextCharacterProperties(reader, output, context);
            if (reader.Depth != style)
            {
                throw context.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
            }

            // Returned with the reader on EndObject, so PopulateParagraphProperties can go on to
            // its next property.
            return output;
        }
    }
}
