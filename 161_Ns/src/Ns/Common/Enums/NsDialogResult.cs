namespace Ns.Common.Enums;

/// <summary>The button pressed in a message box asked by message id (its index).</summary>
public static class NsDialogResult
{
    public const int Yes = 0;
    public const int No = 1;
    public const int Cancel = 2;
}

/// <summary>How a screen shown in a modal window was closed (its FormCloseType).</summary>
public static class NsFormCloseType
{
    public const int Cancel = 0;
    public const int OK = 1;
}
