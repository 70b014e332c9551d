using System;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Represents capabilities and state flags for layout manager.
	/// </summary>
	[Flags]
	public enum LayoutCapabilities
	{
		/// <summary>
		/// Item has striclty defined shape and dimensions and cannot be resized.
		/// </summary>
		None = 0,

		/// <summary>
		/// Item can be shrunk vertically to fit available space.
		/// </summary>
		CanShrinkVertically = 1,

		/// <summary>
		/// Item can be shrunk horizontally to fit available space.
		/// </summary>
		CanShrinkHorizontally = 2,

		/// <summary>
		/// Item can be grown vertically to fill available space.
		/// </summary>
		CanGrowVertically = 4,

		/// <summary>
		/// Item can be grown horzontally to fill available space.
		/// </summary>
		CanGrowHorizontally = 8,

		/// <summary>
		/// Item can be split vertically.
		/// </summary>
		CanSplitVertically = 16,

		/// <summary>
		/// Item can be split horizontally.
		/// </summary>
		CanSplitHorizontally = 32
	}
}
