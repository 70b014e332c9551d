using System.Collections.Generic;

namespace GrapeCity.Viewer.Common
{
	/// <summary>
	/// Describes a named parameter with its values.
	/// </summary>
	public interface IParameter
	{
		/// <summary>
		/// Gets the parameter name.
		/// </summary>
		string Name { get; }
		/// <summary>
		/// Gets the values; a parameter can carry several.
		/// </summary>
		IEnumerable<object> Values { get; }
	}
}
