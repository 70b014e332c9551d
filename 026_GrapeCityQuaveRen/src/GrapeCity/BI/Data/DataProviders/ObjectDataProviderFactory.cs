/*
 * Singleton DbProviderFactory with a private constructor. Its one override creates
 * ObjectDbConnection objects; the other create methods keep their base behavior.
 */
using System.Data.Common;

namespace GrapeCity.BI.Data.DataProviders { 
public sealed class ObjectDataProviderFactory : System.Data.Common.DbProviderFactory { 
	private static readonly ObjectDataProviderFactory instance = new ObjectDataProviderFactory(); 
	public static new ObjectDataProviderFactory Instance { 
		get { 
			return instance; 
		} 
	} 
	private ObjectDataProviderFactory() : base() {} public override System.Data.Common.DbConnection CreateConnection() { 
		return new GrapeCity.QuaveRen.Core.DataProviders.Support.ObjectDbConnection(); 
	} 
} 

} 
