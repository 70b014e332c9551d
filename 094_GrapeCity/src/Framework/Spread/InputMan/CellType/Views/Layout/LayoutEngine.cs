/*
 * Base for layout engines that position an element's children. The Layout and Measure overloads
 * without a filter pass a new DefaultElementFilter, so hidden visuals are skipped; the abstract
 * overloads take any filter. LayoutChildElements is the shared walk that subclasses use to find
 * each child whose bounds they can set. Spacing settings are stored as dynamic properties on the
 * parent element.
 */
using System.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Dynamic;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout
{
	internal abstract class LayoutEngine : DynamicObject
	{
		public override DynamicType GetDynamicType()
		{
			return LayoutEngine.DynamicType;
		}

		public static int GetHorizontalSpace(IElement element)
		{
			return (int)Element.GetDynamicProperty(element, LayoutEngine.HorizontalSpaceProperty);
		}

		public static void SetHorizontalSpace(IElement element, int value)
		{
			Element.SetDynamicProperty(element, LayoutEngine.HorizontalSpaceProperty, value);
		}

		public static int GetVerticalSpace(IElement element)
		{
			return (int)Element.GetDynamicProperty(element, LayoutEngine.VerticalSpaceProperty);
		}

		public static void SetVerticalSpace(IElement element, int value)
		{
			Element.SetDynamicProperty(element, LayoutEngine.VerticalSpaceProperty, value);
		}

		public void Layout(IElement parent, Rectangle layoutBounds)
		{
			this.Layout(parent, layoutBounds, new LayoutEngine.DefaultElementFilter());
		}

		public abstract void Layout(IElement parent, Rectangle layoutBounds, IElementFilter childFilter);

		public Size Measure(IElement parent, Size layoutSize)
		{
			return this.Measure(parent, layoutSize, new LayoutEngine.DefaultElementFilter());
		}

		public abstract Size Measure(IElement parent, Size layoutSize, IElementFilter childFilter);

		/// <summary>
		/// Visits children in order and calls action for each one it can arrange. A filter that
		/// returns true excludes the child, and a null filter includes all of them. A child with
		/// IArrangedElement is used directly, and one with only IVisual is wrapped in a proxy. A
		/// child with neither is not arranged itself; its own children are visited with the same
		/// filter and join the parent's layout as if they were direct children.
		/// </summary>
		internal static void LayoutChildElements(IElement parent, IElementFilter childFilter, LayoutEngine.LayoutAction action)
		{
			for (int i = 0; i < parent.Children.Count; i++)
			{
				if (childFilter == null || !childFilter.Filter(parent.Children[i]))
				{
					IArrangedElement arrangedElement = parent.Children[i].Query<IArrangedElement>();
					if (arrangedElement == null)
					{
						GrapeCity.Framework.Spread.InputMan.CellType.Drawing.IVisual visual = parent.Children[i].Query<GrapeCity.Framework.Spread.InputMan.CellType.Drawing.IVisual>();
						if (visual != null)
						{
							arrangedElement = new LayoutEngine.ArrangedElementProxy(visual);
						}
					}
					if (arrangedElement != null)
					{
						action(parent.Children[i], arrangedElement);
					}
					else
					{
						LayoutEngine.LayoutChildElements(parent.Children[i], childFilter, action);
					}
				}
			}
		}

		public static readonly DynamicType DynamicType = DynamicType.Declare(typeof(LayoutEngine), new DynamicType[0]);

		public static readonly DynamicProperty HorizontalSpaceProperty = DynamicProperty.Declare("HorizontalSpace", LayoutEngine.DynamicType, typeof(int));

		public static readonly DynamicProperty VerticalSpaceProperty = DynamicProperty.Declare("VerticalSpace", LayoutEngine.DynamicType, typeof(int));

		/// <summary>
		/// Lets a visual with no IArrangedElement be laid out: Bounds reads and writes the visual's
		/// Location and Size, and GetPreferredSize returns the proposed size unchanged.
		/// </summary>
		private sealed class ArrangedElementProxy : IArrangedElement
		{
			public ArrangedElementProxy(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.IVisual visual)
			{
				this._visual = visual;
			}

			public Rectangle Bounds
			{
				get
				{
					return new Rectangle(this._visual.Location, this._visual.Size);
				}
				set
				{
					this._visual.Location = value.Location;
					this._visual.Size = value.Size;
				}
			}

			public Size GetPreferredSize(Size proposedSize)
			{
				return proposedSize;
			}

			private GrapeCity.Framework.Spread.InputMan.CellType.Drawing.IVisual _visual;
		}

		/// <summary>
		/// Returns true, meaning exclude, only for elements whose IVisual reports Visible false;
		/// elements without IVisual are kept.
		/// </summary>
		internal class DefaultElementFilter : IElementFilter
		{
			public bool Filter(IElement element)
			{
				GrapeCity.Framework.Spread.InputMan.CellType.Drawing.IVisual visual = element.Query<GrapeCity.Framework.Spread.InputMan.CellType.Drawing.IVisual>();
				return visual != null && !visual.Visible;
			}
		}

		internal delegate void LayoutAction(IElement element, IArrangedElement arrangedElement);
	}
}
