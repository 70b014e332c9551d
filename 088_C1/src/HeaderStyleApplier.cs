/*
 * Applies the header panel style to this element and the header text style to a, deriving a's
 * height from menuHeaderHeight.
 */
using C1.Win.Ribbon;

internal class HeaderStyleApplier : CollapsibleElement
{
	internal HeaderStyleApplier(IRibbonItem ribbonItem) : base(ribbonItem) { }
	internal override void ApplyStyleRecursive(XStyleSet styleSet)
	{
		Style = styleSet[XMenuStyles.HeaderPanel];
		a.Style = styleSet[XMenuStyles.HeaderText];
		a.Height = a.Style.InflateHeight(styleSet.menuHeaderHeight);
	}
}
