using System.Data;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
	/// <summary>
	/// Specifies a set of methods to manage data parameters.
	/// </summary>
	public interface IDataParameter
	{
		/// <summary>
		/// Name of the data parameter.
		/// </summary>
		string ParameterName { get; set; }

		/// <summary>
		/// Value of the data parameter.
		/// </summary>
		object Value { get; set; }
	}

	/// <summary>
	/// Specifies a collection of data parameters.
	/// </summary>
	public interface IDataParameterCollection : System.Collections.IEnumerable
	{
		/// <summary>
		/// Add a data parameter to the collection.
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		int Add(IDataParameter parameter);
	}
}
