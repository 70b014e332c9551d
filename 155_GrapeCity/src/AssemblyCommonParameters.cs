/// <summary>
/// Holds the product version as an internal compile-time string constant.
/// </summary>
internal class AssemblyCommonParameters
{
    internal const string PRODUCT_VERSION = "13.45.20203.0";
}
