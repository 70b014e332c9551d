namespace Ns.Common.User;

/// <summary>The signed-in customer's contract: its service kind ("ASP" when hosted) and menus.</summary>
public class UserContract
{
    public string ServiceKind { get; set; } = string.Empty;

    public List<int> ActivatedMenuIds { get; set; } = new List<int>();
}

/// <summary>Settings of the signed-in user kept for the session.</summary>
public static class UserSetting
{
    public static UserContract? UserContract { get; set; }

    /// <summary>The establishment (事業所SEQ) the user works on.</summary>
    public static int SelectedJgy { get; set; }
}
