using System;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
	/// <summary>
	/// Represents a data provider connection.
	/// </summary>
	public interface IDbConnection : IDisposable, IExtension
	{
		/// <summary>
		/// Connection string.
		/// </summary>
		string ConnectionString { get; set; }

		/// <summary>
		/// Gets the connection timeout in seconds.
		/// </summary>
		int ConnectionTimeout { get; }

		/// <summary>
		/// Begins the new transaction.
		/// </summary>
		/// <returns>Transaction instance.</returns>
		IDbTransaction BeginTransaction();

		/// <summary>
		/// Closes this instance.
		/// </summary>
		void Close();

		/// <summary>
		/// Creates the command.
		/// </summary>
		IDbCommand CreateCommand();

		/// <summary>
		/// Opens this instance.
		/// </summary>
		void Open();

        /// <summary>
        /// Gets or sets data remote provider access service.
        /// </summary>
        /// <remarks>Use this service to gain access to remote data source object.</remarks>
#pragma warning disable CS0618 // Type or member is obsolete
        [Obsolete("This property is not used anymore")]
		IDataProviderService DataProviderService{ get; set; }
#pragma warning restore CS0618 // Type or member is obsolete
	}
}
