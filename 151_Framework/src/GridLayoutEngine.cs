using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Views;
using GrapeCity.Framework.Views.Layout;
using DynamicProperty = GrapeCity.Framework.Spread.InputMan.CellType.Dynamic.DynamicProperty;
using DynamicTypeInfo = GrapeCity.Framework.Spread.InputMan.CellType.Dynamic.DynamicType;

// The border layout of 151's panels (CellGridPanel, CaptionedContainer), written from its callers on 151's ElementLayout;
// the algorithm is the one of 150's BorderLayout (the older copy of this engine).

/// <summary>The band of a border layout a child goes into. CaptionedContainer casts its CaptionAlignment to it.</summary>
internal enum LocalityKind
{
	Top,
	Bottom,
	Left,
	Right,
	CenterContent,
}

/// <summary>Which band takes a corner where two bands of a border layout meet.</summary>
internal enum CornerStyle
{
	/// <summary>Neither band: both are cut short and the corner stays empty.</summary>
	Empty,
	/// <summary>The top or bottom band runs through the corner; the side band is cut short.</summary>
	HorizontalExtended,
	/// <summary>The left or right band runs through the corner; the top or bottom band is cut short.</summary>
	VerticalExtended,
}

/// <summary>
/// Lays children out in five bands: top, bottom, left and right bands as thick as their thickest
/// child, and the rest (less the spacing) for the center. Children of the top and bottom bands
/// take the band's width, those of the side bands its height; center children fill the center.
/// </summary>
internal class GridLayoutEngine : ElementLayout
{
	public static readonly DynamicTypeInfo GridDynamicType = DynamicTypeInfo.Declare(typeof(GridLayoutEngine));

	public readonly static DynamicProperty LocalityProperty = DynamicProperty.Declare("Locality", GridDynamicType, typeof(LocalityKind));
	public readonly static DynamicProperty TopLeftCornerProperty = DynamicProperty.Declare("TopLeftCorner", GridDynamicType, typeof(CornerStyle));
	public readonly static DynamicProperty TopRightCornerProperty = DynamicProperty.Declare("TopRightCorner", GridDynamicType, typeof(CornerStyle));
	public readonly static DynamicProperty BottomLeftCornerProperty = DynamicProperty.Declare("BottomLeftCorner", GridDynamicType, typeof(CornerStyle));
	public readonly static DynamicProperty BottomRightCornerProperty = DynamicProperty.Declare("BottomRightCorner", GridDynamicType, typeof(CornerStyle));

	public override DynamicTypeInfo GetDynamicType()
	{
		return GridDynamicType;
	}

	public static LocalityKind GetLocality(IElement element) { return (LocalityKind)ViewElement.GetDynamicProperty(element, LocalityProperty); }
	public static void SetLocality(IElement element, LocalityKind value) { ViewElement.SetDynamicProperty(element, LocalityProperty, value); }
	public static CornerStyle GetTopLeftCorner(IElement element) { return (CornerStyle)ViewElement.GetDynamicProperty(element, TopLeftCornerProperty); }
	public static void SetTopLeftCorner(IElement element, CornerStyle value) { ViewElement.SetDynamicProperty(element, TopLeftCornerProperty, value); }
	public static CornerStyle GetTopRightCorner(IElement element) { return (CornerStyle)ViewElement.GetDynamicProperty(element, TopRightCornerProperty); }
	public static void SetTopRightCorner(IElement element, CornerStyle value) { ViewElement.SetDynamicProperty(element, TopRightCornerProperty, value); }
	public static CornerStyle GetBottomLeftCorner(IElement element) { return (CornerStyle)ViewElement.GetDynamicProperty(element, BottomLeftCornerProperty); }
	public static void SetBottomLeftCorner(IElement element, CornerStyle value) { ViewElement.SetDynamicProperty(element, BottomLeftCornerProperty, value); }
	public static CornerStyle GetBottomRightCorner(IElement element) { return (CornerStyle)ViewElement.GetDynamicProperty(element, BottomRightCornerProperty); }
	public static void SetBottomRightCorner(IElement element, CornerStyle value) { ViewElement.SetDynamicProperty(element, BottomRightCornerProperty, value); }

	public override void Layout(IElement self, Rectangle clientRectangle, ElementFilter filter)
	{
		if (self == null)
		{
			return;
		}
		int verticalSpace = GetVerticalSpace(self);
		int horizontalSpace = GetHorizontalSpace(self);
		Bands bands = new Bands();
		LayoutChildElements(self, filter, bands.Reserve);
		Padding m = bands.Margins;
		bands.Top = new Rectangle(clientRectangle.Left, clientRectangle.Top, clientRectangle.Width, m.Top);
		bands.Bottom = new Rectangle(clientRectangle.Left, clientRectangle.Bottom - m.Bottom, clientRectangle.Width, m.Bottom);
		bands.Left = new Rectangle(clientRectangle.Left, clientRectangle.Top, m.Left, clientRectangle.Height);
		bands.Right = new Rectangle(clientRectangle.Right - m.Right, clientRectangle.Top, m.Right, clientRectangle.Height);
		// With a 100x100 client, bands of 10 on every edge and spacing 2, the center is 76x76 at (12,12).
		bands.Center = Rectangle.Inflate(AlignmentHelper.DeflateRectangle(clientRectangle, m), -horizontalSpace, -verticalSpace);

		int top = m.Top + verticalSpace, bottom = m.Bottom + verticalSpace, left = m.Left + horizontalSpace, right = m.Right + horizontalSpace;
		CornerStyle corner = GetTopLeftCorner(self);
		if (corner != CornerStyle.HorizontalExtended)
		{
			bands.Top.X += left;
			bands.Top.Width -= left;
		}
		if (corner != CornerStyle.VerticalExtended)
		{
			bands.Left.Y += top;
			bands.Left.Height -= top;
		}
		corner = GetTopRightCorner(self);
		if (corner != CornerStyle.HorizontalExtended)
		{
			bands.Top.Width -= right;
		}
		if (corner != CornerStyle.VerticalExtended)
		{
			bands.Right.Y += top;
			bands.Right.Height -= top;
		}
		corner = GetBottomLeftCorner(self);
		if (corner != CornerStyle.HorizontalExtended)
		{
			bands.Bottom.X += left;
			bands.Bottom.Width -= left;
		}
		if (corner != CornerStyle.VerticalExtended)
		{
			bands.Left.Height -= bottom;
		}
		corner = GetBottomRightCorner(self);
		if (corner != CornerStyle.HorizontalExtended)
		{
			bands.Bottom.Width -= right;
		}
		if (corner != CornerStyle.VerticalExtended)
		{
			bands.Right.Height -= bottom;
		}
		LayoutChildElements(self, filter, bands.Place);
	}

	/// <summary>A border layout asks for all the space it is offered.</summary>
	public override Size Measure(IElement self, Size proposedSize, ElementFilter filter)
	{
		return proposedSize;
	}

	private sealed class Bands
	{
		public Padding Margins;
		public Rectangle Top, Bottom, Left, Right, Center;

		/// <summary>Each edge band is as thick as the thickest child placed on it.</summary>
		public void Reserve(IElement child, IArrangedElement arranged)
		{
			Rectangle bounds = arranged.Bounds;
			switch (GetLocality(child))
			{
				case LocalityKind.Top: Margins.Top = System.Math.Max(Margins.Top, bounds.Height); break;
				case LocalityKind.Bottom: Margins.Bottom = System.Math.Max(Margins.Bottom, bounds.Height); break;
				case LocalityKind.Left: Margins.Left = System.Math.Max(Margins.Left, bounds.Width); break;
				case LocalityKind.Right: Margins.Right = System.Math.Max(Margins.Right, bounds.Width); break;
			}
		}

		public void Place(IElement child, IArrangedElement arranged)
		{
			Rectangle bounds = arranged.Bounds;
			switch (GetLocality(child))
			{
				case LocalityKind.Top: arranged.Bounds = new Rectangle(Top.Left, Top.Top, Top.Width, bounds.Height); break;
				case LocalityKind.Bottom: arranged.Bounds = new Rectangle(Bottom.Left, Bottom.Top, Bottom.Width, bounds.Height); break;
				case LocalityKind.Left: arranged.Bounds = new Rectangle(Left.Left, Left.Top, bounds.Width, Left.Height); break;
				case LocalityKind.Right: arranged.Bounds = new Rectangle(Right.Left, Right.Top, bounds.Width, Right.Height); break;
				case LocalityKind.CenterContent: arranged.Bounds = Center; break;
			}
		}
	}
}
