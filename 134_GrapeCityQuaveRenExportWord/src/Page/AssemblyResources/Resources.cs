using System.Globalization;

namespace GrapeCity.QuaveRen.Export.Word.Page.AssemblyResources
{
	/// <summary>
	/// The keys of the Word export's messages and property texts. Each member name is also the
	/// resource id.
	/// </summary>
	internal enum ResourceKey
	{
		ReportNullMessage,
		StreamsNullMessage,
		LayoutNullMessage,
	}

	/// <summary>
	/// The Word export's resource table is not in the sources: each lookup returns the key it was
	/// given (the named strings none), so callers fall back to their own text.
	/// </summary>
	internal static class Resources
	{
		/// <summary>Looks named strings up; with no table, each lookup finds none.</summary>
		internal sealed class StringTable
		{
			public string GetString(string name, CultureInfo culture) => null;
		}

		public static readonly StringTable StringsManager = new StringTable();

		public static string GetString(ResourceKey key) => key.ToString();
	}
}
