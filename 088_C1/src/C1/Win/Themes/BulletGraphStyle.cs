/*
 * Bullet graph style settings form a tree of property bags, each of which fills its Children in
 * InitChildren and reports ThemeItemAttrs.InitChildren from Attrs. The root holds Common, Labels,
 * Marks and Ranges. The lower bags end in color, number, font and enum leaves. The shape bag is
 * reused for the range bands and for the value mark, and each use gets its own Border bag.
 */
using System.ComponentModel;
using C1.Win.Themes.Serialization;

namespace C1.Win.Themes
{
	#region C1.Win.Themes.Themes.C1BulletGraph
	#region C1BulletGraph Style
	/// <summary>
	/// Root bag. The names given here are the keys by which Children finds each branch.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class C1BulletGraphStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new C1BulletGraphCommonStylePropBag() { Name = "Common" });
			Children.AddInt(new C1BulletGraphLabelsStylePropBag() { Name = "Labels" });
			Children.AddInt(new C1BulletGraphMarksStylePropBag() { Name = "Marks" });
			Children.AddInt(new C1BulletGraphRangesStylePropBag() { Name = "Ranges" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
	#endregion

	#region C1BulletGraph's Ranges
	/// <summary>
	/// Four shape bags of the same type, told apart only by name: Bar, Bad, Good and Value.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class C1BulletGraphRangesStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new C1BulletGraphShapeStylePropBag { Name = "Bar" });
			Children.AddInt(new C1BulletGraphShapeStylePropBag { Name = "Bad" });
			Children.AddInt(new C1BulletGraphShapeStylePropBag { Name = "Good" });
			Children.AddInt(new C1BulletGraphShapeStylePropBag { Name = "Value" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
	#endregion

	#region C1BulletGraph's Marks
	/// <summary>
	/// Scale and Target are line marks with a color, a thickness and a width. Value is a filled
	/// shape with a color, a width and a border.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class C1BulletGraphMarksStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new C1BulletGraphMarkStylePropBag { Name = "Scale" });
			Children.AddInt(new C1BulletGraphMarkStylePropBag { Name = "Target" });
			Children.AddInt(new C1BulletGraphShapeStylePropBag { Name = "Value" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
	#endregion

	#region C1BulletGraph's ValueLabels
	/// <summary>
	/// The Caption, Scale and Value labels share one bag type that carries a color, a font and a
	/// separate FontSize number.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class C1BulletGraphLabelsStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new C1BulletGraphLabelStylePropBag { Name = "Caption" });
			Children.AddInt(new C1BulletGraphLabelStylePropBag { Name = "Scale" });
			Children.AddInt(new C1BulletGraphLabelStylePropBag { Name = "Value" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
	#endregion

	#region C1BulletGraph's Common
	/// <summary>
	/// A background color and an integer GraphOffset, the only integer leaf in this tree.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class C1BulletGraphCommonStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new ColorProp() { Name = "BackColor" });
			Children.AddInt(new IntProp() { Name = "GraphOffset" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
	#endregion

	#region ValueLabels
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class C1BulletGraphLabelStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new ColorProp() { Name = "Color" });
			Children.AddInt(new FontProp() { Name = "Font" });
			Children.AddInt(new DoubleProp() { Name = "FontSize" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
	#endregion

	#region Marks
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class C1BulletGraphMarkStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new ColorProp() { Name = "Color" });
			Children.AddInt(new DoubleProp() { Name = "Thickness" });
			Children.AddInt(new DoubleProp() { Name = "Width" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
	#endregion

	#region Ranges
	/// <summary>
	/// A filled shape: a color, a width and a nested Border bag, so each range band and the value
	/// mark keeps its own border settings.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class C1BulletGraphShapeStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new ColorProp() { Name = "Color" });
			Children.AddInt(new DoubleProp() { Name = "Width" });
			Children.AddInt(new C1BulletGraphBorderStylePropBag { Name = "Border" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}

	/// <summary>
	/// A border line: a color, a thickness and a line style taken from C1GaugeBorderStyle.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class C1BulletGraphBorderStylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new ColorProp() { Name = "Color" });
			Children.AddInt(new DoubleProp() { Name = "Thickness" });
			Children.AddInt(new EnumProp<C1GaugeBorderStyle>() { Name = "LineStyle" });
		}

		public override ThemeItemAttrs Attrs
		{
			get { return ThemeItemAttrs.InitChildren; }
		}
	}
	#endregion

	#endregion
}
