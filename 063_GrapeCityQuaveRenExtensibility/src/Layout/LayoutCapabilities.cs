using System;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Specifies the layout capabilities of a report item.
	/// </summary>
	[Flags]
	public enum LayoutCapabilities
	{
		/// <summary>
		/// No capabilities.
		/// </summary>
		None = 0,

		/// <summary>
		/// Can shrink vertically.
		/// </summary>
		CanShrinkVertically = 1,

		/// <summary>
		/// Can shrink horizontally.
		/// </summary>
		CanShrinkHorizontally = 2,

		/// <summary>
		/// Can grow vertically.
		/// </summary>
		CanGrowVertically = 4,

		/// <summary>
		/// Can grow horizontally.
		/// </summary>
		CanGrowHorizontally = 8,

		/// <summary>
		/// Can be split vertically.
		/// </summary>
		CanSplitVertically = 16,

		/// <summary>
		/// Can be split horizontally.
		/// </summary>
		CanSplitHorizontally = 32
	}
}
