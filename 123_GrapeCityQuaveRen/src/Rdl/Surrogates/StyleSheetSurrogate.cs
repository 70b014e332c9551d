/*
 * Reads and writes a StyleSheet element made of Style children plus an optional AutoUpgrade
 * attribute. Reading checks the attribute on the current element and on any nested StyleSheet
 * element in the extension namespace. It hands each Style child to the surrogate registered for
 * the Style type and steps over unknown elements whole. Writing emits the attribute only when it
 * is true, then writes each style through that same Style surrogate.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class StyleSheetSurrogate : SurrogateBase<StyleSheet>
	{
		private const string AutoUpgradeAttributeName = "AutoUpgrade";
		public StyleSheetSurrogate(Manager manager) : base(manager, "StyleSheet")
		{
		}

		protected override void ReadElement(ManagedXmlReader reader, StyleSheet styleSheet)
		{
			// The attribute is read only when the start element is a StyleSheet in the RDL
			// extension namespace; bool.Parse throws on text other than true or false in any
			// casing.
			if (reader.NamespaceURI == Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension) && reader.LocalName == ElementName)
			{
				var autoUpgrade = reader.GetAttribute(AutoUpgradeAttributeName);
				if (!string.IsNullOrEmpty(autoUpgrade))
				{
					styleSheet.AutoUpgrade = bool.Parse(autoUpgrade);
				}
			}

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					// A StyleSheet start tag met inside the loop is also read for AutoUpgrade, so
					// the last value found wins.
					if (reader.NamespaceURI == Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension) &&
					    reader.LocalName == ElementName)
					{
						var autoUpgrade = reader.GetAttribute(AutoUpgradeAttributeName);
						if (!string.IsNullOrEmpty(autoUpgrade))
						{
							styleSheet.AutoUpgrade = bool.Parse(autoUpgrade);
						}
					}
					else
					{
						var surrogate = Manager.Surrogates.GetSurrogate(typeof(Style));
						switch(reader.LocalName)
						{
							case "Style":
								var style = surrogate.Read(reader) as Style;
								// Anything the Style surrogate returns that is not a Style is
								// dropped.
								if (style != null)
									styleSheet.Add(style);
								break;
							default:
								// Leave the reader on the end of the unknown element so the loop's
								// Read moves to the following sibling.
								if (!reader.IsEmptyElement)
								{
									var depth = reader.Depth;
									// Reading on to the end tag at the same depth as the unknown
									// start tag means nested elements that share its name cannot
									// end the skip early.
									while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth))
									{
									}
								}
								break;
						}
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
				{
					return;
				}
			}
		}

		protected override void WriteElement(XmlWriter writer, StyleSheet styleSheet)
		{
			writer.WriteDDStartElement("StyleSheet", Manager);
			if (styleSheet.AutoUpgrade)
			{
				// Only true is written, in lowercase; false is expressed by leaving the attribute
				// out.
				writer.WriteAttributeString(AutoUpgradeAttributeName, styleSheet.AutoUpgrade.ToString().ToLower());
			}

			var styleSurrogate = Manager.Surrogates.GetSurrogate(typeof(Style));
			foreach (Style style in styleSheet)
			{
				styleSurrogate.Write(style, writer);
			}
			writer.WriteEndElement();
		}
	}
}
