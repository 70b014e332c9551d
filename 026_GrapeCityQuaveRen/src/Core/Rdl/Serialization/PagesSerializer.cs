/*
 * All reading and writing is inherited from CollectionSurrogate for a PageCollection of Page
 * items. This class only supplies the element name "Pages", the name FixedPageSerializer uses for
 * page.Pages.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	using GrapeCity.Data;
	using GrapeCity.QuaveRen.Rdl;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.Rdl.Tools;
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;
	
	internal sealed class PagesSerializer : CollectionSurrogate<GrapeCity.QuaveRen.PageReportModel.PageCollection, GrapeCity.QuaveRen.PageReportModel.Page>
	{
		public PagesSerializer(RdlManager manager) : base(manager)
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
