/// <summary>
/// Abstract theme factory base with nothing beyond a protected constructor.
/// </summary>
internal abstract class ProfessionalThemeFactoryBase : ThemeFactory

{
	protected ProfessionalThemeFactoryBase()
	{
	}
}
