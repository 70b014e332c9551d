/*
 * Maps provider name strings to DbProviderFactory singletons and to connection adapters. From one
 * name, callers get both the factory that creates the connection and the adapter that sets its
 * parameters and credentials.
 */
using System;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using GrapeCity.QuaveRen.Core.DataProviders.Support;
using GrapeCity.BI.Data.DataProviders.Csv;
using GrapeCity.BI.Data.DataProviders.Json;
using GrapeCity.BI.Data.DataProviders.Testing;

namespace GrapeCity.BI.Data.DataProviders { 
/// <summary>
/// Instance is a shared default. Both methods are virtual, so a subclass can add names or change
/// the mapping.
/// </summary>
public class DataProvidersFactory : GrapeCity.BI.Data.DataProviders.IDataProvidersFactory { 
	public static readonly DataProvidersFactory Instance = new DataProvidersFactory(); 
	/// <summary>
	/// Compares the name with each known key in turn, using ordinal, case-sensitive equality, and
	/// returns the shared instance for the first match.
	/// </summary>
	public virtual DbProviderFactory GetFactory(string name) { 
		if (name == null) { 
			throw new ArgumentNullException(GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5493)); 
		} 
		if (name == GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5526)) { 
			return SqlClientFactory.Instance; 
		} 
		if (name == GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5530)) { 
			return CsvDataProviderFactory.Instance; 
		} 
		if (name == GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5534)) { 
			return JsonDataProviderFactory.Instance; 
		} 
		if (name == GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5541)) { 
			return XmlDataProviderFactory.Instance; 
		} 
		if (name == GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5545)) { 
			return TestingDataProviderFactory.Instance; 
		} 
		if (name == GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5553)) { 
			return OdbcFactory.Instance; 
		} 
		if (name == GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5556)) { 
			return OleDbFactory.Instance; 
		} 
		if (name == GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5562)) { 
			return ObjectDataProviderFactory.Instance; 
		} 
		if (name == GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5443)) { 
			return DataSetDataProviderFactory.Instance; 
		} 
		// An unknown name throws a plain Exception whose message ends with that name.
		throw new Exception(GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5451) + name); 
	} 
	/// <summary>
	/// Only three names yield an adapter. Any other name returns null, and so does a null name,
	/// because == against a string is simply false there; callers must check for null.
	/// </summary>
	public virtual IDbConnectionAdapter GetAdapter(string name) { 
		IDbConnectionAdapter adapter = null; 
		if (name == GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5496)) { 
			adapter = SqlDbConnectionAdapter.Instance; 
		} else if (name == GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5500)) { 
			adapter = OdbcConnectionAdapter.Instance; 
		} else if (name == GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5379)) { 
			adapter = OleDbConnectionAdapter.Instance; 
		} 
		return adapter; 
	} 
} 

} 
