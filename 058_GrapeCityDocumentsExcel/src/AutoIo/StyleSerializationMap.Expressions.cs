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
			public static Action<TokenMapBuilder<ValueContainer>> FillsCallback;
			public static Action<TokenMapBuilder<StyleGroup2>> MapNamedStyleSetAction;
			public static Action<TokenMapBuilder<ReferencePair>> SharedObjectsCallback;
			public static Action<MemberListBuilder<StyleSheetData>> StyleSheetCallback;
			public static Action<TokenMapBuilder<WorksheetStyles.StyleEntry>> MapWorksheetStyleAction;
			public static Action<MemberListBuilder<BorderSettings>> FormatStringsCallback;
			public static Action<MemberListBuilder<SeriesItem>> FontsCallback;
			public static Action<MemberListBuilder<SeriesDefinition>> NumberFormatsCallback;
			public static Action<MemberListBuilder<ChartDefinition>> TableStylesCallback;
			public static Action<MemberListBuilder<StyleLists>> DxfsCallback;
			public static Action<MemberListBuilder<Dimension>> GradientFillsCallback;
			public static Action<MemberListBuilder<ChartAxisOptions>> PivotStylesCallback;
			public static Action<MemberListBuilder<StyleOptions3>> CellXfsCallback;
			public static Action<MemberListBuilder<GridMetrics>> BordersCallback;
			public static Action<MemberListBuilder<ValueKey>> CellStyleXfsCallback;
			public static Action<MemberListBuilder<GridSettings>> FontSchemesCallback;
			public static Action<MemberListBuilder<ParagraphSettings>> FontFamiliesCallback;
			public static Action<TokenMapBuilder<FontSettings>> ConverterAction;
			public static Action<MemberListBuilder<ChartSettings>> ColorGroupsCallback;
			public static Action<MemberListBuilder<DataPoint>> ColorItemsCallback;
			public static Action<MemberListBuilder<StyleSheet>> ExtListsCallback;
			public static Action<MemberListBuilder<StyleGroup>> NumberFormatItemsCallback;
			public static Action<TokenMapBuilder<IntegerValue>> IndexedColorsCallback;
			public static Action<MemberListBuilder<Styles.StyleEntry>> SlicerStylesCallback;
			public static Action<MemberListBuilder<StyleAttributeGroup>> TableStyleCallback;
			public static Action<TokenMapBuilder<IntegerValue>> MruColorsCallback;
			public static Action<MemberListBuilder<StyleAttribute>> TableStyleElementsCallback;
			public static Action<MemberListBuilder<EmptyOptions>> PivotStyleCallback;
			public static Action<TokenMapBuilder<DoubleOrTextValue>> ItemValueAction;
			public static Action<MemberListBuilder<ValueEntry>> ProtectionCallback;
			public static Action<MemberListBuilder<NameHolder>> AlignmentCallback;
			public static Action<MemberListBuilder<Styles.ChartOptions>> ColorDefinitionsCallback;
			public static Action<TokenMapBuilder<StyleKey2>> ItemEntryAction;
			public static Action<MemberListBuilder<CellFormat>> RunPropertiesCallback;
			public static Action<TokenMapBuilder<JsonTableData>> CaptionAction;
			public static Action<TokenMapBuilder<DoubleOrTextValue>> BoxSizeAction;
			public static Action<MemberListBuilder<ConditionalRule>> ThemeCallback;
			public static Action<TokenMapBuilder<DoubleOrTextValue>> BoxSizeAction2;
			public static Action<TokenMapBuilder<StyleItem2>> CellStylesCallback;
			public static Action<MemberListBuilder<StyleSettings>> CellStyleFormatsCallback;
			public static Action<MemberListBuilder<LabelInfo>> ThemeColorItemsCallback;
			public static Action<TokenMapBuilder<ConditionalSpec>> DropDownItemsAction;
			public static Action<MemberListBuilder<AxisOptions>> ThemeFontsCallback;
			public static Action<MemberListBuilder<NameHolder2>> ThemeFontSchemesCallback;
			public static Action<MemberListBuilder<DocumentProperties2>> ThemeFormatsCallback;
			public static Action<TokenMapBuilder<DoubleOrTextValue>> FlowBoxSizeAction;
			public static Action<TokenMapBuilder<StyleItem2>> CellStylesAltCallback;
			public static Action<MemberListBuilder<StyleOverrides>> ThemeFontItemsCallback;
			public static Action<MemberListBuilder<LegendEntry>> DefinedNamesCallback;
			public static Action<MemberListBuilder<CaptionHolder>> HyperlinksCallback;
			public static Action<MemberListBuilder<LevelledText>> CommentsCallback;
			public static Action<MemberListBuilder<KeyPair>> PrintSettingsCallback;
			public static Action<TokenMapBuilder<JsonTableData>> DifferentialFormatAltCallback;
			public static Action<TokenMapBuilder<DoubleOrTextValue>> ThemeColorsExtraCallback;
			public static Action<TokenMapBuilder<ConditionalSpec>> NumberFormatListAltCallback;
			public static Action<MemberListBuilder<ColumnSpec>> ColorSchemeCallback;
			public static Action<MemberListBuilder<PointPair>> ThemeEffectsCallback;
			public static Action<MemberListBuilder<CellStyleData>> CalcChainCallback;
			public static Action<MemberListBuilder<ExtendedStyle>> SheetsCallback;
			public static Action<MemberListBuilder<StyleFlags>> RelationshipsCallback;
			public static Action<MemberListBuilder<StyleRule>> CustomPropertiesCallback;
			public static Action<MemberListBuilder<RangeEntry>> ContentTypesCallback;
			public static Action<MemberListBuilder<StyleKey>> DocumentPropertiesCallback;
			public static Action<MemberListBuilder<StyleEntry2>> WorkbookViewsCallback;
			public static Action<TokenMapBuilder<StyleSize>> IndexedColorsAltCallback;
			public static Action<TokenMapBuilder<StyleSize>> MinSetter;
			public static Action<TokenMapBuilder<StyleSize>> StepSetter;
			public static Action<TokenMapBuilder<DoubleOrTextValue>> ExtensionsCallback;
			public static Action<TokenMapBuilder<StyleValueSet>> DataSourceSetter;
			public static Action<MemberListBuilder<CellStyleData2>> ColorItemCallback;
			public static Action<TokenMapBuilder<DoubleOrTextValue>> ColorsExtraCallback;
			public static Action<MemberListBuilder<NestedStyleItem>> DxfFontsCallback;
			public static Action<MemberListBuilder<StyleItem>> DxfFillsCallback;
			public static Action<TokenMapBuilder<DoubleOrTextValue>> ExtensionListCallback;
			public static Action<MemberListBuilder<StyleDefinition>> CustomSheetViewsCallback;
			public static Action<TokenMapBuilder<StringCollectionData>> ColorsAction;
			public static Action<MemberListBuilder<StyleSection>> CellAlignmentsCallback;
			public static Action<MemberListBuilder<StyleOptions>> CellProtectionsCallback;
			public static Action<MemberListBuilder<Triplet>> FontFormatsCallback;
			public static Action<TokenMapBuilder<DoubleOrTextValue>> ExtensionItemsCallback;
			public static Action<MemberListBuilder<CellDetail>> SlicerCachesCallback;
			public static Action<MemberListBuilder<MarginSize>> ExtensionListItemsCallback;
			public static Action<MemberListBuilder<CombinedStyle>> ConnectionsCallback;
			public static Action<TokenMapBuilder<ItemCollection>> CellStyleListHandler;
			public static Action<MemberListBuilder<ShapeData>> TimelineStylesCallback;
			public static Action<MemberListBuilder<CellPadding>> ExternalLinksCallback;
			public static Action<MemberListBuilder<CellAppearance>> ExternalBooksCallback;
			public static Action<MemberListBuilder<Insets>> WebExtensionsCallback;
			public static Action<MemberListBuilder<ListGroup>> PivotCachesCallback;
			public static Action<MemberListBuilder<Thickness>> PivotTableStylesCallback;
			public static Action<MemberListBuilder<StyleRuleSet>> ChartStylesCallback;
			public static Action<MemberListBuilder<StyleRule2>> ChartColorStylesCallback;
			public static Action<MemberListBuilder<LabelItem>> SlicersCallback;
			public static Action<MemberListBuilder<KeyFlag>> SlicerCacheTablesCallback;
			public static Action<MemberListBuilder<CodeItem>> TableColumnsCallback;
			public static Action<MemberListBuilder<TitleItem>> TableColumnFormulasCallback;
			public static Action<MemberListBuilder<DescriptionItem>> TableStyleInfosCallback;
			public static Action<MemberListBuilder<IdentifierItem>> TableAutoFiltersCallback;
			public static Action<MemberListBuilder<StyleDefinition3>> FilterColumnsCallback;
			public static Action<MemberListBuilder<ChartStyle>> SortStatesCallback;
			public static Action<MemberListBuilder<ShapeFormat>> ThemeFontSchemeItemsCallback;
			public static Action<MemberListBuilder<IndexedRef>> ThemeFontItemCallback;

			public static readonly DelegateCache Instance = new DelegateCache();

			internal void BuildExpressions(MemberListBuilder<StyleSheetData> builder)
			{
				var rootEntry = builder;
				rootEntry.Many(e => e.Fonts).Name("").WithSerializer(EncodedDictionaryGenerator.Instance);
				var fontsEntry = builder;
				fontsEntry.Many(e => e.Fills).Name("fonts").WithSerializer(EncodedDictionaryGenerator.Instance);
				var fillsEntry = builder;
				fillsEntry.Many(e => e.Alignments).Name("fills").Configure(FillsCallback ?? (FillsCallback = Instance.MapFillStyle));
				var borderItemsEntry = builder;
				borderItemsEntry.Many(e => e.Borders).Name("borderItems").WithSerializer(EncodedJObjectGenerator.Instance);
				var bordersEntry = builder;
				bordersEntry.Many(e => e.Protections).Name("borders").WithSerializer(EncodedDictionaryGenerator.Instance);
				var cellXfsEntry = builder;
				cellXfsEntry.Many(e => e.CellStyleXfs).Name("cellXfs").WithSerializer(EncodedDictionaryGenerator.Instance);
				var originCellXfsEntry = builder;
				originCellXfsEntry.Many(e => e.CellXfs).Name("originCellXfs").WithSerializer(EncodedDictionaryGenerator.Instance);
				var cellStyleXfsEntry = builder;
				cellStyleXfsEntry.Many(e => e.DifferentialFormats).Name("cellStyleXfs").WithSerializer(EncodedDictionaryGenerator.Instance);
				var namedStylesMapEntry = builder;
				namedStylesMapEntry.Optional(e => e.IndexByKey).Name("namedStylesMap").WithSerializer(DictionaryConverter<string, int>.Instance);
				var dxfsEntry = builder;
				dxfsEntry.Optional(e => e.Lists).Name("dxfs");
				var tableStylesEntry = builder;
				tableStylesEntry.Optional(e => e.Theme).Name("tableStyles");
				var htmlFontsEntry = builder;
				htmlFontsEntry.Many(e => e.Colors).Name("htmlFonts").WithConverter<string, FontConverter>();
				var fontStylesEntry = builder;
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
				sharedColorsEntry.Many(e => e.Tables).Name("sharedColors").WithConverter<string, FontNameConverter>();
				var sharedObjectsEntry = builder;
				sharedObjectsEntry.Many(e => e.Images).Name("sharedObjects").Configure(SharedObjectsCallback ?? (SharedObjectsCallback = Instance.MapStyleSheetEntry));
				var defaultStyleNamesEntry = builder;
				defaultStyleNamesEntry.Optional(e => e.ExtensionData).Name("defaultStyleNames").Raw();
				var originNamedStylesXfsEntry = builder;
				originNamedStylesXfsEntry.RequiredMany(e => e.Tags).Name("originNamedStylesXfs");
				var extLstEntry = builder;
				extLstEntry.Optional(e => e.Settings).Name("extLst");
				var commonSharedStringsEntry = builder;
				commonSharedStringsEntry.RequiredMany(e => e.Comments).Name("commonSharedStrings");
			}
		}
	}
}
