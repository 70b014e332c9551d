using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	/// <summary>
	/// Deserializes Pages object.
	/// </summary>
	sealed internal class PagesSurrogate : CollectionSurrogate<PageCollection,Page>
	{
		/// <summary>
		/// Initializes new instance of the <see cref="PagesSurrogate"/> class.
		/// </summary>
		/// <param name="manager">Serialization manager instance.</param>
		public PagesSurrogate(Manager manager) : base(manager) { }

		/// <summary>
		/// See <see cref="SurrogateBase.ElementName"/>
		/// </summary>
		public override string ElementName
		{
			get
			{
				return "Pages";
			}
		}
	}
}
