using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class TextBoxSerializer : ElementSerializer<TextBox>
	{
		public TextBoxSerializer(RdlManager manager)
			: base(manager, "Textbox")
		{
		}

		protected override void ReadContent(ReportXmlReader reader, TextBox textbox)
		{
			float? angle = null;
			string headingLevel = null;
			bool? shrinkToFit = null;
			XElement basisStyle = null;
			var styles = Enumerable.Empty<XElement>();

			// For layouts newer than 2005, KeepTogether starts false and its default is also
			// false. That way the writer only emits KeepTogether when the file sets it to true.
			if (RdlVersionExtensions.RdlVersion(reader) > 2005)
			{
				textbox.KeepTogether = false;
				textbox.KeepTogetherDefault = false;
			}

			if (reader.AttributeCount > 0)
			{
				textbox.Name = reader.GetAttribute("Name");
				// DataElementName defaults to Name. The writer omits DataElementName when the two
				// are equal, so this read and that write round-trip.
				textbox.DataElementName = textbox.Name;
				reader.MoveToElement();
			}

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.EndElement)
				{
					if (ElementName == reader.LocalName)
						break;
					continue;
				}
				if (reader.NodeType != XmlNodeType.Element)
					continue;

				if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
				{
					switch (reader.LocalName)
					{
						case "Angle":
							if (float.TryParse(reader.ReadString(), out var readAngle))
							{
								angle = readAngle;
							}

							break;
						case "ShrinkToFit":
							// The position is captured before ReadBool, because a failed read may
							// have moved the reader, and the error must point at the element.
							int line = reader.LineNumber, position = reader.LinePosition;
							try
							{
								shrinkToFit = reader.ReadBool();
							}
							catch (FormatException)
							{
								ValueValidator.ProcessInvalidDataTypeError("ShrinkToFit", line, position);
							}

							break;
						case "HeadingLevel":
							headingLevel = reader.ReadString();
							break;
						case "LayerName":
							textbox.LayerName = reader.ReadString();
							break;
						default:
							break;
					}
				}
				else
				{
					switch (reader.LocalName)
					{
						case "Action":
							var actionSurrogate = Manager.Surrogates.GetSurrogate("Action", Manager.NamespaceUri);
							// With no Action surrogate registered, the element is skipped and
							// ReadItemContent is not called for it.
							if (actionSurrogate == null)
								continue;
							textbox.Action = actionSurrogate.Read(reader) as Action;
							break;
						case "CanGrow":
							textbox.CanGrow = ReaderExtensions.Read(reader, textbox.CanGrow);
							break;
						case "CanShrink":
							textbox.CanShrink = ReaderExtensions.Read(reader, textbox.CanShrink);
							break;
						case "DataElementStyle":
							// The position is captured before ReadString advances the reader, so
							// an error reports where DataElementStyle starts.
							int lineNumber = reader.LineNumber, linePosition = reader.LinePosition;
							try
							{
								string dataElementStyleText = reader.ReadString();
								DataElementStyle dataElementStyle;
								switch (dataElementStyleText)
								{
									case "Element":
										dataElementStyle = DataElementStyle.ElementNormal;
										break;
									case "Attribute":
										dataElementStyle = DataElementStyle.AttributeNormal;
										break;
									default:
										dataElementStyle =
											(DataElementStyle)Enum.Parse(typeof(DataElementStyle), dataElementStyleText);
										break;
								}

								textbox.DataElementStyle = dataElementStyle;
							}
							catch (ArgumentException)
							{
								ValueValidator.ProcessInvalidDataTypeError(reader.LocalName, lineNumber, linePosition);
							}

							break;
						case "HideDuplicates":
							textbox.HideDuplicates = reader.ReadString();
							break;
						case "KeepTogether":
							textbox.KeepTogether = ReaderExtensions.Read(reader, textbox.KeepTogether);
							break;
						case "LinkToChild":
							textbox.LinkToChild = reader.ReadString();
							break;
						case "Style":
							Manager.RegisterVerbose("Reading textbox style as a basis style.");
							basisStyle = XDocument.Load(reader.ReadSubtree()).Root;
							// ReadSubtree followed by disposal leaves the reader on the Style end
							// element. continue skips ReadItemContent, which would otherwise also
							// see this element.
							continue;
						case "ToggleImage":
							textbox.ToggleImage = ReadToggleImage(reader);
							break;
						case "Value":
							textbox.Value = ExpressionInfo.Parse(reader.ReadString());
							break;
						case "UserSort":
							textbox.UserSort = ReadUserSort(reader);
							break;
						case "Paragraphs":
							Manager.RegisterVerbose("Read textbox paragraphs and subsequent styles.");
							styles = ReadParagraphs(reader, textbox);
							break;
						default:
							Manager.RegisterWarning("Unexpected node for TextBox: {0},", reader.LocalName);
							break;
					}

					ReadItemContent(reader, textbox, this);
				}
			}

			if (basisStyle != null)
			{
				// The top-level Style goes first so that paragraph and run styles read from
				// Paragraphs override it during the merge.
				styles = new[] { basisStyle }.Concat(styles);
			}

			MergeStyles(styles, textbox);
			// Extension values are applied after MergeStyles because MergeStyles replaces
			// textbox.Style, which would discard anything set earlier.
			if (angle.HasValue)
			{
				textbox.Style.Angle = (ExpressionInfo)XmlConvert.ToString(angle.Value);
			}

			if (shrinkToFit.HasValue)
			{
				textbox.Style.ShrinkToFit = (ExpressionInfo)XmlConvert.ToString(shrinkToFit.Value);
			}

			if (headingLevel != null)
			{
				textbox.Style.HeadingLevel = (ExpressionInfo)headingLevel;
			}
		}

		void MergeStyles(IEnumerable<XElement> styles, TextItem textbox)
		{
			// The input is materialized once so that the deferred LINQ query from AsDesigner is
			// not evaluated a second time by First and Skip.
			var styleArray = styles as XElement[];
			if (styleArray == null)
			{
				styleArray = styles.ToArray();
			}

			// When no styles are found, the textbox keeps its existing Style, and angle, shrink
			// and heading settings are applied to that Style instead.
			if (styleArray.Length == 0)
			{
				Manager.RegisterWarning("No styles specified anywhere, terminating.");
				return;
			}

			Manager.RegisterVerbose("Merging styles ({0} total).", styleArray.Length);
			var first = styleArray.First();
			var mergedStyle = styleArray
				.Skip(1)
				.Aggregate(first, (e1, e2) =>
				{
					// Overlapping style elements are resolved by name with the later element
					// winning: Union keeps e1's elements before e2's, so g.Last() picks e2's copy.
					// With [basis, paragraph, run], a Color in the run style overrides one in the
					// paragraph style, which overrides the basis style.
					var renderElements = from e in e1.Elements().Union(e2.Elements())
						group e by e.Name
						into g
						select g.Last();

					return new XElement("Style", renderElements);
				});

			// The surrogate is seeded with the current Style; its result replaces textbox.Style.
			var surrogate = new StyleSurrogate(Manager, textbox.Style);

			using (var xmlReader = mergedStyle.CreateReader())
			using (var inner = new ReportXmlReader(xmlReader, Manager))
			{
				// This moves the reader onto the merged Style root before the surrogate reads it.
				inner.Read();
				textbox.Style = surrogate.Read(inner) as Style;
			}
		}

		static IEnumerable<XElement> AsDesigner(XDocument doc)
		{
			var runStyles = from d in doc.Descendants()
				where d.Name.LocalName == "TextRun"
				from s in d.Elements()
				where s.Name.LocalName == "Style"
				select s;

			var paragraphStyles = from d in doc.Descendants()
				where d.Name.LocalName == "Paragraph"
				from s in d.Elements()
				where s.Name.LocalName == "Style"
				select s;

			// Paragraph styles come before run styles, so in the merge a run style setting wins
			// over the same setting on its paragraph.
			return paragraphStyles.Concat(runStyles);
		}

		IEnumerable<XElement> ReadParagraphs(XmlReader reader, TextItem textbox)
		{
			var doc = XDocument.Load(reader.ReadSubtree());
			XNamespace ns = doc.Root.GetDefaultNamespace();
			var values = doc.Root
				.Elements(ns + "Paragraph")
				.Select(p => new {paragraph = p, runs = p.Element(ns + "TextRuns")})
				.Where(b => b.runs != null)
				.Select(b => new
				{
					b,
					values = b.runs.Elements(ns + "TextRun")
						.Select(run => new {run, value = run.Element(ns + "Value")})
						.Where(v => v.value != null)
						.Select(v => v.value.Value)
				})
				.Select(p => p.values.ToArray())
				.ToArray();

			// No paragraph has TextRuns, so Value is cleared but the paragraph styles are still
			// returned for merging.
			if (values.Length == 0)
			{
				textbox.Value = (ExpressionInfo)"";
				return AsDesigner(doc);
			}

			// If any run value is an expression, every run is joined into a single expression. The
			// leading '=' is stripped from each expression run and restored once at the front,
			// literal runs are quoted, runs are joined with " & ", and paragraphs are joined with a
			// newline literal. For example, paragraphs ["=A","=B"] and ["=C"] give
			// "=A & B & \"\n\" & C".
			if (values.Any(p => p.Any(s => s.StartsWith("="))))
			{
				textbox.Value = (ExpressionInfo)('=' + String.Join(" & \"\n\" & ", values.Select(p => String.Join(" & ", Array.ConvertAll(p, input => input.StartsWith("=") ? input.TrimStart('=') : "\"" + input.Replace("\"", "\"\"") + "\""))))
					.ToArray()));
			}
			else
			{
				// All runs are literal text, so runs are concatenated directly and paragraphs are
				// separated by the platform newline.
				textbox.Value = (ExpressionInfo)String.Join(Environment.NewLine, values.Select(p => String.Join("", p)).ToArray());
			}

			return AsDesigner(doc);
		}

		ToggleImage ReadToggleImage(ReportXmlReader reader)
		{
			return ReadComplexType(reader, new ToggleImage(),
				(toggleImage, itemReader, surr) =>
				{
					switch (itemReader.LocalName)
					{
						case "InitialState":
							toggleImage.InitialState = ReadExpressionString(itemReader);
							return true;
					}

					return false;
				}, null);
		}

		UserSort ReadUserSort(ReportXmlReader reader)
		{
			return ReadComplexType(reader, new UserSort(),
				(userSort, itemReader, surr) =>
				{
					switch (itemReader.LocalName)
					{
						case "SortExpression":
							userSort.SortExpression = ReadExpressionValue(itemReader);
							return true;
						case "SortExpressionScope":
							userSort.SortExpressionScope = itemReader.ReadString();
							return true;
						case "SortTarget":
							userSort.SortTarget = itemReader.ReadString();
							return true;
					}

					return false;
				}, null);
		}

		protected override void WriteContent(XmlWriter writer, TextBox textbox)
		{
			writer.WriteStartElement("Textbox");
			writer.WriteAttributeString("Name", textbox.Name);

			WriteSurrogate(textbox.Action, "Action", writer);
			WriteExpressionString(writer, "Bookmark", textbox.Bookmark, IsNotNullOrEmpty);
			if (textbox.CanGrow != Manager.Defaults.CanGrowDefault)
				writer.WriteElementString("CanGrow", XmlConvert.ToString(textbox.CanGrow));
			if (textbox.CanShrink != Manager.Defaults.CanShrinkDefault)
				writer.WriteElementString("CanShrink", XmlConvert.ToString(textbox.CanShrink));
			if (textbox.Custom.InnerXML.Length > 0)
				WriteSurrogate(textbox.Custom, "Custom", writer);
			if (textbox.DataElementName.Length > 0 && textbox.DataElementName != textbox.Name)
				writer.WriteElementString("DataElementName", textbox.DataElementName);
			if (textbox.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
				writer.WriteElementString("DataElementOutput", textbox.DataElementOutput.ToString());
			if (textbox.DataElementStyle != Manager.Defaults.DataElementStyleDefault)
			{
				var dataElementStyle = textbox.DataElementStyle.ToString();
				// For these namespaces the short enum names are written as their Normal forms.
				if (this.NamespaceURI == RdlSchemas.GetRdlNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.Rdl2008) ||
				    this.NamespaceURI == RdlSchemas.GetRdlNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.Default))
				{
					switch (dataElementStyle)
					{
						case "Element":
							dataElementStyle = "ElementNormal";
							break;
						case "Attribute":
							dataElementStyle = "AttributeNormal";
							break;
					}
				}

				writer.WriteElementString("DataElementStyle", dataElementStyle);
			}

			// Position and size are written only for a textbox outside a data region. A Left or
			// Top of zero is left out.
			if (!ReportObjectSerializer.IsWithinDataRegion(textbox))
			{
				if (!textbox.Height.IsUndefined && textbox.Height.IsValid)
					writer.WriteElementString("Height", (string)textbox.Height);
			}

			if (textbox.HideDuplicates.Length > 0)
				writer.WriteElementString("HideDuplicates", textbox.HideDuplicates);
			if (textbox.KeepTogether != textbox.KeepTogetherDefault)
				writer.WriteElementString("KeepTogether", XmlConvert.ToString(textbox.KeepTogether));
			if (textbox.Label != null && textbox.Label != ExpressionInfo.EmptyString)
				writer.WriteElementString("Label", (string)textbox.Label);
			if (!ReportObjectSerializer.IsWithinDataRegion(textbox))
			{
				if (!textbox.Left.IsUndefined && textbox.Left.IsValid && textbox.Left.ToTwips() != 0)
					writer.WriteElementString("Left", (string)textbox.Left);
			}

			if (textbox.LinkToChild.Length > 0)
				writer.WriteElementString("LinkToChild", textbox.LinkToChild);
			// Value is always written, even when empty.
			writer.WriteElementString("Value", textbox.Value.IsNullOrEmpty() ? string.Empty : (string)textbox.Value);
			WriteSurrogate(textbox.Style, "Style", writer);
			if (textbox.ToggleImage.InitialState != null)
				WriteToggleImage(textbox.ToggleImage, writer);
			if (textbox.ToolTip != null && textbox.ToolTip != ExpressionInfo.EmptyString)
				writer.WriteElementString("ToolTip", (string)textbox.ToolTip);
			if (!ReportObjectSerializer.IsWithinDataRegion(textbox))
			{
				if (!textbox.Top.IsUndefined && textbox.Top.IsValid && textbox.Top.ToTwips() != 0)
					writer.WriteElementString("Top", (string)textbox.Top);
			}

			WriteSurrogate(textbox.Visibility, "Visibility", writer);
			if (!ReportObjectSerializer.IsWithinDataRegion(textbox))
			{
				if (!textbox.Width.IsUndefined && textbox.Width.IsValid)
					writer.WriteElementString("Width", (string)textbox.Width);
			}

			if (textbox.ZIndex != Manager.Defaults.ZIndexDefault)
				writer.WriteElementString("ZIndex", XmlConvert.ToString(textbox.ZIndex));

			// Write RdlExtension namespace elements:
			const string namespacePrefix = "dd";
			var extensionNamespace = Manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension);

			if (textbox.UserSort != null)
				WriteUserSort(textbox.UserSort, writer);
			// A layer name of "default", in any letter case, is treated as the default layer and
			// is not written.
			if (!string.IsNullOrEmpty(textbox.LayerName) &&
			    !string.Equals(textbox.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
				writer.WriteElementString(namespacePrefix, "LayerName", extensionNamespace,
					textbox.LayerName);

			writer.WriteEndElement();
		}

		// Write ToggleImage object and its contents to output
		private void WriteToggleImage(ToggleImage toggleImage, XmlWriter writer)
		{
			this.Manager.RegisterVerbose("Begin WriteToggleImage");
			// An InitialState whose expression is exactly "false" is treated as the default, so no
			// ToggleImage element is written.
			if (toggleImage.InitialState.Expression == "false")
				return;
			writer.WriteStartElement("ToggleImage");
			if (((string) toggleImage.InitialState).Length > 0)
				writer.WriteElementString("InitialState", (string) toggleImage.InitialState);
			writer.WriteEndElement();
			this.Manager.RegisterVerbose("End WriteToggleImage");
		}

		// Write UserSort object and its contents to output
		private void WriteUserSort(UserSort userSort, XmlWriter writer)
		{
			this.Manager.RegisterVerbose("Begin WriteUserSort");
			if (userSort != null)
			{
				// A UserSort whose three fields are all null or empty writes nothing.
				if ((userSort.SortExpression == null || userSort.SortExpression.IsEmptyString) &&
				    (userSort.SortExpressionScope == null || userSort.SortExpressionScope.Length == 0) &&
				    (userSort.SortTarget == null || userSort.SortTarget.Length == 0))
					return;
				writer.WriteStartElement("UserSort");
				if (userSort.SortExpression != null && !userSort.SortExpression.IsEmptyString)
					writer.WriteElementString("SortExpression", (string) userSort.SortExpression);
				if (userSort.SortExpressionScope != null && userSort.SortExpressionScope.Length > 0)
					writer.WriteElementString("SortExpressionScope", userSort.SortExpressionScope);
				if (userSort.SortTarget != null && userSort.SortTarget.Length > 0)
					writer.WriteElementString("SortTarget", userSort.SortTarget);
				writer.WriteEndElement();
				this.Manager.RegisterVerbose("End WriteUserSort");
			}
		}

		private static class PropertyNames
		{
			public const string HeadingLevel = "HeadingLevel";
		}
	}
}
