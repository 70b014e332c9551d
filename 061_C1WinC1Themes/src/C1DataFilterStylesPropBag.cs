/*
 * Root theme item of the data filter style tree. InitChildren adds seven branches: Common, Header,
 * FilterCaption, Filter, CheckBox, Button and Editor. Header and Filter share the text style bag
 * but are separate instances, so each is themed on its own.
 */
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class C1DataFilterStylesPropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new C1DataFilterElementStylePropBag { Name = "Common" });
			Children.AddInt(new C1DataFilterTextStylePropBag { Name = "Header" });
			Children.AddInt(new C1DataFilterCaptionStylePropBag { Name = "FilterCaption" });
			Children.AddInt(new C1DataFilterTextStylePropBag { Name = "Filter" });
			Children.AddInt(new C1DataFilterCheckBoxStylePropBag { Name = "CheckBox" });
			Children.AddInt(new C1DataFilterButtonStylePropBag { Name = "Button" });
			Children.AddInt(new C1DataFilterEditorStylePropBag { Name = "Editor" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
}
