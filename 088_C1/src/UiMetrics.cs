/*
 * Shared layout numbers, default sizes and derived colors for the controls. The constants and Size
 * getters are fixed values. The color fields are computed once, when the class is first used, from
 * the system colors at that moment, so later system color changes do not reach them. These are
 * public static fields, so any caller can reassign them.
 */
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

internal static class UiMetrics
{
    public const int BorderWidth = 1;
    public const int RowHeight = 22;
    public const int PointsPerInch = 72;
    /// <summary>
    /// Equals short.MaxValue.
    /// </summary>
    public const int MaxShortValue = 32767;
    public const string ZeroPattern = "00000000";
    public const int ItemHeight = 22;
    public const int IconSize = 16;
    public const string ContentTemplate = "<div>{Text}</div>";
    public const int ArrowPadding = 6;
    public const int ButtonIconSize = 16;
    public const int SmallGap = 2;
    public const int MarginSmall = 2;
    public const int FocusWidth = 1;
    public const int InnerPadding = 2;
    public const int ShadowWidth = 1;
    public const int SeparatorWidth = 1;
    public const int TickLength = 2;
    public const int NoOffset = 0;
    public const int MinBorder = 1;
    public const long HoverDelayTicks = 1500000L;
    public const long ClickDelayTicks = 1500000L;
    public const int MinDropDownWidth = 100;

    /// <summary>
    /// Size is a value type, so each caller gets its own copy and can change it freely.
    /// </summary>
    public static Size ButtonSize
    {
        get { return new Size(75, 23); }
    }

    public static Size WideButtonSize
    {
        get { return new Size(104, 24); }
    }

    public static Size CheckBoxSize
    {
        get { return new Size(13, 13); }
    }

    public static Size LargeButtonSize
    {
        get { return new Size(115, 23); }
    }

    public static Size SmallIconSize
    {
        get { return new Size(16, 16); }
    }

    /// <summary>
    /// Combo box and drop-down both take their width from MinDropDownWidth, so changing that
    /// constant widens both.
    /// </summary>
    public static Size ComboBoxSize
    {
        get { return new Size(MinDropDownWidth, 23); }
    }

    public static Size MoreIconSize
    {
        get { return new Size(14, 6); }
    }

    public static Size ArrowUpSize
    {
        get { return new Size(8, 5); }
    }

    public static Size PlusIconSize
    {
        get { return new Size(8, 8); }
    }

    public static Size ArrowRightSize
    {
        get { return new Size(7, 9); }
    }

    /// <summary>
    /// IconHolder2 uses this as its initial IconSize, the size given to icons that have none.
    /// </summary>
    public static Size DefaultImageSize
    {
        get { return new Size(16, 16); }
    }

    public static Size DropDownSize
    {
        get { return new Size(MinDropDownWidth, 23); }
    }

    public static Thickness UniformPadding = new Thickness(3);
    /// <summary>
    /// Unlike the getters above, this is a writable field, so a reassignment is seen by every later
    /// reader.
    /// </summary>
    public static Size DefaultSize = new Size(100, 200);
    /// <summary>
    /// Every Border color derives from SystemColors.WindowFrame: ControlPaint.Light or Dark shifts
    /// it by the given percentage.
    /// </summary>
    public static Color BorderLightColor = ControlPaint.Light(SystemColors.WindowFrame, 0.3f);
    public static Color BorderDarkColor = ControlPaint.Dark(SystemColors.WindowFrame, 0.7f);
    public static Color BorderHighlightColor = ControlPaint.Light(SystemColors.WindowFrame, 1.35f);
    public static Color FaceLightColor = ControlPaint.Light(SystemColors.Control, 0.95f);
    /// <summary>
    /// Without a percentage, ControlPaint.Light applies its default amount of lightening.
    /// </summary>
    public static Color InactiveCaptionLightColor = ControlPaint.Light(SystemColors.GradientInactiveCaption);
    public static Color ActiveCaptionLightColor = ControlPaint.Light(SystemColors.GradientActiveCaption);
    public static Color ControlShadowColor = ControlPaint.Light(SystemColors.Control, 0.8f);
    public static Color BorderSoftColor = ControlPaint.Light(SystemColors.WindowFrame, 1.1f);
    public static Color BorderPaleColor = ControlPaint.Light(SystemColors.WindowFrame, 1.5f);
    public static Color ControlHighlightColor = ControlPaint.Light(SystemColors.Control, 0.2f);
    public static Color BorderMidColor = ControlPaint.Light(SystemColors.WindowFrame, 0.5f);
}
