/*
 * A start and end pair, such as a section's first and last page numbers.
 */
namespace GrapeCity.QuaveRen.Layout
{
	internal struct Range
	{
		public readonly int Start;

		public readonly int End;

		public Range(int start, int end)
		{
			Start = start;
			End = end;
		}

		public static readonly Range Invalid = new Range( -1, -1 );
	}
}
