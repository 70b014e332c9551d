/*
 * Supplies a black skin: fixed scrollbar, edit box, side button, symbol and editor colors, plus
 * arrow and check box images cut from embedded PNG strips. Callers get the one shared instance
 * through Default. The SkinBase2 constructor calls InitializeSkin, which loads one strip for
 * scrollbar arrows and one for spin buttons and lets the base class derive the other directions.
 * When DpiScaler reports that scaling is required, every image array is then scaled.
 */
using System.Drawing;

class BlackSkin : SkinBase2
{
    /// <summary>
    /// Null until Default is first read, then holds the instance every caller shares.
    /// </summary>
    static BlackSkin s_darkInstance;

    /// <summary>
    /// Protected, so instances come only from Default. The base constructor has already run
    /// InitializeSkin before this empty body executes.
    /// </summary>
    protected BlackSkin()
    {
    }

    /// <summary>
    /// Builds the skin on the first read and returns that same object afterwards, so all callers
    /// share its image arrays and any in-place scaling done to them.
    /// </summary>
    public static BlackSkin Default
    {
        get
        {
            if (s_darkInstance == null)
            {
                s_darkInstance = new BlackSkin();
            }
            return s_darkInstance;
        }
    }

    /// <summary>
    /// Each color has equal red, green and blue components, so it is a shade of gray. It is
    /// computed afresh on every read rather than stored.
    /// </summary>
    public override Color ScrollbarTrackBackColor => Color.FromArgb(36, 36, 36);
    public override Color ScrollbarThumbButtonNormalBackColor => Color.FromArgb(153, 153, 153);
    public override Color ScrollbarThumbButtonHoverBackColor => Color.FromArgb(196, 196, 196);
    public override Color ScrollbarThumbButtonActiveBackColor => Color.FromArgb(255, 255, 255);
    public override Color ScrollbarThumbButtonDisabledBackColor => Color.FromArgb(77, 77, 77);
    public override Color ScrollbarCornerBackColor => Color.FromArgb(10, 10, 10);
    public override Color EditBackColor => Color.FromArgb(10, 10, 10);
    public override Color EditDisabledBackColor => Color.FromArgb(26, 26, 26);
    public override Color EditBorderNormalColor => Color.FromArgb(110, 110, 110);
    public override Color EditBorderHoverColor => Color.FromArgb(168, 168, 168);
    public override Color EditBorderActiveColor => Color.FromArgb(168, 168, 168);
    public override Color EditBorderDisabledColor => Color.FromArgb(51, 51, 51);
    public override Color SideButtonNormalBackColor => Color.FromArgb(10, 10, 10);
    public override Color SideButtonHoverBackColor => Color.FromArgb(36, 36, 36);
    public override Color SideButtonActiveBackColor => Color.FromArgb(47, 46, 46);
    public override Color SideButtonDisabledBackColor => Color.FromArgb(26, 26, 26);
    public override Color SymbolColor => Color.FromArgb(146, 146, 146);
    public override Color SymbolDisabledColor => Color.FromArgb(74, 74, 74);
    public override Color EditorForeColor => Color.FromArgb(255, 255, 255);
    public override Color EditorDisabledForeColor => Color.FromArgb(66, 66, 66);
    /// <summary>
    /// Runs during base construction. The two strip loaders must run before the scaling block,
    /// because that block reads the arrays they fill.
    /// </summary>
    protected override void InitializeSkin()
    {
        InitializeScrollbarArrowImage(new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2021Black_ScrollbarUpArrow.png")));
        InitializeSpinButtonImage(new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2021Black_SideButtonArrowDown.png")));
        CheckBoxImage = new Bitmap(GetResourceStream("GrapeCity.Framework.Resources.Office2021Black_CheckBox.png"));
        // ScaleImages rewrites each array's elements in place. The single check box image is
        // replaced by assigning the scaled result.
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
