namespace GrapeCity.QuaveRen.Extensibility.Data
{
	/// <summary>
	/// Represents data provider access runtime service.
	/// </summary>
	public interface IDataSourceLocator
	{
		/// <summary>
		/// Locates the data set with the specified name on the data source with the specified name.
		/// </summary>
		/// <returns>Located data scope.</returns>
		object LocateDataSource(string dataSourceName, string dataSetName, object instance);
	}
}
