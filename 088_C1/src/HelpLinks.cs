/// <summary>
/// Holds fixed web addresses, returned by static getters, for getting-started help with a fallback,
/// pricing, online license documentation and the sales FAQ.
/// </summary>
internal static class HelpLinks
{
  public static string GetStartedUrl => "https://developer.example/get-started/";

  public static string GetStartedFallbackUrl => "https://developer.example/get-started/";

  public static string PricingUrl => "http://developer.example/pricing";

  public static string OnlineLicenseDocsUrl => "http://developer.example/docs/license/online-license/overview.html";

  public static string FaqUrl => "https://developer.example/sales/faq/";
}
