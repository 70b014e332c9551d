/*
 * Reads and writes a Filters list. Each Filter holds an expression, an optional FilterValues list
 * handled by its own serializer, and an Operator enum.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using System.Collections.Generic;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class FiltersSerializer : ElementSerializer<List<Filter>>
	{
		public FiltersSerializer(SerializationContext manager)
			: base(manager, "Filters")
		{
		}
		protected override void ReadElement(XmlElementReader rdr, List<Filter> element)
		{
			// The handler receives a Filter together with each of its child elements and returns
			// false for names it does not recognise.
			wvq(rdr, element, "Filter", (filter, reader, surr) =>
			{
				switch (reader.LocalName)
				{
					case "FilterExpression":
						filter.FilterExpression = ExpressionInfo.Parse(reader.ReadString());
						break;
					case "FilterValues":
						filter.FilterValues.AddRange(surr.wuv<ExpressionInfoCollection>("FilterValues", reader));
						break;
					case "Operator":
						filter.Operator = EnumReader.ReadEnum(reader, filter.Operator, false);
						break;
					default:
						return false;
				}
				return true;
			}, null, false);
		}
		protected override void __n1add800a5124b47273590edf(XmlWriter writer, List<Filter> filters)
		{
			// A null or empty list writes no Filters element, only a verbose log entry.
			if (filters == null || filters.Count == 0)
			{
				NamespaceHelper.RegisterVerbose("Filters object passing in is null.");
				return;
			}
			writer.WriteStartElement("Filters");
			foreach (var filter in filters)
			{
				writer.WriteStartElement("Filter");
				writer.WriteElementString("FilterExpression", filter.FilterExpression);
				// FilterExpression and Operator are always written, while FilterValues is left out
				// when null or empty.
				if (filter.FilterValues != null && filter.FilterValues.Count > 0)
				{
					wuy(filter.FilterValues, "FilterValues", writer);
				}
				writer.WriteElementString("Operator", filter.Operator.ToString());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
}
