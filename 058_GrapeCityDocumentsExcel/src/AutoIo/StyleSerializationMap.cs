namespace GrapeCity.Documents.Excel.AutoIo
{
    using Newtonsoft.Json;
    using GrapeCity.Documents.Excel.AutoIo.Styles;
    using System.IO;

    internal partial class StyleSerializationMap : SourceGenerator
    {
        /// <summary>
        /// This holds the last style sheet parsed by Write, or the one assigned before Read. It
        /// stays null until one of these happens.
        /// </summary>
        private StyleSheetData styleSheet;

        public StyleSheetData StyleSheet
        {
            get => 
                this.styleSheet;
            set => 
                this.styleSheet = value;
        }

        /// <summary>
        /// This is the folder inside the document package where this map keeps its JSON.
        /// </summary>
        public override string FolderName =>
            "Styles";

        /// <summary>
        /// Everything here is added to the collector's lists. A second call on the same collector
        /// adds the same entries again.
        /// </summary>
        protected override void ConfigureBuilder(NameCollector names)
        {
            // The collector treats this as a property name this map handles.
            names.PropertyNames.Add("WorksheetStyles");
            // Both namespaces are skipped by name. The parent namespace and the style
            // sub-namespace are listed separately because each entry names one exact string.
            names.IgnoredNames.Add("com.grapecity.documents.excel");
            names.IgnoredNames.Add("com.grapecity.documents.excel.style");
        }

        public override void Write(Stream stream)
        {
            // Disposing the JsonTextReader also closes the StreamReader and the stream passed in,
            // because CloseInput defaults to true. Callers cannot use the stream after this method
            // returns.
            using (JsonTextReader reader = new JsonTextReader(new StreamReader(stream)))
            {
                // With None, date-like JSON strings stay as strings instead of becoming DateTime
                // values, so style text comes back exactly as it was stored.
                reader.DateParseHandling = Newtonsoft.Json.DateParseHandling.None;
                // The whole stream is parsed into a new StyleSheetData that replaces the current
                // StyleSheet. Values the reader does not recognise go to the UnknownValueHandler
                // instead of being silently dropped.
                this.StyleSheet = StyleJsonReader.ReadStyleSheet(reader, new UnknownValueHandler());
            }
        }

        public override void Read(Stream stream)
        {
            // Disposing the JsonTextWriter flushes buffered JSON and closes the StreamWriter and
            // the stream, because CloseOutput defaults to true. Without the using block, the end
            // of the output could stay in the buffer.
            using (JsonTextWriter writer = new JsonTextWriter(new StreamWriter(stream)))
            {
                // This writes whatever StyleSheet holds at call time, so it must be assigned
                // first.
                StyleJsonConverter.WriteStyleSheet(writer, this.StyleSheet);
            }
        }

        protected override void ConfigureSteps(MetadataBuilder metadata)
        {
            // The base steps go into Definitions first, so the type registration rule always comes
            // after them in the list.
            base.ConfigureSteps(metadata);
            // A new rule instance is added on every call, so calling this twice on the same
            // metadata adds the rule twice.
            metadata.Definitions.Add(new TypeRegistrationRule());
        }

        /// <summary>
        /// Each entity type is registered together with the callback that configures its members.
        /// Every cached delegate is bound to DelegateCache.Instance, not to this map, so all maps
        /// share the same callbacks.
        /// </summary>
        protected override void ApplyConfiguration(ModelBuilder builder)
        {
            // Each callback is created on the first registration and stored in its DelegateCache
            // field, so later builds reuse the same delegate. The `??` leaves an already stored
            // delegate as it is. The same pattern runs through every AddEntity call below.
            builder.AddEntity<StyleSheetData>(DelegateCache.StyleSheetCallback ?? (DelegateCache.StyleSheetCallback = DelegateCache.Instance.BuildExpressions));
            builder.AddEntity<BorderSettings>(DelegateCache.FormatStringsCallback ?? (DelegateCache.FormatStringsCallback = DelegateCache.Instance.MapStyleFlags));
            // This adds an entry taken from the registry itself, so it depends on the
            // registrations made above it. Keep it after the first two AddEntity calls.
            builder.Registry.EntitySet.Add(builder.Registry.Entities[1].Properties[1].Target.Converter.Composite);
            builder.AddEntity<SeriesItem>(DelegateCache.FontsCallback ?? (DelegateCache.FontsCallback = DelegateCache.Instance.MapFontInfo));
            builder.AddEntity<SeriesDefinition>(DelegateCache.NumberFormatsCallback ?? (DelegateCache.NumberFormatsCallback = DelegateCache.Instance.MapPivotTableStyle));
            builder.AddEntity<ChartDefinition>(DelegateCache.TableStylesCallback ?? (DelegateCache.TableStylesCallback = DelegateCache.Instance.MapTableStyleSet));
            builder.AddEntity<StyleLists>(DelegateCache.DxfsCallback ?? (DelegateCache.DxfsCallback = DelegateCache.Instance.MapStyleSheet));
            builder.AddEntity<Dimension>(DelegateCache.GradientFillsCallback ?? (DelegateCache.GradientFillsCallback = DelegateCache.Instance.MapProtectionStyle));
            builder.AddEntity<ChartAxisOptions>(DelegateCache.PivotStylesCallback ?? (DelegateCache.PivotStylesCallback = DelegateCache.Instance.MapCellAlignment));
            builder.AddEntity<StyleOptions3>(DelegateCache.CellXfsCallback ?? (DelegateCache.CellXfsCallback = DelegateCache.Instance.MapCellStyleMembers));
            builder.AddEntity<GridMetrics>(DelegateCache.BordersCallback ?? (DelegateCache.BordersCallback = DelegateCache.Instance.MapBorderSpacingMembers));
            builder.AddEntity<ValueKey>(DelegateCache.CellStyleXfsCallback ?? (DelegateCache.CellStyleXfsCallback = DelegateCache.Instance.MapShadingMembers));
            builder.AddEntity<GridSettings>(DelegateCache.FontSchemesCallback ?? (DelegateCache.FontSchemesCallback = DelegateCache.Instance.MapMarginMembers));
            builder.AddEntity<ParagraphSettings>(DelegateCache.FontFamiliesCallback ?? (DelegateCache.FontFamiliesCallback = DelegateCache.Instance.MapFontMembers));
            builder.AddEntity<ChartSettings>(DelegateCache.ColorGroupsCallback ?? (DelegateCache.ColorGroupsCallback = DelegateCache.Instance.MapChartMembers));
            builder.AddEntity<DataPoint>(DelegateCache.ColorItemsCallback ?? (DelegateCache.ColorItemsCallback = DelegateCache.Instance.MapDataLabelMembers));
            builder.AddEntity<StyleSheet>(DelegateCache.ExtListsCallback ?? (DelegateCache.ExtListsCallback = DelegateCache.Instance.DefineStyleExtensions));
            builder.AddEntity<StyleGroup>(DelegateCache.NumberFormatItemsCallback ?? (DelegateCache.NumberFormatItemsCallback = DelegateCache.Instance.DefineSlicerStyleNode));
            builder.AddEntity<StyleEntry>(DelegateCache.SlicerStylesCallback ?? (DelegateCache.SlicerStylesCallback = DelegateCache.Instance.DefineSlicerStyleElement));
            builder.AddEntity<StyleAttributeGroup>(DelegateCache.TableStyleCallback ?? (DelegateCache.TableStyleCallback = DelegateCache.Instance.DefineTimelineStyleNode));
            builder.AddEntity<StyleAttribute>(DelegateCache.TableStyleElementsCallback ?? (DelegateCache.TableStyleElementsCallback = DelegateCache.Instance.DefineTimelineStyleElement));
            // The shared style types are registered after the map's own entities.
            // WorksheetStylesPart then adds its mappings last, so it can rely on every type above
            // already being present.
            RegisterStyleTypes(builder);
            WorksheetStylesPart.RegisterMappings(builder);
        }

        /// <summary>
        /// This is public and static so other maps can register the same style types without an
        /// instance of this class. Because the callbacks are cached, repeated calls reuse the same
        /// delegates.
        /// </summary>
        public static void RegisterStyleTypes(ModelBuilder builder)
        {
            builder.AddEntity<EmptyOptions>(DelegateCache.PivotStyleCallback ?? (DelegateCache.PivotStyleCallback = DelegateCache.Instance.DefineEmptyStyleSchema));
            builder.AddEntity<ValueEntry>(DelegateCache.ProtectionCallback ?? (DelegateCache.ProtectionCallback = DelegateCache.Instance.DefineItemTextValue));
            builder.AddEntity<NameHolder>(DelegateCache.AlignmentCallback ?? (DelegateCache.AlignmentCallback = DelegateCache.Instance.DefineExternalTypeReference));
            builder.AddEntity<Styles.ChartOptions>(DelegateCache.ColorDefinitionsCallback ?? (DelegateCache.ColorDefinitionsCallback = DelegateCache.Instance.DefineButtonControl));
            builder.AddEntity<CellFormat>(DelegateCache.RunPropertiesCallback ?? (DelegateCache.RunPropertiesCallback = DelegateCache.Instance.DefineListBoxControl));
            builder.AddEntity<ConditionalRule>(DelegateCache.ThemeCallback ?? (DelegateCache.ThemeCallback = DelegateCache.Instance.DefineCheckBoxControl));
            builder.AddEntity<StyleSettings>(DelegateCache.CellStyleFormatsCallback ?? (DelegateCache.CellStyleFormatsCallback = DelegateCache.Instance.ConfigureListStyle));
            builder.AddEntity<LabelInfo>(DelegateCache.ThemeColorItemsCallback ?? (DelegateCache.ThemeColorItemsCallback = DelegateCache.Instance.ConfigureTypeName));
            builder.AddEntity<AxisOptions>(DelegateCache.ThemeFontsCallback ?? (DelegateCache.ThemeFontsCallback = DelegateCache.Instance.ConfigureDropDownStyle));
            builder.AddEntity<NameHolder2>(DelegateCache.ThemeFontSchemesCallback ?? (DelegateCache.ThemeFontSchemesCallback = DelegateCache.Instance.ConfigureNamedStyle));
            builder.AddEntity<DocumentProperties2>(DelegateCache.ThemeFormatsCallback ?? (DelegateCache.ThemeFormatsCallback = DelegateCache.Instance.ConfigureHyperlinkStyle));
            builder.AddEntity<StyleOverrides>(DelegateCache.ThemeFontItemsCallback ?? (DelegateCache.ThemeFontItemsCallback = DelegateCache.Instance.ConfigureFlowLayoutStyle));
            builder.AddEntity<LegendEntry>(DelegateCache.DefinedNamesCallback ?? (DelegateCache.DefinedNamesCallback = DelegateCache.Instance.ConfigureElementStyle));
            builder.AddEntity<CaptionHolder>(DelegateCache.HyperlinksCallback ?? (DelegateCache.HyperlinksCallback = DelegateCache.Instance.ConfigureBaseNamedStyle));
            builder.AddEntity<LevelledText>(DelegateCache.CommentsCallback ?? (DelegateCache.CommentsCallback = DelegateCache.Instance.MapDefaultStyle));
            builder.AddEntity<KeyPair>(DelegateCache.PrintSettingsCallback ?? (DelegateCache.PrintSettingsCallback = DelegateCache.Instance.MapNamedStyle));
            builder.AddEntity<ColumnSpec>(DelegateCache.ColorSchemeCallback ?? (DelegateCache.ColorSchemeCallback = DelegateCache.Instance.RegisterPropertyMappings));
            builder.AddEntity<PointPair>(DelegateCache.ThemeEffectsCallback ?? (DelegateCache.ThemeEffectsCallback = DelegateCache.Instance.MapImageSizeMembers));
            builder.AddEntity<CellStyleData>(DelegateCache.CalcChainCallback ?? (DelegateCache.CalcChainCallback = DelegateCache.Instance.MapButtonStyleMembers));
            builder.AddEntity<ExtendedStyle>(DelegateCache.SheetsCallback ?? (DelegateCache.SheetsCallback = DelegateCache.Instance.MapInputValidationMembers));
            builder.AddEntity<StyleFlags>(DelegateCache.RelationshipsCallback ?? (DelegateCache.RelationshipsCallback = DelegateCache.Instance.MapPatternRuleMembers));
            builder.AddEntity<StyleRule>(DelegateCache.CustomPropertiesCallback ?? (DelegateCache.CustomPropertiesCallback = DelegateCache.Instance.MapDecorationStyleMembers));
            builder.AddEntity<RangeEntry>(DelegateCache.ContentTypesCallback ?? (DelegateCache.ContentTypesCallback = DelegateCache.Instance.MapIconStyleMembers));
            builder.AddEntity<StyleKey>(DelegateCache.DocumentPropertiesCallback ?? (DelegateCache.DocumentPropertiesCallback = DelegateCache.Instance.MapLineStyleMembers));
            builder.AddEntity<StyleEntry2>(DelegateCache.WorkbookViewsCallback ?? (DelegateCache.WorkbookViewsCallback = DelegateCache.Instance.MapFormControlMembers));
            builder.AddEntity<CellStyleData2>(DelegateCache.ColorItemCallback ?? (DelegateCache.ColorItemCallback = DelegateCache.Instance.RegisterProperties));
            builder.AddEntity<NestedStyleItem>(DelegateCache.DxfFontsCallback ?? (DelegateCache.DxfFontsCallback = DelegateCache.Instance.ConfigureStyleProperties));
            builder.AddEntity<StyleItem>(DelegateCache.DxfFillsCallback ?? (DelegateCache.DxfFillsCallback = DelegateCache.Instance.ConfigureListItem));
            builder.AddEntity<StyleDefinition>(DelegateCache.CustomSheetViewsCallback ?? (DelegateCache.CustomSheetViewsCallback = DelegateCache.Instance.ConfigureColumnProperties));
            builder.AddEntity<StyleSection>(DelegateCache.CellAlignmentsCallback ?? (DelegateCache.CellAlignmentsCallback = DelegateCache.Instance.ConfigureColorSchemeProperties));
            builder.AddEntity<StyleOptions>(DelegateCache.CellProtectionsCallback ?? (DelegateCache.CellProtectionsCallback = DelegateCache.Instance.ConfigureLayoutProperties));
            builder.AddEntity<Triplet>(DelegateCache.FontFormatsCallback ?? (DelegateCache.FontFormatsCallback = DelegateCache.Instance.ConfigureTimeProperties));
            builder.AddEntity<CellDetail>(DelegateCache.SlicerCachesCallback ?? (DelegateCache.SlicerCachesCallback = DelegateCache.Instance.ConfigureOptionProperties));
            builder.AddEntity<MarginSize>(DelegateCache.ExtensionListItemsCallback ?? (DelegateCache.ExtensionListItemsCallback = DelegateCache.Instance.ConfigureOffsetProperties));
            builder.AddEntity<CombinedStyle>(DelegateCache.ConnectionsCallback ?? (DelegateCache.ConnectionsCallback = DelegateCache.Instance.MapButtonProperties));
            builder.AddEntity<ShapeData>(DelegateCache.TimelineStylesCallback ?? (DelegateCache.TimelineStylesCallback = DelegateCache.Instance.MapSheetProperties));
            builder.AddEntity<CellPadding>(DelegateCache.ExternalLinksCallback ?? (DelegateCache.ExternalLinksCallback = DelegateCache.Instance.MapRowColumnSizeProperties));
            builder.AddEntity<CellAppearance>(DelegateCache.ExternalBooksCallback ?? (DelegateCache.ExternalBooksCallback = DelegateCache.Instance.MapCellSpanProperties));
            builder.AddEntity<Insets>(DelegateCache.WebExtensionsCallback ?? (DelegateCache.WebExtensionsCallback = DelegateCache.Instance.MapSpanOffsetProperties));
            builder.AddEntity<ListGroup>(DelegateCache.PivotCachesCallback ?? (DelegateCache.PivotCachesCallback = DelegateCache.Instance.MapSheetSettings));
            builder.AddEntity<Thickness>(DelegateCache.PivotTableStylesCallback ?? (DelegateCache.PivotTableStylesCallback = DelegateCache.Instance.MapCellRangeSettings));
            builder.AddEntity<StyleRuleSet>(DelegateCache.ChartStylesCallback ?? (DelegateCache.ChartStylesCallback = DelegateCache.Instance.MapDataManagerSettings));
            builder.AddEntity<StyleRule2>(DelegateCache.ChartColorStylesCallback ?? (DelegateCache.ChartColorStylesCallback = DelegateCache.Instance.MapColumnDefinitionSettings));
            builder.AddEntity<LabelItem>(DelegateCache.SlicersCallback ?? (DelegateCache.SlicersCallback = DelegateCache.Instance.MapDefaultTypeSettings));
            builder.AddEntity<KeyFlag>(DelegateCache.SlicerCacheTablesCallback ?? (DelegateCache.SlicerCacheTablesCallback = DelegateCache.Instance.MapDateTypeSettings));
            builder.AddEntity<CodeItem>(DelegateCache.TableColumnsCallback ?? (DelegateCache.TableColumnsCallback = DelegateCache.Instance.MapCodeItemSettings));
            builder.AddEntity<TitleItem>(DelegateCache.TableColumnFormulasCallback ?? (DelegateCache.TableColumnFormulasCallback = DelegateCache.Instance.MapTitleItemSettings));
            builder.AddEntity<DescriptionItem>(DelegateCache.TableStyleInfosCallback ?? (DelegateCache.TableStyleInfosCallback = DelegateCache.Instance.MapDescriptionItemSettings));
            builder.AddEntity<IdentifierItem>(DelegateCache.TableAutoFiltersCallback ?? (DelegateCache.TableAutoFiltersCallback = DelegateCache.Instance.MapIdentifierItemSettings));
            builder.AddEntity<StyleDefinition3>(DelegateCache.FilterColumnsCallback ?? (DelegateCache.FilterColumnsCallback = DelegateCache.Instance.MapGanttChartSettings));
            builder.AddEntity<ChartStyle>(DelegateCache.SortStatesCallback ?? (DelegateCache.SortStatesCallback = DelegateCache.Instance.MapTierHeaderSettings));
            builder.AddEntity<ShapeFormat>(DelegateCache.ThemeFontSchemeItemsCallback ?? (DelegateCache.ThemeFontSchemeItemsCallback = DelegateCache.Instance.MapUploadSettings));
            builder.AddEntity<IndexedRef>(DelegateCache.ThemeFontItemCallback ?? (DelegateCache.ThemeFontItemCallback = DelegateCache.Instance.MapTextStyleSettings));
        }
    }
}
