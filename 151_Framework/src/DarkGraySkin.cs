/*
 * Provides a dark gray skin through a single shared instance. It supplies fixed colors for
 * scrollbars, edit boxes, side buttons, symbols and editor text, and loads arrow and check box
 * images from embedded PNG strips. During base construction, InitializeSkin hands each strip to a
 * SkinBase2 helper, which cuts the frames and builds the rotated directions. When DpiScaler says
 * scaling is required, the resulting arrays and the check box image are scaled.
 */
using System.Drawing;

class DarkGraySkin : SkinBase2
{
    /// <summary>
    /// Stays null until the first read of Default creates the skin.
    /// </summary>
    static DarkGraySkin s_darkGrayInstance;

    /// <summary>
    /// Protected so that Default is the only way to obtain an instance. InitializeSkin has already
    /// run in the base constructor before this body.
    /// </summary>
    protected DarkGraySkin()
    {
    }

    /// <summary>
    /// Lazily creates the instance on first access and hands back the same object on every later
    /// call.
    /// </summary>
    public static DarkGraySkin Default
    {
        get
        {
            if (s_darkGrayInstance == null)
            {
                s_darkGrayInstance = new DarkGraySkin();
            }
            return s_darkGrayInstance;
        }
    }

    /// <summary>
    /// Each value is a gray with equal red, green and blue parts. Compared with the black skin's
    /// values, most are lighter, so surfaces and borders sit on a lighter background.
    /// </summary>
    public override Color ScrollbarTrackBackColor => Color.FromArgb(53, 53, 53);
    public override Color ScrollbarThumbButtonNormalBackColor => Color.FromArgb(199, 199, 199);
    public override Color ScrollbarThumbButtonHoverBackColor => Color.FromArgb(227, 227, 227);
    public override Color ScrollbarThumbButtonActiveBackColor => Color.FromArgb(255, 255, 255);
    public override Color ScrollbarThumbButtonDisabledBackColor => Color.FromArgb(77, 77, 77);
    public override Color ScrollbarCornerBackColor => Color.FromArgb(75, 75, 75);
    public override Color EditBackColor => Color.FromArgb(77, 77, 77);
    public override Color EditDisabledBackColor => Color.FromArgb(94, 94, 94);
    public override Color EditBorderNormalColor => Color.FromArgb(144, 144, 144);
    public override Color EditBorderHoverColor => Color.FromArgb(168, 168, 168);
    public override Color EditBorderActiveColor => Color.FromArgb(168, 168, 168);
    public override Color EditBorderDisabledColor => Color.FromArgb(119, 119, 119);
    public override Color SideButtonNormalBackColor => Color.FromArgb(77, 77, 77);
    public override Color SideButtonHoverBackColor => Color.FromArgb(87, 87, 87);
    public override Color SideButtonActiveBackColor => Color.FromArgb(94, 94, 94);
    public override Color SideButtonDisabledBackColor => Color.FromArgb(94, 94, 94);
    public override Color SymbolColor => Color.FromArgb(175, 175, 175);
    public override Color SymbolDisabledColor => Color.FromArgb(127, 127, 127);
    public override Color EditorForeColor => Color.FromArgb(255, 255, 255);
    public override Color EditorDisabledForeColor => Color.FromArgb(125, 125, 125);
    /// <summary>
    /// Called from the SkinBase2 constructor. The images must be created before the scaling step,
    /// because ScaleImages reads the arrays the two initializers set.
    /// </summary>
    protected override void InitializeSkin()
    {
        InitializeScrollbarArrowImage(new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2021DarkGray_ScrollbarUpArrow.png")));
        InitializeSpinButtonImage(new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2021DarkGray_SideButtonArrowDown.png")));
        CheckBoxImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2021DarkGray_CheckBox.png"));
        // The arrays are scaled element by element in place. The check box bitmap is reassigned
        // because it is a single image.
        if (DpiScaler.IsScalingRequired)
        {
            ScaleImages(ScrollbarUpArrowImage);
            ScaleImages(ScrollbarDownArrowImage);
            ScaleImages(ScrollbarLeftArrowImage);
            ScaleImages(ScrollbarRightArrowImage);
            ScaleImages(SpinDownButtonImage);
            ScaleImages(SpinUpButtonImage);
            ScaleImages(SpinLeftButtonImage);
            ScaleImages(SpinRightButtonImage);
            CheckBoxImage = DpiScaler.Scale(CheckBoxImage);
        }
    }
}
