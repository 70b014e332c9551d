namespace Ns.Common.Enums;

/// <summary>The mark a message box shows (ERROR is the older name of Error).</summary>
public enum NsMessageBoxIcon
{
    None,
    Information,
    Question,
    Warning,
    Error,
    ERROR = Error,
}

/// <summary>The buttons of a message box (Ok is the older name of OK).</summary>
public enum NsMessageButtons
{
    OK,
    Ok = OK,
    OKCancel,
    YesNo,
    YesNoCancel,
}
