/*
 * Reads and writes the Filters element as a list of Filter entries. Each entry has a
 * FilterExpression, an optional FilterValues list and an Operator. Reading uses ReadCollection
 * with Filter as the item element name, and passes the FilterValues child to ReadUsingSurrogate
 * for ExpressionInfoCollection.
 */
using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl.Persistence;
using Filters = System.Collections.Generic.List<GrapeCity.QuaveRen.PageReportModel.Filter>;
using SPM = GrapeCity.QuaveRen.Rdl.Persistence.Metadata.StandardPropertyMetadata;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class FiltersSurrogate : SurrogateBase<Filters>
	{
		public FiltersSurrogate(Manager manager) : base(manager, "Filters")
		{
		}

		protected override void ReadElement(ManagedXmlReader reader, Filters element)
		{
			ReadCollection<Filter>(reader, element, SPM.Filter, (filter, rdr, surr) =>
			{
				switch (rdr.LocalName)
				{
					case SPM.FilterExpression:
						filter.FilterExpression = ExpressionInfo.Parse(rdr.ReadString());
						break;

					case SPM.FilterValues:
						// The values read are appended to the filter's existing FilterValues list,
						// not assigned over it.
						filter.FilterValues.AddRange(surr.ReadUsingSurrogate<ExpressionInfoCollection>(SPM.FilterValues, rdr));
						break;

					case SPM.Operator:
						filter.Operator = rdr.ReadEnum(filter.Operator);
						break;

					default:
						return false;
				}
				return true;
			});
		}

		protected override void WriteElement(XmlWriter writer, Filters filters)
		{
			// A null or empty list writes nothing at all, so no empty Filters element appears.
			if (filters == null || filters.Count == 0)
				return;

			writer.WriteStartElement(ElementName);
			foreach (Filter filter in filters)
			{
				writer.WriteStartElement(SPM.Filter);
				// FilterExpression and Operator are always written, the operator as its enum name.
				// FilterValues is written only when there is at least one value.
				writer.WriteElementString(SPM.FilterExpression, filter.FilterExpression);
				if ((filter.FilterValues != null) && (filter.FilterValues.Count > 0))
					WriteUsingSurrogate(filter.FilterValues, SPM.FilterValues, writer);
				writer.WriteElementString(SPM.Operator, filter.Operator.ToString());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
}
