using System;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Specifies the status of a layout operation.
	/// </summary>
	[Flags]
	public enum LayoutStatus : byte
	{
		/// <summary>
		/// No status.
		/// </summary>
		None = 0,

		/// <summary>
		/// No content was laid out.
		/// </summary>
		NoContent = 1,

		/// <summary>
		/// Some content was laid out.
		/// </summary>
		SomeContent = 2,

		/// <summary>
		/// All content was laid out.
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
		/// A vertical page break is forced.
		/// </summary>
		ForcedVerticalPageBreak = 64
	}
}
