/*
 * Adapts OLE DB connections. Credentials go into the connection string, and each multi-value
 * parameter is expanded by replacing a match in the command text with a delimited list of
 * formatted literals.
 */
using System;
using System.Data.OleDb;
using System.Globalization;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support { 
internal class OleDbConnectionAdapter : GrapeCity.BI.Data.DataProviders.DbConnectionAdapter { 
	/// <summary>
	/// Passing 1 makes each SetMultiValueParameter call replace only the first remaining match of
	/// the pattern.
	/// </summary>
	public OleDbConnectionAdapter() : base(1) { } 
	/// <summary>
	/// The name is ignored and one fixed pattern is returned, so successive multi-value parameters
	/// fill successive matches in the order SetParameters handles them.
	/// </summary>
	protected override string CreateParameterNamePattern(string parameterName) { 
		return ResourceStrings.ajjr(5398); 
	} 
	protected override string MultivalueParameterValueToString(object[] value) { 
		return string.Join(ResourceStrings.ajjr(5405), System.Linq.Enumerable.Select(value, FormatValue)); 
	} 
	public override bool IsCredentialsSupported { 
		get { 
			return true; 
		} 
	} 
	public override void SetCredentials(System.Data.Common.DbConnection connection, string userName, string password) { 
		OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder(connection.ConnectionString){ PersistSecurityInfo = false, [ResourceStrings.ajjr(5407)] = userName, [ResourceStrings.ajjr(5415)] = password }; 
		connection.ConnectionString = builder.ConnectionString; 
	} 
	/// <summary>
	/// Only a boxed int is written bare. A DateTime is wrapped in one delimiter, and every other
	/// value is wrapped in a second delimiter, with that delimiter replaced inside the text. A null
	/// element throws at GetType.
	/// </summary>
	private static string FormatValue(object value) { 
		if (value.GetType().IsAssignableFrom(typeof(int))) { 
			return Convert.ToString(value, CultureInfo.InvariantCulture); 
		} 
		if (value.GetType().IsAssignableFrom(typeof(DateTime))) { 
			return ResourceStrings.ajjr(5429) + Convert.ToString(value, CultureInfo.InvariantCulture) + ResourceStrings.ajjr(5429); 
		} 
		return ResourceStrings.ajjr(5422) + Convert.ToString(value, CultureInfo.InvariantCulture).Replace(ResourceStrings.ajjr(5422), ResourceStrings.ajjr(5424)) + ResourceStrings.ajjr(5422); 
	} public static OleDbConnectionAdapter Instance = new OleDbConnectionAdapter(); 
} 
} 
