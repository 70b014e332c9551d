namespace C1.Win.C1Themes
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal class BorderStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new ThicknessProp() { Name = "Border" });
			Children.AddInt(new ColorProp() { Name = "BorderColor" });
			Children.AddInt(new BackgroundProp() { Name = "Background" });
		}


		public override ThemeItemAttrs Attrs
		{
			get
			{
				return ThemeItemAttrs.InitChildren;
			}
		}
	}
}
