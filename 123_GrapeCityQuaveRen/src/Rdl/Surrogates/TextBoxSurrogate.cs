/*
 * Reads and writes a Textbox element of the report XML, including the nested Paragraphs form.
 * ReadElement walks the child elements in one pass. It fills TextBox properties directly and also
 * hands each element to ReadReportItemProp. Angle, ShrinkToFit, HeadingLevel and Style elements
 * are held back until the end. A Paragraphs subtree is loaded as an XDocument and flattened into
 * one Value expression. Its Paragraph and TextRun styles are then merged with the textbox's own
 * Style and read back through StyleSurrogate. WriteElement writes mostly the properties that
 * differ from Manager.Defaults, and XmlReaderExt maps the reader's namespace to a
 * report-definition year.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.Enterprise.Data.Expressions;
using System.Xml.Linq;
using System.Linq;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	using Action = GrapeCity.QuaveRen.PageReportModel.Action;
	internal class TextBoxSurrogate : ReportItemSurrogate<TextBox>
	{
		/// <summary>
		/// Set by ReadParagraphs to the Paragraph children of the loaded Paragraphs element, as a
		/// lazy query over that document. It stays null when no Paragraphs element was read.
		/// </summary>
		protected IEnumerable<XElement> TextBoxParagraphs;
		/// <summary>
		/// Default namespace of the loaded Paragraphs element, set together with TextBoxParagraphs.
		/// </summary>
		protected XNamespace NameSpace;

		public TextBoxSurrogate(Manager manager) : base(manager, "Textbox")
		{
		}

		protected override void ReadElement(ManagedXmlReader reader, TextBox textbox)
		{
			// These values are applied to textbox.Style only after MergeStyles, because
			// MergeStyles assigns textbox.Style from the merged style XML.
			float? angle = null;
			bool? shrinkToFit = null;
			string headingLevel = null;
			XElement style = null;
			IEnumerable<XElement> styles = Enumerable.Empty<XElement>();

			// For the 2008 and 2010 namespaces, KeepTogether starts as false. For 2003, 2005 or
			// any unrecognised namespace, it keeps its existing value.
			if (reader.RdlVersion() > 2005)
			{
				textbox.KeepTogether = false;
				textbox.KeepTogetherDefault = false;
			}

			if (reader.AttributeCount > 0)
			{
				// Name also becomes the DataElementName, so WriteElement can omit DataElementName
				// when the two still match.
				textbox.Name = reader.GetAttribute("Name");
				textbox.DataElementName = textbox.Name;
				reader.MoveToElement();
			}
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case "Angle":
							{
								float angleValue;
								bool success = float.TryParse(reader.ReadString(), NumberStyles.Any, CultureInfo.InvariantCulture,
									out angleValue);
								// A value that does not parse is dropped silently, and Angle is
								// then left unset.
								if (success)
									angle = angleValue;
								break;
							}
						case "ShrinkToFit":
							{
								// The position is captured before ReadBool consumes the content,
								// so the error points at the element itself.
								int lineNumber = reader.LineNumber;
								int linePosition = reader.LinePosition;
								try
								{
									shrinkToFit = reader.ReadBool();
								}
								catch (FormatException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError("ShrinkToFit", lineNumber, linePosition);
								}
								break;
							}
						case "HeadingLevel":
							{
								headingLevel = reader.ReadString();
								break;
							}
						case "LayerName":
							{
								textbox.LayerName = reader.ReadString();
								break;
							}
						case "Action":
							{
								SurrogateBase action = Manager.Surrogates.GetSurrogate(reader.LocalName,Manager.NamespaceUri);
								// With no registered Action surrogate, continue also skips
								// ReadReportItemProp for this element.
								if (action == null)
									continue;
								textbox.Action = action.Read(reader) as Action;
								break;
							}
						case "CanGrow":
							{
								textbox.CanGrow = reader.Read(textbox.CanGrow);
								break;
							}
						case "CanShrink":
							{
								textbox.CanShrink = reader.Read(textbox.CanShrink);
								break;
							}
						case "DataElementStyle":
							{
								int lineNumber = reader.LineNumber;
								int linePosition = reader.LinePosition;
								try
								{
									var de = reader.ReadString();
									DataElementStyle d;
									// "Element" and "Attribute" map to the Normal variants. Any
									// other text goes to Enum.Parse, whose ArgumentException for
									// an unknown name is caught below.
									switch (de)
									{
										case "Element":
											d = DataElementStyle.ElementNormal;
											break;
										case "Attribute":
											d = DataElementStyle.AttributeNormal;
											break;
										default:
											d = (DataElementStyle)Enum.Parse(typeof(DataElementStyle), de);
											break;
									}
									textbox.DataElementStyle = d;
								}
								catch (ArgumentException)
								{
									SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, lineNumber, linePosition);
								}
								break;
							}
						case "HideDuplicates":
							{
								textbox.HideDuplicates = reader.ReadString();
								break;
							}
						case "KeepTogether":
							{
								textbox.KeepTogether = reader.Read(textbox.KeepTogether);
								break;
							}
						case "LinkToChild":
							{
								textbox.LinkToChild = reader.ReadString();
								break;
							}
						case "Style":
							{
								// The whole Style subtree is kept as XML for merging. Continue
								// skips ReadReportItemProp, so this Style is handled only by
								// MergeStyles.
								style = XDocument.Load(reader.ReadSubtree()).Root;
								continue;
							}
						case "ToggleImage":
							{
								textbox.ToggleImage = ReadToggleImage(reader);
								break;
							}
						case "Value":
							{
								textbox.Value = ExpressionInfo.Parse(reader.ReadString());
								break;
							}
						case "UserSort":
							textbox.UserSort = ReadUserSort(reader);
							break;
						case "Paragraphs":
							// Besides returning the Paragraph and TextRun styles, this sets
							// textbox.Value and the two protected fields.
							styles = ReadParagraphs(reader, textbox);
							break;
					}
					ReadReportItemProp(reader, textbox, this);
				}
				else if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
				{
					break;
				}
			}
			// Order matters: the textbox Style comes first, then all Paragraph styles, then all
			// TextRun styles. Only style can be null, and SkipWhile drops it when no Style element
			// appeared.
			var rest = Enumerable.Concat(new[] { style }, styles).SkipWhile(x => x == null);
			MergeStyles(rest, textbox);
			if (angle != null)
			{
				textbox.Style.Angle = XmlConvert.ToString(angle.Value);
			}
			if (shrinkToFit != null)
			{
				textbox.Style.ShrinkToFit = XmlConvert.ToString(shrinkToFit.Value);
			}
			if (headingLevel != null)
			{
				textbox.Style.HeadingLevel = headingLevel;
			}
		}

		void MergeStyles(IEnumerable<XElement> styles, TextItem textbox)
		{
			// An empty sequence leaves textbox.Style untouched.
			var s = styles as XElement[] ?? styles.ToArray();
			if(s.Length == 0)
				return;
			var style = s.First();
			// Left fold, so later styles override earlier ones property by property. For example,
			// Style {FontSize 10pt, Color Red} followed by a run Style {FontSize 12pt} gives
			// {FontSize 12pt, Color Red}.
			var styleresult = s.Skip(1).Aggregate(style, MergeStyle);
			var styleSurrogate = new StyleSurrogate(Manager, textbox.Style);
			using (var r = styleresult.CreateReader())
			using (var reader = new ManagedXmlReader(r, Manager))
			{
				// Moves onto the root Style element before StyleSurrogate reads it.
				reader.Read();
				textbox.Style = styleSurrogate.Read(reader) as Style;
			}
		}

		XElement MergeStyle(XElement e1, XElement e2)
		{
			// Union compares XElements by reference, so every child is kept. Grouping by name and
			// taking the last one lets e2's property win whenever both define it. The result
			// element has no namespace.
			var mergedProps = e1.Elements().Union(e2.Elements()).GroupBy(e => e.Name).Select(g => g.Last());
			return new XElement("Style", mergedProps);
		}
		static IEnumerable<XElement> CollectStyles(XDocument doc)
		{
			// Matches by local name at any depth, so namespaced and unqualified elements are
			// treated alike.
			var styles = doc.Descendants().Where(d => d.Name.LocalName == "TextRun").
				SelectMany(d => d.Elements(), (d, s) => new { d, s }).
				Where(a => a.s.Name.LocalName == "Style").
				Select(a => a.s);
			// All Paragraph styles precede all TextRun styles across every paragraph, so in the
			// merge a run style overrides any paragraph style.
			return doc.Descendants().Where(d => d.Name.LocalName == "Paragraph").
				SelectMany(d => d.Elements(), (d, s) => new { d, s }).
				Where(a => a.s.Name.LocalName == "Style").
				Select(a => a.s).Concat(styles);
		}

		IEnumerable<XElement> ReadParagraphs(XmlReader reader, TextItem textbox)
		{
			// Loading the subtree consumes the whole Paragraphs element from the reader.
			var paras = XDocument.Load(reader.ReadSubtree());
			NameSpace = paras.Root.GetDefaultNamespace();
			TextBoxParagraphs = paras.Root.Elements(NameSpace + "Paragraph").Select(p => p);
			// Builds one array per Paragraph that has a TextRuns child, holding the text of each
			// TextRun's Value. Paragraphs without TextRuns are dropped entirely.
			var expValues = paras.Root.Elements(NameSpace + "Paragraph").Select(p => new { p, runs = p.Element(NameSpace + "TextRuns") })
				.Where(a => a.runs != null).
				Select(a => new
				{
					a,
					values = from run in a.runs.Elements(NameSpace + "TextRun")
							 select new { run, value = run.Element(NameSpace + "Value") } into b
							 where b.value != null
							 select b.value.Value
				}).
				Select(a => a.values.ToArray()).ToArray();

			// With any expression run, every run becomes an operand and paragraphs are joined by a
			// quoted line break. For example, [["Total: ", "=Sum(x)"], ["note"]] becomes ="Total:
			// " & Sum(x) & "<newline>" & "note". Literal quotes are doubled, and TrimStart removes
			// every leading '='. With no expressions, [["a","b"],["c"]] becomes "ab\r\nc".
			if (expValues.Length == 0)
				textbox.Value = "";
			else if (expValues.Any(p => p.Any(s => s.StartsWith("="))))
				textbox.Value = "=" + String.Join(" & \"\n\" & ",
					expValues.Select(p => String.Join(" & ", Array.ConvertAll(p, input => input.StartsWith("=") ? input.TrimStart('=') : "\"" + input.Replace("\"", "\"\"") + "\"")))
						.ToArray());
			else
				textbox.Value =
					String.Join("\r\n", expValues.Select(p => string.Join("", p)).ToArray());
			return CollectStyles(paras);
		}

		ToggleImage ReadToggleImage(ManagedXmlReader reader)
		{
			return ReadNode(reader, new ToggleImage(), ReadToggleImageProp);
		}

		static bool ReadToggleImageProp(ToggleImage toggleImage, ManagedXmlReader reader, SurrogateBase<TextBox> surrogateBase)
		{
			if (reader.LocalName == "InitialState")
			{
				// InitialState is the only ToggleImage child handled here; any other name returns
				// false to ReadNode.
				toggleImage.InitialState = ReadBoolExpr(reader);
				return true;
			}

			return false;
		}

		private UserSort ReadUserSort(ManagedXmlReader reader)
		{
			return ReadNode(reader, new UserSort(), ReadUserSortProp);
		}

		static bool ReadUserSortProp(UserSort userSort, ManagedXmlReader reader, SurrogateBase<TextBox> surrogateBase)
		{
			switch (reader.LocalName)
			{
				case "SortExpression":
					userSort.SortExpression = ReadStringExpr(reader);
					return true;
				case "SortExpressionScope":
					userSort.SortExpressionScope = reader.ReadString();
					return true;
				case "SortTarget":
					userSort.SortTarget = reader.ReadString();
					return true;
				default:
					return false;
			}
		}

		protected override void WriteElement(XmlWriter writer, TextBox textbox)
		{
			writer.WriteStartElement("Textbox");
			// The Name attribute is always written. The child elements that follow are mostly
			// skipped when they equal their defaults or are empty.
			writer.WriteAttributeString("Name", textbox.Name);

			WriteReportItemProperties(writer, textbox);

			WriteUsingSurrogate(textbox.Action, "Action", writer);
			if (textbox.CanGrow != Manager.Defaults.CanGrowDefault)
				writer.WriteElementString("CanGrow", XmlConvert.ToString(textbox.CanGrow));
			if (textbox.CanShrink != Manager.Defaults.CanShrinkDefault)
				writer.WriteElementString("CanShrink", XmlConvert.ToString(textbox.CanShrink));
			if (textbox.Custom.InnerXML.Length > 0)
				WriteUsingSurrogate(textbox.Custom, "Custom", writer);
			if (textbox.DataElementName.Length > 0 && textbox.DataElementName != textbox.Name)
				writer.WriteElementString("DataElementName", textbox.DataElementName);
			if (textbox.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
				writer.WriteElementString("DataElementOutput", textbox.DataElementOutput.ToString());
			if (textbox.DataElementStyle != Manager.Defaults.DataElementStyleDefault)
			{
				string de = textbox.DataElementStyle.ToString();
				// Only for the 2008 and default namespaces are the names Element and Attribute
				// written as ElementNormal and AttributeNormal.
				if (NamespaceURI == RdlTools.GetRdlNamespaceUri(NamespaceUriIdentifier.Rdl2008) || NamespaceURI == RdlTools.GetRdlNamespaceUri(NamespaceUriIdentifier.Default))
				{
					switch (de)
					{
						case "Element":
							de = "ElementNormal";
							break;
						case "Attribute":
							de = "AttributeNormal";
							break;
					}
				}
				writer.WriteElementString("DataElementStyle", de);
			}
			if (textbox.HideDuplicates.Length > 0)
				writer.WriteElementString("HideDuplicates", textbox.HideDuplicates);
			if (textbox.KeepTogether != textbox.KeepTogetherDefault)
				writer.WriteElementString("KeepTogether", XmlConvert.ToString(textbox.KeepTogether));
			if (textbox.Label != null && textbox.Label != ExpressionInfo.EmptyString)
				writer.WriteElementString("Label", textbox.Label);
			if (textbox.LinkToChild.Length > 0)
				writer.WriteElementString("LinkToChild", textbox.LinkToChild);
			// Value is always written, as an empty element when it has no content.
			writer.WriteElementString("Value", textbox.Value.IsNullOrEmpty() ? string.Empty : textbox.Value);
			if (textbox.ToggleImage.InitialState != null)
				WriteToggleImage(textbox.ToggleImage, writer);
			if (textbox.ToolTip != null && textbox.ToolTip != ExpressionInfo.EmptyString)
				writer.WriteElementString("ToolTip", textbox.ToolTip);
			if (textbox.UserSort != null)
				WriteUserSort(textbox.UserSort, writer);
			writer.WriteEndElement();
		}

		void WriteToggleImage(ToggleImage toggleImage, XmlWriter writer)
		{
			// An InitialState that is literally "false" writes no ToggleImage at all.
			if (toggleImage.InitialState.Expression == "false")
				return;
			writer.WriteStartElement("ToggleImage");
			if (((string)toggleImage.InitialState).Length > 0)
				writer.WriteElementString("InitialState", toggleImage.InitialState);
			writer.WriteEndElement();
		}

		void WriteUserSort(UserSort userSort, XmlWriter writer)
		{
			// A UserSort with no expression, scope or target writes nothing.
			if (userSort == null ||
				((userSort.SortExpression == null || userSort.SortExpression.IsEmptyString) &&
				(userSort.SortExpressionScope == null || userSort.SortExpressionScope.Length == 0) &&
				(userSort.SortTarget == null || userSort.SortTarget.Length == 0)))
			{
				return;
			}
			writer.WriteStartElement("UserSort");
			if (!userSort.SortExpression.IsEmptyString)
				writer.WriteElementString("SortExpression", userSort.SortExpression);
			if (userSort.SortExpressionScope != null && userSort.SortExpressionScope.Length > 0)
				writer.WriteElementString("SortExpressionScope", userSort.SortExpressionScope);
			if (userSort.SortTarget != null && userSort.SortTarget.Length > 0)
				writer.WriteElementString("SortTarget", userSort.SortTarget);
			writer.WriteEndElement();
		}

		private static class PropertyNames
		{
			public const string HeadingLevel = "HeadingLevel";
		}
	}

	static class XmlReaderExt
	{

		/// <summary>
		/// Maps the reader's current namespace to a year. The 2005 namespace and any unrecognised
		/// one both give 2005.
		/// </summary>
		public static int RdlVersion(this XmlReader reader)
		{
			switch (RdlTools.GetNamespaceUriIdentifier(reader.NamespaceURI))
			{
				case NamespaceUriIdentifier.Rdl2003:
					return 2003;
				case NamespaceUriIdentifier.Rdl2008:
					return 2008;
				case NamespaceUriIdentifier.Rdl2010:
					return 2010;
				default:
					return 2005;
			}
		}
	}
}
