using System;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
	/// <summary>
	///  Represents a data reader.
	/// </summary>
	public interface IDataReader: IDataRecord, IDisposable
	{
		/// <summary>
		/// Reads next record from the data source.
		/// </summary>
		/// <returns>True if read operation was successful; false otherwise.</returns>
		bool Read();
	}
}
