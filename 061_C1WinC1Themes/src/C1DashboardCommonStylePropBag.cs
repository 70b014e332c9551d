/*
 * Theme item for the dashboard's common settings. It holds padding and margins as thickness
 * values, plus a back color.
 */
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1DashboardCommonStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new ThicknessProp { Name = "Padding" });
			Children.AddInt(new ThicknessProp { Name = "Margins" });
			Children.AddInt(new ColorProp { Name = "BackColor" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
