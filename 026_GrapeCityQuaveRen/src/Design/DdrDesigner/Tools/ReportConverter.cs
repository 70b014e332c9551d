namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	using System.IO;
	using System.Xml;
	using System.Xml.Xsl;
	using GrapeCity.QuaveRen.PageReportModel;

	/// <summary>
	/// Helper class, which converts report definitions.
	/// </summary>
	internal static class ReportConverter
	{
		#region private methods

		/// <summary>
		/// Converts xml data to new format using xslt
		/// </summary>
		/// <param name="xml">xml as string</param>
		/// <param name="xslt">xslt as string</param>
		/// <returns>converted xml as string</returns>
		private static string XsltConvert(string xml, string xslt)
		{
			// A null or empty stylesheet means no conversion, so the input is returned unchanged.
			if (string.IsNullOrEmpty(xslt))
				return xml;

			// DTDs are parsed, but with no resolver, so no external DTD or entity is fetched.
			var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
			var oldXml = new System.Xml.XPath.XPathDocument(XmlReader.Create(new StringReader(xml), readerSettings));
			var transform = new XslTransform();
			var sw = new StringWriter();
			transform.Load(new XmlTextReader(new StringReader(xslt)));
			transform.Transform(oldXml, null, sw);
			return sw.ToString();
		}

		#endregion

		/// <summary>
		/// Converts a CPL report definition to the master report format.
		/// </summary>
		/// <param name="xml">Report xml as string</param>
		/// <returns>xml as string</returns>
		public static string ConvertCplToMaster(string xml)
		{
			return XsltConvert(xml, GrapeCity.QuaveRen.Design.Resources.CommonResources.CplToMaster);
		}

		#region Extension methods for the QuaveRen report object model.

		/// <summary>
		/// Serializes the definition to an in-memory string instead of a file or stream.
		/// </summary>
		public static string SaveToString(this PageReport definition)
		{
			var sw = new StringWriter();
			XmlWriter writer = new XmlTextWriter(sw);
			definition.Save(writer);
			return sw.ToString();
		}

		#endregion
	}
}
