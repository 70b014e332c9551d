/*
 * Turns an in-memory worksheet style model into JSON by writing to a caller's Newtonsoft.Json
 * JsonWriter, with static methods that each handle one model type. Three kinds of writer recur.
 * Object writers open an object and emit each member under a fixed key, in a fixed order, only
 * when it is non-null or has a value. Choice writers emit a single scalar, object or array from
 * the first populated alternative, or else null. List writers wrap an element writer in an array.
 * Output starts at WriteWorksheetStyleSet or WriteCellStyle, and template layouts lead back into
 * WriteCellStyle, so nesting depth follows the data.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// The class has no fields and every member is static, so nothing carries over from one call to
    /// the next. All state lives in the JsonWriter passed in, including its current nesting
    /// position. Each method must leave that position balanced, closing every object or array it
    /// opens before it returns.
    /// </summary>
    internal class StyleJsonWriter
    {
        /// <summary>
        /// Public entry point for a worksheet's style data. A null holder is written as a JSON null
        /// literal rather than skipped, so the writer must already be where a value is allowed,
        /// after a property name or inside an array. A non-null holder always produces an object:
        /// {} when Styles is null, otherwise a single lossless member whose content comes from
        /// WriteStyleSet.
        /// </summary>
        public static void WriteWorksheetStyleSet(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.StyleSheetHolder value)
        {
            // This null branch opens every writer in the class. A null model object becomes a JSON
            // null token rather than nothing, so a caller that has just written a property name
            // still gets a value after it and the JSON stays a sequence of name and value pairs.
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            // Object writers open the object before testing any member, so a holder with nothing
            // set still yields a valid empty object. The matching WriteEndObject at the end runs
            // on every non-null path, which keeps the writer's nesting balanced for the caller
            // that continues writing after this returns.
            writer.WriteStartObject();
            if (value.Styles != null)
            {
                // lossless is the only key this level can carry; with Styles null the result is an
                // empty object, not an object holding lossless: null.
                writer.WritePropertyName("lossless");
                StyleJsonWriter.WriteStyleSet(writer, value.Styles);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes the style-set object. Its only possible key is defaultStyle. The value under it
        /// comes from WriteFormatSettings, which can write a full cell-style object, a bare boolean
        /// or null, depending on which member of FormatSettings is populated. A reader of this
        /// output has to accept all three forms under the same key.
        /// </summary>
        private static void WriteStyleSet(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.StyleSet value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Format != null)
            {
                writer.WritePropertyName("defaultStyle");
                WriteFormatSettings(writer, value.Format);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Serializes one cell style. It is reached from WriteFormatSettings and again from
        /// WriteCellStyleInfo inside template layouts, so it can run recursively. Each member is
        /// tested on its own and written only when non-null or when it has a value; an entirely
        /// empty CellFormat gives {}. Keys follow the fixed order of the checks below, and a
        /// missing key means the member was unset. The key on each line is a string literal that
        /// does not follow the member name, so mappings have to be read line by line.
        /// </summary>
        public static void WriteCellStyle(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Font is written under backColor through WriteStyleDefinitionEntry. That writer emits
            // a plain string when the entry has a Key and a fill object from WriteFill otherwise,
            // so backColor may hold either a string or an object.
            if (value.Font != null)
            {
                writer.WritePropertyName("backColor");
                WriteStyleDefinitionEntry(writer, value.Font);
            }

            // Reference members such as NumberFormat are passed straight to WriteValue and appear
            // as JSON scalars under the literal key on the next line, here foreColor. No
            // conversion or trimming happens, so an empty string is written as an empty string
            // rather than omitted.
            if (value.NumberFormat != null)
            {
                writer.WritePropertyName("foreColor");
                writer.WriteValue(value.NumberFormat);
            }

            // Enum-backed members go through ConvertBack on the shared ValueConverter instance
            // built for that enum type, and whatever it returns is written. HasValue is checked
            // first, so from these call sites ConvertBack only receives populated nullables. The
            // same pattern is used for vAlign, textDecoration, and the enum keys in
            // WriteDropDownOption and WriteItemLayout.
            if (value.HorizontalAlignment.HasValue)
            {
                writer.WritePropertyName("hAlign");
                writer.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2?, NullableEnumConverter<
                    GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2>>.Instance.ConvertBack(value.HorizontalAlignment));
            }

            if (value.VerticalAlignment.HasValue)
            {
                writer.WritePropertyName("vAlign");
                writer.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2?, NullableEnumConverter<
                    GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2>>.Instance.ConvertBack(value.VerticalAlignment));
            }

            // Fill is converted by the FontConverter-based instance and the returned value is
            // written under font. WriteLabelOptions uses the same conversion for its own font key,
            // so the two outputs agree for equal input.
            if (value.Fill != null)
            {
                writer.WritePropertyName("font");
                writer.WriteValue(ValueConverter<string, GrapeCity.Documents.Excel.AutoIo.Styles.FontKey, FontConverter>.Instance.ConvertBack(value.Fill));
            }

            if (value.Hyperlink != null)
            {
                writer.WritePropertyName("themeFont");
                writer.WriteValue(value.Hyperlink);
            }

            // Borders is written under formatter through WriteStyleEntry. formatter therefore
            // holds either a key string or a StyleRecord object with culture and type names, never
            // both.
            if (value.Borders != null)
            {
                writer.WritePropertyName("formatter");
                WriteStyleEntry(writer, value.Borders);
            }

            // Each border member goes through WriteBorderLine and becomes an object with optional
            // color and style. Keys are assigned per check: LeftBorder to borderLeft, RightBorder
            // to borderTop, TopBorder to borderRight, BottomBorder to borderBottom, DiagonalBorder
            // to diagonalUp and DiagonalUpBorder to diagonalDown. Changing one member's key means
            // editing only its WritePropertyName line.
            if (value.LeftBorder != null)
            {
                writer.WritePropertyName("borderLeft");
                WriteBorderLine(writer, value.LeftBorder);
            }

            if (value.RightBorder != null)
            {
                writer.WritePropertyName("borderTop");
                WriteBorderLine(writer, value.RightBorder);
            }

            if (value.TopBorder != null)
            {
                writer.WritePropertyName("borderRight");
                WriteBorderLine(writer, value.TopBorder);
            }

            if (value.BottomBorder != null)
            {
                writer.WritePropertyName("borderBottom");
                WriteBorderLine(writer, value.BottomBorder);
            }

            if (value.DiagonalBorder != null)
            {
                writer.WritePropertyName("diagonalUp");
                WriteBorderLine(writer, value.DiagonalBorder);
            }

            if (value.DiagonalUpBorder != null)
            {
                writer.WritePropertyName("diagonalDown");
                WriteBorderLine(writer, value.DiagonalUpBorder);
            }

            // From here most boolean and numeric flags are written as JSON scalars. As elsewhere,
            // the output carries the key string on each line, not the member name. Wrap goes out
            // as locked, Rotation as textIndent, ShrinkToFit as hidden, Locked as wordWrap, Italic
            // as showEllipsis, Strikethrough as shrinkToFit and Superscript as isVerticalText.
            if (value.Wrap.HasValue)
            {
                writer.WritePropertyName("locked");
                writer.WriteValue(value.Wrap);
            }

            if (value.Rotation.HasValue)
            {
                writer.WritePropertyName("textIndent");
                writer.WriteValue(value.Rotation);
            }

            if (value.ShrinkToFit.HasValue)
            {
                writer.WritePropertyName("hidden");
                writer.WriteValue(value.ShrinkToFit);
            }

            if (value.Locked.HasValue)
            {
                writer.WritePropertyName("wordWrap");
                writer.WriteValue(value.Locked);
            }

            if (value.Italic.HasValue)
            {
                writer.WritePropertyName("showEllipsis");
                writer.WriteValue(value.Italic);
            }

            if (value.Strikethrough.HasValue)
            {
                writer.WritePropertyName("shrinkToFit");
                writer.WriteValue(value.Strikethrough);
            }

            if (value.Superscript.HasValue)
            {
                writer.WritePropertyName("isVerticalText");
                writer.WriteValue(value.Superscript);
            }

            // Comment becomes backgroundImage and Indent becomes backgroundImageLayout. Both are
            // written as given, so a numeric Indent appears as a JSON number.
            if (value.Comment != null)
            {
                writer.WritePropertyName("backgroundImage");
                writer.WriteValue(value.Comment);
            }

            if (value.Indent.HasValue)
            {
                writer.WritePropertyName("backgroundImageLayout");
                writer.WriteValue(value.Indent);
            }

            // Color expands into the cellType object from WriteCellTypeOptions, the widest branch
            // of the tree. Its layout member reaches WriteTemplateLayout and, through
            // cellStyleList, leads back into WriteCellStyle. A cell style can therefore contain
            // nested cell styles to whatever depth the data holds.
            if (value.Color != null)
            {
                writer.WritePropertyName("cellType");
                WriteCellTypeOptions(writer, value.Color);
            }

            // Visible becomes tabStop, Formula becomes name and Hint becomes parentName, all plain
            // scalars.
            if (value.Visible.HasValue)
            {
                writer.WritePropertyName("tabStop");
                writer.WriteValue(value.Visible);
            }

            if (value.Formula != null)
            {
                writer.WritePropertyName("name");
                writer.WriteValue(value.Formula);
            }

            if (value.Hint != null)
            {
                writer.WritePropertyName("parentName");
                writer.WriteValue(value.Hint);
            }

            if (value.Underline.HasValue)
            {
                writer.WritePropertyName("textDecoration");
                writer.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.TextDecoration?, NullableEnumConverter<
                    GrapeCity.Documents.Excel.AutoIo.Styles.TextDecoration>>.Instance.ConvertBack(value.Underline));
            }

            // Gradient becomes the decoration object, which holds an optional cornerFold object
            // and an optional icons array, both built by WriteIconOptions.
            if (value.Gradient != null)
            {
                writer.WritePropertyName("decoration");
                WriteIconOptions(writer, value.Gradient);
            }

            // The member is tested before the list writer runs, so a null Runs leaves out
            // cellButtons entirely instead of writing cellButtons: null. An empty list still
            // produces cellButtons: []. The same holds for dropDowns below and for every
            // list-valued key in the class.
            if (value.Runs != null)
            {
                writer.WritePropertyName("cellButtons");
                WriteButtonOptionsList(writer, value.Runs);
            }

            if (value.Conditions != null)
            {
                writer.WritePropertyName("dropDowns");
                WriteCommandOptionsList(writer, value.Conditions);
            }

            // ColumnWidth becomes imeMode, Tag becomes watermark and Label becomes cellPadding.
            // All three are written as given, with no conversion.
            if (value.ColumnWidth.HasValue)
            {
                writer.WritePropertyName("imeMode");
                writer.WriteValue(value.ColumnWidth);
            }

            if (value.Tag != null)
            {
                writer.WritePropertyName("watermark");
                writer.WriteValue(value.Tag);
            }

            if (value.Label != null)
            {
                writer.WritePropertyName("cellPadding");
                writer.WriteValue(value.Label);
            }

            // TextEffect becomes the labelOptions object through the public WriteLabelOptions.
            // Merged and Height then become quotePrefix and textOrientation.
            if (value.TextEffect != null)
            {
                writer.WritePropertyName("labelOptions");
                WriteLabelOptions(writer, value.TextEffect);
            }

            if (value.Merged.HasValue)
            {
                writer.WritePropertyName("quotePrefix");
                writer.WriteValue(value.Merged);
            }

            if (value.Height.HasValue)
            {
                writer.WritePropertyName("textOrientation");
                writer.WriteValue(value.Height);
            }

            // The six apply flags come from AllowBlank, Printable, Embossed, Outlined, Shadowed
            // and Kerning, in that order. Each flag is written only when it has a value, so false
            // is written but an unset flag is not.
            if (value.AllowBlank.HasValue)
            {
                writer.WritePropertyName("applyFont");
                writer.WriteValue(value.AllowBlank);
            }

            if (value.Printable.HasValue)
            {
                writer.WritePropertyName("applyFill");
                writer.WriteValue(value.Printable);
            }

            if (value.Embossed.HasValue)
            {
                writer.WritePropertyName("applyAlignment");
                writer.WriteValue(value.Embossed);
            }

            if (value.Outlined.HasValue)
            {
                writer.WritePropertyName("applyBorder");
                writer.WriteValue(value.Outlined);
            }

            if (value.Shadowed.HasValue)
            {
                writer.WritePropertyName("applyProtection");
                writer.WriteValue(value.Shadowed);
            }

            if (value.Kerning.HasValue)
            {
                writer.WritePropertyName("applyNumberFormat");
                writer.WriteValue(value.Kerning);
            }

            // This closes the object opened above. Any new member has to be added before this
            // line, or its property would land in the caller's scope.
            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a two-key object: Name under formatCached and Value under customerCultureName.
        /// Each key is left out when its member is null, so a pair with both members null gives {}.
        /// </summary>
        private static void WriteNameValuePair(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.NameValuePair value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Name != null)
            {
                writer.WritePropertyName("formatCached");
                writer.WriteValue(value.Name);
            }

            if (value.Value != null)
            {
                writer.WritePropertyName("customerCultureName");
                writer.WriteValue(value.Value);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a culture-format object with the fixed keys formatCached, cultureName and
        /// typeName, taken from Name, Type and Version. It then appends whatever Extra holds.
        /// WriteStyleRecord writes the same members in a different key order, so textual output
        /// differs even for equal data.
        /// </summary>
        private static void WriteExtendedStyleData(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.ExtendedStyleData value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Name != null)
            {
                writer.WritePropertyName("formatCached");
                writer.WriteValue(value.Name);
            }

            if (value.Type != null)
            {
                writer.WritePropertyName("cultureName");
                writer.WriteValue(value.Type);
            }

            if (value.Version != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Version);
            }

            // Extra is a JObject of further members. Each property is written under its own name,
            // after the fixed keys and in the JObject's stored order, and its value is copied
            // token by token with WriteTo. The names are written as stored, with no comparison
            // against the keys written above.
            if (value.Extra != null)
            {
                foreach (Newtonsoft.Json.Linq.JProperty property in value.Extra.Properties())
                {
                    writer.WritePropertyName(property.Name);
                    property.Value.WriteTo(writer);
                }
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Reached from WriteStyleEntry when an entry has no Key. It writes the same fields as
        /// WriteExtendedStyleData, but starts with customerCultureName and ends with formatCached,
        /// then adds the Extra properties. The JSON members are equal for equal data, but the key
        /// order is not.
        /// </summary>
        private static void WriteStyleRecord(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.StyleRecord value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Value != null)
            {
                writer.WritePropertyName("customerCultureName");
                writer.WriteValue(value.Value);
            }

            if (value.Type != null)
            {
                writer.WritePropertyName("cultureName");
                writer.WriteValue(value.Type);
            }

            if (value.Version != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Version);
            }

            if (value.Name != null)
            {
                writer.WritePropertyName("formatCached");
                writer.WriteValue(value.Name);
            }

            // As in WriteExtendedStyleData, Extra's properties follow the fixed keys unchanged.
            // They have to be written while the object is still open, which is why this loop comes
            // before WriteEndObject.
            if (value.Extra != null)
            {
                foreach (Newtonsoft.Json.Linq.JProperty property in value.Extra.Properties())
                {
                    writer.WritePropertyName(property.Name);
                    property.Value.WriteTo(writer);
                }
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a border line object: Text under color and Index under style. Either may be
        /// missing. A border with only Index=2 yields {"style":2}, and one with neither yields {},
        /// which is distinct from the border key being absent altogether.
        /// </summary>
        private static void WriteBorderLine(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.IndexedValue value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Text != null)
            {
                writer.WritePropertyName("color");
                writer.WriteValue(value.Text);
            }

            if (value.Index.HasValue)
            {
                writer.WritePropertyName("style");
                writer.WriteValue(value.Index);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Public writer for label options. Level goes out as alignment. Decoration goes out as
        /// visibility through WriteIntegerValue, giving a number when LongValue is set and a string
        /// otherwise. Fill goes out as font through the FontConverter instance, Name as foreColor
        /// and Description as margin. Only populated members appear.
        /// </summary>
        public static void WriteLabelOptions(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.NamedEffect value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Level.HasValue)
            {
                writer.WritePropertyName("alignment");
                writer.WriteValue(value.Level);
            }

            if (value.Decoration != null)
            {
                writer.WritePropertyName("visibility");
                WriteIntegerValue(writer, value.Decoration);
            }

            if (value.Fill != null)
            {
                writer.WritePropertyName("font");
                writer.WriteValue(ValueConverter<string, GrapeCity.Documents.Excel.AutoIo.Styles.FontKey, FontConverter>.Instance.ConvertBack(value.Fill));
            }

            if (value.Name != null)
            {
                writer.WritePropertyName("foreColor");
                writer.WriteValue(value.Name);
            }

            if (value.Description != null)
            {
                writer.WritePropertyName("margin");
                writer.WriteValue(value.Description);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a fill object for WriteStyleDefinitionEntry. Title and Source give patternColor
        /// and backgroundColor. The numeric members give degree and the four side keys: Scale as
        /// degree, OffsetX as left, OffsetY as right, Opacity as top and Rotation as bottom. Items
        /// becomes the stops array and Alignment becomes the type scalar.
        /// </summary>
        private static void WriteFill(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.DrawingStyle value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Title != null)
            {
                writer.WritePropertyName("patternColor");
                writer.WriteValue(value.Title);
            }

            if (value.Source != null)
            {
                writer.WritePropertyName("backgroundColor");
                writer.WriteValue(value.Source);
            }

            if (value.Scale.HasValue)
            {
                writer.WritePropertyName("degree");
                writer.WriteValue(value.Scale);
            }

            if (value.OffsetX.HasValue)
            {
                writer.WritePropertyName("left");
                writer.WriteValue(value.OffsetX);
            }

            if (value.OffsetY.HasValue)
            {
                writer.WritePropertyName("right");
                writer.WriteValue(value.OffsetY);
            }

            if (value.Opacity.HasValue)
            {
                writer.WritePropertyName("top");
                writer.WriteValue(value.Opacity);
            }

            if (value.Rotation.HasValue)
            {
                writer.WritePropertyName("bottom");
                writer.WriteValue(value.Rotation);
            }

            if (value.Items != null)
            {
                writer.WritePropertyName("stops");
                WriteGradientStops(writer, value.Items);
            }

            // type is written by WriteTextAlignmentSettings, which emits one scalar. It writes the
            // BrushPattern-converted value when Mode is set, otherwise the Text string, otherwise
            // null.
            if (value.Alignment != null)
            {
                writer.WritePropertyName("type");
                WriteTextAlignmentSettings(writer, value.Alignment);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a pattern-fill object: Size under type, Caption under patternColor and Note under
        /// backgroundColor, each optional. A ShapeGeometry with none of the three set gives {}.
        /// </summary>
        private static void WritePatternFill(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.ShapeGeometry value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Size.HasValue)
            {
                writer.WritePropertyName("type");
                writer.WriteValue(value.Size);
            }

            if (value.Caption != null)
            {
                writer.WritePropertyName("patternColor");
                writer.WriteValue(value.Caption);
            }

            if (value.Note != null)
            {
                writer.WritePropertyName("backgroundColor");
                writer.WriteValue(value.Note);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a linear-gradient object: an optional degree from Weight and a stops array from
        /// Entries, with each stop built by WriteGradientStop.
        /// </summary>
        private static void WriteLinearGradient(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.GroupedItems value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Weight.HasValue)
            {
                writer.WritePropertyName("degree");
                writer.WriteValue(value.Weight);
            }

            if (value.Entries != null)
            {
                writer.WritePropertyName("stops");
                WriteGradientStops(writer, value.Entries);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a path-gradient object. Text becomes type, Left becomes left, Top becomes right,
        /// Width becomes top and Height becomes bottom, and Segments becomes the stops array.
        /// </summary>
        private static void WritePathGradient(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.LayoutSettings value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Text != null)
            {
                writer.WritePropertyName("type");
                writer.WriteValue(value.Text);
            }

            if (value.Left.HasValue)
            {
                writer.WritePropertyName("left");
                writer.WriteValue(value.Left);
            }

            if (value.Top.HasValue)
            {
                writer.WritePropertyName("right");
                writer.WriteValue(value.Top);
            }

            if (value.Width.HasValue)
            {
                writer.WritePropertyName("top");
                writer.WriteValue(value.Width);
            }

            if (value.Height.HasValue)
            {
                writer.WritePropertyName("bottom");
                writer.WriteValue(value.Height);
            }

            if (value.Segments != null)
            {
                writer.WritePropertyName("stops");
                WriteGradientStops(writer, value.Segments);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes one gradient stop as {color, position}. The list writer emits null for a null
        /// stop, so a list [stopA, null] becomes an object followed by null. The stops that remain
        /// keep their array positions.
        /// </summary>
        private static void WriteGradientStop(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.DataPoint value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Label != null)
            {
                writer.WritePropertyName("color");
                writer.WriteValue(value.Label);
            }

            if (value.Value.HasValue)
            {
                writer.WritePropertyName("position");
                writer.WriteValue(value.Value);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes {} for any non-null entry and reads none of its members. It serves the masks
        /// arrays, which therefore keep their length: three non-null entries give [{},{},{}], and a
        /// null entry gives null in its slot.
        /// </summary>
        private static void WriteEmptyOptions(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.EmptyOptions value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a text-and-value object: Text as text and Value as value. WriteDoubleOrText
        /// decides whether value is a number or a string. WriteCellDetail produces the same shape
        /// from a different type.
        /// </summary>
        private static void WriteValueEntry(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.ValueEntry value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Text != null)
            {
                writer.WritePropertyName("text");
                writer.WriteValue(value.Text);
            }

            if (value.Value != null)
            {
                writer.WritePropertyName("value");
                WriteDoubleOrText(writer, value.Value);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// One of several writers that produce a single-key object {typeName: ...}. The others are
        /// WriteLabelInfo, WriteDescriptionHolder, WriteCaptionHolder, WriteLabelItem,
        /// WriteCodeItem, WriteTitleItem, WriteDescriptionItem and WriteIdentifierItem, each
        /// reading a differently named member. A holder whose member is null still produces {}, not
        /// null.
        /// </summary>
        private static void WriteNameHolder(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.NameHolder value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Name != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Name);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a button cell-type object. The four nullable numbers map to margins: Left to
        /// marginTop, Top to marginRight, Width to marginBottom and Height to marginLeft, the same
        /// mapping WriteCellTypeOptions uses. Title becomes typeName, Caption becomes text and
        /// Footer becomes buttonBackColor.
        /// </summary>
        private static void WriteButtonCellType(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.ChartOptions value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Title != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Title);
            }

            if (value.Left.HasValue)
            {
                writer.WritePropertyName("marginTop");
                writer.WriteValue(value.Left);
            }

            if (value.Top.HasValue)
            {
                writer.WritePropertyName("marginRight");
                writer.WriteValue(value.Top);
            }

            if (value.Width.HasValue)
            {
                writer.WritePropertyName("marginBottom");
                writer.WriteValue(value.Width);
            }

            if (value.Height.HasValue)
            {
                writer.WritePropertyName("marginLeft");
                writer.WriteValue(value.Height);
            }

            if (value.Caption != null)
            {
                writer.WritePropertyName("text");
                writer.WriteValue(value.Caption);
            }

            if (value.Footer != null)
            {
                writer.WritePropertyName("buttonBackColor");
                writer.WriteValue(value.Footer);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a list cell-type object. The parameter is the CellFormat from the Styles
        /// namespace, not the WorksheetStyles one that WriteCellStyle takes, which is why both
        /// signatures spell out the full type name. Items becomes an array whose elements are
        /// strings or text-and-value objects, decided by WriteStyleKey2. Fill becomes itemSpacing
        /// {horizontal, vertical}.
        /// </summary>
        private static void WriteListCellType(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.CellFormat value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Key != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Key);
            }

            if (value.Rank.HasValue)
            {
                writer.WritePropertyName("direction");
                writer.WriteValue(value.Rank);
            }

            if (value.Flag.HasValue)
            {
                writer.WritePropertyName("isFlowLayout");
                writer.WriteValue(value.Flag);
            }

            if (value.Items != null)
            {
                writer.WritePropertyName("items");
                WriteStyleKeyList(writer, value.Items);
            }

            if (value.Fill != null)
            {
                writer.WritePropertyName("itemSpacing");
                WriteItemSpacing(writer, value.Fill);
            }

            // Weight and Scale become maxColumnCount and maxRowCount. Prefix, Suffix and Format
            // become padding and the two selected colors. Level becomes selectionMode, written as
            // a raw value.
            if (value.Weight.HasValue)
            {
                writer.WritePropertyName("maxColumnCount");
                writer.WriteValue(value.Weight);
            }

            if (value.Scale.HasValue)
            {
                writer.WritePropertyName("maxRowCount");
                writer.WriteValue(value.Scale);
            }

            if (value.Prefix != null)
            {
                writer.WritePropertyName("padding");
                writer.WriteValue(value.Prefix);
            }

            if (value.Suffix != null)
            {
                writer.WritePropertyName("selectedBackColor");
                writer.WriteValue(value.Suffix);
            }

            if (value.Format != null)
            {
                writer.WritePropertyName("selectedForeColor");
                writer.WriteValue(value.Format);
            }

            if (value.Level.HasValue)
            {
                writer.WritePropertyName("selectionMode");
                writer.WriteValue(value.Level);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a check-box cell-type object. caption is written by WriteJsonTableData, so it
        /// holds either whatever the default serializer makes of Rows or the Caption string.
        /// boxSize is a number or a string from WriteDoubleOrText. The three text keys and the two
        /// flags are plain scalars.
        /// </summary>
        private static void WriteCheckBoxCellType(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.ConditionalRule value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.TypeName != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.TypeName);
            }

            if (value.Caption != null)
            {
                writer.WritePropertyName("caption");
                WriteJsonTableData(writer, value.Caption);
            }

            if (value.TextTrue != null)
            {
                writer.WritePropertyName("textTrue");
                writer.WriteValue(value.TextTrue);
            }

            if (value.TextIndeterminate != null)
            {
                writer.WritePropertyName("textIndeterminate");
                writer.WriteValue(value.TextIndeterminate);
            }

            if (value.TextFalse != null)
            {
                writer.WritePropertyName("textFalse");
                writer.WriteValue(value.TextFalse);
            }

            if (value.TextAlign.HasValue)
            {
                writer.WritePropertyName("textAlign");
                writer.WriteValue(value.TextAlign);
            }

            if (value.IsThreeState.HasValue)
            {
                writer.WritePropertyName("isThreeState");
                writer.WriteValue(value.IsThreeState);
            }

            if (value.BoxSize != null)
            {
                writer.WritePropertyName("boxSize");
                WriteDoubleOrText(writer, value.BoxSize);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a check-box-list cell-type object. Its key set and order match
        /// WriteRadioButtonListCellType: typeName, boxSize, direction, isFlowLayout, items,
        /// itemSpacing, maxColumnCount, maxRowCount and textAlign. Here they come from Title, Fill,
        /// Count, Enabled, Items, Margin, Width, Height and Index.
        /// </summary>
        private static void WriteCheckBoxListCellType(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleSettings value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Title != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Title);
            }

            if (value.Fill != null)
            {
                writer.WritePropertyName("boxSize");
                WriteDoubleOrText(writer, value.Fill);
            }

            if (value.Count.HasValue)
            {
                writer.WritePropertyName("direction");
                writer.WriteValue(value.Count);
            }

            if (value.Enabled.HasValue)
            {
                writer.WritePropertyName("isFlowLayout");
                writer.WriteValue(value.Enabled);
            }

            // items is written by WriteStyleItemList. Each element is a text-and-value object when
            // its Style is set, and falls back to its Name string otherwise.
            if (value.Items != null)
            {
                writer.WritePropertyName("items");
                WriteStyleItemList(writer, value.Items);
            }

            if (value.Margin != null)
            {
                writer.WritePropertyName("itemSpacing");
                WriteItemSpacing(writer, value.Margin);
            }

            if (value.Width.HasValue)
            {
                writer.WritePropertyName("maxColumnCount");
                writer.WriteValue(value.Width);
            }

            if (value.Height.HasValue)
            {
                writer.WritePropertyName("maxRowCount");
                writer.WriteValue(value.Height);
            }

            if (value.Index.HasValue)
            {
                writer.WritePropertyName("textAlign");
                writer.WriteValue(value.Index);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a single-key object with Label under typeName.
        /// </summary>
        private static void WriteLabelInfo(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.LabelInfo value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Label != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Label);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a combo-box cell-type object. items comes from WriteConditionalSpecList, so each
        /// element can be a string, a text-and-value object, an array of empty objects, or a
        /// scalar, depending on which ConditionalSpec member is populated first. Size, Weight,
        /// Bold, Spacing and Italic supply editorValueType, itemHeight, editable, maxDropDownItems
        /// and allowFloat.
        /// </summary>
        private static void WriteComboBoxCellType(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.AxisOptions value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Code != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Code);
            }

            if (value.Size.HasValue)
            {
                writer.WritePropertyName("editorValueType");
                writer.WriteValue(value.Size);
            }

            if (value.Rules != null)
            {
                writer.WritePropertyName("items");
                WriteConditionalSpecList(writer, value.Rules);
            }

            if (value.Weight.HasValue)
            {
                writer.WritePropertyName("itemHeight");
                writer.WriteValue(value.Weight);
            }

            if (value.Bold.HasValue)
            {
                writer.WritePropertyName("editable");
                writer.WriteValue(value.Bold);
            }

            if (value.Spacing.HasValue)
            {
                writer.WritePropertyName("maxDropDownItems");
                writer.WriteValue(value.Spacing);
            }

            if (value.Italic.HasValue)
            {
                writer.WritePropertyName("allowFloat");
                writer.WriteValue(value.Italic);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a single-key object with Description under typeName.
        /// </summary>
        private static void WriteDescriptionHolder(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.NameHolder2 value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Description != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Description);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a hyperlink cell-type object. Family becomes typeName, Face becomes linkColor,
        /// Script becomes visitedLinkColor, Locale becomes text, Language becomes linkToolTip,
        /// Points becomes target, Anchor becomes link and Wrap becomes activeOnClick.
        /// </summary>
        private static void WriteHyperLinkCellType(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.DocumentProperties2 value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Family != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Family);
            }

            if (value.Face != null)
            {
                writer.WritePropertyName("linkColor");
                writer.WriteValue(value.Face);
            }

            if (value.Script != null)
            {
                writer.WritePropertyName("visitedLinkColor");
                writer.WriteValue(value.Script);
            }

            if (value.Locale != null)
            {
                writer.WritePropertyName("text");
                writer.WriteValue(value.Locale);
            }

            if (value.Language != null)
            {
                writer.WritePropertyName("linkToolTip");
                writer.WriteValue(value.Language);
            }

            if (value.Points.HasValue)
            {
                writer.WritePropertyName("target");
                writer.WriteValue(value.Points);
            }

            if (value.Anchor != null)
            {
                writer.WritePropertyName("link");
                writer.WriteValue(value.Anchor);
            }

            if (value.Wrap.HasValue)
            {
                writer.WritePropertyName("activeOnClick");
                writer.WriteValue(value.Wrap);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a radio-button-list object with the same keys and order as
        /// WriteCheckBoxListCellType. Here the values come from Text, Font, Size, Bold, Runs,
        /// Padding, Scale, Offset and Limit.
        /// </summary>
        private static void WriteRadioButtonListCellType(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleOverrides value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Text != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Text);
            }

            if (value.Font != null)
            {
                writer.WritePropertyName("boxSize");
                WriteDoubleOrText(writer, value.Font);
            }

            if (value.Size.HasValue)
            {
                writer.WritePropertyName("direction");
                writer.WriteValue(value.Size);
            }

            if (value.Bold.HasValue)
            {
                writer.WritePropertyName("isFlowLayout");
                writer.WriteValue(value.Bold);
            }

            if (value.Runs != null)
            {
                writer.WritePropertyName("items");
                WriteStyleItemList(writer, value.Runs);
            }

            if (value.Padding != null)
            {
                writer.WritePropertyName("itemSpacing");
                WriteItemSpacing(writer, value.Padding);
            }

            if (value.Scale.HasValue)
            {
                writer.WritePropertyName("maxColumnCount");
                writer.WriteValue(value.Scale);
            }

            if (value.Offset.HasValue)
            {
                writer.WritePropertyName("maxRowCount");
                writer.WriteValue(value.Offset);
            }

            if (value.Limit.HasValue)
            {
                writer.WritePropertyName("textAlign");
                writer.WriteValue(value.Limit);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a template cell-type object. Mode becomes the layout object. Primary and
        /// Secondary are written independently under resolver and resolvor, two distinct keys; when
        /// both members are set, both keys appear, each holding its own WriteResolver object.
        /// </summary>
        private static void WriteTemplateCellType(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.LegendEntry value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Code != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Code);
            }

            if (value.Mode != null)
            {
                writer.WritePropertyName("layout");
                WriteTemplateLayout(writer, value.Mode);
            }

            if (value.Primary != null)
            {
                writer.WritePropertyName("resolver");
                WriteResolver(writer, value.Primary);
            }

            if (value.Secondary != null)
            {
                writer.WritePropertyName("resolvor");
                WriteResolver(writer, value.Secondary);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a single-key object with Text under typeName.
        /// </summary>
        private static void WriteCaptionHolder(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.CaptionHolder value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Text != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Text);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes an editor cell-type object: Text as typeName and the nullable Level as
        /// editorType.
        /// </summary>
        private static void WriteEditorCellType(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.LevelledText value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Text != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Text);
            }

            if (value.Level.HasValue)
            {
                writer.WritePropertyName("editorType");
                writer.WriteValue(value.Level);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a formatted cell-type object: Key as typeName and Value as format. Both are
        /// written as given.
        /// </summary>
        private static void WriteFormattedCellType(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.KeyPair value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Key != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Key);
            }

            if (value.Value != null)
            {
                writer.WritePropertyName("format");
                writer.WriteValue(value.Value);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Public writer for the cellType member of a cell style. It writes into one object the
        /// union of the keys used by the separate cell-type writers: button margins, list
        /// selection, check-box texts, combo-box settings, hyperlink, template layout and
        /// resolvers, editorType, format, list layout, Gantt and timescale text styles, and file
        /// upload. Each uses the same key as in those writers. Only populated members appear, so
        /// the kind of cell type is carried by typeName and by which keys are present.
        /// </summary>
        public static void WriteCellTypeOptions(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.ColumnSpec value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // The margins follow the button mapping: Left to marginTop, Top to marginRight, Width
            // to marginBottom and Height to marginLeft.
            if (value.Left.HasValue)
            {
                writer.WritePropertyName("marginTop");
                writer.WriteValue(value.Left);
            }

            if (value.Top.HasValue)
            {
                writer.WritePropertyName("marginRight");
                writer.WriteValue(value.Top);
            }

            if (value.Width.HasValue)
            {
                writer.WritePropertyName("marginBottom");
                writer.WriteValue(value.Width);
            }

            if (value.Height.HasValue)
            {
                writer.WritePropertyName("marginLeft");
                writer.WriteValue(value.Height);
            }

            if (value.Caption != null)
            {
                writer.WritePropertyName("buttonBackColor");
                writer.WriteValue(value.Caption);
            }

            if (value.Prefix != null)
            {
                writer.WritePropertyName("padding");
                writer.WriteValue(value.Prefix);
            }

            if (value.Suffix != null)
            {
                writer.WritePropertyName("selectedBackColor");
                writer.WriteValue(value.Suffix);
            }

            if (value.Format != null)
            {
                writer.WritePropertyName("selectedForeColor");
                writer.WriteValue(value.Format);
            }

            if (value.Level.HasValue)
            {
                writer.WritePropertyName("selectionMode");
                writer.WriteValue(value.Level);
            }

            // Font is written as caption through WriteJsonTableData, either serialized Rows or a
            // Caption string, the same choice WriteCheckBoxCellType makes.
            if (value.Font != null)
            {
                writer.WritePropertyName("caption");
                WriteJsonTableData(writer, value.Font);
            }

            if (value.Color != null)
            {
                writer.WritePropertyName("textTrue");
                writer.WriteValue(value.Color);
            }

            if (value.Pattern != null)
            {
                writer.WritePropertyName("textIndeterminate");
                writer.WriteValue(value.Pattern);
            }

            if (value.Alignment != null)
            {
                writer.WritePropertyName("textFalse");
                writer.WriteValue(value.Alignment);
            }

            if (value.Wrap.HasValue)
            {
                writer.WritePropertyName("isThreeState");
                writer.WriteValue(value.Wrap);
            }

            // MinValue, MaxValue, Required and Order supply the combo-box keys editorValueType,
            // itemHeight, editable and maxDropDownItems, each written as a raw scalar.
            if (value.MinValue.HasValue)
            {
                writer.WritePropertyName("editorValueType");
                writer.WriteValue(value.MinValue);
            }

            if (value.MaxValue.HasValue)
            {
                writer.WritePropertyName("itemHeight");
                writer.WriteValue(value.MaxValue);
            }

            if (value.Required.HasValue)
            {
                writer.WritePropertyName("editable");
                writer.WriteValue(value.Required);
            }

            if (value.Order.HasValue)
            {
                writer.WritePropertyName("maxDropDownItems");
                writer.WriteValue(value.Order);
            }

            // Title, Subtitle, Note, Count, Placeholder and Visible supply the hyperlink keys,
            // from linkColor through activeOnClick, in the same order WriteHyperLinkCellType
            // writes them.
            if (value.Title != null)
            {
                writer.WritePropertyName("linkColor");
                writer.WriteValue(value.Title);
            }

            if (value.Subtitle != null)
            {
                writer.WritePropertyName("visitedLinkColor");
                writer.WriteValue(value.Subtitle);
            }

            if (value.Note != null)
            {
                writer.WritePropertyName("linkToolTip");
                writer.WriteValue(value.Note);
            }

            if (value.Count.HasValue)
            {
                writer.WritePropertyName("target");
                writer.WriteValue(value.Count);
            }

            if (value.Placeholder != null)
            {
                writer.WritePropertyName("link");
                writer.WriteValue(value.Placeholder);
            }

            if (value.Visible.HasValue)
            {
                writer.WritePropertyName("activeOnClick");
                writer.WriteValue(value.Visible);
            }

            // Fill becomes the layout object through WriteTemplateLayout. Its cellStyleList can
            // hold full cell styles, and this is where WriteCellStyle recurses.
            if (value.Fill != null)
            {
                writer.WritePropertyName("layout");
                WriteTemplateLayout(writer, value.Fill);
            }

            // NumberFormat and DisplayFormat each go through WriteResolver, under resolver and
            // resolvor respectively, and both appear when both are set.
            if (value.NumberFormat != null)
            {
                writer.WritePropertyName("resolver");
                WriteResolver(writer, value.NumberFormat);
            }

            if (value.DisplayFormat != null)
            {
                writer.WritePropertyName("resolvor");
                WriteResolver(writer, value.DisplayFormat);
            }

            if (value.IndentLevel.HasValue)
            {
                writer.WritePropertyName("editorType");
                writer.WriteValue(value.IndentLevel);
            }

            if (value.Description != null)
            {
                writer.WritePropertyName("format");
                writer.WriteValue(value.Description);
            }

            if (value.Value != null)
            {
                writer.WritePropertyName("boxSize");
                WriteDoubleOrText(writer, value.Value);
            }

            if (value.Ordinal.HasValue)
            {
                writer.WritePropertyName("direction");
                writer.WriteValue(value.Ordinal);
            }

            if (value.Selected.HasValue)
            {
                writer.WritePropertyName("isFlowLayout");
                writer.WriteValue(value.Selected);
            }

            // Cells uses the same conditional-spec list writer as the combo-box items, so this
            // items array can mix strings, objects, nested arrays and scalars.
            if (value.Cells != null)
            {
                writer.WritePropertyName("items");
                WriteConditionalSpecList(writer, value.Cells);
            }

            if (value.Background != null)
            {
                writer.WritePropertyName("itemSpacing");
                WriteItemSpacing(writer, value.Background);
            }

            if (value.X.HasValue)
            {
                writer.WritePropertyName("maxColumnCount");
                writer.WriteValue(value.X);
            }

            if (value.Y.HasValue)
            {
                writer.WritePropertyName("maxRowCount");
                writer.WriteValue(value.Y);
            }

            if (value.Tooltip != null)
            {
                writer.WritePropertyName("text");
                writer.WriteValue(value.Tooltip);
            }

            if (value.Index.HasValue)
            {
                writer.WritePropertyName("textAlign");
                writer.WriteValue(value.Index);
            }

            // Identifier is written as typeName after most other keys. typeName is therefore not
            // necessarily the first key in a cellType object, and a reader must not depend on its
            // position.
            if (value.Identifier != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Identifier);
            }

            if (value.Hidden.HasValue)
            {
                writer.WritePropertyName("allowFloat");
                writer.WriteValue(value.Hidden);
            }

            if (value.Protected.HasValue)
            {
                writer.WritePropertyName("forStartDate");
                writer.WriteValue(value.Protected);
            }

            // The five border text styles map to the Gantt keys: BorderLeft to leftTextStyle,
            // BorderRight to topTextStyle, BorderTop to rightTextStyle, BorderBottom to
            // bottomTextStyle and BorderDiagonal to insideTextStyle. Each is a {font, color,
            // textDecoration} object from WriteTextStyle.
            if (value.BorderLeft != null)
            {
                writer.WritePropertyName("leftTextStyle");
                WriteTextStyle(writer, value.BorderLeft);
            }

            if (value.BorderRight != null)
            {
                writer.WritePropertyName("topTextStyle");
                WriteTextStyle(writer, value.BorderRight);
            }

            if (value.BorderTop != null)
            {
                writer.WritePropertyName("rightTextStyle");
                WriteTextStyle(writer, value.BorderTop);
            }

            if (value.BorderBottom != null)
            {
                writer.WritePropertyName("bottomTextStyle");
                WriteTextStyle(writer, value.BorderBottom);
            }

            if (value.BorderDiagonal != null)
            {
                writer.WritePropertyName("insideTextStyle");
                WriteTextStyle(writer, value.BorderDiagonal);
            }

            // DiagonalUp, DiagonalDown, Outline, Shadow and Hyperlink become showDefaultTips,
            // allowMoveOrResizeTask, allowLinkTask, allowChangeProgress and allowDragNewTask, in
            // that order.
            if (value.DiagonalUp.HasValue)
            {
                writer.WritePropertyName("showDefaultTips");
                writer.WriteValue(value.DiagonalUp);
            }

            if (value.DiagonalDown.HasValue)
            {
                writer.WritePropertyName("allowMoveOrResizeTask");
                writer.WriteValue(value.DiagonalDown);
            }

            if (value.Outline.HasValue)
            {
                writer.WritePropertyName("allowLinkTask");
                writer.WriteValue(value.Outline);
            }

            if (value.Shadow.HasValue)
            {
                writer.WritePropertyName("allowChangeProgress");
                writer.WriteValue(value.Shadow);
            }

            if (value.Hyperlink.HasValue)
            {
                writer.WritePropertyName("allowDragNewTask");
                writer.WriteValue(value.Hyperlink);
            }

            if (value.BorderColor != null)
            {
                writer.WritePropertyName("backColor");
                writer.WriteValue(value.BorderColor);
            }

            // OuterLeft, OuterRight and OuterTop supply the three timescale tier styles, top,
            // middle and bottom, in that order. BorderColor, just above, supplies the timescale
            // backColor.
            if (value.OuterLeft != null)
            {
                writer.WritePropertyName("topTierTextStyle");
                WriteTextStyle(writer, value.OuterLeft);
            }

            if (value.OuterRight != null)
            {
                writer.WritePropertyName("middleTierTextStyle");
                WriteTextStyle(writer, value.OuterRight);
            }

            if (value.OuterTop != null)
            {
                writer.WritePropertyName("bottomTierTextStyle");
                WriteTextStyle(writer, value.OuterTop);
            }

            if (value.ShowBorders.HasValue)
            {
                writer.WritePropertyName("allowDragScroll");
                writer.WriteValue(value.ShowBorders);
            }

            // Rotation becomes maxSize and TextAlignment becomes accept. Justify, WrapText and
            // ShrinkToFit become the preview, download and clear flags, and Orientation becomes
            // valuePath, the same file-upload keys WriteFileUploadCellType uses.
            if (value.Rotation.HasValue)
            {
                writer.WritePropertyName("maxSize");
                writer.WriteValue(value.Rotation);
            }

            if (value.TextAlignment != null)
            {
                writer.WritePropertyName("accept");
                writer.WriteValue(value.TextAlignment);
            }

            if (value.Justify.HasValue)
            {
                writer.WritePropertyName("isPreviewEnabled");
                writer.WriteValue(value.Justify);
            }

            if (value.WrapText.HasValue)
            {
                writer.WritePropertyName("isDownloadEnabled");
                writer.WriteValue(value.WrapText);
            }

            if (value.ShrinkToFit.HasValue)
            {
                writer.WritePropertyName("isClearEnabled");
                writer.WriteValue(value.ShrinkToFit);
            }

            if (value.Orientation != null)
            {
                writer.WritePropertyName("valuePath");
                writer.WriteValue(value.Orientation);
            }

            // Extras is copied last, after every fixed key, with names and values as stored in the
            // JObject. A member present only in Extras therefore still appears in the output,
            // inside the same cellType object.
            if (value.Extras != null)
            {
                foreach (Newtonsoft.Json.Linq.JProperty property in value.Extras.Properties())
                {
                    writer.WritePropertyName(property.Name);
                    property.Value.WriteTo(writer);
                }
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes an image-size object: Horizontal as width and Vertical as height. It is shared by
        /// WriteButtonOptions and WriteCombinedStyle.
        /// </summary>
        private static void WriteImageSize(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.PointPair value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Horizontal.HasValue)
            {
                writer.WritePropertyName("width");
                writer.WriteValue(value.Horizontal);
            }

            if (value.Vertical.HasValue)
            {
                writer.WritePropertyName("height");
                writer.WriteValue(value.Vertical);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Public writer for one cell button, used for each element of cellButtons. FontName
        /// becomes buttonBackColor, FontColor becomes caption, FontFamily becomes command, FontSize
        /// becomes captionAlign, IsBold becomes enabled and Pattern becomes hoverBackColor. Fill
        /// becomes the nested imageSize object. WriteCombinedStyle begins with this same sequence
        /// of keys.
        /// </summary>
        public static void WriteButtonOptions(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.FontName != null)
            {
                writer.WritePropertyName("buttonBackColor");
                writer.WriteValue(value.FontName);
            }

            if (value.FontColor != null)
            {
                writer.WritePropertyName("caption");
                writer.WriteValue(value.FontColor);
            }

            if (value.FontFamily != null)
            {
                writer.WritePropertyName("command");
                writer.WriteValue(value.FontFamily);
            }

            if (value.FontSize.HasValue)
            {
                writer.WritePropertyName("captionAlign");
                writer.WriteValue(value.FontSize);
            }

            if (value.IsBold.HasValue)
            {
                writer.WritePropertyName("enabled");
                writer.WriteValue(value.IsBold);
            }

            if (value.Pattern != null)
            {
                writer.WritePropertyName("hoverBackColor");
                writer.WriteValue(value.Pattern);
            }

            if (value.Fill != null)
            {
                writer.WritePropertyName("imageSize");
                WriteImageSize(writer, value.Fill);
            }

            // IndentLevel, NumberFormat and Rotation become imageType, imageSrc and position.
            // WrapText, BorderWeight, Opacity and IsItalic become useButtonStyle, visibility,
            // width and hasOverLay.
            if (value.IndentLevel.HasValue)
            {
                writer.WritePropertyName("imageType");
                writer.WriteValue(value.IndentLevel);
            }

            if (value.NumberFormat != null)
            {
                writer.WritePropertyName("imageSrc");
                writer.WriteValue(value.NumberFormat);
            }

            if (value.Rotation.HasValue)
            {
                writer.WritePropertyName("position");
                writer.WriteValue(value.Rotation);
            }

            if (value.WrapText.HasValue)
            {
                writer.WritePropertyName("useButtonStyle");
                writer.WriteValue(value.WrapText);
            }

            if (value.BorderWeight.HasValue)
            {
                writer.WritePropertyName("visibility");
                writer.WriteValue(value.BorderWeight);
            }

            if (value.Opacity.HasValue)
            {
                writer.WritePropertyName("width");
                writer.WriteValue(value.Opacity);
            }

            if (value.IsItalic.HasValue)
            {
                writer.WritePropertyName("hasOverLay");
                writer.WriteValue(value.IsItalic);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes, in one object, the mask keys of WriteMaskOptions from Caption, Tooltip, Visible
        /// and Enabled. It then adds the icon keys of WriteIconOptions from FontSetting and Items,
        /// the culture-format keys of WriteExtendedStyleData, and finally Extra's properties.
        /// </summary>
        private static void WriteExtendedStyle(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.ExtendedStyle value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Caption != null)
            {
                writer.WritePropertyName("pattern");
                writer.WriteValue(value.Caption);
            }

            if (value.Tooltip != null)
            {
                writer.WritePropertyName("placeholder");
                writer.WriteValue(value.Tooltip);
            }

            if (value.Visible.HasValue)
            {
                writer.WritePropertyName("excludeLiteral");
                writer.WriteValue(value.Visible);
            }

            if (value.Enabled.HasValue)
            {
                writer.WritePropertyName("excludePlaceholder");
                writer.WriteValue(value.Enabled);
            }

            if (value.FontSetting != null)
            {
                writer.WritePropertyName("cornerFold");
                WriteCornerFold(writer, value.FontSetting);
            }

            if (value.Items != null)
            {
                writer.WritePropertyName("icons");
                WriteIconList(writer, value.Items);
            }

            if (value.Name != null)
            {
                writer.WritePropertyName("formatCached");
                writer.WriteValue(value.Name);
            }

            if (value.Type != null)
            {
                writer.WritePropertyName("cultureName");
                writer.WriteValue(value.Type);
            }

            if (value.Version != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Version);
            }

            if (value.Extra != null)
            {
                foreach (Newtonsoft.Json.Linq.JProperty property in value.Extra.Properties())
                {
                    writer.WritePropertyName(property.Name);
                    property.Value.WriteTo(writer);
                }
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Public mask-options object. FillColor becomes pattern, PatternColor becomes placeholder,
        /// IsEnabled becomes excludeLiteral and IsHidden becomes excludePlaceholder. An object with
        /// none of them set is written as {}.
        /// </summary>
        public static void WriteMaskOptions(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleFlags value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.FillColor != null)
            {
                writer.WritePropertyName("pattern");
                writer.WriteValue(value.FillColor);
            }

            if (value.PatternColor != null)
            {
                writer.WritePropertyName("placeholder");
                writer.WriteValue(value.PatternColor);
            }

            if (value.IsEnabled.HasValue)
            {
                writer.WritePropertyName("excludeLiteral");
                writer.WriteValue(value.IsEnabled);
            }

            if (value.IsHidden.HasValue)
            {
                writer.WritePropertyName("excludePlaceholder");
                writer.WriteValue(value.IsHidden);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Public icon-options object, used for the decoration member of a cell style. Border
        /// becomes cornerFold through WriteCornerFold, and Borders becomes the icons array through
        /// WriteIconList.
        /// </summary>
        public static void WriteIconOptions(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Border != null)
            {
                writer.WritePropertyName("cornerFold");
                WriteCornerFold(writer, value.Border);
            }

            if (value.Borders != null)
            {
                writer.WritePropertyName("icons");
                WriteIconList(writer, value.Borders);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes one icon: Label as src, Minimum as width, Maximum as height and Order as
        /// position.
        /// </summary>
        private static void WriteIcon(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.RangeEntry value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Label != null)
            {
                writer.WritePropertyName("src");
                writer.WriteValue(value.Label);
            }

            if (value.Minimum.HasValue)
            {
                writer.WritePropertyName("width");
                writer.WriteValue(value.Minimum);
            }

            if (value.Maximum.HasValue)
            {
                writer.WritePropertyName("height");
                writer.WriteValue(value.Maximum);
            }

            if (value.Order.HasValue)
            {
                writer.WritePropertyName("position");
                writer.WriteValue(value.Order);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a corner-fold object: Size as size, Name as color and Weight as position.
        /// </summary>
        private static void WriteCornerFold(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleKey value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Size.HasValue)
            {
                writer.WritePropertyName("size");
                writer.WriteValue(value.Size);
            }

            if (value.Name != null)
            {
                writer.WritePropertyName("color");
                writer.WriteValue(value.Name);
            }

            if (value.Weight.HasValue)
            {
                writer.WritePropertyName("position");
                writer.WriteValue(value.Weight);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Public writer for one entry in a cell style's dropDowns array. Indent becomes type, Text
        /// becomes submitCommand, and Alignment becomes the nested option object from
        /// WriteDropDownOption.
        /// </summary>
        public static void WriteCommandOptions(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry2 value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Indent.HasValue)
            {
                writer.WritePropertyName("type");
                writer.WriteValue(value.Indent);
            }

            if (value.Text != null)
            {
                writer.WritePropertyName("submitCommand");
                writer.WriteValue(value.Text);
            }

            if (value.Alignment != null)
            {
                writer.WritePropertyName("option");
                WriteDropDownOption(writer, value.Alignment);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes the drop-down option object. One shape covers keys for color pickers, calendars,
        /// sliders, lists and data sources, and only populated members appear. Enum members go
        /// through converters for DatePart, WeekStartDay, JsonValueKind and CellTypeDirection; the
        /// other scalars are written as given. It is also reached from WriteCombinedStyle.
        /// </summary>
        private static void WriteDropDownOption(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData2 value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.FontSize.HasValue)
            {
                writer.WritePropertyName("colorBlockSize");
                writer.WriteValue(value.FontSize);
            }

            // TabStops becomes groups, an array of {name, colors, needScaleColor} objects in which
            // colors is itself an array of string arrays.
            if (value.TabStops != null)
            {
                writer.WritePropertyName("groups");
                WriteColorGroups(writer, value.TabStops);
            }

            if (value.Italic.HasValue)
            {
                writer.WritePropertyName("showTime");
                writer.WriteValue(value.Italic);
            }

            // HorizontalAlignment is converted as a DatePart for calendarPage, and
            // VerticalAlignment as a WeekStartDay for startDay. The converter type, not the member
            // name, decides the written form.
            if (value.HorizontalAlignment.HasValue)
            {
                writer.WritePropertyName("calendarPage");
                writer.WriteValue(ValueConverter<int?, DatePart?, NullableEnumConverter<
                    DatePart>>.Instance.ConvertBack(value.HorizontalAlignment));
            }

            if (value.VerticalAlignment.HasValue)
            {
                writer.WritePropertyName("startDay");
                writer.WriteValue(ValueConverter<int?, WeekStartDay?, NullableEnumConverter<
                    WeekStartDay>>.Instance.ConvertBack(value.VerticalAlignment));
            }

            // max, min and step each go through WriteStyleSize, which writes Width as a number
            // when set and a {hour, minute, second} object otherwise. For a TopBorder with only a
            // Margin of First=0 and Second=15, the output is "step": {"hour":0,"minute":15}.
            if (value.LeftBorder != null)
            {
                writer.WritePropertyName("max");
                WriteStyleSize(writer, value.LeftBorder);
            }

            if (value.RightBorder != null)
            {
                writer.WritePropertyName("min");
                WriteStyleSize(writer, value.RightBorder);
            }

            if (value.TopBorder != null)
            {
                writer.WritePropertyName("step");
                WriteStyleSize(writer, value.TopBorder);
            }

            if (value.NumberFormat != null)
            {
                writer.WritePropertyName("formatString");
                writer.WriteValue(value.NumberFormat);
            }

            if (value.Rotation.HasValue)
            {
                writer.WritePropertyName("height");
                writer.WriteValue(value.Rotation);
            }

            // MarginLeft and MarginRight are written as startYear and stopYear, and Prefix as
            // text, all without conversion.
            if (value.MarginLeft.HasValue)
            {
                writer.WritePropertyName("startYear");
                writer.WriteValue(value.MarginLeft);
            }

            if (value.MarginRight.HasValue)
            {
                writer.WritePropertyName("stopYear");
                writer.WriteValue(value.MarginRight);
            }

            if (value.Prefix != null)
            {
                writer.WritePropertyName("text");
                writer.WriteValue(value.Prefix);
            }

            // Color becomes the layout object through WriteItemLayout, which holds the converted
            // direction and displayAs values and collapsible.
            if (value.Color != null)
            {
                writer.WritePropertyName("layout");
                WriteItemLayout(writer, value.Color);
            }

            if (value.Locked.HasValue)
            {
                writer.WritePropertyName("multiSelect");
                writer.WriteValue(value.Locked);
            }

            // Wrap is converted through the JsonValueKind converter into valueType.
            // WriteNestedListItem and WriteListItem do the same for their own valueType keys.
            if (value.Wrap.HasValue)
            {
                writer.WritePropertyName("valueType");
                writer.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.JsonValueKind?, NullableEnumConverter<
                    GrapeCity.Documents.Excel.AutoIo.Styles.JsonValueKind>>.Instance.ConvertBack(value.Wrap));
            }

            if (value.Merged.HasValue)
            {
                writer.WritePropertyName("scaleVisible");
                writer.WriteValue(value.Merged);
            }

            if (value.Shrink.HasValue)
            {
                writer.WritePropertyName("tooltipVisible");
                writer.WriteValue(value.Shrink);
            }

            if (value.Indentation.HasValue)
            {
                writer.WritePropertyName("width");
                writer.WriteValue(value.Indentation);
            }

            if (value.Direction.HasValue)
            {
                writer.WritePropertyName("direction");
                writer.WriteValue(ValueConverter<int?, CellTypeDirection?, NullableEnumConverter<CellTypeDirection>>.Instance.ConvertBack(value.Direction));
            }

            // Conditions becomes marks, an array of numbers and strings from
            // WriteDoubleOrTextList. Fragments becomes items through WriteNestedListItems, where
            // each item may hold child items.
            if (value.Conditions != null)
            {
                writer.WritePropertyName("marks");
                WriteDoubleOrTextList(writer, value.Conditions);
            }

            if (value.Fragments != null)
            {
                writer.WritePropertyName("items");
                WriteNestedListItems(writer, value.Fragments);
            }

            // Drawing becomes dataSource through WriteStyleValueSet, which writes a string name, a
            // default-serialized Values graph or a table object. Images becomes bindingInfos, an
            // array of binding objects.
            if (value.Drawing != null)
            {
                writer.WritePropertyName("dataSource");
                WriteStyleValueSet(writer, value.Drawing);
            }

            if (value.Images != null)
            {
                writer.WritePropertyName("bindingInfos");
                WriteBindingInfos(writer, value.Images);
            }

            if (value.Hyperlink != null)
            {
                writer.WritePropertyName("key");
                writer.WriteValue(value.Hyperlink);
            }

            // OutlineLevel, RowSpan, IsHidden, Bold and Underline become dropDownDirection,
            // dropDownAlignment, textEllipsis, showDateRange and showBuiltInDateRange, each
            // written only when it has a value.
            if (value.OutlineLevel.HasValue)
            {
                writer.WritePropertyName("dropDownDirection");
                writer.WriteValue(value.OutlineLevel);
            }

            if (value.RowSpan.HasValue)
            {
                writer.WritePropertyName("dropDownAlignment");
                writer.WriteValue(value.RowSpan);
            }

            if (value.IsHidden.HasValue)
            {
                writer.WritePropertyName("textEllipsis");
                writer.WriteValue(value.IsHidden);
            }

            if (value.Bold.HasValue)
            {
                writer.WritePropertyName("showDateRange");
                writer.WriteValue(value.Bold);
            }

            if (value.Underline.HasValue)
            {
                writer.WritePropertyName("showBuiltInDateRange");
                writer.WriteValue(value.Underline);
            }

            // Extras here is a list passed to WriteEmptyOptionsList, unlike the JObject of the
            // same name in WriteCellTypeOptions. It is written as masks, an array with one {} per
            // entry.
            if (value.Extras != null)
            {
                writer.WritePropertyName("masks");
                WriteEmptyOptionsList(writer, value.Extras);
            }

            if (value.Wrapped.HasValue)
            {
                writer.WritePropertyName("showNumberRange");
                writer.WriteValue(value.Wrapped);
            }

            if (value.Comment != null)
            {
                writer.WritePropertyName("valuePath");
                writer.WriteValue(value.Comment);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes an item that can carry transitions and nested children. The NestedStyleItem
        /// member named Name is the transitions list. The casts to ValueFormat reach a different
        /// Name and Level, the ones written as text and valueType; without the cast, those lines
        /// would bind to the NestedStyleItem members instead.
        /// </summary>
        private static void WriteNestedListItem(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.NestedStyleItem value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Name != null)
            {
                writer.WritePropertyName("transitions");
                WriteDoubleOrTextList(writer, value.Name);
            }

            // Level and Key are reference-typed here and are written as value and icon. A null
            // test, not HasValue, decides whether each appears.
            if (value.Level != null)
            {
                writer.WritePropertyName("value");
                writer.WriteValue(value.Level);
            }

            if (value.Key != null)
            {
                writer.WritePropertyName("icon");
                writer.WriteValue(value.Key);
            }

            if (((GrapeCity.Documents.Excel.AutoIo.Styles.ValueFormat) value).Name != null)
            {
                writer.WritePropertyName("text");
                writer.WriteValue(((GrapeCity.Documents.Excel.AutoIo.Styles.ValueFormat) value).Name);
            }

            if (value.Value != null)
            {
                writer.WritePropertyName("id");
                writer.WriteValue(value.Value);
            }

            if (value.Border != null)
            {
                writer.WritePropertyName("layout");
                WriteItemLayout(writer, value.Border);
            }

            if (value.Flag.HasValue)
            {
                writer.WritePropertyName("multiSelect");
                writer.WriteValue(value.Flag);
            }

            if (((GrapeCity.Documents.Excel.AutoIo.Styles.ValueFormat) value).Level.HasValue)
            {
                writer.WritePropertyName("valueType");
                writer.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.JsonValueKind?, NullableEnumConverter<
                    GrapeCity.Documents.Excel.AutoIo.Styles.JsonValueKind>>.Instance.ConvertBack(((
                    GrapeCity.Documents.Excel.AutoIo.Styles.ValueFormat) value).Level));
            }

            // Children are written through WriteListItems, whose elements are StyleItem rather
            // than NestedStyleItem. Transitions therefore appear only at this top level, and below
            // it WriteListItem recurses for as long as the data nests.
            if (value.Children != null)
            {
                writer.WritePropertyName("items");
                WriteListItems(writer, value.Children);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes one list item. Level becomes value, Key becomes icon, Name becomes text, Value
        /// becomes id, Border becomes layout and Flag becomes multiSelect. The ValueFormat-level
        /// Level, reached by cast, is then converted to valueType. Children recurse through
        /// WriteListItems, so output depth equals the nesting depth of the Children lists, and an
        /// item with an empty Children list writes "items": [].
        /// </summary>
        private static void WriteListItem(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleItem value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Level != null)
            {
                writer.WritePropertyName("value");
                writer.WriteValue(value.Level);
            }

            if (value.Key != null)
            {
                writer.WritePropertyName("icon");
                writer.WriteValue(value.Key);
            }

            if (value.Name != null)
            {
                writer.WritePropertyName("text");
                writer.WriteValue(value.Name);
            }

            if (value.Value != null)
            {
                writer.WritePropertyName("id");
                writer.WriteValue(value.Value);
            }

            if (value.Border != null)
            {
                writer.WritePropertyName("layout");
                WriteItemLayout(writer, value.Border);
            }

            if (value.Flag.HasValue)
            {
                writer.WritePropertyName("multiSelect");
                writer.WriteValue(value.Flag);
            }

            if (((GrapeCity.Documents.Excel.AutoIo.Styles.ValueFormat) value).Level.HasValue)
            {
                writer.WritePropertyName("valueType");
                writer.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.JsonValueKind?, NullableEnumConverter<
                    GrapeCity.Documents.Excel.AutoIo.Styles.JsonValueKind>>.Instance.ConvertBack(((
                    GrapeCity.Documents.Excel.AutoIo.Styles.ValueFormat) value).Level));
            }

            if (value.Children != null)
            {
                writer.WritePropertyName("items");
                WriteListItems(writer, value.Children);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a binding object for the bindingInfos array. Title becomes name, Subtitle becomes
        /// displayName, Footer becomes formatter, Format becomes size through WriteDoubleOrText,
        /// and Visible becomes visible.
        /// </summary>
        private static void WriteBindingInfo(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleDefinition value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Title != null)
            {
                writer.WritePropertyName("name");
                writer.WriteValue(value.Title);
            }

            if (value.Subtitle != null)
            {
                writer.WritePropertyName("displayName");
                writer.WriteValue(value.Subtitle);
            }

            if (value.Footer != null)
            {
                writer.WritePropertyName("formatter");
                writer.WriteValue(value.Footer);
            }

            if (value.Format != null)
            {
                writer.WritePropertyName("size");
                WriteDoubleOrText(writer, value.Format);
            }

            if (value.Visible.HasValue)
            {
                writer.WritePropertyName("visible");
                writer.WriteValue(value.Visible);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a color group: Name as name, Items as colors and Visible as needScaleColor.
        /// colors nests two arrays: for Items holding collections [a, b] and [c], the output is
        /// "colors": [["a","b"],["c"]]. A collection whose Items is null is written as null in its
        /// slot.
        /// </summary>
        private static void WriteColorGroup(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleSection value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Name != null)
            {
                writer.WritePropertyName("name");
                writer.WriteValue(value.Name);
            }

            if (value.Items != null)
            {
                writer.WritePropertyName("colors");
                WriteStringCollections(writer, value.Items);
            }

            if (value.Visible.HasValue)
            {
                writer.WritePropertyName("needScaleColor");
                writer.WriteValue(value.Visible);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes an item-layout object. Horizontal is converted through the TextOrientation
        /// converter into direction, and Vertical through the ContainerDisplayMode converter into
        /// displayAs. Wrapped is written as collapsible without conversion.
        /// </summary>
        private static void WriteItemLayout(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleOptions value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Horizontal.HasValue)
            {
                writer.WritePropertyName("direction");
                writer.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.TextOrientation?, NullableEnumConverter<
                    GrapeCity.Documents.Excel.AutoIo.Styles.TextOrientation>>.Instance.ConvertBack(value.Horizontal));
            }

            if (value.Vertical.HasValue)
            {
                writer.WritePropertyName("displayAs");
                writer.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.ContainerDisplayMode?, NullableEnumConverter<
                    GrapeCity.Documents.Excel.AutoIo.Styles.ContainerDisplayMode>>.Instance.ConvertBack(value.Vertical));
            }

            if (value.Wrapped.HasValue)
            {
                writer.WritePropertyName("collapsible");
                writer.WriteValue(value.Wrapped);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a time object from three nullable parts, under hour, minute and second. HasValue,
        /// not the number, decides whether a part appears, so zero is kept: First=9, Second=null
        /// and Third=0 give {"hour":9,"second":0}.
        /// </summary>
        private static void WriteTime(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.Triplet value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.First.HasValue)
            {
                writer.WritePropertyName("hour");
                writer.WriteValue(value.First);
            }

            if (value.Second.HasValue)
            {
                writer.WritePropertyName("minute");
                writer.WriteValue(value.Second);
            }

            if (value.Third.HasValue)
            {
                writer.WritePropertyName("second");
                writer.WriteValue(value.Third);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes the same {text, value} shape as WriteValueEntry, for the CellDetail branch of a
        /// ConditionalSpec.
        /// </summary>
        private static void WriteCellDetail(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.CellDetail value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Text != null)
            {
                writer.WritePropertyName("text");
                writer.WriteValue(value.Text);
            }

            if (value.Value != null)
            {
                writer.WritePropertyName("value");
                WriteDoubleOrText(writer, value.Value);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes an item-spacing object: Width as horizontal and Height as vertical. It is shared
        /// by the list, check-box-list, radio-list and cell-type option writers.
        /// </summary>
        private static void WriteItemSpacing(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.MarginSize value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Width.HasValue)
            {
                writer.WritePropertyName("horizontal");
                writer.WriteValue(value.Width);
            }

            if (value.Height.HasValue)
            {
                writer.WritePropertyName("vertical");
                writer.WriteValue(value.Height);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes in one object the button keys of WriteButtonOptions, then the drop-down keys of
        /// WriteCommandOptions, the icon keys of WriteIconOptions and the mask keys of
        /// WriteMaskOptions, in that order. Each group uses the same member-to-key mapping as the
        /// writer it comes from.
        /// </summary>
        private static void WriteCombinedStyle(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.FontName != null)
            {
                writer.WritePropertyName("buttonBackColor");
                writer.WriteValue(value.FontName);
            }

            if (value.FontColor != null)
            {
                writer.WritePropertyName("caption");
                writer.WriteValue(value.FontColor);
            }

            if (value.FontFamily != null)
            {
                writer.WritePropertyName("command");
                writer.WriteValue(value.FontFamily);
            }

            if (value.FontSize.HasValue)
            {
                writer.WritePropertyName("captionAlign");
                writer.WriteValue(value.FontSize);
            }

            if (value.IsBold.HasValue)
            {
                writer.WritePropertyName("enabled");
                writer.WriteValue(value.IsBold);
            }

            if (value.Pattern != null)
            {
                writer.WritePropertyName("hoverBackColor");
                writer.WriteValue(value.Pattern);
            }

            if (value.Fill != null)
            {
                writer.WritePropertyName("imageSize");
                WriteImageSize(writer, value.Fill);
            }

            if (value.IndentLevel.HasValue)
            {
                writer.WritePropertyName("imageType");
                writer.WriteValue(value.IndentLevel);
            }

            if (value.NumberFormat != null)
            {
                writer.WritePropertyName("imageSrc");
                writer.WriteValue(value.NumberFormat);
            }

            if (value.Rotation.HasValue)
            {
                writer.WritePropertyName("position");
                writer.WriteValue(value.Rotation);
            }

            if (value.WrapText.HasValue)
            {
                writer.WritePropertyName("useButtonStyle");
                writer.WriteValue(value.WrapText);
            }

            if (value.BorderWeight.HasValue)
            {
                writer.WritePropertyName("visibility");
                writer.WriteValue(value.BorderWeight);
            }

            if (value.Opacity.HasValue)
            {
                writer.WritePropertyName("width");
                writer.WriteValue(value.Opacity);
            }

            if (value.IsItalic.HasValue)
            {
                writer.WritePropertyName("hasOverLay");
                writer.WriteValue(value.IsItalic);
            }

            if (value.Indent.HasValue)
            {
                writer.WritePropertyName("type");
                writer.WriteValue(value.Indent);
            }

            if (value.Text != null)
            {
                writer.WritePropertyName("submitCommand");
                writer.WriteValue(value.Text);
            }

            if (value.Alignment != null)
            {
                writer.WritePropertyName("option");
                WriteDropDownOption(writer, value.Alignment);
            }

            if (value.Border != null)
            {
                writer.WritePropertyName("cornerFold");
                WriteCornerFold(writer, value.Border);
            }

            if (value.Borders != null)
            {
                writer.WritePropertyName("icons");
                WriteIconList(writer, value.Borders);
            }

            if (value.FillColor != null)
            {
                writer.WritePropertyName("pattern");
                writer.WriteValue(value.FillColor);
            }

            if (value.PatternColor != null)
            {
                writer.WritePropertyName("placeholder");
                writer.WriteValue(value.PatternColor);
            }

            if (value.IsEnabled.HasValue)
            {
                writer.WritePropertyName("excludeLiteral");
                writer.WriteValue(value.IsEnabled);
            }

            if (value.IsHidden.HasValue)
            {
                writer.WritePropertyName("excludePlaceholder");
                writer.WriteValue(value.IsHidden);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a template-layout object. Rows and Columns give rowCount and colCount. Headers
        /// and Footers give rowSize and colSize, arrays of {start, size}. Cells gives
        /// cellStyleList, an array of arrays of cell-style-info objects, each of which can hold a
        /// full cell style. MinValue and MaxValue give totalWidth and totalHeight.
        /// </summary>
        private static void WriteTemplateLayout(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.ShapeData value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Rows.HasValue)
            {
                writer.WritePropertyName("rowCount");
                writer.WriteValue(value.Rows);
            }

            if (value.Columns.HasValue)
            {
                writer.WritePropertyName("colCount");
                writer.WriteValue(value.Columns);
            }

            if (value.Headers != null)
            {
                writer.WritePropertyName("rowSize");
                WriteSizeInfos(writer, value.Headers);
            }

            if (value.Footers != null)
            {
                writer.WritePropertyName("colSize");
                WriteSizeInfos(writer, value.Footers);
            }

            if (value.Cells != null)
            {
                writer.WritePropertyName("cellStyleList");
                WriteItemCollections(writer, value.Cells);
            }

            // Data is handed to a new serializer from JsonSerializer.CreateDefault, which applies
            // JsonConvert.DefaultSettings. The shape under sparklines therefore depends on the
            // runtime type of Data and on those process-wide settings, not on any writer in this
            // class.
            if (value.Data != null)
            {
                writer.WritePropertyName("sparklines");
                Newtonsoft.Json.JsonSerializer.CreateDefault().Serialize(writer, value.Data);
            }

            if (value.MinValue.HasValue)
            {
                writer.WritePropertyName("totalWidth");
                writer.WriteValue(value.MinValue);
            }

            if (value.MaxValue.HasValue)
            {
                writer.WritePropertyName("totalHeight");
                writer.WriteValue(value.MaxValue);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a size entry for rowSize and colSize: Horizontal as start and Vertical as size.
        /// </summary>
        private static void WriteSizeInfo(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Horizontal.HasValue)
            {
                writer.WritePropertyName("start");
                writer.WriteValue(value.Horizontal);
            }

            if (value.Vertical.HasValue)
            {
                writer.WritePropertyName("size");
                writer.WriteValue(value.Vertical);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes one entry of a cellStyleList row. Font is a full cell style written by
        /// WriteCellStyle, which is the recursive link back to the top of the tree. Size and
        /// Spacing give spanWidth and spanHeight, Bold gives isSpan, and Border gives the span
        /// object.
        /// </summary>
        private static void WriteCellStyleInfo(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.CellAppearance value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Font != null)
            {
                writer.WritePropertyName("style");
                WriteCellStyle(writer, value.Font);
            }

            if (value.Size.HasValue)
            {
                writer.WritePropertyName("spanWidth");
                writer.WriteValue(value.Size);
            }

            if (value.Spacing.HasValue)
            {
                writer.WritePropertyName("spanHeight");
                writer.WriteValue(value.Spacing);
            }

            if (value.Bold.HasValue)
            {
                writer.WritePropertyName("isSpan");
                writer.WriteValue(value.Bold);
            }

            if (value.Border != null)
            {
                writer.WritePropertyName("span");
                WriteSpanInfo(writer, value.Border);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a span object: Leading, Trailing, Upper and Lower as rowOffset, colOffset,
        /// rowCount and colCount.
        /// </summary>
        private static void WriteSpanInfo(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.Insets value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Leading.HasValue)
            {
                writer.WritePropertyName("rowOffset");
                writer.WriteValue(value.Leading);
            }

            if (value.Trailing.HasValue)
            {
                writer.WritePropertyName("colOffset");
                writer.WriteValue(value.Trailing);
            }

            if (value.Upper.HasValue)
            {
                writer.WritePropertyName("rowCount");
                writer.WriteValue(value.Upper);
            }

            if (value.Lower.HasValue)
            {
                writer.WritePropertyName("colCount");
                writer.WriteValue(value.Lower);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a resolver object. Items and Elements are separate lists written under
        /// spillRanges and spillRangs, each an array of range objects, and both appear when both
        /// are set. Required gives allowDynamicArray and Primary gives a single range. Text gives
        /// templatejson, written as a string rather than parsed into JSON.
        /// </summary>
        private static void WriteResolver(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.ListGroup value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Items != null)
            {
                writer.WritePropertyName("spillRanges");
                WriteRanges(writer, value.Items);
            }

            if (value.Elements != null)
            {
                writer.WritePropertyName("spillRangs");
                WriteRanges(writer, value.Elements);
            }

            if (value.Required.HasValue)
            {
                writer.WritePropertyName("allowDynamicArray");
                writer.WriteValue(value.Required);
            }

            if (value.Primary != null)
            {
                writer.WritePropertyName("range");
                WriteRange(writer, value.Primary);
            }

            if (value.Text != null)
            {
                writer.WritePropertyName("templatejson");
                writer.WriteValue(value.Text);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a range object from a Thickness: Left as row, Top as col, Right as rowCount and
        /// Bottom as colCount. For Left=2, Top=1, Right=3 and Bottom=4, the output is
        /// {"row":2,"col":1,"rowCount":3,"colCount":4}.
        /// </summary>
        private static void WriteRange(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.Thickness value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Left.HasValue)
            {
                writer.WritePropertyName("row");
                writer.WriteValue(value.Left);
            }

            if (value.Top.HasValue)
            {
                writer.WritePropertyName("col");
                writer.WriteValue(value.Top);
            }

            if (value.Right.HasValue)
            {
                writer.WritePropertyName("rowCount");
                writer.WriteValue(value.Right);
            }

            if (value.Bottom.HasValue)
            {
                writer.WritePropertyName("colCount");
                writer.WriteValue(value.Bottom);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes the table form of a data source: Title as datamanagerTable, Rules as the columns
        /// array and Note as viewName. It is reached from WriteStyleValueSet only when neither Name
        /// nor Values is set.
        /// </summary>
        private static void WriteDataSourceTable(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleRuleSet value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Title != null)
            {
                writer.WritePropertyName("datamanagerTable");
                writer.WriteValue(value.Title);
            }

            if (value.Rules != null)
            {
                writer.WritePropertyName("columns");
                WriteColumnInfos(writer, value.Rules);
            }

            if (value.Note != null)
            {
                writer.WritePropertyName("viewName");
                writer.WriteValue(value.Note);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a column object: Key as value, Value as name and Weight as width, each left out
        /// when unset.
        /// </summary>
        private static void WriteColumnInfo(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule2 value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Key != null)
            {
                writer.WritePropertyName("value");
                writer.WriteValue(value.Key);
            }

            if (value.Value != null)
            {
                writer.WritePropertyName("name");
                writer.WriteValue(value.Value);
            }

            if (value.Weight.HasValue)
            {
                writer.WritePropertyName("width");
                writer.WriteValue(value.Weight);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a single-key object with Label under typeName.
        /// </summary>
        private static void WriteLabelItem(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.LabelItem value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Label != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Label);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a two-key object: Key as typeName and the nullable Enabled as forStartDate.
        /// </summary>
        private static void WriteKeyFlag(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.KeyFlag value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Key != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Key);
            }

            if (value.Enabled.HasValue)
            {
                writer.WritePropertyName("forStartDate");
                writer.WriteValue(value.Enabled);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a single-key object with Code under typeName.
        /// </summary>
        private static void WriteCodeItem(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.CodeItem value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Code != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Code);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a single-key object with Title under typeName.
        /// </summary>
        private static void WriteTitleItem(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.TitleItem value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Title != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Title);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a single-key object with Description under typeName.
        /// </summary>
        private static void WriteDescriptionItem(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.DescriptionItem value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Description != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Description);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a single-key object with Identifier under typeName.
        /// </summary>
        private static void WriteIdentifierItem(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.IdentifierItem value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Identifier != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Identifier);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a Gantt cell-type object, with Name as typeName. Top, Bottom, Left, Right and
        /// Diagonal become leftTextStyle, topTextStyle, rightTextStyle, bottomTextStyle and
        /// insideTextStyle. Bold, Italic, Underline, Strike and Shadow become the five tips and
        /// allow flags. These are the same keys WriteCellTypeOptions writes for this purpose.
        /// </summary>
        private static void WriteGanttCellType(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleDefinition3 value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Name != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Name);
            }

            if (value.Top != null)
            {
                writer.WritePropertyName("leftTextStyle");
                WriteTextStyle(writer, value.Top);
            }

            if (value.Bottom != null)
            {
                writer.WritePropertyName("topTextStyle");
                WriteTextStyle(writer, value.Bottom);
            }

            if (value.Left != null)
            {
                writer.WritePropertyName("rightTextStyle");
                WriteTextStyle(writer, value.Left);
            }

            if (value.Right != null)
            {
                writer.WritePropertyName("bottomTextStyle");
                WriteTextStyle(writer, value.Right);
            }

            if (value.Diagonal != null)
            {
                writer.WritePropertyName("insideTextStyle");
                WriteTextStyle(writer, value.Diagonal);
            }

            if (value.Bold.HasValue)
            {
                writer.WritePropertyName("showDefaultTips");
                writer.WriteValue(value.Bold);
            }

            if (value.Italic.HasValue)
            {
                writer.WritePropertyName("allowMoveOrResizeTask");
                writer.WriteValue(value.Italic);
            }

            if (value.Underline.HasValue)
            {
                writer.WritePropertyName("allowLinkTask");
                writer.WriteValue(value.Underline);
            }

            if (value.Strike.HasValue)
            {
                writer.WritePropertyName("allowChangeProgress");
                writer.WriteValue(value.Strike);
            }

            if (value.Shadow.HasValue)
            {
                writer.WritePropertyName("allowDragNewTask");
                writer.WriteValue(value.Shadow);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a timescale cell-type object. Label becomes typeName, Width becomes marginTop,
        /// Height becomes marginBottom and Kind becomes backColor. Start, Middle and End become the
        /// three tier text styles, and Visible becomes allowDragScroll.
        /// </summary>
        private static void WriteTimescaleCellType(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.ChartStyle value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Label != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Label);
            }

            if (value.Width.HasValue)
            {
                writer.WritePropertyName("marginTop");
                writer.WriteValue(value.Width);
            }

            if (value.Height.HasValue)
            {
                writer.WritePropertyName("marginBottom");
                writer.WriteValue(value.Height);
            }

            if (value.Kind != null)
            {
                writer.WritePropertyName("backColor");
                writer.WriteValue(value.Kind);
            }

            if (value.Start != null)
            {
                writer.WritePropertyName("topTierTextStyle");
                WriteTextStyle(writer, value.Start);
            }

            if (value.Middle != null)
            {
                writer.WritePropertyName("middleTierTextStyle");
                WriteTextStyle(writer, value.Middle);
            }

            if (value.End != null)
            {
                writer.WritePropertyName("bottomTierTextStyle");
                WriteTextStyle(writer, value.End);
            }

            if (value.Visible.HasValue)
            {
                writer.WritePropertyName("allowDragScroll");
                writer.WriteValue(value.Visible);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a file-upload cell-type object, with Name as typeName. Left, Top, Right and
        /// Bottom become marginTop, marginRight, marginBottom and marginLeft. Opacity becomes
        /// maxSize and Color becomes accept; Underline, Strike and Hidden become the three enable
        /// flags, and Tag becomes valuePath.
        /// </summary>
        private static void WriteFileUploadCellType(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.ShapeFormat value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Name != null)
            {
                writer.WritePropertyName("typeName");
                writer.WriteValue(value.Name);
            }

            if (value.Left.HasValue)
            {
                writer.WritePropertyName("marginTop");
                writer.WriteValue(value.Left);
            }

            if (value.Top.HasValue)
            {
                writer.WritePropertyName("marginRight");
                writer.WriteValue(value.Top);
            }

            if (value.Right.HasValue)
            {
                writer.WritePropertyName("marginBottom");
                writer.WriteValue(value.Right);
            }

            if (value.Bottom.HasValue)
            {
                writer.WritePropertyName("marginLeft");
                writer.WriteValue(value.Bottom);
            }

            if (value.Opacity.HasValue)
            {
                writer.WritePropertyName("maxSize");
                writer.WriteValue(value.Opacity);
            }

            if (value.Color != null)
            {
                writer.WritePropertyName("accept");
                writer.WriteValue(value.Color);
            }

            if (value.Underline.HasValue)
            {
                writer.WritePropertyName("isPreviewEnabled");
                writer.WriteValue(value.Underline);
            }

            if (value.Strike.HasValue)
            {
                writer.WritePropertyName("isDownloadEnabled");
                writer.WriteValue(value.Strike);
            }

            if (value.Hidden.HasValue)
            {
                writer.WritePropertyName("isClearEnabled");
                writer.WriteValue(value.Hidden);
            }

            if (value.Tag != null)
            {
                writer.WritePropertyName("valuePath");
                writer.WriteValue(value.Tag);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// Writes a text-style object: Source as font, Target as color and Index as textDecoration.
        /// Index is written as a raw number here, without the TextDecoration converter that
        /// WriteCellStyle applies to its own textDecoration key.
        /// </summary>
        private static void WriteTextStyle(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.IndexedRef value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Source != null)
            {
                writer.WritePropertyName("font");
                writer.WriteValue(value.Source);
            }

            if (value.Target != null)
            {
                writer.WritePropertyName("color");
                writer.WriteValue(value.Target);
            }

            if (value.Index.HasValue)
            {
                writer.WritePropertyName("textDecoration");
                writer.WriteValue(value.Index);
            }

            writer.WriteEndObject();
        }


        /// <summary>
        /// All list writers share one shape. A null list becomes JSON null and an empty list
        /// becomes []. Every element, null ones included, is passed to the element writer, which
        /// writes null for a null element, so the array length always equals the list count and the
        /// order follows enumeration order. Here each element is a button object from
        /// WriteButtonOptions.
        /// </summary>
        private static void WriteButtonOptionsList(Newtonsoft.Json.JsonWriter writer,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData item in value)
            {
                WriteButtonOptions(writer, item);
            }

            writer.WriteEndArray();
        }


        /// <summary>
        /// Writes an array of drop-down objects from WriteCommandOptions, one per entry.
        /// </summary>
        private static void WriteCommandOptionsList(Newtonsoft.Json.JsonWriter writer,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry2> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry2 item in value)
            {
                WriteCommandOptions(writer, item);
            }

            writer.WriteEndArray();
        }


        /// <summary>
        /// Writes an array of gradient stops. The element type is the WorksheetStyles DataPoint,
        /// shared by WriteFill, WriteLinearGradient and WritePathGradient.
        /// </summary>
        private static void WriteGradientStops(Newtonsoft.Json.JsonWriter writer,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.DataPoint> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.DataPoint item in value)
            {
                WriteGradientStop(writer, item);
            }

            writer.WriteEndArray();
        }


        /// <summary>
        /// Writes an array whose elements are strings or text-and-value objects, chosen per element
        /// by WriteStyleKey2.
        /// </summary>
        private static void WriteStyleKeyList(Newtonsoft.Json.JsonWriter writer,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleKey2> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StyleKey2 item in value)
            {
                WriteStyleKey2(writer, item);
            }

            writer.WriteEndArray();
        }


        /// <summary>
        /// Writes the items array for check-box and radio lists. Each element is chosen by
        /// WriteStyleItem2, which prefers the object form to the name.
        /// </summary>
        private static void WriteStyleItemList(Newtonsoft.Json.JsonWriter writer,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleItem2> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StyleItem2 item in value)
            {
                WriteStyleItem2(writer, item);
            }

            writer.WriteEndArray();
        }


        /// <summary>
        /// Writes an array of mixed elements from WriteConditionalSpec. One array can hold strings,
        /// objects, nested arrays and scalars side by side.
        /// </summary>
        private static void WriteConditionalSpecList(Newtonsoft.Json.JsonWriter writer,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.ConditionalSpec> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.ConditionalSpec item in value)
            {
                WriteConditionalSpec(writer, item);
            }

            writer.WriteEndArray();
        }


        /// <summary>
        /// Writes an array of empty objects, one per entry. It serves masks in drop-down options
        /// and one branch of WriteConditionalSpec; when a spec's Ranges is chosen, the items array
        /// contains nested arrays such as [[{},{}]].
        /// </summary>
        private static void WriteEmptyOptionsList(Newtonsoft.Json.JsonWriter writer,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.EmptyOptions> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.EmptyOptions item in value)
            {
                WriteEmptyOptions(writer, item);
            }

            writer.WriteEndArray();
        }


        /// <summary>
        /// Writes an array of icon objects from WriteIcon.
        /// </summary>
        private static void WriteIconList(Newtonsoft.Json.JsonWriter writer,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.RangeEntry> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.RangeEntry item in value)
            {
                WriteIcon(writer, item);
            }

            writer.WriteEndArray();
        }


        /// <summary>
        /// Writes an array of color-group objects for the groups key.
        /// </summary>
        private static void WriteColorGroups(Newtonsoft.Json.JsonWriter writer,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleSection> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StyleSection item in value)
            {
                WriteColorGroup(writer, item);
            }

            writer.WriteEndArray();
        }


        /// <summary>
        /// Writes an array of numbers and strings. For three values holding DoubleValue 1.5,
        /// TextValue "auto", and neither, the output is [1.5, "auto", null].
        /// </summary>
        private static void WriteDoubleOrTextList(Newtonsoft.Json.JsonWriter writer,
            System.Collections.Generic.IReadOnlyList<DoubleOrTextValue> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (DoubleOrTextValue item in value)
            {
                WriteDoubleOrText(writer, item);
            }

            writer.WriteEndArray();
        }


        /// <summary>
        /// Writes the top-level items array of drop-down options. Its elements are NestedStyleItem,
        /// whose children switch to StyleItem one level down.
        /// </summary>
        private static void WriteNestedListItems(Newtonsoft.Json.JsonWriter writer,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.NestedStyleItem> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.NestedStyleItem item in value)
            {
                WriteNestedListItem(writer, item);
            }

            writer.WriteEndArray();
        }


        /// <summary>
        /// Writes an array of binding objects for bindingInfos.
        /// </summary>
        private static void WriteBindingInfos(Newtonsoft.Json.JsonWriter writer,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleDefinition> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StyleDefinition item in value)
            {
                WriteBindingInfo(writer, item);
            }

            writer.WriteEndArray();
        }


        /// <summary>
        /// Recursive partner of WriteListItem: each element may write its own items array by
        /// calling this method again.
        /// </summary>
        private static void WriteListItems(Newtonsoft.Json.JsonWriter writer,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleItem> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StyleItem item in value)
            {
                WriteListItem(writer, item);
            }

            writer.WriteEndArray();
        }


        /// <summary>
        /// Writes the outer array of colors, one inner array per StringCollectionData, each built
        /// by WriteStringCollection.
        /// </summary>
        private static void WriteStringCollections(Newtonsoft.Json.JsonWriter writer,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StringCollectionData> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StringCollectionData item in value)
            {
                WriteStringCollection(writer, item);
            }

            writer.WriteEndArray();
        }


        /// <summary>
        /// Writes the innermost array of the colors structure. Each string goes out through
        /// WriteValue, and a null string is written as JSON null, so nulls keep their positions in
        /// the array.
        /// </summary>
        private static void WriteStrings(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<string> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (string item in value)
            {
                writer.WriteValue(item);
            }

            writer.WriteEndArray();
        }


        /// <summary>
        /// Writes an array of size objects for rowSize or colSize.
        /// </summary>
        private static void WriteSizeInfos(Newtonsoft.Json.JsonWriter writer,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding item in value)
            {
                WriteSizeInfo(writer, item);
            }

            writer.WriteEndArray();
        }


        /// <summary>
        /// Writes the outer array of cellStyleList, one inner array per ItemCollection.
        /// </summary>
        private static void WriteItemCollections(Newtonsoft.Json.JsonWriter writer,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.ItemCollection> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.ItemCollection item in value)
            {
                WriteItemCollection(writer, item);
            }

            writer.WriteEndArray();
        }


        /// <summary>
        /// Writes the inner array of cellStyleList. Each element may contain a full cell style.
        /// </summary>
        private static void WriteCellStyleInfos(Newtonsoft.Json.JsonWriter writer,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.CellAppearance> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.CellAppearance item in value)
            {
                WriteCellStyleInfo(writer, item);
            }

            writer.WriteEndArray();
        }


        /// <summary>
        /// Writes an array of range objects for spillRanges and spillRangs.
        /// </summary>
        private static void WriteRanges(Newtonsoft.Json.JsonWriter writer,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.Thickness> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.Thickness item in value)
            {
                WriteRange(writer, item);
            }

            writer.WriteEndArray();
        }


        /// <summary>
        /// Writes an array of column objects for a data-source table.
        /// </summary>
        private static void WriteColumnInfos(Newtonsoft.Json.JsonWriter writer,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule2> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule2 item in value)
            {
                WriteColumnInfo(writer, item);
            }

            writer.WriteEndArray();
        }


        /// <summary>
        /// Choice writer for the default style, which writes exactly one value. Appearance wins and
        /// produces a cell-style object; otherwise a set IsEnabled produces a bare boolean;
        /// otherwise the result is null. With Appearance set and IsEnabled=true, the object is
        /// written and the boolean dropped. The early returns ensure that only one value follows
        /// the defaultStyle key.
        /// </summary>
        private static void WriteFormatSettings(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.FormatSettings value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            if (value.Appearance != null)
            {
                WriteCellStyle(writer, value.Appearance);
                return;
            }

            if (value.IsEnabled.HasValue)
            {
                writer.WriteValue(value.IsEnabled);
                return;
            }

            // The closing null completes the property name the caller has already written, so the
            // output still pairs a name with a value when no alternative is set. Every choice
            // writer below ends the same way.
            writer.WriteNull();
        }


        /// <summary>
        /// Choice writer for backColor. Key, a string reference, takes precedence and is written as
        /// a string; otherwise Definition is written as a fill object by WriteFill; otherwise the
        /// result is null.
        /// </summary>
        private static void WriteStyleDefinitionEntry(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.StyleDefinitionEntry value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            if (value.Key != null)
            {
                writer.WriteValue(value.Key);
                return;
            }

            if (value.Definition != null)
            {
                WriteFill(writer, value.Definition);
                return;
            }

            writer.WriteNull();
        }


        private static void WriteStyleEntry(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.StyleEntry value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            if (value.Key != null)
            {
                writer.WriteValue(value.Key);
                return;
            }

            if (value.Record != null)
            {
                WriteStyleRecord(writer, value.Record);
                return;
            }

            writer.WriteNull();
        }


        /// <summary>
        /// Writes one integer-or-text scalar, with LongValue preferred. LongValue=3 with TextValue
        /// "x" writes 3, only TextValue writes "x", and neither writes null.
        /// </summary>
        private static void WriteIntegerValue(Newtonsoft.Json.JsonWriter writer, IntegerValue value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            if (value.LongValue.HasValue)
            {
                writer.WriteValue(value.LongValue);
                return;
            }

            if (value.TextValue != null)
            {
                writer.WriteValue(value.TextValue);
                return;
            }

            writer.WriteNull();
        }


        /// <summary>
        /// Scalar choice for a fill's type. Mode, converted through the BrushPattern converter,
        /// wins over Text, and neither set gives null.
        /// </summary>
        private static void WriteTextAlignmentSettings(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.TextAlignmentSettings value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            if (value.Mode.HasValue)
            {
                writer.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.BrushPattern?, NullableEnumConverter<
                    GrapeCity.Documents.Excel.AutoIo.Styles.BrushPattern>>.Instance.ConvertBack(value.Mode));
                return;
            }

            if (value.Text != null)
            {
                writer.WriteValue(value.Text);
                return;
            }

            writer.WriteNull();
        }


        /// <summary>
        /// Number-or-text scalar used for value, boxSize, size and marks, with DoubleValue taking
        /// priority. DoubleValue=0 with TextValue "auto" writes 0, because HasValue is tested
        /// rather than the number. Only TextValue writes "auto", and neither writes null.
        /// </summary>
        private static void WriteDoubleOrText(Newtonsoft.Json.JsonWriter writer, DoubleOrTextValue value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            if (value.DoubleValue.HasValue)
            {
                writer.WriteValue(value.DoubleValue);
                return;
            }

            if (value.TextValue != null)
            {
                writer.WriteValue(value.TextValue);
                return;
            }

            writer.WriteNull();
        }


        /// <summary>
        /// Writes a list-key element. The Name string is checked first and the Style object second,
        /// the reverse of WriteStyleItem2, so an element with both set writes only the string here.
        /// </summary>
        private static void WriteStyleKey2(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleKey2 value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            if (value.Name != null)
            {
                writer.WriteValue(value.Name);
                return;
            }

            if (value.Style != null)
            {
                WriteValueEntry(writer, value.Style);
                return;
            }

            writer.WriteNull();
        }


        /// <summary>
        /// Choice for caption. Rows is serialized with a new default serializer, so its JSON shape
        /// follows its runtime type and JsonConvert.DefaultSettings. Caption is written as a string
        /// only when Rows is null.
        /// </summary>
        private static void WriteJsonTableData(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.JsonTableData value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            if (value.Rows != null)
            {
                Newtonsoft.Json.JsonSerializer.CreateDefault().Serialize(writer, value.Rows);
                return;
            }

            if (value.Caption != null)
            {
                writer.WriteValue(value.Caption);
                return;
            }

            writer.WriteNull();
        }


        /// <summary>
        /// Writes a list-item element for check-box and radio lists. Style is written as a
        /// text-and-value object when set, and Name as a string only when Style is null.
        /// </summary>
        private static void WriteStyleItem2(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleItem2 value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            if (value.Style != null)
            {
                WriteValueEntry(writer, value.Style);
                return;
            }

            if (value.Name != null)
            {
                writer.WriteValue(value.Name);
                return;
            }

            writer.WriteNull();
        }


        /// <summary>
        /// Five-way choice for combo-box and cell-type items, in priority order: Name as a string,
        /// Rule as a text-and-value object, Ranges as an array of empty objects, Flag, then
        /// Threshold as scalars. The first populated member wins and the rest are dropped;
        /// Flag=true with Threshold=5 writes true.
        /// </summary>
        private static void WriteConditionalSpec(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.ConditionalSpec value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            if (value.Name != null)
            {
                writer.WriteValue(value.Name);
                return;
            }

            if (value.Rule != null)
            {
                WriteCellDetail(writer, value.Rule);
                return;
            }

            if (value.Ranges != null)
            {
                WriteEmptyOptionsList(writer, value.Ranges);
                return;
            }

            if (value.Flag.HasValue)
            {
                writer.WriteValue(value.Flag);
                return;
            }

            if (value.Threshold.HasValue)
            {
                writer.WriteValue(value.Threshold);
                return;
            }

            writer.WriteNull();
        }


        /// <summary>
        /// Number-or-time choice for max, min and step. A set Width is written as a number;
        /// otherwise Margin becomes a time object through WriteTime; otherwise the result is null.
        /// </summary>
        private static void WriteStyleSize(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleSize value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            if (value.Width.HasValue)
            {
                writer.WriteValue(value.Width);
                return;
            }

            if (value.Margin != null)
            {
                WriteTime(writer, value.Margin);
                return;
            }

            writer.WriteNull();
        }


        /// <summary>
        /// Data-source choice: Name as a string first, then Values through a new default
        /// serializer, then RuleSet as a table object through WriteDataSourceTable, else null. Only
        /// one form is written for a given value, so a Name hides any Values or RuleSet.
        /// </summary>
        private static void WriteStyleValueSet(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleValueSet value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            if (value.Name != null)
            {
                writer.WriteValue(value.Name);
                return;
            }

            if (value.Values != null)
            {
                Newtonsoft.Json.JsonSerializer.CreateDefault().Serialize(writer, value.Values);
                return;
            }

            if (value.RuleSet != null)
            {
                WriteDataSourceTable(writer, value.RuleSet);
                return;
            }

            writer.WriteNull();
        }


        /// <summary>
        /// Writes an inner colors element: an array of strings when Items is set, null otherwise.
        /// This method never writes an object, which keeps colors an array of arrays or nulls.
        /// </summary>
        private static void WriteStringCollection(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.StringCollectionData value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            if (value.Items != null)
            {
                WriteStrings(writer, value.Items);
                return;
            }

            writer.WriteNull();
        }


        /// <summary>
        /// Writes an inner cellStyleList element: an array of cell-style infos when Entries is set,
        /// null otherwise. Each info may again contain a full cell style, which continues the
        /// recursion into WriteCellStyle.
        /// </summary>
        private static void WriteItemCollection(Newtonsoft.Json.JsonWriter writer,
            GrapeCity.Documents.Excel.AutoIo.Styles.ItemCollection value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            if (value.Entries != null)
            {
                WriteCellStyleInfos(writer, value.Entries);
                return;
            }

            writer.WriteNull();
        }
    }
}
