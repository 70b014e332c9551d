/*
 * Maps a PageCollection of Page items to the Pages element, with reading and writing inherited
 * from CollectionSurrogateBase.
 */
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class PagesSurrogate : CollectionSurrogateBase<PageCollection, Page>
	{
		public PagesSurrogate(Manager manager) : base(manager) { }

		public override string ElementName => "Pages";
	}
}
