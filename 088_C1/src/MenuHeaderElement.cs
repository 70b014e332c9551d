/// <summary>
/// Draws a header strip in a menu with one text element, which is hidden whenever the text is
/// empty. "HeaderPanel" takes the MenuHeader brush. When the header is not its parent's first child
/// and that brush's color equals the drop-down background, it also gets a (0,1,0,0) border in the
/// separator color. That border keeps a header that blends into the background apart from the
/// preceding items. "HeaderText" takes the menu header text color, and its height is the shared
/// menu header height inflated by the style.
/// </summary>
internal class MenuHeaderElement : global::C1.Win.Ribbon.XRibbonElement
{
    private global::C1.Framework.TextElement headerText;

    internal MenuHeaderElement(global::C1.Win.Ribbon.IRibbonItem item)
    : base(item)
    {
    }

    protected override void Initialize()
    {
        base.Initialize();
        headerText = new global::C1.Framework.TextElement();
        base.Children.Add(headerText);
    }

    internal string Text
    {
        get => headerText.Text;
        set
        {
            headerText.Text = value;
            headerText.Visible = value.Length > 0;
        }
    }

    public override System.Drawing.Rectangle GetTextRect(global::C1.Framework.XView view)
    {
        return view.GetBounds(headerText);
    }

    protected override bool UpdateStyle(global::C1.Framework.DynamicStyle style, global::C1.Framework.Element element)
    {
        RibbonThemeStyle theme = ((global::C1.Win.Ribbon.XStyleSet)style.Owner).RibbonStyle;
        global::C1.Win.Ribbon.StyleColorSet colors = theme.ColorSet;
        switch (style.Name)
        {
            case "HeaderPanel":
                style.BackBrushProvider = theme.BrushSet.GetBrushProvider(global::C1.Win.Ribbon.StyleBrush.MenuHeader);
                if (Parent != null && Parent.Children.IndexOf(this) != 0 && colors[global::C1.Win.Ribbon.StyleColor.DropDownBackground] == style.BackBrushProvider.GetBrushColor())
                {
                    style.Border = ((global::C1.Win.Ribbon.ISupportDpi)base.RibbonItem).LogicalToDeviceUnits(0, 1, 0, 0);
                    style.BorderBrush = colors.GetBrush(global::C1.Win.Ribbon.StyleColor.DropDownItemSeparator);
                }
                return true;
            case "HeaderText":
                style.ForeColor = colors[global::C1.Win.Ribbon.StyleColor.MenuHeaderText];
                return true;
            default:
                return false;
        }
    }

    internal override void ApplyStyleRecursive(global::C1.Win.Ribbon.XStyleSet styles)
    {
        RibbonThemeStyle theme = styles.RibbonStyle;
        Style = styles[global::C1.Win.Ribbon.XMenuStyles.HeaderPanel];
        headerText.Style = styles[global::C1.Win.Ribbon.XMenuStyles.HeaderText];
        headerText.Height = headerText.Style.InflateHeight(styles.menuHeaderHeight);
    }
}
