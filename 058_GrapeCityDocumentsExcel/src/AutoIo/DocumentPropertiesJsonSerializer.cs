/*
 * Converts document properties between JSON streams and objects in memory, with the JsonType
 * chosen at construction deciding whether the JSON holds the combined set or only the app, core or
 * custom part. Write parses the stream with DocumentPropertiesLoader and stores what it reads in
 * Result, CoreProperties and CustomProperties. Read does the reverse, handing those same
 * properties to DocumentPropertiesSerializer to emit JSON. The three properties are the state
 * shared by both directions, so what one direction fills can be fed to the other on the same
 * instance. The override hooks and the static Map methods tell the base SourceGenerator pipeline
 * which JSON name each entity member uses.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    internal class DocumentPropertiesJsonSerializer : SourceGenerator
    {
        /// <summary>
        /// Fixed at construction, and both Write and Read switch on it. A value outside the four
        /// enum members makes either method do nothing beyond opening and disposing the JSON reader
        /// or writer.
        /// </summary>
        private readonly DocumentPropertiesJsonSerializer.JsonType jsonType;
        /// <summary>
        /// Write sets this only for All and DocPropsCustom, and any other call leaves it as it was,
        /// so an earlier value persists.
        /// </summary>
        private System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.DocumentProperties.DocumentPropertyItem> customProperties;
        /// <summary>
        /// Holds the app (extended) properties. Write sets it for All and DocPropsApp, and Read
        /// writes it out in those same two cases.
        /// </summary>
        private GrapeCity.Documents.Excel.AutoIo.DocumentProperties.DocumentPropertyBag result;
        /// <summary>
        /// Write sets this only for All and DocPropsCore, and any other call leaves it as it was,
        /// so an earlier value persists.
        /// </summary>
        private GrapeCity.Documents.Excel.AutoIo.DocumentProperties.CoreProperties coreProperties;
        public DocumentPropertiesJsonSerializer(DocumentPropertiesJsonSerializer.JsonType jsonType)
        {
            this.jsonType = jsonType;
        }
        public override string FolderName
        {
            get
            {
                return "DocumentProperties";
            }
        }
        public System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.DocumentProperties.DocumentPropertyItem> CustomProperties
        {
            get
            {
                return customProperties;
            }
            set
            {
                customProperties = value;
            }
        }
        public GrapeCity.Documents.Excel.AutoIo.DocumentProperties.DocumentPropertyBag Result
        {
            get
            {
                return result;
            }
            set
            {
                result = value;
            }
        }
        public GrapeCity.Documents.Excel.AutoIo.DocumentProperties.CoreProperties CoreProperties
        {
            get
            {
                return coreProperties;
            }
            set
            {
                coreProperties = value;
            }
        }
        protected override void ConfigureBuilder(NameCollector builder)
        {
            base.ConfigureBuilder(builder);
            // Runs after the base setup, so the base's ignored names are kept and this fixed
            // dotted name is appended to them.
            builder.IgnoredNames.Add("com.grapecity.documents.excel.io.json.autoio");
        }
        public override void Write(System.IO.Stream stream)
        {
            // Reading starts at the stream's current position. By default, disposing the
            // JsonTextReader also disposes the StreamReader, which closes the caller's stream.
            using (Newtonsoft.Json.JsonTextReader reader = new Newtonsoft.Json.JsonTextReader(new System.IO.StreamReader(stream)))
            {
                // Keeps date-like text as strings instead of letting Newtonsoft.Json turn it into
                // DateTime. The core mapping declares created, modified and lastPrinted as
                // strings, so the raw text passes through unchanged.
                reader.DateParseHandling = Newtonsoft.Json.DateParseHandling.None;
                switch (jsonType)
                {
                    case JsonType.All:
                        // One combined object is read and split three ways, so all three
                        // properties are overwritten with whatever the loader returned for each
                        // part. Each loader call gets its own new UnknownValueHandler.
                        DocumentProperties.DocumentPropertiesConverter properties = DocumentPropertiesLoader.ReadDocumentProperties(reader, new UnknownValueHandler());
                        this.Result = properties.ExtendedProperties;
                        this.CoreProperties = properties.CoreProperties;
                        this.CustomProperties = properties.CustomProperties;
                        break;
                    case JsonType.DocPropsApp:
                        // The partial cases set only their own property and leave the other two
                        // untouched.
                        this.Result = DocumentPropertiesLoader.ReadExtendedProperties(reader, new UnknownValueHandler());
                        break;
                    case JsonType.DocPropsCore:
                        this.CoreProperties = DocumentPropertiesLoader.ReadCoreProperties(reader, new UnknownValueHandler());
                        break;
                    case JsonType.DocPropsCustom:
                        this.CustomProperties = DocumentPropertiesLoader.ReadCustomPropertyList(reader, new UnknownValueHandler());
                        break;
                }
            }
        }
        public override void Read(System.IO.Stream stream)
        {
            // By default, disposing the JsonTextWriter flushes it and closes the StreamWriter and,
            // with it, the caller's stream, so the stream can't be written to after this call.
            using (Newtonsoft.Json.JsonTextWriter writer = new Newtonsoft.Json.JsonTextWriter(new System.IO.StreamWriter(stream)))
            {
                switch (jsonType)
                {
                    case JsonType.All:
                        // Wraps the three current property values in a new converter object, the
                        // same shape that Write's All case reads, so the combined JSON holds all
                        // three parts.
                        DocumentPropertiesSerializer.WriteDocumentProperties(writer, new DocumentProperties.DocumentPropertiesConverter
                        {
                            ExtendedProperties = this.Result,
                            CoreProperties = this.CoreProperties,
                            CustomProperties = this.CustomProperties
                        });
                        break;
                    case JsonType.DocPropsApp:
                        DocumentPropertiesSerializer.WriteAppProperties(writer, this.Result);
                        break;
                    case JsonType.DocPropsCore:
                        DocumentPropertiesSerializer.WriteCoreProperties(writer, this.CoreProperties);
                        break;
                    case JsonType.DocPropsCustom:
                        DocumentPropertiesSerializer.WriteCustomProperties(writer, this.CustomProperties);
                        break;
                }
            }
        }
        protected override void ConfigureSteps(MetadataBuilder builder)
        {
            base.ConfigureSteps(builder);
            // The two rules are appended after whatever the base registers, so they come later in
            // the definitions list.
            builder.Definitions.Add(new NestedFirstItemRule());
            builder.Definitions.Add(new TypeRegistrationRule());
        }
        protected override void ApplyConfiguration(ModelBuilder builder)
        {
            // Registers each entity type with the static method that maps its members. The
            // converter is the root of the All shape, and the other types cover the nested objects
            // that it and the partial shapes contain.
            builder.AddEntity<DocumentProperties.DocumentPropertiesConverter>(MapDocumentProperties);
            builder.AddEntity<DocumentProperties.CoreProperties>(MapCoreProperties);
            builder.AddEntity<DocumentProperties.DocumentPropertyBag>(MapAppProperties);
            builder.AddEntity<DocumentProperties.NumericValueSet>(MapHeadingPairsItem);
            builder.AddEntity<DocumentProperties.LabelEntry>(MapHeadingPairsValue);
            builder.AddEntity<DocumentProperties.NamedValueSet>(MapTitlesOfPartsItem);
            builder.AddEntity<DocumentProperties.DocumentPropertyItem>(MapCustomPropertyItem);
            builder.AddEntity<DocumentProperties.PropertyValue>(MapCustomPropertyValue);
        }
        /// <summary>
        /// The values 0 to 3 select the JSON shape, and All is the enum's default value.
        /// </summary>
        public enum JsonType : int
        {
            All = 0,
            DocPropsApp = 1,
            DocPropsCore = 2,
            DocPropsCustom = 3,
        }
        private static void MapDocumentProperties(MemberListBuilder<DocumentProperties.DocumentPropertiesConverter> builder)
        {
            // These three JSON names match the parts named by JsonType, so the combined object
            // nests the same shapes that the partial cases read and write alone. Custom items form
            // a list, while core and app are single optional objects.
            builder.Many<DocumentProperties.DocumentPropertyItem>(e => e.CustomProperties).Name("docPropsCustom");
            builder.Optional<DocumentProperties.CoreProperties>(e => e.CoreProperties).Name("docPropsCore");
            builder.Optional<DocumentProperties.DocumentPropertyBag>(e => e.ExtendedProperties).Name("docPropsApp");
        }
        private static void MapCoreProperties(MemberListBuilder<DocumentProperties.CoreProperties> builder)
        {
            // Registers the type through RuleExtensions before naming the entity and listing its
            // members.
            RuleExtensions.RegisterTypes<DocumentProperties.CoreProperties>(builder);
            builder.Named("CT_CoreDocumentProperties");
            // Every core member is a string, including the date members, which fits the reader
            // leaving dates unparsed.
            builder.Required<string>(e => e.Title).Name("title");
            builder.Required<string>(e => e.Subject).Name("subject");
            builder.Required<string>(e => e.Author).Name("creator");
            builder.Required<string>(e => e.Keywords).Name("keywords");
            builder.Required<string>(e => e.Comments).Name("description");
            builder.Required<string>(e => e.LastSavedBy).Name("lastModifiedBy");
            builder.Required<string>(e => e.RevisionNumber).Name("revision");
            builder.Required<string>(e => e.CreatedDate).Name("created");
            builder.Required<string>(e => e.LastSavedTime).Name("modified");
            builder.Required<string>(e => e.Category).Name("category");
            builder.Required<string>(e => e.ContentStatus).Name("contentStatus");
            builder.Required<string>(e => e.LastPrinted).Name("lastPrinted");
            builder.Required<string>(e => e.Language).Name("language");
            builder.Required<string>(e => e.DocumentVersion).Name("version");
        }
        private static void MapAppProperties(MemberListBuilder<DocumentProperties.DocumentPropertyBag> builder)
        {
            RuleExtensions.RegisterTypes<DocumentProperties.DocumentPropertyBag>(builder);
            builder.Named("CT_AppDocumentProperties");
            // Each member is bound to the JSON name beside it, and the member names and JSON names
            // differ: for example, Title is stored under AppVersion and Company under DocSecurity.
            // When changing a mapping, go by the JSON name string rather than the member name.
            builder.Required<string>(e => e.Title).Name("AppVersion");
            builder.Required<string>(e => e.Subject).Name("Application");
            builder.Required<string>(e => e.Author).Name("Bytes");
            builder.Required<string>(e => e.Keywords).Name("Characters");
            builder.Required<string>(e => e.Comments).Name("CharactersWithSpaces");
            builder.Required<string>(e => e.Category).Name("Company");
            builder.Required<string>(e => e.Manager).Name("DigSig");
            builder.Required<string>(e => e.Company).Name("DocSecurity");
            builder.Required<string>(e => e.Created).Name("HiddenSlides");
            builder.Required<string>(e => e.Modified).Name("HyperlinkBase");
            builder.Required<string>(e => e.LastModifiedBy).Name("HyperlinksChanged");
            builder.Required<string>(e => e.Revision).Name("Lines");
            builder.Required<string>(e => e.Application).Name("LinksUpToDate");
            builder.Required<string>(e => e.Version).Name("MMClips");
            builder.Required<string>(e => e.Template).Name("Manager");
            builder.Required<string>(e => e.Status).Name("Notes");
            builder.Required<string>(e => e.ContentType).Name("Pages");
            builder.Required<string>(e => e.Language).Name("Paragraphs");
            builder.Required<string>(e => e.Identifier).Name("ScaleCrop");
            builder.Required<string>(e => e.Description).Name("SharedDoc");
            builder.Required<string>(e => e.Source).Name("Slides");
            builder.Required<string>(e => e.Generator).Name("Template");
            builder.Required<string>(e => e.Rights).Name("TotalTime");
            builder.Required<string>(e => e.Locale).Name("Words");
            // The two nested sets are optional objects, whose members are listed by
            // MapHeadingPairsItem and MapTitlesOfPartsItem.
            builder.Optional<DocumentProperties.NumericValueSet>(e => e.Numeric).Name("HeadingPairs");
            builder.Optional<DocumentProperties.NamedValueSet>(e => e.Named).Name("TitlesOfParts");
        }
        private static void MapHeadingPairsItem(MemberListBuilder<DocumentProperties.NumericValueSet> builder)
        {
            // size is a nullable double, so a null value can be held as null rather than zero.
            // workbookInfoArray is a list of LabelEntry objects.
            builder.Required<double?>(e => e.Value).Name("size");
            builder.Required<string>(e => e.Format).Name("baseType");
            builder.Many<DocumentProperties.LabelEntry>(e => e.Items).Name("workbookInfoArray");
        }
        private static void MapHeadingPairsValue(MemberListBuilder<DocumentProperties.LabelEntry> builder)
        {
            // Text is stored under elementType and Key under value.
            builder.Required<string>(e => e.Text).Name("elementType");
            builder.Required<string>(e => e.Key).Name("value");
        }
        private static void MapTitlesOfPartsItem(MemberListBuilder<DocumentProperties.NamedValueSet> builder)
        {
            builder.Required<double?>(e => e.Amount).Name("size");
            builder.Required<string>(e => e.Format).Name("baseType");
            // RequiredMany marks the sheet names as a required collection of plain strings, unlike
            // the Many list of objects used for the heading pairs.
            builder.RequiredMany<string>(e => e.Names).Name("sheetsNameArray");
        }
        private static void MapCustomPropertyItem(MemberListBuilder<DocumentProperties.DocumentPropertyItem> builder)
        {
            // Name maps to fmtid, Value to pid and Label to name. The nested value object is
            // optional and is mapped by MapCustomPropertyValue.
            builder.Named("CT_CustomDocumentProperties");
            builder.Required<string>(e => e.Name).Name("fmtid");
            builder.Required<string>(e => e.Value).Name("pid");
            builder.Required<string>(e => e.Label).Name("name");
            builder.Required<string>(e => e.Description).Name("linkTarget");
            builder.Optional<DocumentProperties.PropertyValue>(e => e.ValueInfo).Name("propertyItemChildElement");
        }
        private static void MapCustomPropertyValue(MemberListBuilder<DocumentProperties.PropertyValue> builder)
        {
            builder.Required<string>(e => e.StringValue).Name("");
            builder.Required<string>(e => e.RawText).Name("");
            builder.Required<string>(e => e.IntValue).Name("");
            builder.Required<string>(e => e.DoubleValue).Name("");
            // Only the boolean and file-time members carry prefixed JSON names in this mapping.
            builder.Required<string>(e => e.BoolValue).Name("vt:bool");
            builder.Required<string>(e => e.DateValue).Name("vt:filetime");
        }
    }
}
