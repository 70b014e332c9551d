/*
 * Base for layouts that arrange an element's children. Subclasses implement Layout and Measure and
 * read their settings, such as the HorizontalSpace and VerticalSpace gaps declared here, from
 * dynamic properties stored on the laid-out element rather than on the layout object. Children
 * reach a layout through LayoutChildElements, which adapts each one to IArrangedElement and hands
 * it to a callback. The overloads without a filter leave out children whose visual is hidden.
 */
using System.Drawing;
using GrapeCity.Framework.Drawing;
using GrapeCity.Framework.Views;
using GrapeCity.Framework.Views.Layout;
using DynamicProperty = GrapeCity.Framework.Spread.InputMan.CellType.Dynamic.DynamicProperty;
using DynamicTypeInfo = GrapeCity.Framework.Spread.InputMan.CellType.Dynamic.DynamicType;

internal abstract class ElementLayout : DynamicPropertyStore
{
	public static readonly DynamicTypeInfo LayoutDynamicType = DynamicTypeInfo.Declare(typeof(ElementLayout));

	public override DynamicTypeInfo GetDynamicType()
	{
		return LayoutDynamicType;
	}

	#region HorizontalSpace DynamicProperty
	public readonly static DynamicProperty HorizontalSpaceProperty = DynamicProperty.Declare("HorizontalSpace", LayoutDynamicType, typeof(int));

	/// <summary>
	/// Unboxes the value stored on the element, so the stored object must be an int.
	/// </summary>
	static public int GetHorizontalSpace(IElement self)
	{
		return (int)ViewElement.GetDynamicProperty(self, HorizontalSpaceProperty);
	}

	static public void SetHorizontalSpace(IElement self, int value)
	{
		ViewElement.SetDynamicProperty(self, HorizontalSpaceProperty, value);
	}
	#endregion

	#region VerticalSpace DynamicProperty
	public readonly static DynamicProperty VerticalSpaceProperty = DynamicProperty.Declare("VerticalSpace", LayoutDynamicType, typeof(int));

	static public int GetVerticalSpace(IElement self)
	{
		return (int)ViewElement.GetDynamicProperty(self, VerticalSpaceProperty);
	}

	static public void SetVerticalSpace(IElement self, int value)
	{
		ViewElement.SetDynamicProperty(self, VerticalSpaceProperty, value);
	}
	#endregion

	abstract public void Layout(IElement self, Rectangle clientRectangle, ElementFilter filter);

	abstract public Size Measure(IElement self, Size proposedSize, ElementFilter filter);

	/// <summary>
	/// Passes a new HiddenVisualFilter, so children whose IVisual reports Visible false are left
	/// out.
	/// </summary>
	public void Layout(IElement self, Rectangle rect)
	{
		Layout(self, rect, new HiddenVisualFilter());
	}

	public Size Measure(IElement self, Size constraint)
	{
		return Measure(self, constraint, new HiddenVisualFilter());
	}

	internal delegate void ElementCallback(IElement child, IArrangedElement bounds);

	/// <summary>
	/// Visits direct children in order and skips any the filter rejects; a null filter keeps all of
	/// them. A child with neither IArrangedElement nor IVisual is looked through: its own children
	/// are visited with the same filter and are arranged as if they were direct children.
	/// </summary>
	static internal void LayoutChildElements(IElement element, ElementFilter filter, ElementCallback process)
	{
		for (int i = 0; i < element.Children.Count; i++)
		{
			if (filter == null || filter.Filter(element.Children[i]) == false)
			{
				// find the child layout.
				IArrangedElement layout = element.Children[i].Query<IArrangedElement>();

				// when the child not implement IArrangedElement,try 
				// IVisual 
				if (layout == null)
				{
					IVisual visual = element.Children[i].Query<IVisual>();

					if (visual != null)
					{
						layout = new VisualArrangedElement(visual);
					}
				}

				if (layout != null)
				{
					process(element.Children[i], layout);
				}
				else
				{
					// a virtual element,recurisive.
					LayoutChildElements(element.Children[i], filter, process);
				}
			}
		}
	}

	sealed private class VisualArrangedElement : IArrangedElement
	{
		#region 构造
		private IVisual _vis;

		public VisualArrangedElement(IVisual vis)
		{
			this._vis = vis;
		}
		#endregion

		#region IArrangedElement
		public Rectangle Bounds
		{
			get
			{
				return new Rectangle(_vis.Location, _vis.Size);
			}
			set
			{
				_vis.Location = value.Location;
				_vis.Size = value.Size;
			}
		}

		/// <summary>
		/// Returns the proposed size unchanged, so a wrapped visual has no size preference of its
		/// own.
		/// </summary>
		public Size GetPreferredSize(Size proposedSize)
		{
			return proposedSize;
		}
		#endregion
	}

	internal class HiddenVisualFilter : ElementFilter
	{
		/// <summary>
		/// Returning true excludes the element. Only an element whose IVisual is not visible is
		/// dropped, and elements without an IVisual always pass.
		/// </summary>
		public bool Filter(IElement element)
		{
			IVisual visual = element.Query<IVisual>();

			// visiable element can layout.
			return (visual != null && visual.Visible == false);
		}
	}
}
