using System.ComponentModel;

namespace C1.Win.C1Themes
{

	/// <exclude/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class ThemeSectionPropBag : ThemeItem
	{
	}
}
