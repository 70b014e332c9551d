namespace GrapeCity.Documents.Excel.AutoIo
{
    internal class DocumentPropertiesJsonSerializer : SourceGenerator
    {
        private readonly DocumentPropertiesJsonSerializer.JsonType jsonType;
        private System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.DocumentProperties.DocumentPropertyItem> customProperties;
        private GrapeCity.Documents.Excel.AutoIo.DocumentProperties.DocumentPropertyBag result;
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
            builder.IgnoredNames.Add("com.grapecity.documents.excel.io.json.autoio");
        }
        public override void Write(System.IO.Stream stream)
        {
            using (Newtonsoft.Json.JsonTextReader reader = new Newtonsoft.Json.JsonTextReader(new System.IO.StreamReader(stream)))
            {
                reader.DateParseHandling = Newtonsoft.Json.DateParseHandling.None;
                switch (jsonType)
                {
                    case JsonType.All:
                        DocumentProperties.DocumentPropertiesConverter properties = DocumentPropertiesLoader.ReadDocumentProperties(reader, new UnknownValueHandler());
                        this.Result = properties.ExtendedProperties;
                        this.CoreProperties = properties.CoreProperties;
                        this.CustomProperties = properties.CustomProperties;
                        break;
                    case JsonType.DocPropsApp:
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
            using (Newtonsoft.Json.JsonTextWriter writer = new Newtonsoft.Json.JsonTextWriter(new System.IO.StreamWriter(stream)))
            {
                switch (jsonType)
                {
                    case JsonType.All:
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
            builder.Definitions.Add(new NestedFirstItemRule());
            builder.Definitions.Add(new TypeRegistrationRule());
        }
        protected override void ApplyConfiguration(ModelBuilder builder)
        {
            builder.AddEntity<DocumentProperties.DocumentPropertiesConverter>(MapDocumentProperties);
            builder.AddEntity<DocumentProperties.CoreProperties>(MapCoreProperties);
            builder.AddEntity<DocumentProperties.DocumentPropertyBag>(MapAppProperties);
            builder.AddEntity<DocumentProperties.NumericValueSet>(MapHeadingPairsItem);
            builder.AddEntity<DocumentProperties.LabelEntry>(MapHeadingPairsValue);
            builder.AddEntity<DocumentProperties.NamedValueSet>(MapTitlesOfPartsItem);
            builder.AddEntity<DocumentProperties.DocumentPropertyItem>(MapCustomPropertyItem);
            builder.AddEntity<DocumentProperties.PropertyValue>(MapCustomPropertyValue);
        }
        public enum JsonType : int
        {
            All = 0,
            DocPropsApp = 1,
            DocPropsCore = 2,
            DocPropsCustom = 3,
        }
        private static void MapDocumentProperties(MemberListBuilder<DocumentProperties.DocumentPropertiesConverter> builder)
        {
            builder.Many<DocumentProperties.DocumentPropertyItem>(e => e.CustomProperties).a("docPropsCustom");
            builder.Optional<DocumentProperties.CoreProperties>(e => e.CoreProperties).a("docPropsCore");
            builder.Optional<DocumentProperties.DocumentPropertyBag>(e => e.ExtendedProperties).a("docPropsApp");
        }
        private static void MapCoreProperties(MemberListBuilder<DocumentProperties.CoreProperties> builder)
        {
            RuleExtensions.RegisterTypes<DocumentProperties.CoreProperties>(builder);
            builder.Named("CT_CoreDocumentProperties");
            builder.Required<string>(e => e.Title).a("title");
            builder.Required<string>(e => e.Subject).a("subject");
            builder.Required<string>(e => e.Author).a("creator");
            builder.Required<string>(e => e.Keywords).a("keywords");
            builder.Required<string>(e => e.Comments).a("description");
            builder.Required<string>(e => e.LastSavedBy).a("lastModifiedBy");
            builder.Required<string>(e => e.RevisionNumber).a("revision");
            builder.Required<string>(e => e.CreatedDate).a("created");
            builder.Required<string>(e => e.LastSavedTime).a("modified");
            builder.Required<string>(e => e.Category).a("category");
            builder.Required<string>(e => e.ContentStatus).a("contentStatus");
            builder.Required<string>(e => e.LastPrinted).a("lastPrinted");
            builder.Required<string>(e => e.Language).a("language");
            builder.Required<string>(e => e.DocumentVersion).a("version");
        }
        private static void MapAppProperties(MemberListBuilder<DocumentProperties.DocumentPropertyBag> builder)
        {
            RuleExtensions.RegisterTypes<DocumentProperties.DocumentPropertyBag>(builder);
            builder.Named("CT_AppDocumentProperties");
            builder.Required<string>(e => e.Title).a("AppVersion");
            builder.Required<string>(e => e.Subject).a("Application");
            builder.Required<string>(e => e.Author).a("Bytes");
            builder.Required<string>(e => e.Keywords).a("Characters");
            builder.Required<string>(e => e.Comments).a("CharactersWithSpaces");
            builder.Required<string>(e => e.Category).a("Company");
            builder.Required<string>(e => e.Manager).a("DigSig");
            builder.Required<string>(e => e.Company).a("DocSecurity");
            builder.Required<string>(e => e.Created).a("HiddenSlides");
            builder.Required<string>(e => e.Modified).a("HyperlinkBase");
            builder.Required<string>(e => e.LastModifiedBy).a("HyperlinksChanged");
            builder.Required<string>(e => e.Revision).a("Lines");
            builder.Required<string>(e => e.Application).a("LinksUpToDate");
            builder.Required<string>(e => e.Version).a("MMClips");
            builder.Required<string>(e => e.Template).a("Manager");
            builder.Required<string>(e => e.Status).a("Notes");
            builder.Required<string>(e => e.ContentType).a("Pages");
            builder.Required<string>(e => e.Language).a("Paragraphs");
            builder.Required<string>(e => e.Identifier).a("ScaleCrop");
            builder.Required<string>(e => e.Description).a("SharedDoc");
            builder.Required<string>(e => e.Source).a("Slides");
            builder.Required<string>(e => e.Generator).a("Template");
            builder.Required<string>(e => e.Rights).a("TotalTime");
            builder.Required<string>(e => e.Locale).a("Words");
            builder.Optional<DocumentProperties.NumericValueSet>(e => e.Numeric).a("HeadingPairs");
            builder.Optional<DocumentProperties.NamedValueSet>(e => e.Named).a("TitlesOfParts");
        }
        private static void MapHeadingPairsItem(MemberListBuilder<DocumentProperties.NumericValueSet> builder)
        {
            builder.Required<double?>(e => e.Value).a("size");
            builder.Required<string>(e => e.Format).a("baseType");
            builder.Many<DocumentProperties.LabelEntry>(e => e.Items).a("workbookInfoArray");
        }
        private static void MapHeadingPairsValue(MemberListBuilder<DocumentProperties.LabelEntry> builder)
        {
            builder.Required<string>(e => e.Text).a("elementType");
            builder.Required<string>(e => e.Key).a("value");
        }
        private static void MapTitlesOfPartsItem(MemberListBuilder<DocumentProperties.NamedValueSet> builder)
        {
            builder.Required<double?>(e => e.Amount).a("size");
            builder.Required<string>(e => e.Format).a("baseType");
            builder.RequiredMany<string>(e => e.Names).a("sheetsNameArray");
        }
        private static void MapCustomPropertyItem(MemberListBuilder<DocumentProperties.DocumentPropertyItem> builder)
        {
            builder.Named("CT_CustomDocumentProperties");
            builder.Required<string>(e => e.Name).a("fmtid");
            builder.Required<string>(e => e.Value).a("pid");
            builder.Required<string>(e => e.Label).a("name");
            builder.Required<string>(e => e.Description).a("linkTarget");
            builder.Optional<DocumentProperties.PropertyValue>(e => e.ValueInfo).a("propertyItemChildElement");
        }
        private static void MapCustomPropertyValue(MemberListBuilder<DocumentProperties.PropertyValue> builder)
        {
            builder.Required<string>(e => e.StringValue).a("");
            builder.Required<string>(e => e.RawText).a("");
            builder.Required<string>(e => e.IntValue).a("");
            builder.Required<string>(e => e.DoubleValue).a("");
            builder.Required<string>(e => e.BoolValue).a("vt:bool");
            builder.Required<string>(e => e.DateValue).a("vt:filetime");
        }
    }
}
