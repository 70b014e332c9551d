/*
 * A comparable, cloneable shape that identifies its kind with a type string.
 */
using System;

namespace GrapeCity.DataVisualization.Chart
{
	public interface IShape : IQueryInterface, IEquatable<IShape>, ICloneable<IShape>
	{
		string type { get; }
	}
}
