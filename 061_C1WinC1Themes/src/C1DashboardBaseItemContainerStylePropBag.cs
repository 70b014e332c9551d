/*
 * Base dashboard item-container style holding only a back color. Several dashboard bags reuse it
 * as their Hot child.
 */
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1DashboardBaseItemContainerStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new ColorProp { Name = "BackColor" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
