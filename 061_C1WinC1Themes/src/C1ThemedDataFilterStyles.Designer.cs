
namespace C1.Win.C1Themes
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1DataFilterCheckBoxStylePropBag : C1DataFilterTextStylePropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new C1DataFilterCheckBoxGlyphStylePropBag { Name = "Glyph" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1DataFilterCheckBoxGlyphStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new ThicknessProp { Name = "Padding" });
			Children.AddInt(new ThicknessProp { Name = "Margins" });
			Children.AddInt(new C1DataFilterItemStylePropBag { Name = "Checked" });
			Children.AddInt(new C1DataFilterItemStylePropBag { Name = "Unchecked" });
			Children.AddInt(new C1DataFilterItemStylePropBag { Name = "Indeterminate" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1DataFilterButtonStylePropBag : C1DataFilterTextStylePropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new C1DataFilterSubItemStylePropBag { Name = "Hot" });
			Children.AddInt(new C1DataFilterSubItemStylePropBag { Name = "Pressed" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1DataFilterEditorStylePropBag : C1DataFilterTextStylePropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new C1DataFilterItemStylePropBag { Name = "Arrow" });
			Children.AddInt(new C1DataFilterSubItemStylePropBag { Name = "Hot" });
			Children.AddInt(new C1DataFilterSubItemStylePropBag { Name = "Selected" });
			Children.AddInt(new C1DataFilterSubItemStylePropBag { Name = "HotSelected" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1DataFilterElementStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new ThicknessProp { Name = "Padding" });
			Children.AddInt(new ThicknessProp { Name = "Margins" });
			Children.AddInt(new ColorProp { Name = "BackColor" });
			Children.AddInt(new ThicknessProp { Name = "Border" });
			Children.AddInt(new ColorProp { Name = "BorderColor" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1DataFilterItemStylePropBag : C1DataFilterSubItemStylePropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new C1DataFilterSubItemStylePropBag { Name = "Hot" });
			Children.AddInt(new C1DataFilterSubItemStylePropBag { Name = "Pressed" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1DataFilterSubItemStylePropBag : C1DataFilterBaseStylePropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new ColorProp { Name = "BorderColor" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1DataFilterBaseStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new ColorProp { Name = "BackColor" });
			Children.AddInt(new ColorProp { Name = "ForeColor" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}
}
