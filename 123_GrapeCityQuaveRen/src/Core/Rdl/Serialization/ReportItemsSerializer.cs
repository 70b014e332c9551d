/*
 * Serializes a ReportItemCollection of ReportItem entries under a ReportItems element. Everything
 * except the element name comes from CollectionSerializer.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class ReportItemsSerializer : GrapeCity.QuaveRen.Core.Rdl.Serialization.CollectionSerializer<GrapeCity.QuaveRen.PageReportModel.ReportItemCollection, GrapeCity.QuaveRen.PageReportModel.ReportItem>
	{
		public ReportItemsSerializer(GrapeCity.QuaveRen.Core.Rdl.Serialization.SerializationContext manager) : base(manager)
		{
		}

		public override string ElementName
		{
			get
			{
				return "ReportItems";
			}
		}
	}
}
