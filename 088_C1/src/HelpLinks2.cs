/// <summary>
/// Exposes fixed help, pricing, license and FAQ web addresses as static read-only properties; the
/// two get-started properties return the same address.
/// </summary>
internal static class HelpLinks2
{
	public static string GetStartedUrl => "https://vendor.example/get-started/";

	public static string GetStartedUrlAlternate => "https://vendor.example/get-started/";

	public static string PricingUrl => "http://vendor.example/pricing";

	public static string OnlineLicenseUrl => "http://vendor.example/docs/license/online-license/overview.html";

	public static string FaqUrl => "https://vendor.example/sales/faq/";
}
