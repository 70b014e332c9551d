/*
 * Reads and writes an EmbeddedStyleSheet element made of a Name attribute and a single Data text
 * child. OnRead gathers children until the EmbeddedStyleSheet end tag. OnWrite always writes Name
 * and writes Data only when it is non-empty.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using System.Xml;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	internal sealed class EmbeddedStylesheetSurrogate : SurrogateBase
	{
		public EmbeddedStylesheetSurrogate(Manager manager)
			: base(manager)
		{
		}

		public override Type ObjectType
		{
			get { return typeof(EmbeddedStyleSheet); }
		}

		public override string ElementName
		{
			get { return "EmbeddedStyleSheet"; }
		}

		protected override object OnRead(ManagedXmlReader reader)
		{
			var embeddedStyleSheet = new EmbeddedStyleSheet();
			if (reader.AttributeCount > 0)
			{
				embeddedStyleSheet.Name = reader.GetAttribute("Name");
				reader.MoveToElement();
			}
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case "Data":
							{
								embeddedStyleSheet.Data = reader.ReadString();
								continue;
							}
					}
					// Any child other than Data is warned about, and the loop then moves on into
					// that child's content.
					Manager.RegisterWarning("Unexpected node for Embedded Stylesheet: {0},", reader.LocalName);
				}
				else if (reader.NodeType == XmlNodeType.EndElement)
				{
					if (reader.LocalName == "EmbeddedStyleSheet")
						break;
				}
			}
			return embeddedStyleSheet;
		}

		protected override void OnWrite(object reportObject, XmlWriter writer)
		{
			var embeddedStyleSheet = reportObject as EmbeddedStyleSheet;
			writer.WriteStartElement("EmbeddedStyleSheet");
			writer.WriteAttributeString("Name", embeddedStyleSheet.Name);
			// When Data is empty, no Data element is written, so a read-back leaves Data as a new
			// EmbeddedStyleSheet holds it.
			if (embeddedStyleSheet.Data.Length > 0)
				writer.WriteElementString("Data", embeddedStyleSheet.Data);
			writer.WriteEndElement();
		}
	}
}
