/*
 * A named parameter that holds a sequence of untyped values.
 */
using System.Collections.Generic;

namespace GrapeCity.Viewer.Common
{
	public interface IParameter
	{
		string Name { get; }

		IEnumerable<object> Values { get; }
	}
}
