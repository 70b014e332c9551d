/*
 * Reads and writes the root Report element of a report definition, moving data between the XML and
 * a Report object model. ReadObject walks the children of the Report element and routes each one
 * by namespace: extension-namespace children go to one switch, core RDL children to another, and
 * anything else is passed over. Nested parts are handed to helper methods or to child serializers
 * looked up from Manager.Surrogates. Some child serializers get their target collection or element
 * name through Manager.Context rather than as an argument, so each push must come right before the
 * matching Read or Write call. WriteObject mirrors the reader, mostly leaving out values that
 * match their defaults so the output stays small.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Serializer for the Report root element. It owns a document-map mapping built once in the
	/// constructor, and two position fields that the integer validators receive as the location to
	/// report on bad input.
	/// </summary>
	internal sealed class ReportSurrogate : ReportObjectSerializer
	{
		/// <summary>
		/// Margin value that the writer treats as the default. Top, bottom, left and right margins
		/// equal to zero are not written.
		/// </summary>
		private static readonly Length NormalMarginDefault = Length.Zero;
		/// <summary>
		/// Column-spacing value that the writer treats as the default. WriteBody leaves out
		/// ColumnSpacing when it equals this value, so a body spaced at 0.5in produces no
		/// ColumnSpacing element.
		/// </summary>
		private static readonly Length NarrowMarginDefault = new Length("0.5in");

        /// <summary>
        /// Element names inside a layer element. The reader's switch and the writer share these
        /// constants, so a name changed here changes both directions together.
        /// </summary>
        private static class LayerElementNames
        {
            public const string Name = "Name";
            public const string TargetDevice = "TargetDevice";
            public const string DesignerLock = "DesignerLock";
            public const string DesignerVisible = "DesignerVisible";
            public const string DesignerTransparency = "DesignerTransparency";
        }

		/// <summary>
		/// Line and column of the most recent element read in the core RDL namespace branch of
		/// ReadObject. They are passed to ValueValidator so its messages can point at a location.
		/// They are instance state and are not reset between reads.
		/// </summary>
		private int _line;
		private int _col;
		/// <summary>
		/// Declarative mapping for the extension DocumentMap element. It is configured in the
		/// constructor and then used by both ReadObject and WriteObject.
		/// </summary>
		private readonly XmlSchema2 _documentMapSerializer = new XmlSchema2();

		public ReportSurrogate(RdlManager manager)
			: base(manager)
		{
			// The DocumentMap element is mapped with child elements for Source, NumberingStyle and
			// the list of Levels, and each Level element is mapped with its own NumberingStyle
			// child. The same mapping drives both reading and writing, so adding a property here
			// affects both.
			var ns = XNamespace.Get("http://schemas.datadynamics.com/reporting/2005/02/reportdefinition");
			this._documentMapSerializer.Element<DocumentMap>(ns)
				.Elements()
				.Add<DocumentMapSource>(x => x.Source)
				.Add<NumberingStyle>(x => x.NumberingStyle)
				.Add<List<DocumentMapLevel>>(x => x.Levels)
				.End();
			this._documentMapSerializer.Element<DocumentMapLevel>(ns + "Level")
				.Elements()
				.Add<NumberingStyle>(x => x.NumberingStyle)
                .End();
		}

		public override string ElementName => "Report";

		public override Type ObjectType => typeof(Report);

		/// <summary>
		/// Builds a Report from the reader, which must be positioned on the Report start element in
		/// Manager.NamespaceUri. Otherwise it registers an error and returns null without moving
		/// the reader. The loop runs until the matching Report end element. Each child element is
		/// either consumed by a helper or read as text, and afterwards legacy theme data is folded
		/// into Themes.
		/// </summary>
		protected override object ReadObject(ReportXmlReader reader)
		{
			Manager.RegisterVerbose("Begin Report Surrogate OnRead");
            if (!reader.IsStartElement(ElementName, Manager.NamespaceUri))
            {
                Manager.RegisterError("Invalid Element type ({0}), Report required.",reader.Name);
                return null;
            }

			Report report = (Report)Manager.CreateComponent(typeof(Report));

			// Each pass moves to the next node. Text, whitespace and other non-element nodes are
			// skipped, and the loop stops at the first end element whose local name is Report.
			while (reader.Read())
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
						break;
					continue;
				}

				string nodeName;
				// Children in the extension namespace. This switch has no default branch, so an
				// unknown extension element raises no warning; its inner nodes are then met one by
				// one by this same loop.
				if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
				{
					nodeName = reader.LocalName;

					switch (nodeName)
					{
						case "LocalizationResources":
							ProcessLocalizationResourcesElement(reader, report.LocalizationResources);
							break;
						case "Layers":
							ProcessLayersElement(report, reader);
							break;
						case "DefaultLayer":
							// The DefaultLayer element fills the collection's existing default
							// layer in place rather than adding a new one. Passing true makes the
							// reader ignore any Name child, so the default layer keeps its name.
							ProcessLayerElement(reader, report.Layers.DefaultLayer, true);
							break;
						case "ReportStyleSheet":
							ProcessReportStyleSheetElement(reader, report);
							break;
						case "EmbeddedStyleSheets":
							report.EmbeddedStyleSheets.AddRange(ProcessEmbeddedStyleSheetsElement(reader));
							break;
						case "ReportThemes":
							report.Themes.AddRange(ProcessReportThemes(reader));
							break;
						case "Name":
							report.Name = reader.ReadString();
							break;
						// A CollateBy value that is not a member of the enum throws
						// ArgumentException. The exception is swallowed, so the report keeps its
						// current CollateBy and no warning is registered.
						case "CollateBy":
							try
							{
								report.CollateBy = (CollateBy)Enum.Parse(typeof(CollateBy), reader.ReadString());
							}
							catch (ArgumentException)
							{
								// ignore
							}
							break;
						case "DocumentMap":
							_documentMapSerializer.Read(reader, report.DocumentMap);
							break;
						// The whole int range is accepted. _line and _col are only updated in the
						// RDL branch below, so any error reported here carries the position of the
						// most recent core RDL element rather than this one.
						case "StartPageNumber":
							report.StartPageNumber = ValueValidator.ValidateInteger(reader.ReadString(), "StartPageNumber", int.MinValue, int.MaxValue, _line, _col);
							break;
					}
				}
				else if (Manager.IsRdlNamespace(reader.NamespaceURI))
				{
					_line = reader.LineNumber;
					_col = reader.LinePosition;
					nodeName = reader.LocalName;
					switch (nodeName)
					{
						case "Description":
							report.Description = reader.ReadString();
							break;
						case "Author":
							report.Author = reader.ReadString();
							break;
						case "AutoRefresh":
							report.AutoRefresh = ValueValidator.ValidateInteger(reader.ReadString(), "AutoRefresh", 0, int.MaxValue, _line, _col);
							break;
						case "ReportParameters":
							report.ReportParameters.AddRange(ProcessReportParametersElement(reader));
							break;
						case "DataSources":
							ProcessDataSourceElement(reader, report.DataSources);
							break;
						case "DataSets":
							ProcessDataSetElement(reader, report.DataSets);
							break;
						case "Body":
							report.Body = ProcessBodyElement(reader);
							break;
						// The Custom serializer is looked up by element name and namespace. If
						// none is registered, the element is not consumed here, and its inner
						// nodes are then visited by the outer loop.
						case "Custom":
							ReportObjectSerializer customSurrogate = Manager.Surrogates.GetSurrogate(nodeName, Manager.NamespaceUri);
							if (customSurrogate != null)
								report.Custom = customSurrogate.Read(reader) as Custom;
							break;
						case "Code":
							report.Code = TextNormalizer.NormalizeLineEndings(reader.ReadString());
							break;
						// Width, page size and margins are all checked against the range 0 to 160.
						// InteractiveHeight and InteractiveWidth below only get a lower bound of
						// 0.
						case "Width":
							report.Width = ValueValidator.ValidateLength(reader.ReadString(), "Width", 0f, 160f);
							break;
						case "PageHeader":
							ReportObjectSerializer headerSurrogate = Manager.Surrogates.GetSurrogate(typeof(PageHeaderFooter));
							if (headerSurrogate != null)
								report.PageHeader = headerSurrogate.Read(reader) as PageHeaderFooter;
							break;
						case "PageFooter":
							ReportObjectSerializer footerSurrogate = Manager.Surrogates.GetSurrogate(typeof(PageHeaderFooter));
							if (footerSurrogate != null)
								report.PageFooter = footerSurrogate.Read(reader) as PageHeaderFooter;
							break;
						case "PageHeight":
							report.PageHeight = ValueValidator.ValidateLength(reader.ReadString(), "PageHeight", 0f, 160f);
							break;
						case "PageWidth":
							report.PageWidth = ValueValidator.ValidateLength(reader.ReadString(), "PageWidth", 0f, 160f);
							break;
						case "LeftMargin":
							report.LeftMargin = ValueValidator.ValidateLength(reader.ReadString(), "LeftMargin", 0f, 160f);
							break;
						case "RightMargin":
							report.RightMargin = ValueValidator.ValidateLength(reader.ReadString(), "RightMargin", 0f, 160f);
							break;
						case "TopMargin":
							report.TopMargin = ValueValidator.ValidateLength(reader.ReadString(), "TopMargin", 0f, 160f);
							break;
						case "BottomMargin":
							report.BottomMargin = ValueValidator.ValidateLength(reader.ReadString(), "BottomMargin", 0f, 160f);
							break;
						case "InteractiveHeight":
							report.InteractiveHeight = ValueValidator.ValidateLength(reader.ReadString(), "InteractiveHeight", 0f);
							break;
						case "InteractiveWidth":
							report.InteractiveWidth = ValueValidator.ValidateLength(reader.ReadString(), "InteractiveWidth", 0f);
							break;
						case "EmbeddedImages":
							report.EmbeddedImages.AddRange(ProcessEmbeddedImagesElement(reader));
							break;
						case "Language":
							report.Language = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "CodeModules":
							report.CodeModules.AddRange(ProcessCodeModules(reader));
							break;
						case "Classes":
							report.Classes.AddRange(ProcessCodeClasses(reader));
							break;
						case "DataTransform":
							report.DataTransform = reader.ReadString();
							break;
						case "DataSchema":
							report.DataSchema = reader.ReadString();
							break;
						case "DataElementName":
							report.DataElementName = reader.ReadString();
							break;
						// Unlike CollateBy, an unrecognized DataElementStyle is reported through
						// ValueValidator with the recorded line and column, and the property keeps
						// its previous value.
						case "DataElementStyle":
							try
							{
								report.DataElementStyle = (DataElementStyle)Enum.Parse(typeof(DataElementStyle), reader.ReadString());
							}
							catch (ArgumentException)
							{
								ValueValidator.ProcessInvalidDataTypeError("DataElementStyle", _line, _col);
							}
							break;
						// The custom-properties serializer is given only the reader. The
						// destination collection is pushed onto Manager.Context just before Read,
						// so the push and the Read call must stay together and in this order.
						case "CustomProperties":
							ReportObjectSerializer cpts = Manager.Surrogates.GetSurrogate(reader.LocalName, Manager.NamespaceUri);
							if (cpts == null) break;
							Manager.Context.Push(report.CustomProperties);
							cpts.Read(reader);
							break;
						case "ConsumeContainerWhitespace":
							report.ConsumeContainerWhitespace = reader.ReadBool();
							break;
						// Unknown core RDL elements produce a warning but are not skipped, so
						// their children are read as further iterations of this loop.
						default:
							Manager.RegisterWarning("Unexpected node for Report: {0}", reader.LocalName);
							break;
					}
				}
			}
			// Runs after every child has been read, so that themes read from ReportThemes take
			// priority over the legacy custom property.
			EnsureThemes(report);
			Manager.RegisterVerbose("End Report surrogate OnRead");
			return report;
		}

        private static void EnsureThemes(Report report)
        {
#pragma warning disable 612, 618
            if (report.Themes.Count > 0)
                return;
            // The indexer lookup is by name and is expected to yield null when no Theme property
            // exists. In that case the report is left unchanged.
            var themeNode = report.CustomProperties["Theme"];
            if (themeNode != null)
            {
                report.Themes.Add((string) themeNode.Value);
                report.CustomProperties.Remove(themeNode);
            }
#pragma warning restore 612, 618
        }

		/// <summary>
		/// Reads a Classes element into a CodeClassCollection. Every child element, whatever its
		/// name, becomes one CodeClass filled from its ClassName and InstanceName children. The
		/// loop ends at the end element whose name matches the one the reader started on.
		/// </summary>
		private CodeClassCollection ProcessCodeClasses(ReportXmlReader reader)
		{
			Manager.RegisterVerbose("Begin ReadCodeClasses");
			string rootNodeName = reader.LocalName;
			CodeClassCollection ccc = new CodeClassCollection();
			while (reader.Read())
			{
				XmlNodeType nodeType = reader.NodeType;
				if (nodeType != XmlNodeType.Element)
				{
					if (nodeType == XmlNodeType.EndElement && (reader.LocalName == rootNodeName))
					{
						break;
					}
				}
				else
				{
					CodeClass cc = new CodeClass();
					// For an empty element such as <Class/> there is no end tag to find, so the
					// inner loop is skipped and a CodeClass with default names is still added.
					if (!reader.IsEmptyElement)
					while (reader.Read())
					{
						nodeType = reader.NodeType;
						if (nodeType == XmlNodeType.Element)
						{
							string nodeName = reader.LocalName;
							switch (nodeName)
							{
                                case "ClassName":
									cc.ClassName = reader.ReadString();
									break;
                                case "InstanceName":
									cc.InstanceName = reader.ReadString();
									break;
								default:
									Manager.RegisterWarning("Unexpected node for Code Class: {0},", reader.LocalName);
									break;
							}
						}
						else if (nodeType == XmlNodeType.EndElement && (reader.LocalName == "Class"))
						{
							break;
						}
					}
					ccc.Add(cc);
				}
			}
			Manager.RegisterVerbose("End ReadCodeClasses");
			return ccc;
		}

		/// <summary>
		/// Collects the text of every child element of CodeModules, in document order, whatever the
		/// child's name. The result is returned as an array for CodeModules.AddRange.
		/// </summary>
		private string[] ProcessCodeModules(ReportXmlReader reader)
		{
			Manager.RegisterVerbose("Begin ReadCodeModules");
			var rootNodeName = reader.LocalName;
			var modules = new StringCollection();
			while (reader.Read())
			{
				var nodeType = reader.NodeType;
				// ReadString consumes the element's text content. An element with no text adds an
				// empty string to the list.
				if (nodeType == XmlNodeType.Element)
				{
					var x = string.Empty;
					x = reader.ReadString();
					modules.Add(x);
				}
				else if (nodeType == XmlNodeType.EndElement && (reader.LocalName == rootNodeName))
				{
					break;
				}
			}
			Manager.RegisterVerbose("End ReadCodeModules");
			var strArr = new string[modules.Count];
			modules.CopyTo(strArr, 0);
			return strArr;
		}
		/// <summary>
		/// Reads EmbeddedImages into a new collection. Each EmbeddedImage child is delegated to the
		/// registered EmbeddedImage serializer, and results that are not an EmbeddedImage,
		/// including null, are dropped. Any other child gets a warning and is skipped.
		/// </summary>
		private EmbeddedImageCollection ProcessEmbeddedImagesElement(ReportXmlReader reader)
		{
			Manager.RegisterVerbose("Begin ReadEmbeddedImages");
			string rootNodeName = reader.LocalName;
			EmbeddedImageCollection eic = new EmbeddedImageCollection();
			while (reader.Read())
			{
				XmlNodeType nodeType = reader.NodeType;

				if (nodeType != XmlNodeType.Element)
				{
					if (nodeType == XmlNodeType.EndElement && (reader.LocalName == rootNodeName))
					{
						break;
					}
				}
				else
				{
					// The surrogate is looked up once per child element, and its Read call assumes
					// the lookup returned a serializer.
					ReportObjectSerializer eiSurrogate = Manager.Surrogates.GetSurrogate(typeof(EmbeddedImage));
					string nodeName = reader.LocalName;
					if (nodeName == "EmbeddedImage")
					{
						EmbeddedImage ei = eiSurrogate.Read(reader) as EmbeddedImage;
						if (ei != null)
							eic.Add(ei);
					}
					else
					{
						Manager.RegisterWarning("Unexpected node for EmbeddedImages: {0},",
							reader.LocalName);
						// Skip moves past the whole unexpected element, including its descendants,
						// so none of them are mistaken for siblings of EmbeddedImage.
						reader.Skip();
					}
				}
			}
			Manager.RegisterVerbose("End ReadEmbeddedImages");
			return eic;
		}
		/// <summary>
		/// Same pattern as the embedded-image reader, for EmbeddedStyleSheet children of the
		/// extension EmbeddedStyleSheets element. It returns a list that ReadObject appends to the
		/// report's collection.
		/// </summary>
		private IEnumerable<EmbeddedStyleSheet> ProcessEmbeddedStyleSheetsElement(ReportXmlReader reader)
		{
			Manager.RegisterVerbose("Begin ReadEmbeddedStyleSheets");
			string rootNodeName = reader.LocalName;
			var subStyleSheets = new List<EmbeddedStyleSheet>();
			while (reader.Read())
			{
				XmlNodeType nodeType = reader.NodeType;

				if (nodeType != XmlNodeType.Element)
				{
					if (nodeType == XmlNodeType.EndElement && (reader.LocalName == rootNodeName))
					{
						break;
					}
				}
				else
				{
					ReportObjectSerializer sss = Manager.Surrogates.GetSurrogate(typeof(EmbeddedStyleSheet));
					string nam = reader.LocalName;
					if (nam == "EmbeddedStyleSheet")
					{
						if ((sss.Read(reader) is EmbeddedStyleSheet subStyleSheet))
						{
							subStyleSheets.Add(subStyleSheet);
						}
					}
					else
					{
						Manager.RegisterWarning("Unexpected node for EmbeddedStyleSheets: {0},",
							reader.LocalName);
						reader.Skip();
					}
				}
			}
			Manager.RegisterVerbose("End ReadEmbeddedStyleSheets");
			return subStyleSheets;
		}

		/// <summary>
		/// Builds a Body from the reader's children up to the Body end element. Recognized children
		/// are ReportItems, Columns, ColumnSpacing, Style and Height. Any other child is passed
		/// over without a warning, and its inner nodes are then visited by this same loop.
		/// </summary>
		private Body ProcessBodyElement(ReportXmlReader reader)
		{
			Manager.RegisterVerbose("Begin ReadBody");

			Body body = (Body)Manager.CreateComponent(typeof(Body));

			while (reader.Read())
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					// The loop stops at the first end element named Body, so the position depends
					// on the body's own children not containing an element called Body.
					if (reader.NodeType == XmlNodeType.EndElement && "Body" == reader.LocalName)
						break;
					continue;
				}
				string localName = reader.LocalName;
				if (localName == null)
					continue;
				switch (localName)
				{
					// The body's ReportItems collection is pushed onto Manager.Context and then
					// filled by the ReportItems serializer. In this switch, continue resumes the
					// while loop with the next Read.
					case "ReportItems":
						ReportObjectSerializer reportItemsSurrogate = Manager.Surrogates.GetSurrogate("ReportItems", Manager.NamespaceUri);
						if (reportItemsSurrogate == null)
							continue;
						Manager.Context.Push(body.ReportItems);
						reportItemsSurrogate.Read(reader);
						continue;
					case "Columns":
						// Columns must be between 1 and 1000. The position passed along is the one
						// recorded for the report-level element that started the body.
						body.Columns = ValueValidator.ValidateInteger(reader.ReadString(), "Columns", 1, 1000, _line, _col);
						continue;
					case "ColumnSpacing":
						body.ColumnSpacing = ValueValidator.ValidateLength(reader.ReadString(), "ColumnSpacing", 0f, 160f);
						continue;
					case "Style":
						ReportObjectSerializer bodyStyleSurrogate = Manager.Surrogates.GetSurrogate("Style", Manager.NamespaceUri);
						if (bodyStyleSurrogate == null)
							continue;
						body.Style = bodyStyleSurrogate.Read(reader) as Style;
						continue;
					case "Height":
						body.Height = ValueValidator.ValidateLength(reader.ReadString(), "Height", 0f, 160f);
						continue;
				}
			}
			Manager.RegisterVerbose("End ReadBody");

			return body;
		}

		/// <summary>
		/// Appends each DataSet child to the given collection through the registered DataSet
		/// serializer. Results that are not an IDataSet are dropped, and unexpected children get a
		/// warning and are skipped along with their subtrees.
		/// </summary>
		private void ProcessDataSetElement(ReportXmlReader reader, DataSetCollection destinationCollection)
		{
			Manager.RegisterVerbose("Begin ReadDataSets");
			string rootNodeName = reader.LocalName;

			while (reader.Read())
			{
				XmlNodeType nodeType = reader.NodeType;

				if (nodeType != XmlNodeType.Element)
				{
					if (nodeType == XmlNodeType.EndElement && (reader.LocalName == rootNodeName))
					{
						break;
					}
				}
				else
				{
					ReportObjectSerializer dataSetSurrogate = Manager.Surrogates.GetSurrogate(typeof(DataSet));
					string nam = reader.LocalName;
					if (nam == "DataSet")
					{
						if ((dataSetSurrogate.Read(reader) is IDataSet dataSetObject))
						{
							destinationCollection.Add(dataSetObject);
						}
					}
					else
					{
						Manager.RegisterWarning("Unexpected node for DataSets: {0},",
							reader.LocalName);
						reader.Skip();
					}
				}
			}
			Manager.RegisterVerbose("End ReadDataSets");
		}

		#region IL Reading

		/// <summary>
		/// Adds one Layer to the report for each Layer child found before the Layers element ends.
		/// HasChildElementBefore moves the reader forward and positions it on the next child
		/// element.
		/// </summary>
		private void ProcessLayersElement(Report report, ReportXmlReader reader)
		{
			while(HasChildElementBefore(reader, "Layers"))
			{
				var isLayer = string.Equals(reader.LocalName, "Layer");
				// Children that are not Layer elements are passed over, and the next check moves
				// the reader forward again.
				if (!isLayer) continue;
				var tempReport = ProcessLayerElement(report, reader);
				report.Layers.Add(tempReport);
			}
		}

		private Layer ProcessLayerElement(Report report, ReportXmlReader reader)
		{
			var layer = new Layer();
			ProcessLayerElement(reader, layer, false);
			return layer;
		}

		/// <summary>
		/// Fills a layer from its child elements until the closing DefaultLayer or Layer tag,
		/// depending on isDefault. Children with other names are ignored without a warning.
		/// </summary>
		private void ProcessLayerElement(ReportXmlReader reader, Layer layer, bool isDefault)
		{
			while (HasChildElementBefore(reader, isDefault ? "DefaultLayer" : "Layer"))
			{
				string localName = reader.LocalName;
				switch (localName)
				{
					case LayerElementNames.Name:
						// The default layer's name is never taken from the XML. This matches
						// WriteLayer, which leaves out Name for a layer called default.
						if (!isDefault)
							layer.Name = reader.ReadString();
						break;
					case LayerElementNames.TargetDevice:
						layer.TargetDevice = ReaderExtensions.ReadEnum(reader, layer.TargetDevice, false);
						break;
					case LayerElementNames.DesignerLock:
						layer.DesignerLock = reader.ReadBool();
						break;
					case LayerElementNames.DesignerVisible:
						layer.DesignerVisible = reader.ReadBool();
						break;
					case LayerElementNames.DesignerTransparency:
						// XmlConvert.ToSingle reads the value in invariant XML format, so "0.5"
						// parses the same under any culture. Text that is not a valid float
						// throws.
						layer.DesignerTransparency = XmlConvert.ToSingle(reader.ReadString());
						break;
				}
			}
		}

		#endregion

		/// <summary>
		/// Appends each DataSource child to the given collection through the registered DataSource
		/// serializer. Results that are not a DataSource are dropped, and unexpected children get a
		/// warning and are skipped.
		/// </summary>
		private void ProcessDataSourceElement(ReportXmlReader reader, DataSourceCollection destinationCollection)
		{
			Manager.RegisterVerbose("Begin ReadDataSources");
			string rootNodeName = reader.LocalName;

			while (reader.Read())
			{
				XmlNodeType nodeType = reader.NodeType;

				if (nodeType != XmlNodeType.Element)
				{
					if (nodeType == XmlNodeType.EndElement && (reader.LocalName == rootNodeName))
					{
						break;
					}
				}
				else
				{
					ReportObjectSerializer dataSourceSurrogate = Manager.Surrogates.GetSurrogate(typeof(DataSource));
					string nam = reader.LocalName;
					if (nam == "DataSource")
					{
						if ((dataSourceSurrogate.Read(reader) is DataSource dataSourceObject))
						{
							destinationCollection.Add(dataSourceObject);
						}
					}
					else
					{
						Manager.RegisterWarning("Unexpected node for DataSources: {0},", reader.LocalName);
						reader.Skip();
					}
				}
			}
			Manager.RegisterVerbose("End ReadDataSources");
		}

		/// <summary>
		/// Collects the text of every child element of ReportThemes, whatever its name, into an
		/// array. Empty entries are kept here; the writer leaves them out.
		/// </summary>
		private string[] ProcessReportThemes(ReportXmlReader reader)
		{
			StringCollection themes = new StringCollection();
			Manager.RegisterVerbose("Begin ReadReportThemes");
			string rootNodeName = reader.LocalName;
			while (reader.Read())
			{
				XmlNodeType nodeType = reader.NodeType;

				if (nodeType != XmlNodeType.Element)
				{
					if (nodeType == XmlNodeType.EndElement && (reader.LocalName == rootNodeName))
					{
						break;
					}
				}
				else
				{
					themes.Add(reader.ReadString());
				}
			}
			Manager.RegisterVerbose("End ReadReportThemes");
			var strArr = new string[themes.Count];
			themes.CopyTo(strArr, 0);
			return strArr;
		}

		/// <summary>
		/// Reads the extension ReportStyleSheet element into the report's StyleSheetSource and
		/// StyleSheetValue. Unknown children get a warning but are not skipped.
		/// </summary>
		private void ProcessReportStyleSheetElement(ReportXmlReader reader, Report report)
		{
			Manager.RegisterVerbose("Begin ReadReportStyleSheet");
			string rootNodeName = reader.LocalName;
			while (reader.Read())
			{
				XmlNodeType nodeType = reader.NodeType;

				if (nodeType != XmlNodeType.Element)
				{
					if (nodeType == XmlNodeType.EndElement && (reader.LocalName == rootNodeName))
					{
						break;
					}
				}
				else
				{
					switch (reader.LocalName)
					{
						case "StyleSheetSource":
							// Enum.Parse is not guarded here. A value that is not a
							// StyleSheetSource member throws ArgumentException out of the whole
							// read.
							report.StyleSheetSource = (StyleSheetSource)Enum.Parse(typeof(StyleSheetSource), reader.ReadString());
							break;
						case "StyleSheetValue":
							report.StyleSheetValue = (ExpressionInfo)reader.ReadString();
							break;
						default:
							Manager.RegisterWarning("Unexpected node for StyleSheet: {0},", reader.LocalName);
							break;
					}
				}
			}
			Manager.RegisterVerbose("End ReadReportStyleSheet");
		}

		/// <summary>
		/// Reads ReportParameters into a new collection using the registered ReportParameter
		/// serializer. Results that are not a ReportParameter are dropped, and unexpected children
		/// get a warning and are skipped.
		/// </summary>
		private ReportParameterCollection ProcessReportParametersElement(ReportXmlReader reader)
		{
			Manager.RegisterVerbose("Begin ReadReportParameters");
			string rootNodeName = reader.LocalName;
			ReportParameterCollection reportParameters = new ReportParameterCollection();
			while (reader.Read())
			{
				XmlNodeType nodeType = reader.NodeType;

				if (nodeType != XmlNodeType.Element)
				{
					if (nodeType == XmlNodeType.EndElement && (reader.LocalName == rootNodeName))
					{
						break;
					}
				}
				else
				{
					ReportObjectSerializer rpSurrogate = Manager.Surrogates.GetSurrogate(typeof(ReportParameter));

					string nam = reader.LocalName;
					if (nam == "ReportParameter")
					{
						if ((rpSurrogate.Read(reader) is ReportParameter reportParameterObj))
						{
							reportParameters.Add(reportParameterObj);
						}
					}
					else
					{
						Manager.RegisterWarning("Unexpected node for ReportParameters: {0},",
							reader.LocalName);
						reader.Skip();
					}
				}
			}
			Manager.RegisterVerbose("End ReadReportParameters");
			return reportParameters;
		}

		/// <summary>
		/// Fills the report's localization resources from LocalizationResource children. Each child
		/// is keyed by its Language attribute, and its Data entries go into the resource that the
		/// collection's indexer returns for that language.
		/// </summary>
		private void ProcessLocalizationResourcesElement(ReportXmlReader reader,
			LocalizationResourceCollection resources)
		{
			Manager.RegisterVerbose("Begin ReadLocalizationResources");
			string rootNodeName = reader.LocalName;
			// A self-closing element has no end tag. Reading on would walk into the report's
			// following siblings, so the method returns at once.
			if (reader.IsEmptyElement)
				return;

			while (reader.Read())
			{
				if (reader.NodeType != XmlNodeType.Element)
				{
					if (reader.NodeType == XmlNodeType.EndElement && (reader.LocalName == rootNodeName))
					{
						break;
					}
				}
				else
				{
					switch (reader.LocalName)
					{
						case "LocalizationResource":
							// A resource without a non-empty Language attribute cannot be keyed.
							// It is skipped whole, and continue goes straight to the next Read.
							string localeId = reader.GetAttribute("Language");
							if (string.IsNullOrEmpty(localeId))
							{
								reader.Skip();
								continue;
							}
							else
							{
								// If two resources share a language, both feed the same entry from
								// the indexer, so their data are merged in document order.
								ProcessLocalizationResourceElement(reader, resources[localeId]);
							}
							break;
						default:
							Manager.RegisterWarning("Unexpected node for LocalizationResources: {0},", reader.LocalName);
							reader.Skip();
							break;
					}
				}
			}

			Manager.RegisterVerbose("End ReadLocalizationResources");
		}

		private void ProcessLocalizationResourceElement(ReportXmlReader reader, LocalizationResource resource)
		{
			Manager.RegisterVerbose("Begin ReadLocalizationResource");

			string rootNodeName = reader.LocalName;
			while (reader.Read())
			{
				XmlNodeType nodeType = reader.NodeType;

				if (nodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case "Data":
							ProcessLocalizationResourceDataElement(reader, resource);
							break;
						default:
							Manager.RegisterWarning("Unexpected node for LocalizationResource: {0},", reader.LocalName);
							reader.Skip();
							break;
					}
				}
				else
					if (nodeType == XmlNodeType.EndElement && reader.LocalName == rootNodeName)
					break;
			}

			Manager.RegisterVerbose("End ReadLocalizationResource");
		}

		/// <summary>
		/// Reads one Data element, holding Name and Value, into the resource. If Name appears more
		/// than once, the last one wins. If Value is missing, the empty string is stored. An entry
		/// with a missing or empty Name is discarded.
		/// </summary>
		private void ProcessLocalizationResourceDataElement(ReportXmlReader reader, LocalizationResource resource)
		{
			Manager.RegisterVerbose("Begin ReadLocalizationResourceData");

			string rootNodeName = reader.LocalName;
			string name = null;
			string value = string.Empty;
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case "Name":
							name = reader.ReadString();
							break;
						case "Value":
							value = reader.ReadString();
							break;
						default:
							Manager.RegisterWarning("Unexpected node for LocalizationResource data: {0},", reader.LocalName);
							reader.Skip();
							break;
					}
				}
				else
					if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == rootNodeName)
						break;
			}
			// For example, <Data><Name>Title</Name></Data> adds Title with an empty value, while
			// <Data><Value>x</Value></Data> adds nothing.
			if (!string.IsNullOrEmpty(name))
				resource.AddResourceValue(name, value);

			Manager.RegisterVerbose("End ReadLocalizationResourceData");
		}

		/// <summary>
		/// Writes the report as a Report element in the default namespace. The element order is
		/// fixed by the sequence of calls below. Most properties are written only when they differ
		/// from their default, while Width and Body, including Body's Height, are always written. A
		/// null report logs a warning and writes nothing.
		/// </summary>
		protected override void WriteObject(object reportObject, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin Report Surrogate OnWrite");

			if (reportObject == null)
			{
				Manager.RegisterWarning("ReportSurrogate: ReportObject is null. Cannont Serialize object to XML");
				return;
			}

			writer.WriteStartElement(ElementName, Manager.GetNamespaceUri(NamespaceUriIdentifier.Default));
			var report = (Report)reportObject;

			if (report.Author.Length > 0)
				writer.WriteElementString("Author", report.Author);

			if (report.AutoRefresh != Manager.Defaults.AutoRefreshDefault)
				writer.WriteElementString("AutoRefresh", XmlConvert.ToString(report.AutoRefresh));

			// The report's Name goes into the extension namespace with the dd prefix, which is
			// where ReadObject looks for it.
			if (!string.IsNullOrEmpty(report.Name))
				writer.WriteElementString("dd", "Name", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), report.Name);

			if (report.PageHeader != null)
			{
				ReportObjectSerializer surrogate = Manager.Surrogates.GetSurrogate("PageHeaderFooter", NamespaceURI);
				if (surrogate != null)
				{
					Manager.RegisterVerbose("Returned PageHeaderFooter Surrogate for the page header");

					// The same PageHeaderFooter serializer is used for both header and footer. The
					// element name pushed onto Manager.Context just before Write is the only thing
					// that differs between the two call sites.
					Manager.Context.Push("PageHeader");
					surrogate.Write(report.PageHeader, writer);
				}
			}

			WriteBody(report.Body, writer);

			if (report.PageFooter != null)
			{
				ReportObjectSerializer surrogate = Manager.Surrogates.GetSurrogate("PageHeaderFooter", NamespaceURI);
				if (surrogate != null)
				{
					Manager.RegisterVerbose("Returned PageHeaderFooter Surrogate for the page footer");

					Manager.Context.Push("PageFooter");
					surrogate.Write(report.PageFooter, writer);
				}
			}

            // Undefined margins and margins equal to zero are both left out, so reading the output
            // back leaves those margins at whatever the new Report starts with.
            if ( ! report.BottomMargin.IsUndefined && report.BottomMargin != NormalMarginDefault)
				writer.WriteElementString("BottomMargin", (string)report.BottomMargin);

			if (report.Code.Length > 0)
				writer.WriteElementString("Code", report.Code);

			// Report is treated as the implicit DataElementName. A name of exactly Report, like an
			// empty one, is not written.
			if (report.DataElementName.Length > 0 && report.DataElementName != "Report")
				writer.WriteElementString("DataElementName", report.DataElementName);

			if (report.DataElementStyle != DataElementStyle.AttributeNormal)
				writer.WriteElementString("DataElementStyle", report.DataElementStyle.ToString());

			if (report.DataSchema.Length > 0)
				writer.WriteElementString("DataSchema", report.DataSchema);

			if (report.DataTransform.Length > 0)
				writer.WriteElementString("DataTransform", report.DataTransform);

			if (report.Description.Length > 0)
				writer.WriteElementString("Description", report.Description);

			if (report.Language != ExpressionInfo.EmptyString)
				writer.WriteElementString("Language", report.Language.ToString());

            if ( ! report.LeftMargin.IsUndefined && report.LeftMargin != NormalMarginDefault)
				writer.WriteElementString("LeftMargin", (string)report.LeftMargin);

			// StartPageNumber belongs to the extension namespace and is left out when it is 1.
			if (report.StartPageNumber != 1)
			{
				writer.WriteElementString("dd", "StartPageNumber", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(report.StartPageNumber));
			}

            if ( ! report.PageHeight.IsUndefined )
                writer.WriteElementString("PageHeight", (string)report.PageHeight);

            if ( ! report.PageWidth.IsUndefined )
                writer.WriteElementString("PageWidth", (string)report.PageWidth);

            if ( ! report.RightMargin.IsUndefined && report.RightMargin != NormalMarginDefault)
				writer.WriteElementString("RightMargin", (string)report.RightMargin);

            if ( ! report.TopMargin.IsUndefined && report.TopMargin != NormalMarginDefault)
				writer.WriteElementString("TopMargin", (string)report.TopMargin);

			// Interactive sizes are written only when they differ from the page sizes, compared
			// with Length's != operator. For example, PageWidth 8.5in with InteractiveWidth 8.5in
			// writes nothing here, while 11in would be written.
			if (report.InteractiveWidth != report.PageWidth)
				writer.WriteElementString("InteractiveWidth", (string)report.InteractiveWidth);

			if (report.InteractiveHeight != report.PageHeight)
				writer.WriteElementString("InteractiveHeight", (string)report.InteractiveHeight);

			// Width is written unconditionally, even when undefined, unlike the page and margin
			// lengths above.
			writer.WriteElementString("Width", (string)report.Width);

			if (report.ConsumeContainerWhitespace != report.ConsumeContainerWhitespaceDefaultValue)
				writer.WriteElementString("ConsumeContainerWhitespace", report.ConsumeContainerWhitespace.ToString());

			if (report.ReportParameters != null)
				WriteReportParameters(report.ReportParameters, writer);

			if (report.Classes != null)
				WriteCodeClasses(report.Classes, writer);

			if (report.EmbeddedImages != null)
				WriteEmbeddedImages(report.EmbeddedImages, writer);

			if (report.EmbeddedStyleSheets != null)
				WriteEmbeddedStyleSheets(report.EmbeddedStyleSheets, writer);

			if (report.DataSources != null)
				WriteDataSources(report.DataSources, writer);

			if (report.DataSets != null)
				WriteDataSets(report.DataSets, writer);

			if (report.LocalizationResources.Count > 0)
				WriteLocalizationResources(report.LocalizationResources, writer);

			if (report.CollateBy != CollateBy.None)
				writer.WriteElementString("dd", "CollateBy", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), report.CollateBy.ToString());

			if (report.Layers.Count > 0)
				WriteLayers(report.Layers, writer);

			// Custom is written only when its InnerXML is non-empty, which also assumes Custom
			// itself is not null.
			if (report.Custom.InnerXML.Length > 0)
			{
				ReportObjectSerializer surrogate = Manager.Surrogates.GetSurrogate("Custom", NamespaceURI);
				if (surrogate != null)
				{
					Manager.RegisterVerbose("Returned Custom Surrogate");
					surrogate.Write(report.Custom, writer);
				}
			}

			if (report.CustomProperties.Count > 0)
			{
				//serialize merged but remove master report.
				IEnumerable<CustomPropertyDefinition> cprops;
#pragma warning disable 612
                // For a merged report, a custom property named MasterReport, matched without
                // regard to case, is left out, and all other custom properties are written.
                if (!report.IsMerged)
#pragma warning restore 612 
                    cprops = report.CustomProperties;
				else
					cprops = report.CustomProperties.Where(cp => !cp.Name.Equals("MasterReport", StringComparison.InvariantCultureIgnoreCase));

				Manager.Surrogates.GetSurrogate("CustomProperties", Manager.NamespaceUri).Write(cprops, writer);
			}

			if (report.CodeModules != null)
				WriteCodeModules(report.CodeModules, writer);

			if (report.Themes != null)
				WriteReportThemes(report.Themes, writer);

			WriteReportStyleSheet(report, writer);

            // The document map is written through the declarative mapping only when it differs
            // from its default state.
            if ( ! report.DocumentMap.IsDefault())
                this._documentMapSerializer.Write(writer, report.DocumentMap);

			Manager.RegisterVerbose("End Report Surrogate OnWrite");
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes ReportThemes with one ThemeUri child for each non-empty theme string. A null or
		/// empty collection writes nothing, and empty strings are logged and left out.
		/// </summary>
		private void WriteReportThemes(StringCollection themes, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteReportThemes");

			if (themes == null || themes.Count == 0)
			{
				Manager.RegisterVerbose("ReportThemes passed in are are null");
				return;
			}
			writer.WriteStartElement("dd", "ReportThemes", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
			foreach (var strTheme in themes)
			{
				if (strTheme.Length == 0)
					Manager.RegisterVerbose("ReportThemes passed in is empty");
				else
					writer.WriteElementString("ThemeUri", strTheme);
			}

			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteReportThemes");
		}

		/// <summary>
		/// Writes ReportStyleSheet unless both parts hold their defaults, which are an External
		/// source and an empty value. Inside the element, each part is written only when it differs
		/// from its default.
		/// </summary>
		private void WriteReportStyleSheet(Report report, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteReportStyleSheet");

			if (report.StyleSheetSource == StyleSheetSource.External && report.StyleSheetValue == ExpressionInfo.EmptyString)
			{
				Manager.RegisterVerbose("StyleSheet have default values");
				return;
			}
			writer.WriteStartElement("dd", "ReportStyleSheet", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));

			if (report.StyleSheetSource != StyleSheetSource.External)//default in schema
				writer.WriteElementString("StyleSheetSource", report.StyleSheetSource.ToString());

			if (report.StyleSheetValue != ExpressionInfo.EmptyString)
				writer.WriteElementString("StyleSheetValue", (string)report.StyleSheetValue);

			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteReportStyleSheet");
		}

		/// <summary>
		/// Writes ReportParameters by delegating each parameter to the registered ReportParameter
		/// serializer. A null or empty collection writes nothing.
		/// </summary>
		private void WriteReportParameters(ReportParameterCollection reportParameters, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteReportParameters");

			if (reportParameters == null)
			{
				Manager.RegisterVerbose("ReportParameters passed in are are null");
				return;
			}
			if (reportParameters.Count == 0)
			{
				Manager.RegisterVerbose("ReportParameters passed in are are null");
				return;
			}

			// Only the first parameter's name is checked. If it is empty, no parameters are
			// written at all, even when later ones have names; otherwise every parameter,
			// including any with an empty name, is written.
			if (reportParameters[0].Name.Length == 0)
			{
				Manager.RegisterVerbose("ReportParamter passed in is empty");
				return;
			}
			writer.WriteStartElement("ReportParameters");
			ReportObjectSerializer rpSurrogate = Manager.Surrogates.GetSurrogate(typeof(ReportParameter));

			foreach (ReportParameter rp in reportParameters)
			{
				rpSurrogate.Write(rp, writer);
			}
			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriterReportParameters");
		}

		/// <summary>
		/// Writes LocalizationResources with one LocalizationResource child per language.
		/// ReadObject only calls this when the collection is non-empty.
		/// </summary>
		private void WriteLocalizationResources(LocalizationResourceCollection resources, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteLocalizationResources");

			writer.WriteStartElement("dd", "LocalizationResources", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));

			foreach (KeyValuePair<string, LocalizationResource> resource in resources)
			{
				// Languages whose resource has no entries are left out, so a collection holding
				// only empty resources produces an empty LocalizationResources element.
				if (resource.Value.Count > 0)
					WriteLocalizationResource(resource.Key, resource.Value, writer);
			}

			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteLocalizationResources");
		}

		/// <summary>
		/// Writes layer data in the extension namespace. The default layer has its own DefaultLayer
		/// element, and every other layer goes under a Layers wrapper.
		/// </summary>
		private void WriteLayers(LayerCollection layers, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteReportLayers");

			var defaultLayer = layers.DefaultLayer;
			// The default layer is written only when it differs from the defaults of unlocked,
			// visible, zero transparency and all target devices, so a default layer with no
			// changes leaves no trace.
			if (defaultLayer.DesignerLock || !defaultLayer.DesignerVisible
				|| defaultLayer.DesignerTransparency != 0.0f
				|| defaultLayer.TargetDevice != TargetDevices.All)
				WriteLayer(defaultLayer, writer, "DefaultLayer");
			// A count of 1 is taken to mean only the default layer exists. With more, the wrapper
			// is written, and every layer not named default (compared without regard to case) goes
			// inside it.
			if (layers.Count > 1)
			{
				var nonDefaultLayers = layers.Where(x => !string.Equals(x.Name, "default",
					StringComparison.InvariantCultureIgnoreCase));
				writer.WriteStartElement("dd", "Layers", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
				foreach (var layer in nonDefaultLayers)
					WriteLayer(layer, writer, "Layer");
				writer.WriteEndElement();
			}


			Manager.RegisterVerbose("End WriteReportLayers");
		}

        /// <summary>
        /// Writes one layer element under the given name, with only the properties that differ from
        /// their defaults. A null layer writes nothing.
        /// </summary>
        private void WriteLayer(Layer layer, XmlWriter writer, string elementName)
        {
			if (layer == null)
				return;

			var layerNamespace = Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension);
			var ns = "dd";
			writer.WriteStartElement(ns, elementName, layerNamespace);
			// A layer named default in any letter case has no Name element. Its name would be
			// ignored on reading anyway.
			if (!string.Equals(layer.Name,"default",StringComparison.InvariantCultureIgnoreCase))
				writer.WriteElementString(ns, LayerElementNames.Name, layerNamespace, layer.Name);

			if (layer.TargetDevice != TargetDevices.All)
				writer.WriteElementString(ns, LayerElementNames.TargetDevice, layerNamespace, Convert.ToString(layer.TargetDevice));

			if (layer.DesignerLock)
				writer.WriteElementString(ns, LayerElementNames.DesignerLock, layerNamespace, XmlConvert.ToString(layer.DesignerLock));

			if (!layer.DesignerVisible)
				writer.WriteElementString(ns, LayerElementNames.DesignerVisible, layerNamespace, XmlConvert.ToString(layer.DesignerVisible));

			if (layer.DesignerTransparency != 0.0f)
				writer.WriteElementString(ns, LayerElementNames.DesignerTransparency, layerNamespace, XmlConvert.ToString(layer.DesignerTransparency));

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a LocalizationResource element with the culture as its Language attribute and one
		/// Data child per entry, in the order the entries are enumerated.
		/// </summary>
		private void WriteLocalizationResource(string culture, LocalizationResource resource, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteLocalizationResource");

			writer.WriteStartElement("LocalizationResource");
			writer.WriteAttributeString("Language", culture);

			foreach (var data in resource.Data)
			{
				WriteLocalizationResourceData(data.Key, data.Value, writer);
			}
			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteLocalizationResource");
		}

		/// <summary>
		/// Writes a Data element with Name and Value children, the shape that
		/// ProcessLocalizationResourceDataElement reads back.
		/// </summary>
		private void WriteLocalizationResourceData(string name, string value, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteLocalizationResourceData");

			writer.WriteStartElement("Data");
			writer.WriteElementString("Name", name);
			writer.WriteElementString("Value", value);
			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteLocalizationResourceData");
		}

		/// <summary>
		/// Writes EmbeddedImages by delegating each image to the registered EmbeddedImage
		/// serializer. A null or empty collection writes nothing.
		/// </summary>
		private void WriteEmbeddedImages(EmbeddedImageCollection embeddedImages, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteEmbeddedImages");

			if (embeddedImages == null || embeddedImages.Count == 0)
			{
				Manager.RegisterVerbose("EmbeddedImages passed in is either null or empty");
				return;
			}
			writer.WriteStartElement("EmbeddedImages");
			ReportObjectSerializer eiSurrogate =
				Manager.Surrogates.GetSurrogate(typeof(EmbeddedImage));

			foreach (EmbeddedImage ei in embeddedImages)
			{
				eiSurrogate.Write(ei, writer);
			}
			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteEmbeddedImages");
		}

		/// <summary>
		/// Writes the extension EmbeddedStyleSheets element by delegating each style sheet to its
		/// registered serializer. A null or empty list writes nothing.
		/// </summary>
		private void WriteEmbeddedStyleSheets(List<EmbeddedStyleSheet> embeddedStyleSheets, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteEmbeddedStyleSheets");

			if (embeddedStyleSheets == null || embeddedStyleSheets.Count == 0)
			{
				Manager.RegisterVerbose("EmbeddedStyleSheets passed in is either null or empty");
				return;
			}
			writer.WriteStartElement("dd", "EmbeddedStyleSheets", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
			ReportObjectSerializer sSheetSurrogate =
				Manager.Surrogates.GetSurrogate(typeof(EmbeddedStyleSheet));

			foreach (EmbeddedStyleSheet ss in embeddedStyleSheets)
			{
				sSheetSurrogate.Write(ss, writer);
			}
			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteEmbeddedStyleSheets");
		}

		/// <summary>
		/// Writes DataSources by delegating each source to the registered DataSource serializer. A
		/// null or empty collection writes nothing.
		/// </summary>
		private void WriteDataSources(DataSourceCollection dataSources, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteDataSources");

			if (dataSources == null || dataSources.Count == 0)
			{
				Manager.RegisterVerbose("DataSources passed in is either null or empty.");
				return;
			}

			writer.WriteStartElement("DataSources");
			ReportObjectSerializer dsSurrogate = Manager.Surrogates.GetSurrogate(typeof(DataSource));

			foreach (DataSource ds in dataSources)
			{
				dsSurrogate.Write(ds, writer);
			}
			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteDataSources");
		}

		/// <summary>
		/// Writes DataSets by delegating each item, as IDataSet, to the serializer registered for
		/// DataSet. A null or empty collection writes nothing.
		/// </summary>
		private void WriteDataSets(DataSetCollection dataSets, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteDataSets");

			if (dataSets == null || dataSets.Count == 0)
			{
				Manager.RegisterVerbose("DataSets passed in is either null or empty");
				return;
			}

			writer.WriteStartElement("DataSets");
			ReportObjectSerializer dsSurrogate = Manager.Surrogates.GetSurrogate(typeof(DataSet));

			foreach (IDataSet db in dataSets)
			{
				dsSurrogate.Write(db, writer);
			}
			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteDataSets");
		}

		/// <summary>
		/// Writes CodeModules with one CodeModule child per non-empty string. Nothing is written if
		/// the collection is null or empty, or if its first entry is empty.
		/// </summary>
		private void WriteCodeModules(StringCollection codeModules, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteCodeModules");

			if (codeModules == null)
			{
				Manager.RegisterVerbose("CodeModules passed in is null");
				return;
			}
			if (codeModules.Count == 0)
			{
				Manager.RegisterVerbose("CodeModules passed in is null");
				return;
			}
			// Only the first module decides whether the element appears. For example, ["",
			// "A.dll"] writes nothing, while ["A.dll", ""] writes a single CodeModule.
			if (codeModules[0].Length == 0)
			{
				Manager.RegisterVerbose("CodeModule passed in is empty");
				return;
			}
			writer.WriteStartElement("CodeModules");

			foreach (string codeModule in codeModules)
			{
				// Empty modules after the first are left out, so they are not read back as empty
				// strings.
				if (codeModule.Length > 0)
					writer.WriteElementString("CodeModule", codeModule);
			}
			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteCodeModules");
		}

		/// <summary>
		/// Writes Classes with one Class element per entry. ClassName and InstanceName are each
		/// written only when non-empty, and ProcessCodeClasses reads this same shape.
		/// </summary>
		private void WriteCodeClasses(CodeClassCollection codeClasses, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteCodeClasses");

			if (codeClasses == null || codeClasses.Count == 0)
			{
				Manager.RegisterVerbose("CodeClasses passed in is either null or empty");
				return;
			}

			writer.WriteStartElement("Classes");

			foreach (CodeClass codeClass in codeClasses)
			{
				writer.WriteStartElement("Class");
				// An entry with both names empty still produces an empty Class element, which the
				// reader turns back into a CodeClass.
				if (codeClass.ClassName.Length > 0)
					writer.WriteElementString("ClassName", codeClass.ClassName);
				if (codeClass.InstanceName.Length > 0)
					writer.WriteElementString("InstanceName", codeClass.InstanceName);
				writer.WriteEndElement();
			}

			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteCodeClasses");
		}

		/// <summary>
		/// Writes the Body element. Columns and ColumnSpacing are written only when they differ
		/// from their defaults, Height always, ReportItems only when there are any, and Style
		/// through its serializer when one is registered.
		/// </summary>
		private void WriteBody(Body body, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteBody");

			writer.WriteStartElement("Body");

			if (body.Columns != Manager.Defaults.ColumnDefault)
				writer.WriteElementString("Columns", XmlConvert.ToString(body.Columns));

            // ColumnSpacing is left out when it is undefined or equal to 0.5in.
            if ( ! body.ColumnSpacing.IsUndefined && body.ColumnSpacing != NarrowMarginDefault)
				writer.WriteElementString("ColumnSpacing", (string)body.ColumnSpacing);

			// Height is written unconditionally, in the string form given by Length's conversion.
			writer.WriteElementString("Height", (string)body.Height);

			if (body.ReportItems.Count > 0)
			{
				ReportObjectSerializer reportItemSurrogate = Manager.Surrogates.GetSurrogate("ReportItems", NamespaceURI);
				reportItemSurrogate?.Write(body.ReportItems, writer);
			}

			// The style is handed to the Style serializer even when it holds only default values.
			// Any decision to leave it out rests with that serializer.
			ReportObjectSerializer bodyStyleSurrogate = Manager.Surrogates.GetSurrogate("Style", NamespaceURI);
			bodyStyleSurrogate?.Write(body.Style, writer);

			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteBody");
		}
	}
}
