using System;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{

    /// <summary>
    /// Provides Name and DataProvider properties for a DataSource defined for the active report.
    /// </summary>
    [Serializable]
	public sealed class DataSource : MarshalByRefObject
	{


	    /// <summary>
	    /// Only this assembly creates data sources. All three values are fixed after construction
	    /// and may be null.
	    /// </summary>
	    internal DataSource(string name, string dataProvider, string dataSourceReference)
	    {
	        Name = name;
	        DataProvider = dataProvider;
	        DataSourceReference = dataSourceReference;
	    }


        /// <summary>
        /// The DataSource object name.
        /// </summary>
	    public string Name { get; private set; }

        /// <summary>
        /// The DataSource object DataProvider (i.e. MSSQL, OLEDB, etc.).
        /// </summary>
	    public string DataProvider { get; private set; }

        /// <summary>
        /// The DataSource object DataSourceReference value.
        /// </summary>
	    public string DataSourceReference { get; private set; }

	}
}
