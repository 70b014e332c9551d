using System;

namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// Marks a piece of content laid out along one direction as the first piece, the last piece,
	/// both (the content was not split) or neither (a middle piece).
	/// </summary>
	[Flags]
	internal enum Arrangement : byte
	{
		None = 0,
		First = 1,
		Last = 2,
		Both = First | Last
	}
}
