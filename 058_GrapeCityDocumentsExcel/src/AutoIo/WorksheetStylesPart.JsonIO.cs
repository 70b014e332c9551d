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
    using DataPoint = GrapeCity.Documents.Excel.AutoIo.Styles.DataPoint; // the outer namespace holds this name too: the one this file means
    internal class WorksheetStylesPart : SourceGenerator
    {
        private StyleSheetHolder styles;

        public StyleSheetHolder Styles
        {
            get { return styles; }
            set { styles = value; }
        }

        public override string FolderName
        {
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
            // Disposing the reader also closes the stream passed in, so the caller cannot reuse it
            // after this call.
            using (StreamReader sr = new StreamReader(stream))
            using (JsonReader reader = new JsonTextReader(sr))
            {
                // Date-looking strings must stay as plain strings; otherwise Json.NET would turn
                // them into DateTime values and change the text when it is written out again.
                reader.DateParseHandling = DateParseHandling.None;
                // Fills Styles from the stream's JSON. The UnknownValueHandler receives the values
                // that the reader does not map.
                this.Styles = StyleJsonReader2.ReadWorksheet(reader, new UnknownValueHandler());
            }
        }

        public override void Read(System.IO.Stream stream)
        {
            // Disposing the writer flushes the buffered JSON and closes the stream passed in.
            using (StreamWriter sw = new StreamWriter(stream))
            using (JsonWriter writer = new JsonTextWriter(sw))
            {
                // Serializes the current Styles into the stream as the worksheet style set.
                StyleJsonWriter.WriteWorksheetStyleSet(writer, this.Styles);
            }
        }

        protected override void ConfigureSteps(MetadataBuilder metadata)
        {
            base.ConfigureSteps(metadata);
            metadata.Definitions.Add(new TypeRegistrationRule());
        }

        protected override void ApplyConfiguration(ModelBuilder builder)
        {
            builder.AddEntity<StyleSheetHolder>(r =>
            {
                r.Named("CT_Worksheet");
                // The JSON key names given to a(...) in these mappings are the stored format.
                // Renaming one stops existing files from reading back the same way and changes
                // what gets written.
                r.Optional(e => e.Styles).Name("lossless");
            });
            builder.AddEntity<StyleSet>(r =>
            {
                // The defaultStyle value can take two shapes: a JSON object maps to Appearance and
                // a JSON boolean maps to IsEnabled. Each token type picks exactly one member.
                r.Optional(e => e.Format).Name("defaultStyle").Configure(b =>
                {
                    b.AddToken(JTokenType.Object).Optional(e => e.Appearance);
                    b.AddToken(JTokenType.Boolean).Required(e => e.IsEnabled);
                });
            });
            // Registration order matters only in that these mappings must exist before the shared
            // style types are added. Both calls add to the same builder.
            RegisterMappings(builder);
            StyleSerializationMap.RegisterStyleTypes(builder);
        }

        /// <summary>
        /// This method is public and static so other parts can register the same cell-style
        /// mappings without creating a WorksheetStylesPart.
        /// </summary>
        public static void RegisterMappings(ModelBuilder builder)
        {
            builder.AddEntity<CellFormat>(r =>
            {
                RuleExtensions.RegisterTypes(r);
                r.Named("CT_Lossless_Style");
                // A string token maps to Key and an object token maps to Definition. This lets the
                // same key hold either a reference name or an inline value.
                r.Optional(e => e.Font).Name("backColor").Configure(b =>
                {
                    b.AddToken(JTokenType.String).Required(e => e.Key);
                    b.AddToken(JTokenType.Object).Optional(e => e.Definition);
                });
                r.Required(e => e.NumberFormat).Name("foreColor");
                // The alignment enums are carried as nullable ints, so a missing value stays null
                // instead of becoming the enum's zero member.
                r.Optional(e => e.HorizontalAlignment).a("hAlign").g<int?, NullableEnumConverter<HorizontalAlignment2>>();
                r.Optional(e => e.VerticalAlignment).a("vAlign").g<int?, NullableEnumConverter<VerticalAlignment2>>();
                r.Optional(e => e.Fill).Name("font").WithConverter<string, FontConverter>();
                r.Required(e => e.Hyperlink).a("themeFont");
                r.Optional(e => e.Borders).a("formatter").f(b =>
                {
                    b.AddToken(JTokenType.String).Required(e => e.Key);
                    b.AddToken(JTokenType.Object).Optional(e => e.Record);
                });
                r.Optional(e => e.LeftBorder).a("borderLeft");
                r.Optional(e => e.RightBorder).a("borderTop");
                r.Optional(e => e.TopBorder).a("borderRight");
                r.Optional(e => e.BottomBorder).a("borderBottom");
                r.Optional(e => e.DiagonalBorder).a("diagonalUp");
                r.Optional(e => e.DiagonalUpBorder).a("diagonalDown");
                r.Required(e => e.Wrap).a("locked");
                r.Required(e => e.Rotation).a("textIndent");
                r.Required(e => e.ShrinkToFit).a("hidden");
                r.Required(e => e.Locked).a("wordWrap");
                r.Required(e => e.Italic).a("showEllipsis");
                r.Required(e => e.Strikethrough).a("shrinkToFit");
                r.Required(e => e.Superscript).a("isVerticalText");
                r.Required(e => e.Comment).a("backgroundImage");
                r.Required(e => e.Indent).a("backgroundImageLayout");
                r.Optional(e => e.Color).a("cellType");
                r.Required(e => e.bo).a("tabStop");
                r.Required(e => e.bp).a("name");
                r.Required(e => e.bq).a("parentName");
                // The default is 0, which pairs with the converter's nullable int.
                r.Optional(e => e.br).a("textDecoration").c(0).g<int?, NullableEnumConverter<TextDecoration>>();
                r.Optional(e => e.bs).a("decoration");
                // Many(...) maps JSON arrays. An empty or absent array is handled by the builder's
                // collection rules, not here.
                r.Many(e => e.ca).a("cellButtons");
                r.Many(e => e.cb).a("dropDowns");
                r.Required(e => e.bu).a("imeMode");
                r.Required(e => e.bv).a("watermark");
                r.Required(e => e.bw).a("cellPadding");
                r.Optional(e => e.bx).a("labelOptions");
                r.Required(e => e.by).a("quotePrefix");
                r.Required(e => e.bz).a("textOrientation");
                r.Required(e => e.cc).a("applyFont");
                r.Required(e => e.cd).a("applyFill");
                r.Required(e => e.ce).a("applyAlignment");
                r.Required(e => e.cf).a("applyBorder");
                r.Required(e => e.cg).a("applyProtection");
                r.Required(e => e.ch).a("applyNumberFormat");
            });
            builder.AddEntity<NameValuePair>(r =>
            {
                r.Named("CT_Lossless_GeneralFormatter");
                // When the formatter name is absent it falls back to "General".
                r.Required(e => e.Name).Name("formatCached").Default("General");
                r.Required(e => e.Value).Name("customerCultureName");
            });
            builder.AddEntity<ExtendedStyleData>(r =>
            {
                // Extra keeps any JSON properties that no mapping claims, so they are written back
                // unchanged on save.
                r.WithJObject(e => e.Extra);
                r.Named("CT_Lossless_CustomFormatter");
                r.Required(e => e.Name).Name("formatCached");
                r.Required(e => e.Type).Name("cultureName");
                // The version is stored as an empty string by default rather than null.
                r.Required(e => e.Version).Name("typeName").Default("");
            });
            builder.AddEntity<StyleRecord>(r =>
            {
                r.WithJObject(e => e.Extra);
                r.Required(e => e.Value).a("customerCultureName");
                r.Required(e => e.Type).a("cultureName");
                r.Required(e => e.Version).a("typeName").c("");
                r.Required(e => e.Name).Name("formatCached");
            });
            builder.AddEntity<IndexedValue>(r =>
            {
                r.Named("CT_Lossless_LineBorder");
                // A line border with no color defaults to "black", and one with no style defaults
                // to 0.
                r.Required(e => e.Text).Name("color").Default("black");
                r.Required(e => e.Index).Name("style").Default(0);
            });
            builder.AddEntity<NamedEffect>(r =>
            {
                RuleExtensions.RegisterTypes(r);
                r.Named("CT_Lossless_LabelOptions");
                r.Required(e => e.Level).Name("alignment").Default(0);
                // Visibility defaults to 2. An integer token fills LongValue and a string token
                // fills TextValue.
                r.Optional(e => e.Decoration).Name("visibility").Default(2).Configure(b =>
                {
                    b.AddToken(JTokenType.Integer).Required(e => e.LongValue);
                    b.AddToken(JTokenType.String).Required(e => e.TextValue);
                });
                r.Optional(e => e.Fill).Name("font").WithConverter<string, FontConverter>();
                r.Required(e => e.Name).Name("foreColor");
                r.Required(e => e.Description).Name("margin");
            });
            builder.AddEntity<DrawingStyle>(r =>
            {
                r.Required(e => e.Title).Name("patternColor");
                r.Required(e => e.Source).Name("backgroundColor");
                r.Required(e => e.Scale).Name("degree");
                r.Required(e => e.OffsetX).Name("left");
                r.Required(e => e.OffsetY).Name("right");
                r.Required(e => e.Opacity).Name("top");
                r.Required(e => e.Rotation).Name("bottom");
                // The stops arrays in this and the following gradient entities share the key name
                // "stops" and are told apart only by their owning entity.
                r.Many(e => e.Items).Name("stops");
                // The type can be an integer, which is read as a BrushPattern through a nullable
                // converter, or a string, which is read as Text.
                r.Optional(e => e.Alignment).Name("type").Configure(b =>
                {
                    b.AddToken(JTokenType.Integer).Optional(e => e.Mode).WithConverter<int?, NullableEnumConverter<BrushPattern>>();
                    b.AddToken(JTokenType.String).Required(e => e.Text);
                });
            });
            builder.AddEntity<ShapeGeometry>(r =>
            {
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
            builder.AddEntity<DataPoint>(r =>
            {
                r.Required(e => e.Label).Name("color");
                r.Required(e => e.Value).a("position");
            });
        }
    }
}
