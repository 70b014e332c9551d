/// <summary>
/// Builds a ClassicRenderer2 from the system color scheme indexed by the back and fore colors that
/// ParentValueLookup reads for the element.
/// </summary>
internal class FlatThemeFactory : BaseThemeFactory

{

	protected override ControlTheme OnCreateTheme(GrapeCity.Framework.Views.IElement element)
	{
		ParentValueLookup Validator = new ParentValueLookup();
		System.Drawing.Color color = Validator.Get<System.Drawing.Color>(element, ElementEnvironment.StandardVariables.BackColorVariable);
		System.Drawing.Color color2 = Validator.Get<System.Drawing.Color>(element, ElementEnvironment.StandardVariables.ForeColorVariable);
		return new ClassicRenderer2(GrapeCity.Framework.Drawing.Themes.ColorScheme.Systems[color, color2]);
	}
	public FlatThemeFactory()
	{
	}
}
