/// <summary>
/// Marks every subclass as a gradient by making IsGradient return true.
/// </summary>
internal abstract class ThemeGradientBrushBase2 : ThemeBrush
{
	public override bool IsGradient()
	{
		return true;
	}

	protected ThemeGradientBrushBase2()
	{
	}
}
