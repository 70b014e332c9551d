/*
 * Dashboard item-container style. It extends the base back color with a placeholder color, a tool
 * icon image and its color, and padding and margins. It ends with a Hot child built from the base
 * bag.
 */
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1DashboardItemContainerStylePropBag : C1DashboardBaseItemContainerStylePropBag
	{

		protected override void InitChildren()
		{
			// BackColor comes from the base bag and is added first; the Hot child is added last.
			base.InitChildren();
			Children.AddInt(new ColorProp { Name = "PlaceHolderColor" });
			Children.AddInt(new ImageProp { Name = "ToolIcon" });
			Children.AddInt(new ColorProp { Name = "ToolIconColor" });
			Children.AddInt(new ThicknessProp { Name = "Padding" });
			Children.AddInt(new ThicknessProp { Name = "Margins" });

			// hot state
			Children.AddInt(new C1DashboardBaseItemContainerStylePropBag { Name = "Hot" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
