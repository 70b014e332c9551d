namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// The chart's messages looked up by name. The table of texts is not part of the sources, so a
	/// message gives back its name.
	/// </summary>
	internal static class Strings
	{
		internal static string Category_Chart => nameof(Category_Chart);

		internal static string EnumCountMismatch => nameof(EnumCountMismatch);

		internal static string ErrArgXValueCount => nameof(ErrArgXValueCount);

		internal static string ErrArgYValuesRank1Zero => nameof(ErrArgYValuesRank1Zero);

		internal static string ErrArgYValuesRank2Zero => nameof(ErrArgYValuesRank2Zero);

		internal static string ErrIncCountYValues => nameof(ErrIncCountYValues);

		internal static string InvalidType => nameof(InvalidType);

		internal static string SeriesCollection => nameof(SeriesCollection);
	}
}
