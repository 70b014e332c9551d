/*
 * Which kind of data source is available: none, data set, source, model.
 */
namespace QuaveRen.Server.RestApi.Handlers
{
	internal enum AvailableDataSource
	{
		Nothing,
		DataSet,
		DataSource,
		Model
	}
}
