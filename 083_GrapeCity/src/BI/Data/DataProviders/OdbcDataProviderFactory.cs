using System;
using System.Data.Odbc;
using System.Security;
using System.Security.Permissions;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Extensibility.Data;

namespace GrapeCity.BI.Data.DataProviders
{
	internal sealed class OdbcDataProviderFactory : DataProviderFactory
	{
		#region constructor
		public OdbcDataProviderFactory()
		{
		}
		#endregion constructor

		#region Public methods
		/// <summary>
		/// Creates a new IDbCommand object
		/// </summary>
		/// <returns>IDbCommand object</returns>
		public override IDbCommand CreateCommand()
		{
			return new SysCommandAdapter(new System.Data.Odbc.OdbcCommand());
		}
		/// <summary>
		/// Creates a new IDbConnection object if the current configuration has Odbc permission
		/// </summary>
		/// <returns>IDbConnection object</returns>
		public override IDbConnection CreateConnection()
		{
			// Commands are created without this check; only opening a connection is gated.
			if (!this.HasDatabasePermission())
			{
				ReportDataException ex = new ReportDataException("Odbc permission needed to connect to database.");
				ex.ErrorCode = ReportProcessingError.NoPermission;
				throw ex;
			}
			return new OdbcConnection();			
		}
		#endregion Public methods

		private bool HasDatabasePermission()
		{
			// The check runs once per factory instance; the field is unsynchronized, so concurrent
			// first calls may each run the demand.
			if (!_dbPermission.HasValue)
			{
				try
				{
					// An unrestricted Demand walks the call stack; a SecurityException from any
					// caller without ODBC permission is caught below and cached as false, so every
					// later connection request fails without rechecking.
					new OdbcPermission(PermissionState.Unrestricted).Demand();
					_dbPermission = true;
				}
				catch (SecurityException)
				{
					_dbPermission = false;
				}
			}

			return _dbPermission.Value;
		}

		#region Private fields
		/// <summary>
		/// Indicate whether the current AppDomain has permission to access database.
		/// </summary>
		private bool? _dbPermission;
		/// <summary>
		/// Connection adapter wrapping an Odbc connection.
		/// </summary>
		private sealed class OdbcConnection : SysConnectionAdapter
		{
			/// <summary>
			/// Wraps the System.Data.Odbc connection, which the nested name shadows here, under the
			/// "odbc" key.
			/// </summary>
			public OdbcConnection() : base(new System.Data.Odbc.OdbcConnection(), "odbc") { }
		}
		#endregion Private fields
	}
}
