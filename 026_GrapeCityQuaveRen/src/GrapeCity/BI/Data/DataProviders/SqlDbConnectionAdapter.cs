/*
 * SQL Server adapter. Credentials are set through SqlConnectionStringBuilder. Every match of the
 * name pattern is replaced by a delimited list of wrapped literals, because the base is given a
 * limit of -1.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;

namespace GrapeCity.BI.Data.DataProviders { 
public sealed class SqlDbConnectionAdapter : DbConnectionAdapter { 
	public static readonly SqlDbConnectionAdapter Instance = new SqlDbConnectionAdapter(); 
	/// <summary>
	/// Every value, whatever its type, is converted with the invariant culture, has one string
	/// replaced by another inside it, and is wrapped in a fixed prefix and suffix before the items
	/// are joined.
	/// </summary>
	protected override string MultivalueParameterValueToString(object[] parameterArrayValue) { 
		return string.Join(GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5431), System.Linq.Enumerable.Select(parameterArrayValue, value => GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5329) + Convert.ToString(value, CultureInfo.InvariantCulture).Replace(GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5330), GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5332)) + GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5330))); 
	} 
	protected override string CreateParameterNamePattern(string name) { 
		// A name that does not start with the expected leading string is first passed through a
		// fixed format template, and the base then builds the pattern from the result.
		return base.CreateParameterNamePattern(name.StartsWith(GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5433)) ? name : string.Format(GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5435), name)); 
	} 
	public override void SetCredentials(DbConnection connection, string userName, string password) { 
		SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connection.ConnectionString){ [GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5438)] = userName, [GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5318)] = password }; 
		connection.ConnectionString = builder.ConnectionString; 
	} 
	public override bool IsCredentialsSupported { 
		get { 
			return true; 
		} 
	} 
	public SqlDbConnectionAdapter() : base(-1) {} 
} 
} 
