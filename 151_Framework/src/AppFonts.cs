using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The system settings the element controls follow: the tooltip fonts and timings, the repeat
/// timing of held arrow buttons and the password character. Written from its callers (tips,
/// caption bars, scroll bars, the single-line editor); every value is read from the system.
/// </summary>
internal static class AppFonts
{
    private static Font systemTipCaptionFont;

    /// <summary>The font of tooltips: the system's status font.</summary>
    public static Font SystemTipFont
    {
        get { return SystemFonts.StatusFont; }
    }

    /// <summary>The bold tooltip font that tooltip captions use.</summary>
    public static Font SystemTipCaptionFont
    {
        get { return systemTipCaptionFont ?? (systemTipCaptionFont = new Font(SystemTipFont, FontStyle.Bold)); }
    }

    /// <summary>The wait before a tooltip shows: the double-click time, as the system's tooltips wait.</summary>
    public static int TipDelayInterval
    {
        get { return SystemInformation.DoubleClickTime; }
    }

    /// <summary>How long a tooltip stays: ten times the double-click time, as the system's tooltips stay.</summary>
    public static int TipDisplayInterval
    {
        get { return SystemInformation.DoubleClickTime * 10; }
    }

    /// <summary>The wait in milliseconds before a held arrow button repeats: the keyboard delay (0..3 = 250..1000 ms).</summary>
    public static int ArrowButtonDelay
    {
        get { return (SystemInformation.KeyboardDelay + 1) * 250; }
    }

    /// <summary>The time in milliseconds between repeats of a held arrow button: the keyboard repeat rate (0..31 = about 2.5..30 per second).</summary>
    public static int ArrowButtonInterval
    {
        get { return (int)(1000 / (2.5 + SystemInformation.KeyboardSpeed * 27.5 / 31)); }
    }

    /// <summary>The character that hides a password: a black circle with visual styles, else an asterisk.</summary>
    public static char SystemPasswordChar
    {
        get { return Application.RenderWithVisualStyles ? '\u25CF' : '*'; }
    }
}
