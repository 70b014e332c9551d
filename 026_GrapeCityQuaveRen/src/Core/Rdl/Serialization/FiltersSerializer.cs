/*
 * Reads and writes the Filters element, a list of Filter children. Each Filter holds a
 * FilterExpression, an optional FilterValues list and an Operator. The FilterValues part is handed
 * to another surrogate looked up by the name "FilterValues", which is the name
 * FilterValuesSerializer gives its base.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	using System.Xml;
	using System.Xml.Linq;
	using System.Collections.Generic;
	using GrapeCity.Data;
	using GrapeCity.QuaveRen.Rdl;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.Rdl.Tools;
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;
	
	internal sealed class FiltersSerializer : ElementSurrogate<System.Collections.Generic.List<GrapeCity.QuaveRen.PageReportModel.Filter>>
	{
		public FiltersSerializer(RdlManager manager) : base(manager, "Filters")
		{
		}
		
		protected override void ReadContent(ReportXmlReader rdr, List<Filter> element)
		{
			ReadElementList<GrapeCity.QuaveRen.PageReportModel.Filter>(rdr, element, XName.Get("Filter"), (GrapeCity.QuaveRen.PageReportModel.Filter filter, ReportXmlReader reader, ElementSurrogate<List<Filter>> surr) => 
			{
				string l = reader.LocalName;
				switch (l)
				{
					case "FilterExpression":
					{
						filter.FilterExpression = ExpressionInfo.Parse(reader.ReadString());
						return true;
					}
					case "FilterValues":
					{
						// Values parsed by the nested surrogate are appended, so any values
						// already on the filter are kept.
						filter.FilterValues.AddRange(surr.ReadSurrogate<ExpressionInfoCollection>("FilterValues", reader));
						return true;
					}
					case "Operator":
					{
						filter.Operator = ReaderExtensions.ReadEnum<FilterOperator>(reader, filter.Operator, false);
						return true;
					}
				}
				return false;
			}, null, false);
		}
		
		protected override void WriteContent(XmlWriter writer, List<Filter> filters)
		{
			// A null or empty list writes nothing, so no Filters element appears in the output.
			if (filters == null)
			{
				Manager.RegisterVerbose("Filters object passing in is null.");
				return;
			}
			
			if (filters.Count == 0)
			{
				Manager.RegisterVerbose("Filters object passing in is null.");
				return;
			}
			
			writer.WriteStartElement("Filters");
			foreach (Filter filter in filters)
			{
				writer.WriteStartElement("Filter");
				// Operator is always written as its enum name. FilterValues is left out when it is
				// null or empty.
				writer.WriteElementString("FilterExpression", (string)filter.FilterExpression);
				if (filter.FilterValues != null && filter.FilterValues.Count > 0)
				{
					WriteSurrogate(filter.FilterValues, "FilterValues", writer);
				}
				
				writer.WriteElementString("Operator", filter.Operator.ToString());
				writer.WriteEndElement();
			}
			
			writer.WriteEndElement();
		}
	}
}
