/*
 * Factory properties that build vector icons from C1IconTemplate path data: check boxes, radio
 * buttons, expand and arrow glyphs, and a slider thumb. Every getter builds new instances, so a
 * caller can recolor or resize its copy without affecting others. Composite icons stack layers
 * tagged with the Back, Border and Front keys, so a variant's parts can still be told apart after
 * assembly.
 */
using System.Drawing;
using C1.Framework;

internal static class StandardIcons
{
    /// <summary>
    /// The check-box and radio variants share these three keys, so matching layers carry the same
    /// key across checked, empty and indeterminate states.
    /// </summary>
    internal const string BackIconKey = "BackIcon";
    internal const string FrontIconKey = "FrontIcon";
    internal const string BorderIconKey = "BorderIcon";

    public static C1Icon CheckIcon
    {
        get
        {
            // The view box starts at 1,1 and spans 12, one unit narrower than the 13-unit box of
            // the check-box frame it is layered into.
            return new C1PathIcon() { ViewBox = new Rectangle(1, 1, 12, 12), Data = C1IconTemplate.CheckMark, Key = FrontIconKey };
        }
    }

    public static C1Icon CheckBoxIcon
    {
        get
        {
            // Layers are added back, then border, then the check mark. The mark is a fresh copy
            // from CheckIcon each time.
            C1CompositeIcon icon = new C1CompositeIcon();
            C1PathIcon border = new C1PathIcon() { ViewBox = new Rectangle(0, 0, 13, 13), Data = C1IconTemplate.CheckBoxRect, AllowSmoothing = false, Key = BorderIconKey };
            C1PathIcon back = new C1PathIcon() { Data = C1IconTemplate.CheckBoxBack, ViewBox = new Rectangle(0, 0, 13, 13), Key = BackIconKey };
            icon.Icons.Add(back);
            icon.Icons.Add(border);
            icon.Icons.Add(CheckIcon);
            return icon;
        }
    }

    public static C1Icon IndeterminateCheckBoxIcon
    {
        get
        {
            C1CompositeIcon icon = new C1CompositeIcon();
            // Smoothing is off for the square frame and the indeterminate mark, while the back
            // fill keeps the default.
            C1PathIcon border = new C1PathIcon() { ViewBox = new Rectangle(0, 0, 13, 13), Data = C1IconTemplate.CheckBoxRect, AllowSmoothing = false, Key = BorderIconKey };
            C1PathIcon front = new C1PathIcon() { ViewBox = new Rectangle(0, 0, 13, 13), Data = C1IconTemplate.CheckBoxIndeterminate, AllowSmoothing = false, Key = FrontIconKey };
            C1PathIcon back = new C1PathIcon() { Data = C1IconTemplate.CheckBoxBack, ViewBox = new Rectangle(0, 0, 13, 13), Key = BackIconKey };
            icon.Icons.Add(back);
            icon.Icons.Add(border);
            icon.Icons.Add(front);
            return icon;
        }
    }

    public static C1Icon EmptyCheckBoxIcon
    {
        get
        {
            // Same back and border as the checked box but with no front layer, so only the frame
            // and fill remain.
            C1CompositeIcon icon = new C1CompositeIcon();
            C1PathIcon border = new C1PathIcon() { ViewBox = new Rectangle(0, 0, 13, 13), Data = C1IconTemplate.CheckBoxRect, AllowSmoothing = false, Key = BorderIconKey };
            C1PathIcon back = new C1PathIcon() { Data = C1IconTemplate.CheckBoxBack, ViewBox = new Rectangle(0, 0, 13, 13), Key = BackIconKey };
            icon.Icons.Add(back);
            icon.Icons.Add(border);
            return icon;
        }
    }

    public static C1Icon RadioIcon
    {
        get
        {
            C1CompositeIcon icon = new C1CompositeIcon();
            C1PathIcon border = new C1PathIcon() { Data = C1IconTemplate.RadioBorder, ViewBox = new Rectangle(0, 0, 14, 14), Key = BorderIconKey };
            C1PathIcon check = new C1PathIcon() { ViewBox = new Rectangle(0, 0, 14, 14), Data = C1IconTemplate.RadioCheck, Key = FrontIconKey };
            C1PathIcon back = new C1PathIcon() { Data = C1IconTemplate.RadioBack, ViewBox = new Rectangle(0, 0, 14, 14), Key = BackIconKey };
            // Unlike the check box, the check layer goes in before the border, so the border is
            // the last layer added.
            icon.Icons.Add(back);
            icon.Icons.Add(check);
            icon.Icons.Add(border);
            return icon;
        }
    }

    public static C1Icon EmptyRadioIcon
    {
        get
        {
            C1CompositeIcon icon = new C1CompositeIcon();
            C1PathIcon border = new C1PathIcon() { Data = C1IconTemplate.RadioBorder, ViewBox = new Rectangle(0, 0, 14, 14), Key = BorderIconKey };
            C1PathIcon back = new C1PathIcon() { Data = C1IconTemplate.RadioBack, ViewBox = new Rectangle(0, 0, 14, 14), Key = BackIconKey };
            icon.Icons.Add(back);
            icon.Icons.Add(border);
            return icon;
        }
    }

    public static C1PathIcon MoreIcon
    {
        get
        {
            // The only glyph here that turns smoothing on explicitly. Its 14 by 6 box matches
            // UiMetrics.MoreIconSize.
            return new C1PathIcon() { Data = C1IconTemplate.More, ViewBox = new Rectangle(0, 0, 14, 6), AllowSmoothing = true };
        }
    }

    public static C1PathIcon PlusIcon
    {
        get
        {
            // Plus and minus share an 8 by 8 box with smoothing off, matching
            // UiMetrics.PlusIconSize.
            return new C1PathIcon() { Data = C1IconTemplate.Plus, ViewBox = new Rectangle(0, 0, 8, 8), AllowSmoothing = false };
        }
    }

    public static C1PathIcon MinusIcon
    {
        get
        {
            return new C1PathIcon() { Data = C1IconTemplate.Minus, ViewBox = new Rectangle(0, 0, 8, 8), AllowSmoothing = false };
        }
    }

    public static C1PathIcon ArrowUpIcon
    {
        get
        {
            // Up and down arrows share an 8 by 5 box, the same as UiMetrics.ArrowUpSize.
            return new C1PathIcon() { Data = C1IconTemplate.ArrowUp2, ViewBox = new Rectangle(0, 0, 8, 5) };
        }
    }

    public static C1PathIcon ArrowDownIcon
    {
        get
        {
            return new C1PathIcon() { Data = C1IconTemplate.ArrowDown2, ViewBox = new Rectangle(0, 0, 8, 5) };
        }
    }

    public static C1PathIcon ArrowRightIcon
    {
        get
        {
            // The view box starts at 5,5 rather than at the origin. Its 7 by 9 extent matches
            // UiMetrics.ArrowRightSize.
            return new C1PathIcon() { Data = C1IconTemplate.ArrowRight, ViewBox = new Rectangle(5, 5, 7, 9) };
        }
    }

    public static C1Icon ThumbIcon
    {
        get
        {
            // The thumb layers carry no keys and are added border, back, center, so the border is
            // the first layer here, not the back.
            C1CompositeIcon icon = new C1CompositeIcon();
            C1PathIcon center = new C1PathIcon() { Data = C1IconTemplate.ThumbCenterDefault, ViewBox = new Rectangle(0, 0, 11, 11) };
            C1PathIcon border = new C1PathIcon() { Data = C1IconTemplate.ThumbBorder, ViewBox = new Rectangle(0, 0, 11, 11) };
            C1PathIcon back = new C1PathIcon() { Data = C1IconTemplate.ThumbBack, ViewBox = new Rectangle(0, 0, 11, 11) };
            icon.Icons.Add(border);
            icon.Icons.Add(back);
            icon.Icons.Add(center);
            return icon;
        }
    }
}
