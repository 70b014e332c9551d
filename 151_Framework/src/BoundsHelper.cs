using ComponentRender = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentRender;

/// <summary>
/// Base of the drawing parts (symbol painter, scroll bar parts): 094's ComponentRender, whose static
/// border, bevel and fill helpers and State this framework shares, drawing through a ControlTheme.
/// </summary>
internal abstract class BoundsHelper : ComponentRender
{
	private ControlTheme theme;
	private bool isThemeInitialized;

	/// <summary>The theme the part draws with; ControlTheme.Default until one is set (a set null stays null).</summary>
	public new ControlTheme Theme
	{
		get
		{
			if (theme == null && !isThemeInitialized)
			{
				theme = ControlTheme.Default;
				isThemeInitialized = true;
			}
			return theme;
		}
		set
		{
			theme = value;
			isThemeInitialized = true;
		}
	}
}
