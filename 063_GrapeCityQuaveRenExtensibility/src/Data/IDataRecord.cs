using System;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
	/// <summary>
	/// Represents a data record.
	/// </summary>
	public interface IDataRecord
	{
		/// <summary>
		/// Gets a count of columns in the current record.
		/// </summary>
		int FieldCount { get; }

		/// <summary>
		/// Gets a data type for the value in the column indexed by <paramref name="fieldIndex"/>.
		/// </summary>
		/// <param name="fieldIndex">Column index.</param>
		/// <returns>Data type.</returns>
		Type GetFieldType(int fieldIndex);

		/// <summary>
		/// Retrieves a nested data reader data for the column indexed by <paramref name="fieldIndex"/>.
		/// </summary>
		/// <param name="fieldIndex">Column index.</param>
		/// <returns>Data reader.</returns>
		IDataReader GetData(int fieldIndex);

		/// <summary>
		/// Retrieves a column name by index.
		/// </summary>
		/// <param name="fieldIndex">Column index.</param>
		/// <returns>Column name.</returns>
		string GetName(int fieldIndex);

		/// <summary>
		/// Retrieves a column index for the specified column name.
		/// </summary>
		/// <param name="fieldName">Column name.</param>
		/// <returns>Column index.</returns>
		int GetOrdinal(string fieldName);

		/// <summary>
		/// Retrieves a column data value for the column indexed by <paramref name="fieldIndex"/>.
		/// </summary>
		/// <param name="fieldIndex">Column index.</param>
		/// <returns>Column data value.</returns>
		object GetValue(int fieldIndex);
	}
}
