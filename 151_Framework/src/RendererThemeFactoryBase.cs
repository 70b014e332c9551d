/// <summary>
/// Abstract theme factory base with nothing beyond a protected constructor.
/// </summary>
internal abstract class RendererThemeFactoryBase : ThemeFactory

{
	protected RendererThemeFactoryBase()
	{
	}
}
