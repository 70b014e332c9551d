/*
 * Serializes a PageCollection of Page items under the element name "Pages", inheriting all reading
 * and writing from its collection base class.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class PagesSerializer : CollectionSurrogate<PageCollection, Page>
	{
		public PagesSerializer(SerializationContext manager)
			: base(manager)
		{
		}

		public override string ElementName
		{
			get
			{
				return "Pages";
			}
		}
    }
}
