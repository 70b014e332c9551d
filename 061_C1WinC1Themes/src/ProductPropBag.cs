/*
 * A theme section bag that reports the FixedTree attribute and adds no children or members of its
 * own.
 */
using C1.Win.C1Themes.Serialization;
using C1.Win.C1Themes.Utils;
using System.Resources;
using System.Drawing.Design;
using System.ComponentModel;
using C1.Win.C1Themes;

namespace C1.Win.C1Themes
{
	/// <exclude/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ProductPropBag : ThemeSectionPropBag
	{
		public override ThemeItemAttrs Attrs
		{
			get
			{
				return ThemeItemAttrs.FixedTree;
			}
		}

	}
}
