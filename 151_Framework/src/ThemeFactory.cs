/// <summary>
/// Base for theme factories: CreateTheme runs the subclass's OnCreateTheme and falls back to
/// ControlTheme.Default when it gets null or an unsupported theme. Default dispatches on FlatStyle.
/// </summary>
[System.ComponentModel.TypeConverter(typeof(db))]

internal abstract class ThemeFactory
{
	protected abstract ControlTheme OnCreateTheme(GrapeCity.Framework.Views.IElement element);
	public ControlTheme CreateTheme(GrapeCity.Framework.Views.IElement element)
	{
		ControlTheme Value = OnCreateTheme(element);
		if (Value == null || !Value.IsSupported)
		{
			return ControlTheme.Default;
		}
		return Value;
	}
	protected ThemeFactory()
	{
	}
	public static readonly ThemeFactory Default = new StyleDispatchThemeFactory();
}
