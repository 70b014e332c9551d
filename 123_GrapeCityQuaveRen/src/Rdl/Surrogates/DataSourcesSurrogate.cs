/*
 * Maps the DataSources element to a collection of data source objects, leaving reading and writing
 * to the generic collection base.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class DataSourcesSurrogate : CollectionSurrogateBase<DataSourceCollection, DataSource>
	{
		public DataSourcesSurrogate(Manager manager) : base(manager)
		{
		}

		public override string ElementName => "DataSources";
	}
}
