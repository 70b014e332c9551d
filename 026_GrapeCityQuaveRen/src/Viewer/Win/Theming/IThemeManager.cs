namespace GrapeCity.QuaveRen.Viewer.Win.Theming
{
	/// <summary>
	/// Colours the controls that are added to it (their colourable elements and child controls)
	/// after the theme it stands for, until they are removed again.
	/// </summary>
	public interface IThemeManager
	{
		void AddControl(IColorableControl control);

		void RemoveControl(IColorableControl control);
	}
}
