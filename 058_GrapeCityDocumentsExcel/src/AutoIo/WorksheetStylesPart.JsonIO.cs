/*
 * Moves a worksheet's style set between a JSON stream and a StyleSheetHolder, and declares how
 * each style type maps onto JSON keys. Write parses the stream with StyleJsonReader2 into the
 * Styles property, and Read serializes whatever Styles holds back out with StyleJsonWriter, so
 * Styles is the only state the two share. The SourceGenerator overrides feed a name collector,
 * metadata steps and a model builder. ApplyConfiguration registers the holder and StyleSet
 * entities, then the per-type mappings from RegisterMappings, then the types from
 * StyleSerializationMap. Each mapping ties a property to a JSON key by the string passed to Name,
 * as Required, Optional or Many, with optional defaults and converters.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.IO;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;

namespace GrapeCity.Documents.Excel.AutoIo
{
    using CellFormat = GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.CellFormat; // the outer namespace holds this name too: the one this file means
    using DataPoint = GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.DataPoint; // the outer namespace holds this name too: the one this file means
    using StyleRecord = GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.StyleRecord; // the outer namespace holds this name too: the one this file means
    using HorizontalAlignment2 = GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2; // the outer namespace holds this name too: the one this file means
    /// <summary>
    /// Styles must be set before Read is called, and each Write call replaces it.
    /// </summary>
    internal class WorksheetStylesPart : SourceGenerator
    {
        /// <summary>
        /// Backing field for Styles; it holds null until it is assigned or filled by Write.
        /// </summary>
        private StyleSheetHolder styles;

        public StyleSheetHolder Styles
        {
            get { return styles; }
            set { styles = value; }
        }

        public override string FolderName
        {
            // Fixed folder name for this part, the same for every instance.
            get { return "WorksheetStyles"; }
        }

        protected override void ConfigureBuilder(NameCollector collector)
        {
            collector.PropertyNames.Add("Styles");
            collector.IgnoredNames.Add("com.grapecity.documents.excel");
            collector.IgnoredNames.Add("com.grapecity.documents.excel.style");
        }

        public override void Write(System.IO.Stream stream)
        {
            // Disposing this reader chain also closes the given stream, because StreamReader owns
            // its stream by default and JsonTextReader closes its reader, so the caller cannot
            // reuse the stream afterwards. The encoding is detected from a byte order mark, with
            // UTF-8 as the fallback.
            using (StreamReader sr = new StreamReader(stream))
            using (JsonReader reader = new JsonTextReader(sr))
            {
                // Keeps date-looking strings as plain strings instead of turning them into
                // DateTime, so such values come back out unchanged when Styles is written again.
                reader.DateParseHandling = DateParseHandling.None;
                // The previous Styles value is replaced as a whole, and a new UnknownValueHandler
                // is created for each call.
                this.Styles = StyleJsonReader2.ReadWorksheet(reader, new UnknownValueHandler());
            }
        }

        public override void Read(System.IO.Stream stream)
        {
            // Disposing the writer flushes the buffered JSON and closes the stream too;
            // StreamWriter with no encoding writes UTF-8 without a byte order mark.
            using (StreamWriter sw = new StreamWriter(stream))
            using (JsonWriter writer = new JsonTextWriter(sw))
            {
                StyleJsonWriter.WriteWorksheetStyleSet(writer, this.Styles);
            }
        }

        protected override void ConfigureSteps(MetadataBuilder metadata)
        {
            // The base steps are added first, and the type registration rule is appended after
            // them.
            base.ConfigureSteps(metadata);
            metadata.Definitions.Add(new TypeRegistrationRule());
        }

        protected override void ApplyConfiguration(ModelBuilder builder)
        {
            // CT_Worksheet is the root entity; its Styles property is carried under the key
            // lossless and may be absent.
            builder.AddEntity<StyleSheetHolder>(r =>
            {
                r.Named("CT_Worksheet");
                r.Optional(e => e.Styles).Name("lossless");
            });
            builder.AddEntity<StyleSet>(r =>
            {
                // Two token kinds are registered for defaultStyle: an object value maps to
                // Appearance and a boolean maps to IsEnabled.
                r.Optional(e => e.Format).Name("defaultStyle").Configure(b =>
                {
                    b.AddToken(JTokenType.Object).Optional(e => e.Appearance);
                    b.AddToken(JTokenType.Boolean).Required(e => e.IsEnabled);
                });
            });
            // The shared mappings are added after the two entities above and before the style
            // types from StyleSerializationMap.
            RegisterMappings(builder);
            StyleSerializationMap.RegisterStyleTypes(builder);
        }

        /// <summary>
        /// Public and static so the same mappings can be applied to any ModelBuilder. Each key
        /// below is the JSON name, which often differs from the property name, so match entries to
        /// the JSON by the string in Name.
        /// </summary>
        public static void RegisterMappings(ModelBuilder builder)
        {
            builder.AddEntity<WorksheetStyles.CellFormat>(r =>
            {
                RuleExtensions.RegisterTypes(r);
                r.Named("CT_Lossless_Style");
                // Like defaultStyle, backColor takes either a string, kept in Key, or an object,
                // kept in Definition.
                r.Optional(e => e.Font).Name("backColor").Configure(b =>
                {
                    b.AddToken(JTokenType.String).Required(e => e.Key);
                    b.AddToken(JTokenType.Object).Optional(e => e.Definition);
                });
                r.Required(e => e.NumberFormat).Name("foreColor");
                // Alignment values travel as nullable integers, converted through
                // NullableEnumConverter for the given enum type.
                r.Optional(e => e.HorizontalAlignment).Name("hAlign").WithConverter<int?, NullableEnumConverter<HorizontalAlignment2>>();
                r.Optional(e => e.VerticalAlignment).Name("vAlign").WithConverter<int?, NullableEnumConverter<VerticalAlignment2>>();
                // Fill is stored as a string through FontConverter under the key font; NamedEffect
                // uses the same pairing.
                r.Optional(e => e.Fill).Name("font").WithConverter<string, FontConverter>();
                r.Required(e => e.Hyperlink).Name("themeFont");
                r.Optional(e => e.Borders).Name("formatter").Configure(b =>
                {
                    b.AddToken(JTokenType.String).Required(e => e.Key);
                    b.AddToken(JTokenType.Object).Optional(e => e.Record);
                });
                r.Optional(e => e.LeftBorder).Name("borderLeft");
                r.Optional(e => e.RightBorder).Name("borderTop");
                r.Optional(e => e.TopBorder).Name("borderRight");
                r.Optional(e => e.BottomBorder).Name("borderBottom");
                r.Optional(e => e.DiagonalBorder).Name("diagonalUp");
                r.Optional(e => e.DiagonalUpBorder).Name("diagonalDown");
                r.Required(e => e.Wrap).Name("locked");
                r.Required(e => e.Rotation).Name("textIndent");
                r.Required(e => e.ShrinkToFit).Name("hidden");
                r.Required(e => e.Locked).Name("wordWrap");
                r.Required(e => e.Italic).Name("showEllipsis");
                r.Required(e => e.Strikethrough).Name("shrinkToFit");
                r.Required(e => e.Superscript).Name("isVerticalText");
                r.Required(e => e.Comment).Name("backgroundImage");
                r.Required(e => e.Indent).Name("backgroundImageLayout");
                r.Optional(e => e.Color).Name("cellType");
                r.Required(e => e.Visible).Name("tabStop");
                r.Required(e => e.Formula).Name("name");
                r.Required(e => e.Hint).Name("parentName");
                // textDecoration falls back to 0 when it is not given, and then goes through the
                // TextDecoration converter.
                r.Optional(e => e.Underline).Name("textDecoration").Default(0).WithConverter<int?, NullableEnumConverter<TextDecoration>>();
                r.Optional(e => e.Gradient).Name("decoration");
                // Many marks collection properties: Runs and Conditions map to the arrays
                // cellButtons and dropDowns.
                r.Many(e => e.Runs).Name("cellButtons");
                r.Many(e => e.Conditions).Name("dropDowns");
                r.Required(e => e.ColumnWidth).Name("imeMode");
                r.Required(e => e.Tag).Name("watermark");
                r.Required(e => e.Label).Name("cellPadding");
                r.Optional(e => e.TextEffect).Name("labelOptions");
                r.Required(e => e.Merged).Name("quotePrefix");
                r.Required(e => e.Height).Name("textOrientation");
                r.Required(e => e.AllowBlank).Name("applyFont");
                r.Required(e => e.Printable).Name("applyFill");
                r.Required(e => e.Embossed).Name("applyAlignment");
                r.Required(e => e.Outlined).Name("applyBorder");
                r.Required(e => e.Shadowed).Name("applyProtection");
                r.Required(e => e.Kerning).Name("applyNumberFormat");
            });
            // NameValuePair, ExtendedStyleData and StyleRecord all use formatCached for Name.
            // StyleRecord combines the keys of the other two, taking customerCultureName for Value
            // and cultureName plus typeName for Type and Version.
            builder.AddEntity<NameValuePair>(r =>
            {
                r.Named("CT_Lossless_GeneralFormatter");
                // An absent formatCached defaults to General here, while ExtendedStyleData and
                // StyleRecord give no default for the same key.
                r.Required(e => e.Name).Name("formatCached").Default("General");
                r.Required(e => e.Value).Name("customerCultureName");
            });
            builder.AddEntity<ExtendedStyleData>(r =>
            {
                r.WithJObject(e => e.Extra);
                r.Named("CT_Lossless_CustomFormatter");
                r.Required(e => e.Name).Name("formatCached");
                r.Required(e => e.Type).Name("cultureName");
                // typeName defaults to the empty string in both this entity and StyleRecord.
                r.Required(e => e.Version).Name("typeName").Default("");
            });
            // StyleRecord is registered without a Named call, unlike ExtendedStyleData, whose keys
            // it repeats.
            builder.AddEntity<WorksheetStyles.StyleRecord>(r =>
            {
                r.WithJObject(e => e.Extra);
                r.Required(e => e.Value).Name("customerCultureName");
                r.Required(e => e.Type).Name("cultureName");
                r.Required(e => e.Version).Name("typeName").Default("");
                r.Required(e => e.Name).Name("formatCached");
            });
            builder.AddEntity<IndexedValue>(r =>
            {
                r.Named("CT_Lossless_LineBorder");
                // A line border defaults to the color black and style 0.
                r.Required(e => e.Text).Name("color").Default("black");
                r.Required(e => e.Index).Name("style").Default(0);
            });
            builder.AddEntity<NamedEffect>(r =>
            {
                RuleExtensions.RegisterTypes(r);
                r.Named("CT_Lossless_LabelOptions");
                r.Required(e => e.Level).Name("alignment").Default(0);
                // visibility defaults to 2 and takes either an integer, kept in LongValue, or a
                // string, kept in TextValue.
                r.Optional(e => e.Decoration).Name("visibility").Default(2).Configure(b =>
                {
                    b.AddToken(JTokenType.Integer).Required(e => e.LongValue);
                    b.AddToken(JTokenType.String).Required(e => e.TextValue);
                });
                r.Optional(e => e.Fill).Name("font").WithConverter<string, FontConverter>();
                r.Required(e => e.Name).Name("foreColor");
                r.Required(e => e.Description).Name("margin");
            });
            // DrawingStyle, GroupedItems and LayoutSettings all expose a stops array through Many.
            // DrawingStyle and ShapeGeometry both use patternColor and backgroundColor, each for
            // its own pair of properties.
            builder.AddEntity<DrawingStyle>(r =>
            {
                r.Required(e => e.Title).Name("patternColor");
                r.Required(e => e.Source).Name("backgroundColor");
                r.Required(e => e.Scale).Name("degree");
                r.Required(e => e.OffsetX).Name("left");
                r.Required(e => e.OffsetY).Name("right");
                r.Required(e => e.Opacity).Name("top");
                r.Required(e => e.Rotation).Name("bottom");
                r.Many(e => e.Items).Name("stops");
                // type is either an integer, converted into Mode through the BrushPattern enum, or
                // a string kept in Text; Mode is optional while Text is required.
                r.Optional(e => e.Alignment).Name("type").Configure(b =>
                {
                    b.AddToken(JTokenType.Integer).Optional(e => e.Mode).WithConverter<int?, NullableEnumConverter<BrushPattern>>();
                    b.AddToken(JTokenType.String).Required(e => e.Text);
                });
            });
            builder.AddEntity<ShapeGeometry>(r =>
            {
                // ShapeGeometry reads the key type into Size, whereas LayoutSettings reads the
                // same key into Text.
                r.Required(e => e.Size).Name("type");
                r.Required(e => e.Caption).Name("patternColor");
                r.Required(e => e.Note).Name("backgroundColor");
            });
            builder.AddEntity<GroupedItems>(r =>
            {
                r.Required(e => e.Weight).Name("degree");
                r.Many(e => e.Entries).Name("stops");
            });
            builder.AddEntity<LayoutSettings>(r =>
            {
                r.Required(e => e.Text).Name("type");
                r.Required(e => e.Left).Name("left");
                r.Required(e => e.Top).Name("right");
                r.Required(e => e.Width).Name("top");
                r.Required(e => e.Height).Name("bottom");
                r.Many(e => e.Segments).Name("stops");
            });
            builder.AddEntity<WorksheetStyles.DataPoint>(r =>
            {
                // Each stop pairs a color key with a position key.
                r.Required(e => e.Label).Name("color");
                r.Required(e => e.Value).Name("position");
            });
        }
    }
}
