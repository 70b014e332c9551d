using System;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Represents the status of a layout run.
	/// </summary>
	[Flags]
	public enum LayoutStatus : byte
	{
		/// <summary>
		/// No status.
		/// </summary>
		None = 0,

		/// <summary>
		/// No content was placed.
		/// </summary>
		NoContent = 1,

		/// <summary>
		/// Some content was placed.
		/// </summary>
		SomeContent = 2,

		/// <summary>
		/// All content was placed.
		/// </summary>
		Complete = 4,

		/// <summary>
		/// Content continues horizontally.
		/// </summary>
		ContinueHorizontally = 16,

		/// <summary>
		/// Content continues vertically.
		/// </summary>
		ContinueVertically = 32,

		/// <summary>
		/// A vertical page break was forced.
		/// </summary>
		ForcedVerticalPageBreak = 64
	}
}
