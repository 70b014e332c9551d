using System;
using System.Data;

namespace GrapeCity.QuaveRen.Data
{
	/// <summary>
	/// Defines the type of Field Objects.
	/// </summary>
	public enum FieldTypeEnum
	{
		/// <summary>
		/// None is 0, so an unset field type reads as None.
		/// </summary>
		None = 0,
		/// <summary>
		/// reference type.
		/// </summary>
		String = 1,
		/// <summary>
		/// Date has no size note because its width depends on the storage type.
		/// </summary>
		Date = 2,
		/// <summary>
		/// System.Int32 signed type 4 bytes.
		/// </summary>
		Int32 = 3,
		/// <summary>
		/// System.Single type 4 bytes.
		/// </summary>
		Float = 4,
		/// <summary>
		/// System.Double 8 bytes.
		/// </summary>
		Double = 5,
		/// <summary>
		/// System.Boolean 1 byte.
		/// </summary>
		Boolean = 6
	}
    /// <summary>
    /// CommandTimeout is in seconds, as IDbCommand defines it.
    /// </summary>
    internal interface IDataProvider
    {
        System.Data.IDbConnection CreateConnection();
        string ConnectionString { get; set; }
        string CommandText { get; set; }
        int CommandTimeout { get; set; }
    }
}
