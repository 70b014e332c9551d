using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using System;
using System.Xml;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	/// <summary>
	/// StyleSheetSurrogate Class
	/// </summary>
	internal sealed class StyleSheetSurrogate : SurrogateBase
	{
		/// <summary>
		/// Optional boolean attribute on the StyleSheet element.
		/// </summary>
		private const string AutoUpgradeAttributeName = "AutoUpgrade";

		#region Public properties

		/// <summary>
		/// Gets the XML element Name
		/// </summary>
		public override string ElementName { get { return "StyleSheet"; } }

		/// <summary>
		/// Gets the object type the class handles.
		/// </summary>
		public override Type ObjectType { get { return typeof(StyleSheet); } }

		#endregion Public properties

		#region Constructors

		/// <summary>
		/// Initializes a new instance of <see cref="StyleSheetSurrogate"/> Class.
		/// </summary>
		/// <param name="manager">Manager which instantiated the surrogate.</param>
		public StyleSheetSurrogate(Manager manager) : base(manager) { }

		#endregion Constructors

		#region SurrogateBase implementation
		/// <summary>
		/// Overrides the OnRead method of the SurrogateBase class.  This
		/// method is called from the Read method.  Starting at this method
		/// reader XmlTextReader must be positioned on the first xml element.
		/// </summary>
		/// <param name="reader">XmlTextReader ready to read the StyleSheet element.</param>
		/// <returns>PageReportModel.StyleSheet</returns>
		protected override object OnRead(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("Begin StyleSheet Surrogate OnRead");
			StyleSheet styleSheet = new StyleSheet();
			string startAutoUpgradeValue = reader.GetAttribute(AutoUpgradeAttributeName);
			if (!string.IsNullOrEmpty(startAutoUpgradeValue))
				styleSheet.AutoUpgrade = bool.Parse(startAutoUpgradeValue);
			// A self-closing StyleSheet yields a sheet with no styles.
			if (reader.IsEmptyElement)
			{
				return styleSheet;
			}

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					// A StyleSheet start tag in the extension namespace supplies only the
					// AutoUpgrade attribute; its Style children are read by later turns of this
					// loop.
					if (reader.NamespaceURI == Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension) && reader.LocalName == ElementName)
					{
						string autoUpgradeAttribteVaule = reader.GetAttribute(AutoUpgradeAttributeName);
						// A missing or empty attribute leaves the default; any other text goes to
						// bool.Parse, which accepts only "true" or "false" in any case.
						if (!string.IsNullOrEmpty(autoUpgradeAttribteVaule))
							styleSheet.AutoUpgrade = bool.Parse(autoUpgradeAttribteVaule);
					}
					else
					{
						// The Style surrogate is looked up for every element, including the ones
						// that are skipped.
						SurrogateBase surrogate = Manager.Surrogates.GetSurrogate(typeof(Style));
						switch (reader.LocalName)
						{
							case nameof(Style):
								Style style = surrogate.Read(reader) as Style;
								// A read that yields no Style adds nothing to the sheet.
								if (style != null)
									styleSheet.Add(style);
								break;
							default:
								Manager.RegisterWarning("Unexpected node for StyleSheet: {0},", reader.LocalName);
								reader.Skip();
								break;
						}
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
				{
					break;
				}
			}
			Manager.RegisterVerbose("End StyleSheet Surrogate OnRead");
			return styleSheet;
		}

		/// <summary>
		/// Overrides the OnWrite method of the SurrogateBase class.  This method is 
		/// called from the Write method.  Starting at this method writer XmlWriter 
		/// must be ready to create child element of the StyleSheetSurrogateElement.
		/// </summary>
		/// <param name="styleSheetObject">PageReportModel.StyleSheet</param>
		/// <param name="writer">XmlWriter</param>
		protected override void OnWrite(object styleSheetObject, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin StyleSheet Surrogate OnWrite");
			StyleSheet styleSheet = styleSheetObject as StyleSheet;
			if (styleSheetObject == null)
			{
				Manager.RegisterVerbose("StyleSheet object is null");
				return;
			}

			writer.WriteStartElement("dd", nameof(StyleSheet), Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
			// The attribute is written only when it is true, in lower case, so a false value does
			// not appear in the output.
			if (styleSheet.AutoUpgrade)
				writer.WriteAttributeString(AutoUpgradeAttributeName, styleSheet.AutoUpgrade.ToString().ToLower());
			SurrogateBase surrogate = Manager.Surrogates.GetSurrogate(typeof(Style));

			// Styles are written in sheet order through the shared Style surrogate.
			foreach (Style style in styleSheet)
				surrogate.Write(style, writer);

			writer.WriteEndElement();
			Manager.RegisterVerbose("End StyleSheet Surrogate OnWrite");
		}
		#endregion
	}
}
