/*
 * Declares JSON schema shapes for style records by handing each method a builder and registering
 * members on it. Object methods set a schema name with Named and give each property its JSON key,
 * its multiplicity (Required, Optional, Many, RequiredMany), its default and its enum names.
 * Token-map methods say which property of a value object receives a JSON integer, float, string,
 * array or object. Object definitions pass a nested member to a token-map method through
 * Configure, so that one property can take more than one kind of JSON token. Those delegates are
 * built on first use and kept in DelegateCache fields, so building the schema again reuses one
 * delegate per definition.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using System;
    using Newtonsoft.Json.Linq;
    using GrapeCity.Documents.Excel.AutoIo.Styles;
	internal partial class StyleSerializationMap : SourceGenerator
	{
		private sealed partial class DelegateCache
		{
			/// <summary>
			/// Binds the extension-list record. The two dxfs slots are single optional StyleLists,
			/// the shared-strings lists are RequiredMany of plain strings, and the style-node lists
			/// hold StyleGroup and StyleAttributeGroup items.
			/// </summary>
			internal void DefineStyleExtensions(MemberListBuilder<StyleSheet> schemaBuilder)
			{
				schemaBuilder.Named("CT_Style_ExtLst");
				schemaBuilder.Optional<StyleLists>(e => e.Theme).Name("dxfsRecords");
				// Items arrive as JSON strings and FontNameConverter turns each one into a
				// TextValue; the timeline colors list below uses the same converter.
				schemaBuilder.Many<TextValue>(e => e.Fonts).Name("slicerSharedColors").WithConverter<string, FontNameConverter>();
				schemaBuilder.RequiredMany<string>(e => e.Names).Name("slicerCommonSharedStrings");
				schemaBuilder.Many<StyleGroup>(e => e.Groups).Name("slicerStyleNodes");
				schemaBuilder.Optional<StyleLists>(e => e.Background).Name("x15dxfsRecords");
				schemaBuilder.Many<TextValue>(e => e.Palette).Name("timelineSharedColors").WithConverter<string, FontNameConverter>();
				schemaBuilder.RequiredMany<string>(e => e.Tags).Name("timelineCommonSharedStrings");
				schemaBuilder.Many<StyleAttributeGroup>(e => e.Categories).Name("timelineStyleNodes");
			}

			internal void DefineSlicerStyleNode(MemberListBuilder<StyleGroup> schemaBuilder)
			{
				schemaBuilder.Named("CT_SlicerStyleNode");
				schemaBuilder.Required<string>(e => e.Name).Name("name");
				schemaBuilder.Many<StyleEntry>(e => e.Entries).Name("styleElements");
			}

			internal void DefineSlicerStyleElement(MemberListBuilder<StyleEntry> schemaBuilder)
			{
				schemaBuilder.Named("CT_SlicerStyleElement");
				// Key is read from n_ and takes the eight slicer element names as its enum, while
				// the type value is unconstrained. The timeline element below does the reverse:
				// its type is constrained and its n_ is free.
				schemaBuilder.Required<string>(e => e.Key).Name("n_").EnumType("unselectedItemWithData", "selectedItemWithData", "unselectedItemWithNoData", "selectedItemWithNoData", "hoveredUnselectedItemWithData", "hoveredSelectedItemWithData", "hoveredUnselectedItemWithNoData", "hoveredSelectedItemWithNoData");
				schemaBuilder.Required<string>(e => e.Value).Name("type");
				// Configure attaches a token map, so Extension can be read from either an integer
				// or a string. The ?? assignment creates the delegate on the first call and stores
				// it, so later definitions reuse the same delegate.
				schemaBuilder.Optional<IntegerValue>(e => e.Extension).Name("").Configure(DefineSlicerElementStyleCallback ?? (DefineSlicerElementStyleCallback = Instance.DefineSlicerElementStyle));
			}

			/// <summary>
			/// Picks the target by token kind: a JSON 3 sets LongValue to 3, while
			/// "selectedItemWithData" sets TextValue and is checked against the listed names.
			/// </summary>
			internal void DefineSlicerElementStyle(TokenMapBuilder<IntegerValue> tokenMap)
			{
				tokenMap.AddToken(JTokenType.Integer).Required<long?>(e => e.LongValue);
				tokenMap.AddToken(JTokenType.String).Required<string>(e => e.TextValue).EnumType("unselectedItemWithData", "selectedItemWithData", "unselectedItemWithNoData", "selectedItemWithNoData", "hoveredUnselectedItemWithData", "hoveredSelectedItemWithData", "hoveredUnselectedItemWithNoData", "hoveredSelectedItemWithNoData");
			}

			internal void DefineTimelineStyleNode(MemberListBuilder<StyleAttributeGroup> schemaBuilder)
			{
				schemaBuilder.Named("CT_TimelineStyleNode");
				schemaBuilder.Required<string>(e => e.Name).Name("name");
				schemaBuilder.Many<StyleAttribute>(e => e.Attributes).Name("styleElements");
			}

			internal void DefineTimelineStyleElement(MemberListBuilder<StyleAttribute> schemaBuilder)
			{
				schemaBuilder.Named("CT_TimelineStyleElement");
				schemaBuilder.Required<string>(e => e.Key).Name("n_");
				// Here the type string carries the seven timeline element names as its enum, while
				// n_ accepts any string.
				schemaBuilder.Required<string>(e => e.Value).Name("type").EnumType("selectionLabel", "timeLevel", "periodLabel1", "periodLabel2", "selectedTimeBlock", "unselectedTimeBlock", "selectedTimeBlockSpace");
				schemaBuilder.Optional<IntegerValue>(e => e.Extension).Name("").Configure(DefineTimelineElementStyleCallback ?? (DefineTimelineElementStyleCallback = Instance.DefineTimelineElementStyle));
			}

			/// <summary>
			/// Uses the same two-token mapping as the slicer version, including the same eight
			/// slicer names on the string branch.
			/// </summary>
			internal void DefineTimelineElementStyle(TokenMapBuilder<IntegerValue> tokenMap)
			{
				tokenMap.AddToken(JTokenType.Integer).Required<long?>(e => e.LongValue);
				tokenMap.AddToken(JTokenType.String).Required<string>(e => e.TextValue).EnumType("unselectedItemWithData", "selectedItemWithData", "unselectedItemWithNoData", "selectedItemWithNoData", "hoveredUnselectedItemWithData", "hoveredSelectedItemWithData", "hoveredUnselectedItemWithNoData", "hoveredSelectedItemWithNoData");
			}

			/// <summary>
			/// Registers no members, so the EmptyOptions schema has no named properties.
			/// </summary>
			internal void DefineEmptyStyleSchema(MemberListBuilder<EmptyOptions> schemaBuilder)
			{
			}

			internal void DefineItemTextValue(MemberListBuilder<ValueEntry> schemaBuilder)
			{
				schemaBuilder.Required<string>(e => e.Text).Name("text");
				// value may be a float or a string, and DefineItemValue splits it into DoubleValue
				// or TextValue.
				schemaBuilder.Optional<DoubleOrTextValue>(e => e.Value).Name("value").Configure(ItemValueAction ?? (ItemValueAction = Instance.DefineItemValue));
			}

			internal void DefineItemValue(TokenMapBuilder<DoubleOrTextValue> tokenMap)
			{
				tokenMap.AddToken(JTokenType.Float).Required<double?>(e => e.DoubleValue);
				tokenMap.AddToken(JTokenType.String).Required<string>(e => e.TextValue);
			}

			internal void DefineExternalTypeReference(MemberListBuilder<NameHolder> schemaBuilder)
			{
				schemaBuilder.Required<string>(e => e.Name).Name("typeName");
			}

			/// <summary>
			/// Through Default, each of the four numeric properties falls back to 2 and Caption
			/// falls back to an empty string. The properties are bound to the JSON keys exactly as
			/// listed, so Left reads marginTop and Height reads marginLeft.
			/// </summary>
			internal void DefineButtonControl(MemberListBuilder<Styles.ChartOptions> schemaBuilder)
			{
				schemaBuilder.Required<string>(e => e.Title).Name("typeName");
				schemaBuilder.Required<double?>(e => e.Left).Name("marginTop").Default(2);
				schemaBuilder.Required<double?>(e => e.Top).Name("marginRight").Default(2);
				schemaBuilder.Required<double?>(e => e.Width).Name("marginBottom").Default(2);
				schemaBuilder.Required<double?>(e => e.Height).Name("marginLeft").Default(2);
				schemaBuilder.Required<string>(e => e.Caption).Name("text").Default("");
				schemaBuilder.Required<string>(e => e.Footer).Name("buttonBackColor");
			}

			internal void DefineListBoxControl(MemberListBuilder<CellFormat> schemaBuilder)
			{
				schemaBuilder.Required<string>(e => e.Key).Name("typeName");
				schemaBuilder.Required<int?>(e => e.Rank).Name("direction").Default(0);
				schemaBuilder.Required<bool?>(e => e.Flag).Name("isFlowLayout").Default(true);
				// items is a list whose elements are each either a bare string, stored in Name, or
				// an object, stored in Style as a ValueEntry, following DefineItemEntry.
				schemaBuilder.Many<StyleKey2>(e => e.Items).Name("items").Configure(ItemEntryAction ?? (ItemEntryAction = Instance.DefineItemEntry));
				schemaBuilder.Optional<MarginSize>(e => e.Fill).Name("itemSpacing");
				schemaBuilder.Required<double?>(e => e.Weight).Name("maxColumnCount");
				schemaBuilder.Required<double?>(e => e.Scale).Name("maxRowCount");
				schemaBuilder.Required<string>(e => e.Prefix).Name("padding");
				schemaBuilder.Required<string>(e => e.Suffix).Name("selectedBackColor");
				schemaBuilder.Required<string>(e => e.Format).Name("selectedForeColor");
				// Defaults on this control are direction 0, isFlowLayout true and selectionMode 1;
				// the other scalars declare none.
				schemaBuilder.Required<int?>(e => e.Level).Name("selectionMode").Default(1);
			}

			internal void DefineItemEntry(TokenMapBuilder<StyleKey2> tokenMap)
			{
				tokenMap.AddToken(JTokenType.String).Required<string>(e => e.Name);
				tokenMap.AddToken(JTokenType.Object).Optional<ValueEntry>(e => e.Style);
			}

			internal void DefineCheckBoxControl(MemberListBuilder<ConditionalRule> schemaBuilder)
			{
				schemaBuilder.Required<string>(e => e.TypeName).Name("typeName");
				// caption accepts either a JSON array or a string, and DefineCaptionContent
				// decides which property receives it.
				schemaBuilder.Optional<JsonTableData>(e => e.Caption).Name("caption").Configure(DefineCaptionContentAction ?? (DefineCaptionContentAction = Instance.DefineCaptionContent));
				schemaBuilder.Required<string>(e => e.TextTrue).Name("textTrue").Default("");
				schemaBuilder.Required<string>(e => e.TextIndeterminate).Name("textIndeterminate").Default("");
				schemaBuilder.Required<string>(e => e.TextFalse).Name("textFalse").Default("");
				schemaBuilder.Required<int?>(e => e.TextAlign).Name("textAlign").Default(3);
				schemaBuilder.Required<bool?>(e => e.IsThreeState).Name("isThreeState").Default(false);
				// boxSize accepts a float or a string and defaults to 12; DefineBoxSize maps it
				// the same way DefineItemValue does.
				schemaBuilder.Optional<DoubleOrTextValue>(e => e.BoxSize).Name("boxSize").Configure(BoxSizeAction ?? (BoxSizeAction = Instance.DefineBoxSize)).Default(12);
			}

			internal void DefineCaptionContent(TokenMapBuilder<JsonTableData> tokenMap)
			{
				// An array token is stored in Rows as a JArray through Raw instead of being bound
				// to typed members, and a string token goes to Caption.
				tokenMap.AddToken(JTokenType.Array).Optional<JArray>(e => e.Rows).Raw();
				tokenMap.AddToken(JTokenType.String).Required<string>(e => e.Caption);
			}

			internal void DefineBoxSize(TokenMapBuilder<DoubleOrTextValue> tokenMap)
			{
				tokenMap.AddToken(JTokenType.Float).Required<double?>(e => e.DoubleValue);
				tokenMap.AddToken(JTokenType.String).Required<string>(e => e.TextValue);
			}
		}
	}
}
