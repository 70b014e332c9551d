/*
 * Singleton DbProviderFactory. Its private constructor allows only the shared instance, which
 * creates DataSetConnection objects; the other create methods keep their base behavior.
 */
using System.Data.Common;

namespace GrapeCity.BI.Data.DataProviders { 
public sealed class DataSetDataProviderFactory : System.Data.Common.DbProviderFactory { 
	private static readonly DataSetDataProviderFactory instance = new DataSetDataProviderFactory(); 
	public static new DataSetDataProviderFactory Instance { 
		get { 
			return instance; 
		} 
	} 
	private DataSetDataProviderFactory() : base() {} 
	public override System.Data.Common.DbConnection CreateConnection() { 
		return new GrapeCity.QuaveRen.Core.DataProviders.Support.DataSetConnection(); 
	} 
} 

} 
