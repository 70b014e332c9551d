/// <summary>
/// Holds fixed web addresses for getting started, pricing, the online license overview and the
/// licensing FAQ; both get-started properties return the same address.
/// </summary>
internal static class VelteNorLinks
{
	public static string GetStartedLink => "https://developer.vendor.example/get-started/";

	public static string GetStartedLinkAlt => "https://developer.vendor.example/get-started/";

	public static string PricingUrl => "http://developer.vendor.example/pricing";

	public static string OnlineLicenseOverviewUrl => "http://developer.vendor.example/docs/license/online-license/overview.html";

	public static string LicensingFaqUrl => "https://developer.vendor.example/sales/faq/";
}
