/*
 * Dashboard container header style. It keeps the base back and fore colors, and adds a Hot child
 * made from the base item-container bag.
 */
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1DashboardContainerHeaderStylePropBag : C1DashboardBaseContainerHeaderStylePropBag
	{
		protected override void InitChildren()
		{
			// The header colors are added before the Hot child.
			base.InitChildren();

			// hot state
			Children.AddInt(new C1DashboardBaseItemContainerStylePropBag { Name = "Hot" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
