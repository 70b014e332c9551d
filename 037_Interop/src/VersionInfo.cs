/// <summary>
/// Version string that the full display names in AssemblyNames repeat as literal text.
/// </summary>
internal static class VersionInfo
{
    public const string Version = "11.3.13822.0";
}
