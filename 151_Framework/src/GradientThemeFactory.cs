/// <summary>
/// Builds a ClassicTheme whose button color table takes the back and fore colors that
/// ParentValueLookup reads for the element.
/// </summary>
internal class GradientThemeFactory : ThemeFactory

{

	protected override ControlTheme OnCreateTheme(GrapeCity.Framework.Views.IElement element)
	{
		ParentValueLookup Validator = new ParentValueLookup();
		System.Drawing.Color color = Validator.Get<System.Drawing.Color>(element, ElementEnvironment.StandardVariables.BackColorVariable);
		System.Drawing.Color color2 = Validator.Get<System.Drawing.Color>(element, ElementEnvironment.StandardVariables.ForeColorVariable);
		return new ClassicTheme(new ClassicTheme.ButtonColorTable(color, color2));
	}
	public GradientThemeFactory()
	{
	}
}
