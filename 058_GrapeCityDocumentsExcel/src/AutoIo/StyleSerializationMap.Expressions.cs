/*
 * Describes how a style sheet model is mapped to JSON. A single method walks the members of
 * StyleSheetData and records each one on one MemberListBuilder: its JSON key, the kind of entry,
 * and the serializer, converter or nested mapping callback that handles its values. Nested
 * mappings are passed as delegates. Each delegate is bound to the shared DelegateCache.Instance,
 * created the first time it is needed, and kept in a static field, so later builds reuse the same
 * delegate object. Those static fields and the singleton are the only state shared between calls.
 */
using System;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo
{
	// Inside the namespace, so the style models win over the Excel types of the same names.
	using GrapeCity.Documents.Excel.AutoIo.Styles;

	internal partial class StyleSerializationMap : SourceGenerator
	{
		[Serializable]
		private sealed partial class DelegateCache
		{
			/// <summary>
			/// Each static field caches one delegate to a mapping method, typed by the builder it
			/// configures: a TokenMapBuilder or MemberListBuilder over a particular model type. A
			/// field stays null until code that needs it runs "field ?? (field = Instance.Method)".
			/// If two threads race on that line, each may create a delegate and the last write is
			/// kept. Both delegates target the same method on the same Instance either way.
			/// </summary>
			public static Action<TokenMapBuilder<ValueContainer>> MapFillStyleCallback;
			public static Action<TokenMapBuilder<StyleGroup2>> MapNamedStyleSetAction;
			public static Action<TokenMapBuilder<ReferencePair>> MapStyleSheetEntryCallback;
			public static Action<MemberListBuilder<StyleSheetData>> BuildExpressionsCallback;
			public static Action<TokenMapBuilder<WorksheetStyles.StyleEntry>> MapWorksheetStyleAction;
			public static Action<MemberListBuilder<BorderSettings>> MapStyleFlagsCallback;
			public static Action<MemberListBuilder<SeriesItem>> MapFontInfoCallback;
			public static Action<MemberListBuilder<SeriesDefinition>> MapPivotTableStyleCallback;
			public static Action<MemberListBuilder<ChartDefinition>> MapTableStyleSetCallback;
			public static Action<MemberListBuilder<StyleLists>> MapStyleSheetCallback;
			public static Action<MemberListBuilder<Dimension>> MapProtectionStyleCallback;
			public static Action<MemberListBuilder<ChartAxisOptions>> MapCellAlignmentCallback;
			public static Action<MemberListBuilder<StyleOptions3>> MapCellStyleMembersCallback;
			public static Action<MemberListBuilder<GridMetrics>> MapBorderSpacingMembersCallback;
			public static Action<MemberListBuilder<ValueKey>> MapShadingMembersCallback;
			public static Action<MemberListBuilder<GridSettings>> MapMarginMembersCallback;
			public static Action<MemberListBuilder<ParagraphSettings>> MapFontMembersCallback;
			public static Action<TokenMapBuilder<FontSettings>> MapJsonTokensAction;
			public static Action<MemberListBuilder<ChartSettings>> MapChartMembersCallback;
			public static Action<MemberListBuilder<DataPoint>> MapDataLabelMembersCallback;
			public static Action<MemberListBuilder<StyleSheet>> DefineStyleExtensionsCallback;
			public static Action<MemberListBuilder<StyleGroup>> DefineSlicerStyleNodeCallback;
			public static Action<TokenMapBuilder<IntegerValue>> DefineSlicerElementStyleCallback;
			public static Action<MemberListBuilder<Styles.StyleEntry>> DefineSlicerStyleElementCallback;
			public static Action<MemberListBuilder<StyleAttributeGroup>> DefineTimelineStyleNodeCallback;
			public static Action<TokenMapBuilder<IntegerValue>> DefineTimelineElementStyleCallback;
			public static Action<MemberListBuilder<StyleAttribute>> DefineTimelineStyleElementCallback;
			public static Action<MemberListBuilder<EmptyOptions>> DefineEmptyStyleSchemaCallback;
			public static Action<TokenMapBuilder<DoubleOrTextValue>> ItemValueAction;
			public static Action<MemberListBuilder<ValueEntry>> DefineItemTextValueCallback;
			public static Action<MemberListBuilder<NameHolder>> DefineExternalTypeReferenceCallback;
			public static Action<MemberListBuilder<Styles.ChartOptions>> DefineButtonControlCallback;
			public static Action<TokenMapBuilder<StyleKey2>> ItemEntryAction;
			public static Action<MemberListBuilder<CellFormat>> DefineListBoxControlCallback;
			public static Action<TokenMapBuilder<JsonTableData>> DefineCaptionContentAction;
			public static Action<TokenMapBuilder<DoubleOrTextValue>> BoxSizeAction;
			public static Action<MemberListBuilder<ConditionalRule>> DefineCheckBoxControlCallback;
			public static Action<TokenMapBuilder<DoubleOrTextValue>> BoxSizeAction2;
			public static Action<TokenMapBuilder<StyleItem2>> CellStylesCallback;
			public static Action<MemberListBuilder<StyleSettings>> ConfigureListStyleCallback;
			public static Action<MemberListBuilder<LabelInfo>> ConfigureTypeNameCallback;
			public static Action<TokenMapBuilder<ConditionalSpec>> DropDownItemsAction;
			public static Action<MemberListBuilder<AxisOptions>> ConfigureDropDownStyleCallback;
			public static Action<MemberListBuilder<NameHolder2>> ConfigureNamedStyleCallback;
			public static Action<MemberListBuilder<DocumentProperties2>> ConfigureHyperlinkStyleCallback;
			public static Action<TokenMapBuilder<DoubleOrTextValue>> FlowBoxSizeAction;
			public static Action<TokenMapBuilder<StyleItem2>> CellStylesAltCallback;
			public static Action<MemberListBuilder<StyleOverrides>> ConfigureFlowLayoutStyleCallback;
			public static Action<MemberListBuilder<LegendEntry>> ConfigureElementStyleCallback;
			public static Action<MemberListBuilder<CaptionHolder>> ConfigureBaseNamedStyleCallback;
			public static Action<MemberListBuilder<LevelledText>> MapDefaultStyleCallback;
			public static Action<MemberListBuilder<KeyPair>> MapNamedStyleCallback;
			public static Action<TokenMapBuilder<JsonTableData>> MapDetMembersCallback;
			public static Action<TokenMapBuilder<DoubleOrTextValue>> MapStyleMetricsMembersCallback;
			public static Action<TokenMapBuilder<ConditionalSpec>> MapConditionalCellStyleMembersCallback;
			public static Action<MemberListBuilder<ColumnSpec>> RegisterPropertyMappingsCallback;
			public static Action<MemberListBuilder<PointPair>> MapImageSizeMembersCallback;
			public static Action<MemberListBuilder<CellStyleData>> MapButtonStyleMembersCallback;
			public static Action<MemberListBuilder<ExtendedStyle>> MapInputValidationMembersCallback;
			public static Action<MemberListBuilder<StyleFlags>> MapPatternRuleMembersCallback;
			public static Action<MemberListBuilder<StyleRule>> MapDecorationStyleMembersCallback;
			public static Action<MemberListBuilder<RangeEntry>> MapIconStyleMembersCallback;
			public static Action<MemberListBuilder<StyleKey>> MapLineStyleMembersCallback;
			public static Action<MemberListBuilder<StyleEntry2>> MapFormControlMembersCallback;
			public static Action<TokenMapBuilder<StyleSize>> MapMaxValueCallback;
			public static Action<TokenMapBuilder<StyleSize>> MapMinValueSetter;
			public static Action<TokenMapBuilder<StyleSize>> MapStepValueSetter;
			public static Action<TokenMapBuilder<DoubleOrTextValue>> MapMarksCallback;
			public static Action<TokenMapBuilder<StyleValueSet>> DataSourceSetter;
			public static Action<MemberListBuilder<CellStyleData2>> RegisterPropertiesCallback;
			public static Action<TokenMapBuilder<DoubleOrTextValue>> ConfigureTransitionValueCallback;
			public static Action<MemberListBuilder<NestedStyleItem>> ConfigureStylePropertiesCallback;
			public static Action<MemberListBuilder<StyleItem>> ConfigureListItemCallback;
			public static Action<TokenMapBuilder<DoubleOrTextValue>> ConfigureSizeValueCallback;
			public static Action<MemberListBuilder<StyleDefinition>> ConfigureColumnPropertiesCallback;
			public static Action<TokenMapBuilder<StringCollectionData>> ConfigureColorListAction;
			public static Action<MemberListBuilder<StyleSection>> ConfigureColorSchemePropertiesCallback;
			public static Action<MemberListBuilder<StyleOptions>> ConfigureLayoutPropertiesCallback;
			public static Action<MemberListBuilder<Triplet>> ConfigureTimePropertiesCallback;
			public static Action<TokenMapBuilder<DoubleOrTextValue>> ConfigureItemValueCallback;
			public static Action<MemberListBuilder<CellDetail>> ConfigureOptionPropertiesCallback;
			public static Action<MemberListBuilder<MarginSize>> ConfigureOffsetPropertiesCallback;
			public static Action<MemberListBuilder<CombinedStyle>> MapButtonPropertiesCallback;
			public static Action<TokenMapBuilder<ItemCollection>> CellStyleListHandler;
			public static Action<MemberListBuilder<ShapeData>> MapSheetPropertiesCallback;
			public static Action<MemberListBuilder<CellPadding>> MapRowColumnSizePropertiesCallback;
			public static Action<MemberListBuilder<CellAppearance>> MapCellSpanPropertiesCallback;
			public static Action<MemberListBuilder<Insets>> MapSpanOffsetPropertiesCallback;
			public static Action<MemberListBuilder<ListGroup>> MapSheetSettingsCallback;
			public static Action<MemberListBuilder<Thickness>> MapCellRangeSettingsCallback;
			public static Action<MemberListBuilder<StyleRuleSet>> MapDataManagerSettingsCallback;
			public static Action<MemberListBuilder<StyleRule2>> MapColumnDefinitionSettingsCallback;
			public static Action<MemberListBuilder<LabelItem>> MapDefaultTypeSettingsCallback;
			public static Action<MemberListBuilder<KeyFlag>> MapDateTypeSettingsCallback;
			public static Action<MemberListBuilder<CodeItem>> MapCodeItemSettingsCallback;
			public static Action<MemberListBuilder<TitleItem>> MapTitleItemSettingsCallback;
			public static Action<MemberListBuilder<DescriptionItem>> MapDescriptionItemSettingsCallback;
			public static Action<MemberListBuilder<IdentifierItem>> MapIdentifierItemSettingsCallback;
			public static Action<MemberListBuilder<StyleDefinition3>> MapGanttChartSettingsCallback;
			public static Action<MemberListBuilder<ChartStyle>> MapTierHeaderSettingsCallback;
			public static Action<MemberListBuilder<ShapeFormat>> MapUploadSettingsCallback;
			public static Action<MemberListBuilder<IndexedRef>> MapTextStyleSettingsCallback;

			/// <summary>
			/// This is the single object that every cached delegate is bound to. The delegates
			/// refer to instance methods, so each needs a target, and sharing this readonly object
			/// means all of them use the same one.
			/// </summary>
			public static readonly DelegateCache Instance = new DelegateCache();

			/// <summary>
			/// Registers the members of StyleSheetData on the given builder, one statement per
			/// member. Each statement picks a member with a lambda and chooses the kind of entry
			/// through the first call: Many, Optional or RequiredMany. It then sets the JSON key
			/// with Name. Finally it attaches either a serializer instance, a converter type, a
			/// nested Configure callback, Raw, or nothing.
			/// </summary>
			internal void BuildExpressions(MemberListBuilder<StyleSheetData> builder)
			{
				// rootEntry and every similar local below are just the same builder object under
				// another name, not separate entries. All registrations accumulate on builder.
				// Deleting a statement drops that member from this mapping, and renaming a local
				// changes nothing.
				var rootEntry = builder;
				// EncodedDictionaryGenerator.Instance is one shared serializer object. The same
				// instance is attached to several collections in this method rather than a new one
				// per member.
				rootEntry.Many(e => e.Fonts).Name("").WithSerializer(EncodedDictionaryGenerator.Instance);
				var fontsEntry = builder;
				// The JSON key is whatever string is passed to Name, not the property name. Here
				// the Fills collection is written and read under "fonts", so a key must be changed
				// in the Name argument, not by renaming the property.
				fontsEntry.Many(e => e.Fills).Name("fonts").WithSerializer(EncodedDictionaryGenerator.Instance);
				var fillsEntry = builder;
				// Alignments gets a nested mapping instead of a serializer: Configure receives a
				// callback that fills a TokenMapBuilder<ValueContainer>. On the first run, the ??
				// expression creates the delegate from Instance.MapFillStyle and stores it in
				// MapFillStyleCallback. Every later run passes that same stored delegate.
				fillsEntry.Many(e => e.Alignments).Name("fills").Configure(MapFillStyleCallback ?? (MapFillStyleCallback = Instance.MapFillStyle));
				var borderItemsEntry = builder;
				// Borders uses EncodedJObjectGenerator, the other shared serializer instance in
				// this method. Extensions uses it again near the end under "formatStrings".
				borderItemsEntry.Many(e => e.Borders).Name("borderItems").WithSerializer(EncodedJObjectGenerator.Instance);
				var bordersEntry = builder;
				bordersEntry.Many(e => e.Protections).Name("borders").WithSerializer(EncodedDictionaryGenerator.Instance);
				var cellXfsEntry = builder;
				// CellStyleXfs, CellXfs and DifferentialFormats are three consecutive collections
				// that all share EncodedDictionaryGenerator. Each key again comes only from its
				// Name argument, so the key to property pairing must be checked statement by
				// statement.
				cellXfsEntry.Many(e => e.CellStyleXfs).Name("cellXfs").WithSerializer(EncodedDictionaryGenerator.Instance);
				var originCellXfsEntry = builder;
				originCellXfsEntry.Many(e => e.CellXfs).Name("originCellXfs").WithSerializer(EncodedDictionaryGenerator.Instance);
				var cellStyleXfsEntry = builder;
				cellStyleXfsEntry.Many(e => e.DifferentialFormats).Name("cellStyleXfs").WithSerializer(EncodedDictionaryGenerator.Instance);
				var namedStylesMapEntry = builder;
				// IndexByKey is a single optional member handled by DictionaryConverter<string,
				// int>.Instance. This is passed as an instance through WithSerializer in the same
				// way as the generators above.
				namedStylesMapEntry.Optional(e => e.IndexByKey).Name("namedStylesMap").WithSerializer(DictionaryConverter<string, int>.Instance);
				var dxfsEntry = builder;
				// Lists and Theme, on the next statement, are optional entries with no serializer,
				// converter or callback attached. How they are written depends entirely on the
				// builder's own handling of their types.
				dxfsEntry.Optional(e => e.Lists).Name("dxfs");
				var tableStylesEntry = builder;
				tableStylesEntry.Optional(e => e.Theme).Name("tableStyles");
				var htmlFontsEntry = builder;
				// Unlike the serializer instances above, the converter here is given as a type
				// argument, with string as the first argument and FontConverter as the second.
				// FontNameConverter is attached to Tables the same way further down.
				htmlFontsEntry.Many(e => e.Colors).Name("htmlFonts").WithConverter<string, FontConverter>();
				var fontStylesEntry = builder;
				// FontNames, FillNames, BorderNames and CellStyleNames are registered in a run of
				// four RequiredMany entries. Each gets only a key, with nothing else attached.
				fontStylesEntry.RequiredMany(e => e.FontNames).Name("fontStyles");
				var fontWeightsEntry = builder;
				fontWeightsEntry.RequiredMany(e => e.FillNames).Name("fontWeights");
				var fontSizesEntry = builder;
				fontSizesEntry.RequiredMany(e => e.BorderNames).Name("fontSizes");
				var fontFamiliesEntry = builder;
				fontFamiliesEntry.RequiredMany(e => e.CellStyleNames).Name("fontFamilies");
				var formatStringsEntry = builder;
				formatStringsEntry.Many(e => e.Extensions).Name("formatStrings").WithSerializer(EncodedJObjectGenerator.Instance);
				var sharedColorsEntry = builder;
				// Tables is a collection converted by FontNameConverter, which is supplied as a
				// type argument like FontConverter above.
				sharedColorsEntry.Many(e => e.Tables).Name("sharedColors").WithConverter<string, FontNameConverter>();
				var sharedObjectsEntry = builder;
				// Each item of Images is mapped by MapStyleSheetEntry through a
				// TokenMapBuilder<ReferencePair>. The delegate is cached in
				// MapStyleSheetEntryCallback using the same first-use pattern as
				// MapFillStyleCallback.
				sharedObjectsEntry.Many(e => e.Images).Name("sharedObjects").Configure(MapStyleSheetEntryCallback ?? (MapStyleSheetEntryCallback = Instance.MapStyleSheetEntry));
				var defaultStyleNamesEntry = builder;
				// ExtensionData is the only member in this method marked Raw. It is optional and
				// has no serializer or converter attached.
				defaultStyleNamesEntry.Optional(e => e.ExtensionData).Name("defaultStyleNames").Raw();
				var originNamedStylesXfsEntry = builder;
				// Tags is registered as a RequiredMany entry with only a key.
				originNamedStylesXfsEntry.RequiredMany(e => e.Tags).Name("originNamedStylesXfs");
				var extLstEntry = builder;
				// Settings is optional and has nothing attached beyond its key, like Lists and
				// Theme.
				extLstEntry.Optional(e => e.Settings).Name("extLst");
				var commonSharedStringsEntry = builder;
				// Comments is the last member registered. Any new StyleSheetData member must be
				// added as another statement on this same builder before it takes part in the
				// mapping.
				commonSharedStringsEntry.RequiredMany(e => e.Comments).Name("commonSharedStrings");
			}
		}
	}
}
