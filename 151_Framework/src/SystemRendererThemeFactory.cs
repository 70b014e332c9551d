/// <summary>
/// Returns a RendererTheme over SystemRenderer.Default for every element.
/// </summary>
internal class SystemRendererThemeFactory : RendererThemeFactoryBase

{

	protected override ControlTheme OnCreateTheme(GrapeCity.Framework.Views.IElement element)
	{
		return new RendererTheme(SystemRenderer.Default);
	}
	public SystemRendererThemeFactory()
	{
	}
}
