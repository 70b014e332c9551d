using System;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
	/// <summary>
	/// Represents a data provider command.
	/// </summary>
	public interface IDbCommand : IDisposable
	{
		/// <summary>
		/// Gets or sets data command text.
		/// </summary>
		string CommandText { get; set; }

		/// <summary>
		/// Gets or sets query execution timeout in seconds.
		/// </summary>
		int CommandTimeout { get; set; }

		/// <summary>
		/// Gets or sets command type.
		/// </summary>
		CommandType CommandType { get; set; }

		/// <summary>
		/// Gets parameters collection.
		/// </summary>
		IDataParameterCollection Parameters { get; }

		/// <summary>
		/// Gets or sets data command transaction.
		/// </summary>
		IDbTransaction Transaction { get; set; }

		/// <summary>
		/// Allows pending command execution to cancel.
		/// </summary>
		void Cancel();

		/// <summary>
		/// Creates parameter.
		/// </summary>
		/// <returns>Parameter instance.</returns>
		IDataParameter CreateParameter();

		/// <summary>
		/// Fetches the data from the data source.
		/// </summary>
		/// <returns>Data reader instance.</returns>
		IDataReader ExecuteReader();

		/// <summary>
		/// Fetches the data from the data source using specified behavior.
		/// </summary>
		/// <param name="behavior">Command behavior.</param>
		IDataReader ExecuteReader(CommandBehavior behavior);

		/// <summary>
		/// Generates command text with parameters substituted with actual values.
		/// </summary>
		/// <returns>Rewritten command text.</returns>
		string GenerateRewrittenCommandText();
	}
}
