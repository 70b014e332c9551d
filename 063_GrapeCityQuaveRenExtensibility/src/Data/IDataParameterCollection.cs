using System.Collections;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
	/// <summary>
	/// A collection of parameter objects.
	/// </summary>
	public interface IDataParameterCollection : IEnumerable
	{
		/// <summary>
		/// Adds the specified <see cref="IDataParameter"/> to the collection.
		/// </summary>
		/// <param name="parameter">The parameter to add to the collection.</param>
		/// <returns>The index of the specified <see cref="IDataParameter"/> in the collection.</returns>
		int Add(IDataParameter parameter);
	}
}
