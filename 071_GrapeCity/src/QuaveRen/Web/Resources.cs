namespace GrapeCity.QuaveRen.Web
{
	/// <summary>
	/// The web viewer's error texts. Their resource table stands in no part, so each text reads as its key.
	/// </summary>
	internal static class Resources
	{
		internal static string Errors_WebCache => nameof(Errors_WebCache);
		internal static string Errors_WebCacheKeyGenerating => nameof(Errors_WebCacheKeyGenerating);
	}
}
