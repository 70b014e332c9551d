namespace Ns.Common;

public static class NsSystem
{
    /// <summary>
    /// The signed-in user's name when the program runs in a Remote Desktop session (SESSIONNAME
    /// "RDP-..."); null otherwise.
    /// </summary>
    public static string? GetRdpUserName()
    {
        string? session = Environment.GetEnvironmentVariable("SESSIONNAME");
        return session != null && session.StartsWith("RDP-", StringComparison.OrdinalIgnoreCase) ? Environment.UserName : null;
    }
}
