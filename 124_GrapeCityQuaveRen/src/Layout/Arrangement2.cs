using System;

namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// <see cref="Arrangement"/> in both directions: whether a fragment is the first or last piece
	/// of its content vertically and horizontally. A layout area stores it in one byte.
	/// </summary>
	[Flags]
	internal enum Arrangement2 : byte
	{
		None = 0,
		VFirst = 16,
		VLast = 32,
		HFirst = 64,
		HLast = 128,
		All = VFirst | VLast | HFirst | HLast,
		/// <summary>A box that wraps its whole content: first and last both ways (FixedPageLayouts' page bodies).</summary>
		Wrap = All
	}
}
