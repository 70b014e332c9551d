
namespace C1.Win.C1Themes
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1FilterEditorStylesPropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new C1FilterEditorCommonStylePropBag { Name = "Common" });
			Children.AddInt(new C1FilterEditorCombinationNodeStylePropBag { Name = "CombinationNode" });
			Children.AddInt(new C1FilterEditorOperationNodeStylePropBag { Name = "OperationNode" });
			Children.AddInt(new C1FilterEditorTextBoxStylePropBag { Name = "Editor" });
			Children.AddInt(new C1DataFilterCheckBoxStylePropBag { Name = "CheckBox" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1FilterEditorCommonStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new BoolProp { Name = "ShowLines" });
			Children.AddInt(new ColorProp { Name = "LinesColor" });
			Children.AddInt(new EnumProp<System.Drawing.Drawing2D.DashStyle> { Name = "LinesStyle" });
			Children.AddInt(new IntProp { Name = "LinesWidth" });
			Children.AddInt(new ColorProp { Name = "BackColor" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1FilterEditorCombinationNodeStylePropBag : C1FilterEditorNodeStylePropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new C1FilterEditorDropDownListStylePropBag { Name = "CombinationList" });
			Children.AddInt(new C1FilterEditorDropDownListStylePropBag { Name = "AddList" });
			Children.AddInt(new C1FilterEditorItemStylePropBag { Name = "RemoveGlyph" });
			Children.AddInt(new C1FilterEditorItemStylePropBag { Name = "DragGlyph" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1FilterEditorNodeStylePropBag : C1DataFilterBaseStylePropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new ThicknessProp { Name = "Margins" });
			Children.AddInt(new ThicknessProp { Name = "Padding" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1FilterEditorOperationNodeStylePropBag : C1FilterEditorNodeStylePropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new C1FilterEditorDropDownListStylePropBag { Name = "OperationList" });
			Children.AddInt(new C1FilterEditorDropDownListStylePropBag { Name = "PropertyList" });
			Children.AddInt(new C1FilterEditorItemStylePropBag { Name = "RemoveGlyph" });
			Children.AddInt(new C1FilterEditorItemStylePropBag { Name = "DragGlyph" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1FilterEditorTextBoxStylePropBag : C1DataFilterEditorStylePropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new C1DataFilterSubItemStylePropBag { Name = "Disabled" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1FilterEditorDropDownListStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new C1FilterEditorDropDownStylePropBag { Name = "Default" });
			Children.AddInt(new C1DataFilterSubItemStylePropBag { Name = "Hot" });
			Children.AddInt(new C1FilterEditorDropDownItemStylePropBag { Name = "Items" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1FilterEditorDropDownStylePropBag : C1DataFilterSubItemStylePropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new FontProp { Name = "Font" });
			Children.AddInt(new ColorProp { Name = "DropDownBackColor" });
			Children.AddInt(new ColorProp { Name = "DropDownBorderColor" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1FilterEditorDropDownItemStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new C1FilterEditorTextStylePropBag { Name = "Default" });
			Children.AddInt(new C1DataFilterBaseStylePropBag { Name = "Hot" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1FilterEditorTextStylePropBag : C1DataFilterBaseStylePropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new FontProp { Name = "Font" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1FilterEditorItemStylePropBag : C1DataFilterItemStylePropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new ThicknessProp { Name = "Margins" });
			Children.AddInt(new ThicknessProp { Name = "Padding" });
		}

		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

}
