/*
 * Dashboard cues style. It takes the cue back color from the base class and appends a Hot child
 * that is itself only a back color.
 */
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1DashboardCuesStylePropBag : C1DashboardCueStylePropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();

			Children.AddInt(new C1DashboardBaseItemContainerStylePropBag { Name = "Hot" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
