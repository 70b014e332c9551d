/*
 * Reads and writes the Report element of a report definition XML, mapping its child elements to
 * properties of a Report object created through the persistence manager. OnRead walks the reader
 * one child at a time and dispatches on the element name. It parses simple values inline, passes
 * lists such as themes, layers, style sheets, localization resources, images and code to private
 * readers, and hands nested parts to other surrogates found through the manager. After the closing
 * Report tag it moves a Theme custom property into Themes when no themes were read. OnWrite is the
 * reverse, using matching private writers and skipping many values that equal their defaults. A
 * schema built in the constructor handles DocumentMap in both directions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using CollectionExtensions = GrapeCity.QuaveRen.Rdl.Tools.CollectionExtensions;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	/// <summary>
	/// Surrogate to serialize/deserialize the Report.
	/// </summary>
	internal sealed class ReportSurrogate : SurrogateBase
	{
		/// <summary>
		/// Position of the child element being read, captured before its content is consumed, so
		/// validation errors from SurrogateCommon point at where the element starts rather than
		/// where the reader ended up.
		/// </summary>
		int _linePosition;
		int _lineNumber;
		/// <summary>
		/// Declarative element mapping built once in the constructor; OnRead uses it for
		/// DocumentMap and OnWrite uses it when the map is not in its default state.
		/// </summary>
		private readonly Schema _schema;

		/// <summary>
		/// Margins equal to this value are treated as unset and left out by OnWrite, just like
		/// undefined margins.
		/// </summary>
		static readonly Length ZERO_LENGTH = Length.Zero;

		/// <summary>
		/// Represents the layer properties that are used for serialization.
		/// </summary>
		private static class LayerProperties
		{
			/// <summary>
			/// Shared by ReadReportLayer and WriteLayer, so the layer child element names are
			/// identical when reading and writing.
			/// </summary>
			public const string Name = "Name";
			public const string TargetDevice = "TargetDevice";
			public const string DesignerLock = "DesignerLock";
			public const string DesignerVisible = "DesignerVisible";
			public const string DesignerTransparency = "DesignerTransparency";
			public const string DesignerDataFieldVisible = "DesignerDataFieldVisible";
		}

		/// <summary>
		/// Builds the DocumentMap mapping: DocumentMap's child elements bind to Source,
		/// NumberingStyle and Levels, and each level is a Level element holding only
		/// NumberingStyle. Each Elements() chain is closed with End() before the next element is
		/// declared.
		/// </summary>
		public ReportSurrogate(Persistence.Manager manager) : base(manager)
		{
			_schema = new Schema();
			// DocumentMap elements are bound to this fixed namespace, independent of
			// Manager.NamespaceUri, which the rest of this surrogate uses.
			XNamespace ns = XNamespace.Get("http://schemas.datadynamics.com/reporting/2005/02/reportdefinition");
			_schema.Element<DocumentMap>(ns).Elements()
				.Add<DocumentMapSource>(x => x.Source)
				.Add<NumberingStyle>(x => x.NumberingStyle)
				.Add<List<DocumentMapLevel>>(x => x.Levels)
				.End();
			_schema.Element<DocumentMapLevel>(ns + "Level").Elements()
				.Add<NumberingStyle>(x => x.NumberingStyle)
				.End();
		}

		/// <summary>name of this element (Report)</summary>
		public override string ElementName => "Report";

		/// <summary>
		/// Object that this surrogate can serialize/deserialize.
		/// </summary>
		public override System.Type ObjectType=>typeof(Report);

		/// <summary>
		/// Called to actually read the xml and construct the report.
		/// </summary>
		protected override object OnRead(ManagedXmlReader reader)
		{
			// Returns null when the reader is not on a Report start element in the manager's
			// namespace; no Report component is created in that case.
			if (!reader.IsStartElement(this.ElementName, Manager.NamespaceUri))
			{
				return null;
			}

			Report report = (Report) Manager.CreateComponent(typeof(Report));

			// Each Read moves to the next node. Children handled below leave the reader inside or
			// at the end of their own content, and the loop continues from there until it reaches
			// an end tag whose local name is Report.
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
				{
					break;
				}

				// Text, whitespace and end tags of children are passed over. An element whose name
				// matches no case is not skipped as a whole; the loop goes on into its children,
				// which are dispatched by the same switch.
				if (reader.NodeType != XmlNodeType.Element)
				{
					continue;
				}

				// Captured before ReadString advances the reader, because the validators report
				// these positions.
				_lineNumber = reader.LineNumber;
				_linePosition = reader.LinePosition;

				switch (reader.LocalName)
				{
					case "LocalizationResources":
						ReadLocalizationResources(reader, report.LocalizationResources);
						break;
					case "ReportThemes":
						report.Themes.AddRange(ReadReportThemes(reader));
						break;
					case "CollateBy":
						try
						{
							// Enum.Parse is case-sensitive here and also accepts numeric text;
							// unrecognized text raises ArgumentException, which is ignored, so
							// CollateBy keeps its previous value.
							report.CollateBy = (CollateBy) Enum.Parse(typeof(CollateBy), reader.ReadString());
						}
						catch (ArgumentException)
						{
						}

						break;
					case "DocumentMap":
						// The schema fills the report's existing DocumentMap object in place
						// instead of replacing it.
						_schema.Read(reader, report.DocumentMap);
						break;
					case "StartPageNumber":
						// StartPageNumber accepts any int, while AutoRefresh below has a lower
						// bound of 0.
						report.StartPageNumber = SurrogateCommon.ValidateInteger(reader.ReadString(), "StartPageNumber", int.MinValue, int.MaxValue, _lineNumber, _linePosition);
						break;
					case "Layers":
						ReadReportLayers(report, reader);
						break;

					case "DefaultLayer":
						// Reads into the default layer that the collection already holds;
						// isDefault true makes the reader stop at the DefaultLayer end tag and
						// ignore any Name child.
						ReadReportLayer(reader, report.Layers.DefaultLayer, true);
						break;
					case "ReportStyleSheet":
						ReadReportStyleSheet(reader, report);
						break;
					case "EmbeddedStyleSheets":
						report.EmbeddedStyleSheets.AddRange(ReadEmbeddedStyleSheets(reader));
						break;
					case "Name":
						report.Name = reader.ReadString();
						break;
					case "LayoutOrder":
						report.LayoutOrder = reader.ReadEnum(PagesLayoutOrder.ZOrder);
						break;
					case "Description":
						report.Description = reader.ReadString();
						break;
					case "Author":
						report.Author = reader.ReadString();
						break;
					case "AutoRefresh":
						report.AutoRefresh = SurrogateCommon.ValidateInteger(reader.ReadString(), "AutoRefresh", 0, int.MaxValue, _lineNumber, _linePosition);
						break;
					case "DataSources":
						// A collection surrogate may return null; the ?? fallback gives AddRange
						// an empty sequence so nothing is added in that case.
						report.DataSources.AddRange(ReadUsingSurrogate<DataSourceCollection>("DataSources", reader) ?? Enumerable.Empty<DataSource>());
						break;
					case "DataSets":
						report.DataSets.AddRange(ReadUsingSurrogate<List<DataSet>>("DataSets", reader) ?? Enumerable.Empty<IDataSet>());
						break;
					case "Body":
						// Body, Custom, PageHeader and PageFooter replace the report's property
						// outright; header and footer are both read by the PageHeaderFooter
						// surrogate.
						report.Body = ReadUsingSurrogate<Body>(reader);
						break;
					case "ReportParameters":
						report.ReportParameters.AddRange(ReadUsingSurrogate<ReportParameterCollection>("ReportParameters", reader) ?? Enumerable.Empty<ReportParameter>());
						break;
					case "Custom":
						report.Custom = ReadUsingSurrogate<Custom>(reader);
						break;
					case "Code":
						report.Code = reader.ReadString().FixScript();
						break;
					case "Width":
						// Width, PageWidth and the four margins are bounded to 0..160, PageHeight
						// to 0..1000, and InteractiveHeight and InteractiveWidth have only a lower
						// bound of 0.
						report.Width = SurrogateCommon.ValidateLength(reader.ReadString(), "Width", 0, 160);
						break;
					case "PageHeader":
						report.PageHeader = ReadUsingSurrogate<PageHeaderFooter>(reader);
						break;
					case "PageFooter":
						report.PageFooter = ReadUsingSurrogate<PageHeaderFooter>(reader);
						break;
					case "PageHeight":
						report.PageHeight = SurrogateCommon.ValidateLength(reader.ReadString(), "PageHeight", 0, 1000);
						break;
					case "PageWidth":
						report.PageWidth = SurrogateCommon.ValidateLength(reader.ReadString(), "PageWidth", 0, 160);
						break;
					case "Libraries":
						report.Libraries = ReadUsingSurrogate<LibrariesCollection>("Libraries", reader);
						break;
					case "ReportParts":
						report.ReportParts = ReadUsingSurrogate<ReportPartsCollection>("ReportParts", reader);
						break;
					case "ReportSlicers":
						report.ReportSlicers = ReadUsingSurrogate<ReportSlicersCollection>("ReportSlicers", reader);
						break;
					case "LeftMargin":
						report.LeftMargin = SurrogateCommon.ValidateLength(reader.ReadString(), "LeftMargin", 0, 160);
						break;
					case "RightMargin":
						report.RightMargin = SurrogateCommon.ValidateLength(reader.ReadString(), "RightMargin", 0, 160);
						break;
					case "TopMargin":
						report.TopMargin = SurrogateCommon.ValidateLength(reader.ReadString(), "TopMargin", 0, 160);
						break;
					case "BottomMargin":
						report.BottomMargin = SurrogateCommon.ValidateLength(reader.ReadString(), "BottomMargin", 0, 160);
						break;
					case "InteractiveHeight":
						report.InteractiveHeight = SurrogateCommon.ValidateLength(reader.ReadString(), "InteractiveHeight", 0);
						break;
					case "InteractiveWidth":
						report.InteractiveWidth = SurrogateCommon.ValidateLength(reader.ReadString(), "InteractiveWidth", 0);
						break;
					case "EmbeddedImages":
						report.EmbeddedImages.AddRange(ReadEmbeddedImages(reader));
						break;
					case "Language":
						// Stored as an expression; OnWrite writes it back with ToString when it
						// differs from ExpressionInfo.EmptyString.
						report.Language = ExpressionInfo.Parse(reader.ReadString());
						break;
					case "CodeModules":
						report.CodeModules.AddRange(ReadCodeModules(reader));
						break;
					case "Classes":
						report.Classes.AddRange(ReadCodeClasses(reader));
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
					case "DataElementStyle":
						// Kept locally so the error handler below reports the element start even
						// after ReadString has moved the reader.
						int lineNumber = reader.LineNumber;
						int linePosition = reader.LinePosition;
						try
						{
							string val = reader.ReadString();
							switch (val)
							{
								// The short forms Element and Attribute map to ElementNormal and
								// AttributeNormal; any other text must name a DataElementStyle
								// member. OnWrite writes the member name, so for example
								// ElementNormal takes the default branch when it is read back.
								case "Element":
									report.DataElementStyle = DataElementStyle.ElementNormal;
									break;
								case "Attribute":
									report.DataElementStyle = DataElementStyle.AttributeNormal;
									break;
								default:
									report.DataElementStyle = (DataElementStyle)Enum.Parse(typeof(DataElementStyle), val);
									break;
							}
						}
						catch (ArgumentException)
						{
							// A value that does not parse is reported through the common error
							// handler instead of being silently ignored as CollateBy is.
							SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, lineNumber, linePosition);
						}

						break;
					case "CustomProperties":
						// The surrogate's return value is ignored, and report.CustomProperties is
						// pushed onto Manager.Context beforehand; that pushed collection is the
						// only link between this read and the report.
						Manager.Context.Push(report.CustomProperties);
						ReadUsingSurrogate<CustomPropertyDefinitionCollection>("CustomProperties", reader);
						break;
					case "ConsumeContainerWhitespace":
						report.ConsumeContainerWhitespace = reader.ReadBool();
						break;
					case "ReportSections":
						report.ReportSections.AddRange(ReadUsingSurrogate<ReportSectionsCollection>("ReportSections", reader));
						break;
				}
			}

			// Runs once after the whole element is read, so it sees both ReportThemes and
			// CustomProperties regardless of their order in the file.
			UpdateThemeFromCustomProperties(report);

			return report;
		}

		/// <summary>
		/// When no ReportThemes were read, a custom property named Theme becomes the single theme
		/// and is removed from CustomProperties. On the next save it is therefore written as a
		/// ReportThemes entry and not as a custom property. Example: no ReportThemes and a Theme
		/// property with value x gives Themes = [x] and no Theme property. If themes were read, the
		/// property is left untouched.
		/// </summary>
		private static void UpdateThemeFromCustomProperties(Report report)
		{
			if (report.Themes.Count > 0)
				return;

			var customProperty = report.CustomProperties["Theme"];
			if (customProperty != null)
			{
				report.Themes.Add((string)customProperty.Value);
				report.CustomProperties.Remove(customProperty);
			}
		}

		/// <summary>
		/// Reads the Classes element. Every child element, whatever its name, starts a new
		/// CodeClass whose ClassName and InstanceName children are read until a Class end tag; the
		/// gotos leave the nested loops. Example: Classes holding one Class with ClassName A and
		/// InstanceName a gives one CodeClass (A, a). Other children of a class are ignored.
		/// </summary>
		CodeClassCollection ReadCodeClasses(ManagedXmlReader reader)
		{
			string reportName = reader.LocalName;

			CodeClassCollection ccc = new CodeClassCollection();

			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.EndElement:
						if (reader.LocalName == reportName)
						{
							goto Done;
						}

						break;
					case XmlNodeType.Element:
						CodeClass cc = new CodeClass();
						while (reader.Read())
						{
							switch (reader.NodeType)
							{
								case XmlNodeType.EndElement:
									if (reader.LocalName == "Class")
									{
										goto DoneCodeClass;
									}

									break;
								case XmlNodeType.Element:
									switch (reader.LocalName)
									{
										case "ClassName":
											cc.ClassName = reader.ReadString();
											break;
										case "InstanceName":
											cc.InstanceName = reader.ReadString();
											break;
										default:
											break;
									}
									break;
							}
						}
						DoneCodeClass:
						ccc.Add(cc);
						break;
				}
			}
			Done:

			return ccc;
		}

		/// <summary>
		/// Collects the text of each child element in document order, whatever its name, into an
		/// array. Empty modules are kept as empty strings here; WriteCodeModules drops them.
		/// </summary>
		string[] ReadCodeModules(ManagedXmlReader reader)
		{
			string strElement = reader.LocalName;

			StringCollection strc = new StringCollection();

			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.EndElement:
						if (reader.LocalName == strElement)
						{
							goto Done;
						}

						break;
					case XmlNodeType.Element:
						string entry = reader.ReadString();
						strc.Add(entry);

						break;
				}
			}
			Done:

			string[] codeModules = new string[strc.Count];
			strc.CopyTo(codeModules, 0);
			return codeModules;
		}

		/// <summary>
		/// Children named EmbeddedImage go to the EmbeddedImage surrogate; any other child is
		/// skipped with its whole subtree. A surrogate result that is not an EmbeddedImage,
		/// including null, is dropped.
		/// </summary>
		EmbeddedImageCollection ReadEmbeddedImages(ManagedXmlReader reader)
		{
			string reportName = reader.LocalName;

			EmbeddedImageCollection eic = new EmbeddedImageCollection();

			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.EndElement:
						if (reader.LocalName == reportName)
						{
							goto Done;
						}

						break;
					case XmlNodeType.Element:

						SurrogateBase sb = Manager.Surrogates.GetSurrogate(typeof(EmbeddedImage));
						if(reader.LocalName == "EmbeddedImage")
						{
							if (sb.Read(reader) is EmbeddedImage eb)
							{
								eic.Add(eb);
							}
						}
						else
						{
							reader.Skip();
						}

						break;
				}
			}
			Done:

			return eic;
		}

		/// <summary>
		/// Same scheme as ReadEmbeddedImages: EmbeddedStyleSheet children go to their surrogate,
		/// other children are skipped, and results of another type are dropped.
		/// </summary>
		IEnumerable<EmbeddedStyleSheet> ReadEmbeddedStyleSheets(ManagedXmlReader reader)
		{
			string reportName = reader.LocalName;

			var embeddedStyleSheets = new List<EmbeddedStyleSheet>();

			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.EndElement:
						if (reader.LocalName == reportName)
						{
							goto Done;
						}

						break;
					case XmlNodeType.Element:

						SurrogateBase sb = Manager.Surrogates.GetSurrogate(typeof(EmbeddedStyleSheet));
						if (reader.LocalName == "EmbeddedStyleSheet")
						{
							if (sb.Read(reader) is EmbeddedStyleSheet embeddedStyleSheet)
							{
								embeddedStyleSheets.Add(embeddedStyleSheet);
							}
						}
						else
						{
							reader.Skip();
						}

						break;
				}
			}
			Done:

			return embeddedStyleSheets;
		}


		/// <summary>
		/// Only Layer elements inside Layers create layers, each added to report.Layers in document
		/// order; other element names inside Layers create nothing.
		/// </summary>
		void ReadReportLayers(Report report, ManagedXmlReader reader)
		{
			while (this.ReadNextElement(reader, "Layers"))
			{
				if (string.Equals(reader.LocalName, "Layer"))
				{
					var layer = ReadReportLayer(report, reader);
					report.Layers.Add(layer);
				}
			}
		}
		Layer ReadReportLayer(Report report, ManagedXmlReader reader)
		{
			var layer = new Layer();
			// isDefault false means the reader stops at the Layer end tag and a Name child is
			// applied.
			ReadReportLayer(reader, layer, false);

			return layer;
		}

		/// <summary>
		/// Sets only the properties present in the XML; anything absent keeps the value the Layer
		/// already has. TargetDevice passes the current value to ReadEnum. DesignerTransparency is
		/// parsed culture-invariantly by XmlConvert.ToSingle, which throws FormatException on text
		/// that is not a number.
		/// </summary>
		void ReadReportLayer(ManagedXmlReader reader, Layer layer, bool isDefault)
		{
			while (this.ReadNextElement(reader, isDefault ? "DefaultLayer" : "Layer"))
			{
				switch (reader.LocalName)
				{
					case LayerProperties.Name:
						// continue moves on to the next element without reading the name, so a
						// Name inside DefaultLayer never renames the default layer; WriteLayer
						// likewise omits the name "default".
						if (isDefault)
							continue;
						
						layer.Name = reader.ReadString();
						break;
					case LayerProperties.TargetDevice:
						layer.TargetDevice = reader.ReadEnum(layer.TargetDevice);
						break;
					case LayerProperties.DesignerLock:
						layer.DesignerLock = reader.ReadBool();
						break;
					case LayerProperties.DesignerVisible:
						layer.DesignerVisible = reader.ReadBool();
						break;
					case LayerProperties.DesignerDataFieldVisible:
						layer.DesignerDataFieldVisible = reader.ReadBool();
						break;
					case LayerProperties.DesignerTransparency:
						layer.DesignerTransparency = XmlConvert.ToSingle(reader.ReadString());
						break;
				}
			}
		}

		/// <summary>
		/// Each child element's text becomes one theme in document order; OnWrite writes themes as
		/// ThemeUri children and skips empty ones.
		/// </summary>
		string[] ReadReportThemes(ManagedXmlReader reader)
		{
			var strc = new StringCollection();
			string strElement = reader.LocalName;

			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.EndElement:
						if (reader.LocalName == strElement)
						{
							goto Done;
						}

						break;
					case XmlNodeType.Element:
						strc.Add(reader.ReadString());
						break;
				}
			}
			Done:

			string[] resources = new string[strc.Count];
			strc.CopyTo(resources, 0);
			return resources;
		}

		/// <summary>
		/// Reads StyleSheetSource and StyleSheetValue; other children are not dispatched by name.
		/// </summary>
		void ReadReportStyleSheet(ManagedXmlReader reader, Report report)
		{
			string strElement = reader.LocalName;

			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.EndElement:
						if (reader.LocalName == strElement)
						{
							goto Done;
						}

						break;

					case XmlNodeType.Element:
						switch (reader.LocalName)
						{
							case "StyleSheetSource":
								// There is no catch here, so an unknown source name raises
								// ArgumentException out of OnRead, unlike CollateBy.
								StyleSheetSource ssource = (StyleSheetSource)Enum.Parse(typeof(StyleSheetSource), reader.ReadString());
								report.StyleSheetSource = ssource;
								break;
							case "StyleSheetValue":
								report.StyleSheetValue = reader.ReadString();
								break;
						}

						break;
				}
			}

			// The empty statement is needed because a label must be followed by a statement.
			Done:;
		}

		void ReadLocalizationResources(ManagedXmlReader reader, LocalizationResourceCollection resources)
		{
			string outerElement = reader.LocalName;
			// Checked first because an empty element has no end tag for the loop below to stop at.
			if (reader.IsEmptyElement)
			{
				return;
			}

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == outerElement)
				{
					return;
				}

				if (reader.NodeType != XmlNodeType.Element)
				{
					continue;
				}

				if (reader.LocalName == "LocalizationResource")
				{
					// LocalizationResource elements without a Language attribute, or with an empty
					// one, are skipped whole; otherwise resources[culture] supplies the target for
					// that culture.
					var culture = reader.GetAttribute("Language");
					if (string.IsNullOrEmpty(culture))
					{
						reader.Skip();
					}
					else
					{
						ReadLocalizationResource(reader, resources[culture]);
					}
				}
				else
				{
					reader.Skip();
				}
			}
		}

		/// <summary>
		/// Only Data children are read; any other child is skipped with its subtree, up to the
		/// resource's own end tag.
		/// </summary>
		void ReadLocalizationResource(ManagedXmlReader reader, LocalizationResource resource)
		{
			string outerElement = reader.LocalName;
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == outerElement)
				{
					return;
				}

				if (reader.NodeType != XmlNodeType.Element)
				{
					continue;
				}

				if (reader.LocalName == "Data")
				{
					ReadLocalizationResourceData(reader, resource);
				}
				else
				{
					reader.Skip();
				}
			}
		}

		/// <summary>
		/// Name starts as null and Value as empty, so a Data entry without Value stores an empty
		/// string, and an entry without a Name or with an empty one is dropped. If Name or Value
		/// appears twice, the later one wins. Example: Name=Title and no Value adds (Title, "").
		/// </summary>
		void ReadLocalizationResourceData(ManagedXmlReader reader, LocalizationResource resource)
		{
			string outerElement = reader.LocalName;
			string name = null;
			string value = string.Empty;

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == outerElement)
				{
					break;
				}

				if (reader.NodeType != XmlNodeType.Element)
				{
					continue;
				}

				switch (reader.LocalName)
				{
					case "Name":
						name = reader.ReadString();
						break;
					case "Value":
						value = reader.ReadString();
						break;
					default:
						reader.Skip();
						break;
				}
			}

			if (!string.IsNullOrEmpty(name))
			{
				resource.AddResourceValue(name, value);
			}
		}

		/// <summary>
		/// Writes the specified <see cref="Report"/> to the Xml <see cref="XmlWriter"/>.
		/// </summary>
		protected override void OnWrite(object reportObject, XmlWriter writer)
		{
			// A null object writes nothing at all, not even an empty Report element.
			if (reportObject == null)
				return;

			Report report = (Report)reportObject;

			writer.WriteStartElement("Report", Manager.NamespaceUri);

			// Empty strings count as absent for Author here and for Code, DataSchema,
			// DataTransform and Description below.
			if (report.Author.Length > 0)
				writer.WriteElementString("Author", report.Author);

			// Omitted when it equals the manager's default, so reading falls back to whatever
			// Report starts with.
			if (report.AutoRefresh != Manager.Defaults.AutoRefreshDefault)
				writer.WriteElementString("AutoRefresh", XmlConvert.ToString(report.AutoRefresh));
			
			if (!string.IsNullOrEmpty(report.Name))
			{
				// using custom element name to avoid attempt to serialize report.Name as expression because of Rdl2006 schema 
				// and get rid of error next time: Value '[@rd:ReportName]' on element 'Name' is not valid
				writer.WriteDDElementString("Name", report.Name, Manager);
			}

			// Written only when it is not the enum's zero value.
			if (report.LayoutOrder != default(PagesLayoutOrder))
			{
				writer.WriteDDElementString("LayoutOrder", report.LayoutOrder.ToString(), Manager);
			}

			// When sections exist, PageHeader, Body, PageFooter, the margins, page and interactive
			// sizes and Width are not written at report level at all.
			if (report.ReportSections.Count > 0)
			{
				// Write the report sections as the primary stucture of the document.
				WriteUsingSurrogate(report.ReportSections, "ReportSections", writer);
			}
			else
			{
				// Write the body-level structure without report sections.
				if (report.PageHeader != null)
				{
					// Header and footer go through the same PageHeaderFooter surrogate; the string
					// pushed onto Manager.Context just before each call is what differs between
					// them.
					Manager.Context.Push("PageHeader");
					WriteUsingSurrogate(report.PageHeader, "PageHeaderFooter", writer);
				}

				if (report.Body != null)
				{
					Manager.Context.Push("Body");
					WriteUsingSurrogate(report.Body, "Body", writer);
				}

				if (report.PageFooter != null)
				{
					Manager.Context.Push("PageFooter");
					WriteUsingSurrogate(report.PageFooter, "PageHeaderFooter", writer);
				}

				// Each margin is omitted when undefined or equal to zero; on read an absent margin
				// keeps the Report's initial value.
				if (report.BottomMargin.IsUndefined == false && report.BottomMargin != ZERO_LENGTH)
                    writer.WriteElementString("BottomMargin", (string)report.BottomMargin);

				if (report.LeftMargin.IsUndefined == false && report.LeftMargin != ZERO_LENGTH)
					writer.WriteElementString("LeftMargin", (string)report.LeftMargin);

				if (report.RightMargin.IsUndefined == false && report.RightMargin != ZERO_LENGTH)
					writer.WriteElementString("RightMargin", (string)report.RightMargin);
                
				if (report.TopMargin.IsUndefined == false && report.TopMargin != ZERO_LENGTH)
					writer.WriteElementString("TopMargin", (string)report.TopMargin);

				// Page sizes are written whenever they are defined, even if zero.
				if (report.PageHeight.IsUndefined == false)
					writer.WriteElementString("PageHeight", (string)report.PageHeight);

				if (report.PageWidth.IsUndefined == false)
					writer.WriteElementString("PageWidth", (string)report.PageWidth);

				// Interactive sizes are written only when they differ from the matching page size;
				// for example, InteractiveWidth equal to PageWidth is left out.
				if (report.InteractiveWidth != report.PageWidth)
					writer.WriteElementString("InteractiveWidth", (string)report.InteractiveWidth);

				if (report.InteractiveHeight != report.PageHeight)
					writer.WriteElementString("InteractiveHeight", (string)report.InteractiveHeight);

				// Width is written unconditionally in this branch.
				writer.WriteElementString("Width", (string)report.Width);
			}

			if (report.Code.Length > 0)
				writer.WriteElementString("Code", report.Code);

			// Left out when empty or equal to Report.
			if (report.DataElementName.Length > 0 && report.DataElementName != "Report")
				writer.WriteElementString("DataElementName", report.DataElementName);

			// AttributeNormal is the value left out; any other style is written by member name,
			// which the reader's default branch parses back.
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

			// A start page of 1 is not written.
			if (report.StartPageNumber != 1)
				writer.WriteDDElementString("StartPageNumber", XmlConvert.ToString(report.StartPageNumber), Manager);

			// Compared against the report's own default value property rather than a constant.
			if (report.ConsumeContainerWhitespace != report.ConsumeContainerWhitespaceDefaultValue)
				writer.WriteElementString("ConsumeContainerWhitespace", report.ConsumeContainerWhitespace.ToString());

			if (report.ReportParameters != null)
				WriteUsingSurrogate(report.ReportParameters, "ReportParameters", writer);

			if (report.ReportSlicers != null)
				WriteUsingSurrogate(report.ReportSlicers, "ReportSlicers", writer);

			if (report.Classes != null)
				WriteCodeClasses(report.Classes, writer);

			if (report.EmbeddedImages != null)
				WriteEmbeddedImages(report.EmbeddedImages, writer);

			if (report.EmbeddedStyleSheets != null)
				WriteEmbeddedStyleSheets(report.EmbeddedStyleSheets, writer);

			if (report.DataSources != null)
				WriteUsingSurrogate(report.DataSources, "DataSources", writer);

			// Cast<DataSet> requires every entry to be a DataSet; any other IDataSet
			// implementation throws InvalidCastException here.
			if (report.DataSets != null)
				WriteUsingSurrogate(report.DataSets.Cast<DataSet>().ToList(), "DataSets", writer);

			if (report.LocalizationResources.Count > 0
				&& report.LocalizationResources.Any(r => r.Value.Count > 0))
			{
				// only write localization data if there are resources with non-zero values
				WriteLocalizationResources(report.LocalizationResources, writer);
			}

			if (report.CollateBy != CollateBy.None)
				writer.WriteDDElementString("CollateBy", report.CollateBy.ToString(), Manager);

			if (report.Layers.Count > 0)
				WriteReportLayers(report.Layers, writer);

			// Written only when there is inner XML, through the surrogate registered for Custom in
			// this surrogate's namespace; nothing is written when no such surrogate is registered.
			if (report.Custom.InnerXML.Length > 0)
			{
				var cs = this.Manager.Surrogates.GetSurrogate("Custom", this.NamespaceURI);
				if (cs != null)
					cs.Write(report.Custom, writer);
			}

			if (report.CustomProperties.Count > 0)
			{
				// For merged reports a property named MasterReport, compared case-insensitively,
				// is filtered out; otherwise every custom property is written.
				var toSerialize = !report.IsMerged
					? report.CustomProperties
					: report.CustomProperties.Where(cp => !cp.Name.Equals("MasterReport", StringComparison.InvariantCultureIgnoreCase));
				WriteUsingSurrogate(toSerialize, "CustomProperties", writer);
			}
			
			if (report.CodeModules != null)
				WriteCodeModules(report.CodeModules, writer);

			if (report.Themes != null)
				WriteReportThemes(report.Themes, writer);

			if (report.Libraries != null)
				WriteUsingSurrogate(report.Libraries, "Libraries", writer);

			if (report.ReportParts != null)
				WriteUsingSurrogate(report.ReportParts, "ReportParts", writer);

			// Called unconditionally; WriteReportStyleSheet itself decides whether anything is
			// written.
			WriteReportStyleSheet(report, writer);

			// Write the DocumentMap natively instead of using a custom surrogate.
			if (!report.DocumentMap.IsDefault())
				_schema.Write(writer, report.DocumentMap);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Empty theme strings are skipped, but the ReportThemes element is still written if the
		/// collection has entries, so a collection of only empty strings yields an empty element.
		/// </summary>
		void WriteReportThemes(StringCollection themes, XmlWriter writer)
		{
			if (themes == null || themes.Count == 0) return;

			writer.WriteDDStartElement("ReportThemes", Manager);
			foreach (string item in themes)
			{
				if (!string.IsNullOrEmpty(item))
					writer.WriteElementString("ThemeUri", item);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Nothing is written when the source is External and the value is empty. StyleSheetSource
		/// is written only when not External, so reading an element without it keeps the Report's
		/// initial source.
		/// </summary>
		void WriteReportStyleSheet(Report report, XmlWriter writer)
		{
			if ((report.StyleSheetSource == StyleSheetSource.External
				&& report.StyleSheetValue == ExpressionInfo.EmptyString))
			{
				return;
			}

			writer.WriteDDStartElement("ReportStyleSheet", Manager);
			if (report.StyleSheetSource != StyleSheetSource.External)
				writer.WriteElementString("StyleSheetSource", report.StyleSheetSource.ToString());

			if (report.StyleSheetValue != ExpressionInfo.EmptyString)
				writer.WriteElementString("StyleSheetValue", (string)report.StyleSheetValue);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Cultures whose resource has no data are skipped; OnWrite calls this only when at least
		/// one culture has data.
		/// </summary>
		void WriteLocalizationResources(LocalizationResourceCollection resources, XmlWriter writer)
		{
			writer.WriteDDStartElement("LocalizationResources", Manager);
			foreach (var item in resources)
			{
				if (item.Value.Count > 0)
				{
					WriteLocalizationResource(item.Key, item.Value, writer);
				}
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// DefaultLayer is written only when at least one property differs from its default:
		/// unlocked, visible, data fields visible, transparency 0 and all target devices. The Count
		/// &gt; 1 test and the name filter treat one entry as the default layer, so Layers is
		/// written only when there are other layers, and layers named default in any case are
		/// excluded.
		/// </summary>
		void WriteReportLayers(LayerCollection layers, XmlWriter writer)
		{
			var defaultLayer = layers.DefaultLayer;

			if (defaultLayer.DesignerLock
				|| defaultLayer.DesignerVisible == false
				|| defaultLayer.DesignerDataFieldVisible == false
				|| defaultLayer.DesignerTransparency != 0
				|| defaultLayer.TargetDevice != TargetDevices.All)
				WriteLayer(defaultLayer, writer, "DefaultLayer");

			if (layers.Count > 1)
			{
				writer.WriteDDStartElement("Layers", Manager);
				foreach (var layer in layers.Where(x => !string.Equals(x.Name, "default", StringComparison.InvariantCultureIgnoreCase)))
				{
					this.WriteLayer(layer, writer, "Layer");
				}
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Mirrors ReadReportLayer: the name is omitted when it is default in any case, and each
		/// property is written only when it differs from its default.
		/// </summary>
		void WriteLayer(Layer layer, XmlWriter writer, string elementName)
		{
			if (layer == null)
				return;

			writer.WriteDDStartElement(elementName, Manager);

			if (!string.Equals(layer.Name, "default", StringComparison.InvariantCultureIgnoreCase))
				writer.WriteDDElementString(LayerProperties.Name, layer.Name, Manager);

			if (layer.TargetDevice != TargetDevices.All)
				writer.WriteDDElementString(LayerProperties.TargetDevice, Convert.ToString(layer.TargetDevice), Manager);

			if (layer.DesignerLock)
				writer.WriteDDElementString(LayerProperties.DesignerLock, XmlConvert.ToString(layer.DesignerLock), Manager);

			if (layer.DesignerVisible == false)
				writer.WriteDDElementString(LayerProperties.DesignerVisible, XmlConvert.ToString(layer.DesignerVisible), Manager);

			if (layer.DesignerDataFieldVisible == false)
				writer.WriteDDElementString(LayerProperties.DesignerDataFieldVisible, XmlConvert.ToString(layer.DesignerDataFieldVisible), Manager);

			if (layer.DesignerTransparency != 0)
				writer.WriteDDElementString(LayerProperties.DesignerTransparency, XmlConvert.ToString(layer.DesignerTransparency), Manager);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Each culture becomes one LocalizationResource element whose Language attribute is what
		/// ReadLocalizationResources requires; without it the reader skips the resource.
		/// </summary>
		void WriteLocalizationResource(string culture, LocalizationResource resource, XmlWriter writer)
		{
			writer.WriteStartElement("LocalizationResource");
			writer.WriteAttributeString("Language", culture);
			foreach (var item in resource.Data)
			{
				WriteLocalizationResourceData(item.Key, item.Value, writer);
			}
			writer.WriteEndElement();
		}

		void WriteLocalizationResourceData(string name, string value, XmlWriter writer)
		{
			// Name and Value are always written, including an empty value, in the Data layout that
			// ReadLocalizationResourceData expects.
			writer.WriteStartElement("Data");
			writer.WriteElementString("Name", name);
			writer.WriteElementString("Value", value);
			writer.WriteEndElement();
		}

		void WriteEmbeddedImages(EmbeddedImageCollection embeddedImages, XmlWriter writer)
		{
			if (embeddedImages == null || embeddedImages.Count == 0)
				return;

			writer.WriteStartElement("EmbeddedImages");

			// The surrogate is looked up once and reused for every image.
			SurrogateBase surrogate = Manager.Surrogates.GetSurrogate(typeof(EmbeddedImage));
			foreach (EmbeddedImage ei in embeddedImages)
			{
				surrogate.Write(ei, writer);
			}

			writer.WriteEndElement();
		}

		void WriteEmbeddedStyleSheets(List<EmbeddedStyleSheet> embeddedStyleSheets, XmlWriter writer)
		{
			if (embeddedStyleSheets == null || embeddedStyleSheets.Count == 0)
				return;

			writer.WriteDDStartElement("EmbeddedStyleSheets", Manager);

			SurrogateBase surrogate = Manager.Surrogates.GetSurrogate(typeof(EmbeddedStyleSheet));
			foreach (EmbeddedStyleSheet ei in embeddedStyleSheets)
			{
				surrogate.Write(ei, writer);
			}

			writer.WriteEndElement();
		}

		void WriteCodeModules(StringCollection codeModules, XmlWriter writer)
		{
			if (codeModules == null || codeModules.Count == 0)
				return;

			// If every module is empty, the whole CodeModules element is left out.
			if (codeModules.Cast<string>().All(m => m.Length == 0))
				return;

			// Only non-empty modules are written, so an empty module read from the file is dropped
			// on the next save.
			writer.WriteStartElement("CodeModules");
			foreach (string codeModule in codeModules)
			{
				if (codeModule.Length > 0)
					writer.WriteElementString("CodeModule", codeModule);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// A Class element is written for every entry, even when both names are empty; each name is
		/// written only when non-empty, and ReadCodeClasses leaves missing names at the CodeClass's
		/// initial value.
		/// </summary>
		void WriteCodeClasses(CodeClassCollection codeClasses, XmlWriter writer)
		{
			if (codeClasses == null || codeClasses.Count == 0)
				return;

			writer.WriteStartElement("Classes");
			foreach (CodeClass codeClass in codeClasses)
			{
				writer.WriteStartElement("Class");
				if (codeClass.ClassName.Length > 0)
					writer.WriteElementString("ClassName", codeClass.ClassName);
				if (codeClass.InstanceName.Length > 0)
					writer.WriteElementString("InstanceName", codeClass.InstanceName);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
}
