using GrapeCity.QuaveRen.Extensibility;
using System;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
	/// <summary>
	/// Represents runtime service for locating and accessing data provider object. This interface is deprecated.
	/// </summary>
	[Obsolete("Use IDataSourceLocator interface instead")]
	public interface IDataProviderService
	{
		/// <summary>
		/// Locates the data source object.
		/// </summary>
		/// <returns>Located data source object.</returns>
		object LocateDataSource();

		/// <summary>
		/// Name of data source object to be located.
		/// </summary>
		string DataSourceName { get; set; }

		/// <summary>
		/// Name of data set on data source object to be located.
		/// </summary>
		string DataSetName { get; set; }

		/// <summary>
		/// Forks a new instance of data provider service that accesses the external data through the new target.
		/// </summary>
		/// <param name="target">Target instance.</param>
		/// <returns>Instance of data provider service bound to temporary data.</returns>
		/// <remarks>Data provider instances are used by <see cref="IDbCommand"/>, which in turn is used by subreport object. While the parent
		/// report is processed in a context of single data source object, subreports can use temporary data source objects provided though
		/// the corresponding data provider service fork.</remarks>
		IDataProviderService Fork(object target);
	}
}
