/// <summary>
/// Static properties that return fixed web address strings for getting started, pricing, online
/// license documents and the FAQ. GetStartedUrl and GetStartedUrlFallback return the same string.
/// </summary>
internal static class ProductLinks2
{
    public static string GetStartedUrl
    {
        get { return "https://developer.example/suite/get-started/"; }
    }

    public static string GetStartedUrlFallback
    {
        get { return "https://developer.example/suite/get-started/"; }
    }

    public static string PricingUrl
    {
        get { return "http://developer.example/suite/pricing"; }
    }

    public static string OnlineLicenseUrl
    {
        get { return "http://developer.example/suite/docs/license/online-license/overview.html"; }
    }

    public static string FaqUrl
    {
        get { return "https://developer.example/sales/suite-faq/"; }
    }
}
