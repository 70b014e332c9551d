using System;

namespace GrapeCity.QuaveRen.Expressions.Remote
{
	/// <summary>
	/// Represents the factory method that can create any type at design time.
	/// </summary>
	public interface IInstanceFactory
	{
		/// <summary>
		/// Creates instance of specified type.
		/// </summary>
		/// <param name="type">The type to create.</param>
		/// <returns>The object of specified type.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="type"/> is null.</exception>
		object CreateInstance(Type type);
	}
}
