/// <summary>
/// Returns a new ThemedRenderer for every element, whatever it is.
/// </summary>
internal class ModernThemeFactory : ThemeFactory

{

	protected override ControlTheme OnCreateTheme(GrapeCity.Framework.Views.IElement element)
	{
		return new ThemedRenderer();
	}
	public ModernThemeFactory()
	{
	}
}
