using System;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Specifies the directions of layout.
	/// </summary>
	[Flags]
	public enum LayoutDirection : byte
	{
		/// <summary>
		/// No direction.
		/// </summary>
		None = 0,

		/// <summary>
		/// Horizontal direction.
		/// </summary>
		Horizontal = 1,

		/// <summary>
		/// Vertical direction.
		/// </summary>
		Vertical = 2,

		/// <summary>
		/// Both directions.
		/// </summary>
		Both = 3
	}
}
