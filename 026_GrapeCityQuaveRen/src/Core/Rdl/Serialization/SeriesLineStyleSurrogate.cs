/*
 * Reads and writes the style of a chart series line, limited to its border width, color and style.
 * ReadContent walks the children of the SeriesLineStyle element and hands each of the three border
 * elements to a helper. Each helper reads only that element's Default child and stops at its own
 * end tag. Any other child is logged as a warning and skipped. Writing checks whether any of the
 * three Default values is not inherited; only then does it emit a dd:SeriesLineStyle wrapper in
 * the RDL extension namespace and pass the whole Style to the general "Style" surrogate inside it.
 */
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using System.Xml.Serialization;

using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Surrogate for serializing an instance of type <see cref="Style" />.
	/// </summary>
	sealed class SeriesLineStyleSurrogate : ElementSurrogate<Style>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SeriesLineStyleSurrogate" /> class.
		/// </summary>
		public SeriesLineStyleSurrogate(RdlManager manager)
			: base(manager, "SeriesLineStyle")
		{
		}

		private void ReadBorderWidth(ReportXmlReader reader, BorderWidth parent)
		{
			Manager.RegisterVerbose("Begin ReadBorderColorStyleWidth for {0}", reader.LocalName);

			// The name is captured before reading because the reader moves on. Only the end tag
			// with this name stops the loop, so end tags of nested children do not end it early.
			string localName = reader.LocalName;
			// An empty element has no end tag, so without this return the loop would read on into
			// the sibling content that follows.
			if (reader.IsEmptyElement)
				return;
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case "Default":
							{
								// ReadString consumes the element's text, which is passed to
								// ValidateLengthExpression with the bounds 0.25 and 20. No such
								// check is made for color or style.
								parent.Default = ValueValidator.ValidateLengthExpression(reader.ReadString(), "Default", .25f, 20);
							}
							break;
						default:
							Manager.RegisterWarning("Unexpected node for BorderColorStyleWidth: {0},", reader.LocalName);
							// Skip moves past the whole subtree, so children of an unknown element
							// are never seen as a Default.
							reader.Skip();
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
				{
					break;
				}
			}
			Manager.RegisterVerbose("End ReadBorderColorStyleWidth");
		}

		private void ReadBorderStyle(ReportXmlReader reader, BorderStyle parent)
		{
			Manager.RegisterVerbose("Begin ReadBorderColorStyleWidth for {0}", reader.LocalName);

			string localName = reader.LocalName;
			if (reader.IsEmptyElement)
				return;
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case "Default":
							{
								// The text is parsed as an expression with no range check.
								parent.Default = ExpressionInfo.Parse(reader.ReadString());
							}
							break;
						default:
							Manager.RegisterWarning("Unexpected node for BorderColorStyleWidth: {0},", reader.LocalName);
							reader.Skip();
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
				{
					break;
				}
			}
			Manager.RegisterVerbose("End ReadBorderColorStyleWidth");
		}

		private void ReadBorderColor(ReportXmlReader reader, BorderColor parent)
		{
			Manager.RegisterVerbose("Begin ReadBorderColorStyleWidth for {0}", reader.LocalName);

			string localName = reader.LocalName;
			if (reader.IsEmptyElement)
				return;
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case "Default":
							{
								// The text is parsed as an expression, the same way as the border
								// style.
								parent.Default = ExpressionInfo.Parse(reader.ReadString());
							}
							break;
						default:
							Manager.RegisterWarning("Unexpected node for BorderColorStyleWidth: {0},", reader.LocalName);
							reader.Skip();
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
				{
					break;
				}
			}
			Manager.RegisterVerbose("End ReadBorderColorStyleWidth");
		}

		/// <summary>Reads the content of the element.</summary>
		/// <param name="reader">The <see cref="ReportXmlReader" /> that this surrogate will be extracting its properties' values from.</param>
		/// <param name="element">The object instance being deserialized.</param>
		protected override void ReadContent(ReportXmlReader reader, Style element)
		{
			// A self-closing element has no content and no end tag to wait for.
			if (reader.IsEmptyElement)
				return;

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case "BorderWidth":
							{
								ReadBorderWidth(reader, element.BorderWidth);
							}
							break;
						case "BorderColor":
							{
								ReadBorderColor(reader, element.BorderColor);
							}
							break;
						case "BorderStyle":
							{
								ReadBorderStyle(reader, element.BorderStyle);
							}
							break;
						// A Style start tag is passed over without Skip. Its BorderWidth,
						// BorderColor and BorderStyle children are then read as if they were
						// direct children.
						case "Style":
							break;
						default:
							// Skip keeps the unknown element's descendants from being matched
							// against the cases above.
							Manager.RegisterWarning("Unexpected node for Series line Style: {0},", reader.LocalName);
							reader.Skip();
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
					return;
			}
		}

		/// <summary>Writes the properties of the element.</summary>
		/// <param name="writer">The <see cref="XmlWriter" /> that this surrogate will be emitting properties' and properties' values into.</param>
		/// <param name="element">The object that will be serialized.</param>
		protected override void WriteProperties(XmlWriter writer, Style element)
		{
			var borderColor = element.BorderColor;
			var borderStyle = element.BorderStyle;
			var borderWidth = element.BorderWidth;

			// If any of the three is null, nothing is written. HasOnlyDefaultProperties reads
			// their Default values, so this check runs before it.
			if (borderWidth == null || borderStyle == null || borderColor == null)
			{
				Manager.RegisterVerbose("Series line style object passed in is either null or empty");
				return;
			}

			// Example: BorderColor.Default is set and the other two are inherited, so the check
			// returns false and the element is written.
			if (!HasOnlyDefaultProperties(element))
			{
				writer.WriteStartElement("dd", "SeriesLineStyle", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
				// The inner Style surrogate is looked up by name together with this surrogate's
				// NamespaceURI, and it writes its own content inside the wrapper.
				Manager.Surrogates.GetSurrogate("Style", NamespaceURI).Write(element, writer);
				writer.WriteEndElement();
			}
		}

		private bool HasOnlyDefaultProperties(Style style)
		{
			if (style == null)
			{
				return true;
			}

			// True only when all three Default values report inherited, meaning nothing differs
			// from the parent style.
			if (style.BorderColor.Default.IsInheritedValue()
				&& style.BorderStyle.Default.IsInheritedValue()
				&& style.BorderWidth.Default.IsInheritedValue())
			{
				return true;
			}

			return false;
		}
	}
}
