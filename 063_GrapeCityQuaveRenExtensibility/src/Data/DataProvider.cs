using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
    /// <summary>
    /// Represents a database connection and command factory.
    /// </summary>
    public abstract class DataProviderFactory
    {
        /// <summary>
        /// DO NOT USE IT ANYMORE
        /// Returns IDbCommand derived class, which should be returned when CreateCommand() method is called.
        /// </summary>
        /// <remarks>Ado.Net data provider factory will thrown an exception if any of the returned classes is not registered using DbProviderFactories class.</remarks>
        /// <returns>Type of command, that should be returned when CreateCommand of this factory is called or null if command is not provided.</returns>
        [Obsolete("This method is not used anymore")]
        public abstract IDbCommand CreateCommand();

        /// <summary>
        /// Returns IDbConnection derived class, which should be returned when CreateConnection() method is called.
        /// </summary>
        /// <remarks>Ado.Net data provider factory will thrown an exception if any of the returned classes is not registered using DbProviderFactories class.</remarks>
        /// <returns>Type of command, that should be returned when CreateConnection of this factory is called or null if connection is not provided.</returns>
        public abstract IDbConnection CreateConnection();
    }

	/// <summary>
	/// A null column or row sequence gives an empty collection rather than throwing.
	/// </summary>
	public sealed class DataTable
	{
		public DataTable(IEnumerable<DataColumn> columns, IEnumerable<DataRow> rows)
		{
			Columns = (columns ?? Enumerable.Empty<DataColumn>()).ToItemCollection();
			// ToList enumerates the rows once at construction, so a lazy sequence is not re-run
			// later.
			Rows = (rows ?? Enumerable.Empty<DataRow>()).ToList().ToItemCollection();
		}

		public IItemCollection<DataColumn> Columns
		{
			get; private set;
		}
		public IItemCollection<DataRow> Rows
		{
			get; private set;
		}
	}

	/// <summary>
	/// DataType holds a type name as text, not a Type. A default instance has both fields null.
	/// </summary>
	public struct DataColumn
	{
		public readonly string Name, DataType;

		public DataColumn(string name, string dataType)
		{
			Name = name;
			DataType = dataType;
		}
	}

	public sealed class DataRow
	{
		public readonly object[] Values;
		public DataRow(object[] values)
		{
			if(values == null)
				throw new ArgumentNullException(nameof(values));
			// The array is kept as passed, so later changes by the caller show through Values.
			Values = values;
		}
	}


	public struct LoginPasswordCredentials
	{
		/// <summary>
		/// In a struct, : this() must come first so the auto-property backing fields are assigned
		/// before the private setters run.
		/// </summary>
		public LoginPasswordCredentials(string login, string password) : this()
		{
			Password = password;
			Login = login;
		}

		public string Login
		{
			get; private set;
		}

		public string Password
		{
			get; private set;
		}
	}
}
