/// <summary>
/// Holds the tabs of one contextual tab group and paints the coloured band for it. UpdateStyle
/// handles the "ContextTabPlace" style, giving it a bottom-only border of TabGroupTopLineHeight and
/// a brush chosen from the group's TabColor, laid over the group's combined bounds. ApplyStyle
/// assigns that style and passes the style set on to each child tab.
/// </summary>
internal class ContextualTabGroupPanel : C1.Framework.RowPanel
{
    private C1.Win.Ribbon.XRibbonContextualTabGroup contextualGroup;

    internal ContextualTabGroupPanel(C1.Win.Ribbon.XRibbonContextualTabGroup group)
    {
        contextualGroup = group;
    }

    internal C1.Win.Ribbon.XRibbonContextualTabGroup ContextualGroup
    {
        get
        {
            return contextualGroup;
        }
    }

    protected override bool UpdateStyle(C1.Framework.DynamicStyle style, C1.Framework.Element element)
    {
        RibbonThemeStyle theme = ((C1.Win.Ribbon.XStyleSet)style.Owner).RibbonStyle;
        if (style.Name == "ContextTabPlace")
        {
            style.Border = new C1.Framework.Thickness(0, 0, 0, theme.ConstSet[C1.Win.Ribbon.StyleConst.TabGroupTopLineHeight]);
            // Any colour outside the seven listed stays StyleBrush.None.
            C1.Win.Ribbon.StyleBrush brush = C1.Win.Ribbon.StyleBrush.None;
            switch (contextualGroup.TabColor)
            {
                case C1.Win.Ribbon.RibbonTabColor.Blue:
                    brush = C1.Win.Ribbon.StyleBrush.TabGroup_Blue;
                    break;
                case C1.Win.Ribbon.RibbonTabColor.Cyan:
                    brush = C1.Win.Ribbon.StyleBrush.TabGroup_Cyan;
                    break;
                case C1.Win.Ribbon.RibbonTabColor.Green:
                    brush = C1.Win.Ribbon.StyleBrush.TabGroup_Green;
                    break;
                case C1.Win.Ribbon.RibbonTabColor.Orange:
                    brush = C1.Win.Ribbon.StyleBrush.TabGroup_Orange;
                    break;
                case C1.Win.Ribbon.RibbonTabColor.Red:
                    brush = C1.Win.Ribbon.StyleBrush.TabGroup_Red;
                    break;
                case C1.Win.Ribbon.RibbonTabColor.Violet:
                    brush = C1.Win.Ribbon.StyleBrush.TabGroup_Violet;
                    break;
                case C1.Win.Ribbon.RibbonTabColor.Yellow:
                    brush = C1.Win.Ribbon.StyleBrush.TabGroup_Yellow;
                    break;
            }

            // The brush is laid out over the group's combined bounds rather than over this element
            // alone.
            style.BackBrushProvider = theme.BrushSet.GetRectBrushProvider(brush, contextualGroup.GetCombinedBounds(theme));
            return true;
        }

        return false;
    }

    internal void ApplyStyle(C1.Win.Ribbon.XStyleSet styleSet)
    {
        Style = styleSet[C1.Win.Ribbon.XRibbonStyles.ContextTabPlace];
        // Every child must be an XRibbonTab; any other child makes the cast throw.
        foreach (object child in Children)
        {
            ((C1.Win.Ribbon.XRibbonTab)child).ApplyStyleSet(styleSet, null);
        }
    }
}
