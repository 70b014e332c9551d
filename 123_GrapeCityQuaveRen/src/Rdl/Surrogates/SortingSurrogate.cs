/*
 * Persists a SortByCollection as a Sorting element of SortBy children. ReadElement hands each
 * SortBy to ReadCollection with a lambda that fills Direction and SortExpression. WriteElement
 * writes both fields for every entry.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class SortingSurrogate : SurrogateBase<SortByCollection>
	{
		public SortingSurrogate(Manager manager) : base(manager, "Sorting")
		{
		}

		protected override void ReadElement(ManagedXmlReader reader, SortByCollection element)
		{
			ReadCollection(reader, element, "SortBy",
				(SortBy sortBy, ManagedXmlReader r, SurrogateBase<SortByCollection> s) =>
				{
					switch (r.LocalName)
					{
						case "Direction":
							sortBy.Direction = r.ReadEnum(sortBy.Direction);
							return true;
						case "SortExpression":
							sortBy.SortExpression = ReadStringExpr(r);
							return true;
					}
					// Returning false reports any other child name as not handled by this lambda.
					return false;
				});
		}

		protected override void WriteElement(XmlWriter writer, SortByCollection sorting)
		{
			// An empty collection produces no Sorting element, whereas each entry of a non-empty
			// one always gets both its Direction and SortExpression written.
			if (sorting.Count == 0)
				return;

			writer.WriteStartElement("Sorting");
			foreach (var item in sorting)
			{
				writer.WriteStartElement("SortBy");
				writer.WriteElementString("Direction", item.Direction.ToString());
				writer.WriteElementString("SortExpression", item.SortExpression);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
}
