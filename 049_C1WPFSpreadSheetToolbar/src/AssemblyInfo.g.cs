#pragma warning disable 1591
internal class VersionInfo
{
    internal const string Version = "20132.342";

    public VersionInfo()
    {
    }
}

#pragma warning restore 1591
