/// <summary>
/// Returns a new ClassicRenderer for every element.
/// </summary>
internal class BaseThemeFactory : ThemeFactory

{

	protected override ControlTheme OnCreateTheme(GrapeCity.Framework.Views.IElement element)
	{
		return new ClassicRenderer();
	}
	public BaseThemeFactory()
	{
	}
}
