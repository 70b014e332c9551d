/*
 * Maps a ReportItem collection to the RDL ReportItems element, supplying only the element name to
 * the generic collection surrogate.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	sealed class ReportItemsSurrogate : CollectionSurrogate<ReportItemCollection, ReportItem>
	{
		public ReportItemsSurrogate(Manager manager) : base(manager) { }

		public override string ElementName
		{
			get
			{
				return "ReportItems";
			}
		}
	}
}
