/*
 * Reads and writes the series line's border color, style and width as a SeriesLineStyle element of
 * a Style. ReadElement walks the child elements and hands each border element to a small helper
 * that keeps only its Default child and skips everything else. Each helper stops at the end tag
 * matching the name it started on. WriteElement writes nothing when any border part is null or all
 * three defaults are inherited. Otherwise it wraps the output of the surrogate registered for
 * "Style" in a SeriesLineStyle element.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class SeriesLineStyleSurrogate : SurrogateBase<Style>
	{
		public SeriesLineStyleSurrogate(Manager manager) : base(manager, "SeriesLineStyle")
		{
		}

		private void ReadBorderWidth(ManagedXmlReader reader, BorderWidth parent)
		{
			// Captures the opening element's name so that end tags of nested elements with other
			// names do not end the loop.
			var endElementName = reader.LocalName;
			if (reader.IsEmptyElement)
				return;
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case "Default":
							// The width text goes through the length validator under the name
							// Default, with 0.25 and 20 as the bounds it checks against.
							parent.Default = SurrogateCommon.ValidateLengthExpression(reader.ReadString(), "Default", 0.25f, 20f);
							break;
						default:
							reader.Skip();
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == endElementName)
				{
					return;
				}
			}
		}

		private void ReadBorderStyle(ManagedXmlReader reader, BorderStyle parent)
		{
			var endElementName = reader.LocalName;
			if (reader.IsEmptyElement)
				return;
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case "Default":
							parent.Default = ExpressionInfo.Parse(reader.ReadString());
							break;
						default:
							reader.Skip();
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == endElementName)
				{
					return;
				}
			}
		}

		private void ReadBorderColor(ManagedXmlReader reader, BorderColor parent)
		{
			var endElementName = reader.LocalName;
			if (reader.IsEmptyElement)
				return;
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case "Default":
							parent.Default = ExpressionInfo.Parse(reader.ReadString());
							break;
						default:
							reader.Skip();
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == endElementName)
				{
					return;
				}
			}
		}

		protected override void ReadElement(ManagedXmlReader reader, Style element)
		{
			if (reader.IsEmptyElement)
				return;

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case "BorderColor":
							ReadBorderColor(reader, element.BorderColor);
							break;
						case "BorderStyle":
							ReadBorderStyle(reader, element.BorderStyle);
							break;
						case "BorderWidth":
							ReadBorderWidth(reader, element.BorderWidth);
							break;
						// The Style element is neither read nor skipped, so the next Read steps
						// into its children and the border elements inside it are picked up by
						// this same switch.
						case "Style":
							break;
						default:
							reader.Skip();
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
				{
					// Only the end tag matching ElementName ends the read; the closing Style tag
					// and other nested end tags fall through and the loop continues.
					return;
				}
			}
		}

		protected override void WriteElement(XmlWriter writer, Style element)
		{
			// IsDefaultStyle dereferences all three parts, so a style missing any of them is
			// written as nothing.
			if (element.BorderColor == null || element.BorderStyle == null || element.BorderWidth == null)
				return;

			if (!IsDefaultStyle(element))
			{
				writer.WriteDDStartElement("SeriesLineStyle", Manager);
				// The border content comes from the Style surrogate looked up in this surrogate's
				// namespace, so what appears inside the wrapper follows that surrogate's format.
				Manager.Surrogates.GetSurrogate("Style", NamespaceURI).Write(element, writer);
				writer.WriteEndElement();
			}
		}

		private bool IsDefaultStyle(Style style)
		{
			if (style == null)
				return true;
			// The style counts as default only when all three Default values report inherited; any
			// one set value causes the element to be written.
			return style.BorderColor.Default.IsInheritedValue() &&
				   style.BorderStyle.Default.IsInheritedValue() &&
				   style.BorderWidth.Default.IsInheritedValue();
		}
	}
}
