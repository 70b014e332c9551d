/*
 * A non-draggable toolbar element that accepts drops of draggable elements other than
 * ToolBarElements, sized from the theme's QAT item height. In design mode its hit testing reaches
 * only XRibbonElement children.
 */
using System.Drawing;
using C1.Framework;
using C1.Win.Ribbon;

internal class BottomToolBarElement : XRibbonElement
{
	internal BottomToolBarElement(IRibbonItem item) : base(item)
	{
	}

	public override bool IsDraggable
	{
		get { return false; }
	}

	public override bool CanAcceptDrop(XRibbonElement element)
	{
		return element.IsDraggable && !(element is ToolBarElement);
	}

	public override Element HitTest(Point point)
	{
		if (!IsInDesignMode())
		{
			return base.HitTest(point);
		}
		if (!Visible)
		{
			return null;
		}
		// The design-mode search works in local coordinates, checking the last child first, so
		// later children win where they overlap.
		point.Offset(-Bounds.X, -Bounds.Y);
		for (int i = Children.Count - 1; i >= 0; i--)
		{
			Element child = Children[i];
			if (child is XRibbonElement)
			{
				Element hit = child.HitTest(point);
				if (hit != null)
				{
					return hit;
				}
			}
		}
		return null;
	}

	internal override void ApplyStyleRecursive(XStyleSet styles)
	{
		Style = styles[XRibbonStyles.BottomToolBar];
		Height = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(styles.RibbonStyle.ConstSet[StyleConst.QatItemHeight]);
		base.ApplyStyleRecursive(styles);
	}

	protected override void OnStateChanged(Element.ElementFlags flags)
	{
		base.OnStateChanged(flags);
		// Only a change in the hot flag triggers UpdateHotState.
		if (IsHot ^ ((flags & Element.ElementFlags.Hot) == Element.ElementFlags.Hot))
		{
			UpdateHotState();
		}
	}

	internal bool Clicked
	{
		// True when visible with at least one child.
		get { return Visible && Children.Count > 0; }
	}
}
