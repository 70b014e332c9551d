/*
 * Root theme item of the dashboard style tree. InitChildren adds four branches: Common,
 * ContainerHeader, ItemContainer and Cues. Each branch is a dedicated bag that builds its own
 * children.
 */
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1DashboardStylesPropBag : ThemeItem
	{

		protected override void InitChildren()
		{
			Children.AddInt(new C1DashboardCommonStylePropBag { Name = "Common" });
			Children.AddInt(new C1DashboardContainerHeaderStylePropBag { Name = "ContainerHeader" });
			Children.AddInt(new C1DashboardItemContainerStylePropBag { Name = "ItemContainer" });
			Children.AddInt(new C1DashboardCuesStylePropBag { Name = "Cues" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
