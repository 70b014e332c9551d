/*
 * Builds a ThickBorderRenderer from the system color scheme for the element's back and fore
 * colors. When the element is a ButtonBase, any border, mouse-down and mouse-over colors set in
 * its FlatButtonAppearance are laid over that scheme.
 */
using GrapeCity.Framework.Views.Controls;
internal class StandardThemeFactory : BaseThemeFactory

{

	protected override ControlTheme OnCreateTheme(GrapeCity.Framework.Views.IElement element)
	{
		ParentValueLookup Validator = new ParentValueLookup();
		System.Drawing.Color color = Validator.Get<System.Drawing.Color>(element, ElementEnvironment.StandardVariables.BackColorVariable);
		System.Drawing.Color color2 = Validator.Get<System.Drawing.Color>(element, ElementEnvironment.StandardVariables.ForeColorVariable);
		GrapeCity.Framework.Drawing.Themes.ColorScheme Value = GrapeCity.Framework.Drawing.Themes.ColorScheme.Systems[color, color2];
		ButtonBase Target = element as ButtonBase;
		if (Target != null && Target.FlatButtonAppearance != null)
		{
			// Only colors whose ShouldSerialize check returns true replace the scheme's entries;
			// the others keep the system values.
			if (Target.FlatButtonAppearance.ShouldSerializeBorderColor())
			{
				Value.Frame = Target.FlatButtonAppearance.BorderColor;
			}
			if (Target.FlatButtonAppearance.ShouldSerializeMouseDownBackColor())
			{
				Value.DimLight = Target.FlatButtonAppearance.MouseDownBackColor;
			}
			if (Target.FlatButtonAppearance.ShouldSerializeMouseOverBackColor())
			{
				Value.DimBackground = Target.FlatButtonAppearance.MouseOverBackColor;
			}
			// A border size other than 1, for example 3, is passed to the renderer; size 1 and
			// elements that are not buttons use the one-argument constructor.
			if (Target.FlatButtonAppearance.BorderSize != 1)
			{
				return new ThickBorderRenderer(Value, Target.FlatButtonAppearance.BorderSize);
			}
		}
		return new ThickBorderRenderer(Value);
	}
	public StandardThemeFactory()
	{
	}
}
