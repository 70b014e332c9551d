/*
 * Declares how several style objects map to JSON members. Each member-list method takes a builder
 * and registers, in order, the members of one style type: the JSON name, whether the member is
 * required, optional or a collection, an optional default, and any nested configurer. Members
 * whose JSON value can take more than one shape are passed to a token-map method through
 * Configure. That method chooses the target property by the JSON token's JTokenType. Every member
 * list begins with a required "typeName" string.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using Newtonsoft.Json.Linq;
    using GrapeCity.Documents.Excel.AutoIo.Styles;
    internal partial class StyleSerializationMap : SourceGenerator
    {
        private sealed partial class DelegateCache
        {
            /// <summary>
            /// The list style's box size and items are handled by ConfigureBoxSize and
            /// ConfigureItems. Defaults are declared for direction (0), isFlowLayout (true) and
            /// textAlign (3). itemSpacing, maxColumnCount and maxRowCount have no default.
            /// </summary>
            internal void ConfigureListStyle(MemberListBuilder<StyleSettings> a)
            {
                a.Required<string>(e => e.Title/* typeName */).Name("typeName");
                // boxSize may be a number or a string, so it is routed to ConfigureBoxSize rather
                // than given one fixed type.
                a.Optional<DoubleOrTextValue>(e => e.Fill/* boxSize */).Name("boxSize").Configure(ConfigureBoxSize);
                a.Required<int?>(e => e.Count/* direction */).Name("direction").Default(0);
                a.Required<bool?>(e => e.Enabled/* isFlowLayout */).Name("isFlowLayout").Default(true);
                // Each element of the "items" collection is mapped separately by ConfigureItems. A
                // string element and an object element therefore land in different properties of
                // StyleItem2.
                a.Many<StyleItem2>(e => e.Items/* items */).Name("items").Configure(ConfigureItems);
                a.Optional<MarginSize>(e => e.Margin/* itemSpacing */).Name("itemSpacing");
                a.Required<double?>(e => e.Width/* maxColumnCount */).Name("maxColumnCount");
                a.Required<double?>(e => e.Height/* maxRowCount */).Name("maxRowCount");
                a.Required<int?>(e => e.Index/* textAlign */).Name("textAlign").Default(3);
            }

            /// <summary>
            /// Splits a boxSize token by kind. A JSON float such as 40.5 fills DoubleValue, and a
            /// JSON string fills TextValue.
            /// </summary>
            internal void ConfigureBoxSize(TokenMapBuilder<DoubleOrTextValue> a)
            {
                a.AddToken(JTokenType.Float).Required<double?>(e => e.DoubleValue);
                a.AddToken(JTokenType.String).Required<string>(e => e.TextValue);
            }

            /// <summary>
            /// An object element maps to Style as a ValueEntry, and a plain string element maps to
            /// Name.
            /// </summary>
            internal void ConfigureItems(TokenMapBuilder<StyleItem2> a)
            {
                a.AddToken(JTokenType.Object).Optional<ValueEntry>(e => e.Style);
                a.AddToken(JTokenType.String).Required<string>(e => e.Name);
            }

            internal void ConfigureTypeName(MemberListBuilder<LabelInfo> a)
            {
                a.Required<string>(e => e.Label/* typeName */).Name("typeName");
            }

            /// <summary>
            /// Declares defaults for editorValueType (0), itemHeight (22), editable (false),
            /// maxDropDownItems (20) and allowFloat (true). Entries of "items" are mapped through
            /// ConfigureDropDownItems.
            /// </summary>
            internal void ConfigureDropDownStyle(MemberListBuilder<AxisOptions> a)
            {
                a.Required<string>(e => e.Code/* typeName */).Name("typeName");
                a.Required<int?>(e => e.Size/* editorValueType */).Name("editorValueType").Default(0);
                a.Many<ConditionalSpec>(e => e.Rules/* items */).Name("items").Configure(ConfigureDropDownItems);
                a.Required<int?>(e => e.Weight/* itemHeight */).Name("itemHeight").Default(22);
                a.Required<bool?>(e => e.Bold/* editable */).Name("editable").Default(false);
                a.Required<int?>(e => e.Spacing/* maxDropDownItems */).Name("maxDropDownItems").Default(20);
                a.Required<bool?>(e => e.Italic/* allowFloat */).Name("allowFloat").Default(true);
            }

            /// <summary>
            /// Each drop-down item is routed by its JSON token kind. An array maps to Ranges, a
            /// boolean to Flag, a float to Threshold, an object to Rule and a string to Name.
            /// Exactly one of these properties receives a given item.
            /// </summary>
            internal void ConfigureDropDownItems(TokenMapBuilder<ConditionalSpec> a)
            {
                a.AddToken(JTokenType.Array).Many<EmptyOptions>(e => e.Ranges);
                a.AddToken(JTokenType.Boolean).Required<bool?>(e => e.Flag);
                a.AddToken(JTokenType.Float).Required<double?>(e => e.Threshold);
                a.AddToken(JTokenType.Object).Optional<CellDetail>(e => e.Rule);
                a.AddToken(JTokenType.String).Required<string>(e => e.Name);
            }

            internal void ConfigureNamedStyle(MemberListBuilder<NameHolder2> a)
            {
                a.Required<string>(e => e.Description/* typeName */).Name("typeName");
            }

            /// <summary>
            /// Every member here has a declared default except typeName. The color defaults are hex
            /// strings, and text, linkToolTip and link default to the empty string.
            /// </summary>
            internal void ConfigureHyperlinkStyle(MemberListBuilder<DocumentProperties2> a)
            {
                a.Required<string>(e => e.Family/* typeName */).Name("typeName");
                a.Required<string>(e => e.Face/* linkColor */).Name("linkColor").Default("#0066cc");
                a.Required<string>(e => e.Script/* visitedLinkColor */).Name("visitedLinkColor").Default("#3399ff");
                a.Required<string>(e => e.Locale/* text */).Name("text").Default("");
                a.Required<string>(e => e.Language/* linkToolTip */).Name("linkToolTip").Default("");
                a.Required<int?>(e => e.Points/* target */).Name("target").Default(0);
                a.Required<string>(e => e.Anchor/* link */).Name("link").Default("");
                a.Required<bool?>(e => e.Wrap/* activeOnClick */).Name("activeOnClick").Default(true);
            }

            /// <summary>
            /// Same JSON member names as ConfigureListStyle, but bound to StyleOverrides properties
            /// and to its own box-size and item configurers. textAlign has no default here, unlike
            /// in the list style, where it defaults to 3.
            /// </summary>
            internal void ConfigureFlowLayoutStyle(MemberListBuilder<StyleOverrides> a)
            {
                a.Required<string>(e => e.Text/* typeName */).Name("typeName");
                a.Optional<DoubleOrTextValue>(e => e.Font/* boxSize */).Name("boxSize").Configure(ConfigureFlowBoxSize);
                a.Required<int?>(e => e.Size/* direction */).Name("direction").Default(0);
                a.Required<bool?>(e => e.Bold/* isFlowLayout */).Name("isFlowLayout").Default(true);
                a.Many<StyleItem2>(e => e.Runs/* items */).Name("items").Configure(ConfigureFlowItems);
                a.Optional<MarginSize>(e => e.Padding/* itemSpacing */).Name("itemSpacing");
                a.Required<double?>(e => e.Scale/* maxColumnCount */).Name("maxColumnCount");
                a.Required<double?>(e => e.Offset/* maxRowCount */).Name("maxRowCount");
                a.Required<int?>(e => e.Limit/* textAlign */).Name("textAlign");
            }

            /// <summary>
            /// Registers the same float and string split as ConfigureBoxSize, for the flow-layout
            /// style's boxSize.
            /// </summary>
            internal void ConfigureFlowBoxSize(TokenMapBuilder<DoubleOrTextValue> a)
            {
                a.AddToken(JTokenType.Float).Required<double?>(e => e.DoubleValue);
                a.AddToken(JTokenType.String).Required<string>(e => e.TextValue);
            }

            /// <summary>
            /// Registers the same object and string split as ConfigureItems, for the flow-layout
            /// style's items.
            /// </summary>
            internal void ConfigureFlowItems(TokenMapBuilder<StyleItem2> a)
            {
                a.AddToken(JTokenType.Object).Optional<ValueEntry>(e => e.Style);
                a.AddToken(JTokenType.String).Required<string>(e => e.Name);
            }

            /// <summary>
            /// Apart from typeName, all members are optional. "resolver" and "resolvor" are
            /// separate JSON names, bound to Primary and Secondary respectively.
            /// </summary>
            internal void ConfigureElementStyle(MemberListBuilder<LegendEntry> a)
            {
                a.Required<string>(e => e.Code/* typeName */).Name("typeName");
                a.Optional<ShapeData>(e => e.Mode/* layout */).Name("layout");
                a.Optional<ListGroup>(e => e.Primary/* resolver */).Name("resolver");
                a.Optional<ListGroup>(e => e.Secondary/* resolvor */).Name("resolvor");
            }

            internal void ConfigureBaseNamedStyle(MemberListBuilder<CaptionHolder> a)
            {
                a.Required<string>(e => e.Text/* typeName */).Name("typeName");
            }
        }
    }
}
