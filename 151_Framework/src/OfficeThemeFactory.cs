/// <summary>
/// Returns a SkinRenderer over Office2007BlackSkin.Default for every element.
/// </summary>
internal class OfficeThemeFactory : ProfessionalThemeFactoryBase

{

	protected override ControlTheme OnCreateTheme(GrapeCity.Framework.Views.IElement element)
	{
		return new SkinRenderer(Office2007BlackSkin.Default);
	}
	public OfficeThemeFactory()
	{
	}
}
