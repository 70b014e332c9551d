/// <summary>
/// Picks a theme from the element's own FlatStyle value: Standard goes to PopupThemeFactory, Popup
/// to FlatThemeFactory, Flat to StandardThemeFactory, and System or any other value to
/// ClassicThemeFactory. Each goes through CreateTheme, so its fallback applies.
/// </summary>
internal class StyleDispatchThemeFactory : ThemeFactory

{

	protected override ControlTheme OnCreateTheme(GrapeCity.Framework.Views.IElement element)
	{
		SelfValueLookup Validator = new SelfValueLookup();
		switch (Validator.Get<System.Windows.Forms.FlatStyle>(element, ElementEnvironment.StandardVariables.FlatStyleVariable))
		{
			case System.Windows.Forms.FlatStyle.Standard:
				return new PopupThemeFactory().CreateTheme(element);
			case System.Windows.Forms.FlatStyle.Popup:
				return new FlatThemeFactory().CreateTheme(element);
			case System.Windows.Forms.FlatStyle.Flat:
				return new StandardThemeFactory().CreateTheme(element);
			default:
				return new ClassicThemeFactory().CreateTheme(element);
		}
	}
	public StyleDispatchThemeFactory()
	{
	}
}
