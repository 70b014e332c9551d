/*
 * Converts a style sheet between JSON streams and an in-memory StyleSheetData, and registers the
 * entity mappings a ModelBuilder needs for the style types. Write parses JSON from a stream into
 * the StyleSheet property, and Read serializes whatever StyleSheet currently holds back out as
 * JSON. That property is the only state the two methods share: Read emits either what Write last
 * parsed or what a caller assigned. The builder hooks add entries to a NameCollector and append a
 * rule after the base metadata steps. Each type is registered with a delegate created once and
 * kept in a static DelegateCache field.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using Newtonsoft.Json;
    using GrapeCity.Documents.Excel.AutoIo.Styles;
    using System.IO;

    internal partial class StyleSerializationMap : SourceGenerator
    {
        /// <summary>
        /// Backing store for StyleSheet. It stays null until a caller assigns it or Write completes
        /// a parse.
        /// </summary>
        private StyleSheetData styleSheet;

        /// <summary>
        /// Plain get and set with no checks. Assigning here replaces whatever Write parsed, and
        /// Read emits the new value.
        /// </summary>
        public StyleSheetData StyleSheet
        {
            get => 
                this.styleSheet;
            set => 
                this.styleSheet = value;
        }

        /// <summary>
        /// A constant, so every instance reports the same folder regardless of its StyleSheet
        /// contents.
        /// </summary>
        public override string FolderName =>
            "Styles";

        /// <summary>
        /// Only adds to the collector's lists and reads no instance state, so the result is the
        /// same for every instance.
        /// </summary>
        protected override void ConfigureBuilder(NameCollector names)
        {
            // Registers "WorksheetStyles" among the property names, while the two package-style
            // names below go into the ignored list instead.
            names.PropertyNames.Add("WorksheetStyles");
            names.IgnoredNames.Add("com.grapecity.documents.excel");
            names.IgnoredNames.Add("com.grapecity.documents.excel.style");
        }

        /// <summary>
        /// Fills StyleSheet from JSON in the stream. The stream is consumed here and is not written
        /// to.
        /// </summary>
        public override void Write(Stream stream)
        {
            // Disposing the JsonTextReader also closes the StreamReader and the caller's stream
            // under Newtonsoft's default CloseInput, so the stream cannot be reused after this
            // call.
            using (JsonTextReader reader = new JsonTextReader(new StreamReader(stream)))
            {
                // With None, strings that look like dates are not converted to DateTime. They
                // reach ReadStyleSheet as the exact text found in the JSON.
                reader.DateParseHandling = Newtonsoft.Json.DateParseHandling.None;
                // A fresh handler is created per call, so nothing carries over between reads. If
                // ReadStyleSheet throws, the assignment never runs and StyleSheet keeps its
                // previous value.
                this.StyleSheet = StyleJsonReader.ReadStyleSheet(reader, new UnknownValueHandler());
            }
        }

        /// <summary>
        /// Serializes the current StyleSheet into the stream. Nothing is read from the stream here.
        /// </summary>
        public override void Read(Stream stream)
        {
            // The StreamWriter uses .NET's default UTF-8 encoding without a byte-order mark.
            // Output is flushed when the JsonTextWriter is disposed, which with the default
            // CloseOutput also closes the caller's stream. Only after the using block ends is the
            // stream guaranteed to hold the JSON.
            using (JsonTextWriter writer = new JsonTextWriter(new StreamWriter(stream)))
            {
                // Emits whatever StyleSheet holds at this moment, with no copy taken first.
                StyleJsonConverter.WriteStyleSheet(writer, this.StyleSheet);
            }
        }

        /// <summary>
        /// Extends the base metadata setup rather than replacing it.
        /// </summary>
        protected override void ConfigureSteps(MetadataBuilder metadata)
        {
            // The base runs first, so the rule added below comes after any definitions the base
            // step put into the list.
            base.ConfigureSteps(metadata);
            // A new rule instance is added on every call, so calling this twice on one builder
            // adds it twice.
            metadata.Definitions.Add(new TypeRegistrationRule());
        }

        /// <summary>
        /// Entity order here matters, because the line after the second AddEntity reads the
        /// registry by index. Registration starts with this class's own types, then the shared
        /// style types, then the worksheet part's mappings.
        /// </summary>
        protected override void ApplyConfiguration(ModelBuilder builder)
        {
            // The "cache ?? (cache = method)" form turns the method group into a delegate on first
            // use and stores it in a static field. Later calls pass that same stored delegate
            // instead of allocating a new one.
            builder.AddEntity<StyleSheetData>(DelegateCache.BuildExpressionsCallback ?? (DelegateCache.BuildExpressionsCallback = DelegateCache.Instance.BuildExpressions));
            builder.AddEntity<BorderSettings>(DelegateCache.MapStyleFlagsCallback ?? (DelegateCache.MapStyleFlagsCallback = DelegateCache.Instance.MapStyleFlags));
            // Reads the entity at index 1 and its property at index 1, then adds that converter's
            // Composite to EntitySet. If the registry held nothing before the two AddEntity calls
            // above, index 1 is the BorderSettings entry. Reordering or inserting registrations
            // before this line changes which entry is read.
            builder.Registry.EntitySet.Add(builder.Registry.Entities[1].Properties[1].Target.Converter.Composite);
            // Registrations from here on follow the index lookup, so they cannot shift the entry
            // it already took.
            builder.AddEntity<SeriesItem>(DelegateCache.MapFontInfoCallback ?? (DelegateCache.MapFontInfoCallback = DelegateCache.Instance.MapFontInfo));
            builder.AddEntity<SeriesDefinition>(DelegateCache.MapPivotTableStyleCallback ?? (DelegateCache.MapPivotTableStyleCallback = DelegateCache.Instance.MapPivotTableStyle));
            builder.AddEntity<ChartDefinition>(DelegateCache.MapTableStyleSetCallback ?? (DelegateCache.MapTableStyleSetCallback = DelegateCache.Instance.MapTableStyleSet));
            builder.AddEntity<StyleLists>(DelegateCache.MapStyleSheetCallback ?? (DelegateCache.MapStyleSheetCallback = DelegateCache.Instance.MapStyleSheet));
            builder.AddEntity<Dimension>(DelegateCache.MapProtectionStyleCallback ?? (DelegateCache.MapProtectionStyleCallback = DelegateCache.Instance.MapProtectionStyle));
            builder.AddEntity<ChartAxisOptions>(DelegateCache.MapCellAlignmentCallback ?? (DelegateCache.MapCellAlignmentCallback = DelegateCache.Instance.MapCellAlignment));
            builder.AddEntity<StyleOptions3>(DelegateCache.MapCellStyleMembersCallback ?? (DelegateCache.MapCellStyleMembersCallback = DelegateCache.Instance.MapCellStyleMembers));
            builder.AddEntity<GridMetrics>(DelegateCache.MapBorderSpacingMembersCallback ?? (DelegateCache.MapBorderSpacingMembersCallback = DelegateCache.Instance.MapBorderSpacingMembers));
            builder.AddEntity<ValueKey>(DelegateCache.MapShadingMembersCallback ?? (DelegateCache.MapShadingMembersCallback = DelegateCache.Instance.MapShadingMembers));
            builder.AddEntity<GridSettings>(DelegateCache.MapMarginMembersCallback ?? (DelegateCache.MapMarginMembersCallback = DelegateCache.Instance.MapMarginMembers));
            builder.AddEntity<ParagraphSettings>(DelegateCache.MapFontMembersCallback ?? (DelegateCache.MapFontMembersCallback = DelegateCache.Instance.MapFontMembers));
            builder.AddEntity<ChartSettings>(DelegateCache.MapChartMembersCallback ?? (DelegateCache.MapChartMembersCallback = DelegateCache.Instance.MapChartMembers));
            builder.AddEntity<DataPoint>(DelegateCache.MapDataLabelMembersCallback ?? (DelegateCache.MapDataLabelMembersCallback = DelegateCache.Instance.MapDataLabelMembers));
            builder.AddEntity<StyleSheet>(DelegateCache.DefineStyleExtensionsCallback ?? (DelegateCache.DefineStyleExtensionsCallback = DelegateCache.Instance.DefineStyleExtensions));
            builder.AddEntity<StyleGroup>(DelegateCache.DefineSlicerStyleNodeCallback ?? (DelegateCache.DefineSlicerStyleNodeCallback = DelegateCache.Instance.DefineSlicerStyleNode));
            builder.AddEntity<StyleEntry>(DelegateCache.DefineSlicerStyleElementCallback ?? (DelegateCache.DefineSlicerStyleElementCallback = DelegateCache.Instance.DefineSlicerStyleElement));
            builder.AddEntity<StyleAttributeGroup>(DelegateCache.DefineTimelineStyleNodeCallback ?? (DelegateCache.DefineTimelineStyleNodeCallback = DelegateCache.Instance.DefineTimelineStyleNode));
            builder.AddEntity<StyleAttribute>(DelegateCache.DefineTimelineStyleElementCallback ?? (DelegateCache.DefineTimelineStyleElementCallback = DelegateCache.Instance.DefineTimelineStyleElement));
            // Runs after the index lookup, so the many types it adds do not affect Entities[1] at
            // the point it was read.
            RegisterStyleTypes(builder);
            // Worksheet-level mappings are registered last, after every style type from this
            // class.
            WorksheetStylesPart.RegisterMappings(builder);
        }

        /// <summary>
        /// Static and using only the given builder and the static DelegateCache fields, so another
        /// builder can call it without an instance of this class. The cached delegates are shared
        /// by every caller in the process. Two threads making the first call at once may each
        /// create a delegate, and either one ends up stored.
        /// </summary>
        public static void RegisterStyleTypes(ModelBuilder builder)
        {
            // The first call anywhere in the process creates and stores each delegate, and every
            // later call reuses it.
            builder.AddEntity<EmptyOptions>(DelegateCache.DefineEmptyStyleSchemaCallback ?? (DelegateCache.DefineEmptyStyleSchemaCallback = DelegateCache.Instance.DefineEmptyStyleSchema));
            builder.AddEntity<ValueEntry>(DelegateCache.DefineItemTextValueCallback ?? (DelegateCache.DefineItemTextValueCallback = DelegateCache.Instance.DefineItemTextValue));
            builder.AddEntity<NameHolder>(DelegateCache.DefineExternalTypeReferenceCallback ?? (DelegateCache.DefineExternalTypeReferenceCallback = DelegateCache.Instance.DefineExternalTypeReference));
            builder.AddEntity<Styles.ChartOptions>(DelegateCache.DefineButtonControlCallback ?? (DelegateCache.DefineButtonControlCallback = DelegateCache.Instance.DefineButtonControl));
            builder.AddEntity<CellFormat>(DelegateCache.DefineListBoxControlCallback ?? (DelegateCache.DefineListBoxControlCallback = DelegateCache.Instance.DefineListBoxControl));
            builder.AddEntity<ConditionalRule>(DelegateCache.DefineCheckBoxControlCallback ?? (DelegateCache.DefineCheckBoxControlCallback = DelegateCache.Instance.DefineCheckBoxControl));
            builder.AddEntity<StyleSettings>(DelegateCache.ConfigureListStyleCallback ?? (DelegateCache.ConfigureListStyleCallback = DelegateCache.Instance.ConfigureListStyle));
            builder.AddEntity<LabelInfo>(DelegateCache.ConfigureTypeNameCallback ?? (DelegateCache.ConfigureTypeNameCallback = DelegateCache.Instance.ConfigureTypeName));
            builder.AddEntity<AxisOptions>(DelegateCache.ConfigureDropDownStyleCallback ?? (DelegateCache.ConfigureDropDownStyleCallback = DelegateCache.Instance.ConfigureDropDownStyle));
            builder.AddEntity<NameHolder2>(DelegateCache.ConfigureNamedStyleCallback ?? (DelegateCache.ConfigureNamedStyleCallback = DelegateCache.Instance.ConfigureNamedStyle));
            builder.AddEntity<DocumentProperties2>(DelegateCache.ConfigureHyperlinkStyleCallback ?? (DelegateCache.ConfigureHyperlinkStyleCallback = DelegateCache.Instance.ConfigureHyperlinkStyle));
            builder.AddEntity<StyleOverrides>(DelegateCache.ConfigureFlowLayoutStyleCallback ?? (DelegateCache.ConfigureFlowLayoutStyleCallback = DelegateCache.Instance.ConfigureFlowLayoutStyle));
            builder.AddEntity<LegendEntry>(DelegateCache.ConfigureElementStyleCallback ?? (DelegateCache.ConfigureElementStyleCallback = DelegateCache.Instance.ConfigureElementStyle));
            builder.AddEntity<CaptionHolder>(DelegateCache.ConfigureBaseNamedStyleCallback ?? (DelegateCache.ConfigureBaseNamedStyleCallback = DelegateCache.Instance.ConfigureBaseNamedStyle));
            builder.AddEntity<LevelledText>(DelegateCache.MapDefaultStyleCallback ?? (DelegateCache.MapDefaultStyleCallback = DelegateCache.Instance.MapDefaultStyle));
            builder.AddEntity<KeyPair>(DelegateCache.MapNamedStyleCallback ?? (DelegateCache.MapNamedStyleCallback = DelegateCache.Instance.MapNamedStyle));
            // The entity type and the delegate are paired only by their position in each call, so
            // moving or editing a line changes which delegate configures which type.
            builder.AddEntity<ColumnSpec>(DelegateCache.RegisterPropertyMappingsCallback ?? (DelegateCache.RegisterPropertyMappingsCallback = DelegateCache.Instance.RegisterPropertyMappings));
            builder.AddEntity<PointPair>(DelegateCache.MapImageSizeMembersCallback ?? (DelegateCache.MapImageSizeMembersCallback = DelegateCache.Instance.MapImageSizeMembers));
            builder.AddEntity<CellStyleData>(DelegateCache.MapButtonStyleMembersCallback ?? (DelegateCache.MapButtonStyleMembersCallback = DelegateCache.Instance.MapButtonStyleMembers));
            builder.AddEntity<ExtendedStyle>(DelegateCache.MapInputValidationMembersCallback ?? (DelegateCache.MapInputValidationMembersCallback = DelegateCache.Instance.MapInputValidationMembers));
            builder.AddEntity<StyleFlags>(DelegateCache.MapPatternRuleMembersCallback ?? (DelegateCache.MapPatternRuleMembersCallback = DelegateCache.Instance.MapPatternRuleMembers));
            builder.AddEntity<StyleRule>(DelegateCache.MapDecorationStyleMembersCallback ?? (DelegateCache.MapDecorationStyleMembersCallback = DelegateCache.Instance.MapDecorationStyleMembers));
            builder.AddEntity<RangeEntry>(DelegateCache.MapIconStyleMembersCallback ?? (DelegateCache.MapIconStyleMembersCallback = DelegateCache.Instance.MapIconStyleMembers));
            builder.AddEntity<StyleKey>(DelegateCache.MapLineStyleMembersCallback ?? (DelegateCache.MapLineStyleMembersCallback = DelegateCache.Instance.MapLineStyleMembers));
            builder.AddEntity<StyleEntry2>(DelegateCache.MapFormControlMembersCallback ?? (DelegateCache.MapFormControlMembersCallback = DelegateCache.Instance.MapFormControlMembers));
            builder.AddEntity<CellStyleData2>(DelegateCache.RegisterPropertiesCallback ?? (DelegateCache.RegisterPropertiesCallback = DelegateCache.Instance.RegisterProperties));
            builder.AddEntity<NestedStyleItem>(DelegateCache.ConfigureStylePropertiesCallback ?? (DelegateCache.ConfigureStylePropertiesCallback = DelegateCache.Instance.ConfigureStyleProperties));
            builder.AddEntity<StyleItem>(DelegateCache.ConfigureListItemCallback ?? (DelegateCache.ConfigureListItemCallback = DelegateCache.Instance.ConfigureListItem));
            builder.AddEntity<StyleDefinition>(DelegateCache.ConfigureColumnPropertiesCallback ?? (DelegateCache.ConfigureColumnPropertiesCallback = DelegateCache.Instance.ConfigureColumnProperties));
            builder.AddEntity<StyleSection>(DelegateCache.ConfigureColorSchemePropertiesCallback ?? (DelegateCache.ConfigureColorSchemePropertiesCallback = DelegateCache.Instance.ConfigureColorSchemeProperties));
            builder.AddEntity<StyleOptions>(DelegateCache.ConfigureLayoutPropertiesCallback ?? (DelegateCache.ConfigureLayoutPropertiesCallback = DelegateCache.Instance.ConfigureLayoutProperties));
            builder.AddEntity<Triplet>(DelegateCache.ConfigureTimePropertiesCallback ?? (DelegateCache.ConfigureTimePropertiesCallback = DelegateCache.Instance.ConfigureTimeProperties));
            builder.AddEntity<CellDetail>(DelegateCache.ConfigureOptionPropertiesCallback ?? (DelegateCache.ConfigureOptionPropertiesCallback = DelegateCache.Instance.ConfigureOptionProperties));
            builder.AddEntity<MarginSize>(DelegateCache.ConfigureOffsetPropertiesCallback ?? (DelegateCache.ConfigureOffsetPropertiesCallback = DelegateCache.Instance.ConfigureOffsetProperties));
            builder.AddEntity<CombinedStyle>(DelegateCache.MapButtonPropertiesCallback ?? (DelegateCache.MapButtonPropertiesCallback = DelegateCache.Instance.MapButtonProperties));
            builder.AddEntity<ShapeData>(DelegateCache.MapSheetPropertiesCallback ?? (DelegateCache.MapSheetPropertiesCallback = DelegateCache.Instance.MapSheetProperties));
            builder.AddEntity<CellPadding>(DelegateCache.MapRowColumnSizePropertiesCallback ?? (DelegateCache.MapRowColumnSizePropertiesCallback = DelegateCache.Instance.MapRowColumnSizeProperties));
            builder.AddEntity<CellAppearance>(DelegateCache.MapCellSpanPropertiesCallback ?? (DelegateCache.MapCellSpanPropertiesCallback = DelegateCache.Instance.MapCellSpanProperties));
            builder.AddEntity<Insets>(DelegateCache.MapSpanOffsetPropertiesCallback ?? (DelegateCache.MapSpanOffsetPropertiesCallback = DelegateCache.Instance.MapSpanOffsetProperties));
            builder.AddEntity<ListGroup>(DelegateCache.MapSheetSettingsCallback ?? (DelegateCache.MapSheetSettingsCallback = DelegateCache.Instance.MapSheetSettings));
            builder.AddEntity<Thickness>(DelegateCache.MapCellRangeSettingsCallback ?? (DelegateCache.MapCellRangeSettingsCallback = DelegateCache.Instance.MapCellRangeSettings));
            builder.AddEntity<StyleRuleSet>(DelegateCache.MapDataManagerSettingsCallback ?? (DelegateCache.MapDataManagerSettingsCallback = DelegateCache.Instance.MapDataManagerSettings));
            builder.AddEntity<StyleRule2>(DelegateCache.MapColumnDefinitionSettingsCallback ?? (DelegateCache.MapColumnDefinitionSettingsCallback = DelegateCache.Instance.MapColumnDefinitionSettings));
            builder.AddEntity<LabelItem>(DelegateCache.MapDefaultTypeSettingsCallback ?? (DelegateCache.MapDefaultTypeSettingsCallback = DelegateCache.Instance.MapDefaultTypeSettings));
            builder.AddEntity<KeyFlag>(DelegateCache.MapDateTypeSettingsCallback ?? (DelegateCache.MapDateTypeSettingsCallback = DelegateCache.Instance.MapDateTypeSettings));
            builder.AddEntity<CodeItem>(DelegateCache.MapCodeItemSettingsCallback ?? (DelegateCache.MapCodeItemSettingsCallback = DelegateCache.Instance.MapCodeItemSettings));
            builder.AddEntity<TitleItem>(DelegateCache.MapTitleItemSettingsCallback ?? (DelegateCache.MapTitleItemSettingsCallback = DelegateCache.Instance.MapTitleItemSettings));
            builder.AddEntity<DescriptionItem>(DelegateCache.MapDescriptionItemSettingsCallback ?? (DelegateCache.MapDescriptionItemSettingsCallback = DelegateCache.Instance.MapDescriptionItemSettings));
            builder.AddEntity<IdentifierItem>(DelegateCache.MapIdentifierItemSettingsCallback ?? (DelegateCache.MapIdentifierItemSettingsCallback = DelegateCache.Instance.MapIdentifierItemSettings));
            builder.AddEntity<StyleDefinition3>(DelegateCache.MapGanttChartSettingsCallback ?? (DelegateCache.MapGanttChartSettingsCallback = DelegateCache.Instance.MapGanttChartSettings));
            builder.AddEntity<ChartStyle>(DelegateCache.MapTierHeaderSettingsCallback ?? (DelegateCache.MapTierHeaderSettingsCallback = DelegateCache.Instance.MapTierHeaderSettings));
            builder.AddEntity<ShapeFormat>(DelegateCache.MapUploadSettingsCallback ?? (DelegateCache.MapUploadSettingsCallback = DelegateCache.Instance.MapUploadSettings));
            // The final registration. When this returns, ApplyConfiguration continues with
            // WorksheetStylesPart.RegisterMappings.
            builder.AddEntity<IndexedRef>(DelegateCache.MapTextStyleSettingsCallback ?? (DelegateCache.MapTextStyleSettingsCallback = DelegateCache.Instance.MapTextStyleSettings));
        }
    }
}
