/*
 * Adapts ODBC connections to the shared logic in DbConnectionAdapter. Credentials are written into
 * the connection string, but multi-value parameters cannot be expanded.
 */
using System;
using System.Data.Odbc;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support { 
internal sealed class OdbcConnectionAdapter : GrapeCity.BI.Data.DataProviders.DbConnectionAdapter { 
	public static readonly OdbcConnectionAdapter Instance = new OdbcConnectionAdapter(); 
	public override bool IsCredentialsSupported { 
		get { 
			return true; 
		} 
	} 
	public override void SetCredentials(System.Data.Common.DbConnection connection, string userName, string password) { 
		// Parses the current connection string, sets two keys to the user name and password, and
		// writes the rebuilt string back.
		OdbcConnectionStringBuilder builer = new OdbcConnectionStringBuilder(connection.ConnectionString){ [ResourceStrings.ajjr(5390)] = userName, [ResourceStrings.ajjr(5394)] = password }; 
		connection.ConnectionString = builer.ConnectionString; 
	} 
	public bool IsParameterNameSupported { 
		get { 
			return false; 
		} 
	} 
	/// <summary>
	/// SetMultiValueParameter calls this outside the try block in SetParameters, so an object[]
	/// parameter value makes SetParameters throw this exception.
	/// </summary>
	protected override string MultivalueParameterValueToString(object[] value) { 
		throw new System.NotSupportedException(); 
	} 
	/// <summary>
	/// Passing -1 sets no replacement limit for the base regex replace.
	/// </summary>
	public OdbcConnectionAdapter() : base(-1) { } 
} 
} 
