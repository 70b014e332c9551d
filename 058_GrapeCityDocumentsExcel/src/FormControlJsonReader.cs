/*
 * Builds a ChartOptions2 from the JSON of a form control by walking a Newtonsoft.Json reader token
 * by token, without first loading a JObject. ReadFormControl passes the reader to LoadInternal.
 * Each JSON object level has a LoadInternal_N that checks for StartObject, records the depth and
 * calls a LoadIn_N loop. That loop switches on property names and either converts a scalar into a
 * property or calls the reader for the next level down: props; anchorInfo with startPoint and
 * endPoint; style with fill, its stops array, and line. The only state passed along is the
 * reader's position and one UnknownPropertyHandler, which skips the value of any property name
 * that no case matches. A load must begin with the reader on the object's StartObject, or before
 * its first token, and a load that returns leaves the reader on that object's closing token so the
 * caller's loop can read on.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 618

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Holds static reader methods only: one framing method and one fill loop per JSON object
    /// level, plus a pair for the stops array, with the nested UnknownPropertyHandler as its one
    /// helper type. The reader is a shared class instance, so a Read inside a nested call also
    /// moves the caller's position.
    /// </summary>
    internal class FormControlJsonReader
    {
        /// <summary>
        /// Entry point. The reader must be on the StartObject of a form-control object, or be
        /// unstarted with TokenType None so the first Read reaches it. A fresh
        /// UnknownPropertyHandler is created per call and passed down to every nested reader. On
        /// success the reader is left on the matching EndObject, so a caller walking an enclosing
        /// document continues with its own Read. Malformed input surfaces as a FormatException
        /// raised here, or as whatever the reader or Convert throws.
        /// </summary>
        public static ChartOptions2 ReadFormControl(Newtonsoft.Json.JsonReader reader)
        {
            // The handler has no fields, so creating one per call shares nothing between separate
            // loads.
            return LoadInternal(reader, new UnknownPropertyHandler());
        }

        /// <summary>
        /// Frames one JSON object. It validates the start token, creates the target and lets LoadIn
        /// fill it, then checks that the reader stopped on the closing brace of this same object.
        /// The object readers below repeat these steps with their own target type and fill loop.
        /// </summary>
        private static ChartOptions2 LoadInternal(Newtonsoft.Json.JsonReader reader, UnknownPropertyHandler obsoleteMembers)
        {
            // An unstarted reader reports None, and one Read moves it to the first token. The
            // result of that Read is not checked here: on empty input TokenType stays None and the
            // next line throws.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) reader.Read();
            // Only an object is accepted at this level. An array, scalar or null is a format
            // error, and the message names the token type found, for example StartArray.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) throw new FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", reader.TokenType));
            // Properties that are absent from the JSON, or given as null, keep whatever value this
            // constructor leaves them with.
            ChartOptions2 value = new ChartOptions2();
            // Records the depth of the StartObject. In Newtonsoft.Json the matching EndObject
            // reports this same depth, and tokens inside the object report one more; the later
            // check relies on this.
            int startDepth = reader.Depth;
            // Steps past the opening brace, so LoadIn starts on the first PropertyName, or
            // directly on EndObject for {}.
            if (!reader.Read()) throw new FormatException("Error reading from JsonReader. File was truncated.");
            // LoadIn shares the reader: when it returns, the reader sits on the token where the
            // loop stopped.
            LoadIn(reader, value, obsoleteMembers);
            // Equality confirms that LoadIn returned on this object's own EndObject. A reader left
            // deeper, for example when tokens run out inside the object, is reported as a
            // FormatException instead of returning a half-filled object.
            if (reader.Depth != startDepth) throw new FormatException("Unexpected end of content while loading.");
            return value;
        }

        /// <summary>
        /// Fill loop for the top object. Each pass looks at the current token and handles one
        /// property together with its whole value; the loop's Read then moves to the next property
        /// name or the closing brace. "props" goes to Layout, "anchorInfo" to Scales, "style" to
        /// Series and "disabled" to IsVisible. Matching is ordinal and case-sensitive, so "Props"
        /// falls to the default case and is skipped.
        /// </summary>
        private static void LoadIn(Newtonsoft.Json.JsonReader reader, ChartOptions2 value, UnknownPropertyHandler obsoleteMembers)
        {
            // A do-while is used because the caller has already advanced to the first token inside
            // the object; a plain while loop would Read past it unseen.
            do
            {
                // Between properties only a PropertyName or the closing EndObject is valid,
                // because each case below consumes its value completely.
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        {
                            // For a PropertyName token, the reader's Value is the name as a
                            // string.
                            string propertyName = (string)reader.Value;

                            switch (propertyName)
                            {
                                case "props":
                                    {
                                        // Moves from the name onto its value. Read returning false
                                        // here means the input ended right after a name.
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        // A null value leaves Layout as the constructor set it.
                                        // This break leaves only the inner switch; the outer break
                                        // below then hands control to the loop's Read.
                                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) break;
                                        // LoadInternal_0 needs the reader on the value's
                                        // StartObject, which the Read above provided. It returns
                                        // with the reader on that object's EndObject, and the
                                        // loop's Read steps past it. A second "props" in the same
                                        // object replaces the first result.
                                        value.Layout = LoadInternal_0(reader, obsoleteMembers);
                                        break;
                                    }
                                case "anchorInfo":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) break;
                                        // The anchor object carries startPoint and endPoint, and
                                        // each is parsed into its own AxisScale.
                                        value.Scales = LoadInternal_1(reader, obsoleteMembers);
                                        break;
                                    }
                                case "style":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) break;
                                        // LoadInternal_2 parses this object and in turn descends
                                        // into its fill and line objects.
                                        value.Series = LoadInternal_2(reader, obsoleteMembers);
                                        break;
                                    }
                                case "disabled":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) break;
                                        // Containers are refused before Convert runs. reader.Value
                                        // is null on StartObject and Convert.ToBoolean(null)
                                        // yields false. Without this check, {"disabled": {...}}
                                        // would store false, and the loop would then read the
                                        // inner object's tokens as if they were properties of this
                                        // one.
                                        if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                        // The value is stored as read. Convert accepts a JSON
                                        // boolean, a number (0 gives false, any other number gives
                                        // true) or the strings "true" and "false" in any letter
                                        // case. Other text, such as "yes", throws FormatException.
                                        value.IsVisible = Convert.ToBoolean(reader.Value);
                                        break;
                                    }
                                default:
                                    {
                                        // Unknown names go to the handler, which calls Skip. From
                                        // the PropertyName, Skip moves onto the value and, for an
                                        // object or array, on through its matching end token. The
                                        // first argument only tags the level; the handler as shown
                                        // does not use it.
                                        obsoleteMembers.RecordUnknownProperty("SjsFormControl",propertyName, reader);
                                        // Inside a do-while, continue jumps to the while
                                        // condition, so this reaches the same Read as the break
                                        // path. That Read moves from the last token of the skipped
                                        // value to the next property or to EndObject.
                                        continue;
                                    }
                            }
                            break;
                        }
                    case Newtonsoft.Json.JsonToken.EndObject:
                        {
                            // The object's own closing brace ends the loop. The reader stays on it
                            // so LoadInternal's depth check can compare its depth with that of the
                            // StartObject.
                            return;
                        }
                    default:
                        // Any other token here, such as a stray scalar, means the token stream is
                        // not a well-formed object at this level.
                        throw new FormatException("Unexpected token while loading JObject.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Frames the "props" object into a StringHolder, with the same steps as LoadInternal.
        /// </summary>
        private static StringHolder LoadInternal_0(Newtonsoft.Json.JsonReader reader, UnknownPropertyHandler obsoleteMembers)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) throw new FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", reader.TokenType));
            StringHolder value = new StringHolder();
            int startDepth = reader.Depth;
            if (!reader.Read()) throw new FormatException("Error reading from JsonReader. File was truncated.");
            LoadIn_1(reader, value, obsoleteMembers);
            if (reader.Depth != startDepth) throw new FormatException("Unexpected end of content while loading.");
            return value;
        }

        /// <summary>
        /// Fill loop for the "props" object. Each of its nineteen known names maps to one string
        /// property, Text01 through Text19, in case order from "objectType" to "horiz". Unlike the
        /// other loops, numeric and boolean values here are kept as text instead of being converted
        /// to typed properties.
        /// </summary>
        private static void LoadIn_1(Newtonsoft.Json.JsonReader reader, StringHolder value, UnknownPropertyHandler obsoleteMembers)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        {
                            string propertyName = (string)reader.Value;

                            switch (propertyName)
                            {
                                // Every case in this switch has the same shape: read the value,
                                // leave null alone, reject a container, and store Convert.ToString
                                // of the scalar.
                                case "objectType":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        // Null is tested with a positive condition here instead of
                                        // an early break. Both forms leave the property untouched.
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            // As with "disabled", an object or array is refused so
                                            // that its contents are not read as properties of
                                            // "props".
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            // Convert.ToString keeps a JSON string unchanged and
                                            // formats other scalars with the current culture. For
                                            // example, 5 becomes "5", true becomes "True", and 0.5
                                            // becomes "0,5" under a culture whose decimal
                                            // separator is a comma.
                                            value.Text01 = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                case "seltype":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Text02 = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                case "dx":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Text03 = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                case "fmlaLink":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Text04 = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                case "fmlaRange":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Text05 = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                // Names that look numeric also go through Convert.ToString, so a
                                // JSON 10 is stored as the text "10", not as a number.
                                case "min":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Text06 = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                case "max":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Text07 = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                case "inc":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Text08 = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                case "sel":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Text09 = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                case "multiSel":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Text10 = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                case "page":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Text11 = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                case "dropLines":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Text12 = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                case "dropStyle":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Text13 = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                case "val":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Text14 = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                case "firstButton":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Text15 = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                // "checked" is stored as text as well: true becomes "True", and a
                                // JSON string such as "1" stays "1".
                                case "checked":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Text16 = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                case "lockText":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Text17 = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                case "noThreeD":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Text18 = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                case "horiz":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Text19 = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        // Unknown names under "props" are skipped through the
                                        // handler. This break and the continue used by the other
                                        // loops both reach the loop's Read, so the outcome is the
                                        // same.
                                        obsoleteMembers.RecordUnknownProperty("SjsFormControlProperties",propertyName, reader);
                                        break;
                                    }
                            }
                            break;
                        }
                    case Newtonsoft.Json.JsonToken.EndObject:
                        {
                            return;
                        }
                    default:
                        throw new FormatException("Unexpected token while loading JObject.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Frames the "anchorInfo" object into an AxisScalePair.
        /// </summary>
        private static AxisScalePair LoadInternal_1(Newtonsoft.Json.JsonReader reader, UnknownPropertyHandler obsoleteMembers)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) throw new FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", reader.TokenType));
            AxisScalePair value = new AxisScalePair();
            int startDepth = reader.Depth;
            if (!reader.Read()) throw new FormatException("Error reading from JsonReader. File was truncated.");
            LoadIn_2(reader, value, obsoleteMembers);
            if (reader.Depth != startDepth) throw new FormatException("Unexpected end of content while loading.");
            return value;
        }

        /// <summary>
        /// Fill loop for "anchorInfo". "startPoint" fills Primary and "endPoint" fills Secondary,
        /// each through LoadInternal_3, so the two ends are separate AxisScale instances.
        /// </summary>
        private static void LoadIn_2(Newtonsoft.Json.JsonReader reader, AxisScalePair value, UnknownPropertyHandler obsoleteMembers)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        {
                            string propertyName = (string)reader.Value;

                            switch (propertyName)
                            {
                                case "startPoint":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) break;
                                        // The value must be an object. A scalar or array here
                                        // fails the StartObject check inside LoadInternal_3, which
                                        // throws a FormatException.
                                        value.Primary = LoadInternal_3(reader, obsoleteMembers);
                                        break;
                                    }
                                case "endPoint":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        // Null leaves Secondary unset, matching the early-break
                                        // null handling used for startPoint.
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            value.Secondary = LoadInternal_3(reader, obsoleteMembers);
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        obsoleteMembers.RecordUnknownProperty("SjsAnchorInfo",propertyName, reader);
                                        // Skipped as in the top-level loop; the reader ends on the
                                        // last token of the skipped value before the loop reads
                                        // on.
                                        continue;
                                    }
                            }
                            break;
                        }
                    case Newtonsoft.Json.JsonToken.EndObject:
                        {
                            return;
                        }
                    default:
                        throw new FormatException("Unexpected token while loading JObject.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Frames a startPoint or endPoint object into an AxisScale.
        /// </summary>
        private static AxisScale LoadInternal_3(Newtonsoft.Json.JsonReader reader, UnknownPropertyHandler obsoleteMembers)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) throw new FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", reader.TokenType));
            AxisScale value = new AxisScale();
            int startDepth = reader.Depth;
            if (!reader.Read()) throw new FormatException("Error reading from JsonReader. File was truncated.");
            LoadIn_3(reader, value, obsoleteMembers);
            if (reader.Depth != startDepth) throw new FormatException("Unexpected end of content while loading.");
            return value;
        }

        private static void LoadIn_3(Newtonsoft.Json.JsonReader reader, AxisScale value, UnknownPropertyHandler obsoleteMembers)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        {
                            string propertyName = (string)reader.Value;

                            switch (propertyName)
                            {
                                case "col":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) break;
                                        if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                        value.Minimum = Convert.ToDouble(reader.Value);
                                        break;
                                    }
                                case "colOffset":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) break;
                                        if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                        value.Maximum = Convert.ToDouble(reader.Value);
                                        break;
                                    }
                                case "row":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) break;
                                        if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                        value.MajorUnit = Convert.ToDouble(reader.Value);
                                        break;
                                    }
                                // rowOffset uses the nested-if form of the null test; the effect
                                // matches the early breaks above.
                                case "rowOffset":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.MinorUnit = Convert.ToDouble(reader.Value);
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        obsoleteMembers.RecordUnknownProperty("SjsMarker",propertyName, reader);
                                        continue;
                                    }
                            }
                            break;
                        }
                    case Newtonsoft.Json.JsonToken.EndObject:
                        {
                            return;
                        }
                    default:
                        throw new FormatException("Unexpected token while loading JObject.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Frames the "style" object into a SeriesOptions.
        /// </summary>
        private static SeriesOptions LoadInternal_2(Newtonsoft.Json.JsonReader reader, UnknownPropertyHandler obsoleteMembers)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) throw new FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", reader.TokenType));
            SeriesOptions value = new SeriesOptions();
            int startDepth = reader.Depth;
            if (!reader.Read()) throw new FormatException("Error reading from JsonReader. File was truncated.");
            LoadIn_4(reader, value, obsoleteMembers);
            if (reader.Depth != startDepth) throw new FormatException("Unexpected end of content while loading.");
            return value;
        }

        /// <summary>
        /// Fill loop for "style". "fill" goes through LoadInternal_4 into Series, and "line" goes
        /// through LoadInternal_7 into Axis. No member at this level is converted from a scalar,
        /// and unknown members are skipped.
        /// </summary>
        private static void LoadIn_4(Newtonsoft.Json.JsonReader reader, SeriesOptions value, UnknownPropertyHandler obsoleteMembers)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        {
                            string propertyName = (string)reader.Value;

                            switch (propertyName)
                            {
                                case "fill":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) break;
                                        // The fill object may contain the "stops" array, so this
                                        // call can descend two more levels (array, then stop)
                                        // before returning on the fill's EndObject.
                                        value.Series = LoadInternal_4(reader, obsoleteMembers);
                                        break;
                                    }
                                case "line":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            // The line object is read into AxisOptions. As with
                                            // fill, a non-object value throws inside the called
                                            // reader.
                                            value.Axis = LoadInternal_7(reader, obsoleteMembers);
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        obsoleteMembers.RecordUnknownProperty("SjsFormControlStyle",propertyName, reader);
                                        continue;
                                    }
                            }
                            break;
                        }
                    case Newtonsoft.Json.JsonToken.EndObject:
                        {
                            return;
                        }
                    default:
                        throw new FormatException("Unexpected token while loading JObject.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Frames the "fill" object into a SeriesSpec.
        /// </summary>
        private static SeriesSpec LoadInternal_4(Newtonsoft.Json.JsonReader reader, UnknownPropertyHandler obsoleteMembers)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) throw new FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", reader.TokenType));
            SeriesSpec value = new SeriesSpec();
            int startDepth = reader.Depth;
            if (!reader.Read()) throw new FormatException("Error reading from JsonReader. File was truncated.");
            LoadIn_5(reader, value, obsoleteMembers);
            if (reader.Depth != startDepth) throw new FormatException("Unexpected end of content while loading.");
            return value;
        }

        /// <summary>
        /// Fill loop for "fill", which mixes string, double, boolean, int and list targets. "color"
        /// goes to Name, "transparency" to Size, "src" to Format, "tilePictureAsTexture" to
        /// Enabled, "type" to Order, "direction" to Count, "angle" to Ratio and "stops" to Points.
        /// </summary>
        private static void LoadIn_5(Newtonsoft.Json.JsonReader reader, SeriesSpec value, UnknownPropertyHandler obsoleteMembers)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        {
                            string propertyName = (string)reader.Value;

                            switch (propertyName)
                            {
                                case "color":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            // Stored through Convert.ToString, so a number given
                                            // for color is kept as its text.
                                            value.Name = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                case "transparency":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            // Transparency is a double. An integer token such as
                                            // 50 becomes 50.0, and a string is parsed with the
                                            // current culture.
                                            value.Size = Convert.ToDouble(reader.Value);
                                        }
                                        break;
                                    }
                                case "src":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Format = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                case "tilePictureAsTexture":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            // Uses the same Convert.ToBoolean rules as "disabled":
                                            // 0 gives false, other numbers give true, and "True"
                                            // or "false" strings parse regardless of letter case.
                                            value.Enabled = Convert.ToBoolean(reader.Value);
                                        }
                                        break;
                                    }
                                case "type":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            // Convert.ToInt32 rounds a double to the nearest
                                            // integer, with ties going to the even number: 2.5
                                            // becomes 2, 3.5 becomes 4 and 2.6 becomes 3. An
                                            // integer token arrives as a long, and a long outside
                                            // the Int32 range throws OverflowException.
                                            value.Order = Convert.ToInt32(reader.Value);
                                        }
                                        break;
                                    }
                                case "direction":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            // Uses the same integer conversion and rounding as
                                            // "type", stored into Count.
                                            value.Count = Convert.ToInt32(reader.Value);
                                        }
                                        break;
                                    }
                                case "angle":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            // The angle is stored as a double with no range
                                            // enforced here, so -30 or 720 pass through as given.
                                            value.Ratio = Convert.ToDouble(reader.Value);
                                        }
                                        break;
                                    }
                                case "stops":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            // No container check is made here because
                                            // LoadInternal_5 itself requires a StartArray and
                                            // throws for anything else, including an object.
                                            value.Points = LoadInternal_5(reader, obsoleteMembers);
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        obsoleteMembers.RecordUnknownProperty("SjsFormControlFill",propertyName, reader);
                                        // Unknown names are skipped; break and continue both end
                                        // at the loop's Read.
                                        break;
                                    }
                            }
                            break;
                        }
                    case Newtonsoft.Json.JsonToken.EndObject:
                        {
                            return;
                        }
                    default:
                        throw new FormatException("Unexpected token while loading JObject.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Frames one element of the stops array into a DataPoint.
        /// </summary>
        private static DataPoint LoadInternal_6(Newtonsoft.Json.JsonReader reader, UnknownPropertyHandler obsoleteMembers)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) throw new FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", reader.TokenType));
            DataPoint value = new DataPoint();
            int startDepth = reader.Depth;
            if (!reader.Read()) throw new FormatException("Error reading from JsonReader. File was truncated.");
            LoadIn_6(reader, value, obsoleteMembers);
            if (reader.Depth != startDepth) throw new FormatException("Unexpected end of content while loading.");
            return value;
        }

        /// <summary>
        /// Fill loop for a stop. "color" goes to Label as text, and "transparency" and "position"
        /// go to Low and High as doubles.
        /// </summary>
        private static void LoadIn_6(Newtonsoft.Json.JsonReader reader, DataPoint value, UnknownPropertyHandler obsoleteMembers)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        {
                            string propertyName = (string)reader.Value;

                            switch (propertyName)
                            {
                                case "color":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            // A stop's color is text, converted as in the props
                                            // loop.
                                            value.Label = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                case "transparency":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Low = Convert.ToDouble(reader.Value);
                                        }
                                        break;
                                    }
                                case "position":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            // Position is read as a double with no range check and
                                            // no comparison with other stops, so the list keeps
                                            // the order the JSON gives.
                                            value.High = Convert.ToDouble(reader.Value);
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        obsoleteMembers.RecordUnknownProperty("SjsStopsItem",propertyName, reader);
                                        continue;
                                    }
                            }
                            break;
                        }
                    case Newtonsoft.Json.JsonToken.EndObject:
                        {
                            return;
                        }
                    default:
                        throw new FormatException("Unexpected token while loading JObject.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Frames the "line" object into an AxisOptions.
        /// </summary>
        private static AxisOptions LoadInternal_7(Newtonsoft.Json.JsonReader reader, UnknownPropertyHandler obsoleteMembers)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None) reader.Read();
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartObject) throw new FormatException(string.Format("Error reading JObject from JsonReader. Current JsonReader item is not an object: {0}", reader.TokenType));
            AxisOptions value = new AxisOptions();
            int startDepth = reader.Depth;
            if (!reader.Read()) throw new FormatException("Error reading from JsonReader. File was truncated.");
            LoadIn_7(reader, value, obsoleteMembers);
            if (reader.Depth != startDepth) throw new FormatException("Unexpected end of content while loading.");
            return value;
        }

        /// <summary>
        /// Fill loop for "line". "width", "transparency" and "capType" go to Gap, Minimum and
        /// Maximum as doubles, "color" goes to Title as text, and "dashStyle", "lineStyle" and
        /// "joinStyle" go to Format, Prefix and Suffix as text.
        /// </summary>
        private static void LoadIn_7(Newtonsoft.Json.JsonReader reader, AxisOptions value, UnknownPropertyHandler obsoleteMembers)
        {
            do
            {
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.PropertyName:
                        {
                            string propertyName = (string)reader.Value;

                            switch (propertyName)
                            {
                                case "width":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Gap = Convert.ToDouble(reader.Value);
                                        }
                                        break;
                                    }
                                case "color":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Title = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                case "transparency":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Minimum = Convert.ToDouble(reader.Value);
                                        }
                                        break;
                                    }
                                case "capType":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Maximum = Convert.ToDouble(reader.Value);
                                        }
                                        break;
                                    }
                                case "dashStyle":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            // The three style names are kept as text, exactly as
                                            // Convert.ToString renders the JSON value.
                                            value.Format = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                case "lineStyle":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Prefix = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                case "joinStyle":
                                    {
                                        if (!reader.Read()) throw new FormatException("Error reading from JsonReader.");
                                        if (reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                                        {
                                            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject || reader.TokenType == Newtonsoft.Json.JsonToken.StartArray) throw new FormatException(string.Format("Unexpected token type '{0}'.", reader.TokenType));
                                            value.Suffix = Convert.ToString(reader.Value);
                                        }
                                        break;
                                    }
                                default:
                                    {
                                        obsoleteMembers.RecordUnknownProperty("SjsFormControlLineStyle",propertyName, reader);
                                        // Skips unknown names under "line" through the handler.
                                        break;
                                    }
                            }
                            break;
                        }
                    case Newtonsoft.Json.JsonToken.EndObject:
                        {
                            return;
                        }
                    default:
                        throw new FormatException("Unexpected token while loading JObject.");
                }
            } while (reader.Read());
        }

        /// <summary>
        /// Reads the "stops" array into a list of DataPoint. It frames the array the way the object
        /// readers frame an object, with StartArray and EndArray in place of the braces, and
        /// returns the List through its read-only interface.
        /// </summary>
        private static System.Collections.Generic.IReadOnlyList<DataPoint> LoadInternal_5(Newtonsoft.Json.JsonReader reader, UnknownPropertyHandler obsoleteMembers)
        {
            // Unlike the object readers, a failed first Read is reported here directly, instead of
            // through the token check that follows.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.None && !reader.Read()) throw new FormatException("Error reading JArray from JsonReader.");
            // A stops value that is an object or a scalar fails here with a FormatException.
            if (reader.TokenType != Newtonsoft.Json.JsonToken.StartArray) throw new FormatException("Error reading JArray from JsonReader. Current JsonReader item is not an array.");
            System.Collections.Generic.List<DataPoint> value = new System.Collections.Generic.List<DataPoint>();
            // EndArray reports the same depth as its StartArray, so the check after LoadIn_8
            // confirms that the loop stopped on this array's own closing bracket.
            int startDepth = reader.Depth;
            // For [], this Read lands straight on EndArray, so LoadIn_8 returns at once and the
            // result is an empty list.
            if (!reader.Read()) throw new FormatException("Error reading from JsonReader. File was truncated.");
            LoadIn_8(reader, value, obsoleteMembers);
            if (reader.Depth != startDepth) throw new FormatException("Unexpected end of content while loading.");
            return value;
        }

        /// <summary>
        /// Element loop: each pass adds one entry for an object or a null, and the loop's Read
        /// moves to the next element. For example, [{"position":0}, null, {"position":1}] gives a
        /// list of three entries with null in the middle, in the JSON's order.
        /// </summary>
        private static void LoadIn_8(Newtonsoft.Json.JsonReader reader, System.Collections.Generic.List<DataPoint> value, UnknownPropertyHandler obsoleteMembers)
        {
            do
            {
                // Declared inside the loop, so each element starts unassigned; both adding cases
                // assign it before use.
                DataPoint temp;
                switch (reader.TokenType)
                {
                    case Newtonsoft.Json.JsonToken.StartObject:
                        {
                            // The element reader returns on the element's EndObject, so the loop's
                            // Read then moves to the next element or to EndArray.
                            temp = LoadInternal_6(reader, obsoleteMembers);
                            break;
                        }
                    case Newtonsoft.Json.JsonToken.Null:
                        {
                            // Null elements are kept as null entries instead of being dropped, so
                            // list positions match the JSON array.
                            temp = null;
                            break;
                        }
                    case Newtonsoft.Json.JsonToken.EndArray:
                        {
                            // Returning before value.Add means the closing bracket adds nothing to
                            // the list.
                            return;
                        }
                    default:
                        // Numbers, strings, booleans and nested arrays are rejected as elements.
                        throw new FormatException("Unexpected token while loading JArray.");
                }
                value.Add(temp);
            } while (reader.Read());
        }

        /// <summary>
        /// Receives every property name that no case in the fill loops matches. It holds no state,
        /// so one instance can be passed through a whole load.
        /// </summary>
        internal class UnknownPropertyHandler
        {
            /// <summary>
            /// typeName and propertyName are accepted but not used here; the only effect is on the
            /// reader's position.
            /// </summary>
            internal void RecordUnknownProperty(string typeName, string propertyName, Newtonsoft.Json.JsonReader reader)
            {
                // In Newtonsoft.Json, Skip on a PropertyName first reads the value. If that value
                // is a StartObject or StartArray, Skip keeps reading until the matching end token,
                // so nested unknown content is passed over whole. The reader is left on the last
                // token of the value, which lets the caller's loop continue with a single Read.
                // Every caller has already used the reader, so the null-conditional does not come
                // into play on these paths.
                reader?.Skip();
            }
        }
    }
}
