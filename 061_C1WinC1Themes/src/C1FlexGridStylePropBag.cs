
namespace C1.Win.C1Themes
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1FlexGridStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new BackgroundProp { Name = "Background", AllowedTypes = ThemeBackgroundType.Solid });
			Children.AddInt(new ImageProp { Name = "BackImage" });
			Children.AddInt(new EnumProp<Flex_ImageAlignEnum> { Name = "BackImageLayout" });
			Children.AddInt(new C1FlexGridBorderPropBag { Name = "Border" });
			Children.AddInt(new EnumProp<Flex_DisplayEnum> { Name = "Display" });
			Children.AddInt(new FontProp { Name = "Font" });
			Children.AddInt(new ColorProp { Name = "ForeColor" });
			Children.AddInt(new EnumProp<Flex_ImageAlignEnum> { Name = "ImageAlign" });
			Children.AddInt(new IntProp { Name = "ImageSpacing" });
			Children.AddInt(new ThicknessProp { Name = "Margins" });
			Children.AddInt(new ColorProp { Name = "SearchBackColor" });
			Children.AddInt(new EnumProp<Flex_TextAlignEnum> { Name = "TextAlign" });
			Children.AddInt(new EnumProp<Flex_TextDirectionEnum> { Name = "TextDirection" });
			Children.AddInt(new EnumProp<Flex_TextEffectEnum> { Name = "TextEffect" });
			Children.AddInt(new EnumProp<System.Drawing.StringTrimming> { Name = "Trimming" });
			Children.AddInt(new BoolProp { Name = "WordWrap" });
		}

		public override ThemeItemAttrs Attrs
		{
			get
			{
				return ThemeItemAttrs.InitChildren;
			}
		}
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1FlexGridBorderPropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new ColorProp { Name = "Color" });
			Children.AddInt(new EnumProp<Flex_BorderDirEnum> { Name = "Direction" });
			Children.AddInt(new EnumProp<Flex_BorderStyleEnum> { Name = "Style" });
			Children.AddInt(new IntProp { Name = "Width" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}
}
