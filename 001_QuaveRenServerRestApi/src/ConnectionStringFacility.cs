/*
 * Replaces "UserContext." tokens in a view's data source connection strings, in place, and hands
 * back a disposable that restores them. ProcessConnectionStringTokens first copies every
 * connection string, then rewrites each one through ReplaceTokens. It returns a
 * DataSourceViewState, and disposing that state writes the copies back by index. Callers need to
 * dispose it, or the view keeps the substituted values.
 */
using System;
using System.Linq;
using QuaveRen.DataModel.SemanticModeling.Definition;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.Security;

namespace QuaveRen.Server.RestApi
{
	internal static class ConnectionStringFacility
	{
		public static IDataSourceViewState ProcessConnectionStringTokens(this DataSourceView dataSourceView, IUserContextProvider userContextProvider)
		{
			// Only the view is checked here; a null userContextProvider is allowed because
			// ReplaceTokens returns the string unchanged in that case.
			if (dataSourceView == null)  throw new ArgumentNullException(nameof(dataSourceView));

			var initialConnection = dataSourceView.DataSources.Select(x => x.ConnectionString).ToArray();
			foreach (var dataSource in dataSourceView.DataSources)
			{
				dataSource.ConnectionString = ReplaceTokens(dataSource.ConnectionString, userContextProvider);
			}
			return new DataSourceViewState(dataSourceView, initialConnection);
		}

		/// <summary>
		/// Returns the input as is when the provider is null or its GetUserContext returns null.
		/// Otherwise TokenReplacer resolves tokens with the "UserContext." prefix through
		/// userContext.GetValue.
		/// </summary>
		public static string ReplaceTokens(string connectionString, IUserContextProvider userContextProvider)
		{
			if (userContextProvider == null)
			{
				return connectionString;
			}

			var userContext = userContextProvider.GetUserContext();
			if (userContext != null)
			{
				var result = TokenReplacer.ReplaceTokens(connectionString,
					"UserContext.",
					userContext.GetValue);
				return result;
			}

			return connectionString;
		}

		private sealed class DataSourceViewState : IDataSourceViewState
		{
			private readonly string[] _connectionStrings;
			private bool _disposed;

			public DataSourceViewState(DataSourceView dataSourceView, string[] connectionStrings)
			{
				DataSourceView = dataSourceView;
				_connectionStrings = connectionStrings;
			}

			public DataSourceView DataSourceView 
			{ 
				get; 
				set; 
			}

			/// <summary>
			/// Restores strings by position, so the DataSources count and order must match those at
			/// snapshot time. A second call does nothing.
			/// </summary>
			public void Dispose()
			{
				if (!_disposed)
				{
					for (var index = 0; index < _connectionStrings.Length; index++)
					{
						DataSourceView.DataSources[index].ConnectionString = _connectionStrings[index];
					}
					_disposed = true;
				}
			}
		}

		internal interface IDataSourceViewState : IDisposable
		{
			DataSourceView DataSourceView { get; set; }
		}
	}
}
