/*
 * Localized strings, one resource per language, each holding name and value pairs.
 */
namespace GrapeCity.QuaveRen.Rdl.Json.Design
{
	sealed class LocalizationResource
	{
		public string Language { get; set; }
		public LocalizationItem[] Data { get; set; }
	}

	sealed class LocalizationItem
	{
		public string Name { get; set; }
		public string Value { get; set; }
	}
}
