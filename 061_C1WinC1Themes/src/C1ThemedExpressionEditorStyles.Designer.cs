using C1.Framework;
using System;
namespace C1.Win.C1Themes
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1ExpressionEditorPanelStylesPropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new C1ExpressionEditorImageButtonStylesPropBag { Name = "ImageButton" });
			Children.AddInt(new C1ExpressionEditorButtonPanelStylesPropBag { Name = "ButtonPanel" });
			Children.AddInt(new C1ExpressionEditorBaseTextStylesPropBag { Name = "Description" });
			Children.AddInt(new C1ExpressionEditorOperandsStylesPropBag { Name = "Operands" });
		}
		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1ExpressionEditorStylesPropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new C1ExpressionEditorSyntaxStylesPropBag { Name = "SyntaxStyles" });
			Children.AddInt(new C1ExpressionEditorPopupStylesPropBag { Name = "Popup" });
			Children.AddInt(new C1ExpressionEditorPopupItemStylesPropBag { Name = "PopupItem" });
			Children.AddInt(new C1ExpressionEditorBaseTextStylesPropBag { Name = "Editor" });
			Children.AddInt(new C1ExpressionEditorBaseTextStylesPropBag { Name = "ErrorBar" });
			Children.AddInt(new C1ExpressionEditorBaseTextStylesPropBag { Name = "Tooltip" });
		}
		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1ExpressionEditorSyntaxStylesPropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new ColorProp { Name = "Underline" });
			Children.AddInt(new C1ExpressionEditorSyntaxTextStylesPropBag { Name = "Operator" });
			Children.AddInt(new C1ExpressionEditorSyntaxTextStylesPropBag { Name = "Function" });
			Children.AddInt(new C1ExpressionEditorSyntaxTextStylesPropBag { Name = "Constant" });
			Children.AddInt(new C1ExpressionEditorSyntaxTextStylesPropBag { Name = "Integer" });
			Children.AddInt(new C1ExpressionEditorSyntaxTextStylesPropBag { Name = "String" });
			Children.AddInt(new C1ExpressionEditorSyntaxTextStylesPropBag { Name = "Field" });
		}
		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1ExpressionEditorSyntaxTextStylesPropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new BackgroundProp { Name = "Background" });
			Children.AddInt(new ColorProp { Name = "ForeColor" });
		}
		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1ExpressionEditorOperandsStylesPropBag : C1ExpressionEditorBaseTextStylesPropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new C1ExpressionEditorBaseItemStylesPropBag { Name = "Hot" });
			Children.AddInt(new C1ExpressionEditorBaseItemStylesPropBag { Name = "Pressed" });
			Children.AddInt(new C1ExpressionEditorBaseItemStylesPropBag { Name = "HotPressed" });
		}
		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1ExpressionEditorBaseTextStylesPropBag : C1ExpressionEditorBaseStylesPropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new FontProp { Name = "Font" });
			Children.AddInt(new ColorProp { Name = "ForeColor" });
		}
		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1ExpressionEditorButtonPanelStylesPropBag : C1ExpressionEditorBaseStylesPropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new EnumProp<Alignment> { Name = "HorizontalAlignment" });
		}
		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1ExpressionEditorBaseStylesPropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new BackgroundProp { Name = "Background" });
			Children.AddInt(new ThicknessProp { Name = "Border" });
			Children.AddInt(new ColorProp { Name = "BorderColor" });
			Children.AddInt(new ThicknessProp { Name = "Padding" });
			Children.AddInt(new ThicknessProp { Name = "Margins" });
		}
		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1ExpressionEditorImageButtonStylesPropBag : C1ExpressionEditorBaseStylesPropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new ColorProp { Name = "ForeColor" });
			Children.AddInt(new C1ExpressionEditorBaseItemStylesPropBag { Name = "Hot" });
			Children.AddInt(new C1ExpressionEditorBaseItemStylesPropBag { Name = "Pressed" });
		}
		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1ExpressionEditorPopupStylesPropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new BackgroundProp { Name = "Background" });
			Children.AddInt(new ThicknessProp { Name = "Border" });
			Children.AddInt(new ColorProp { Name = "BorderColor" });
			Children.AddInt(new ThicknessProp { Name = "Padding" });
		}
		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	public class C1ExpressionEditorPopupItemStylesPropBag : C1ExpressionEditorBaseTextStylesPropBag
	{
		protected override void InitChildren()
		{
			base.InitChildren();
			Children.AddInt(new C1ExpressionEditorBaseItemStylesPropBag { Name = "Hot" });
			Children.AddInt(new C1ExpressionEditorBaseItemStylesPropBag { Name = "Selected" });
		}
		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}

	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class C1ExpressionEditorBaseItemStylesPropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new ColorProp { Name = "BorderColor" });
			Children.AddInt(new ColorProp { Name = "ForeColor" });
			Children.AddInt(new BackgroundProp { Name = "Background" });
		}
		public override ThemeItemAttrs Attrs => ThemeItemAttrs.InitChildren;
	}
}
