/*
 * Reads a report definition from XML into a Report object and writes a Report back out as XML.
 * ReadCore walks the children of the Report element and sends each one by its local name to a
 * property setter, a nested surrogate or one of the private readers below. Once the loop ends, it
 * fills empty page sizes and margins of a leading fixed page from the report-level values. It then
 * turns a leftover "Theme" custom property into a theme. WriteCore mostly leaves out values equal
 * to their defaults, and a non-empty ReportSections replaces the page-level elements. The mapper
 * built in the constructor handles the DocumentMap element in both directions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml;
using System.Linq;
using System.Xml.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;

using XmlMapper = GrapeCity.QuaveRen.Rdl.Surrogates.Schema;
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Serializer for the root "Report" element. It keeps per-read position state and a declarative
    /// element mapper as instance fields.
    /// </summary>
    internal sealed class ReportSurrogate : RdlSerializer
    {
        /// <summary>
        /// Line and column of the Report child element being read. They are captured before its
        /// content is consumed and passed to ValidateInteger so that errors point at that element.
        /// </summary>
        private int _linePosition;
        private int _lineNumber;
        /// <summary>
        /// Declarative element-to-property map for the DocumentMap subtree. It is filled once in
        /// the constructor and used by both ReadCore and WriteCore.
        /// </summary>
        private readonly XmlMapper _prototypes;

        /// <summary>
        /// Builds the DocumentMap mapping once per serializer, so every read and write through this
        /// instance shares it.
        /// </summary>
        public ReportSurrogate(SerializationContext manager) : base(manager)
        {
            _prototypes = new XmlMapper();
            var ns = XNamespace.Get("http://schemas.datadynamics.com/reporting/2005/02/reportdefinition");
            // A DocumentMap element in this namespace maps its Source, NumberingStyle and Levels
            // child elements to the matching properties. The Levels list is a list of
            // DocumentMapLevel items.
            _prototypes.Element<DocumentMap>(ns)
                .Elements()
                    .Add<DocumentMapSource>(x => x.Source)
                    .Add<NumberingStyle>(x => x.NumberingStyle)
                    .Add<List<DocumentMapLevel>>(x => x.Levels)
                    .End();
            // Each Level element inside Levels maps only its NumberingStyle child.
            _prototypes.Element<DocumentMapLevel>(ns + "Level")
                .Elements()
                    .Add<NumberingStyle>(x => x.NumberingStyle)
                    .End();
        }

        /// <summary>
        /// ReadCore compares end-element names against this value to know when the Report element
        /// has closed.
        /// </summary>
        public override string ElementName
        {
            get { return "Report"; }
        }

        public override Type ObjectType
        {
            get { return typeof(Report); }
        }

        /// <summary>
        /// Returns null without reading if the reader is not on a Report start element in the
        /// manager's namespace. Otherwise it creates the Report through the manager and fills it
        /// from the child elements.
        /// </summary>
        protected override object ReadCore(NamespaceMappingXmlReader xmlr)
        {
            if (!xmlr.IsStartElement("Report", Manager2.NamespaceUri))
                return null;

            Report result = (Report)Manager2.CreateComponent(typeof(Report));

            // Non-element nodes are passed over. The loop stops only at the end tag whose local
            // name equals ElementName, so nested elements are handled inside each case.
            while (xmlr.Read())
            {

                if (xmlr.NodeType != XmlNodeType.Element)
                {
                    if (xmlr.NodeType == XmlNodeType.EndElement && ElementName == xmlr.LocalName)
                        break;
                    continue;
                }
                // The position is stored before the case reads content, because ReadString moves
                // the reader past the element.
                _lineNumber = xmlr.LineNumber;
                _linePosition = xmlr.LinePosition;

                switch (xmlr.LocalName)
                {
                    case "LocalizationResources":
                        ReadLocalizationResources(xmlr, result.LocalizationResources);
                        break;
                    case "ReportThemes":
                        result.Themes.AddRange(ReadReportThemes(xmlr));
                        break;
                    case "CollateBy":
                        // An unknown CollateBy name makes Enum.Parse throw ArgumentException,
                        // which is swallowed here, so CollateBy keeps its prior value.
                        try
                        {
                            result.CollateBy = (CollateBy)Enum.Parse(typeof(CollateBy), xmlr.ReadString());
                        }
                        catch (ArgumentException)
                        {
                        }
                        break;
                    case "DocumentMap":
                        // The DocumentMap subtree is read by the mapper declared in the
                        // constructor, directly into the report's existing DocumentMap object.
                        _prototypes.Read(xmlr, result.DocumentMap);
                        break;
                    case "StartPageNumber":
                        // StartPageNumber accepts the whole Int32 range. AutoRefresh below takes
                        // the same validator but with a lower bound of 0.
                        result.StartPageNumber = ValueValidator.ValidateInteger(
                            xmlr.ReadString(), "StartPageNumber",
                            Int32.MinValue, Int32.MaxValue, _lineNumber, _linePosition);
                        break;
                    case "Layers":
                        ReportLayers(result, xmlr);
                        break;
                    case "DefaultLayer":
                        // The DefaultLayer element is read into the existing default layer with
                        // isDefaultLayer set, so its Name child is not applied.
                        ReportLayer(xmlr, result.Layers.DefaultLayer, true);
                        break;
                    case "ReportStyleSheet":
                        ReadReportStyleSheet(xmlr, result);
                        break;
                    case "EmbeddedStyleSheets":
                        result.EmbeddedStyleSheets.AddRange(ReadEmbeddedStyleSheets(xmlr));
                        break;
                    case "Name":
                        result.Name = xmlr.ReadString();
                        break;
                    case "LayoutOrder":
                        result.LayoutOrder = RdlReaderExtensions.ReadEnum(xmlr, PagesLayoutOrder.ZOrder, false);
                        break;
                    case "Description":
                        result.Description = xmlr.ReadString();
                        break;
                    case "Author":
                        result.Author = xmlr.ReadString();
                        break;
                    case "AutoRefresh":
                        result.AutoRefresh = ValueValidator.ValidateInteger(xmlr.ReadString(),
                            "AutoRefresh", 0, Int32.MaxValue, _lineNumber, _linePosition);
                        break;
                    case "DataSources":
                        // A null result from the nested read is replaced by an empty sequence, so
                        // AddRange always gets something to enumerate.
                        result.DataSources.AddRange(
                            ReadSurrogateNamed<DataSourceCollection>("DataSources", xmlr)
                            ?? Enumerable.Empty<DataSource>());
                        break;
                    case "DataSets":
                        result.DataSets.AddRange(
                            ReadSurrogateNamed<List<DataSet>>("DataSets", xmlr)
                            ?? Enumerable.Empty<IDataSet>());
                        break;
                    case "Body":
                        result.Body = ReadSurrogate<Body>(xmlr);
                        break;
                    case "ReportParameters":
                        result.ReportParameters.AddRange(
                            ReadSurrogateNamed<ReportParameterCollection>("ReportParameters", xmlr)
                            ?? Enumerable.Empty<ReportParameter>());
                        break;
                    case "Custom":
                        result.Custom = ReadSurrogate<Custom>(xmlr);
                        break;
                    case "Code":
                        // Line endings of the code block are passed through LineEndingHelper
                        // before the value is stored.
                        result.Code = LineEndingHelper.NormalizeLineEndings(xmlr.ReadString());
                        break;
                    case "Width":
                        // Width, PageWidth and the four margins are validated with bounds 0 and
                        // 160. PageHeight uses 0 and 1000, and the interactive sizes get only a
                        // lower bound of 0.
                        result.Width = ValueValidator.ValidateLength(xmlr.ReadString(), "Width", 0, 160);
                        break;
                    case "PageHeader":
                        result.PageHeader = ReadSurrogate<PageHeaderFooter>(xmlr);
                        break;
                    case "PageFooter":
                        result.PageFooter = ReadSurrogate<PageHeaderFooter>(xmlr);
                        break;
                    case "PageHeight":
                        result.PageHeight = ValueValidator.ValidateLength(xmlr.ReadString(), "PageHeight", 0, 1000);
                        break;
                    case "PageWidth":
                        result.PageWidth = ValueValidator.ValidateLength(xmlr.ReadString(), "PageWidth", 0, 160);
                        break;
                    case "Libraries":
                        result.Libraries = ReadSurrogateNamed<LibrariesCollection>("Libraries", xmlr);
                        break;
                    case "ReportParts":
                        result.ReportParts = ReadSurrogateNamed<ReportPartsCollection>("ReportParts", xmlr);
                        break;
                    case "ReportSlicers":
                        result.ReportSlicers = ReadSurrogateNamed<ReportSlicersCollection>("ReportSlicers", xmlr);
                        break;
                    case "LeftMargin":
                        result.LeftMargin = ValueValidator.ValidateLength(xmlr.ReadString(), "LeftMargin", 0, 160);
                        break;
                    case "RightMargin":
                        result.RightMargin = ValueValidator.ValidateLength(xmlr.ReadString(), "RightMargin", 0, 160);
                        break;
                    case "TopMargin":
                        result.TopMargin = ValueValidator.ValidateLength(xmlr.ReadString(), "TopMargin", 0, 160);
                        break;
                    case "BottomMargin":
                        result.BottomMargin = ValueValidator.ValidateLength(xmlr.ReadString(), "BottomMargin", 0, 160);
                        break;
                    case "InteractiveHeight":
                        result.InteractiveHeight = ValueValidator.ValidateLength(xmlr.ReadString(), "InteractiveHeight", 0);
                        break;
                    case "InteractiveWidth":
                        result.InteractiveWidth = ValueValidator.ValidateLength(xmlr.ReadString(), "InteractiveWidth", 0);
                        break;
                    case "EmbeddedImages":
                        result.EmbeddedImages.AddRange(ReadEmbeddedImages(xmlr));
                        break;
                    case "Language":
                        result.Language = ExpressionInfo.Parse(xmlr.ReadString());
                        break;
                    case "CodeModules":
                        result.CodeModules.AddRange(ReadCodeModules(xmlr));
                        break;
                    case "Classes":
                        result.Classes.AddRange(ReadClasses(xmlr));
                        break;
                    case "DataTransform":
                        result.DataTransform = xmlr.ReadString();
                        break;
                    case "DataSchema":
                        result.DataSchema = xmlr.ReadString();
                        break;
                    case "DataElementName":
                        result.DataElementName = xmlr.ReadString();
                        break;
                    case "DataElementStyle":
                        // The position is taken here because ReadString below advances the reader.
                        // The error report needs the element's own position.
                        int nodeLineNumber = xmlr.LineNumber;
                        int nodeLinePosition = xmlr.LinePosition;
                        try
                        {
                            string style = xmlr.ReadString();
                            // The short forms map to the normal variants: "Element" becomes
                            // ElementNormal and "Attribute" becomes AttributeNormal. Any other
                            // text must be an exact enum name, or the catch below reports an
                            // invalid data type.
                            result.DataElementStyle = style == "Element"
                                ? DataElementStyle.ElementNormal
                                : style == "Attribute"
                                    ? DataElementStyle.AttributeNormal
                                    : (DataElementStyle)
                                        Enum.Parse(typeof(DataElementStyle), style);
                        }
                        catch (ArgumentException)
                        {
                            ValueValidator.ProcessInvalidDataTypeError(xmlr.LocalName, nodeLineNumber, nodeLinePosition);
                        }
                        break;
                    case "CustomProperties":
                        // The report's collection is pushed on the shared context before the
                        // nested read, and the read's return value is not stored. Entries reach
                        // the report only through what the nested surrogate does with the pushed
                        // collection.
                        Manager2.Context.Push(result.CustomProperties);
                        ReadSurrogateNamed<CustomPropertyDefinitionCollection>("CustomProperties", xmlr);
                        break;
                    case "ConsumeContainerWhitespace":
                        result.ConsumeContainerWhitespace = xmlr.ReadBool();
                        break;
                    case "ReportSections":
                        result.ReportSections.AddRange(ReadSurrogateNamed<ReportSectionsCollection>("ReportSections", xmlr));
                        break;
                }
            }

            // Only a FixedPage that is the Body's first report item is processed. Its pages
            // inherit report-level sizes and margins wherever they left them empty.
            if (result.Body != null && result.Body.ReportItems.Count > 0 && result.Body.ReportItems[0] is FixedPage fp)
            {
                foreach (var page in fp.Pages)
                {
                    // Size is inherited only when both dimensions are empty. For example, a page
                    // with an empty Width but a set Height keeps both values unchanged and does
                    // not take the report's PaperOrientation. Each margin below is inherited on
                    // its own.
                    if (page.Width == Length.Empty && page.Height == Length.Empty)
                    {
                        page.PaperOrientation = result.PaperOrientation;
                        page.Width = result.PageWidth;
                        page.Height = result.PageHeight;
                    }
                    if (page.TopMargin == Length.Empty)
                    {
                        page.TopMargin = result.TopMargin;
                    }
                    if (page.LeftMargin == Length.Empty)
                    {
                        page.LeftMargin = result.LeftMargin;
                    }
                    if (page.BottomMargin == Length.Empty)
                    {
                        page.BottomMargin = result.BottomMargin;
                    }
                    if (page.RightMargin == Length.Empty)
                    {
                        page.RightMargin = result.RightMargin;
                    }
                }
            }

            // This step runs after the loop, so an explicit ReportThemes element, if it yielded
            // any theme, takes precedence over the Theme custom property.
            ReadReportThemeProperty(result);

            return result;
        }

        /// <summary>
        /// When no themes were read, a custom property named "Theme" is moved into Themes and
        /// removed from CustomProperties, so it is not written back as a custom property.
        /// </summary>
        private static void ReadReportThemeProperty(Report result)
        {
            if (result.Themes.Count > 0)
                return;
            var customProperty = result.CustomProperties["Theme"];
            if (customProperty != null)
            {
                result.Themes.Add((string)customProperty.Value);
                result.CustomProperties.Remove(customProperty);
            }
        }

        /// <summary>
        /// Every child element of Classes is treated as a class entry whatever its name. The inner
        /// loop reads ClassName and InstanceName until the "Class" end tag.
        /// </summary>
        private CodeClassCollection ReadClasses(NamespaceMappingXmlReader xmlr)
        {
            string startName = xmlr.LocalName;
            var result = new CodeClassCollection();
            while (xmlr.Read())
            {
                if (xmlr.NodeType != XmlNodeType.Element)
                {
                    if (xmlr.NodeType == XmlNodeType.EndElement && xmlr.LocalName == startName)
                        break;
                    continue;
                }
                CodeClass codeclass = new CodeClass();
                // An empty class element has no end tag, so the inner loop is skipped. A CodeClass
                // with default names is still added.
                if (!xmlr.IsEmptyElement)
                while (xmlr.Read())
                {
                    if (xmlr.NodeType != XmlNodeType.Element)
                    {
                        if (xmlr.NodeType == XmlNodeType.EndElement && xmlr.LocalName == "Class")
                            break;
                        continue;
                    }
                    switch (xmlr.LocalName)
                    {
                        case "ClassName":
                            codeclass.ClassName = xmlr.ReadString();
                            break;
                        case "InstanceName":
                            codeclass.InstanceName = xmlr.ReadString();
                            break;
                    }
                }
                result.Add(codeclass);
            }
            return result;
        }

        /// <summary>
        /// The text of each child element becomes one module, in document order. Element names are
        /// not checked.
        /// </summary>
        private string[] ReadCodeModules(NamespaceMappingXmlReader xmlr)
        {
            string startName = xmlr.LocalName;
            var result = new StringCollection();
            while (xmlr.Read())
            {
                if (xmlr.NodeType != XmlNodeType.Element)
                {
                    if (xmlr.NodeType == XmlNodeType.EndElement && xmlr.LocalName == startName)
                        break;
                    continue;
                }
                string name = "";
                name = xmlr.ReadString();
                result.Add(name);
            }
            var modules = new string[result.Count];
            result.CopyTo(modules, 0);
            return modules;
        }

        /// <summary>
        /// Only EmbeddedImage children are read, through the registered EmbeddedImage surrogate,
        /// and a result of any other type is dropped. Other child elements are skipped whole.
        /// </summary>
        private EmbeddedImageCollection ReadEmbeddedImages(NamespaceMappingXmlReader xmlr)
        {
            var name = xmlr.LocalName;
            var images = new EmbeddedImageCollection();
            while (xmlr.Read())
            {
                if (xmlr.NodeType != XmlNodeType.Element)
                {
                    if (xmlr.NodeType == XmlNodeType.EndElement && xmlr.LocalName == name)
                        break;
                    continue;
                }
                var surrogate = Manager2.Surrogates.GetSurrogate(typeof(EmbeddedImage));
                if (xmlr.LocalName == "EmbeddedImage")
                {
                    if (surrogate.Read(xmlr) is EmbeddedImage embeddedImage)
                    {
                        images.Add(embeddedImage);
                    }
                }
                else
                {
                    xmlr.Skip();
                }
            }
            return images;
        }

        /// <summary>
        /// This reader works the same way as ReadEmbeddedImages, but with EmbeddedStyleSheet
        /// elements and their surrogate.
        /// </summary>
        private IEnumerable<EmbeddedStyleSheet> ReadEmbeddedStyleSheets(NamespaceMappingXmlReader xmlr)
        {
            var name = xmlr.LocalName;
            var list = new List<EmbeddedStyleSheet>();
            while (xmlr.Read())
            {
                if (xmlr.NodeType != XmlNodeType.Element)
                {
                    if (xmlr.NodeType == XmlNodeType.EndElement && xmlr.LocalName == name)
                        break;
                    continue;
                }
                var surrogate = Manager2.Surrogates.GetSurrogate(typeof(EmbeddedStyleSheet));
                if (xmlr.LocalName == "EmbeddedStyleSheet")
                {
                    if (surrogate.Read(xmlr) is EmbeddedStyleSheet embeddedStyleSheet)
                    {
                        list.Add(embeddedStyleSheet);
                    }
                }
                else
                {
                    xmlr.Skip();
                }
            }
            return list;
        }

        /// <summary>
        /// Inside Layers, each Layer element becomes a new Layer appended to the report's layer
        /// collection. Other child names are not acted on here.
        /// </summary>
        private void ReportLayers(Report result, NamespaceMappingXmlReader xmlr)
        {
            while (IsAtNamedElement(xmlr, "Layers"))
            {
                if (string.Equals(xmlr.LocalName, "Layer"))
                {
                    var layer = ReadReportLayer(result, xmlr);
                    result.Layers.Add(layer);
                }
            }
        }

        private Layer ReadReportLayer(Report result, NamespaceMappingXmlReader xmlr)
        {
            var layer = new Layer();
            ReportLayer(xmlr, layer);
            return layer;
        }

        /// <summary>
        /// A single reader serves both Layer and DefaultLayer. The flag chooses which enclosing
        /// element ends the loop and whether Name is applied.
        /// </summary>
        private void ReportLayer(NamespaceMappingXmlReader xmlr, Layer layer, bool isDefaultLayer = false)
        {
            while (IsAtNamedElement(xmlr, isDefaultLayer ? "DefaultLayer" : "Layer"))
            {
                switch (xmlr.LocalName)
                {
                    case "Name":
                        // For the default layer the Name element is ignored, so the default layer
                        // keeps its own name.
                        if (isDefaultLayer) continue;
                        layer.Name = xmlr.ReadString();
                        continue;
                }

                switch (xmlr.LocalName)
                {
                    case "TargetDevice":
                        // The layer's current TargetDevice is passed as the default argument to
                        // ReadEnum.
                        layer.TargetDevice = RdlReaderExtensions.ReadEnum(xmlr, layer.TargetDevice, false);
                        continue;
                }

                switch (xmlr.LocalName)
                {
                    case "DesignerLock":
                        layer.DesignerLock = xmlr.ReadBool();
                        break;
                    case "DesignerVisible":
                        layer.DesignerVisible = xmlr.ReadBool();
                        break;
                    case "DesignerDataFieldVisible":
                        layer.DesignerDataFieldVisible = xmlr.ReadBool();
                        break;
                    case "DesignerTransparency":
                        // XmlConvert.ToSingle parses the XML float format regardless of culture,
                        // and it throws FormatException on malformed text.
                        layer.DesignerTransparency = XmlConvert.ToSingle(xmlr.ReadString());
                        break;
                }
            }
        }

        /// <summary>
        /// The text of every child element is collected as a theme in order, whatever the element
        /// is named. WriteReportThemes emits them as ThemeUri elements.
        /// </summary>
        string[] ReadReportThemes(NamespaceMappingXmlReader xmlr)
        {
            var stringCollection = new StringCollection();
            string name = xmlr.LocalName;
            while (xmlr.Read())
            {
                if (xmlr.NodeType != XmlNodeType.Element)
                {
                    if (xmlr.NodeType == XmlNodeType.EndElement && xmlr.LocalName == name)
                        break;
                    continue;
                }
                stringCollection.Add(xmlr.ReadString());
            }
            var res = new string[stringCollection.Count];
            stringCollection.CopyTo(res, 0);
            return res;
        }

        /// <summary>
        /// Reads StyleSheetSource and StyleSheetValue until this element's end tag. Other children
        /// are passed over.
        /// </summary>
        void ReadReportStyleSheet(NamespaceMappingXmlReader xmlr, Report result)
        {
            string name = xmlr.LocalName;
            while (xmlr.Read())
            {
                switch (xmlr.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (xmlr.LocalName)
                        {
                            case "StyleSheetSource":
                                // Enum.Parse is case-sensitive, and it throws ArgumentException
                                // for a name StyleSheetSource does not define. The exception is
                                // not caught in this method.
                                result.StyleSheetSource =
                                    (StyleSheetSource)
                                    Enum.Parse(typeof(StyleSheetSource), xmlr.ReadString());
                                break;
                            case "StyleSheetValue":
                                result.StyleSheetValue = (ExpressionInfo)xmlr.ReadString();
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (xmlr.LocalName == name)
                            return;
                        break;
                }
            }
        }

        /// <summary>
        /// Reads each LocalizationResource carrying a Language attribute into the collection entry
        /// for that language. A resource without the attribute, and any other child, is skipped
        /// whole.
        /// </summary>
        void ReadLocalizationResources(NamespaceMappingXmlReader xmlr, LocalizationResourceCollection result)
        {
            var name = xmlr.LocalName;
            if (xmlr.IsEmptyElement)
                return;
            // Skip already leaves the reader on the next node, so that node is not read past.
            var skipped = false;
            while (skipped || xmlr.Read())
            {
                skipped = false;
                if (xmlr.NodeType == XmlNodeType.Element)
                {
                    if (xmlr.LocalName == "LocalizationResource")
                    {
                        var lang = xmlr.GetAttribute("Language");
                        if (string.IsNullOrEmpty(lang))
                        {
                            xmlr.Skip();
                            skipped = true;
                            continue;
                        }
                        // The collection indexer, keyed by the Language value, supplies the
                        // resource that receives the Data entries.
                        ReadLocalizationResource(xmlr, result[lang]);
                    }
                    else
                    {
                        xmlr.Skip();
                        skipped = true;
                    }
                }
                else if (xmlr.NodeType == XmlNodeType.EndElement && xmlr.LocalName == name)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Each Data child adds at most one key/value pair. Other children are skipped until this
        /// element's end tag.
        /// </summary>
        void ReadLocalizationResource(NamespaceMappingXmlReader xmlr, LocalizationResource resource)
        {
            // An empty element has no end tag and holds no data.
            if (xmlr.IsEmptyElement)
                return;
            var name = xmlr.LocalName;
            while (xmlr.Read())
            {
                if (xmlr.NodeType == XmlNodeType.Element)
                {
                    if (xmlr.LocalName == "Data")
                    {
                        ReadLocalizationData(xmlr, resource);
                    }
                    else
                    {
                        xmlr.Skip();
                    }
                }
                else if (xmlr.NodeType == XmlNodeType.EndElement && xmlr.LocalName == name)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Name gives the key and Value the text. A missing Value leaves the empty string, so
        /// &lt;Data&gt;&lt;Name&gt;Title&lt;/Name&gt;&lt;/Data&gt; adds "Title" with the value "".
        /// </summary>
        void ReadLocalizationData(NamespaceMappingXmlReader xmlr, LocalizationResource resource)
        {
            var name = xmlr.LocalName;
            string key = null;
            string value = string.Empty;
            // An empty element has no end tag and holds no data.
            if (xmlr.IsEmptyElement)
                return;
            while (xmlr.Read())
            {
                if (xmlr.NodeType == XmlNodeType.Element)
                {
                    switch (xmlr.LocalName)
                    {
                        case "Name":
                            key = xmlr.ReadString();
                            break;
                        case "Value":
                            value = xmlr.ReadString();
                            break;
                        default:
                            xmlr.Skip();
                            break;
                    }
                }
                else if (xmlr.NodeType == XmlNodeType.EndElement && xmlr.LocalName == name)
                {
                    break;
                }
            }
            // Entries whose Name is missing or empty are dropped, not added.
            if (!string.IsNullOrEmpty(key)) resource.AddResourceValue(key, value);
        }

        /// <summary>
        /// Writes the Report element. Most properties are emitted only when they differ from their
        /// default or are non-empty, so a default report yields a small document.
        /// </summary>
        protected override void WriteCore(object graph, XmlWriter writer)
        {
            if (graph == null)
                return;

            var obj = (Report)graph;


            writer.WriteStartElement("Report", Manager2.NamespaceUri);
            if (obj.Author.Length > 0)
            {
                writer.WriteElementString("Author", obj.Author);
            }
            // The default AutoRefresh value comes from the manager's Defaults, not from a constant
            // in this class.
            if (obj.AutoRefresh != Manager2.Defaults.AutoRefreshDefault)
            {
                writer.WriteElementString("AutoRefresh", XmlConvert.ToString(obj.AutoRefresh));
            }
            if (!string.IsNullOrEmpty(obj.Name)) RdlWriterExtensions.WriteDDElementString(writer, "Name", obj.Name, Manager2);
            if (obj.LayoutOrder != default(PagesLayoutOrder)) RdlWriterExtensions.WriteDDElementString(writer, "LayoutOrder", obj.LayoutOrder.ToString(), Manager2);

            // When sections exist, they carry the layout. In that case, header, body, footer,
            // margins, page and interactive sizes, and Width are not written at report level.
            if (obj.ReportSections.Count > 0)
            {
                WriteSurrogateNamed(obj.ReportSections, "ReportSections", writer);
            }
            else
            {

                if (obj.PageHeader != null)
                {
                    // Header and footer both go through the "PageHeaderFooter" surrogate. They
                    // differ only in the name pushed on the shared context just before each write.
                    Manager2.Context.Push("PageHeader");
                    WriteSurrogateNamed(obj.PageHeader, "PageHeaderFooter", writer);
                }
                if (obj.Body != null)
                {
                    Manager2.Context.Push("Body");
                    WriteSurrogateNamed(obj.Body, "Body", writer);
                }
                if (obj.PageFooter != null)
                {
                    Manager2.Context.Push("PageFooter");
                    WriteSurrogateNamed(obj.PageFooter, "PageHeaderFooter", writer);
                }
                // A margin is written only when it is defined and not zero. Zero and undefined
                // margins both round-trip as absent.
                if ((!obj.BottomMargin.IsUndefined) && (obj.BottomMargin != ZERO_LENGTH))
                {
                    writer.WriteElementString("BottomMargin", (string)obj.BottomMargin);
                }
                if ((!obj.LeftMargin.IsUndefined) && (obj.LeftMargin != ZERO_LENGTH))
                {
                    writer.WriteElementString("LeftMargin", (string)obj.LeftMargin);
                }
                if ((!obj.RightMargin.IsUndefined) && (obj.RightMargin != ZERO_LENGTH))
                {
                    writer.WriteElementString("RightMargin", (string)obj.RightMargin);
                }
                if ((!obj.TopMargin.IsUndefined) && (obj.TopMargin != ZERO_LENGTH))
                {
                    writer.WriteElementString("TopMargin", (string)obj.TopMargin);
                }
                if (!obj.PageHeight.IsUndefined) writer.WriteElementString("PageHeight", (string)obj.PageHeight);
                if (!obj.PageWidth.IsUndefined) writer.WriteElementString("PageWidth", (string)obj.PageWidth);
                // Interactive sizes are written only when they differ from the page size. For
                // example, an InteractiveWidth equal to PageWidth is left out.
                if (obj.InteractiveWidth != obj.PageWidth)
                    writer.WriteElementString("InteractiveWidth", (string)obj.InteractiveWidth);
                if (obj.InteractiveHeight != obj.PageHeight)
                    writer.WriteElementString("InteractiveHeight", (string)obj.InteractiveHeight);
                // Width is always written in the non-section layout, even when its value is the
                // default.
                writer.WriteElementString("Width", (string)obj.Width);
            }

            if (obj.Code.Length > 0) writer.WriteElementString("Code", obj.Code);
            // The name "Report" is treated as the implicit default and is not written. The same
            // holds for an empty name.
            if (obj.DataElementName.Length > 0 && obj.DataElementName != "Report")
                writer.WriteElementString("DataElementName", obj.DataElementName);

            // AttributeNormal is the omitted default. Any other style is written by its enum name,
            // which the reader's Enum.Parse accepts.
            if (obj.DataElementStyle != DataElementStyle.AttributeNormal)
                writer.WriteElementString("DataElementStyle", obj.DataElementStyle.ToString());
            if (obj.DataSchema.Length > 0) writer.WriteElementString("DataSchema", obj.DataSchema);
            if (obj.DataTransform.Length > 0) writer.WriteElementString("DataTransform", obj.DataTransform);
            if (obj.Description.Length > 0) writer.WriteElementString("Description", obj.Description);

            if (obj.Language != ExpressionInfo.EmptyString) writer.WriteElementString("Language", obj.Language.ToString());
            // StartPageNumber is written only when it is not 1.
            if (obj.StartPageNumber != 1) RdlWriterExtensions.WriteDDElementString(writer, "StartPageNumber", XmlConvert.ToString(obj.StartPageNumber), Manager2);
            if (obj.ConsumeContainerWhitespace != obj.ConsumeContainerWhitespaceDefaultValue)
            {
                writer.WriteElementString("ConsumeContainerWhitespace", obj.ConsumeContainerWhitespace.ToString());
            }

            if (obj.ReportParameters != null) WriteSurrogateNamed(obj.ReportParameters, "ReportParameters", writer);
            if (obj.ReportSlicers != null) WriteSurrogateNamed(obj.ReportSlicers, "ReportSlicers", writer);

            if (obj.Classes != null) WriteClasses(obj.Classes, writer);
            if (obj.EmbeddedImages != null) WriteEmbeddedImages(obj.EmbeddedImages, writer);
            if (obj.EmbeddedStyleSheets != null) WriteEmbeddedStyleSheets(obj.EmbeddedStyleSheets, writer);
            if (obj.DataSources != null) WriteSurrogateNamed(obj.DataSources, "DataSources", writer);
            // The DataSets collection is converted to a List<DataSet>, the same type the reader
            // requests for this element. Cast throws if an item is not a DataSet.
            if (obj.DataSets != null) WriteSurrogateNamed(obj.DataSets.Cast<DataSet>().ToList(), "DataSets", writer);
            // The element is written only if at least one language has entries.
            // WriteLocalizationResources then also skips the empty languages.
            if (obj.LocalizationResources.Count > 0)
            {
                if (obj.LocalizationResources.Any(x => x.Value.Count > 0))
                    WriteLocalizationResources(obj.LocalizationResources, writer);
            }
            // CollateBy is written only when it differs from the enum's default value.
            if (obj.CollateBy != default(CollateBy)) RdlWriterExtensions.WriteDDElementString(writer, "CollateBy", obj.CollateBy.ToString(), Manager2);


            // Any non-empty layer collection goes to WriteReportLayers. That method decides
            // separately whether DefaultLayer and Layers appear.
            if (obj.Layers.Count > 0)
            {
                WriteReportLayers(obj.Layers, writer);
            }

            // Custom content is written only when it has inner XML. Its surrogate is looked up by
            // element name and namespace, and the write is skipped if no surrogate is registered.
            if (obj.Custom.InnerXML.Length > 0)
            {
                var surrogate = Manager2.Surrogates.GetSurrogate("Custom", NamespaceURI);
                surrogate?.Write(obj.Custom, writer);
            }

            // For a merged report, a property named "MasterReport", compared case-insensitively,
            // is left out of the written custom properties.
            if (obj.CustomProperties.Count > 0)
            {
                var type = obj.IsMerged
                    ? obj.CustomProperties.Where(pd => !pd.Name.Equals("MasterReport", StringComparison.InvariantCultureIgnoreCase))
                    : obj.CustomProperties;
                WriteSurrogateNamed(type, "CustomProperties", writer);
            }
            if (obj.CodeModules != null) WriteCodeModules(obj.CodeModules, writer);

            // Themes are written as ReportThemes. ReadCore reads them back before the "Theme"
            // custom-property fallback runs.
            if (obj.Themes != null)
            {
                WriteReportThemes(obj.Themes, writer);
            }
            if (obj.Libraries != null) WriteSurrogateNamed(obj.Libraries, "Libraries", writer);
            if (obj.ReportParts != null) WriteSurrogateNamed(obj.ReportParts, "ReportParts", writer);

            // WriteReportStyleSheet decides for itself whether anything is emitted.
            WriteReportStyleSheet(obj, writer);
            // The DocumentMap is written by the constructor's mapper only when it is not in its
            // default state.
            if (!obj.DocumentMap.IsDefault())
                _prototypes.Write(writer, obj.DocumentMap);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Empty theme entries are skipped. A collection of only empty strings still produces an
        /// empty ReportThemes element.
        /// </summary>
        private void WriteReportThemes(StringCollection reportThemes, XmlWriter writer)
        {
            if (reportThemes == null || reportThemes.Count == 0)
                return;
            RdlWriterExtensions.WriteDDStartElement(writer, "ReportThemes", Manager2);
            foreach (string value in reportThemes)
            {
                if (string.IsNullOrEmpty(value))
                    continue;
                writer.WriteElementString("ThemeUri", value);
            }
            writer.WriteEndElement();
        }

        private void WriteReportStyleSheet(Report report, XmlWriter writer)
        {
            // External source together with an empty value is the all-default state, so no element
            // is written.
            if (report.StyleSheetSource == StyleSheetSource.External && report.StyleSheetValue == ExpressionInfo.EmptyString)
            {
                return;
            }
            RdlWriterExtensions.WriteDDStartElement(writer, "ReportStyleSheet", Manager2);
            // Within the element, each part is written only when it differs from its default: the
            // source when not External, and the value when not empty.
            if (report.StyleSheetSource != StyleSheetSource.External)
            {
                writer.WriteElementString("StyleSheetSource", report.StyleSheetSource.ToString());
            }
            if (report.StyleSheetValue != ExpressionInfo.EmptyString)
            {
                writer.WriteElementString("StyleSheetValue", report.StyleSheetValue);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one LocalizationResource per culture that has at least one entry.
        /// </summary>
        private void WriteLocalizationResources(LocalizationResourceCollection resources, XmlWriter writer)
        {
            RdlWriterExtensions.WriteDDStartElement(writer, "LocalizationResources", Manager2);
            foreach (var item in resources)
            {
                if(item.Value.Count > 0)
                    WriteLocalizationResource(item.Key, item.Value, writer);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// The default layer is written as DefaultLayer only when one of its settings differs from
        /// the defaults. Those defaults are: not locked, visible, data fields visible, transparency
        /// 0 and target device All.
        /// </summary>
        private void WriteReportLayers(LayerCollection layers, XmlWriter writer)
        {
            var d = layers.DefaultLayer;
            if (d.DesignerLock || !d.DesignerVisible || !d.DesignerDataFieldVisible ||
                d.DesignerTransparency != 0 || d.TargetDevice != TargetDevices.All)
            {
                WriteLayer(d, writer, "DefaultLayer");
            }

            // A Layers element is written only when the collection holds more than one layer.
            // Layers named "default", compared case-insensitively, are left out of it.
            if (layers.Count > 1)
            {
                RdlWriterExtensions.WriteDDStartElement(writer, "Layers", Manager2);

                foreach (var layer in layers.Where(l => !string.Equals(l.Name, "default", StringComparison.InvariantCultureIgnoreCase)))
                    WriteLayer(layer, writer);

                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// The default name and default settings are omitted, mirroring the conditions ReportLayer
        /// reads back.
        /// </summary>
        void WriteLayer(Layer l, XmlWriter writer, string name = "Layer")
        {
            if (l == null)
                return;
            RdlWriterExtensions.WriteDDStartElement(writer, name, Manager2);
            // The name is written only when it is not "default", case-insensitively. The
            // DefaultLayer element therefore usually has no Name.
            if (!string.Equals(l.Name, "default", StringComparison.InvariantCultureIgnoreCase)) RdlWriterExtensions.WriteDDElementString(writer, "Name", l.Name, Manager2);
            if (l.TargetDevice != TargetDevices.All) RdlWriterExtensions.WriteDDElementString(writer, "TargetDevice", Convert.ToString(l.TargetDevice), Manager2);
            if (l.DesignerLock) RdlWriterExtensions.WriteDDElementString(writer, "DesignerLock", XmlConvert.ToString(l.DesignerLock), Manager2);
            if (!l.DesignerVisible) RdlWriterExtensions.WriteDDElementString(writer, "DesignerVisible", XmlConvert.ToString(l.DesignerVisible), Manager2);
            if (!l.DesignerDataFieldVisible) RdlWriterExtensions.WriteDDElementString(writer, "DesignerDataFieldVisible", XmlConvert.ToString(l.DesignerDataFieldVisible), Manager2);
            if (l.DesignerTransparency != 0) RdlWriterExtensions.WriteDDElementString(writer, "DesignerTransparency", XmlConvert.ToString(l.DesignerTransparency), Manager2);
            writer.WriteEndElement();
        }

        /// <summary>
        /// The culture goes into the Language attribute, which ReadLocalizationResources requires
        /// in order to keep a resource.
        /// </summary>
        void WriteLocalizationResource(string culture, LocalizationResource resource, XmlWriter writer)
        {
            writer.WriteStartElement("LocalizationResource");
            writer.WriteAttributeString("Language", culture);
            foreach (var item in resource.Data)
            {
                WriteLocalizationData(item.Key, item.Value, writer);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Name and Value are always written as child elements, even when the value is empty.
        /// ReadLocalizationData reads that back as an empty string.
        /// </summary>
        void WriteLocalizationData(string key, string value, XmlWriter writer)
        {
            writer.WriteStartElement("Data");
            writer.WriteElementString("Name", key);
            writer.WriteElementString("Value", value);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Each image is written through the surrogate registered for EmbeddedImage. Nothing is
        /// written for a null or empty collection.
        /// </summary>
        void WriteEmbeddedImages(EmbeddedImageCollection images, XmlWriter writer)
        {
            if (images == null || images.Count == 0)
                return;
            writer.WriteStartElement("EmbeddedImages");
            var surrogate = Manager2.Surrogates.GetSurrogate(typeof(EmbeddedImage));
            foreach (var image in images)
            {
                surrogate.Write(image, writer);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Each style sheet is written through the EmbeddedStyleSheet surrogate. Nothing is written
        /// for a null or empty list.
        /// </summary>
        void WriteEmbeddedStyleSheets(List<EmbeddedStyleSheet> styleSheets, XmlWriter writer)
        {
            if (styleSheets == null || styleSheets.Count == 0)
                return;
            RdlWriterExtensions.WriteDDStartElement(writer, "EmbeddedStyleSheets", Manager2);
            var surrogate = Manager2.Surrogates.GetSurrogate(typeof(EmbeddedStyleSheet));
            foreach (var item in styleSheets)
            {
                surrogate.Write(item, writer);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Empty module strings are dropped on write. For example, modules "" and "A" produce a
        /// single CodeModule "A".
        /// </summary>
        void WriteCodeModules(StringCollection modules, XmlWriter writer)
        {
            if (modules == null || modules.Count == 0)
                return;
            // If every module is empty, no CodeModules element is written.
            if (modules.Cast<string>().All(m => m.Length == 0))
                return;

            writer.WriteStartElement("CodeModules");

            foreach (string module in modules)
            {
                if (module.Length > 0)
                    writer.WriteElementString("CodeModule", module);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Every class gets a Class element. Empty ClassName or InstanceName values are omitted,
        /// and ReadClasses leaves them at their defaults.
        /// </summary>
        void WriteClasses(CodeClassCollection classes, XmlWriter writer)
        {
            if (classes == null || classes.Count == 0)
                return;
            writer.WriteStartElement("Classes");

            foreach (CodeClass cls in classes)
            {
                writer.WriteStartElement("Class");

                if (cls.ClassName.Length > 0)
                    writer.WriteElementString("ClassName", cls.ClassName);

                if (cls.InstanceName.Length > 0)
                    writer.WriteElementString("InstanceName", cls.InstanceName);

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        private static class Elements
        {
            public const string Name = "Name";
            public const string TargetDevice = "TargetDevice";
            public const string DesignerLock = "DesignerLock";
            public const string DesignerVisible = "DesignerVisible";
            public const string DesignerTransparency = "DesignerTransparency";
            public const string DesignerDataFieldVisible = "DesignerDataFieldVisible";
        }

        /// <summary>
        /// Margins equal to this value are left out by WriteCore, the same as undefined margins.
        /// </summary>
        private static readonly Length ZERO_LENGTH = Length.Zero;
    }
}
