namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// Serializes the worksheet style model to JSON. Each writer emits a JSON null for a null
    /// input. A member that is null or has no value is left out of the output entirely. A reader
    /// can therefore tell "member absent" apart from "whole object null". Members appear in the
    /// output in statement order.
    /// </summary>
    internal class StyleJsonWriter
    {
        /// <summary>
        /// Entry point for a whole style set. The result is an object holding at most one member,
        /// "lossless". When Styles is null it is an empty object, not null.
        /// </summary>
        public static void WriteWorksheetStyleSet(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.StyleSheetHolder b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            // The object is opened only after the null check, so a null holder never leaves an
            // unclosed object on the writer.
            a.WriteStartObject();
            if (b.Styles != null)
            {
                a.WritePropertyName("lossless");
                StyleJsonWriter.WriteStyleSet(a, b.Styles);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Writes the inner style set as an object with an optional "defaultStyle" member. The
        /// member is omitted when Format is null.
        /// </summary>
        private static void WriteStyleSet(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.StyleSet b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Format != null)
            {
                a.WritePropertyName("defaultStyle");
                // WriteFormatSettings may write a bare boolean or null instead of an object, so
                // "defaultStyle" is not always an object.
                WriteFormatSettings(a, b.Format);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Writes one cell style. The JSON key names do not follow the C# member names; for example
        /// Font goes out as "backColor" and Fill as "font". The key names are what a reader of this
        /// format matches on. Renaming a member must not change the key written beside it, and
        /// changing a key changes the format.
        /// </summary>
        public static void WriteCellStyle(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Font != null)
            {
                a.WritePropertyName("backColor");
                // WriteStyleDefinitionEntry writes either a plain string or a fill object, so this
                // member's JSON type varies per style.
                WriteStyleDefinitionEntry(a, b.Font);
            }

            if (b.NumberFormat != null)
            {
                a.WritePropertyName("foreColor");
                a.WriteValue(b.NumberFormat);
            }

            if (b.HorizontalAlignment.HasValue)
            {
                a.WritePropertyName("hAlign");
                // The nullable int is converted back to the HorizontalAlignment2 enum before
                // writing. The JSON value is therefore whatever that converter produces for the
                // enum, not necessarily the raw integer.
                a.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2?, NullableEnumConverter<
                    GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2>>.Instance.ConvertBack(b.HorizontalAlignment));
            }

            if (b.VerticalAlignment.HasValue)
            {
                a.WritePropertyName("vAlign");
                // Same enum round trip as hAlign, using VerticalAlignment2.
                a.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2?, NullableEnumConverter<
                    GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2>>.Instance.ConvertBack(b.VerticalAlignment));
            }

            if (b.Fill != null)
            {
                a.WritePropertyName("font");
                // FontConverter.ConvertBack turns the FontKey into the string form stored in the
                // JSON.
                a.WriteValue(ValueConverter<string, GrapeCity.Documents.Excel.AutoIo.Styles.FontKey, FontConverter>.Instance.ConvertBack(b.Fill));
            }

            if (b.Hyperlink != null)
            {
                a.WritePropertyName("themeFont");
                a.WriteValue(b.Hyperlink);
            }

            if (b.Borders != null)
            {
                a.WritePropertyName("formatter");
                // WriteStyleEntry writes either a plain key string or a full record object under
                // this one name.
                WriteStyleEntry(a, b.Borders);
            }

            // The six border members each map to a fixed key. The key order here is left, top,
            // right, bottom, then the two diagonals. The mapping from member to key is fixed by
            // this method, not by the member names.
            if (b.LeftBorder != null)
            {
                a.WritePropertyName("borderLeft");
                WriteBorderLine(a, b.LeftBorder);
            }

            if (b.RightBorder != null)
            {
                a.WritePropertyName("borderTop");
                WriteBorderLine(a, b.RightBorder);
            }

            if (b.TopBorder != null)
            {
                a.WritePropertyName("borderRight");
                WriteBorderLine(a, b.TopBorder);
            }

            if (b.BottomBorder != null)
            {
                a.WritePropertyName("borderBottom");
                WriteBorderLine(a, b.BottomBorder);
            }

            if (b.DiagonalBorder != null)
            {
                a.WritePropertyName("diagonalUp");
                WriteBorderLine(a, b.DiagonalBorder);
            }

            if (b.DiagonalUpBorder != null)
            {
                a.WritePropertyName("diagonalDown");
                WriteBorderLine(a, b.DiagonalUpBorder);
            }

            if (b.Wrap.HasValue)
            {
                a.WritePropertyName("locked");
                a.WriteValue(b.Wrap);
            }

            if (b.Rotation.HasValue)
            {
                a.WritePropertyName("textIndent");
                a.WriteValue(b.Rotation);
            }

            if (b.ShrinkToFit.HasValue)
            {
                a.WritePropertyName("hidden");
                a.WriteValue(b.ShrinkToFit);
            }

            if (b.Locked.HasValue)
            {
                a.WritePropertyName("wordWrap");
                a.WriteValue(b.Locked);
            }

            if (b.Italic.HasValue)
            {
                a.WritePropertyName("showEllipsis");
                a.WriteValue(b.Italic);
            }

            if (b.Strikethrough.HasValue)
            {
                a.WritePropertyName("shrinkToFit");
                a.WriteValue(b.Strikethrough);
            }

            if (b.Superscript.HasValue)
            {
                a.WritePropertyName("isVerticalText");
                a.WriteValue(b.Superscript);
            }

            if (b.Comment != null)
            {
                a.WritePropertyName("backgroundImage");
                a.WriteValue(b.Comment);
            }

            if (b.Indent.HasValue)
            {
                a.WritePropertyName("backgroundImageLayout");
                a.WriteValue(b.Indent);
            }

            if (b.Color != null)
            {
                a.WritePropertyName("cellType");
                // The nested cell type goes through WriteCellTypeOptions, which can emit keys for
                // any cell type plus arbitrary extra members.
                WriteCellTypeOptions(a, b.Color);
            }

            if (b.Visible.HasValue)
            {
                a.WritePropertyName("tabStop");
                a.WriteValue(b.Visible);
            }

            if (b.Formula != null)
            {
                a.WritePropertyName("name");
                a.WriteValue(b.Formula);
            }

            if (b.Hint != null)
            {
                a.WritePropertyName("parentName");
                a.WriteValue(b.Hint);
            }

            if (b.Underline.HasValue)
            {
                a.WritePropertyName("textDecoration");
                // Underline is converted back to the TextDecoration enum before writing.
                a.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.TextDecoration?, NullableEnumConverter<
                    GrapeCity.Documents.Excel.AutoIo.Styles.TextDecoration>>.Instance.ConvertBack(b.Underline));
            }

            if (b.Gradient != null)
            {
                a.WritePropertyName("decoration");
                // Despite the key, this writes the icon options object (cornerFold and icons).
                WriteIconOptions(a, b.Gradient);
            }

            if (b.Runs != null)
            {
                a.WritePropertyName("cellButtons");
                // An empty list writes [], and a null element inside it writes null. Element order
                // is preserved.
                WriteButtonOptionsList(a, b.Runs);
            }

            if (b.Conditions != null)
            {
                a.WritePropertyName("dropDowns");
                WriteCommandOptionsList(a, b.Conditions);
            }

            if (b.ColumnWidth.HasValue)
            {
                a.WritePropertyName("imeMode");
                a.WriteValue(b.ColumnWidth);
            }

            if (b.Tag != null)
            {
                a.WritePropertyName("watermark");
                a.WriteValue(b.Tag);
            }

            if (b.Label != null)
            {
                a.WritePropertyName("cellPadding");
                a.WriteValue(b.Label);
            }

            if (b.TextEffect != null)
            {
                a.WritePropertyName("labelOptions");
                // WriteLabelOptions is also public, so callers may write label options on their
                // own outside a cell style.
                WriteLabelOptions(a, b.TextEffect);
            }

            if (b.Merged.HasValue)
            {
                a.WritePropertyName("quotePrefix");
                a.WriteValue(b.Merged);
            }

            if (b.Height.HasValue)
            {
                a.WritePropertyName("textOrientation");
                a.WriteValue(b.Height);
            }

            if (b.AllowBlank.HasValue)
            {
                a.WritePropertyName("applyFont");
                a.WriteValue(b.AllowBlank);
            }

            if (b.Printable.HasValue)
            {
                a.WritePropertyName("applyFill");
                a.WriteValue(b.Printable);
            }

            if (b.Embossed.HasValue)
            {
                a.WritePropertyName("applyAlignment");
                a.WriteValue(b.Embossed);
            }

            if (b.Outlined.HasValue)
            {
                a.WritePropertyName("applyBorder");
                a.WriteValue(b.Outlined);
            }

            if (b.Shadowed.HasValue)
            {
                a.WritePropertyName("applyProtection");
                a.WriteValue(b.Shadowed);
            }

            if (b.Kerning.HasValue)
            {
                a.WritePropertyName("applyNumberFormat");
                a.WriteValue(b.Kerning);
            }

            // Every property written above is a name followed by exactly one value, so the object
            // closes in a valid writer state even when all members are absent.
            a.WriteEndObject();
        }


        /// <summary>
        /// Writes a name/value pair. Name goes to "formatCached" and Value to
        /// "customerCultureName".
        /// </summary>
        private static void WriteNameValuePair(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.NameValuePair b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Name != null)
            {
                a.WritePropertyName("formatCached");
                a.WriteValue(b.Name);
            }

            if (b.Value != null)
            {
                a.WritePropertyName("customerCultureName");
                a.WriteValue(b.Value);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Writes the fixed members first, then copies every property of the Extra JSON object
        /// after them. Extra properties are written with their own names. The writer does not check
        /// whether a name was already written in this object, so an Extra key matching a fixed key
        /// produces a repeated name.
        /// </summary>
        private static void WriteExtendedStyleData(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.ExtendedStyleData b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Name != null)
            {
                a.WritePropertyName("formatCached");
                a.WriteValue(b.Name);
            }

            if (b.Type != null)
            {
                a.WritePropertyName("cultureName");
                a.WriteValue(b.Type);
            }

            if (b.Version != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Version);
            }

            if (b.Extra != null)
            {
                foreach (Newtonsoft.Json.Linq.JProperty property in b.Extra.Properties())
                {
                    a.WritePropertyName(property.Name);
                    // WriteTo copies the value token as is, including nested objects and arrays,
                    // without any converters.
                    property.Value.WriteTo(a);
                }
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Same layout as WriteExtendedStyleData but in a different key order:
        /// "customerCultureName" comes first and "formatCached" last. The Extra properties still
        /// follow the fixed ones.
        /// </summary>
        private static void WriteStyleRecord(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.StyleRecord b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Value != null)
            {
                a.WritePropertyName("customerCultureName");
                a.WriteValue(b.Value);
            }

            if (b.Type != null)
            {
                a.WritePropertyName("cultureName");
                a.WriteValue(b.Type);
            }

            if (b.Version != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Version);
            }

            if (b.Name != null)
            {
                a.WritePropertyName("formatCached");
                a.WriteValue(b.Name);
            }

            if (b.Extra != null)
            {
                foreach (Newtonsoft.Json.Linq.JProperty property in b.Extra.Properties())
                {
                    a.WritePropertyName(property.Name);
                    property.Value.WriteTo(a);
                }
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Writes one border line as {color, style}. Text becomes "color" and the nullable Index
        /// becomes "style".
        /// </summary>
        private static void WriteBorderLine(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.IndexedValue b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Text != null)
            {
                a.WritePropertyName("color");
                a.WriteValue(b.Text);
            }

            if (b.Index.HasValue)
            {
                a.WritePropertyName("style");
                a.WriteValue(b.Index);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Label options object. Decoration goes through WriteIntegerValue, so "visibility" holds
        /// either a number or a string.
        /// </summary>
        public static void WriteLabelOptions(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.NamedEffect b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Level.HasValue)
            {
                a.WritePropertyName("alignment");
                a.WriteValue(b.Level);
            }

            if (b.Decoration != null)
            {
                a.WritePropertyName("visibility");
                WriteIntegerValue(a, b.Decoration);
            }

            if (b.Fill != null)
            {
                a.WritePropertyName("font");
                a.WriteValue(ValueConverter<string, GrapeCity.Documents.Excel.AutoIo.Styles.FontKey, FontConverter>.Instance.ConvertBack(b.Fill));
            }

            if (b.Name != null)
            {
                a.WritePropertyName("foreColor");
                a.WriteValue(b.Name);
            }

            if (b.Description != null)
            {
                a.WritePropertyName("margin");
                a.WriteValue(b.Description);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Writes a fill description. Members map to gradient-style keys: degree, the four edges,
        /// stops and type. "type" is written last and may be an enum value, a string or null.
        /// </summary>
        private static void WriteFill(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.DrawingStyle b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Title != null)
            {
                a.WritePropertyName("patternColor");
                a.WriteValue(b.Title);
            }

            if (b.Source != null)
            {
                a.WritePropertyName("backgroundColor");
                a.WriteValue(b.Source);
            }

            if (b.Scale.HasValue)
            {
                a.WritePropertyName("degree");
                a.WriteValue(b.Scale);
            }

            if (b.OffsetX.HasValue)
            {
                a.WritePropertyName("left");
                a.WriteValue(b.OffsetX);
            }

            if (b.OffsetY.HasValue)
            {
                a.WritePropertyName("right");
                a.WriteValue(b.OffsetY);
            }

            if (b.Opacity.HasValue)
            {
                a.WritePropertyName("top");
                a.WriteValue(b.Opacity);
            }

            if (b.Rotation.HasValue)
            {
                a.WritePropertyName("bottom");
                a.WriteValue(b.Rotation);
            }

            if (b.Items != null)
            {
                a.WritePropertyName("stops");
                // Gradient stops are written as an array of {color, position} objects in list
                // order.
                WriteGradientStops(a, b.Items);
            }

            if (b.Alignment != null)
            {
                a.WritePropertyName("type");
                // WriteTextAlignmentSettings writes a bare scalar, not an object.
                WriteTextAlignmentSettings(a, b.Alignment);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Pattern fill as {type, patternColor, backgroundColor}. Here "type" is the nullable Size
        /// number.
        /// </summary>
        private static void WritePatternFill(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.ShapeGeometry b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Size.HasValue)
            {
                a.WritePropertyName("type");
                a.WriteValue(b.Size);
            }

            if (b.Caption != null)
            {
                a.WritePropertyName("patternColor");
                a.WriteValue(b.Caption);
            }

            if (b.Note != null)
            {
                a.WritePropertyName("backgroundColor");
                a.WriteValue(b.Note);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Linear gradient as {degree, stops}.
        /// </summary>
        private static void WriteLinearGradient(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.GroupedItems b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Weight.HasValue)
            {
                a.WritePropertyName("degree");
                a.WriteValue(b.Weight);
            }

            if (b.Entries != null)
            {
                a.WritePropertyName("stops");
                WriteGradientStops(a, b.Entries);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Path gradient. Text becomes "type", and Left, Top, Width and Height are written as left,
        /// right, top and bottom in that order.
        /// </summary>
        private static void WritePathGradient(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.LayoutSettings b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Text != null)
            {
                a.WritePropertyName("type");
                a.WriteValue(b.Text);
            }

            if (b.Left.HasValue)
            {
                a.WritePropertyName("left");
                a.WriteValue(b.Left);
            }

            if (b.Top.HasValue)
            {
                a.WritePropertyName("right");
                a.WriteValue(b.Top);
            }

            if (b.Width.HasValue)
            {
                a.WritePropertyName("top");
                a.WriteValue(b.Width);
            }

            if (b.Height.HasValue)
            {
                a.WritePropertyName("bottom");
                a.WriteValue(b.Height);
            }

            if (b.Segments != null)
            {
                a.WritePropertyName("stops");
                WriteGradientStops(a, b.Segments);
            }

            a.WriteEndObject();
        }


        private static void WriteGradientStop(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.DataPoint b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Label != null)
            {
                a.WritePropertyName("color");
                a.WriteValue(b.Label);
            }

            if (b.Value.HasValue)
            {
                a.WritePropertyName("position");
                a.WriteValue(b.Value);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Always writes {} for a non-null input. No members of EmptyOptions are serialized.
        /// </summary>
        private static void WriteEmptyOptions(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.EmptyOptions b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            a.WriteEndObject();
        }


        /// <summary>
        /// Writes {text, value}. "value" may be a number or a string, depending on which part of
        /// the DoubleOrTextValue is set.
        /// </summary>
        private static void WriteValueEntry(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.ValueEntry b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Text != null)
            {
                a.WritePropertyName("text");
                a.WriteValue(b.Text);
            }

            if (b.Value != null)
            {
                a.WritePropertyName("value");
                WriteDoubleOrText(a, b.Value);
            }

            a.WriteEndObject();
        }


        private static void WriteNameHolder(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.NameHolder b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Name != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Name);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Button cell type. The four margins are written in the order top, right, bottom, left,
        /// taken from Left, Top, Width and Height.
        /// </summary>
        private static void WriteButtonCellType(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.ChartOptions b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Title != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Title);
            }

            if (b.Left.HasValue)
            {
                a.WritePropertyName("marginTop");
                a.WriteValue(b.Left);
            }

            if (b.Top.HasValue)
            {
                a.WritePropertyName("marginRight");
                a.WriteValue(b.Top);
            }

            if (b.Width.HasValue)
            {
                a.WritePropertyName("marginBottom");
                a.WriteValue(b.Width);
            }

            if (b.Height.HasValue)
            {
                a.WritePropertyName("marginLeft");
                a.WriteValue(b.Height);
            }

            if (b.Caption != null)
            {
                a.WritePropertyName("text");
                a.WriteValue(b.Caption);
            }

            if (b.Footer != null)
            {
                a.WritePropertyName("buttonBackColor");
                a.WriteValue(b.Footer);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// List cell type. "items" holds entries that are each either a bare string or a {text,
        /// value} object.
        /// </summary>
        private static void WriteListCellType(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.CellFormat b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Key != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Key);
            }

            if (b.Rank.HasValue)
            {
                a.WritePropertyName("direction");
                a.WriteValue(b.Rank);
            }

            if (b.Flag.HasValue)
            {
                a.WritePropertyName("isFlowLayout");
                a.WriteValue(b.Flag);
            }

            if (b.Items != null)
            {
                a.WritePropertyName("items");
                WriteStyleKeyList(a, b.Items);
            }

            if (b.Fill != null)
            {
                a.WritePropertyName("itemSpacing");
                WriteItemSpacing(a, b.Fill);
            }

            if (b.Weight.HasValue)
            {
                a.WritePropertyName("maxColumnCount");
                a.WriteValue(b.Weight);
            }

            if (b.Scale.HasValue)
            {
                a.WritePropertyName("maxRowCount");
                a.WriteValue(b.Scale);
            }

            if (b.Prefix != null)
            {
                a.WritePropertyName("padding");
                a.WriteValue(b.Prefix);
            }

            if (b.Suffix != null)
            {
                a.WritePropertyName("selectedBackColor");
                a.WriteValue(b.Suffix);
            }

            if (b.Format != null)
            {
                a.WritePropertyName("selectedForeColor");
                a.WriteValue(b.Format);
            }

            if (b.Level.HasValue)
            {
                a.WritePropertyName("selectionMode");
                a.WriteValue(b.Level);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Check box cell type. "caption" may be a serialized row table or a string; "boxSize" may
        /// be a number or a string.
        /// </summary>
        private static void WriteCheckBoxCellType(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.ConditionalRule b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.TypeName != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.TypeName);
            }

            if (b.Caption != null)
            {
                a.WritePropertyName("caption");
                WriteJsonTableData(a, b.Caption);
            }

            if (b.TextTrue != null)
            {
                a.WritePropertyName("textTrue");
                a.WriteValue(b.TextTrue);
            }

            if (b.TextIndeterminate != null)
            {
                a.WritePropertyName("textIndeterminate");
                a.WriteValue(b.TextIndeterminate);
            }

            if (b.TextFalse != null)
            {
                a.WritePropertyName("textFalse");
                a.WriteValue(b.TextFalse);
            }

            if (b.TextAlign.HasValue)
            {
                a.WritePropertyName("textAlign");
                a.WriteValue(b.TextAlign);
            }

            if (b.IsThreeState.HasValue)
            {
                a.WritePropertyName("isThreeState");
                a.WriteValue(b.IsThreeState);
            }

            if (b.BoxSize != null)
            {
                a.WritePropertyName("boxSize");
                WriteDoubleOrText(a, b.BoxSize);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Check box list cell type. The items are written through WriteStyleItemList, where an
        /// object form takes precedence over a name.
        /// </summary>
        private static void WriteCheckBoxListCellType(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleSettings b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Title != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Title);
            }

            if (b.Fill != null)
            {
                a.WritePropertyName("boxSize");
                WriteDoubleOrText(a, b.Fill);
            }

            if (b.Count.HasValue)
            {
                a.WritePropertyName("direction");
                a.WriteValue(b.Count);
            }

            if (b.Enabled.HasValue)
            {
                a.WritePropertyName("isFlowLayout");
                a.WriteValue(b.Enabled);
            }

            if (b.Items != null)
            {
                a.WritePropertyName("items");
                WriteStyleItemList(a, b.Items);
            }

            if (b.Margin != null)
            {
                a.WritePropertyName("itemSpacing");
                WriteItemSpacing(a, b.Margin);
            }

            if (b.Width.HasValue)
            {
                a.WritePropertyName("maxColumnCount");
                a.WriteValue(b.Width);
            }

            if (b.Height.HasValue)
            {
                a.WritePropertyName("maxRowCount");
                a.WriteValue(b.Height);
            }

            if (b.Index.HasValue)
            {
                a.WritePropertyName("textAlign");
                a.WriteValue(b.Index);
            }

            a.WriteEndObject();
        }


        private static void WriteLabelInfo(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.LabelInfo b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Label != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Label);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Combo box cell type. Each entry in "items" is a scalar or object, whichever member of
        /// the spec is set first.
        /// </summary>
        private static void WriteComboBoxCellType(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.AxisOptions b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Code != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Code);
            }

            if (b.Size.HasValue)
            {
                a.WritePropertyName("editorValueType");
                a.WriteValue(b.Size);
            }

            if (b.Rules != null)
            {
                a.WritePropertyName("items");
                WriteConditionalSpecList(a, b.Rules);
            }

            if (b.Weight.HasValue)
            {
                a.WritePropertyName("itemHeight");
                a.WriteValue(b.Weight);
            }

            if (b.Bold.HasValue)
            {
                a.WritePropertyName("editable");
                a.WriteValue(b.Bold);
            }

            if (b.Spacing.HasValue)
            {
                a.WritePropertyName("maxDropDownItems");
                a.WriteValue(b.Spacing);
            }

            if (b.Italic.HasValue)
            {
                a.WritePropertyName("allowFloat");
                a.WriteValue(b.Italic);
            }

            a.WriteEndObject();
        }


        private static void WriteDescriptionHolder(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.NameHolder2 b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Description != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Description);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Hyperlink cell type. "target" holds the nullable Points value, and "link" holds Anchor.
        /// </summary>
        private static void WriteHyperLinkCellType(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.DocumentProperties2 b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Family != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Family);
            }

            if (b.Face != null)
            {
                a.WritePropertyName("linkColor");
                a.WriteValue(b.Face);
            }

            if (b.Script != null)
            {
                a.WritePropertyName("visitedLinkColor");
                a.WriteValue(b.Script);
            }

            if (b.Locale != null)
            {
                a.WritePropertyName("text");
                a.WriteValue(b.Locale);
            }

            if (b.Language != null)
            {
                a.WritePropertyName("linkToolTip");
                a.WriteValue(b.Language);
            }

            if (b.Points.HasValue)
            {
                a.WritePropertyName("target");
                a.WriteValue(b.Points);
            }

            if (b.Anchor != null)
            {
                a.WritePropertyName("link");
                a.WriteValue(b.Anchor);
            }

            if (b.Wrap.HasValue)
            {
                a.WritePropertyName("activeOnClick");
                a.WriteValue(b.Wrap);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Radio button list cell type. It uses the same item and spacing writers as the check box
        /// list.
        /// </summary>
        private static void WriteRadioButtonListCellType(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleOverrides b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Text != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Text);
            }

            if (b.Font != null)
            {
                a.WritePropertyName("boxSize");
                WriteDoubleOrText(a, b.Font);
            }

            if (b.Size.HasValue)
            {
                a.WritePropertyName("direction");
                a.WriteValue(b.Size);
            }

            if (b.Bold.HasValue)
            {
                a.WritePropertyName("isFlowLayout");
                a.WriteValue(b.Bold);
            }

            if (b.Runs != null)
            {
                a.WritePropertyName("items");
                WriteStyleItemList(a, b.Runs);
            }

            if (b.Padding != null)
            {
                a.WritePropertyName("itemSpacing");
                WriteItemSpacing(a, b.Padding);
            }

            if (b.Scale.HasValue)
            {
                a.WritePropertyName("maxColumnCount");
                a.WriteValue(b.Scale);
            }

            if (b.Offset.HasValue)
            {
                a.WritePropertyName("maxRowCount");
                a.WriteValue(b.Offset);
            }

            if (b.Limit.HasValue)
            {
                a.WritePropertyName("textAlign");
                a.WriteValue(b.Limit);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Template cell type. Primary and Secondary are written under the two distinct keys
        /// "resolver" and "resolvor". Both keys are part of the format and are written
        /// independently.
        /// </summary>
        private static void WriteTemplateCellType(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.LegendEntry b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Code != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Code);
            }

            if (b.Mode != null)
            {
                a.WritePropertyName("layout");
                WriteTemplateLayout(a, b.Mode);
            }

            if (b.Primary != null)
            {
                a.WritePropertyName("resolver");
                WriteResolver(a, b.Primary);
            }

            if (b.Secondary != null)
            {
                a.WritePropertyName("resolvor");
                WriteResolver(a, b.Secondary);
            }

            a.WriteEndObject();
        }


        private static void WriteCaptionHolder(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.CaptionHolder b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Text != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Text);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Editor cell type as {typeName, editorType}.
        /// </summary>
        private static void WriteEditorCellType(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.LevelledText b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Text != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Text);
            }

            if (b.Level.HasValue)
            {
                a.WritePropertyName("editorType");
                a.WriteValue(b.Level);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Formatted cell type as {typeName, format}.
        /// </summary>
        private static void WriteFormattedCellType(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.KeyPair b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Key != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Key);
            }

            if (b.Value != null)
            {
                a.WritePropertyName("format");
                a.WriteValue(b.Value);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Flattened writer that can emit the keys of every cell type in one object: button, list,
        /// check box, combo, hyperlink, template, editor, schedule chart, timescale and file
        /// upload. Only the members that are set appear, so one object normally carries the keys of
        /// a single cell type. "typeName" is written near the end here, not first. A reader must
        /// not rely on key order.
        /// </summary>
        public static void WriteCellTypeOptions(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.ColumnSpec b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Left.HasValue)
            {
                a.WritePropertyName("marginTop");
                a.WriteValue(b.Left);
            }

            if (b.Top.HasValue)
            {
                a.WritePropertyName("marginRight");
                a.WriteValue(b.Top);
            }

            if (b.Width.HasValue)
            {
                a.WritePropertyName("marginBottom");
                a.WriteValue(b.Width);
            }

            if (b.Height.HasValue)
            {
                a.WritePropertyName("marginLeft");
                a.WriteValue(b.Height);
            }

            if (b.Caption != null)
            {
                a.WritePropertyName("buttonBackColor");
                a.WriteValue(b.Caption);
            }

            if (b.Prefix != null)
            {
                a.WritePropertyName("padding");
                a.WriteValue(b.Prefix);
            }

            if (b.Suffix != null)
            {
                a.WritePropertyName("selectedBackColor");
                a.WriteValue(b.Suffix);
            }

            if (b.Format != null)
            {
                a.WritePropertyName("selectedForeColor");
                a.WriteValue(b.Format);
            }

            if (b.Level.HasValue)
            {
                a.WritePropertyName("selectionMode");
                a.WriteValue(b.Level);
            }

            // Written through WriteJsonTableData, so "caption" is either a serialized table or a
            // plain string.
            if (b.Font != null)
            {
                a.WritePropertyName("caption");
                WriteJsonTableData(a, b.Font);
            }

            if (b.Color != null)
            {
                a.WritePropertyName("textTrue");
                a.WriteValue(b.Color);
            }

            if (b.Pattern != null)
            {
                a.WritePropertyName("textIndeterminate");
                a.WriteValue(b.Pattern);
            }

            if (b.Alignment != null)
            {
                a.WritePropertyName("textFalse");
                a.WriteValue(b.Alignment);
            }

            if (b.Wrap.HasValue)
            {
                a.WritePropertyName("isThreeState");
                a.WriteValue(b.Wrap);
            }

            if (b.MinValue.HasValue)
            {
                a.WritePropertyName("editorValueType");
                a.WriteValue(b.MinValue);
            }

            if (b.MaxValue.HasValue)
            {
                a.WritePropertyName("itemHeight");
                a.WriteValue(b.MaxValue);
            }

            if (b.Required.HasValue)
            {
                a.WritePropertyName("editable");
                a.WriteValue(b.Required);
            }

            if (b.Order.HasValue)
            {
                a.WritePropertyName("maxDropDownItems");
                a.WriteValue(b.Order);
            }

            if (b.Title != null)
            {
                a.WritePropertyName("linkColor");
                a.WriteValue(b.Title);
            }

            if (b.Subtitle != null)
            {
                a.WritePropertyName("visitedLinkColor");
                a.WriteValue(b.Subtitle);
            }

            if (b.Note != null)
            {
                a.WritePropertyName("linkToolTip");
                a.WriteValue(b.Note);
            }

            if (b.Count.HasValue)
            {
                a.WritePropertyName("target");
                a.WriteValue(b.Count);
            }

            if (b.Placeholder != null)
            {
                a.WritePropertyName("link");
                a.WriteValue(b.Placeholder);
            }

            if (b.Visible.HasValue)
            {
                a.WritePropertyName("activeOnClick");
                a.WriteValue(b.Visible);
            }

            if (b.Fill != null)
            {
                a.WritePropertyName("layout");
                WriteTemplateLayout(a, b.Fill);
            }

            if (b.NumberFormat != null)
            {
                a.WritePropertyName("resolver");
                WriteResolver(a, b.NumberFormat);
            }

            // This is the second resolver key. It is spelled differently from "resolver", and both
            // are written when both members are set.
            if (b.DisplayFormat != null)
            {
                a.WritePropertyName("resolvor");
                WriteResolver(a, b.DisplayFormat);
            }

            if (b.IndentLevel.HasValue)
            {
                a.WritePropertyName("editorType");
                a.WriteValue(b.IndentLevel);
            }

            if (b.Description != null)
            {
                a.WritePropertyName("format");
                a.WriteValue(b.Description);
            }

            if (b.Value != null)
            {
                a.WritePropertyName("boxSize");
                WriteDoubleOrText(a, b.Value);
            }

            if (b.Ordinal.HasValue)
            {
                a.WritePropertyName("direction");
                a.WriteValue(b.Ordinal);
            }

            if (b.Selected.HasValue)
            {
                a.WritePropertyName("isFlowLayout");
                a.WriteValue(b.Selected);
            }

            if (b.Cells != null)
            {
                a.WritePropertyName("items");
                WriteConditionalSpecList(a, b.Cells);
            }

            if (b.Background != null)
            {
                a.WritePropertyName("itemSpacing");
                WriteItemSpacing(a, b.Background);
            }

            if (b.X.HasValue)
            {
                a.WritePropertyName("maxColumnCount");
                a.WriteValue(b.X);
            }

            if (b.Y.HasValue)
            {
                a.WritePropertyName("maxRowCount");
                a.WriteValue(b.Y);
            }

            if (b.Tooltip != null)
            {
                a.WritePropertyName("text");
                a.WriteValue(b.Tooltip);
            }

            if (b.Index.HasValue)
            {
                a.WritePropertyName("textAlign");
                a.WriteValue(b.Index);
            }

            if (b.Identifier != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Identifier);
            }

            if (b.Hidden.HasValue)
            {
                a.WritePropertyName("allowFloat");
                a.WriteValue(b.Hidden);
            }

            if (b.Protected.HasValue)
            {
                a.WritePropertyName("forStartDate");
                a.WriteValue(b.Protected);
            }

            // The five text style members map to left, top, right, bottom and inside keys. The
            // order of the border members does not follow the order of the keys.
            if (b.BorderLeft != null)
            {
                a.WritePropertyName("leftTextStyle");
                WriteTextStyle(a, b.BorderLeft);
            }

            if (b.BorderRight != null)
            {
                a.WritePropertyName("topTextStyle");
                WriteTextStyle(a, b.BorderRight);
            }

            if (b.BorderTop != null)
            {
                a.WritePropertyName("rightTextStyle");
                WriteTextStyle(a, b.BorderTop);
            }

            if (b.BorderBottom != null)
            {
                a.WritePropertyName("bottomTextStyle");
                WriteTextStyle(a, b.BorderBottom);
            }

            if (b.BorderDiagonal != null)
            {
                a.WritePropertyName("insideTextStyle");
                WriteTextStyle(a, b.BorderDiagonal);
            }

            if (b.DiagonalUp.HasValue)
            {
                a.WritePropertyName("showDefaultTips");
                a.WriteValue(b.DiagonalUp);
            }

            if (b.DiagonalDown.HasValue)
            {
                a.WritePropertyName("allowMoveOrResizeTask");
                a.WriteValue(b.DiagonalDown);
            }

            if (b.Outline.HasValue)
            {
                a.WritePropertyName("allowLinkTask");
                a.WriteValue(b.Outline);
            }

            if (b.Shadow.HasValue)
            {
                a.WritePropertyName("allowChangeProgress");
                a.WriteValue(b.Shadow);
            }

            if (b.Hyperlink.HasValue)
            {
                a.WritePropertyName("allowDragNewTask");
                a.WriteValue(b.Hyperlink);
            }

            if (b.BorderColor != null)
            {
                a.WritePropertyName("backColor");
                a.WriteValue(b.BorderColor);
            }

            if (b.OuterLeft != null)
            {
                a.WritePropertyName("topTierTextStyle");
                WriteTextStyle(a, b.OuterLeft);
            }

            if (b.OuterRight != null)
            {
                a.WritePropertyName("middleTierTextStyle");
                WriteTextStyle(a, b.OuterRight);
            }

            if (b.OuterTop != null)
            {
                a.WritePropertyName("bottomTierTextStyle");
                WriteTextStyle(a, b.OuterTop);
            }

            if (b.ShowBorders.HasValue)
            {
                a.WritePropertyName("allowDragScroll");
                a.WriteValue(b.ShowBorders);
            }

            if (b.Rotation.HasValue)
            {
                a.WritePropertyName("maxSize");
                a.WriteValue(b.Rotation);
            }

            if (b.TextAlignment != null)
            {
                a.WritePropertyName("accept");
                a.WriteValue(b.TextAlignment);
            }

            if (b.Justify.HasValue)
            {
                a.WritePropertyName("isPreviewEnabled");
                a.WriteValue(b.Justify);
            }

            if (b.WrapText.HasValue)
            {
                a.WritePropertyName("isDownloadEnabled");
                a.WriteValue(b.WrapText);
            }

            if (b.ShrinkToFit.HasValue)
            {
                a.WritePropertyName("isClearEnabled");
                a.WriteValue(b.ShrinkToFit);
            }

            if (b.Orientation != null)
            {
                a.WritePropertyName("valuePath");
                a.WriteValue(b.Orientation);
            }

            // Extra properties are appended after all fixed keys. A name that repeats a fixed key
            // is written a second time in the same object.
            if (b.Extras != null)
            {
                foreach (Newtonsoft.Json.Linq.JProperty property in b.Extras.Properties())
                {
                    a.WritePropertyName(property.Name);
                    property.Value.WriteTo(a);
                }
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Image size as {width, height}.
        /// </summary>
        private static void WriteImageSize(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.PointPair b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Horizontal.HasValue)
            {
                a.WritePropertyName("width");
                a.WriteValue(b.Horizontal);
            }

            if (b.Vertical.HasValue)
            {
                a.WritePropertyName("height");
                a.WriteValue(b.Vertical);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Options for one cell button. It shares its key set and order with the first part of
        /// WriteCombinedStyle.
        /// </summary>
        public static void WriteButtonOptions(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.FontName != null)
            {
                a.WritePropertyName("buttonBackColor");
                a.WriteValue(b.FontName);
            }

            if (b.FontColor != null)
            {
                a.WritePropertyName("caption");
                a.WriteValue(b.FontColor);
            }

            if (b.FontFamily != null)
            {
                a.WritePropertyName("command");
                a.WriteValue(b.FontFamily);
            }

            if (b.FontSize.HasValue)
            {
                a.WritePropertyName("captionAlign");
                a.WriteValue(b.FontSize);
            }

            if (b.IsBold.HasValue)
            {
                a.WritePropertyName("enabled");
                a.WriteValue(b.IsBold);
            }

            if (b.Pattern != null)
            {
                a.WritePropertyName("hoverBackColor");
                a.WriteValue(b.Pattern);
            }

            if (b.Fill != null)
            {
                a.WritePropertyName("imageSize");
                WriteImageSize(a, b.Fill);
            }

            if (b.IndentLevel.HasValue)
            {
                a.WritePropertyName("imageType");
                a.WriteValue(b.IndentLevel);
            }

            if (b.NumberFormat != null)
            {
                a.WritePropertyName("imageSrc");
                a.WriteValue(b.NumberFormat);
            }

            if (b.Rotation.HasValue)
            {
                a.WritePropertyName("position");
                a.WriteValue(b.Rotation);
            }

            if (b.WrapText.HasValue)
            {
                a.WritePropertyName("useButtonStyle");
                a.WriteValue(b.WrapText);
            }

            if (b.BorderWeight.HasValue)
            {
                a.WritePropertyName("visibility");
                a.WriteValue(b.BorderWeight);
            }

            if (b.Opacity.HasValue)
            {
                a.WritePropertyName("width");
                a.WriteValue(b.Opacity);
            }

            if (b.IsItalic.HasValue)
            {
                a.WritePropertyName("hasOverLay");
                a.WriteValue(b.IsItalic);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Extended style that combines mask keys, icon keys and the
        /// formatCached/cultureName/typeName trio, followed by the Extra properties.
        /// </summary>
        private static void WriteExtendedStyle(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.ExtendedStyle b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Caption != null)
            {
                a.WritePropertyName("pattern");
                a.WriteValue(b.Caption);
            }

            if (b.Tooltip != null)
            {
                a.WritePropertyName("placeholder");
                a.WriteValue(b.Tooltip);
            }

            if (b.Visible.HasValue)
            {
                a.WritePropertyName("excludeLiteral");
                a.WriteValue(b.Visible);
            }

            if (b.Enabled.HasValue)
            {
                a.WritePropertyName("excludePlaceholder");
                a.WriteValue(b.Enabled);
            }

            if (b.FontSetting != null)
            {
                a.WritePropertyName("cornerFold");
                WriteCornerFold(a, b.FontSetting);
            }

            if (b.Items != null)
            {
                a.WritePropertyName("icons");
                WriteIconList(a, b.Items);
            }

            if (b.Name != null)
            {
                a.WritePropertyName("formatCached");
                a.WriteValue(b.Name);
            }

            if (b.Type != null)
            {
                a.WritePropertyName("cultureName");
                a.WriteValue(b.Type);
            }

            if (b.Version != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Version);
            }

            if (b.Extra != null)
            {
                foreach (Newtonsoft.Json.Linq.JProperty property in b.Extra.Properties())
                {
                    a.WritePropertyName(property.Name);
                    property.Value.WriteTo(a);
                }
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Mask options as {pattern, placeholder, excludeLiteral, excludePlaceholder}.
        /// </summary>
        public static void WriteMaskOptions(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleFlags b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.FillColor != null)
            {
                a.WritePropertyName("pattern");
                a.WriteValue(b.FillColor);
            }

            if (b.PatternColor != null)
            {
                a.WritePropertyName("placeholder");
                a.WriteValue(b.PatternColor);
            }

            if (b.IsEnabled.HasValue)
            {
                a.WritePropertyName("excludeLiteral");
                a.WriteValue(b.IsEnabled);
            }

            if (b.IsHidden.HasValue)
            {
                a.WritePropertyName("excludePlaceholder");
                a.WriteValue(b.IsHidden);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Icon decoration as {cornerFold, icons}.
        /// </summary>
        public static void WriteIconOptions(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Border != null)
            {
                a.WritePropertyName("cornerFold");
                WriteCornerFold(a, b.Border);
            }

            if (b.Borders != null)
            {
                a.WritePropertyName("icons");
                WriteIconList(a, b.Borders);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// One icon: src, width, height, position. Minimum becomes width and Maximum becomes
        /// height.
        /// </summary>
        private static void WriteIcon(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.RangeEntry b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Label != null)
            {
                a.WritePropertyName("src");
                a.WriteValue(b.Label);
            }

            if (b.Minimum.HasValue)
            {
                a.WritePropertyName("width");
                a.WriteValue(b.Minimum);
            }

            if (b.Maximum.HasValue)
            {
                a.WritePropertyName("height");
                a.WriteValue(b.Maximum);
            }

            if (b.Order.HasValue)
            {
                a.WritePropertyName("position");
                a.WriteValue(b.Order);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Corner fold as {size, color, position}.
        /// </summary>
        private static void WriteCornerFold(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleKey b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Size.HasValue)
            {
                a.WritePropertyName("size");
                a.WriteValue(b.Size);
            }

            if (b.Name != null)
            {
                a.WritePropertyName("color");
                a.WriteValue(b.Name);
            }

            if (b.Weight.HasValue)
            {
                a.WritePropertyName("position");
                a.WriteValue(b.Weight);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// One drop-down command: type, submitCommand, and a nested "option" object.
        /// </summary>
        public static void WriteCommandOptions(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry2 b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Indent.HasValue)
            {
                a.WritePropertyName("type");
                a.WriteValue(b.Indent);
            }

            if (b.Text != null)
            {
                a.WritePropertyName("submitCommand");
                a.WriteValue(b.Text);
            }

            if (b.Alignment != null)
            {
                a.WritePropertyName("option");
                WriteDropDownOption(a, b.Alignment);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Drop-down option. It covers colour pickers, date and time pickers, sliders, lists, data
        /// binding and masks in one object. Only the members that are set are written.
        /// </summary>
        private static void WriteDropDownOption(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData2 b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.FontSize.HasValue)
            {
                a.WritePropertyName("colorBlockSize");
                a.WriteValue(b.FontSize);
            }

            if (b.TabStops != null)
            {
                a.WritePropertyName("groups");
                WriteColorGroups(a, b.TabStops);
            }

            if (b.Italic.HasValue)
            {
                a.WritePropertyName("showTime");
                a.WriteValue(b.Italic);
            }

            if (b.HorizontalAlignment.HasValue)
            {
                a.WritePropertyName("calendarPage");
                // Converted back to the DatePart enum before writing.
                a.WriteValue(ValueConverter<int?, DatePart?, NullableEnumConverter<
                    DatePart>>.Instance.ConvertBack(b.HorizontalAlignment));
            }

            if (b.VerticalAlignment.HasValue)
            {
                a.WritePropertyName("startDay");
                // Converted back to the WeekStartDay enum before writing.
                a.WriteValue(ValueConverter<int?, WeekStartDay?, NullableEnumConverter<
                    WeekStartDay>>.Instance.ConvertBack(b.VerticalAlignment));
            }

            if (b.LeftBorder != null)
            {
                a.WritePropertyName("max");
                // "max", "min" and "step" each go through WriteStyleSize, so each is either a
                // number or a time object.
                WriteStyleSize(a, b.LeftBorder);
            }

            if (b.RightBorder != null)
            {
                a.WritePropertyName("min");
                WriteStyleSize(a, b.RightBorder);
            }

            if (b.TopBorder != null)
            {
                a.WritePropertyName("step");
                WriteStyleSize(a, b.TopBorder);
            }

            if (b.NumberFormat != null)
            {
                a.WritePropertyName("formatString");
                a.WriteValue(b.NumberFormat);
            }

            if (b.Rotation.HasValue)
            {
                a.WritePropertyName("height");
                a.WriteValue(b.Rotation);
            }

            if (b.MarginLeft.HasValue)
            {
                a.WritePropertyName("startYear");
                a.WriteValue(b.MarginLeft);
            }

            if (b.MarginRight.HasValue)
            {
                a.WritePropertyName("stopYear");
                a.WriteValue(b.MarginRight);
            }

            if (b.Prefix != null)
            {
                a.WritePropertyName("text");
                a.WriteValue(b.Prefix);
            }

            if (b.Color != null)
            {
                a.WritePropertyName("layout");
                WriteItemLayout(a, b.Color);
            }

            if (b.Locked.HasValue)
            {
                a.WritePropertyName("multiSelect");
                a.WriteValue(b.Locked);
            }

            if (b.Wrap.HasValue)
            {
                a.WritePropertyName("valueType");
                // Converted back to JsonValueKind before writing.
                a.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.JsonValueKind?, NullableEnumConverter<
                    GrapeCity.Documents.Excel.AutoIo.Styles.JsonValueKind>>.Instance.ConvertBack(b.Wrap));
            }

            if (b.Merged.HasValue)
            {
                a.WritePropertyName("scaleVisible");
                a.WriteValue(b.Merged);
            }

            if (b.Shrink.HasValue)
            {
                a.WritePropertyName("tooltipVisible");
                a.WriteValue(b.Shrink);
            }

            if (b.Indentation.HasValue)
            {
                a.WritePropertyName("width");
                a.WriteValue(b.Indentation);
            }

            if (b.Direction.HasValue)
            {
                a.WritePropertyName("direction");
                // Converted back to CellTypeDirection. The other "direction" keys in this file
                // write raw numbers instead.
                a.WriteValue(ValueConverter<int?, CellTypeDirection?, NullableEnumConverter<CellTypeDirection>>.Instance.ConvertBack(b.Direction));
            }

            if (b.Conditions != null)
            {
                a.WritePropertyName("marks");
                WriteDoubleOrTextList(a, b.Conditions);
            }

            if (b.Fragments != null)
            {
                a.WritePropertyName("items");
                WriteNestedListItems(a, b.Fragments);
            }

            if (b.Drawing != null)
            {
                a.WritePropertyName("dataSource");
                // WriteStyleValueSet writes a string, an arbitrary serialized value or a table
                // object, whichever is set first.
                WriteStyleValueSet(a, b.Drawing);
            }

            if (b.Images != null)
            {
                a.WritePropertyName("bindingInfos");
                WriteBindingInfos(a, b.Images);
            }

            if (b.Hyperlink != null)
            {
                a.WritePropertyName("key");
                a.WriteValue(b.Hyperlink);
            }

            if (b.OutlineLevel.HasValue)
            {
                a.WritePropertyName("dropDownDirection");
                a.WriteValue(b.OutlineLevel);
            }

            if (b.RowSpan.HasValue)
            {
                a.WritePropertyName("dropDownAlignment");
                a.WriteValue(b.RowSpan);
            }

            if (b.IsHidden.HasValue)
            {
                a.WritePropertyName("textEllipsis");
                a.WriteValue(b.IsHidden);
            }

            if (b.Bold.HasValue)
            {
                a.WritePropertyName("showDateRange");
                a.WriteValue(b.Bold);
            }

            if (b.Underline.HasValue)
            {
                a.WritePropertyName("showBuiltInDateRange");
                a.WriteValue(b.Underline);
            }

            if (b.Extras != null)
            {
                a.WritePropertyName("masks");
                // Each mask entry is written through WriteEmptyOptions, so every non-null element
                // appears as {}.
                WriteEmptyOptionsList(a, b.Extras);
            }

            if (b.Wrapped.HasValue)
            {
                a.WritePropertyName("showNumberRange");
                a.WriteValue(b.Wrapped);
            }

            if (b.Comment != null)
            {
                a.WritePropertyName("valuePath");
                a.WriteValue(b.Comment);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Nested list item. It writes "transitions" first, then the same keys as WriteListItem.
        /// </summary>
        private static void WriteNestedListItem(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.NestedStyleItem b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Name != null)
            {
                a.WritePropertyName("transitions");
                WriteDoubleOrTextList(a, b.Name);
            }

            if (b.Level != null)
            {
                a.WritePropertyName("value");
                a.WriteValue(b.Level);
            }

            if (b.Key != null)
            {
                a.WritePropertyName("icon");
                a.WriteValue(b.Key);
            }

            // The cast reads the Name declared on ValueFormat, which is a different member from
            // b.Name used for "transitions" above. Removing the cast would write the wrong value
            // under "text".
            if (((GrapeCity.Documents.Excel.AutoIo.Styles.ValueFormat) b).Name != null)
            {
                a.WritePropertyName("text");
                a.WriteValue(((GrapeCity.Documents.Excel.AutoIo.Styles.ValueFormat) b).Name);
            }

            if (b.Value != null)
            {
                a.WritePropertyName("id");
                a.WriteValue(b.Value);
            }

            if (b.Border != null)
            {
                a.WritePropertyName("layout");
                WriteItemLayout(a, b.Border);
            }

            if (b.Flag.HasValue)
            {
                a.WritePropertyName("multiSelect");
                a.WriteValue(b.Flag);
            }

            // The cast selects ValueFormat.Level for "valueType", while b.Level is written as
            // "value". The two must stay distinct.
            if (((GrapeCity.Documents.Excel.AutoIo.Styles.ValueFormat) b).Level.HasValue)
            {
                a.WritePropertyName("valueType");
                a.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.JsonValueKind?, NullableEnumConverter<
                    GrapeCity.Documents.Excel.AutoIo.Styles.JsonValueKind>>.Instance.ConvertBack(((
                    GrapeCity.Documents.Excel.AutoIo.Styles.ValueFormat) b).Level));
            }

            if (b.Children != null)
            {
                a.WritePropertyName("items");
                // Children are written as plain list items. The recursion ends only when a
                // Children list is null.
                WriteListItems(a, b.Children);
            }

            a.WriteEndObject();
        }


        private static void WriteListItem(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleItem b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Level != null)
            {
                a.WritePropertyName("value");
                a.WriteValue(b.Level);
            }

            if (b.Key != null)
            {
                a.WritePropertyName("icon");
                a.WriteValue(b.Key);
            }

            if (b.Name != null)
            {
                a.WritePropertyName("text");
                a.WriteValue(b.Name);
            }

            if (b.Value != null)
            {
                a.WritePropertyName("id");
                a.WriteValue(b.Value);
            }

            if (b.Border != null)
            {
                a.WritePropertyName("layout");
                WriteItemLayout(a, b.Border);
            }

            if (b.Flag.HasValue)
            {
                a.WritePropertyName("multiSelect");
                a.WriteValue(b.Flag);
            }

            // The cast reaches the Level declared on ValueFormat, as in WriteNestedListItem.
            if (((GrapeCity.Documents.Excel.AutoIo.Styles.ValueFormat) b).Level.HasValue)
            {
                a.WritePropertyName("valueType");
                a.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.JsonValueKind?, NullableEnumConverter<
                    GrapeCity.Documents.Excel.AutoIo.Styles.JsonValueKind>>.Instance.ConvertBack(((
                    GrapeCity.Documents.Excel.AutoIo.Styles.ValueFormat) b).Level));
            }

            if (b.Children != null)
            {
                a.WritePropertyName("items");
                // Recursion into child items. A cyclic child graph would recurse without end.
                WriteListItems(a, b.Children);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// One binding info entry: name, displayName, formatter, size and visible. "size" may be a
        /// number or a string.
        /// </summary>
        private static void WriteBindingInfo(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleDefinition b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Title != null)
            {
                a.WritePropertyName("name");
                a.WriteValue(b.Title);
            }

            if (b.Subtitle != null)
            {
                a.WritePropertyName("displayName");
                a.WriteValue(b.Subtitle);
            }

            if (b.Footer != null)
            {
                a.WritePropertyName("formatter");
                a.WriteValue(b.Footer);
            }

            if (b.Format != null)
            {
                a.WritePropertyName("size");
                WriteDoubleOrText(a, b.Format);
            }

            if (b.Visible.HasValue)
            {
                a.WritePropertyName("visible");
                a.WriteValue(b.Visible);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// One colour group. "colors" is an array of string arrays, one inner array per collection.
        /// </summary>
        private static void WriteColorGroup(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleSection b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Name != null)
            {
                a.WritePropertyName("name");
                a.WriteValue(b.Name);
            }

            if (b.Items != null)
            {
                a.WritePropertyName("colors");
                WriteStringCollections(a, b.Items);
            }

            if (b.Visible.HasValue)
            {
                a.WritePropertyName("needScaleColor");
                a.WriteValue(b.Visible);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Item layout. direction and displayAs are converted back to TextOrientation and
        /// ContainerDisplayMode before writing.
        /// </summary>
        private static void WriteItemLayout(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleOptions b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Horizontal.HasValue)
            {
                a.WritePropertyName("direction");
                a.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.TextOrientation?, NullableEnumConverter<
                    GrapeCity.Documents.Excel.AutoIo.Styles.TextOrientation>>.Instance.ConvertBack(b.Horizontal));
            }

            if (b.Vertical.HasValue)
            {
                a.WritePropertyName("displayAs");
                a.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.ContainerDisplayMode?, NullableEnumConverter<
                    GrapeCity.Documents.Excel.AutoIo.Styles.ContainerDisplayMode>>.Instance.ConvertBack(b.Vertical));
            }

            if (b.Wrapped.HasValue)
            {
                a.WritePropertyName("collapsible");
                a.WriteValue(b.Wrapped);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Time as {hour, minute, second}. No range check is done, so any stored integers are
        /// written as they are.
        /// </summary>
        private static void WriteTime(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.Triplet b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.First.HasValue)
            {
                a.WritePropertyName("hour");
                a.WriteValue(b.First);
            }

            if (b.Second.HasValue)
            {
                a.WritePropertyName("minute");
                a.WriteValue(b.Second);
            }

            if (b.Third.HasValue)
            {
                a.WritePropertyName("second");
                a.WriteValue(b.Third);
            }

            a.WriteEndObject();
        }


        private static void WriteCellDetail(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.CellDetail b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Text != null)
            {
                a.WritePropertyName("text");
                a.WriteValue(b.Text);
            }

            if (b.Value != null)
            {
                a.WritePropertyName("value");
                WriteDoubleOrText(a, b.Value);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Item spacing as {horizontal, vertical}, taken from Width and Height.
        /// </summary>
        private static void WriteItemSpacing(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.MarginSize b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Width.HasValue)
            {
                a.WritePropertyName("horizontal");
                a.WriteValue(b.Width);
            }

            if (b.Height.HasValue)
            {
                a.WritePropertyName("vertical");
                a.WriteValue(b.Height);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Writes button, command, icon and mask keys together in one object. The key order matches
        /// WriteButtonOptions, WriteCommandOptions, WriteIconOptions and WriteMaskOptions written
        /// one after another.
        /// </summary>
        private static void WriteCombinedStyle(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.FontName != null)
            {
                a.WritePropertyName("buttonBackColor");
                a.WriteValue(b.FontName);
            }

            if (b.FontColor != null)
            {
                a.WritePropertyName("caption");
                a.WriteValue(b.FontColor);
            }

            if (b.FontFamily != null)
            {
                a.WritePropertyName("command");
                a.WriteValue(b.FontFamily);
            }

            if (b.FontSize.HasValue)
            {
                a.WritePropertyName("captionAlign");
                a.WriteValue(b.FontSize);
            }

            if (b.IsBold.HasValue)
            {
                a.WritePropertyName("enabled");
                a.WriteValue(b.IsBold);
            }

            if (b.Pattern != null)
            {
                a.WritePropertyName("hoverBackColor");
                a.WriteValue(b.Pattern);
            }

            if (b.Fill != null)
            {
                a.WritePropertyName("imageSize");
                WriteImageSize(a, b.Fill);
            }

            if (b.IndentLevel.HasValue)
            {
                a.WritePropertyName("imageType");
                a.WriteValue(b.IndentLevel);
            }

            if (b.NumberFormat != null)
            {
                a.WritePropertyName("imageSrc");
                a.WriteValue(b.NumberFormat);
            }

            if (b.Rotation.HasValue)
            {
                a.WritePropertyName("position");
                a.WriteValue(b.Rotation);
            }

            if (b.WrapText.HasValue)
            {
                a.WritePropertyName("useButtonStyle");
                a.WriteValue(b.WrapText);
            }

            if (b.BorderWeight.HasValue)
            {
                a.WritePropertyName("visibility");
                a.WriteValue(b.BorderWeight);
            }

            if (b.Opacity.HasValue)
            {
                a.WritePropertyName("width");
                a.WriteValue(b.Opacity);
            }

            if (b.IsItalic.HasValue)
            {
                a.WritePropertyName("hasOverLay");
                a.WriteValue(b.IsItalic);
            }

            if (b.Indent.HasValue)
            {
                a.WritePropertyName("type");
                a.WriteValue(b.Indent);
            }

            if (b.Text != null)
            {
                a.WritePropertyName("submitCommand");
                a.WriteValue(b.Text);
            }

            if (b.Alignment != null)
            {
                a.WritePropertyName("option");
                WriteDropDownOption(a, b.Alignment);
            }

            if (b.Border != null)
            {
                a.WritePropertyName("cornerFold");
                WriteCornerFold(a, b.Border);
            }

            if (b.Borders != null)
            {
                a.WritePropertyName("icons");
                WriteIconList(a, b.Borders);
            }

            if (b.FillColor != null)
            {
                a.WritePropertyName("pattern");
                a.WriteValue(b.FillColor);
            }

            if (b.PatternColor != null)
            {
                a.WritePropertyName("placeholder");
                a.WriteValue(b.PatternColor);
            }

            if (b.IsEnabled.HasValue)
            {
                a.WritePropertyName("excludeLiteral");
                a.WriteValue(b.IsEnabled);
            }

            if (b.IsHidden.HasValue)
            {
                a.WritePropertyName("excludePlaceholder");
                a.WriteValue(b.IsHidden);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Template layout: row and column counts, size lists, cell styles, sparklines and total
        /// size.
        /// </summary>
        private static void WriteTemplateLayout(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.ShapeData b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Rows.HasValue)
            {
                a.WritePropertyName("rowCount");
                a.WriteValue(b.Rows);
            }

            if (b.Columns.HasValue)
            {
                a.WritePropertyName("colCount");
                a.WriteValue(b.Columns);
            }

            if (b.Headers != null)
            {
                a.WritePropertyName("rowSize");
                WriteSizeInfos(a, b.Headers);
            }

            if (b.Footers != null)
            {
                a.WritePropertyName("colSize");
                WriteSizeInfos(a, b.Footers);
            }

            if (b.Cells != null)
            {
                a.WritePropertyName("cellStyleList");
                WriteItemCollections(a, b.Cells);
            }

            if (b.Data != null)
            {
                a.WritePropertyName("sparklines");
                // CreateDefault picks up JsonConvert.DefaultSettings, so the "sparklines" output
                // can change with process-wide serializer settings.
                Newtonsoft.Json.JsonSerializer.CreateDefault().Serialize(a, b.Data);
            }

            if (b.MinValue.HasValue)
            {
                a.WritePropertyName("totalWidth");
                a.WriteValue(b.MinValue);
            }

            if (b.MaxValue.HasValue)
            {
                a.WritePropertyName("totalHeight");
                a.WriteValue(b.MaxValue);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Size entry as {start, size}.
        /// </summary>
        private static void WriteSizeInfo(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Horizontal.HasValue)
            {
                a.WritePropertyName("start");
                a.WriteValue(b.Horizontal);
            }

            if (b.Vertical.HasValue)
            {
                a.WritePropertyName("size");
                a.WriteValue(b.Vertical);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// One template cell: a nested cell style plus span data. The "style" object is written by
        /// the same method used for top-level cell styles.
        /// </summary>
        private static void WriteCellStyleInfo(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.CellAppearance b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Font != null)
            {
                a.WritePropertyName("style");
                WriteCellStyle(a, b.Font);
            }

            if (b.Size.HasValue)
            {
                a.WritePropertyName("spanWidth");
                a.WriteValue(b.Size);
            }

            if (b.Spacing.HasValue)
            {
                a.WritePropertyName("spanHeight");
                a.WriteValue(b.Spacing);
            }

            if (b.Bold.HasValue)
            {
                a.WritePropertyName("isSpan");
                a.WriteValue(b.Bold);
            }

            if (b.Border != null)
            {
                a.WritePropertyName("span");
                WriteSpanInfo(a, b.Border);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Span as {rowOffset, colOffset, rowCount, colCount}, taken in that order from Leading,
        /// Trailing, Upper and Lower.
        /// </summary>
        private static void WriteSpanInfo(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.Insets b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Leading.HasValue)
            {
                a.WritePropertyName("rowOffset");
                a.WriteValue(b.Leading);
            }

            if (b.Trailing.HasValue)
            {
                a.WritePropertyName("colOffset");
                a.WriteValue(b.Trailing);
            }

            if (b.Upper.HasValue)
            {
                a.WritePropertyName("rowCount");
                a.WriteValue(b.Upper);
            }

            if (b.Lower.HasValue)
            {
                a.WritePropertyName("colCount");
                a.WriteValue(b.Lower);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Resolver object. Items and Elements are written as two separate range arrays under two
        /// different keys. "templatejson" holds the raw Text string; it is written as a string, not
        /// parsed.
        /// </summary>
        private static void WriteResolver(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.ListGroup b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Items != null)
            {
                a.WritePropertyName("spillRanges");
                WriteRanges(a, b.Items);
            }

            if (b.Elements != null)
            {
                a.WritePropertyName("spillRangs");
                WriteRanges(a, b.Elements);
            }

            if (b.Required.HasValue)
            {
                a.WritePropertyName("allowDynamicArray");
                a.WriteValue(b.Required);
            }

            if (b.Primary != null)
            {
                a.WritePropertyName("range");
                WriteRange(a, b.Primary);
            }

            if (b.Text != null)
            {
                a.WritePropertyName("templatejson");
                a.WriteValue(b.Text);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Range as {row, col, rowCount, colCount}, taken from Left, Top, Right and Bottom.
        /// </summary>
        private static void WriteRange(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.Thickness b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Left.HasValue)
            {
                a.WritePropertyName("row");
                a.WriteValue(b.Left);
            }

            if (b.Top.HasValue)
            {
                a.WritePropertyName("col");
                a.WriteValue(b.Top);
            }

            if (b.Right.HasValue)
            {
                a.WritePropertyName("rowCount");
                a.WriteValue(b.Right);
            }

            if (b.Bottom.HasValue)
            {
                a.WritePropertyName("colCount");
                a.WriteValue(b.Bottom);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Data source table: datamanagerTable, columns and viewName.
        /// </summary>
        private static void WriteDataSourceTable(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleRuleSet b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Title != null)
            {
                a.WritePropertyName("datamanagerTable");
                a.WriteValue(b.Title);
            }

            if (b.Rules != null)
            {
                a.WritePropertyName("columns");
                WriteColumnInfos(a, b.Rules);
            }

            if (b.Note != null)
            {
                a.WritePropertyName("viewName");
                a.WriteValue(b.Note);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Column info. Key is written under "value" and Value under "name".
        /// </summary>
        private static void WriteColumnInfo(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule2 b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Key != null)
            {
                a.WritePropertyName("value");
                a.WriteValue(b.Key);
            }

            if (b.Value != null)
            {
                a.WritePropertyName("name");
                a.WriteValue(b.Value);
            }

            if (b.Weight.HasValue)
            {
                a.WritePropertyName("width");
                a.WriteValue(b.Weight);
            }

            a.WriteEndObject();
        }


        private static void WriteLabelItem(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.LabelItem b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Label != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Label);
            }

            a.WriteEndObject();
        }


        private static void WriteKeyFlag(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.KeyFlag b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Key != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Key);
            }

            if (b.Enabled.HasValue)
            {
                a.WritePropertyName("forStartDate");
                a.WriteValue(b.Enabled);
            }

            a.WriteEndObject();
        }


        private static void WriteCodeItem(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.CodeItem b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Code != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Code);
            }

            a.WriteEndObject();
        }


        private static void WriteTitleItem(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.TitleItem b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Title != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Title);
            }

            a.WriteEndObject();
        }


        private static void WriteDescriptionItem(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.DescriptionItem b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Description != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Description);
            }

            a.WriteEndObject();
        }


        private static void WriteIdentifierItem(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.IdentifierItem b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Identifier != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Identifier);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Schedule (Gantt) cell type. Top, Bottom, Left and Right are written as the left, top,
        /// right and bottom text styles, in that order.
        /// </summary>
        private static void WriteGanttCellType(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleDefinition3 b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Name != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Name);
            }

            if (b.Top != null)
            {
                a.WritePropertyName("leftTextStyle");
                WriteTextStyle(a, b.Top);
            }

            if (b.Bottom != null)
            {
                a.WritePropertyName("topTextStyle");
                WriteTextStyle(a, b.Bottom);
            }

            if (b.Left != null)
            {
                a.WritePropertyName("rightTextStyle");
                WriteTextStyle(a, b.Left);
            }

            if (b.Right != null)
            {
                a.WritePropertyName("bottomTextStyle");
                WriteTextStyle(a, b.Right);
            }

            if (b.Diagonal != null)
            {
                a.WritePropertyName("insideTextStyle");
                WriteTextStyle(a, b.Diagonal);
            }

            if (b.Bold.HasValue)
            {
                a.WritePropertyName("showDefaultTips");
                a.WriteValue(b.Bold);
            }

            if (b.Italic.HasValue)
            {
                a.WritePropertyName("allowMoveOrResizeTask");
                a.WriteValue(b.Italic);
            }

            if (b.Underline.HasValue)
            {
                a.WritePropertyName("allowLinkTask");
                a.WriteValue(b.Underline);
            }

            if (b.Strike.HasValue)
            {
                a.WritePropertyName("allowChangeProgress");
                a.WriteValue(b.Strike);
            }

            if (b.Shadow.HasValue)
            {
                a.WritePropertyName("allowDragNewTask");
                a.WriteValue(b.Shadow);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Timescale cell type. Width and Height become marginTop and marginBottom. The three tier
        /// text styles follow.
        /// </summary>
        private static void WriteTimescaleCellType(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.ChartStyle b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Label != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Label);
            }

            if (b.Width.HasValue)
            {
                a.WritePropertyName("marginTop");
                a.WriteValue(b.Width);
            }

            if (b.Height.HasValue)
            {
                a.WritePropertyName("marginBottom");
                a.WriteValue(b.Height);
            }

            if (b.Kind != null)
            {
                a.WritePropertyName("backColor");
                a.WriteValue(b.Kind);
            }

            if (b.Start != null)
            {
                a.WritePropertyName("topTierTextStyle");
                WriteTextStyle(a, b.Start);
            }

            if (b.Middle != null)
            {
                a.WritePropertyName("middleTierTextStyle");
                WriteTextStyle(a, b.Middle);
            }

            if (b.End != null)
            {
                a.WritePropertyName("bottomTierTextStyle");
                WriteTextStyle(a, b.End);
            }

            if (b.Visible.HasValue)
            {
                a.WritePropertyName("allowDragScroll");
                a.WriteValue(b.Visible);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// File upload cell type. The margins come from Left, Top, Right and Bottom in top, right,
        /// bottom, left key order.
        /// </summary>
        private static void WriteFileUploadCellType(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.ShapeFormat b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Name != null)
            {
                a.WritePropertyName("typeName");
                a.WriteValue(b.Name);
            }

            if (b.Left.HasValue)
            {
                a.WritePropertyName("marginTop");
                a.WriteValue(b.Left);
            }

            if (b.Top.HasValue)
            {
                a.WritePropertyName("marginRight");
                a.WriteValue(b.Top);
            }

            if (b.Right.HasValue)
            {
                a.WritePropertyName("marginBottom");
                a.WriteValue(b.Right);
            }

            if (b.Bottom.HasValue)
            {
                a.WritePropertyName("marginLeft");
                a.WriteValue(b.Bottom);
            }

            if (b.Opacity.HasValue)
            {
                a.WritePropertyName("maxSize");
                a.WriteValue(b.Opacity);
            }

            if (b.Color != null)
            {
                a.WritePropertyName("accept");
                a.WriteValue(b.Color);
            }

            if (b.Underline.HasValue)
            {
                a.WritePropertyName("isPreviewEnabled");
                a.WriteValue(b.Underline);
            }

            if (b.Strike.HasValue)
            {
                a.WritePropertyName("isDownloadEnabled");
                a.WriteValue(b.Strike);
            }

            if (b.Hidden.HasValue)
            {
                a.WritePropertyName("isClearEnabled");
                a.WriteValue(b.Hidden);
            }

            if (b.Tag != null)
            {
                a.WritePropertyName("valuePath");
                a.WriteValue(b.Tag);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// Text style as {font, color, textDecoration}. "textDecoration" is written here as a raw
        /// number, with no enum conversion.
        /// </summary>
        private static void WriteTextStyle(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.IndexedRef b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartObject();
            if (b.Source != null)
            {
                a.WritePropertyName("font");
                a.WriteValue(b.Source);
            }

            if (b.Target != null)
            {
                a.WritePropertyName("color");
                a.WriteValue(b.Target);
            }

            if (b.Index.HasValue)
            {
                a.WritePropertyName("textDecoration");
                a.WriteValue(b.Index);
            }

            a.WriteEndObject();
        }


        /// <summary>
        /// The list writers below all follow the same pattern. A null list writes null, an empty
        /// list writes [], and each element goes through the matching item writer in list order. A
        /// null element becomes a JSON null entry in the array.
        /// </summary>
        private static void WriteButtonOptionsList(Newtonsoft.Json.JsonWriter a,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData> b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData item in b)
            {
                WriteButtonOptions(a, item);
            }

            a.WriteEndArray();
        }


        private static void WriteCommandOptionsList(Newtonsoft.Json.JsonWriter a,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry2> b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry2 item in b)
            {
                WriteCommandOptions(a, item);
            }

            a.WriteEndArray();
        }


        private static void WriteGradientStops(Newtonsoft.Json.JsonWriter a,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.DataPoint> b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.DataPoint item in b)
            {
                WriteGradientStop(a, item);
            }

            a.WriteEndArray();
        }


        private static void WriteStyleKeyList(Newtonsoft.Json.JsonWriter a,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleKey2> b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StyleKey2 item in b)
            {
                WriteStyleKey2(a, item);
            }

            a.WriteEndArray();
        }


        private static void WriteStyleItemList(Newtonsoft.Json.JsonWriter a,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleItem2> b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StyleItem2 item in b)
            {
                WriteStyleItem2(a, item);
            }

            a.WriteEndArray();
        }


        private static void WriteConditionalSpecList(Newtonsoft.Json.JsonWriter a,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.ConditionalSpec> b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.ConditionalSpec item in b)
            {
                WriteConditionalSpec(a, item);
            }

            a.WriteEndArray();
        }


        private static void WriteEmptyOptionsList(Newtonsoft.Json.JsonWriter a,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.EmptyOptions> b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.EmptyOptions item in b)
            {
                WriteEmptyOptions(a, item);
            }

            a.WriteEndArray();
        }


        private static void WriteIconList(Newtonsoft.Json.JsonWriter a,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.RangeEntry> b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.RangeEntry item in b)
            {
                WriteIcon(a, item);
            }

            a.WriteEndArray();
        }


        private static void WriteColorGroups(Newtonsoft.Json.JsonWriter a,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleSection> b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StyleSection item in b)
            {
                WriteColorGroup(a, item);
            }

            a.WriteEndArray();
        }


        private static void WriteDoubleOrTextList(Newtonsoft.Json.JsonWriter a,
            System.Collections.Generic.IReadOnlyList<DoubleOrTextValue> b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartArray();
            foreach (DoubleOrTextValue item in b)
            {
                WriteDoubleOrText(a, item);
            }

            a.WriteEndArray();
        }


        private static void WriteNestedListItems(Newtonsoft.Json.JsonWriter a,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.NestedStyleItem> b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.NestedStyleItem item in b)
            {
                WriteNestedListItem(a, item);
            }

            a.WriteEndArray();
        }


        private static void WriteBindingInfos(Newtonsoft.Json.JsonWriter a,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleDefinition> b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StyleDefinition item in b)
            {
                WriteBindingInfo(a, item);
            }

            a.WriteEndArray();
        }


        private static void WriteListItems(Newtonsoft.Json.JsonWriter a,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleItem> b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StyleItem item in b)
            {
                WriteListItem(a, item);
            }

            a.WriteEndArray();
        }


        private static void WriteStringCollections(Newtonsoft.Json.JsonWriter a,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StringCollectionData> b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StringCollectionData item in b)
            {
                WriteStringCollection(a, item);
            }

            a.WriteEndArray();
        }


        /// <summary>
        /// Each string is written as it is. A null string becomes a null array entry.
        /// </summary>
        private static void WriteStrings(Newtonsoft.Json.JsonWriter a, System.Collections.Generic.IReadOnlyList<string> b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartArray();
            foreach (string item in b)
            {
                a.WriteValue(item);
            }

            a.WriteEndArray();
        }


        private static void WriteSizeInfos(Newtonsoft.Json.JsonWriter a,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding> b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding item in b)
            {
                WriteSizeInfo(a, item);
            }

            a.WriteEndArray();
        }


        private static void WriteItemCollections(Newtonsoft.Json.JsonWriter a,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.ItemCollection> b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.ItemCollection item in b)
            {
                WriteItemCollection(a, item);
            }

            a.WriteEndArray();
        }


        private static void WriteCellStyleInfos(Newtonsoft.Json.JsonWriter a,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.CellAppearance> b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.CellAppearance item in b)
            {
                WriteCellStyleInfo(a, item);
            }

            a.WriteEndArray();
        }


        private static void WriteRanges(Newtonsoft.Json.JsonWriter a,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.Thickness> b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.Thickness item in b)
            {
                WriteRange(a, item);
            }

            a.WriteEndArray();
        }


        private static void WriteColumnInfos(Newtonsoft.Json.JsonWriter a,
            System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule2> b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            a.WriteStartArray();
            foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule2 item in b)
            {
                WriteColumnInfo(a, item);
            }

            a.WriteEndArray();
        }


        /// <summary>
        /// Union writer. Appearance wins over IsEnabled. When neither is set it writes null, so the
        /// property name already written by the caller still gets a value.
        /// </summary>
        private static void WriteFormatSettings(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.FormatSettings b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            if (b.Appearance != null)
            {
                WriteCellStyle(a, b.Appearance);
                return;
            }

            if (b.IsEnabled.HasValue)
            {
                a.WriteValue(b.IsEnabled);
                return;
            }

            a.WriteNull();
        }


        /// <summary>
        /// Union writer that writes the Key string if set, otherwise the fill object. The check
        /// order decides which form wins when both are set.
        /// </summary>
        private static void WriteStyleDefinitionEntry(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.StyleDefinitionEntry b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            if (b.Key != null)
            {
                a.WriteValue(b.Key);
                return;
            }

            if (b.Definition != null)
            {
                WriteFill(a, b.Definition);
                return;
            }

            a.WriteNull();
        }


        /// <summary>
        /// Same union rule. A non-null Key string takes priority over the full record.
        /// </summary>
        private static void WriteStyleEntry(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.StyleEntry b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            if (b.Key != null)
            {
                a.WriteValue(b.Key);
                return;
            }

            if (b.Record != null)
            {
                WriteStyleRecord(a, b.Record);
                return;
            }

            a.WriteNull();
        }


        /// <summary>
        /// Integer-or-text union. The long value is checked first, so a value with both parts set
        /// is written as a number.
        /// </summary>
        private static void WriteIntegerValue(Newtonsoft.Json.JsonWriter a, IntegerValue b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            if (b.LongValue.HasValue)
            {
                a.WriteValue(b.LongValue);
                return;
            }

            if (b.TextValue != null)
            {
                a.WriteValue(b.TextValue);
                return;
            }

            a.WriteNull();
        }


        /// <summary>
        /// The enum mode, converted back to BrushPattern, wins over the free Text. With neither set
        /// the result is null.
        /// </summary>
        private static void WriteTextAlignmentSettings(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.TextAlignmentSettings b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            if (b.Mode.HasValue)
            {
                a.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.BrushPattern?, NullableEnumConverter<
                    GrapeCity.Documents.Excel.AutoIo.Styles.BrushPattern>>.Instance.ConvertBack(b.Mode));
                return;
            }

            if (b.Text != null)
            {
                a.WriteValue(b.Text);
                return;
            }

            a.WriteNull();
        }


        /// <summary>
        /// Number-or-text union. DoubleValue wins. For example, a value holding 12.5 and "auto" is
        /// written as 12.5.
        /// </summary>
        private static void WriteDoubleOrText(Newtonsoft.Json.JsonWriter a, DoubleOrTextValue b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            if (b.DoubleValue.HasValue)
            {
                a.WriteValue(b.DoubleValue);
                return;
            }

            if (b.TextValue != null)
            {
                a.WriteValue(b.TextValue);
                return;
            }

            a.WriteNull();
        }


        /// <summary>
        /// Name wins over the {text, value} object. This is the reverse of the order used in
        /// WriteStyleItem2.
        /// </summary>
        private static void WriteStyleKey2(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleKey2 b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            if (b.Name != null)
            {
                a.WriteValue(b.Name);
                return;
            }

            if (b.Style != null)
            {
                WriteValueEntry(a, b.Style);
                return;
            }

            a.WriteNull();
        }


        /// <summary>
        /// Rows are serialized with default settings and take priority over the Caption string.
        /// Global default settings therefore also affect this path.
        /// </summary>
        private static void WriteJsonTableData(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.JsonTableData b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            if (b.Rows != null)
            {
                Newtonsoft.Json.JsonSerializer.CreateDefault().Serialize(a, b.Rows);
                return;
            }

            if (b.Caption != null)
            {
                a.WriteValue(b.Caption);
                return;
            }

            a.WriteNull();
        }


        /// <summary>
        /// The object form is checked before the name here. The order is opposite to WriteStyleKey2
        /// and must be kept per type.
        /// </summary>
        private static void WriteStyleItem2(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleItem2 b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            if (b.Style != null)
            {
                WriteValueEntry(a, b.Style);
                return;
            }

            if (b.Name != null)
            {
                a.WriteValue(b.Name);
                return;
            }

            a.WriteNull();
        }


        /// <summary>
        /// Multi-way union. Name, Rule, Ranges, Flag and Threshold are tried in that order, and
        /// only the first one set is written. Everything else is dropped.
        /// </summary>
        private static void WriteConditionalSpec(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.ConditionalSpec b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            if (b.Name != null)
            {
                a.WriteValue(b.Name);
                return;
            }

            if (b.Rule != null)
            {
                WriteCellDetail(a, b.Rule);
                return;
            }

            if (b.Ranges != null)
            {
                WriteEmptyOptionsList(a, b.Ranges);
                return;
            }

            if (b.Flag.HasValue)
            {
                a.WriteValue(b.Flag);
                return;
            }

            if (b.Threshold.HasValue)
            {
                a.WriteValue(b.Threshold);
                return;
            }

            a.WriteNull();
        }


        /// <summary>
        /// Number-or-time union. Width wins over the time object.
        /// </summary>
        private static void WriteStyleSize(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleSize b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            if (b.Width.HasValue)
            {
                a.WriteValue(b.Width);
                return;
            }

            if (b.Margin != null)
            {
                WriteTime(a, b.Margin);
                return;
            }

            a.WriteNull();
        }


        /// <summary>
        /// Tried in order: a string, any serializable value, then a table object. Only the first
        /// one set is written.
        /// </summary>
        private static void WriteStyleValueSet(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.StyleValueSet b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            if (b.Name != null)
            {
                a.WriteValue(b.Name);
                return;
            }

            if (b.Values != null)
            {
                Newtonsoft.Json.JsonSerializer.CreateDefault().Serialize(a, b.Values);
                return;
            }

            if (b.RuleSet != null)
            {
                WriteDataSourceTable(a, b.RuleSet);
                return;
            }

            a.WriteNull();
        }


        /// <summary>
        /// Writes the inner string array, or null when Items is null. A wrapper is never written as
        /// an empty array.
        /// </summary>
        private static void WriteStringCollection(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.StringCollectionData b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            if (b.Items != null)
            {
                WriteStrings(a, b.Items);
                return;
            }

            a.WriteNull();
        }


        /// <summary>
        /// Writes the inner cell style info array, or null when Entries is null.
        /// </summary>
        private static void WriteItemCollection(Newtonsoft.Json.JsonWriter a,
            GrapeCity.Documents.Excel.AutoIo.Styles.ItemCollection b)
        {
            if (b == null)
            {
                a.WriteNull();
                return;
            }

            if (b.Entries != null)
            {
                WriteCellStyleInfos(a, b.Entries);
                return;
            }

            a.WriteNull();
        }
    }
}
