namespace C1.Zip
{
	// message lookup of the zip classes; no translated resource ships, so the
	// message is returned as given.
	internal static class Localizer
	{
		public static string GetString(string text)
		{
			return text;
		}
	}
}
