/*
 * Shared defaults for the picker controls: fixed sizes, counts, spacings and border widths, plus
 * colours derived from system colours. Expression-bodied members build a fresh value on each read,
 * while the static fields are computed once when the type is first initialized.
 */
using C1.Win.Input.Pickers.Localization;
using System.Drawing;
using System.Windows.Forms;

internal class PickerDefaults
{
	public const string EmptyHexColor = "00000000";

	/// <summary>
	/// Read once from the localized strings at type initialization, so it reflects the UI culture
	/// at that moment.
	/// </summary>
	public static string EmptyColorLabel = Strings.ColorPicker.EmptyColor;

	public static Size DefaultSize => new Size(150, 23);

	public static int ItemHeight => 17;

	public static int ItemHeightCompact => 18;

	public static int ColumnWidth => 80;

	public static float DefaultFontScale => 12f;

	public static int ColumnCount => 2;

	public static Size ThumbnailSize => new Size(10, 10);

	public static C1.Framework.Thickness DefaultPadding => new C1.Framework.Thickness(5);

	/// <summary>
	/// Row count used both for the font drop-down's height and, minus one, for its page step.
	/// </summary>
	public static int VisibleItemCount => 10;

	public static int ItemSpacing => 2;

	public const int DropDownBorderWidth = 2;

	public const int HeaderBorderWidth = 1;

	public const int ItemBorderWidth = 1;

	public const int SeparatorWidth = 2;

	public const int NoSpacing = 0;

	public const int SingleSpacing = 1;

	/// <summary>
	/// The ControlPaint colours are derived once from the system colours at type initialization and
	/// do not follow later changes to system colours.
	/// </summary>
	public static Color FrameLight = ControlPaint.Light(SystemColors.WindowFrame, 0.3f);

	public static Color FrameDark = ControlPaint.Dark(SystemColors.WindowFrame, 0.7f);

	public static Color FrameLightBright = ControlPaint.Light(SystemColors.WindowFrame, 1.35f);

	public static Color ControlLight = ControlPaint.Light(SystemColors.Control, 0.95f);

	public static Color InactiveCaptionLight = ControlPaint.Light(SystemColors.GradientInactiveCaption);

	public static Color ActiveCaptionLight = ControlPaint.Light(SystemColors.GradientActiveCaption);

	public static Color ControlLighter = ControlPaint.Light(SystemColors.Control, 0.8f);

	public static Color FrameSlightLight = ControlPaint.Light(SystemColors.WindowFrame, 1.1f);

	public static Color FrameMediumLight = ControlPaint.Light(SystemColors.WindowFrame, 1.5f);

	public static Color ControlFaint = ControlPaint.Light(SystemColors.Control, 0.2f);

	public static Color FrameHalfLight = ControlPaint.Light(SystemColors.WindowFrame, 0.5f);

	public static string OpaqueValue = "A1Q2jd";
}
