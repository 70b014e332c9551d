namespace GrapeCity.QuaveRen.Core.DataProviders
{
	/// <summary>
	/// The data providers' localized messages (written from its caller, JsonDataProviderException).
	/// Their texts are not part of the sources, so each message gives back its own name.
	/// </summary>
	internal static class Resources
	{
		internal static string LocalizedText1 => nameof(LocalizedText1);

		internal static string LocalizedText2 => nameof(LocalizedText2);

		internal static string LocalizedText3 => nameof(LocalizedText3);
	}
}
