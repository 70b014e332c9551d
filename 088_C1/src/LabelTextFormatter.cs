// Written from its callers (the HTML tokenizer and FontIconElement, which show text with its HTML entities decoded, and
// ContentLoader, which turns a file URL into a path): the member names are the callers'.
internal static class LabelTextFormatter
{
	/// <summary>Returns the text with its HTML character entities (&amp;amp;, &amp;#38; ...) decoded.</summary>
	internal static string a(string text)
	{
		return text == null ? null : System.Net.WebUtility.HtmlDecode(text);
	}

	/// <summary>Returns the URL part with its %XX escapes decoded.</summary>
	internal static string c(string url)
	{
		return url == null ? null : System.Uri.UnescapeDataString(url);
	}
}
