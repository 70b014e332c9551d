using System.Xml;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Reads and writes one QueryParameter element: the Name attribute and the Value child, in the
	/// form the data set serializer uses for the parameters of a query.
	/// </summary>
	internal sealed class QueryParameterSurrogate : ReportElementSerializer<QueryParameter>
	{
		public QueryParameterSurrogate(SerializationContext manager)
			: base(manager, "QueryParameter")
		{
		}

		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, QueryParameter item)
		{
			ReadAttributesAndChildren(reader, item, (p, r, s) =>
			{
				if (r.LocalName != "Value")
					return false;
				p.Value = ExpressionInfo.Parse(r.ReadString());
				return true;
			}, (p, r) => p.Name = r.GetAttribute("Name"));
		}

		protected override void WriteItemContent2(XmlWriter writer, QueryParameter item)
		{
			writer.WriteStartElement(ElementName);
			writer.WriteAttributeString("Name", item.Name);
			writer.WriteElementString("Value", item.Value != ExpressionInfo.EmptyString ? (string)item.Value : "");
			writer.WriteEndElement();
		}
	}
}
