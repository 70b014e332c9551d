/*
 * Serializes the style model to JSON through a Newtonsoft JsonWriter. It has one static writer per
 * model type, and the caller enters through WriteStyleSheet or one of the other public methods
 * with a writer already open. Every writer emits a JSON null for a null input. Each writer for a
 * model class emits a key only when the member is non-null or has a value, so an unset member
 * leaves no key at all. Types with alternative members are written as the first member that is
 * set. Many list items are flattened into strings: either compact key:value text, or a whole
 * nested JSON object captured in a StringWriter and written as one string value. Writers call one
 * another down the model, and two chains loop back (to WriteCellStyle and to WriteStyleLists), so
 * output depth follows the depth of the data.
 */
using System;
using System.Collections.Generic;

#nullable disable

namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// Holds only static methods and no fields, so each result depends only on the writer and value
    /// passed in; nothing carries over from one call to the next.
    /// </summary>
    internal class StyleJsonConverter
    {
        /// <summary>
        /// Writes the root style object. Each member goes out under a fixed key that does not
        /// follow the member's name: Fonts is written as numFmts, Fills as fonts, Alignments as
        /// fills, and so on. The string literal, not the property name, decides what appears in the
        /// JSON. Keys come out in the order of the checks below, and a null member is skipped
        /// rather than written as null.
        /// </summary>
        public static void WriteStyleSheet(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.StyleSheetData value)
        {
            // A null sheet becomes a bare JSON null, so the caller must already be at a value
            // position, for example just after writing a property name or inside an array.
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Fonts != null)
                {
                    writer.WritePropertyName("numFmts");
                    StyleJsonConverter.WriteGridSettingsList(writer, value.Fonts);
                }
                if (value.Fills != null)
                {
                    writer.WritePropertyName("fonts");
                    StyleJsonConverter.WriteParagraphSettingsList(writer, value.Fills);
                }
                if (value.Alignments != null)
                {
                    writer.WritePropertyName("fills");
                    StyleJsonConverter.WriteValueContainerList(writer, value.Alignments);
                }
                if (value.Borders != null)
                {
                    // Borders become an array of strings: WriteValueKeyList hands each entry to
                    // WriteValueKeyText, which serializes the entry as its own small JSON object
                    // and embeds that text as a string.
                    writer.WritePropertyName("borderItems");
                    StyleJsonConverter.WriteValueKeyList(writer, value.Borders);
                }
                if (value.Protections != null)
                {
                    writer.WritePropertyName("borders");
                    StyleJsonConverter.WriteGridMetricsList(writer, value.Protections);
                }
                if (value.CellStyleXfs != null)
                {
                    // The three style-option lists share one item writer, and each entry becomes
                    // compact key:value text. Which list lands under which key is fixed only by
                    // this pairing: CellStyleXfs goes to cellXfs, CellXfs to originCellXfs, and
                    // DifferentialFormats to cellStyleXfs.
                    writer.WritePropertyName("cellXfs");
                    StyleJsonConverter.WriteStyleOptionsList(writer, value.CellStyleXfs);
                }
                if (value.CellXfs != null)
                {
                    writer.WritePropertyName("originCellXfs");
                    StyleJsonConverter.WriteStyleOptionsList(writer, value.CellXfs);
                }
                if (value.DifferentialFormats != null)
                {
                    writer.WritePropertyName("cellStyleXfs");
                    StyleJsonConverter.WriteStyleOptionsList(writer, value.DifferentialFormats);
                }
                if (value.IndexByKey != null)
                {
                    // The map becomes a JSON object whose property names are the dictionary keys
                    // and whose values are the integers, not an array of pairs.
                    writer.WritePropertyName("namedStylesMap");
                    StyleJsonConverter.WriteIndexMap(writer, value.IndexByKey);
                }
                if (value.Lists != null)
                {
                    // Lists is written as a nested object with nearly the same keys as this root.
                    // It lacks dxfs and adds four keys of its own; see WriteStyleLists.
                    writer.WritePropertyName("dxfs");
                    StyleJsonConverter.WriteStyleLists(writer, value.Lists);
                }
                if (value.Theme != null)
                {
                    writer.WritePropertyName("tableStyles");
                    // Theme is written by the chart-definition writer, so tableStyles holds an
                    // object with n_, c_, defaultPivotStyle, defaultTableStyle and count.
                    StyleJsonConverter.WriteChartDefinition(writer, value.Theme);
                }
                if (value.Colors != null)
                {
                    writer.WritePropertyName("htmlFonts");
                    // Each font key becomes one string produced by FontConverter's ConvertBack,
                    // not an object.
                    StyleJsonConverter.WriteFontKeyList(writer, value.Colors);
                }
                if (value.FontNames != null)
                {
                    writer.WritePropertyName("fontStyles");
                    // These four string lists each go through WriteStringList, which keeps null
                    // entries as JSON nulls.
                    StyleJsonConverter.WriteStringList(writer, value.FontNames);
                }
                if (value.FillNames != null)
                {
                    writer.WritePropertyName("fontWeights");
                    StyleJsonConverter.WriteStringList(writer, value.FillNames);
                }
                if (value.BorderNames != null)
                {
                    writer.WritePropertyName("fontSizes");
                    StyleJsonConverter.WriteStringList(writer, value.BorderNames);
                }
                if (value.CellStyleNames != null)
                {
                    writer.WritePropertyName("fontFamilies");
                    StyleJsonConverter.WriteStringList(writer, value.CellStyleNames);
                }
                if (value.Extensions != null)
                {
                    writer.WritePropertyName("formatStrings");
                    // Each BorderSettings entry becomes a string holding its own JSON object text,
                    // so formatStrings is an array of strings rather than an array of objects.
                    StyleJsonConverter.WriteBorderSettingsList(writer, value.Extensions);
                }
                if (value.Tables != null)
                {
                    writer.WritePropertyName("sharedColors");
                    // Each TextValue becomes one string produced by FontNameConverter's
                    // ConvertBack.
                    StyleJsonConverter.WriteTextValueList(writer, value.Tables);
                }
                if (value.Images != null)
                {
                    writer.WritePropertyName("sharedObjects");
                    // Each ReferencePair is written as a cell-type object when Source is set, or
                    // else as a string of JSON text built from Scale.
                    StyleJsonConverter.WriteReferencePairList(writer, value.Images);
                }
                if (value.ExtensionData != null)
                {
                    writer.WritePropertyName("defaultStyleNames");
                    // ExtensionData goes through a fresh serializer made from Newtonsoft's default
                    // settings, so its shape follows that library's default contract rules and not
                    // the hand-written writers in this class.
                    Newtonsoft.Json.JsonSerializer.CreateDefault().Serialize(writer, (object)value.ExtensionData);
                }
                if (value.Tags != null)
                {
                    writer.WritePropertyName("originNamedStylesXfs");
                    StyleJsonConverter.WriteStringList(writer, value.Tags);
                }
                if (value.Settings != null)
                {
                    writer.WritePropertyName("extLst");
                    // Settings leads into WriteStyleSheetExtensions, which can write whole
                    // StyleLists objects, and those can hold Settings again. Nesting ends only
                    // where the data has Settings set to null.
                    StyleJsonConverter.WriteStyleSheetExtensions(writer, value.Settings);
                }
                if (value.Comments != null)
                {
                    writer.WritePropertyName("commonSharedStrings");
                    StyleJsonConverter.WriteStringList(writer, value.Comments);
                }
                // Closes the object opened at the start. Each branch above writes exactly one
                // value after its property name, which keeps the writer in a state where it can
                // end the object here.
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a BorderSettings as an object with up to three keys: Thickness under n, Border
        /// under c, and Color under json. It is reached only through WriteBorderSettingsText, so
        /// the braces and keys end up inside a string value.
        /// </summary>
        private static void WriteBorderSettings(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.BorderSettings value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Thickness.HasValue)
                {
                    writer.WritePropertyName("n");
                    // HasValue was checked first, so rewrapping the value in an int? selects the
                    // int? overload and never writes null.
                    writer.WriteValue(new int?(value.Thickness.Value));
                }
                if (value.Border != null)
                {
                    writer.WritePropertyName("c");
                    // Border takes the formatter writer, so c is either a plain string key or a
                    // record object, depending on which member of the entry is set.
                    StyleJsonConverter.WriteFormatterValue(writer, value.Border);
                }
                if (value.Color.HasValue)
                {
                    writer.WritePropertyName("json");
                    writer.WriteValue(new int?(value.Color.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a SeriesItem as an object with the optional keys n_, type, dxfId and size, taken
        /// from Name, Formula, Row and Column.
        /// </summary>
        private static void WriteSeriesItem(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.SeriesItem value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Name != null)
                {
                    writer.WritePropertyName("n_");
                    writer.WriteValue(value.Name);
                }
                if (value.Formula != null)
                {
                    writer.WritePropertyName("type");
                    writer.WriteValue(value.Formula);
                }
                if (value.Row.HasValue)
                {
                    writer.WritePropertyName("dxfId");
                    writer.WriteValue(new int?(value.Row.Value));
                }
                if (value.Column.HasValue)
                {
                    writer.WritePropertyName("size");
                    writer.WriteValue(new int?(value.Column.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a SeriesDefinition. Its Entries become an array of SeriesItem objects under c_,
        /// and its scalar members map to name, count, pivot and table.
        /// </summary>
        private static void WriteSeriesDefinition(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.SeriesDefinition value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Name != null)
                {
                    writer.WritePropertyName("n_");
                    writer.WriteValue(value.Name);
                }
                if (value.Entries != null)
                {
                    writer.WritePropertyName("c_");
                    StyleJsonConverter.WriteSeriesItemList(writer, value.Entries);
                }
                if (value.Title != null)
                {
                    writer.WritePropertyName("name");
                    writer.WriteValue(value.Title);
                }
                if (value.Position.HasValue)
                {
                    writer.WritePropertyName("count");
                    writer.WriteValue(new int?(value.Position.Value));
                }
                if (value.Hidden.HasValue)
                {
                    writer.WritePropertyName("pivot");
                    // Hidden and Enabled are passed through ConvertBack of the string-to-bool
                    // ValueConverter rather than written as raw booleans, so their JSON form is
                    // whatever that converter returns.
                    writer.WriteValue(ValueConverter<string, bool?, StringBoolConverter>.Instance.ConvertBack(value.Hidden));
                }
                if (value.Enabled.HasValue)
                {
                    writer.WritePropertyName("table");
                    writer.WriteValue(ValueConverter<string, bool?, StringBoolConverter>.Instance.ConvertBack(value.Enabled));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a ChartDefinition. Series becomes an array under c_, Title goes to
        /// defaultPivotStyle, Subtitle to defaultTableStyle, and Position to count.
        /// </summary>
        private static void WriteChartDefinition(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.ChartDefinition value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Name != null)
                {
                    writer.WritePropertyName("n_");
                    writer.WriteValue(value.Name);
                }
                if (value.Series != null)
                {
                    writer.WritePropertyName("c_");
                    StyleJsonConverter.WriteSeriesDefinitionList(writer, value.Series);
                }
                if (value.Title != null)
                {
                    writer.WritePropertyName("defaultPivotStyle");
                    writer.WriteValue(value.Title);
                }
                if (value.Subtitle != null)
                {
                    writer.WritePropertyName("defaultTableStyle");
                    writer.WriteValue(value.Subtitle);
                }
                if (value.Position.HasValue)
                {
                    writer.WritePropertyName("count");
                    writer.WriteValue(new int?(value.Position.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes the same keys as WriteStyleSheet, in the same order and with the same item
        /// writers, except that there is no dxfs key. Four keys follow that only this type has:
        /// alignments, protections, partFonts and partHtmlFonts. The two methods share no code, so
        /// a key changed in one of them stays unchanged in the other.
        /// </summary>
        private static void WriteStyleLists(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.StyleLists value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Fonts != null)
                {
                    writer.WritePropertyName("numFmts");
                    StyleJsonConverter.WriteGridSettingsList(writer, value.Fonts);
                }
                if (value.Fills != null)
                {
                    writer.WritePropertyName("fonts");
                    StyleJsonConverter.WriteParagraphSettingsList(writer, value.Fills);
                }
                if (value.Alignments != null)
                {
                    writer.WritePropertyName("fills");
                    StyleJsonConverter.WriteValueContainerList(writer, value.Alignments);
                }
                if (value.Borders != null)
                {
                    writer.WritePropertyName("borderItems");
                    StyleJsonConverter.WriteValueKeyList(writer, value.Borders);
                }
                if (value.Protections != null)
                {
                    writer.WritePropertyName("borders");
                    StyleJsonConverter.WriteGridMetricsList(writer, value.Protections);
                }
                if (value.CellStyleXfs != null)
                {
                    writer.WritePropertyName("cellXfs");
                    StyleJsonConverter.WriteStyleOptionsList(writer, value.CellStyleXfs);
                }
                if (value.CellXfs != null)
                {
                    writer.WritePropertyName("originCellXfs");
                    StyleJsonConverter.WriteStyleOptionsList(writer, value.CellXfs);
                }
                if (value.DifferentialFormats != null)
                {
                    writer.WritePropertyName("cellStyleXfs");
                    StyleJsonConverter.WriteStyleOptionsList(writer, value.DifferentialFormats);
                }
                if (value.IndexByKey != null)
                {
                    writer.WritePropertyName("namedStylesMap");
                    StyleJsonConverter.WriteIndexMap(writer, value.IndexByKey);
                }
                if (value.Theme != null)
                {
                    writer.WritePropertyName("tableStyles");
                    StyleJsonConverter.WriteChartDefinition(writer, value.Theme);
                }
                if (value.Colors != null)
                {
                    writer.WritePropertyName("htmlFonts");
                    StyleJsonConverter.WriteFontKeyList(writer, value.Colors);
                }
                if (value.FontNames != null)
                {
                    writer.WritePropertyName("fontStyles");
                    StyleJsonConverter.WriteStringList(writer, value.FontNames);
                }
                if (value.FillNames != null)
                {
                    writer.WritePropertyName("fontWeights");
                    StyleJsonConverter.WriteStringList(writer, value.FillNames);
                }
                if (value.BorderNames != null)
                {
                    writer.WritePropertyName("fontSizes");
                    StyleJsonConverter.WriteStringList(writer, value.BorderNames);
                }
                if (value.CellStyleNames != null)
                {
                    writer.WritePropertyName("fontFamilies");
                    StyleJsonConverter.WriteStringList(writer, value.CellStyleNames);
                }
                if (value.Extensions != null)
                {
                    writer.WritePropertyName("formatStrings");
                    StyleJsonConverter.WriteBorderSettingsList(writer, value.Extensions);
                }
                if (value.Tables != null)
                {
                    writer.WritePropertyName("sharedColors");
                    StyleJsonConverter.WriteTextValueList(writer, value.Tables);
                }
                if (value.Images != null)
                {
                    writer.WritePropertyName("sharedObjects");
                    StyleJsonConverter.WriteReferencePairList(writer, value.Images);
                }
                if (value.ExtensionData != null)
                {
                    writer.WritePropertyName("defaultStyleNames");
                    Newtonsoft.Json.JsonSerializer.CreateDefault().Serialize(writer, (object)value.ExtensionData);
                }
                if (value.Tags != null)
                {
                    writer.WritePropertyName("originNamedStylesXfs");
                    StyleJsonConverter.WriteStringList(writer, value.Tags);
                }
                if (value.Settings != null)
                {
                    writer.WritePropertyName("extLst");
                    StyleJsonConverter.WriteStyleSheetExtensions(writer, value.Settings);
                }
                if (value.Comments != null)
                {
                    writer.WritePropertyName("commonSharedStrings");
                    StyleJsonConverter.WriteStringList(writer, value.Comments);
                }
                if (value.Borders2 != null)
                {
                    writer.WritePropertyName("alignments");
                    // Borders2 becomes an array of compact strings: each ChartAxisOptions is
                    // rendered by WriteChartAxisOptionsText as pairs such as h:...,x:....
                    StyleJsonConverter.WriteChartAxisOptionsList(writer, value.Borders2);
                }
                if (value.Numbers != null)
                {
                    writer.WritePropertyName("protections");
                    // Numbers becomes an array of strings from WriteDimensionText. Each string is
                    // either l: followed by the size, or empty when the size is missing.
                    StyleJsonConverter.WriteDimensionList(writer, value.Numbers);
                }
                if (value.Fills2 != null)
                {
                    writer.WritePropertyName("partFonts");
                    // Fills2 reuses the paragraph-settings text writer that fills the fonts key,
                    // so partFonts entries have the same f:/v:/d:... format.
                    StyleJsonConverter.WriteParagraphSettingsList(writer, value.Fills2);
                }
                if (value.Colors2 != null)
                {
                    writer.WritePropertyName("partHtmlFonts");
                    StyleJsonConverter.WriteFontKeyList(writer, value.Colors2);
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a ValueKey as an object with Category under s and Index under c. It is reached
        /// only through WriteValueKeyText, so for example an entry with Index 8 and no category
        /// ends up as the string {"c":8}.
        /// </summary>
        private static void WriteValueKey(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.ValueKey value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Category.HasValue)
                {
                    writer.WritePropertyName("s");
                    // Category is an enum value and is passed through ConvertBack of the
                    // BorderLineStyle2 enum converter before writing, rather than being written as
                    // an enum.
                    writer.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.BorderLineStyle2?, NullableEnumConverter<GrapeCity.Documents.Excel.AutoIo.Styles.BorderLineStyle2>>.Instance.ConvertBack(value.Category));
                }
                if (value.Index.HasValue)
                {
                    writer.WritePropertyName("c");
                    writer.WriteValue(new int?(value.Index.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a ChartSettings as an object with one-letter keys: an s array of data points, a t
        /// scalar, five doubles (l, r, a, c, d) and two integers (p, b). It is reached only through
        /// WriteChartSettingsText, which turns the whole object into one string.
        /// </summary>
        private static void WriteChartSettings(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.ChartSettings value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Items != null)
                {
                    writer.WritePropertyName("s");
                    StyleJsonConverter.WriteDataPointList(writer, value.Items);
                }
                if (value.Header != null)
                {
                    writer.WritePropertyName("t");
                    // Header is written by WriteFontSettings, which yields a scalar (a name string
                    // or a converted enum value), not an object.
                    StyleJsonConverter.WriteFontSettings(writer, value.Header);
                }
                if (value.Minimum.HasValue)
                {
                    writer.WritePropertyName("l");
                    writer.WriteValue(new double?(value.Minimum.Value));
                }
                if (value.Maximum.HasValue)
                {
                    writer.WritePropertyName("r");
                    writer.WriteValue(new double?(value.Maximum.Value));
                }
                if (value.MajorUnit.HasValue)
                {
                    writer.WritePropertyName("a");
                    writer.WriteValue(new double?(value.MajorUnit.Value));
                }
                if (value.MinorUnit.HasValue)
                {
                    writer.WritePropertyName("c");
                    writer.WriteValue(new double?(value.MinorUnit.Value));
                }
                if (value.CrossValue.HasValue)
                {
                    writer.WritePropertyName("d");
                    writer.WriteValue(new double?(value.CrossValue.Value));
                }
                if (value.Precision.HasValue)
                {
                    writer.WritePropertyName("p");
                    writer.WriteValue(new int?(value.Precision.Value));
                }
                if (value.Iteration.HasValue)
                {
                    writer.WritePropertyName("b");
                    writer.WriteValue(new int?(value.Iteration.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a DataPoint as an object with Value under p as a double and Index under c as an
        /// integer.
        /// </summary>
        private static void WriteDataPoint(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.DataPoint value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Value.HasValue)
                {
                    writer.WritePropertyName("p");
                    writer.WriteValue(new double?(value.Value.Value));
                }
                if (value.Index.HasValue)
                {
                    writer.WritePropertyName("c");
                    writer.WriteValue(new int?(value.Index.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes the extension block with eight optional keys in two parallel groups, slicer and
        /// timeline. Each group has its own StyleLists record object, shared colors, common strings
        /// and style nodes. The two record keys call WriteStyleLists, so this method and
        /// WriteStyleLists can call each other as deep as the data goes.
        /// </summary>
        private static void WriteStyleSheetExtensions(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.StyleSheet value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Theme != null)
                {
                    writer.WritePropertyName("dxfsRecords");
                    StyleJsonConverter.WriteStyleLists(writer, value.Theme);
                }
                if (value.Fonts != null)
                {
                    writer.WritePropertyName("slicerSharedColors");
                    StyleJsonConverter.WriteTextValueList(writer, value.Fonts);
                }
                if (value.Names != null)
                {
                    writer.WritePropertyName("slicerCommonSharedStrings");
                    StyleJsonConverter.WriteStringList(writer, value.Names);
                }
                if (value.Groups != null)
                {
                    writer.WritePropertyName("slicerStyleNodes");
                    // Slicer nodes come from StyleGroup and timeline nodes from
                    // StyleAttributeGroup. Both writers produce the same name/styleElements shape
                    // from different input types.
                    StyleJsonConverter.WriteStyleGroupList(writer, value.Groups);
                }
                if (value.Background != null)
                {
                    writer.WritePropertyName("x15dxfsRecords");
                    StyleJsonConverter.WriteStyleLists(writer, value.Background);
                }
                if (value.Palette != null)
                {
                    writer.WritePropertyName("timelineSharedColors");
                    StyleJsonConverter.WriteTextValueList(writer, value.Palette);
                }
                if (value.Tags != null)
                {
                    writer.WritePropertyName("timelineCommonSharedStrings");
                    StyleJsonConverter.WriteStringList(writer, value.Tags);
                }
                if (value.Categories != null)
                {
                    writer.WritePropertyName("timelineStyleNodes");
                    StyleJsonConverter.WriteStyleAttributeGroupList(writer, value.Categories);
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a StyleGroup as an object with name and a styleElements array of StyleEntry
        /// objects.
        /// </summary>
        private static void WriteStyleGroup(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.StyleGroup value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Name != null)
                {
                    writer.WritePropertyName("name");
                    writer.WriteValue(value.Name);
                }
                if (value.Entries != null)
                {
                    writer.WritePropertyName("styleElements");
                    StyleJsonConverter.WriteStyleEntryList(writer, value.Entries);
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a StyleEntry as an object with n_, type and dxfId. Extension can be a number or
        /// text, depending on which member of the IntegerValue is set.
        /// </summary>
        private static void WriteStyleEntry(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Key != null)
                {
                    writer.WritePropertyName("n_");
                    writer.WriteValue(value.Key);
                }
                if (value.Value != null)
                {
                    writer.WritePropertyName("type");
                    writer.WriteValue(value.Value);
                }
                if (value.Extension != null)
                {
                    writer.WritePropertyName("dxfId");
                    StyleJsonConverter.WriteIntegerValue(writer, value.Extension);
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a StyleAttributeGroup with the same keys as WriteStyleGroup, but the elements
        /// come from StyleAttribute items.
        /// </summary>
        private static void WriteStyleAttributeGroup(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.StyleAttributeGroup value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Name != null)
                {
                    writer.WritePropertyName("name");
                    writer.WriteValue(value.Name);
                }
                if (value.Attributes != null)
                {
                    writer.WritePropertyName("styleElements");
                    StyleJsonConverter.WriteStyleAttributeList(writer, value.Attributes);
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a StyleAttribute with the same keys and conversions as WriteStyleEntry, so the
        /// timeline and slicer elements look alike in the output.
        /// </summary>
        private static void WriteStyleAttribute(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.StyleAttribute value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Key != null)
                {
                    writer.WritePropertyName("n_");
                    writer.WriteValue(value.Key);
                }
                if (value.Value != null)
                {
                    writer.WritePropertyName("type");
                    writer.WriteValue(value.Value);
                }
                if (value.Extension != null)
                {
                    writer.WritePropertyName("dxfId");
                    StyleJsonConverter.WriteIntegerValue(writer, value.Extension);
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// A non-null EmptyOptions always becomes {} and none of its members are read. A list of
        /// them therefore keeps only its length and where the nulls are; for example [a, null, b]
        /// becomes [{},null,{}].
        /// </summary>
        private static void WriteEmptyOptions(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.EmptyOptions value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a ColumnSpec as one flat object whose keys cover the settings of many cell-type
        /// editors. Member names and JSON keys don't line up (Left becomes marginTop, Top becomes
        /// marginRight), so a change has to be made by key. Nested members go through the shape,
        /// list-group, conditional-spec and text-style writers. Extras is copied last.
        /// </summary>
        public static void WriteCellType(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.ColumnSpec value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Left.HasValue)
                {
                    writer.WritePropertyName("marginTop");
                    writer.WriteValue(new double?(value.Left.Value));
                }
                if (value.Top.HasValue)
                {
                    writer.WritePropertyName("marginRight");
                    writer.WriteValue(new double?(value.Top.Value));
                }
                if (value.Width.HasValue)
                {
                    writer.WritePropertyName("marginBottom");
                    writer.WriteValue(new double?(value.Width.Value));
                }
                if (value.Height.HasValue)
                {
                    writer.WritePropertyName("marginLeft");
                    writer.WriteValue(new double?(value.Height.Value));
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
                    // Level is passed as the nullable itself. HasValue was checked first, so a
                    // value is always written and never null.
                    writer.WriteValue(value.Level);
                }
                if (value.Font != null)
                {
                    writer.WritePropertyName("caption");
                    // Font goes to caption through WriteJsonTableData. When Rows is set, caption
                    // is whatever the default serializer makes of it; otherwise it is the Caption
                    // string.
                    StyleJsonConverter.WriteJsonTableData(writer, value.Font);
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
                    writer.WriteValue(new bool?(value.Wrap.Value));
                }
                if (value.MinValue.HasValue)
                {
                    writer.WritePropertyName("editorValueType");
                    writer.WriteValue(new int?(value.MinValue.Value));
                }
                if (value.MaxValue.HasValue)
                {
                    writer.WritePropertyName("itemHeight");
                    writer.WriteValue(new double?(value.MaxValue.Value));
                }
                if (value.Required.HasValue)
                {
                    writer.WritePropertyName("editable");
                    writer.WriteValue(new bool?(value.Required.Value));
                }
                if (value.Order.HasValue)
                {
                    writer.WritePropertyName("maxDropDownItems");
                    writer.WriteValue(new double?(value.Order.Value));
                }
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
                    writer.WriteValue(new bool?(value.Visible.Value));
                }
                if (value.Fill != null)
                {
                    writer.WritePropertyName("layout");
                    // Fill becomes the layout key through WriteShapeData. That path can reach
                    // WriteCellAppearance and then WriteCellStyle, which can call this method
                    // again, so cell types and cell styles can nest inside each other.
                    StyleJsonConverter.WriteShapeData(writer, value.Fill);
                }
                if (value.NumberFormat != null)
                {
                    writer.WritePropertyName("resolver");
                    // NumberFormat and DisplayFormat fill the two separate keys resolver and
                    // resolvor, each written as a full ListGroup object. When both members are
                    // set, both keys appear.
                    StyleJsonConverter.WriteListGroup(writer, value.NumberFormat);
                }
                if (value.DisplayFormat != null)
                {
                    writer.WritePropertyName("resolvor");
                    StyleJsonConverter.WriteListGroup(writer, value.DisplayFormat);
                }
                if (value.IndentLevel.HasValue)
                {
                    writer.WritePropertyName("editorType");
                    writer.WriteValue(new int?(value.IndentLevel.Value));
                }
                if (value.Description != null)
                {
                    writer.WritePropertyName("format");
                    writer.WriteValue(value.Description);
                }
                if (value.Value != null)
                {
                    writer.WritePropertyName("boxSize");
                    // Value can be a number or text, so boxSize appears as either a JSON number or
                    // a JSON string.
                    StyleJsonConverter.WriteDoubleOrText(writer, value.Value);
                }
                if (value.Ordinal.HasValue)
                {
                    writer.WritePropertyName("direction");
                    writer.WriteValue(new int?(value.Ordinal.Value));
                }
                if (value.Selected.HasValue)
                {
                    writer.WritePropertyName("isFlowLayout");
                    writer.WriteValue(new bool?(value.Selected.Value));
                }
                if (value.Cells != null)
                {
                    writer.WritePropertyName("items");
                    // Each ConditionalSpec item is written as a single value: a string, an object,
                    // an array or a scalar, depending on which member is set first.
                    StyleJsonConverter.WriteConditionalSpecList(writer, value.Cells);
                }
                if (value.Background != null)
                {
                    writer.WritePropertyName("itemSpacing");
                    StyleJsonConverter.WriteMarginSize(writer, value.Background);
                }
                if (value.X.HasValue)
                {
                    writer.WritePropertyName("maxColumnCount");
                    writer.WriteValue(new double?(value.X.Value));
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
                    writer.WriteValue(new int?(value.Index.Value));
                }
                if (value.Identifier != null)
                {
                    writer.WritePropertyName("typeName");
                    writer.WriteValue(value.Identifier);
                }
                if (value.Hidden.HasValue)
                {
                    writer.WritePropertyName("allowFloat");
                    writer.WriteValue(new bool?(value.Hidden.Value));
                }
                if (value.Protected.HasValue)
                {
                    writer.WritePropertyName("forStartDate");
                    writer.WriteValue(new bool?(value.Protected.Value));
                }
                if (value.BorderLeft != null)
                {
                    writer.WritePropertyName("leftTextStyle");
                    // The five IndexedRef members each become a text-style object with font, color
                    // and textDecoration. The pairing is fixed here: BorderRight goes to
                    // topTextStyle and BorderTop goes to rightTextStyle.
                    StyleJsonConverter.WriteIndexedRef(writer, value.BorderLeft);
                }
                if (value.BorderRight != null)
                {
                    writer.WritePropertyName("topTextStyle");
                    StyleJsonConverter.WriteIndexedRef(writer, value.BorderRight);
                }
                if (value.BorderTop != null)
                {
                    writer.WritePropertyName("rightTextStyle");
                    StyleJsonConverter.WriteIndexedRef(writer, value.BorderTop);
                }
                if (value.BorderBottom != null)
                {
                    writer.WritePropertyName("bottomTextStyle");
                    StyleJsonConverter.WriteIndexedRef(writer, value.BorderBottom);
                }
                if (value.BorderDiagonal != null)
                {
                    writer.WritePropertyName("insideTextStyle");
                    StyleJsonConverter.WriteIndexedRef(writer, value.BorderDiagonal);
                }
                if (value.DiagonalUp.HasValue)
                {
                    writer.WritePropertyName("showDefaultTips");
                    writer.WriteValue(new bool?(value.DiagonalUp.Value));
                }
                if (value.DiagonalDown.HasValue)
                {
                    writer.WritePropertyName("allowMoveOrResizeTask");
                    writer.WriteValue(new bool?(value.DiagonalDown.Value));
                }
                if (value.Outline.HasValue)
                {
                    writer.WritePropertyName("allowLinkTask");
                    writer.WriteValue(new bool?(value.Outline.Value));
                }
                if (value.Shadow.HasValue)
                {
                    writer.WritePropertyName("allowChangeProgress");
                    writer.WriteValue(new bool?(value.Shadow.Value));
                }
                if (value.Hyperlink.HasValue)
                {
                    writer.WritePropertyName("allowDragNewTask");
                    writer.WriteValue(new bool?(value.Hyperlink.Value));
                }
                if (value.BorderColor != null)
                {
                    writer.WritePropertyName("backColor");
                    writer.WriteValue(value.BorderColor);
                }
                if (value.OuterLeft != null)
                {
                    writer.WritePropertyName("topTierTextStyle");
                    // OuterLeft, OuterRight and OuterTop fill the top, middle and bottom tier text
                    // styles, in that order.
                    StyleJsonConverter.WriteIndexedRef(writer, value.OuterLeft);
                }
                if (value.OuterRight != null)
                {
                    writer.WritePropertyName("middleTierTextStyle");
                    StyleJsonConverter.WriteIndexedRef(writer, value.OuterRight);
                }
                if (value.OuterTop != null)
                {
                    writer.WritePropertyName("bottomTierTextStyle");
                    StyleJsonConverter.WriteIndexedRef(writer, value.OuterTop);
                }
                if (value.ShowBorders.HasValue)
                {
                    writer.WritePropertyName("allowDragScroll");
                    writer.WriteValue(new bool?(value.ShowBorders.Value));
                }
                if (value.Rotation.HasValue)
                {
                    writer.WritePropertyName("maxSize");
                    writer.WriteValue(new double?(value.Rotation.Value));
                }
                if (value.TextAlignment != null)
                {
                    writer.WritePropertyName("accept");
                    writer.WriteValue(value.TextAlignment);
                }
                if (value.Justify.HasValue)
                {
                    writer.WritePropertyName("isPreviewEnabled");
                    writer.WriteValue(new bool?(value.Justify.Value));
                }
                if (value.WrapText.HasValue)
                {
                    writer.WritePropertyName("isDownloadEnabled");
                    writer.WriteValue(new bool?(value.WrapText.Value));
                }
                if (value.ShrinkToFit.HasValue)
                {
                    writer.WritePropertyName("isClearEnabled");
                    writer.WriteValue(new bool?(value.ShrinkToFit.Value));
                }
                if (value.Orientation != null)
                {
                    writer.WritePropertyName("valuePath");
                    writer.WriteValue(value.Orientation);
                }
                if (value.Extras != null)
                {
                    // Each property of Extras is written after the modeled keys. The writer does
                    // not compare names, so an extra property named like a key written above gives
                    // two entries with that name in the same object.
                    foreach (Newtonsoft.Json.Linq.JProperty property in value.Extras.Properties())
                    {
                        writer.WritePropertyName(property.Name);
                        // With no converters passed, WriteTo writes the token tree exactly as the
                        // JObject holds it, including nested objects and arrays.
                        property.Value.WriteTo(writer, Array.Empty<Newtonsoft.Json.JsonConverter>());
                    }
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a PointPair as an object with Horizontal under width and Vertical under height.
        /// </summary>
        private static void WritePointPair(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.PointPair value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Horizontal.HasValue)
                {
                    writer.WritePropertyName("width");
                    writer.WriteValue(new double?(value.Horizontal.Value));
                }
                if (value.Vertical.HasValue)
                {
                    writer.WritePropertyName("height");
                    writer.WriteValue(new double?(value.Vertical.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a CellStyleData as a button object. Fill becomes the imageSize pair, and the
        /// other members map to button keys by position. WriteCombinedStyle starts with exactly
        /// these keys in this order.
        /// </summary>
        public static void WriteButtonCell(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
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
                    writer.WriteValue(new int?(value.FontSize.Value));
                }
                if (value.IsBold.HasValue)
                {
                    writer.WritePropertyName("enabled");
                    writer.WriteValue(new bool?(value.IsBold.Value));
                }
                if (value.Pattern != null)
                {
                    writer.WritePropertyName("hoverBackColor");
                    writer.WriteValue(value.Pattern);
                }
                if (value.Fill != null)
                {
                    writer.WritePropertyName("imageSize");
                    StyleJsonConverter.WritePointPair(writer, value.Fill);
                }
                if (value.IndentLevel.HasValue)
                {
                    writer.WritePropertyName("imageType");
                    writer.WriteValue(new int?(value.IndentLevel.Value));
                }
                if (value.NumberFormat != null)
                {
                    writer.WritePropertyName("imageSrc");
                    writer.WriteValue(value.NumberFormat);
                }
                if (value.Rotation.HasValue)
                {
                    writer.WritePropertyName("position");
                    writer.WriteValue(new int?(value.Rotation.Value));
                }
                if (value.WrapText.HasValue)
                {
                    writer.WritePropertyName("useButtonStyle");
                    writer.WriteValue(new bool?(value.WrapText.Value));
                }
                if (value.BorderWeight.HasValue)
                {
                    writer.WritePropertyName("visibility");
                    writer.WriteValue(new int?(value.BorderWeight.Value));
                }
                if (value.Opacity.HasValue)
                {
                    writer.WritePropertyName("width");
                    writer.WriteValue(new double?(value.Opacity.Value));
                }
                if (value.IsItalic.HasValue)
                {
                    writer.WritePropertyName("hasOverLay");
                    writer.WriteValue(new bool?(value.IsItalic.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes an ExtendedStyle as one object that combines the mask keys (pattern through
        /// excludePlaceholder), the decoration keys (cornerFold, icons) and the formatter-record
        /// keys (formatCached, cultureName, typeName). Extra follows last with the same
        /// copy-through and the same duplicate-name behavior as in WriteCellType.
        /// </summary>
        private static void WriteExtendedStyle(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.ExtendedStyle value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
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
                    writer.WriteValue(new bool?(value.Visible.Value));
                }
                if (value.Enabled.HasValue)
                {
                    writer.WritePropertyName("excludePlaceholder");
                    writer.WriteValue(new bool?(value.Enabled.Value));
                }
                if (value.FontSetting != null)
                {
                    writer.WritePropertyName("cornerFold");
                    StyleJsonConverter.WriteStyleKey(writer, value.FontSetting);
                }
                if (value.Items != null)
                {
                    writer.WritePropertyName("icons");
                    StyleJsonConverter.WriteRangeEntryList(writer, value.Items);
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
                        property.Value.WriteTo(writer, Array.Empty<Newtonsoft.Json.JsonConverter>());
                    }
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a StyleFlags object with four keys: two strings (pattern, placeholder) and two
        /// booleans (excludeLiteral, excludePlaceholder).
        /// </summary>
        public static void WriteMaskEditPattern(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.StyleFlags value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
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
                    writer.WriteValue(new bool?(value.IsEnabled.Value));
                }
                if (value.IsHidden.HasValue)
                {
                    writer.WritePropertyName("excludePlaceholder");
                    writer.WriteValue(new bool?(value.IsHidden.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a StyleRule as an object with cornerFold, a StyleKey object, and icons, an array
        /// of RangeEntry objects.
        /// </summary>
        public static void WriteDecoration(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Border != null)
                {
                    writer.WritePropertyName("cornerFold");
                    StyleJsonConverter.WriteStyleKey(writer, value.Border);
                }
                if (value.Borders != null)
                {
                    writer.WritePropertyName("icons");
                    StyleJsonConverter.WriteRangeEntryList(writer, value.Borders);
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a RangeEntry as an object with src, width, height and position, taken from Label,
        /// Minimum, Maximum and Order.
        /// </summary>
        private static void WriteRangeEntry(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.RangeEntry value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Label != null)
                {
                    writer.WritePropertyName("src");
                    writer.WriteValue(value.Label);
                }
                if (value.Minimum.HasValue)
                {
                    writer.WritePropertyName("width");
                    writer.WriteValue(new double?(value.Minimum.Value));
                }
                if (value.Maximum.HasValue)
                {
                    writer.WritePropertyName("height");
                    writer.WriteValue(new double?(value.Maximum.Value));
                }
                if (value.Order.HasValue)
                {
                    writer.WritePropertyName("position");
                    writer.WriteValue(new int?(value.Order.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a StyleKey as an object with Size under size, Name under color and Weight under
        /// position.
        /// </summary>
        private static void WriteStyleKey(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.StyleKey value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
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
                    writer.WriteValue(new int?(value.Weight.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a StyleEntry2 as an object with type, submitCommand and option. Option holds the
        /// full CellStyleData2 object.
        /// </summary>
        public static void WriteOptionCellType(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry2 value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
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
                    StyleJsonConverter.WriteCellStyleData(writer, value.Alignment);
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a CellStyleData2 as a flat options object. Four members are enums that go through
        /// enum converters (DatePart, WeekStartDay, JsonValueKind, CellTypeDirection). Max, min and
        /// step each go through WriteStyleSize, so each is either a number or an hour/minute/second
        /// object.
        /// </summary>
        private static void WriteCellStyleData(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData2 value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.FontSize.HasValue)
                {
                    writer.WritePropertyName("colorBlockSize");
                    writer.WriteValue(new double?(value.FontSize.Value));
                }
                if (value.TabStops != null)
                {
                    writer.WritePropertyName("groups");
                    StyleJsonConverter.WriteStyleSectionList(writer, value.TabStops);
                }
                if (value.Italic.HasValue)
                {
                    writer.WritePropertyName("showTime");
                    writer.WriteValue(new bool?(value.Italic.Value));
                }
                if (value.HorizontalAlignment.HasValue)
                {
                    writer.WritePropertyName("calendarPage");
                    writer.WriteValue(ValueConverter<int?, DatePart?, NullableEnumConverter<DatePart>>.Instance.ConvertBack(value.HorizontalAlignment));
                }
                if (value.VerticalAlignment.HasValue)
                {
                    writer.WritePropertyName("startDay");
                    writer.WriteValue(ValueConverter<int?, WeekStartDay?, NullableEnumConverter<WeekStartDay>>.Instance.ConvertBack(value.VerticalAlignment));
                }
                if (value.LeftBorder != null)
                {
                    writer.WritePropertyName("max");
                    StyleJsonConverter.WriteStyleSize(writer, value.LeftBorder);
                }
                if (value.RightBorder != null)
                {
                    writer.WritePropertyName("min");
                    StyleJsonConverter.WriteStyleSize(writer, value.RightBorder);
                }
                if (value.TopBorder != null)
                {
                    writer.WritePropertyName("step");
                    StyleJsonConverter.WriteStyleSize(writer, value.TopBorder);
                }
                if (value.NumberFormat != null)
                {
                    writer.WritePropertyName("formatString");
                    writer.WriteValue(value.NumberFormat);
                }
                if (value.Rotation.HasValue)
                {
                    writer.WritePropertyName("height");
                    writer.WriteValue(new double?(value.Rotation.Value));
                }
                if (value.MarginLeft.HasValue)
                {
                    writer.WritePropertyName("startYear");
                    writer.WriteValue(new double?(value.MarginLeft.Value));
                }
                if (value.MarginRight.HasValue)
                {
                    writer.WritePropertyName("stopYear");
                    writer.WriteValue(new double?(value.MarginRight.Value));
                }
                if (value.Prefix != null)
                {
                    writer.WritePropertyName("text");
                    writer.WriteValue(value.Prefix);
                }
                if (value.Color != null)
                {
                    writer.WritePropertyName("layout");
                    // Color is written by WriteStyleOptions, so layout holds direction, displayAs
                    // and collapsible.
                    StyleJsonConverter.WriteStyleOptions(writer, value.Color);
                }
                if (value.Locked.HasValue)
                {
                    writer.WritePropertyName("multiSelect");
                    writer.WriteValue(new bool?(value.Locked.Value));
                }
                if (value.Wrap.HasValue)
                {
                    writer.WritePropertyName("valueType");
                    writer.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.JsonValueKind?, NullableEnumConverter<GrapeCity.Documents.Excel.AutoIo.Styles.JsonValueKind>>.Instance.ConvertBack(value.Wrap));
                }
                if (value.Merged.HasValue)
                {
                    writer.WritePropertyName("scaleVisible");
                    writer.WriteValue(new bool?(value.Merged.Value));
                }
                if (value.Shrink.HasValue)
                {
                    writer.WritePropertyName("tooltipVisible");
                    writer.WriteValue(new bool?(value.Shrink.Value));
                }
                if (value.Indentation.HasValue)
                {
                    writer.WritePropertyName("width");
                    writer.WriteValue(new double?(value.Indentation.Value));
                }
                if (value.Direction.HasValue)
                {
                    writer.WritePropertyName("direction");
                    writer.WriteValue(ValueConverter<int?, CellTypeDirection?, NullableEnumConverter<CellTypeDirection>>.Instance.ConvertBack(value.Direction));
                }
                if (value.Conditions != null)
                {
                    writer.WritePropertyName("marks");
                    // Conditions become marks, an array in which each entry is a number or a
                    // string, depending on which member of that entry is set.
                    StyleJsonConverter.WriteDoubleOrTextList(writer, value.Conditions);
                }
                if (value.Fragments != null)
                {
                    writer.WritePropertyName("items");
                    // Fragments become items. Each NestedStyleItem can carry StyleItem children,
                    // which can carry their own children, so this key writes a tree of any depth.
                    StyleJsonConverter.WriteNestedStyleItemList(writer, value.Fragments);
                }
                if (value.Drawing != null)
                {
                    writer.WritePropertyName("dataSource");
                    // Drawing becomes dataSource, written as a plain name string, as Values passed
                    // through the default serializer, or as a rule-set object, checked in that
                    // order.
                    StyleJsonConverter.WriteStyleValueSet(writer, value.Drawing);
                }
                if (value.Images != null)
                {
                    writer.WritePropertyName("bindingInfos");
                    StyleJsonConverter.WriteStyleDefinitionList(writer, value.Images);
                }
                if (value.Hyperlink != null)
                {
                    writer.WritePropertyName("key");
                    writer.WriteValue(value.Hyperlink);
                }
                if (value.OutlineLevel.HasValue)
                {
                    writer.WritePropertyName("dropDownDirection");
                    writer.WriteValue(new int?(value.OutlineLevel.Value));
                }
                if (value.RowSpan.HasValue)
                {
                    writer.WritePropertyName("dropDownAlignment");
                    writer.WriteValue(new int?(value.RowSpan.Value));
                }
                if (value.IsHidden.HasValue)
                {
                    writer.WritePropertyName("textEllipsis");
                    writer.WriteValue(new bool?(value.IsHidden.Value));
                }
                if (value.Bold.HasValue)
                {
                    writer.WritePropertyName("showDateRange");
                    writer.WriteValue(new bool?(value.Bold.Value));
                }
                if (value.Underline.HasValue)
                {
                    writer.WritePropertyName("showBuiltInDateRange");
                    writer.WriteValue(new bool?(value.Underline.Value));
                }
                if (value.Extras != null)
                {
                    writer.WritePropertyName("masks");
                    // Extras become masks, an array of empty objects; see WriteEmptyOptions.
                    StyleJsonConverter.WriteEmptyOptionsList(writer, value.Extras);
                }
                if (value.Wrapped.HasValue)
                {
                    writer.WritePropertyName("showNumberRange");
                    writer.WriteValue(new bool?(value.Wrapped.Value));
                }
                if (value.Comment != null)
                {
                    writer.WritePropertyName("valuePath");
                    writer.WriteValue(value.Comment);
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a NestedStyleItem. It is a StyleItem-like object with an extra transitions key,
        /// and some of its values come from members of the ValueFormat base type.
        /// </summary>
        private static void WriteNestedStyleItem(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.NestedStyleItem value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Name != null)
                {
                    writer.WritePropertyName("transitions");
                    StyleJsonConverter.WriteDoubleOrTextList(writer, value.Name);
                }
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
                // NestedStyleItem has its own Name, a list that is written above as transitions,
                // and it hides ValueFormat.Name. The cast reaches the base string, which is
                // written as text. Level works the same way: the item's own Level goes to value,
                // and the base Level goes to valueType below.
                if (((GrapeCity.Documents.Excel.AutoIo.Styles.ValueFormat)value).Name != null)
                {
                    writer.WritePropertyName("text");
                    writer.WriteValue(((GrapeCity.Documents.Excel.AutoIo.Styles.ValueFormat)value).Name);
                }
                if (value.Value != null)
                {
                    writer.WritePropertyName("id");
                    writer.WriteValue(value.Value);
                }
                if (value.Border != null)
                {
                    writer.WritePropertyName("layout");
                    StyleJsonConverter.WriteStyleOptions(writer, value.Border);
                }
                if (value.Flag.HasValue)
                {
                    writer.WritePropertyName("multiSelect");
                    writer.WriteValue(new bool?(value.Flag.Value));
                }
                if (((GrapeCity.Documents.Excel.AutoIo.Styles.ValueFormat)value).Level.HasValue)
                {
                    writer.WritePropertyName("valueType");
                    writer.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.JsonValueKind?, NullableEnumConverter<GrapeCity.Documents.Excel.AutoIo.Styles.JsonValueKind>>.Instance.ConvertBack(((GrapeCity.Documents.Excel.AutoIo.Styles.ValueFormat)value).Level));
                }
                if (value.Children != null)
                {
                    writer.WritePropertyName("items");
                    // Children go through WriteStyleItemList, and each StyleItem can hold more
                    // children, so recursion ends only where Children is null.
                    StyleJsonConverter.WriteStyleItemList(writer, value.Children);
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a StyleItem with the same keys as WriteNestedStyleItem except transitions. Only
        /// Level needs the base-type cast, because the item's own Level is written as value.
        /// </summary>
        private static void WriteStyleItem(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.StyleItem value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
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
                    StyleJsonConverter.WriteStyleOptions(writer, value.Border);
                }
                if (value.Flag.HasValue)
                {
                    writer.WritePropertyName("multiSelect");
                    writer.WriteValue(new bool?(value.Flag.Value));
                }
                if (((GrapeCity.Documents.Excel.AutoIo.Styles.ValueFormat)value).Level.HasValue)
                {
                    writer.WritePropertyName("valueType");
                    writer.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.JsonValueKind?, NullableEnumConverter<GrapeCity.Documents.Excel.AutoIo.Styles.JsonValueKind>>.Instance.ConvertBack(((GrapeCity.Documents.Excel.AutoIo.Styles.ValueFormat)value).Level));
                }
                if (value.Children != null)
                {
                    writer.WritePropertyName("items");
                    StyleJsonConverter.WriteStyleItemList(writer, value.Children);
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a StyleDefinition as an object with name, displayName, formatter and visible.
        /// Format goes to size as either a number or a string.
        /// </summary>
        private static void WriteStyleDefinition(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.StyleDefinition value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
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
                    StyleJsonConverter.WriteDoubleOrText(writer, value.Format);
                }
                if (value.Visible.HasValue)
                {
                    writer.WritePropertyName("visible");
                    writer.WriteValue(new bool?(value.Visible.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a StyleSection. Items become colors, an array whose entries are themselves string
        /// arrays, or null when an entry has no Items list.
        /// </summary>
        private static void WriteStyleSection(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.StyleSection value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Name != null)
                {
                    writer.WritePropertyName("name");
                    writer.WriteValue(value.Name);
                }
                if (value.Items != null)
                {
                    writer.WritePropertyName("colors");
                    StyleJsonConverter.WriteStringCollectionList(writer, value.Items);
                }
                if (value.Visible.HasValue)
                {
                    writer.WritePropertyName("needScaleColor");
                    writer.WriteValue(new bool?(value.Visible.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a StyleOptions. Its two enums go through converters into direction and displayAs,
        /// and Wrapped becomes the collapsible boolean.
        /// </summary>
        private static void WriteStyleOptions(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.StyleOptions value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Horizontal.HasValue)
                {
                    writer.WritePropertyName("direction");
                    writer.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.TextOrientation?, NullableEnumConverter<GrapeCity.Documents.Excel.AutoIo.Styles.TextOrientation>>.Instance.ConvertBack(value.Horizontal));
                }
                if (value.Vertical.HasValue)
                {
                    writer.WritePropertyName("displayAs");
                    writer.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.ContainerDisplayMode?, NullableEnumConverter<GrapeCity.Documents.Excel.AutoIo.Styles.ContainerDisplayMode>>.Instance.ConvertBack(value.Vertical));
                }
                if (value.Wrapped.HasValue)
                {
                    writer.WritePropertyName("collapsible");
                    writer.WriteValue(new bool?(value.Wrapped.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a Triplet as an hour/minute/second object, taken in order from First, Second and
        /// Third.
        /// </summary>
        private static void WriteTriplet(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.Triplet value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.First.HasValue)
                {
                    writer.WritePropertyName("hour");
                    writer.WriteValue(new int?(value.First.Value));
                }
                if (value.Second.HasValue)
                {
                    writer.WritePropertyName("minute");
                    writer.WriteValue(new int?(value.Second.Value));
                }
                if (value.Third.HasValue)
                {
                    writer.WritePropertyName("second");
                    writer.WriteValue(new int?(value.Third.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a CellDetail. Text is a string, and value is a number or a string taken from a
        /// DoubleOrTextValue.
        /// </summary>
        private static void WriteCellDetail(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.CellDetail value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Text != null)
                {
                    writer.WritePropertyName("text");
                    writer.WriteValue(value.Text);
                }
                if (value.Value != null)
                {
                    writer.WritePropertyName("value");
                    StyleJsonConverter.WriteDoubleOrText(writer, value.Value);
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a MarginSize with Width under horizontal and Height under vertical.
        /// </summary>
        private static void WriteMarginSize(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.MarginSize value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Width.HasValue)
                {
                    writer.WritePropertyName("horizontal");
                    writer.WriteValue(new double?(value.Width.Value));
                }
                if (value.Height.HasValue)
                {
                    writer.WritePropertyName("vertical");
                    writer.WriteValue(new double?(value.Height.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes WriteButtonCell's keys, then WriteOptionCellType's, then WriteDecoration's, then
        /// WriteMaskEditPattern's, all into one object. A CombinedStyle therefore produces one flat
        /// object where those four writers would produce four separate ones. It is reached only
        /// through StyleGroup2.Entries.
        /// </summary>
        private static void WriteCombinedStyle(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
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
                    writer.WriteValue(new int?(value.FontSize.Value));
                }
                if (value.IsBold.HasValue)
                {
                    writer.WritePropertyName("enabled");
                    writer.WriteValue(new bool?(value.IsBold.Value));
                }
                if (value.Pattern != null)
                {
                    writer.WritePropertyName("hoverBackColor");
                    writer.WriteValue(value.Pattern);
                }
                if (value.Fill != null)
                {
                    writer.WritePropertyName("imageSize");
                    StyleJsonConverter.WritePointPair(writer, value.Fill);
                }
                if (value.IndentLevel.HasValue)
                {
                    writer.WritePropertyName("imageType");
                    writer.WriteValue(new int?(value.IndentLevel.Value));
                }
                if (value.NumberFormat != null)
                {
                    writer.WritePropertyName("imageSrc");
                    writer.WriteValue(value.NumberFormat);
                }
                if (value.Rotation.HasValue)
                {
                    writer.WritePropertyName("position");
                    writer.WriteValue(new int?(value.Rotation.Value));
                }
                if (value.WrapText.HasValue)
                {
                    writer.WritePropertyName("useButtonStyle");
                    writer.WriteValue(new bool?(value.WrapText.Value));
                }
                if (value.BorderWeight.HasValue)
                {
                    writer.WritePropertyName("visibility");
                    writer.WriteValue(new int?(value.BorderWeight.Value));
                }
                if (value.Opacity.HasValue)
                {
                    writer.WritePropertyName("width");
                    writer.WriteValue(new double?(value.Opacity.Value));
                }
                if (value.IsItalic.HasValue)
                {
                    writer.WritePropertyName("hasOverLay");
                    writer.WriteValue(new bool?(value.IsItalic.Value));
                }
                if (value.Indent.HasValue)
                {
                    writer.WritePropertyName("type");
                    writer.WriteValue(new int?(value.Indent.Value));
                }
                if (value.Text != null)
                {
                    writer.WritePropertyName("submitCommand");
                    writer.WriteValue(value.Text);
                }
                if (value.Alignment != null)
                {
                    writer.WritePropertyName("option");
                    StyleJsonConverter.WriteCellStyleData(writer, value.Alignment);
                }
                if (value.Border != null)
                {
                    writer.WritePropertyName("cornerFold");
                    StyleJsonConverter.WriteStyleKey(writer, value.Border);
                }
                if (value.Borders != null)
                {
                    writer.WritePropertyName("icons");
                    StyleJsonConverter.WriteRangeEntryList(writer, value.Borders);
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
                    writer.WriteValue(new bool?(value.IsEnabled.Value));
                }
                if (value.IsHidden.HasValue)
                {
                    writer.WritePropertyName("excludePlaceholder");
                    writer.WriteValue(new bool?(value.IsHidden.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a ShapeData as a layout. rowSize and colSize are arrays of start/size pairs, and
        /// cellStyleList is an array of arrays of CellAppearance. Data goes to sparklines through
        /// the default serializer, and MinValue and MaxValue become totalWidth and totalHeight.
        /// </summary>
        private static void WriteShapeData(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.ShapeData value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Rows.HasValue)
                {
                    writer.WritePropertyName("rowCount");
                    writer.WriteValue(new int?(value.Rows.Value));
                }
                if (value.Columns.HasValue)
                {
                    writer.WritePropertyName("colCount");
                    writer.WriteValue(new int?(value.Columns.Value));
                }
                if (value.Headers != null)
                {
                    writer.WritePropertyName("rowSize");
                    StyleJsonConverter.WriteCellPaddingList(writer, value.Headers);
                }
                if (value.Footers != null)
                {
                    writer.WritePropertyName("colSize");
                    StyleJsonConverter.WriteCellPaddingList(writer, value.Footers);
                }
                if (value.Cells != null)
                {
                    writer.WritePropertyName("cellStyleList");
                    // Each ItemCollection becomes an inner array of CellAppearance objects, or
                    // null when its Entries is null. Each appearance can hold a full CellFormat.
                    StyleJsonConverter.WriteItemCollectionList(writer, value.Cells);
                }
                if (value.Data != null)
                {
                    writer.WritePropertyName("sparklines");
                    Newtonsoft.Json.JsonSerializer.CreateDefault().Serialize(writer, (object)value.Data);
                }
                if (value.MinValue.HasValue)
                {
                    writer.WritePropertyName("totalWidth");
                    writer.WriteValue(new double?(value.MinValue.Value));
                }
                if (value.MaxValue.HasValue)
                {
                    writer.WritePropertyName("totalHeight");
                    writer.WriteValue(new double?(value.MaxValue.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a CellPadding with Horizontal under start and Vertical under size.
        /// </summary>
        private static void WriteCellPadding(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Horizontal.HasValue)
                {
                    writer.WritePropertyName("start");
                    writer.WriteValue(new double?(value.Horizontal.Value));
                }
                if (value.Vertical.HasValue)
                {
                    writer.WritePropertyName("size");
                    writer.WriteValue(new double?(value.Vertical.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a CellAppearance. Font becomes style through WriteCellStyle, which closes the
        /// loop from CellFormat through cellType and layout back to CellFormat. Border becomes the
        /// span object.
        /// </summary>
        private static void WriteCellAppearance(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.CellAppearance value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Font != null)
                {
                    writer.WritePropertyName("style");
                    StyleJsonConverter.WriteCellStyle(writer, value.Font);
                }
                if (value.Size.HasValue)
                {
                    writer.WritePropertyName("spanWidth");
                    writer.WriteValue(new double?(value.Size.Value));
                }
                if (value.Spacing.HasValue)
                {
                    writer.WritePropertyName("spanHeight");
                    writer.WriteValue(new double?(value.Spacing.Value));
                }
                if (value.Bold.HasValue)
                {
                    writer.WritePropertyName("isSpan");
                    writer.WriteValue(new bool?(value.Bold.Value));
                }
                if (value.Border != null)
                {
                    writer.WritePropertyName("span");
                    StyleJsonConverter.WriteInsets(writer, value.Border);
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes an Insets as four doubles: rowOffset, colOffset, rowCount and colCount, taken in
        /// order from Leading, Trailing, Upper and Lower.
        /// </summary>
        private static void WriteInsets(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.Insets value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Leading.HasValue)
                {
                    writer.WritePropertyName("rowOffset");
                    writer.WriteValue(new double?(value.Leading.Value));
                }
                if (value.Trailing.HasValue)
                {
                    writer.WritePropertyName("colOffset");
                    writer.WriteValue(new double?(value.Trailing.Value));
                }
                if (value.Upper.HasValue)
                {
                    writer.WritePropertyName("rowCount");
                    writer.WriteValue(new double?(value.Upper.Value));
                }
                if (value.Lower.HasValue)
                {
                    writer.WritePropertyName("colCount");
                    writer.WriteValue(new double?(value.Lower.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a ListGroup. Items and Elements fill the two separate keys spillRanges and
        /// spillRangs, each an array of Thickness objects, and both are written when both are set.
        /// Primary becomes one range object, and Text becomes templatejson.
        /// </summary>
        private static void WriteListGroup(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.ListGroup value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Items != null)
                {
                    writer.WritePropertyName("spillRanges");
                    StyleJsonConverter.WriteThicknessList(writer, value.Items);
                }
                if (value.Elements != null)
                {
                    writer.WritePropertyName("spillRangs");
                    StyleJsonConverter.WriteThicknessList(writer, value.Elements);
                }
                if (value.Required.HasValue)
                {
                    writer.WritePropertyName("allowDynamicArray");
                    writer.WriteValue(new bool?(value.Required.Value));
                }
                if (value.Primary != null)
                {
                    writer.WritePropertyName("range");
                    StyleJsonConverter.WriteThickness(writer, value.Primary);
                }
                if (value.Text != null)
                {
                    writer.WritePropertyName("templatejson");
                    writer.WriteValue(value.Text);
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a Thickness as a cell range: Left goes to row, Top to col, Right to rowCount and
        /// Bottom to colCount, all as doubles.
        /// </summary>
        private static void WriteThickness(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.Thickness value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Left.HasValue)
                {
                    writer.WritePropertyName("row");
                    writer.WriteValue(new double?(value.Left.Value));
                }
                if (value.Top.HasValue)
                {
                    writer.WritePropertyName("col");
                    writer.WriteValue(new double?(value.Top.Value));
                }
                if (value.Right.HasValue)
                {
                    writer.WritePropertyName("rowCount");
                    writer.WriteValue(new double?(value.Right.Value));
                }
                if (value.Bottom.HasValue)
                {
                    writer.WritePropertyName("colCount");
                    writer.WriteValue(new double?(value.Bottom.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a StyleRuleSet as an object with datamanagerTable, a columns array of rule
        /// objects, and viewName.
        /// </summary>
        private static void WriteStyleRuleSet(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.StyleRuleSet value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Title != null)
                {
                    writer.WritePropertyName("datamanagerTable");
                    writer.WriteValue(value.Title);
                }
                if (value.Rules != null)
                {
                    writer.WritePropertyName("columns");
                    StyleJsonConverter.WriteStyleRuleList(writer, value.Rules);
                }
                if (value.Note != null)
                {
                    writer.WritePropertyName("viewName");
                    writer.WriteValue(value.Note);
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a StyleRule2 with Key under value, Value under name and Weight under width.
        /// </summary>
        private static void WriteStyleRule(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule2 value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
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
                    writer.WriteValue(new double?(value.Weight.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes an IndexedRef as a text style: Source goes to font, Target to color, and Index to
        /// textDecoration as an integer.
        /// </summary>
        private static void WriteIndexedRef(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.IndexedRef value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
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
                    writer.WriteValue(new int?(value.Index.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a CellFormat as a full cell style object. This public entry point is also reached
        /// from WriteCellAppearance. Member names differ from keys throughout (Font becomes
        /// backColor, NumberFormat becomes foreColor, Fill becomes font). Several members are
        /// unions or nested types with their own writers, and cellType can loop back into this
        /// method through layouts.
        /// </summary>
        public static void WriteCellStyle(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Font != null)
                {
                    writer.WritePropertyName("backColor");
                    // Font becomes backColor through WriteStyleDefinitionEntry. The value is a
                    // plain string when Key is set, or otherwise a full DrawingStyle fill object.
                    StyleJsonConverter.WriteStyleDefinitionEntry(writer, value.Font);
                }
                if (value.NumberFormat != null)
                {
                    writer.WritePropertyName("foreColor");
                    writer.WriteValue(value.NumberFormat);
                }
                if (value.HorizontalAlignment.HasValue)
                {
                    writer.WritePropertyName("hAlign");
                    // Both alignments are enum values and go through the HorizontalAlignment2 and
                    // VerticalAlignment2 converters before writing.
                    writer.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2?, NullableEnumConverter<GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2>>.Instance.ConvertBack(value.HorizontalAlignment));
                }
                if (value.VerticalAlignment.HasValue)
                {
                    writer.WritePropertyName("vAlign");
                    writer.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2?, NullableEnumConverter<GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2>>.Instance.ConvertBack(value.VerticalAlignment));
                }
                if (value.Fill != null)
                {
                    writer.WritePropertyName("font");
                    // Fill is a FontKey and is written as the single string that FontConverter's
                    // ConvertBack returns.
                    writer.WriteValue(ValueConverter<string, GrapeCity.Documents.Excel.AutoIo.Styles.FontKey, FontConverter>.Instance.ConvertBack(value.Fill));
                }
                if (value.Hyperlink != null)
                {
                    writer.WritePropertyName("themeFont");
                    writer.WriteValue(value.Hyperlink);
                }
                if (value.Borders != null)
                {
                    writer.WritePropertyName("formatter");
                    // Borders becomes formatter through WriteFormatterValue, so the value is
                    // either a plain string key or a record object with culture and type fields.
                    StyleJsonConverter.WriteFormatterValue(writer, value.Borders);
                }
                if (value.LeftBorder != null)
                {
                    writer.WritePropertyName("borderLeft");
                    // Each border is written as {color, style} by WriteIndexedValue.
                    StyleJsonConverter.WriteIndexedValue(writer, value.LeftBorder);
                }
                if (value.RightBorder != null)
                {
                    // The border members are paired with keys in a fixed order: RightBorder goes
                    // to borderTop, TopBorder to borderRight, DiagonalBorder to diagonalUp, and
                    // DiagonalUpBorder to diagonalDown.
                    writer.WritePropertyName("borderTop");
                    StyleJsonConverter.WriteIndexedValue(writer, value.RightBorder);
                }
                if (value.TopBorder != null)
                {
                    writer.WritePropertyName("borderRight");
                    StyleJsonConverter.WriteIndexedValue(writer, value.TopBorder);
                }
                if (value.BottomBorder != null)
                {
                    writer.WritePropertyName("borderBottom");
                    StyleJsonConverter.WriteIndexedValue(writer, value.BottomBorder);
                }
                if (value.DiagonalBorder != null)
                {
                    writer.WritePropertyName("diagonalUp");
                    StyleJsonConverter.WriteIndexedValue(writer, value.DiagonalBorder);
                }
                if (value.DiagonalUpBorder != null)
                {
                    writer.WritePropertyName("diagonalDown");
                    StyleJsonConverter.WriteIndexedValue(writer, value.DiagonalUpBorder);
                }
                if (value.Wrap.HasValue)
                {
                    writer.WritePropertyName("locked");
                    writer.WriteValue(new bool?(value.Wrap.Value));
                }
                if (value.Rotation.HasValue)
                {
                    writer.WritePropertyName("textIndent");
                    writer.WriteValue(new double?(value.Rotation.Value));
                }
                if (value.ShrinkToFit.HasValue)
                {
                    writer.WritePropertyName("hidden");
                    writer.WriteValue(new bool?(value.ShrinkToFit.Value));
                }
                if (value.Locked.HasValue)
                {
                    writer.WritePropertyName("wordWrap");
                    writer.WriteValue(new bool?(value.Locked.Value));
                }
                if (value.Italic.HasValue)
                {
                    writer.WritePropertyName("showEllipsis");
                    writer.WriteValue(new bool?(value.Italic.Value));
                }
                if (value.Strikethrough.HasValue)
                {
                    writer.WritePropertyName("shrinkToFit");
                    writer.WriteValue(new bool?(value.Strikethrough.Value));
                }
                if (value.Superscript.HasValue)
                {
                    writer.WritePropertyName("isVerticalText");
                    writer.WriteValue(new bool?(value.Superscript.Value));
                }
                if (value.Comment != null)
                {
                    writer.WritePropertyName("backgroundImage");
                    writer.WriteValue(value.Comment);
                }
                if (value.Indent.HasValue)
                {
                    writer.WritePropertyName("backgroundImageLayout");
                    writer.WriteValue(new int?(value.Indent.Value));
                }
                if (value.Color != null)
                {
                    writer.WritePropertyName("cellType");
                    // Color becomes cellType through WriteCellType, which can come back here
                    // through its layout, so a style can nest inside a style.
                    StyleJsonConverter.WriteCellType(writer, value.Color);
                }
                if (value.Visible.HasValue)
                {
                    writer.WritePropertyName("tabStop");
                    writer.WriteValue(new bool?(value.Visible.Value));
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
                    // Underline is an enum value passed through the TextDecoration converter
                    // before writing.
                    writer.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.TextDecoration?, NullableEnumConverter<GrapeCity.Documents.Excel.AutoIo.Styles.TextDecoration>>.Instance.ConvertBack(value.Underline));
                }
                if (value.Gradient != null)
                {
                    writer.WritePropertyName("decoration");
                    // Gradient, Runs and Conditions become decoration, a cellButtons array of
                    // button objects, and a dropDowns array of option cell types.
                    StyleJsonConverter.WriteDecoration(writer, value.Gradient);
                }
                if (value.Runs != null)
                {
                    writer.WritePropertyName("cellButtons");
                    StyleJsonConverter.WriteButtonCellList(writer, value.Runs);
                }
                if (value.Conditions != null)
                {
                    writer.WritePropertyName("dropDowns");
                    StyleJsonConverter.WriteOptionCellTypeList(writer, value.Conditions);
                }
                if (value.ColumnWidth.HasValue)
                {
                    writer.WritePropertyName("imeMode");
                    writer.WriteValue(new int?(value.ColumnWidth.Value));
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
                if (value.TextEffect != null)
                {
                    writer.WritePropertyName("labelOptions");
                    // TextEffect becomes labelOptions through the public WriteLabelOptions.
                    StyleJsonConverter.WriteLabelOptions(writer, value.TextEffect);
                }
                if (value.Merged.HasValue)
                {
                    writer.WritePropertyName("quotePrefix");
                    writer.WriteValue(new bool?(value.Merged.Value));
                }
                if (value.Height.HasValue)
                {
                    writer.WritePropertyName("textOrientation");
                    writer.WriteValue(new double?(value.Height.Value));
                }
                if (value.AllowBlank.HasValue)
                {
                    writer.WritePropertyName("applyFont");
                    // The last six booleans fill the apply flags in a fixed order: AllowBlank,
                    // Printable, Embossed, Outlined, Shadowed and Kerning become applyFont through
                    // applyNumberFormat.
                    writer.WriteValue(new bool?(value.AllowBlank.Value));
                }
                if (value.Printable.HasValue)
                {
                    writer.WritePropertyName("applyFill");
                    writer.WriteValue(new bool?(value.Printable.Value));
                }
                if (value.Embossed.HasValue)
                {
                    writer.WritePropertyName("applyAlignment");
                    writer.WriteValue(new bool?(value.Embossed.Value));
                }
                if (value.Outlined.HasValue)
                {
                    writer.WritePropertyName("applyBorder");
                    writer.WriteValue(new bool?(value.Outlined.Value));
                }
                if (value.Shadowed.HasValue)
                {
                    writer.WritePropertyName("applyProtection");
                    writer.WriteValue(new bool?(value.Shadowed.Value));
                }
                if (value.Kerning.HasValue)
                {
                    writer.WritePropertyName("applyNumberFormat");
                    writer.WriteValue(new bool?(value.Kerning.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a StyleRecord as a formatter object with customerCultureName, cultureName,
        /// typeName and formatCached, then copies every Extra property as raw tokens. It is reached
        /// only when a formatter entry has no plain Key.
        /// </summary>
        private static void WriteStyleRecord(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.StyleRecord value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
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
                if (value.Extra != null)
                {
                    foreach (Newtonsoft.Json.Linq.JProperty property in value.Extra.Properties())
                    {
                        writer.WritePropertyName(property.Name);
                        property.Value.WriteTo(writer, Array.Empty<Newtonsoft.Json.JsonConverter>());
                    }
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes an IndexedValue with Text under color and Index under style as an integer.
        /// </summary>
        private static void WriteIndexedValue(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.IndexedValue value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Text != null)
                {
                    writer.WritePropertyName("color");
                    writer.WriteValue(value.Text);
                }
                if (value.Index.HasValue)
                {
                    writer.WritePropertyName("style");
                    writer.WriteValue(new int?(value.Index.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a NamedEffect as label options. Decoration becomes visibility and can be a number
        /// or text. Fill is converted to a font string, and Name and Description become foreColor
        /// and margin.
        /// </summary>
        public static void WriteLabelOptions(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.NamedEffect value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Level.HasValue)
                {
                    writer.WritePropertyName("alignment");
                    writer.WriteValue(new int?(value.Level.Value));
                }
                if (value.Decoration != null)
                {
                    writer.WritePropertyName("visibility");
                    StyleJsonConverter.WriteIntegerValue(writer, value.Decoration);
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
        }

        /// <summary>
        /// Writes a pattern or gradient fill.
        /// </summary>
        private static void WriteDrawingStyle(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.DrawingStyle value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                // The keys come from members in a fixed order: Title goes to patternColor, Source
                // to backgroundColor, Scale to degree, and OffsetX, OffsetY, Opacity and Rotation
                // to left, right, top and bottom. Items become the stops array, and Alignment
                // becomes type.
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
                    writer.WriteValue(new double?(value.Scale.Value));
                }
                if (value.OffsetX.HasValue)
                {
                    writer.WritePropertyName("left");
                    writer.WriteValue(new double?(value.OffsetX.Value));
                }
                if (value.OffsetY.HasValue)
                {
                    writer.WritePropertyName("right");
                    writer.WriteValue(new double?(value.OffsetY.Value));
                }
                if (value.Opacity.HasValue)
                {
                    writer.WritePropertyName("top");
                    writer.WriteValue(new double?(value.Opacity.Value));
                }
                if (value.Rotation.HasValue)
                {
                    writer.WritePropertyName("bottom");
                    writer.WriteValue(new double?(value.Rotation.Value));
                }
                if (value.Items != null)
                {
                    writer.WritePropertyName("stops");
                    StyleJsonConverter.WriteWorksheetDataPointList(writer, value.Items);
                }
                if (value.Alignment != null)
                {
                    writer.WritePropertyName("type");
                    // Alignment becomes type through WriteTextAlignmentSettings, which writes a
                    // converted BrushPattern enum value when Mode is set, or otherwise a string.
                    StyleJsonConverter.WriteTextAlignmentSettings(writer, value.Alignment);
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes one stop entry with Label under color and Value under position as a double.
        /// </summary>
        private static void WriteWorksheetDataPoint(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.DataPoint value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if (value.Label != null)
                {
                    writer.WritePropertyName("color");
                    writer.WriteValue(value.Label);
                }
                if (value.Value.HasValue)
                {
                    writer.WritePropertyName("position");
                    writer.WriteValue(new double?(value.Value.Value));
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Every list writer below follows the same rule: a null list writes null, an empty list
        /// writes [], and every item goes to its own writer in list order, so null items keep their
        /// place as JSON nulls. Here each GridSettings becomes compact text such as a:3,f:5.
        /// </summary>
        private static void WriteGridSettingsList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.GridSettings> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.GridSettings item in value)
                    StyleJsonConverter.WriteGridSettingsText(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each ParagraphSettings becomes one compact key:value string.
        /// </summary>
        private static void WriteParagraphSettingsList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.ParagraphSettings> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.ParagraphSettings item in value)
                    StyleJsonConverter.WriteParagraphSettingsText(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each ValueContainer becomes a bare integer, a string of ChartSettings JSON, or null.
        /// </summary>
        private static void WriteValueContainerList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.ValueContainer> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.ValueContainer item in value)
                    StyleJsonConverter.WriteValueContainer(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each ValueKey becomes a string that holds the JSON object text of the key.
        /// </summary>
        private static void WriteValueKeyList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.ValueKey> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.ValueKey item in value)
                    StyleJsonConverter.WriteValueKeyText(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each GridMetrics becomes one compact string with up to eight pairs.
        /// </summary>
        private static void WriteGridMetricsList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.GridMetrics> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.GridMetrics item in value)
                    StyleJsonConverter.WriteGridMetricsText(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each StyleOptions3 becomes one compact string with up to forty-one pairs.
        /// </summary>
        private static void WriteStyleOptionsList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleOptions3> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StyleOptions3 item in value)
                    StyleJsonConverter.WriteStyleOptionsText(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each FontKey is written as the string FontConverter's ConvertBack returns, so the result
        /// is an array of scalars, not objects.
        /// </summary>
        private static void WriteFontKeyList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.FontKey> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.FontKey item in value)
                    writer.WriteValue(ValueConverter<string, GrapeCity.Documents.Excel.AutoIo.Styles.FontKey, FontConverter>.Instance.ConvertBack(item));
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// A null string inside the list is written as a JSON null, because
        /// JsonWriter.WriteValue(string) writes a null token for a null argument.
        /// </summary>
        private static void WriteStringList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<string> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (string text in (IEnumerable<string>)value)
                    writer.WriteValue(text);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each BorderSettings becomes a string that holds the JSON object text of the settings.
        /// </summary>
        private static void WriteBorderSettingsList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.BorderSettings> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.BorderSettings item in value)
                    StyleJsonConverter.WriteBorderSettingsText(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each TextValue is written as the string FontNameConverter's ConvertBack returns.
        /// </summary>
        private static void WriteTextValueList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.TextValue> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.TextValue item in value)
                    writer.WriteValue(ValueConverter<string, GrapeCity.Documents.Excel.AutoIo.Styles.TextValue, FontNameConverter>.Instance.ConvertBack(item));
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each ReferencePair becomes a cell-type object, a string of StyleGroup2 JSON, or null.
        /// </summary>
        private static void WriteReferencePairList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.ReferencePair> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.ReferencePair item in value)
                    StyleJsonConverter.WriteReferencePair(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each CombinedStyle becomes one flat object with the button, option, decoration and mask
        /// keys.
        /// </summary>
        private static void WriteCombinedStyleList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle item in value)
                    StyleJsonConverter.WriteCombinedStyle(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each SeriesItem becomes an object with n_, type, dxfId and size.
        /// </summary>
        private static void WriteSeriesItemList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.SeriesItem> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.SeriesItem item in value)
                    StyleJsonConverter.WriteSeriesItem(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each SeriesDefinition becomes an object, and its own Entries nest an array of SeriesItem
        /// objects.
        /// </summary>
        private static void WriteSeriesDefinitionList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.SeriesDefinition> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.SeriesDefinition item in value)
                    StyleJsonConverter.WriteSeriesDefinition(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each ChartAxisOptions becomes one compact string with up to six pairs.
        /// </summary>
        private static void WriteChartAxisOptionsList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.ChartAxisOptions> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.ChartAxisOptions item in value)
                    StyleJsonConverter.WriteChartAxisOptionsText(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each Dimension becomes either l: followed by its size, or an empty string.
        /// </summary>
        private static void WriteDimensionList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.Dimension> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.Dimension item in value)
                    StyleJsonConverter.WriteDimensionText(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each DataPoint becomes an object with p and c.
        /// </summary>
        private static void WriteDataPointList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.DataPoint> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.DataPoint item in value)
                    StyleJsonConverter.WriteDataPoint(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each StyleGroup becomes an object with name and styleElements.
        /// </summary>
        private static void WriteStyleGroupList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleGroup> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StyleGroup item in value)
                    StyleJsonConverter.WriteStyleGroup(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each StyleAttributeGroup becomes an object with name and styleElements.
        /// </summary>
        private static void WriteStyleAttributeGroupList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleAttributeGroup> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StyleAttributeGroup item in value)
                    StyleJsonConverter.WriteStyleAttributeGroup(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each StyleEntry becomes an object with n_, type and dxfId.
        /// </summary>
        private static void WriteStyleEntryList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry item in value)
                    StyleJsonConverter.WriteStyleEntry(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each StyleAttribute becomes an object with n_, type and dxfId.
        /// </summary>
        private static void WriteStyleAttributeList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleAttribute> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StyleAttribute item in value)
                    StyleJsonConverter.WriteStyleAttribute(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each ConditionalSpec becomes one value whose JSON kind depends on the first member that
        /// is set.
        /// </summary>
        private static void WriteConditionalSpecList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.ConditionalSpec> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.ConditionalSpec item in value)
                    StyleJsonConverter.WriteConditionalSpec(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each non-null EmptyOptions becomes {}.
        /// </summary>
        private static void WriteEmptyOptionsList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.EmptyOptions> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.EmptyOptions item in value)
                    StyleJsonConverter.WriteEmptyOptions(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each RangeEntry becomes an object with src, width, height and position.
        /// </summary>
        private static void WriteRangeEntryList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.RangeEntry> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.RangeEntry item in value)
                    StyleJsonConverter.WriteRangeEntry(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each StyleSection becomes an object with name, colors and needScaleColor.
        /// </summary>
        private static void WriteStyleSectionList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleSection> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StyleSection item in value)
                    StyleJsonConverter.WriteStyleSection(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each DoubleOrTextValue becomes a number, a string, or null when neither member is set.
        /// </summary>
        private static void WriteDoubleOrTextList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<DoubleOrTextValue> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (DoubleOrTextValue item in value)
                    StyleJsonConverter.WriteDoubleOrText(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each NestedStyleItem becomes an object that can nest a StyleItem tree under items.
        /// </summary>
        private static void WriteNestedStyleItemList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.NestedStyleItem> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.NestedStyleItem item in value)
                    StyleJsonConverter.WriteNestedStyleItem(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each StyleDefinition becomes a binding-info object.
        /// </summary>
        private static void WriteStyleDefinitionList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleDefinition> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StyleDefinition item in value)
                    StyleJsonConverter.WriteStyleDefinition(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each StyleItem becomes an object and can recurse through its own Children.
        /// </summary>
        private static void WriteStyleItemList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleItem> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StyleItem item in value)
                    StyleJsonConverter.WriteStyleItem(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each StringCollectionData becomes an inner string array, or null when it has no Items.
        /// </summary>
        private static void WriteStringCollectionList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StringCollectionData> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StringCollectionData item in value)
                    StyleJsonConverter.WriteStringCollection(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each CellPadding becomes an object with start and size.
        /// </summary>
        private static void WriteCellPaddingList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.CellPadding item in value)
                    StyleJsonConverter.WriteCellPadding(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each ItemCollection becomes an inner array of CellAppearance objects, or null.
        /// </summary>
        private static void WriteItemCollectionList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.ItemCollection> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.ItemCollection item in value)
                    StyleJsonConverter.WriteItemCollection(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each CellAppearance becomes an object whose style key can hold a full cell style.
        /// </summary>
        private static void WriteCellAppearanceList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.CellAppearance> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.CellAppearance item in value)
                    StyleJsonConverter.WriteCellAppearance(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each Thickness becomes an object with row, col, rowCount and colCount.
        /// </summary>
        private static void WriteThicknessList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.Thickness> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.Thickness item in value)
                    StyleJsonConverter.WriteThickness(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each StyleRule2 becomes an object with value, name and width.
        /// </summary>
        private static void WriteStyleRuleList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule2> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StyleRule2 item in value)
                    StyleJsonConverter.WriteStyleRule(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each CellStyleData becomes a button object through the public WriteButtonCell.
        /// </summary>
        private static void WriteButtonCellList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.CellStyleData item in value)
                    StyleJsonConverter.WriteButtonCell(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each StyleEntry2 becomes an option cell-type object through the public
        /// WriteOptionCellType.
        /// </summary>
        private static void WriteOptionCellTypeList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry2> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.Styles.StyleEntry2 item in value)
                    StyleJsonConverter.WriteOptionCellType(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Each worksheet DataPoint becomes an object with color and position.
        /// </summary>
        private static void WriteWorksheetDataPointList(Newtonsoft.Json.JsonWriter writer, IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.DataPoint> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartArray();
                foreach (GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.DataPoint item in value)
                    StyleJsonConverter.WriteWorksheetDataPoint(writer, item);
                writer.WriteEndArray();
            }
        }

        /// <summary>
        /// Writes a ValueContainer as one bare value rather than an object: an integer, or the
        /// ChartSettings rendered as a JSON string, or null when neither member is set.
        /// </summary>
        private static void WriteValueContainer(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.ValueContainer value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else if (value.Value.HasValue)
            {
                // The index branch is checked first, so a value that carries both an index and
                // details is written as the index.
                writer.WriteValue(new int?(value.Value.Value));
            }
            else if (value.Details != null)
            {
                // Details are not nested as an object here. For example, Minimum 0 and Maximum 10
                // end up as the string {"l":0.0,"r":10.0}.
                StyleJsonConverter.WriteChartSettingsText(writer, value.Details);
            }
            else
            {
                writer.WriteNull();
            }
        }

        /// <summary>
        /// Writes a ReferencePair as one value. Source has precedence and gives a cell-type object;
        /// otherwise Scale gives a string of JSON text. A pair with neither member set writes null,
        /// just like a null pair.
        /// </summary>
        private static void WriteReferencePair(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.ReferencePair value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else if (value.Source != null)
            {
                StyleJsonConverter.WriteCellType(writer, value.Source);
            }
            else if (value.Scale != null)
            {
                StyleJsonConverter.WriteStyleGroup2Text(writer, value.Scale);
            }
            else
            {
                writer.WriteNull();
            }
        }

        /// <summary>
        /// Writes a StyleGroup2 as an array of combined-style objects when Entries is set, or
        /// otherwise as an ExtendedStyle object. The caller captures either result as text.
        /// </summary>
        private static void WriteStyleGroup2(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.StyleGroup2 value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else if (value.Entries != null)
            {
                StyleJsonConverter.WriteCombinedStyleList(writer, value.Entries);
            }
            else if (value.Extended != null)
            {
                StyleJsonConverter.WriteExtendedStyle(writer, value.Extended);
            }
            else
            {
                writer.WriteNull();
            }
        }

        /// <summary>
        /// Writes a formatter as a plain string when Key is set, which takes precedence, or
        /// otherwise as a StyleRecord object. It writes null when neither member is set.
        /// </summary>
        public static void WriteFormatterValue(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.StyleEntry value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else if (value.Key != null)
            {
                writer.WriteValue(value.Key);
            }
            else if (value.Record != null)
            {
                StyleJsonConverter.WriteStyleRecord(writer, value.Record);
            }
            else
            {
                writer.WriteNull();
            }
        }

        /// <summary>
        /// Writes a FontSettings as a scalar. Name wins when set; otherwise Decoration goes through
        /// the BrushPattern enum converter.
        /// </summary>
        private static void WriteFontSettings(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.FontSettings value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else if (value.Name != null)
            {
                writer.WriteValue(value.Name);
            }
            else if (value.Decoration.HasValue)
            {
                writer.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.BrushPattern?, NullableEnumConverter<GrapeCity.Documents.Excel.AutoIo.Styles.BrushPattern>>.Instance.ConvertBack(value.Decoration));
            }
            else
            {
                writer.WriteNull();
            }
        }

        /// <summary>
        /// Writes an IntegerValue as a JSON number when LongValue is set, or otherwise as the text,
        /// so the same key can hold either kind.
        /// </summary>
        private static void WriteIntegerValue(Newtonsoft.Json.JsonWriter writer, IntegerValue value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else if (value.LongValue.HasValue)
            {
                writer.WriteValue(value.LongValue);
            }
            else if (value.TextValue != null)
            {
                writer.WriteValue(value.TextValue);
            }
            else
            {
                writer.WriteNull();
            }
        }

        /// <summary>
        /// Writes a DoubleOrTextValue as a number when DoubleValue is set, or otherwise as its
        /// text. It writes null when both are missing.
        /// </summary>
        private static void WriteDoubleOrText(Newtonsoft.Json.JsonWriter writer, DoubleOrTextValue value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else if (value.DoubleValue.HasValue)
            {
                writer.WriteValue(new double?(value.DoubleValue.Value));
            }
            else if (value.TextValue != null)
            {
                writer.WriteValue(value.TextValue);
            }
            else
            {
                writer.WriteNull();
            }
        }

        /// <summary>
        /// When Rows is set it is serialized with a default-settings serializer, so its shape comes
        /// from Newtonsoft's defaults. Otherwise Caption is written as a string.
        /// </summary>
        private static void WriteJsonTableData(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.JsonTableData value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else if (value.Rows != null)
            {
                Newtonsoft.Json.JsonSerializer.CreateDefault().Serialize(writer, (object)value.Rows);
            }
            else if (value.Caption != null)
            {
                writer.WriteValue(value.Caption);
            }
            else
            {
                writer.WriteNull();
            }
        }

        /// <summary>
        /// Writes a ConditionalSpec by checking its members in a fixed order: Name (string), Rule
        /// (object), Ranges (array of empty objects), Flag, then Threshold. Only the first one that
        /// is set is written.
        /// </summary>
        private static void WriteConditionalSpec(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.ConditionalSpec value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else if (value.Name != null)
            {
                writer.WriteValue(value.Name);
            }
            else if (value.Rule != null)
            {
                StyleJsonConverter.WriteCellDetail(writer, value.Rule);
            }
            else if (value.Ranges != null)
            {
                StyleJsonConverter.WriteEmptyOptionsList(writer, value.Ranges);
            }
            else if (value.Flag.HasValue)
            {
                writer.WriteValue(value.Flag);
            }
            else if (value.Threshold.HasValue)
            {
                writer.WriteValue(value.Threshold);
            }
            else
            {
                writer.WriteNull();
            }
        }

        /// <summary>
        /// Writes a StyleSize as a plain number when Width is set, or otherwise as an
        /// hour/minute/second object from Margin.
        /// </summary>
        private static void WriteStyleSize(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.StyleSize value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else if (value.Width.HasValue)
            {
                writer.WriteValue(new double?(value.Width.Value));
            }
            else if (value.Margin != null)
            {
                StyleJsonConverter.WriteTriplet(writer, value.Margin);
            }
            else
            {
                writer.WriteNull();
            }
        }

        /// <summary>
        /// Writes a StyleValueSet as a name string, or as Values through the default serializer, or
        /// as a rule-set object, checked in that order.
        /// </summary>
        private static void WriteStyleValueSet(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.StyleValueSet value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else if (value.Name != null)
            {
                writer.WriteValue(value.Name);
            }
            else if (value.Values != null)
            {
                Newtonsoft.Json.JsonSerializer.CreateDefault().Serialize(writer, (object)value.Values);
            }
            else if (value.RuleSet != null)
            {
                StyleJsonConverter.WriteStyleRuleSet(writer, value.RuleSet);
            }
            else
            {
                writer.WriteNull();
            }
        }

        /// <summary>
        /// A wrapper with no Items writes null, so in the output it looks the same as a null
        /// wrapper.
        /// </summary>
        private static void WriteStringCollection(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.StringCollectionData value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else if (value.Items != null)
            {
                StyleJsonConverter.WriteStringList(writer, value.Items);
            }
            else
            {
                writer.WriteNull();
            }
        }

        /// <summary>
        /// A wrapper with no Entries writes null, so in the output it looks the same as a null
        /// wrapper.
        /// </summary>
        private static void WriteItemCollection(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.ItemCollection value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else if (value.Entries != null)
            {
                StyleJsonConverter.WriteCellAppearanceList(writer, value.Entries);
            }
            else
            {
                writer.WriteNull();
            }
        }

        /// <summary>
        /// Writes a StyleDefinitionEntry as a plain string key when Key is set, or otherwise as a
        /// DrawingStyle fill object.
        /// </summary>
        private static void WriteStyleDefinitionEntry(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.StyleDefinitionEntry value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else if (value.Key != null)
            {
                writer.WriteValue(value.Key);
            }
            else if (value.Definition != null)
            {
                StyleJsonConverter.WriteDrawingStyle(writer, value.Definition);
            }
            else
            {
                writer.WriteNull();
            }
        }

        /// <summary>
        /// Writes a TextAlignmentSettings with the enum checked first: Mode goes through the
        /// BrushPattern converter, and only when Mode is missing is Text written.
        /// </summary>
        private static void WriteTextAlignmentSettings(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.TextAlignmentSettings value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else if (value.Mode.HasValue)
            {
                writer.WriteValue(ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.BrushPattern?, NullableEnumConverter<GrapeCity.Documents.Excel.AutoIo.Styles.BrushPattern>>.Instance.ConvertBack(value.Mode));
            }
            else if (value.Text != null)
            {
                writer.WriteValue(value.Text);
            }
            else
            {
                writer.WriteNull();
            }
        }

        /// <summary>
        /// Writes a GridSettings as one compact string rather than an object. For example, Rows 3
        /// and Columns 5 give a:3,f:5, and Columns 5 alone gives f:5.
        /// </summary>
        private static void WriteGridSettingsText(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.GridSettings value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                // flag records whether a pair has already been written, so a comma goes only
                // between pairs and never in front of the first one.
                bool flag = false;
                if (value.Rows.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("a");
                    stringBuilder.Append(":");
                    // Appending the boxed nullable appends the text of the underlying value.
                    stringBuilder.Append((object)value.Rows);
                    flag = true;
                }
                if (value.Columns.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("f");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Columns);
                }
                // A settings object with neither member set writes an empty string, not null, so
                // readers can tell it apart from a null entry.
                writer.WriteValue(stringBuilder.ToString());
            }
        }

        /// <summary>
        /// Writes a ParagraphSettings as compact text with up to nine pairs, keyed f, v, d, c, t,
        /// i, b, s and n in that order. For example, Mode 2 and Start 1 give f:2,c:1.
        /// </summary>
        private static void WriteParagraphSettingsText(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.ParagraphSettings value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                bool flag = false;
                if (value.Mode.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("f");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Mode);
                    flag = true;
                }
                if (value.Justify.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("v");
                    stringBuilder.Append(":");
                    // Justify and Format go through enum converters, so the text after v: and d:
                    // is whatever ConvertBack returns. If it returns null, Append adds nothing and
                    // the pair reads v: with no value.
                    stringBuilder.Append((object)ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2?, NullableEnumConverter<GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2>>.Instance.ConvertBack(value.Justify));
                    flag = true;
                }
                if (value.Format.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("d");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.TextDecoration?, NullableEnumConverter<GrapeCity.Documents.Excel.AutoIo.Styles.TextDecoration>>.Instance.ConvertBack(value.Format));
                    flag = true;
                }
                if (value.Start.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("c");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Start);
                    flag = true;
                }
                if (value.Stop.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("t");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Stop);
                    flag = true;
                }
                if (value.Increment.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("i");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Increment);
                    flag = true;
                }
                if (value.Repeat.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("b");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Repeat);
                    flag = true;
                }
                if (value.Limit.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("s");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Limit);
                    flag = true;
                }
                // The last pair leaves flag unchanged because no pair follows it.
                if (value.Anchor.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("n");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Anchor);
                }
                writer.WriteValue(stringBuilder.ToString());
            }
        }

        /// <summary>
        /// Writes a ChartSettings as a string that holds its JSON object text, so the outer output
        /// carries escaped JSON inside a string value.
        /// </summary>
        private static void WriteChartSettingsText(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.ChartSettings value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                using (System.IO.StringWriter stringWriter = new System.IO.StringWriter())
                {
                    // The inner writer is disposed before the buffer is read, so everything it
                    // wrote has reached the StringWriter by the time ToString runs.
                    using (Newtonsoft.Json.JsonTextWriter jsonWriter = new Newtonsoft.Json.JsonTextWriter(stringWriter))
                        StyleJsonConverter.WriteChartSettings(jsonWriter, value);
                    writer.WriteValue(stringWriter.ToString());
                }
            }
        }

        /// <summary>
        /// Writes a ValueKey as a string holding its JSON object text, in the same way as
        /// WriteChartSettingsText.
        /// </summary>
        private static void WriteValueKeyText(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.ValueKey value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                using (System.IO.StringWriter stringWriter = new System.IO.StringWriter())
                {
                    using (Newtonsoft.Json.JsonTextWriter jsonWriter = new Newtonsoft.Json.JsonTextWriter(stringWriter))
                        StyleJsonConverter.WriteValueKey(jsonWriter, value);
                    writer.WriteValue(stringWriter.ToString());
                }
            }
        }

        /// <summary>
        /// Writes a GridMetrics as compact text. The pairing is fixed: Left goes to l, Top to r,
        /// Right to t, Bottom to b, then MinWidth, MinHeight, MaxWidth and MaxHeight go to v, h, u
        /// and d. For example, Left 1 and Bottom 4 give l:1,b:4.
        /// </summary>
        private static void WriteGridMetricsText(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.GridMetrics value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                bool flag = false;
                if (value.Left.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("l");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Left);
                    flag = true;
                }
                if (value.Top.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("r");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Top);
                    flag = true;
                }
                if (value.Right.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("t");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Right);
                    flag = true;
                }
                if (value.Bottom.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("b");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Bottom);
                    flag = true;
                }
                if (value.MinWidth.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("v");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.MinWidth);
                    flag = true;
                }
                if (value.MinHeight.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("h");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.MinHeight);
                    flag = true;
                }
                if (value.MaxWidth.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("u");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.MaxWidth);
                    flag = true;
                }
                if (value.MaxHeight.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("d");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.MaxHeight);
                }
                // With no member set the result is an empty string.
                writer.WriteValue(stringBuilder.ToString());
            }
        }

        /// <summary>
        /// Writes a StyleOptions3 as compact text with up to forty-one pairs. Some keys are one
        /// letter and others two (b next to bl and bi), so a reader has to split on commas and
        /// colons rather than match prefixes. For example, Indent 1, Rotation 90 and Level 2 give
        /// c:1,f:90,i:2.
        /// </summary>
        private static void WriteStyleOptionsText(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.StyleOptions3 value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                bool flag = false;
                if (value.Indent.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("c");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Indent);
                    flag = true;
                }
                if (value.Rotation.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("f");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Rotation);
                    flag = true;
                }
                if (value.Extent.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("a");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Extent);
                    flag = true;
                }
                if (value.Columns.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("pf");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Columns);
                    flag = true;
                }
                if (value.Pattern.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("h");
                    stringBuilder.Append(":");
                    // Pattern goes through the HorizontalAlignment2 converter and is written under
                    // h, while HorizontalAlignment goes through the VerticalAlignment2 converter
                    // and is written under v.
                    stringBuilder.Append((object)ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2?, NullableEnumConverter<GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2>>.Instance.ConvertBack(value.Pattern));
                    flag = true;
                }
                if (value.HorizontalAlignment.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("v");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2?, NullableEnumConverter<GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2>>.Instance.ConvertBack(value.HorizontalAlignment));
                    flag = true;
                }
                if (value.Padding.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("b");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Padding);
                    flag = true;
                }
                if (value.Bold.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("l");
                    stringBuilder.Append(":");
                    // Every boolean member goes through NullableBoolConverter's ConvertBack, so
                    // its text is that converter's result and not the words true or false.
                    stringBuilder.Append((object)ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertBack(value.Bold));
                    flag = true;
                }
                if (value.Italic.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("w");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertBack(value.Italic));
                    flag = true;
                }
                if (value.Strikethrough.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("se");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertBack(value.Strikethrough));
                    flag = true;
                }
                if (value.Underlined.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("st");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertBack(value.Underlined));
                    flag = true;
                }
                if (value.WrapText.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("s");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertBack(value.WrapText));
                    flag = true;
                }
                if (value.ShrinkToFit.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("ts");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertBack(value.ShrinkToFit));
                    flag = true;
                }
                if (value.Locked.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("q");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertBack(value.Locked));
                    flag = true;
                }
                if (value.Hidden.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("va");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertBack(value.Hidden));
                    flag = true;
                }
                if (value.Merged.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("y");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertBack(value.Merged));
                    flag = true;
                }
                if (value.Visible.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("z");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertBack(value.Visible));
                    flag = true;
                }
                if (value.Outline.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("r");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertBack(value.Outline));
                    flag = true;
                }
                if (value.Protect.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("e");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertBack(value.Protect));
                    flag = true;
                }
                if (value.Gradient.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("u");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertBack(value.Gradient));
                    flag = true;
                }
                if (value.Hyperlink.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("g");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertBack(value.Hyperlink));
                    flag = true;
                }
                if (value.Level.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("i");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Level);
                    flag = true;
                }
                if (value.Order.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("im");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Order);
                    flag = true;
                }
                if (value.Weight.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("o");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Weight);
                    flag = true;
                }
                if (value.Count.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("bl");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Count);
                    flag = true;
                }
                if (value.Scale.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("x");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Scale);
                    flag = true;
                }
                if (value.Start.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("bi");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Start);
                    flag = true;
                }
                if (value.Gap.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("n");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Gap);
                    flag = true;
                }
                if (value.Step.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("k");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Step);
                    flag = true;
                }
                if (value.Offset.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("p");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Offset);
                    flag = true;
                }
                if (value.Top.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("tb");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Top);
                    flag = true;
                }
                if (value.Bottom.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("lo");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Bottom);
                    flag = true;
                }
                if (value.Left.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("ct");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Left);
                    flag = true;
                }
                if (value.Right.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("cb");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Right);
                    flag = true;
                }
                if (value.Width.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("dd");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Width);
                    flag = true;
                }
                if (value.Height.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("j");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Height);
                    flag = true;
                }
                if (value.Depth.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("t");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Depth);
                    flag = true;
                }
                if (value.Margin.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("dc");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Margin);
                    flag = true;
                }
                if (value.Spacing.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("ma");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Spacing);
                    flag = true;
                }
                if (value.End.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("d");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.End);
                    flag = true;
                }
                if (value.Enabled.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("hi");
                    stringBuilder.Append(":");
                    // The final pair leaves flag unchanged because nothing is appended after it.
                    stringBuilder.Append((object)ValueConverter<int?, bool?, NullableBoolConverter>.Instance.ConvertBack(value.Enabled));
                }
                writer.WriteValue(stringBuilder.ToString());
            }
        }

        /// <summary>
        /// Writes the map as one JSON object with integer values, in the dictionary's enumeration
        /// order, so the key order is not sorted. An empty map gives {}.
        /// </summary>
        private static void WriteIndexMap(Newtonsoft.Json.JsonWriter writer, Dictionary<string, int> value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                foreach (KeyValuePair<string, int> keyValuePair in value)
                {
                    writer.WritePropertyName(keyValuePair.Key);
                    writer.WriteValue(keyValuePair.Value);
                }
                writer.WriteEndObject();
            }
        }

        /// <summary>
        /// Writes a BorderSettings as a string holding its object text. For example, Thickness 1
        /// alone gives the string {"n":1}.
        /// </summary>
        private static void WriteBorderSettingsText(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.BorderSettings value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                using (System.IO.StringWriter stringWriter = new System.IO.StringWriter())
                {
                    using (Newtonsoft.Json.JsonTextWriter jsonWriter = new Newtonsoft.Json.JsonTextWriter(stringWriter))
                        StyleJsonConverter.WriteBorderSettings(jsonWriter, value);
                    writer.WriteValue(stringWriter.ToString());
                }
            }
        }

        /// <summary>
        /// Writes a StyleGroup2 as a string holding its JSON text, which is either an array or an
        /// object. If both Entries and Extended are null, the inner writer writes null, and the
        /// result is the four-character string null rather than a JSON null.
        /// </summary>
        private static void WriteStyleGroup2Text(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.StyleGroup2 value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                using (System.IO.StringWriter stringWriter = new System.IO.StringWriter())
                {
                    using (Newtonsoft.Json.JsonTextWriter jsonWriter = new Newtonsoft.Json.JsonTextWriter(stringWriter))
                        StyleJsonConverter.WriteStyleGroup2(jsonWriter, value);
                    writer.WriteValue(stringWriter.ToString());
                }
            }
        }

        /// <summary>
        /// Writes a ChartAxisOptions as compact text with keys h, v, x, i, s and w. The first two
        /// values go through the horizontal and vertical alignment converters, and the other four
        /// are appended as they are.
        /// </summary>
        private static void WriteChartAxisOptionsText(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.ChartAxisOptions value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                bool flag = false;
                if (value.AxisType.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("h");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2?, NullableEnumConverter<GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2>>.Instance.ConvertBack(value.AxisType));
                    flag = true;
                }
                if (value.TickStyle.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("v");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)ValueConverter<int?, GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2?, NullableEnumConverter<GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2>>.Instance.ConvertBack(value.TickStyle));
                    flag = true;
                }
                if (value.MinimumValue.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("x");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.MinimumValue);
                    flag = true;
                }
                if (value.MaximumValue.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("i");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.MaximumValue);
                    flag = true;
                }
                if (value.MajorTickCount.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("s");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.MajorTickCount);
                    flag = true;
                }
                if (value.MinorTickCount.HasValue)
                {
                    if (flag)
                        stringBuilder.Append(",");
                    stringBuilder.Append("w");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.MinorTickCount);
                }
                writer.WriteValue(stringBuilder.ToString());
            }
        }

        /// <summary>
        /// Has a single optional pair, so no separator logic is needed. A size of 12 gives l:12,
        /// and a missing size gives an empty string.
        /// </summary>
        private static void WriteDimensionText(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Styles.Dimension value)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else
            {
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                if (value.Size.HasValue)
                {
                    stringBuilder.Append("l");
                    stringBuilder.Append(":");
                    stringBuilder.Append((object)value.Size);
                }
                writer.WriteValue(stringBuilder.ToString());
            }
        }
    }
}
