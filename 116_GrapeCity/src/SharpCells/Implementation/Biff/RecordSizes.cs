namespace GrapeCity.SharpCells.Implementation.Biff
{
	/// <summary>
	/// The body sizes of the fixed-size records, in bytes.
	/// </summary>
	internal static class RecordSizes
	{
		/// <summary>Row, column, format index and the 8-byte value.</summary>
		public const short Number = 14;
		/// <summary>Split position, top row, left column and active pane.</summary>
		public const short Pane = 10;
		/// <summary>The margin as an 8-byte double.</summary>
		public const short LeftMargin = 8;
		public const short RightMargin = 8;
		/// <summary>Numerator and denominator of the zoom.</summary>
		public const short Scl = 4;
		/// <summary>Paper, scale, page numbers, fit, options, resolutions, margins and copies.</summary>
		public const short Setup = 34;
	}
}
