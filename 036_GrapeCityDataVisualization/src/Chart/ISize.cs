using System;

namespace GrapeCity.DataVisualization.Chart
{
	/// <summary>
	/// A mutable, cloneable and comparable pair of width and height.
	/// </summary>
	public interface ISize : ICloneable<ISize>, IEquatable<ISize>
	{
		double width { get; set; }

		double height { get; set; }
	}
}
