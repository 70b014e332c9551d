namespace GrapeCity.Documents.Excel.AutoIo
{
    using Newtonsoft.Json.Linq;
    using GrapeCity.Documents.Excel.AutoIo.Styles;
    internal partial class StyleSerializationMap : SourceGenerator
    {
        private sealed partial class DelegateCache
        {
            internal void ConfigureListStyle(MemberListBuilder<StyleSettings> a)
            {
                // The string keys are what appear in saved JSON, and property names here often
                // differ from them. A property can be renamed freely, but changing a key string
                // stops existing files from mapping.
                a.Required<string>(e => e.Title/* typeName */).a("typeName");
                a.Optional<DoubleOrTextValue>(e => e.Fill/* boxSize */).a("boxSize").f(ConfigureBoxSize);
                a.Required<int?>(e => e.Count/* direction */).a("direction").c(0);
                a.Required<bool?>(e => e.Enabled/* isFlowLayout */).a("isFlowLayout").c(true);
                a.Many<StyleItem2>(e => e.Items/* items */).a("items").f(ConfigureItems);
                a.Optional<MarginSize>(e => e.Margin/* itemSpacing */).a("itemSpacing");
                a.Required<double?>(e => e.Width/* maxColumnCount */).a("maxColumnCount");
                a.Required<double?>(e => e.MaxRowCount/* maxRowCount */).a("maxRowCount");
                // The flow-layout map binds the same textAlign key with no value after it, while
                // this list map gives 3.
                a.Required<int?>(e => e.TextAlign/* textAlign */).a("textAlign").c(3);
            }

            internal void ConfigureBoxSize(TokenMapBuilder<DoubleOrTextValue> a)
            {
                // Only Float and String tokens are listed, so a JSON integer such as 10 has token
                // type Integer, which has no entry here; a box size is either a floating number or
                // a text value.
                a.AddToken(JTokenType.Float).Required<double?>(e => e.DoubleValue);
                a.AddToken(JTokenType.String).Required<string>(e => e.TextValue);
            }

            internal void ConfigureItems(TokenMapBuilder<StyleItem2> a)
            {
                // An item is either a JSON object carrying a style or a bare string taken as its
                // name.
                a.AddToken(JTokenType.Object).Optional<ValueEntry>(e => e.Style);
                a.AddToken(JTokenType.String).Required<string>(e => e.Name);
            }

            internal void ConfigureTypeName(MemberListBuilder<LabelInfo> a)
            {
                a.Required<string>(e => e.Label/* typeName */).a("typeName");
            }

            internal void ConfigureDropDownStyle(MemberListBuilder<AxisOptions> a)
            {
                a.Required<string>(e => e.TypeName/* typeName */).a("typeName");
                a.Required<int?>(e => e.Size/* editorValueType */).a("editorValueType").c(0);
                a.Many<ConditionalSpec>(e => e.Rules/* items */).a("items").f(ConfigureDropDownItems);
                a.Required<int?>(e => e.Weight/* itemHeight */).a("itemHeight").c(22);
                a.Required<bool?>(e => e.Bold/* editable */).a("editable").c(false);
                a.Required<int?>(e => e.Spacing/* maxDropDownItems */).a("maxDropDownItems").c(20);
                a.Required<bool?>(e => e.Italic/* allowFloat */).a("allowFloat").c(true);
            }

            internal void ConfigureDropDownItems(TokenMapBuilder<ConditionalSpec> a)
            {
                // Each drop-down item is matched by its JSON token type. Integer and Null tokens
                // have no entry, so a whole number like 5 does not reach Threshold through the
                // Float entry.
                a.AddToken(JTokenType.Array).Many<EmptyOptions>(e => e.Entries);
                a.AddToken(JTokenType.Boolean).Required<bool?>(e => e.Flag);
                a.AddToken(JTokenType.Float).Required<double?>(e => e.Threshold);
                a.AddToken(JTokenType.Object).Optional<CellDetail>(e => e.Rule);
                a.AddToken(JTokenType.String).Required<string>(e => e.Name);
            }

            internal void ConfigureNamedStyle(MemberListBuilder<NameHolder2> a)
            {
                a.Required<string>(e => e.Description/* typeName */).a("typeName");
            }

            internal void ConfigureHyperlinkStyle(MemberListBuilder<DocumentProperties2> a)
            {
                a.Required<string>(e => e.Family/* typeName */).a("typeName");
                // The two link colours are given as hex colour strings; text, linkToolTip and link
                // are given the empty string.
                a.Required<string>(e => e.Face/* linkColor */).a("linkColor").c("#0066cc");
                a.Required<string>(e => e.Script/* visitedLinkColor */).a("visitedLinkColor").c("#3399ff");
                a.Required<string>(e => e.Locale/* text */).a("text").c("");
                a.Required<string>(e => e.Language/* linkToolTip */).a("linkToolTip").c("");
                a.Required<int?>(e => e.Points/* target */).a("target").c(0);
                a.Required<string>(e => e.Anchor/* link */).a("link").c("");
                a.Required<bool?>(e => e.Wrap/* activeOnClick */).a("activeOnClick").c(true);
            }

            internal void ConfigureFlowLayoutStyle(MemberListBuilder<StyleOverrides> a)
            {
                a.Required<string>(e => e.Text/* typeName */).a("typeName");
                // This map uses the same keys and token handling as the list style map, through
                // its own delegates ConfigureFlowBoxSize and ConfigureFlowItems.
                a.Optional<DoubleOrTextValue>(e => e.Font/* boxSize */).a("boxSize").f(ConfigureFlowBoxSize);
                a.Required<int?>(e => e.Size/* direction */).a("direction").c(0);
                a.Required<bool?>(e => e.Bold/* isFlowLayout */).a("isFlowLayout").c(true);
                a.Many<StyleItem2>(e => e.Runs/* items */).a("items").f(ConfigureFlowItems);
                a.Optional<MarginSize>(e => e.Padding/* itemSpacing */).a("itemSpacing");
                a.Required<double?>(e => e.Scale/* maxColumnCount */).a("maxColumnCount");
                a.Required<double?>(e => e.MaxRowCount/* maxRowCount */).a("maxRowCount");
                a.Required<int?>(e => e.TextAlign/* textAlign */).a("textAlign");
            }

            internal void ConfigureFlowBoxSize(TokenMapBuilder<DoubleOrTextValue> a)
            {
                // As with the list box size, a JSON integer token matches neither entry.
                a.AddToken(JTokenType.Float).Required<double?>(e => e.DoubleValue);
                a.AddToken(JTokenType.String).Required<string>(e => e.TextValue);
            }

            internal void ConfigureFlowItems(TokenMapBuilder<StyleItem2> a)
            {
                a.AddToken(JTokenType.Object).Optional<ValueEntry>(e => e.Style);
                a.AddToken(JTokenType.String).Required<string>(e => e.Name);
            }

            internal void ConfigureElementStyle(MemberListBuilder<LegendEntry> a)
            {
                a.Required<string>(e => e.Code/* typeName */).a("typeName");
                a.Optional<ShapeData>(e => e.Mode/* layout */).a("layout");
                a.Optional<ListGroup>(e => e.Primary/* resolver */).a("resolver");
                // The keys resolver and resolvor are distinct, and each binds its own member,
                // Primary or Secondary.
                a.Optional<ListGroup>(e => e.Secondary/* resolvor */).a("resolvor");
            }

            internal void ConfigureBaseNamedStyle(MemberListBuilder<CaptionHolder> a)
            {
                a.Required<string>(e => e.Text/* typeName */).a("typeName");
            }
        }
    }
}
