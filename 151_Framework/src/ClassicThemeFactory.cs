/// <summary>
/// Returns a new ClassicTheme2 for every element, whatever it is.
/// </summary>
internal class ClassicThemeFactory : ThemeFactory

{

	protected override ControlTheme OnCreateTheme(GrapeCity.Framework.Views.IElement element)
	{
		return new ClassicTheme2();
	}
	public ClassicThemeFactory()
	{
	}
}
