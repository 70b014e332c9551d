using System;

namespace GrapeCity.QuaveRen.Expressions.Remote
{
	/// <summary>
	/// Implementations decide how the object for the given type is created.
	/// </summary>
	public interface IInstanceFactory
	{
		/// <summary>
		/// Creates an instance of the specified type.
		/// </summary>
		object CreateInstance(Type type);
	}
}
