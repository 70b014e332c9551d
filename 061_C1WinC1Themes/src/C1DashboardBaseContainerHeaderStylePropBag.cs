/*
 * Theme item for a dashboard container header. It holds back and fore colors.
 * C1DashboardContainerHeaderStylePropBag extends it with a hot state.
 */
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1DashboardBaseContainerHeaderStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new ColorProp { Name = "BackColor" });
			Children.AddInt(new ColorProp { Name = "ForeColor" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
