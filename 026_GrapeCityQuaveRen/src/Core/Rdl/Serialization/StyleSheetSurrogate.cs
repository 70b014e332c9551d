/*
 * Reads and writes a style sheet as a dd:StyleSheet element in the RDL extension namespace that
 * holds a sequence of Style elements. Each Style is read and written by the surrogate the manager
 * registers for the Style type. An optional AutoUpgrade attribute is parsed as a bool on read and
 * is written only when it is true.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class StyleSheetSurrogate : ElementSurrogate<StyleSheet>
	{
		private const string ATTR_AUTO_UPGRADE = "AutoUpgrade";

		public StyleSheetSurrogate(RdlManager manager)
			: base(manager, "StyleSheet")
		{
		}

		/// <summary>Read StyleSheet object</summary>
		/// <param name="reader">The <see cref="ReportXmlReader" /> that this surrogate will extract its properties' values from.</param>
		/// <param name="styleSheet">The object instance being deserialized.</param>
		protected override void ReadContent(ReportXmlReader reader, StyleSheet styleSheet)
		{
			// The reader may already be on the StyleSheet start tag, so the attribute is read
			// before Read() moves past it.
			if (reader.NamespaceURI == Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension) && reader.LocalName == ElementName)
			{
				var autoupgrade = reader.GetAttribute(ATTR_AUTO_UPGRADE);
				if (!string.IsNullOrEmpty(autoupgrade))
				{
					// bool.Parse accepts "true" or "false" in any case and throws FormatException
					// on anything else.
					styleSheet.AutoUpgrade = bool.Parse(autoupgrade);
				}
			}

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					// This covers a caller that leaves the reader before the start tag. The
					// attribute is read here, and continue keeps the tag from being treated as an
					// unknown node.
					if (reader.NamespaceURI == Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension) && reader.LocalName == ElementName)
					{
						var autoupgrade = reader.GetAttribute(ATTR_AUTO_UPGRADE);
						if (!string.IsNullOrEmpty(autoupgrade))
						{
							styleSheet.AutoUpgrade = bool.Parse(autoupgrade);
						}
						continue;
					}

					ReportObjectSerializer surrogate = Manager.Surrogates.GetSurrogate(typeof(Style));
					switch (reader.LocalName)
					{
						case "Style":
							{
								var style = surrogate.Read(reader) as Style;
								// A null result is skipped, so it is never added to the sheet.
								if (style == null)
									continue;
								styleSheet.Add(style);
								break;
							}
						default:
							Manager.RegisterWarning("Unexpected node for StyleSheet: {0},", reader.LocalName);
							reader.Skip();
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
					return;
			}
		}

		/// <summary>The serialization function specific for this surrogate.</summary>
		/// <param name="writer">
		/// A <see cref="XmlWriter"/> instance that is used to serialize QuaveRen objects.
		/// </param>
		protected override void WriteProperties(XmlWriter writer, StyleSheet styleSheet)
		{
			writer.WriteStartElement("dd", "StyleSheet", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));

			// bool.ToString yields "True", so ToLower produces the XML-style "true". When the
			// value is false the attribute is omitted, and reading leaves AutoUpgrade unchanged.
			if (styleSheet.AutoUpgrade)
				writer.WriteAttributeString(ATTR_AUTO_UPGRADE, styleSheet.AutoUpgrade.ToString().ToLower());

			ReportObjectSerializer styleElement = Manager.Surrogates.GetSurrogate(typeof(Style));

			foreach (var style in styleSheet)
			{
				styleElement.Write(style, writer);
			}

			writer.WriteEndElement();
		}
	}
}
