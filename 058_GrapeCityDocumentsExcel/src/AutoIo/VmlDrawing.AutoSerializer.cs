/*
 * Converts an in-memory VML drawing tree into JSON through a Newtonsoft JsonWriter.
 * WriteVmlDocument is the entry point; it recurses through private WriteXml overloads for each
 * node type, WriteList overloads for typed lists, and WriteValue overloads for items that may be a
 * number, text or an arbitrary object. Every node becomes one JSON object: string members go under
 * short fixed keys only when non-null, each passed through the shared converter's ConvertBack, and
 * child lists go under c_. A null node or list becomes a JSON null, not a skipped slot. The only
 * state passed between calls is the writer, so all output is appended depth-first in call order.
 */
#pragma warning disable

namespace GrapeCity.Documents.Excel.AutoIo
{
    #pragma warning disable
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.AutoIo.VmlDrawing;
    using Newtonsoft.Json;
    /// <summary>
    /// Has no fields and only static methods, so nothing carries over between calls except what the
    /// caller's JsonWriter already holds. Two documents written at the same time need two separate
    /// writers, because every method appends directly to the writer it is given.
    /// </summary>
    internal class VmlDrawingJsonWriter
    {
        /// <summary>
        /// The only non-private method, so all output starts here. It writes exactly one JSON
        /// value: either null, or an object whose keys can be n_, c_ and rels, in that order. The
        /// writer must be at a point that accepts a value, such as the start of output or just
        /// after a property name. The method never flushes or closes the writer; the caller keeps
        /// ownership of it.
        /// </summary>
        public static void WriteVmlDocument(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.VmlDrawing.VmlDrawingPart value)
        {
            // A null document becomes a JSON null rather than an empty object. A consumer can
            // therefore tell a missing drawing apart from a drawing that has no members set.
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                // Unset members are left out, not written as null. A document with only Shapes set
                // produces {"c_":[...]}, with no n_ or rels key. A document with nothing set
                // produces {}.
                if (value.Name != null)
                {
                    writer.WritePropertyName(@"n_");
                    // Every string this class emits, including plain list items, goes through
                    // ConvertBack on the one shared converter instance. Changing that converter
                    // therefore changes all text output at once.
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
                }

                // The null test comes before WritePropertyName so that an absent member leaves out
                // its key as well as its value. Every member block in the class keeps this order
                // of guard, name, value.
                if (value.Shapes != null)
                {
                    writer.WritePropertyName(@"c_");
                    // The WriteList overload is picked at compile time from the declared element
                    // type of Shapes. The whole nested array is written before the next key,
                    // because the writer only appends in sequence.
                    VmlDrawingJsonWriter.WriteList(writer, value.Shapes);
                }

                if (value.Header != null)
                {
                    // The key rels is written only here, so the header is the one root member
                    // whose key never appears inside nested objects.
                    writer.WritePropertyName(@"rels");
                    // Header is passed to whichever WriteXml overload matches its declared type.
                    // It is written last, so whenever both are present it follows the shape list
                    // in the output.
                    VmlDrawingJsonWriter.WriteXml(writer, value.Header);
                }
            }

            // Every path that opened the object reaches this line, so each WriteStartObject in the
            // method has exactly one matching end.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes a property group as an object: Name under n_, Value under v:ext, then the
        /// Properties list under c_. An empty Properties list still yields "c_":[]. A null list
        /// drops the key completely. A consumer therefore sees two different forms for a group
        /// without properties.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlPropertyGroup value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Name != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
                }

                // The Value of a group shares the v:ext key with the Value of a single
                // VmlProperty. An object's keys alone do not say which of the two produced it.
                if (value.Value != null)
                {
                    writer.WritePropertyName(@"v:ext");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Value));
                }

                if (value.Properties != null)
                {
                    writer.WritePropertyName(@"c_");
                    // The list's elements are written in list order inside the array, each by the
                    // overload that matches the list's declared element type.
                    VmlDrawingJsonWriter.WriteList(writer, value.Properties);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// A leaf node with three scalars and no list: Key under n_, Value under v:ext and Unit
        /// under data. The data key also appears in ShapeDefinition, for Offset. Every value here
        /// is a string, so a numeric Unit or Value reaches the JSON as text, not as a number.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlProperty value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Key != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Key));
                }

                if (value.Value != null)
                {
                    writer.WritePropertyName(@"v:ext");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Value));
                }

                if (value.Unit != null)
                {
                    writer.WritePropertyName(@"data");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Unit));
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes Color under n_, Opacity under id, Style under coordsize, Weight under o:spt, Dash
        /// under path, and the Stops list last under c_. Property order always follows the order of
        /// the checks. For example, a fill with only Opacity and Stops set writes an object holding
        /// just id and then c_.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlFill value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Color != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Color));
                }

                if (value.Opacity != null)
                {
                    writer.WritePropertyName(@"id");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Opacity));
                }

                if (value.Style != null)
                {
                    writer.WritePropertyName(@"coordsize");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Style));
                }

                if (value.Weight != null)
                {
                    writer.WritePropertyName(@"o:spt");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Weight));
                }

                if (value.Dash != null)
                {
                    writer.WritePropertyName(@"path");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Dash));
                }

                // Stops is the only nested content of a fill. A fill whose Stops is null is always
                // a flat object of strings.
                if (value.Stops != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Stops);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Three string members are written under n_, gradientshapeok and o:connecttype. Enabled
        /// and Mode are strings, so a value such as true reaches the output as JSON text, not as a
        /// JSON boolean.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlLock value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Target != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Target));
                }

                if (value.Enabled != null)
                {
                    writer.WritePropertyName(@"gradientshapeok");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Enabled));
                }

                if (value.Mode != null)
                {
                    writer.WritePropertyName(@"o:connecttype");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Mode));
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Title goes under n_ and Segments under c_. When Segments is null the path writes at most
        /// a one-key object. When Segments is empty the path writes an empty array under c_.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlPath value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Title != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title));
                }

                if (value.Segments != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Segments);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Command becomes n_ and Data becomes eqn. Both are strings, so numeric segment data is
        /// written as text. The eqn key also appears in ShapeEntry, where it holds Hue.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlPathSegment value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Command != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Command));
                }

                if (value.Data != null)
                {
                    writer.WritePropertyName(@"eqn");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Data));
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// The flat node with the most members so far: fifteen string members, each guarded and
        /// written under its own key, from Id as n_ through Shadow as o:title. None of them is a
        /// list or a nested node, so the result never contains an inner object or array. An
        /// instance with every member null writes {}.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlShapeProperties value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Id != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Id));
                }

                if (value.Name != null)
                {
                    writer.WritePropertyName(@"color");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
                }

                if (value.Style != null)
                {
                    writer.WritePropertyName(@"opacity");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Style));
                }

                // Position, Left, Top, Width and Height are strings here, so coordinates and sizes
                // are copied into the JSON as converted text and no unit handling happens in this
                // method.
                if (value.Position != null)
                {
                    writer.WritePropertyName(@"color2");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Position));
                }

                if (value.Left != null)
                {
                    writer.WritePropertyName(@"o:opacity2");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Left));
                }

                if (value.Top != null)
                {
                    writer.WritePropertyName(@"recolor");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Top));
                }

                if (value.Width != null)
                {
                    writer.WritePropertyName(@"rotate");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Width));
                }

                if (value.Height != null)
                {
                    writer.WritePropertyName(@"angle");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Height));
                }

                if (value.Rotation != null)
                {
                    writer.WritePropertyName(@"colors");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Rotation));
                }

                if (value.Flip != null)
                {
                    writer.WritePropertyName(@"method");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Flip));
                }

                if (value.Visibility != null)
                {
                    writer.WritePropertyName(@"focusposition");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Visibility));
                }

                if (value.Margin != null)
                {
                    writer.WritePropertyName(@"focus");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Margin));
                }

                if (value.Padding != null)
                {
                    writer.WritePropertyName(@"type");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Padding));
                }

                // The keys o:relid and o:title also appear in VmlCommentInfo, ShapeProperties and
                // ShapeDefinition. Each overload has its own string literal, so changing a key
                // here leaves the others unchanged.
                if (value.Border != null)
                {
                    writer.WritePropertyName(@"o:relid");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Border));
                }

                if (value.Shadow != null)
                {
                    writer.WritePropertyName(@"o:title");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Shadow));
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Seven members, all strings despite names such as Fill, Stroke and Path. No nested object
        /// or array is ever written for this node. ShapeId goes under n_, and the rest go under
        /// weight, color, opacity, linestyle, joinstyle and dashstyle, in member order.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlShapeInfo value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.ShapeId != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.ShapeId));
                }

                if (value.ShapeType != null)
                {
                    writer.WritePropertyName(@"weight");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.ShapeType));
                }

                if (value.Style != null)
                {
                    writer.WritePropertyName(@"color");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Style));
                }

                // Fill, Stroke and Path are each written as one converted string value. If any of
                // them held structured data, it would have to be encoded inside that string by the
                // caller.
                if (value.Fill != null)
                {
                    writer.WritePropertyName(@"opacity");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Fill));
                }

                if (value.Stroke != null)
                {
                    writer.WritePropertyName(@"linestyle");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Stroke));
                }

                if (value.Path != null)
                {
                    writer.WritePropertyName(@"joinstyle");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Path));
                }

                if (value.Text != null)
                {
                    writer.WritePropertyName(@"dashstyle");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Anchor, Offset and Margin are written under n_, color and obscured. All three are
        /// strings and there is no list, so the object has at most three keys.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlAnchorInfo value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Anchor != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Anchor));
                }

                if (value.Offset != null)
                {
                    writer.WritePropertyName(@"color");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Offset));
                }

                if (value.Margin != null)
                {
                    writer.WritePropertyName(@"obscured");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Margin));
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Sheet, Row, Column and Address are written under n_, v:ext, rotation and text. Row and
        /// Column are strings, so a row index reaches the output as JSON text. For example, a Row
        /// holding 5 is written as a string value, not the number 5.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlCellReference value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Sheet != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Sheet));
                }

                if (value.Row != null)
                {
                    writer.WritePropertyName(@"v:ext");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Row));
                }

                if (value.Column != null)
                {
                    writer.WritePropertyName(@"rotation");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Column));
                }

                if (value.Address != null)
                {
                    writer.WritePropertyName(@"text");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Address));
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Name, Title and Description go under n_, style and inset, followed by the Items list
        /// under c_. The list is written last, so when it is present it always closes the object.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlRowGroup value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Name != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
                }

                if (value.Title != null)
                {
                    writer.WritePropertyName(@"style");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title));
                }

                if (value.Description != null)
                {
                    writer.WritePropertyName(@"inset");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Description));
                }

                if (value.Items != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Items);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// A two-member leaf with Key under n_ and Value under style. This is the element writer
        /// the VmlItemEntry list overload calls, once for each list entry.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlItemEntry value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Key != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Key));
                }

                if (value.Value != null)
                {
                    writer.WritePropertyName(@"style");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Value));
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Author, Body and Date go under n_, o:relid and o:title. Date is a plain string, so no
        /// date formatting or parsing happens here. Whatever text it holds is written after
        /// conversion.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlCommentInfo value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Author != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Author));
                }

                if (value.Body != null)
                {
                    writer.WritePropertyName(@"o:relid");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Body));
                }

                if (value.Date != null)
                {
                    writer.WritePropertyName(@"o:title");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Date));
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Name goes under n_, Caption under ObjectType, and Children under c_. JSON keys are
        /// case-sensitive, so the capitals in ObjectType must be matched exactly by anything
        /// reading this output.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlGroupInfo value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Name != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
                }

                if (value.Caption != null)
                {
                    writer.WritePropertyName(@"ObjectType");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
                }

                if (value.Children != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Children);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Label goes under n_ and Values under c_. With Label null and Values holding two items,
        /// the output is an object with only c_ and a two-element array.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlCellValues value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Label != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Label));
                }

                if (value.Values != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Values);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Category is written before Keywords, so whenever both are present n_ comes before c_ in
        /// this object.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlCategoryKeywords value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Category != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Category));
                }

                if (value.Keywords != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Keywords);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Header goes under n_ and Columns under c_. An empty Columns list still writes c_ with
        /// []. A null Columns list leaves c_ out.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlHeaderColumns value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Header != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Header));
                }

                if (value.Columns != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Columns);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Footer goes under n_ and the Rows list under c_. The array comes from the WriteList
        /// overload that matches the declared element type of Rows.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlFooterRows value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Footer != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Footer));
                }

                if (value.Rows != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Rows);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Prefix goes under n_ and Suffixes under c_. Both are guarded separately, so a node with
        /// only suffixes writes only the array key.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlPrefixSuffixes value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Prefix != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Prefix));
                }

                if (value.Suffixes != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Suffixes);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Formula goes under n_ as a converted string. No formula is evaluated or checked here.
        /// Arguments follow under c_, in list order.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlFormulaArguments value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Formula != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Formula));
                }

                if (value.Arguments != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Arguments);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Comment goes under n_ and Tags under c_. A null node still produces a JSON value, null,
        /// so an enclosing array keeps its element count.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlCommentTags value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Comment != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Comment));
                }

                if (value.Tags != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Tags);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Schema goes under n_ and Attributes under c_. The node-level null check runs before any
        /// output, so a null node never writes a partial object.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlSchemaAttributes value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Schema != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Schema));
                }

                if (value.Attributes != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Attributes);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Locale goes under n_ and Languages under c_. The list keeps its order, so the first
        /// language in memory is the first array element.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlLocaleLanguages value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Locale != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Locale));
                }

                if (value.Languages != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Languages);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Theme goes under n_ and Palette under c_. Palette entries are written in list order by
        /// the overload that matches their declared type.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlThemePalette value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Theme != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Theme));
                }

                if (value.Palette != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Palette);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Pattern goes under n_ and Matches under c_. The pattern is only copied out as converted
        /// text; no matching happens here.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlPatternMatches value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Pattern != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Pattern));
                }

                if (value.Matches != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Matches);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Label goes under n_ and Entries under c_. This is the same two-key layout as
        /// VmlCellValues, so the two types produce identically keyed objects.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlLabelEntries value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Label != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Label));
                }

                if (value.Entries != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Entries);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Source goes under n_ and Targets under c_. An empty Targets list gives "c_":[], which
        /// differs from the missing key produced by a null list.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlSourceTargets value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Source != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Source));
                }

                if (value.Targets != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Targets);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Path goes under n_ and Segments under c_. Only the Path string is written here; any
        /// segment detail comes from the list overload.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlPathSegments value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Path != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Path));
                }

                if (value.Segments != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Segments);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Title goes under n_ and Notes under c_. Both are optional: a node with neither set still
        /// writes an empty object, not null.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlTitleNotes value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Title != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title));
                }

                if (value.Notes != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Notes);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Version goes under n_ as text and Revisions under c_. A numeric-looking version string
        /// is not turned into a JSON number.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlVersionRevisions value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Version != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Version));
                }

                if (value.Revisions != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Revisions);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Reference goes under n_ and Aliases under c_. Duplicate aliases are written as they
        /// stand, since nothing here filters or sorts the list.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlReferenceAliases value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Reference != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Reference));
                }

                if (value.Aliases != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Aliases);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Identifier goes under n_ and Elements under c_. The element array is fully closed before
        /// this object's WriteEndObject runs.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlIdentifierElements value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Identifier != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Identifier));
                }

                if (value.Elements != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Elements);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Format goes under n_ as usual. Data is the one member in this node that is not written
        /// by an overload of this class; Newtonsoft's default serializer writes it instead.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlFormatData value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Format != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Format));
                }

                // The cast to object makes this a plain reference null test, skipping any ==
                // operator that the type of Data might overload.
                if ((object)value.Data != null)
                {
                    writer.WritePropertyName(@"c_");
                    // CreateDefault builds a new serializer on each call, using Newtonsoft's
                    // default settings and any global defaults configured for it. The shape
                    // written under c_ depends on the runtime type of Data, not on the fixed key
                    // layout used elsewhere in this class.
                    JsonSerializer.CreateDefault().Serialize(writer, value.Data);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Color goes under n_ and Shades under c_. Color is copied as converted text; no colour
        /// format is checked.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlColorShades value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Color != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Color));
                }

                if (value.Shades != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Shades);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Font goes under n_ and Faces under c_. Faces appear in list order, which is the order a
        /// sequential reader meets them.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlFontFaces value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Font != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Font));
                }

                if (value.Faces != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Faces);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Border goes under n_ and Sides under c_. Each side becomes one array element, and a null
        /// side becomes a JSON null in its slot.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlBorderSides value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Border != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Border));
                }

                if (value.Sides != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Sides);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Brush goes under n_ and the Stops list under c_. This mirrors the c_ array of VmlFill,
        /// but with a different scalar key layout.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlBrushStops value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Brush != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Brush));
                }

                if (value.Stops != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Stops);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Location goes under n_ and Points under c_. Points are written in stored order; no
        /// coordinates are parsed or normalised.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlLocationPoints value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Location != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Location));
                }

                if (value.Points != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Points);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Direction goes under n_ and Steps under c_. Like the other pair nodes, it writes the
        /// scalar first and the list second.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlDirectionSteps value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Direction != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Direction));
                }

                if (value.Steps != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Steps);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Weight goes under n_ here, while in VmlShapeInfo and ShapeDefinition the key weight is
        /// used for other members. Key names must be read per type.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlWeightFactors value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Weight != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Weight));
                }

                if (value.Factors != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Factors);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Encoding goes under n_. Payload is handed to the default Newtonsoft serializer rather
        /// than to a WriteList or WriteXml overload, so its JSON form follows its runtime type.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlEncodingPayload value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Encoding != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Encoding));
                }

                // The object cast forces a reference comparison with null, so an overloaded == on
                // the type of Payload cannot change whether c_ is written.
                if ((object)value.Payload != null)
                {
                    writer.WritePropertyName(@"c_");
                    // A new default serializer is created for this one value. Any converters or
                    // contract settings the caller used elsewhere apply only if they are part of
                    // Newtonsoft's global defaults.
                    JsonSerializer.CreateDefault().Serialize(writer, value.Payload);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Mode goes under n_ and Flags under c_. Flags is written as a list, not combined into one
        /// value.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlModeFlags value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Mode != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Mode));
                }

                if (value.Flags != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Flags);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Range goes under n_ as text and Cells under c_. No range parsing happens, so the range
        /// string is written exactly as converted.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlRangeCells value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Range != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Range));
                }

                if (value.Cells != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Cells);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Sequence goes under n_ and Frames under c_. Frame order in the array equals the list
        /// order.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlSequenceFrames value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Sequence != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Sequence));
                }

                if (value.Frames != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Frames);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Option goes under n_ and Choices under c_. A choice list with one entry still becomes a
        /// one-element array, not a bare value.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlOptionChoices value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Option != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Option));
                }

                if (value.Choices != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Choices);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Kind goes under n_ and Groups under c_. The groups are written recursively through the
        /// list overload that matches their declared type.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlKindGroups value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Kind != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Kind));
                }

                if (value.Groups != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Groups);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Name goes under n_ and Shapes under c_. The shape list may itself contain nodes with
        /// further lists, so output depth follows the depth of the in-memory tree.
        /// </summary>
        private static void WriteXml(JsonWriter writer, ShapeGroup value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Name != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
                }

                if (value.Shapes != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Shapes);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Name goes under n_ and the Values list under c_. Whether the items become strings or
        /// nested objects depends on the declared element type of Values.
        /// </summary>
        private static void WriteXml(JsonWriter writer, StringGroup value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Name != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
                }

                if (value.Values != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Values);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Same key layout as ShapeGroup: Name under n_, Shapes under c_. Objects from the two
        /// types cannot be told apart by their keys.
        /// </summary>
        private static void WriteXml(JsonWriter writer, ShapeCollection value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Name != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
                }

                if (value.Shapes != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Shapes);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Same key layout as StringGroup: Name under n_, Values under c_.
        /// </summary>
        private static void WriteXml(JsonWriter writer, StringCollection value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Name != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
                }

                if (value.Values != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Values);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Unlike most nodes, this one writes its list before its scalar. ShapeItems goes under c_
        /// first, then Identifier under n_. A sequential reader therefore meets all items before
        /// the identifier.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlDrawingPart2 value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.ShapeItems != null)
                {
                    writer.WritePropertyName(@"c_");
                    // Each shape item goes through the list overload that matches the declared
                    // element type of ShapeItems. The whole array finishes before the identifier
                    // key is written.
                    VmlDrawingJsonWriter.WriteList(writer, value.ShapeItems);
                }

                if (value.Identifier != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Identifier));
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// A flat node with twenty-eight string members and one list. Every string member is
        /// written under its own key, and the Items list sits in the middle of the sequence under
        /// c_. Tag is written last, under n_, so in this object n_ comes after all other keys.
        /// </summary>
        private static void WriteXml(JsonWriter writer, ShapeProperties value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.FontName != null)
                {
                    writer.WritePropertyName(@"gradientshapeok");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.FontName));
                }

                if (value.FontStyle != null)
                {
                    writer.WritePropertyName(@"o:connecttype");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.FontStyle));
                }

                // Left, Top, Width, Height and Rotation are strings, so positions and angles are
                // copied as converted text under color2, o:opacity2, recolor, rotate and angle.
                if (value.Left != null)
                {
                    writer.WritePropertyName(@"color2");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Left));
                }

                if (value.Top != null)
                {
                    writer.WritePropertyName(@"o:opacity2");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Top));
                }

                if (value.Width != null)
                {
                    writer.WritePropertyName(@"recolor");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Width));
                }

                if (value.Height != null)
                {
                    writer.WritePropertyName(@"rotate");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Height));
                }

                if (value.Rotation != null)
                {
                    writer.WritePropertyName(@"angle");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Rotation));
                }

                // Visible, Locked and Printable are strings here, not booleans. Each flag reaches
                // the JSON as text.
                if (value.Visible != null)
                {
                    writer.WritePropertyName(@"colors");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Visible));
                }

                if (value.Locked != null)
                {
                    writer.WritePropertyName(@"method");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Locked));
                }

                if (value.Printable != null)
                {
                    writer.WritePropertyName(@"focusposition");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Printable));
                }

                // ZIndex is a string, so a stacking order such as 3 is written as text under
                // focus, not as a JSON number.
                if (value.ZIndex != null)
                {
                    writer.WritePropertyName(@"focus");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.ZIndex));
                }

                if (value.AltText != null)
                {
                    writer.WritePropertyName(@"type");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.AltText));
                }

                if (value.Fill != null)
                {
                    writer.WritePropertyName(@"weight");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Fill));
                }

                if (value.Stroke != null)
                {
                    writer.WritePropertyName(@"linestyle");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Stroke));
                }

                if (value.Shadow != null)
                {
                    writer.WritePropertyName(@"joinstyle");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Shadow));
                }

                if (value.Glow != null)
                {
                    writer.WritePropertyName(@"dashstyle");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Glow));
                }

                if (value.Anchor != null)
                {
                    writer.WritePropertyName(@"obscured");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Anchor));
                }

                if (value.Crop != null)
                {
                    writer.WritePropertyName(@"v:ext");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Crop));
                }

                if (value.Wrap != null)
                {
                    writer.WritePropertyName(@"rotation");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Wrap));
                }

                if (value.Scroll != null)
                {
                    writer.WritePropertyName(@"text");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Scroll));
                }

                if (value.Spin != null)
                {
                    writer.WritePropertyName(@"style");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Spin));
                }

                if (value.Dropdown != null)
                {
                    writer.WritePropertyName(@"inset");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Dropdown));
                }

                if (value.Placement != null)
                {
                    writer.WritePropertyName(@"ObjectType");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Placement));
                }

                if (value.Text != null)
                {
                    writer.WritePropertyName(@"color");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
                }

                // Items is the only non-string member. It comes after Text and before Color, so
                // the c_ array appears between the color and opacity keys.
                if (value.Items != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Items);
                }

                if (value.Color != null)
                {
                    writer.WritePropertyName(@"opacity");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Color));
                }

                if (value.Mode != null)
                {
                    writer.WritePropertyName(@"o:relid");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Mode));
                }

                if (value.Source != null)
                {
                    writer.WritePropertyName(@"o:title");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Source));
                }

                // n_ is written last in this node, unlike the pair nodes where it comes first. A
                // consumer that relies on property position must allow for that.
                if (value.Tag != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Tag));
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Eleven string members followed by the Pages list under c_. Title goes under n_ and the
        /// others under id, type, style, fillcolor, filled, strokecolor, strokeweight, stroked,
        /// o:insetmode and o:spid. With every member null, the result is {}.
        /// </summary>
        private static void WriteXml(JsonWriter writer, DocumentInfo value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Title != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title));
                }

                if (value.Subtitle != null)
                {
                    writer.WritePropertyName(@"id");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Subtitle));
                }

                if (value.Author != null)
                {
                    writer.WritePropertyName(@"type");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Author));
                }

                if (value.Comments != null)
                {
                    writer.WritePropertyName(@"style");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Comments));
                }

                if (value.Keywords != null)
                {
                    writer.WritePropertyName(@"fillcolor");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Keywords));
                }

                if (value.Category != null)
                {
                    writer.WritePropertyName(@"filled");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Category));
                }

                if (value.Company != null)
                {
                    writer.WritePropertyName(@"strokecolor");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Company));
                }

                if (value.Manager != null)
                {
                    writer.WritePropertyName(@"strokeweight");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Manager));
                }

                // Created and Modified are strings, so timestamps are written as text exactly as
                // held after conversion. No date format is applied here.
                if (value.Created != null)
                {
                    writer.WritePropertyName(@"stroked");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Created));
                }

                if (value.Modified != null)
                {
                    writer.WritePropertyName(@"o:insetmode");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Modified));
                }

                if (value.Revision != null)
                {
                    writer.WritePropertyName(@"o:spid");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Revision));
                }

                // Pages comes after all scalar keys, so in this node the c_ array is always the
                // last property present.
                if (value.Pages != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Pages);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Thirteen string members, then the ShapeDefinitions list under c_, then Alias under id
        /// and Description under n_. The keys style, fillcolor, filled, strokecolor, strokeweight,
        /// stroked, o:insetmode and o:spid appear in the same order as in DocumentInfo, but other
        /// members supply them.
        /// </summary>
        private static void WriteXml(JsonWriter writer, ShapeOptions value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.FillColor != null)
                {
                    writer.WritePropertyName(@"v:ext");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.FillColor));
                }

                if (value.LineWeight != null)
                {
                    writer.WritePropertyName(@"coordsize");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.LineWeight));
                }

                if (value.LineColor != null)
                {
                    writer.WritePropertyName(@"o:spt");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.LineColor));
                }

                if (value.LineStyle != null)
                {
                    writer.WritePropertyName(@"path");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.LineStyle));
                }

                if (value.Title != null)
                {
                    writer.WritePropertyName(@"type");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title));
                }

                if (value.Subtitle != null)
                {
                    writer.WritePropertyName(@"style");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Subtitle));
                }

                if (value.Author != null)
                {
                    writer.WritePropertyName(@"fillcolor");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Author));
                }

                if (value.Comments != null)
                {
                    writer.WritePropertyName(@"filled");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Comments));
                }

                if (value.Keywords != null)
                {
                    writer.WritePropertyName(@"strokecolor");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Keywords));
                }

                if (value.Category != null)
                {
                    writer.WritePropertyName(@"strokeweight");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Category));
                }

                if (value.Company != null)
                {
                    writer.WritePropertyName(@"stroked");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Company));
                }

                if (value.Manager != null)
                {
                    writer.WritePropertyName(@"o:insetmode");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Manager));
                }

                if (value.Created != null)
                {
                    writer.WritePropertyName(@"o:spid");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Created));
                }

                // ShapeDefinitions is written in the middle of the object. Each element is a large
                // ShapeDefinition object when the list's element type is ShapeDefinition, since
                // that overload exists for it.
                if (value.ShapeDefinitions != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.ShapeDefinitions);
                }

                if (value.Alias != null)
                {
                    writer.WritePropertyName(@"id");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Alias));
                }

                // Description is the last member, so n_ closes this object whenever Description is
                // set.
                if (value.Description != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Description));
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Hue goes under eqn and Saturation under style, then the Shapes list under c_, then Label
        /// under n_. This is the element writer used by the ShapeEntry list overload.
        /// </summary>
        private static void WriteXml(JsonWriter writer, ShapeEntry value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Hue != null)
                {
                    writer.WritePropertyName(@"eqn");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Hue));
                }

                if (value.Saturation != null)
                {
                    writer.WritePropertyName(@"style");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Saturation));
                }

                // The Shapes array sits between the two scalar groups, so an entry with every
                // member set writes eqn, style, c_ and n_, in that order.
                if (value.Shapes != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Shapes);
                }

                if (value.Label != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Label));
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// The node with the most members: twenty-nine string members and one list, ShapeEntries,
        /// under c_. Every string member is guarded and written under its own key, from Offset as
        /// data through Info as v:ext. ShapeEntry elements can in turn hold lists, so this node can
        /// contain several levels of nesting.
        /// </summary>
        private static void WriteXml(JsonWriter writer, ShapeDefinition value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Offset != null)
                {
                    writer.WritePropertyName(@"data");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Offset));
                }

                if (value.Horizontal != null)
                {
                    writer.WritePropertyName(@"gradientshapeok");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Horizontal));
                }

                if (value.Vertical != null)
                {
                    writer.WritePropertyName(@"o:connecttype");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Vertical));
                }

                if (value.Opacity != null)
                {
                    writer.WritePropertyName(@"color2");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Opacity));
                }

                if (value.Spread != null)
                {
                    writer.WritePropertyName(@"o:opacity2");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Spread));
                }

                if (value.Radius != null)
                {
                    writer.WritePropertyName(@"recolor");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Radius));
                }

                if (value.Distance != null)
                {
                    writer.WritePropertyName(@"rotate");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Distance));
                }

                // Angle, Size, Scale and Skew are strings, so geometric values are written as
                // converted text with no numeric parsing or rounding.
                if (value.Angle != null)
                {
                    writer.WritePropertyName(@"angle");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Angle));
                }

                if (value.Size != null)
                {
                    writer.WritePropertyName(@"colors");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Size));
                }

                if (value.Scale != null)
                {
                    writer.WritePropertyName(@"method");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Scale));
                }

                if (value.Skew != null)
                {
                    writer.WritePropertyName(@"focusposition");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Skew));
                }

                if (value.Tint != null)
                {
                    writer.WritePropertyName(@"focus");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Tint));
                }

                if (value.Shade != null)
                {
                    writer.WritePropertyName(@"type");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Shade));
                }

                if (value.Rotation != null)
                {
                    writer.WritePropertyName(@"weight");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Rotation));
                }

                if (value.Alignment != null)
                {
                    writer.WritePropertyName(@"linestyle");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Alignment));
                }

                if (value.Inset != null)
                {
                    writer.WritePropertyName(@"joinstyle");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Inset));
                }

                if (value.Margin != null)
                {
                    writer.WritePropertyName(@"dashStyle");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Margin));
                }

                if (value.Padding != null)
                {
                    writer.WritePropertyName(@"obscured");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Padding));
                }

                if (value.Border != null)
                {
                    writer.WritePropertyName(@"rotation");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Border));
                }

                if (value.BorderRadius != null)
                {
                    writer.WritePropertyName(@"text");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.BorderRadius));
                }

                if (value.Weight != null)
                {
                    writer.WritePropertyName(@"style");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Weight));
                }

                if (value.Dash != null)
                {
                    writer.WritePropertyName(@"inset");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Dash));
                }

                if (value.Caps != null)
                {
                    writer.WritePropertyName(@"ObjectType");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caps));
                }

                if (value.Text != null)
                {
                    writer.WritePropertyName(@"color");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
                }

                // ShapeEntries comes after Text and before Caption. Its array appears between the
                // color and opacity keys, as Items does in ShapeProperties.
                if (value.ShapeEntries != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.ShapeEntries);
                }

                if (value.Caption != null)
                {
                    writer.WritePropertyName(@"opacity");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
                }

                if (value.Tooltip != null)
                {
                    writer.WritePropertyName(@"o:relid");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Tooltip));
                }

                if (value.Help != null)
                {
                    writer.WritePropertyName(@"o:title");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Help));
                }

                // Note goes under n_ second to last and Info under v:ext last, so these two keys
                // close the object when they are set.
                if (value.Note != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Note));
                }

                if (value.Info != null)
                {
                    writer.WritePropertyName(@"v:ext");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Info));
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Left, Top, Right and Bottom go under n_, Id, Type and Target. All four are strings, so
        /// bounds are written as text. This is the element writer for the VmlBounds list overload.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlBounds value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Left != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Left));
                }

                if (value.Top != null)
                {
                    writer.WritePropertyName(@"Id");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Top));
                }

                if (value.Right != null)
                {
                    writer.WritePropertyName(@"Type");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Right));
                }

                if (value.Bottom != null)
                {
                    writer.WritePropertyName(@"Target");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Bottom));
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Title goes under n_, Description under xmlns, and the Rectangles list under c_. The key
        /// xmlns is written only by this overload.
        /// </summary>
        private static void WriteXml(JsonWriter writer, VmlHeader value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            {
                if (value.Title != null)
                {
                    writer.WritePropertyName(@"n_");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title));
                }

                if (value.Description != null)
                {
                    writer.WritePropertyName(@"xmlns");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Description));
                }

                if (value.Rectangles != null)
                {
                    writer.WritePropertyName(@"c_");
                    VmlDrawingJsonWriter.WriteList(writer, value.Rectangles);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Wraps a list of shape options in a JSON array and writes each element as a full object
        /// through the ShapeOptions overload. A null list becomes null and an empty list becomes
        /// [].
        /// </summary>
        private static void WriteList(JsonWriter writer, IReadOnlyList<ShapeOptions> list)
        {
            if (list == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            {
                // Elements are written in list order. The JsonWriter inserts the separators
                // between array values, so no comma handling is needed here.
                foreach (var item in list)
                {
                    VmlDrawingJsonWriter.WriteXml(writer, item);
                }
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Writes each VmlProperty as its own object inside the array. A null element becomes null
        /// in its slot, so the array length always equals the list count.
        /// </summary>
        private static void WriteList(JsonWriter writer, IReadOnlyList<VmlProperty> list)
        {
            if (list == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            {
                foreach (var item in list)
                {
                    VmlDrawingJsonWriter.WriteXml(writer, item);
                }
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Writes each ShapeProperties element as a flat object through its overload. For large
        /// lists the output grows with the number of members set on each element, not with the list
        /// count alone.
        /// </summary>
        private static void WriteList(JsonWriter writer, IReadOnlyList<ShapeProperties> list)
        {
            if (list == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            {
                foreach (var item in list)
                {
                    VmlDrawingJsonWriter.WriteXml(writer, item);
                }
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Writes each path segment as a small object with at most the n_ and eqn keys. An empty
        /// list becomes [].
        /// </summary>
        private static void WriteList(JsonWriter writer, IReadOnlyList<VmlPathSegment> list)
        {
            if (list == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            {
                foreach (var item in list)
                {
                    VmlDrawingJsonWriter.WriteXml(writer, item);
                }
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Writes each item entry as an object with at most n_ and style. The order of entries in
        /// memory is kept.
        /// </summary>
        private static void WriteList(JsonWriter writer, IReadOnlyList<VmlItemEntry> list)
        {
            if (list == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            {
                foreach (var item in list)
                {
                    VmlDrawingJsonWriter.WriteXml(writer, item);
                }
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Writes each VmlDrawingPart2 element through its overload, so every element puts its c_
        /// array before its n_ key.
        /// </summary>
        private static void WriteList(JsonWriter writer, IReadOnlyList<VmlDrawingPart2> list)
        {
            if (list == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            {
                foreach (var item in list)
                {
                    VmlDrawingJsonWriter.WriteXml(writer, item);
                }
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Unlike the other list overloads, items are not nodes: each string goes straight through
        /// ConvertBack and is written as one array value, with no object around it.
        /// </summary>
        private static void WriteList(JsonWriter writer, IReadOnlyList<string> list)
        {
            if (list == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            {
                foreach (var item in list)
                {
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(item));
                }
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Each element goes through WriteValue, so one array can mix numbers, strings and nulls
        /// depending on which member each item has set.
        /// </summary>
        private static void WriteList(JsonWriter writer, IReadOnlyList<IntegerValue> list)
        {
            if (list == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            {
                foreach (var item in list)
                {
                    VmlDrawingJsonWriter.WriteValue(writer, item);
                }
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Each element goes through the JsonShapeItem WriteValue, whose elements can be text, a
        /// number, a serialized object or null, so the resulting array may hold mixed JSON types.
        /// </summary>
        private static void WriteList(JsonWriter writer, IReadOnlyList<JsonShapeItem> list)
        {
            if (list == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            {
                foreach (var item in list)
                {
                    VmlDrawingJsonWriter.WriteValue(writer, item);
                }
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Writes each ShapeEntry as an object. Each entry's own Shapes list is written inside it,
        /// so this array can hold nested arrays.
        /// </summary>
        private static void WriteList(JsonWriter writer, IReadOnlyList<ShapeEntry> list)
        {
            if (list == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            {
                foreach (var item in list)
                {
                    VmlDrawingJsonWriter.WriteXml(writer, item);
                }
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Writes each ShapeDefinition as its large flat object with its ShapeEntries array. This
        /// is the path that ShapeOptions uses for its c_ list when that list's element type
        /// matches.
        /// </summary>
        private static void WriteList(JsonWriter writer, IReadOnlyList<ShapeDefinition> list)
        {
            if (list == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            {
                foreach (var item in list)
                {
                    VmlDrawingJsonWriter.WriteXml(writer, item);
                }
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Writes each bounds element as an object with keys among n_, Id, Type and Target.
        /// </summary>
        private static void WriteList(JsonWriter writer, IReadOnlyList<VmlBounds> list)
        {
            if (list == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            {
                foreach (var item in list)
                {
                    VmlDrawingJsonWriter.WriteXml(writer, item);
                }
            }

            writer.WriteEndArray();
        }

        /// <summary>
        /// Picks exactly one form for the value: the long if present, otherwise the converted text,
        /// otherwise null. For example, LongValue 42 with TextValue also set writes 42 and ignores
        /// the text. No LongValue and TextValue set writes the text. Neither set writes null, so an
        /// array slot is never dropped.
        /// </summary>
        private static void WriteValue(JsonWriter writer, IntegerValue value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            if (value.LongValue.HasValue)
            {
                // HasValue was just checked, so the nullable long always holds a number here and
                // is written as a JSON number, never as null.
                writer.WriteValue(value.LongValue);
                return;
            }

            if (value.TextValue != null)
            {
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.TextValue));
                return;
            }

            // Reached when the item is non-null but holds neither a number nor text. Writing null
            // keeps the array position filled instead of skipping it.
            writer.WriteNull();
        }

        /// <summary>
        /// Picks the first form that is present, in this order: converted text, then the long, then
        /// Data through the default serializer, then null. The priority is the reverse of
        /// IntegerValue's. An item with TextValue set and LongValue 7 writes the text, not 7.
        /// </summary>
        private static void WriteValue(JsonWriter writer, JsonShapeItem value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            if (value.TextValue != null)
            {
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.TextValue));
                return;
            }

            if (value.LongValue.HasValue)
            {
                // The nullable long is known to hold a value here, so the output is a JSON number.
                writer.WriteValue(value.LongValue);
                return;
            }

            // The cast to object makes this a plain reference check, so an overloaded == on the
            // type of Data cannot turn a real value into null.
            if ((object)value.Data != null)
            {
                // A fresh default Newtonsoft serializer writes Data in place as one array value.
                // Its JSON form depends on the runtime type of Data, and it may be an object, an
                // array or a scalar.
                JsonSerializer.CreateDefault().Serialize(writer, value.Data);
                return;
            }

            // Reached only when all three members are empty. The item still occupies its array
            // slot, as a JSON null.
            writer.WriteNull();
        }
    }
}
#pragma warning restore
