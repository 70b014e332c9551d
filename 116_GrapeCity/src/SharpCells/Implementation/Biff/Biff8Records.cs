namespace GrapeCity.SharpCells.Implementation.Biff
{
	/// <summary>
	/// Field values of BIFF8 records.
	/// </summary>
	internal static class Biff8Records
	{
		internal static class SerAuxTrend
		{
			/// <summary>The kind of a trend line as the trend line record stores it.</summary>
			internal enum TrendType : byte
			{
				Polynomial = 0,
				Exponential = 1,
				Logarithmic = 2,
				Power = 3,
				MovingAvg = 4
			}
		}
	}
}
