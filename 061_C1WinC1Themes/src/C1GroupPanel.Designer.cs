
namespace C1.Win.C1Themes
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1FlexGridGroupPanelCommonStylesPropBag : C1FlexGridGroupPanelBaseContentStylesPropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new FontProp { Name = "Font" });
			Children.AddInt(new EnumProp<System.Windows.Forms.BorderStyle> { Name = "BorderStyle" });
			Children.AddInt(new ColorProp { Name = "DragMarkerColor" });
			Children.AddInt(new ThicknessProp { Name = "Margins" });
			Children.AddInt(new ThicknessProp { Name = "Padding" });
			Children.AddInt(new C1FlexGridGroupPanelBasePropStylesPropBag { Name = "Hot" });
			Children.AddInt(new C1FlexGridGroupPanelBasePropStylesPropBag { Name = "Disabled" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1FlexGridGroupPanelBaseContentStylesPropBag : C1FlexGridGroupPanelBasePropStylesPropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new ColorProp { Name = "ForeColor" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1FlexGridGroupPanelGroupStylesPropBag : C1FlexGridGroupPanelBaseContentStylesPropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new IntProp { Name = "Corners" });
			Children.AddInt(new ThicknessProp { Name = "Margins" });
			Children.AddInt(new ThicknessProp { Name = "Padding" });
			Children.AddInt(new C1FlexGridGroupPanelBaseContentStylesPropBag { Name = "Hot" });
			Children.AddInt(new C1FlexGridGroupPanelBaseContentStylesPropBag { Name = "Pressed" });
			Children.AddInt(new C1FlexGridGroupPanelBaseContentStylesPropBag { Name = "Disabled" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1FlexGridGroupPanelClearButtonStylesPropBag : C1FlexGridGroupPanelBaseContentStylesPropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new IntProp { Name = "Corners" });
			Children.AddInt(new ImageProp { Name = "Image" });
			Children.AddInt(new ThicknessProp { Name = "Margins" });
			Children.AddInt(new ThicknessProp { Name = "Padding" });
			Children.AddInt(new C1FlexGridGroupPanelBaseContentStylesPropBag { Name = "Hot" });
			Children.AddInt(new C1FlexGridGroupPanelBaseContentStylesPropBag { Name = "Disabled" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1FlexGridGroupPanelBasePropStylesPropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new BackgroundProp { Name = "Background" });
			Children.AddInt(new ThicknessProp { Name = "Border" });
			Children.AddInt(new ColorProp { Name = "BorderColor" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}
}
