using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace C1.WPF.SpreadSheet
{
	/// <summary>
	/// Uses the adorner layer, but can display any UIElement content.
	/// </summary>
	internal class UIElementAdorner : Adorner
	{
		private UIElement child = null;
		private double offsetLeft = 0, offsetTop = 0;

		public UIElementAdorner(UIElement adornedElement, UIElement elem)
			: base(adornedElement)
		{
			// A null child would break measure, arrange and the single-child visual count.
			if (elem == null)
				throw new ArgumentNullException("elem");

			child = elem;

			// A common element used between 
			// measure, arrange, render, and more.
			AddLogicalChild(child);

			// Important so that ...(hit testing).
			AddVisualChild(child);
		}

		/// <summary>
		/// Detaches the child from both trees; the adorner must not be measured or rendered after
		/// this.
		/// </summary>
		public void Dispose()
		{
			RemoveLogicalChild(child);
			RemoveVisualChild(child);
			child = null;
		}

		// This class overrides GetDesiredTransform in order to apply a new RenderTransform
		// to modify the supplied adorner presenter.  This transform will be composed with
		// any transforms that the control being adorned also has.
		public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
		{
			GeneralTransformGroup transformGroup = new GeneralTransformGroup();
			transformGroup.Children.Add(base.GetDesiredTransform(transform));
			// The offset translation is applied after the adorned element's own transform,
			// shifting the content in layout space.
			transformGroup.Children.Add(new TranslateTransform(offsetLeft, offsetTop));
			return transformGroup;
		}

		public double OffsetLeft
		{
			get { return offsetLeft; }
			set { offsetLeft = value; UpdateLocation(); }
		}

		public void SetOffsets(double left, double top)
		{
			// Updates the layer only on a real change, whereas the single-offset setters always
			// update.
			bool should_update = (offsetLeft != left || offsetTop != top);
			offsetLeft = left;
			offsetTop = top;
			if (should_update)
				UpdateLocation();
		}

		public double OffsetTop
		{
			get { return offsetTop; }
			set { offsetTop = value; UpdateLocation(); }
		}

		protected override Size MeasureOverride(Size constraint)
		{
			child.Measure(constraint);
			return child.DesiredSize;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			// The child fills the whole adorner area from its origin; positioning comes only from
			// the desired transform.
			child.Arrange(new Rect(finalSize));
			return finalSize;
		}

		// Override the VisualChildrenCount and GetVisualChild properties to interface with 
		// the adorner's visual collection.
		protected override Visual GetVisualChild(int index) { return child; }
		protected override System.Collections.IEnumerator LogicalChildren
		{
			get { return new System.Collections.ArrayList{child}.GetEnumerator(); }
		}

		/// <summary>
		/// Always one child, and GetVisualChild returns it whatever the index.
		/// </summary>
		protected override int VisualChildrenCount { get { return 1; } }

		private void UpdateLocation()
		{
			AdornerLayer parent = Parent as AdornerLayer;
			// Asks the adorner layer to re-query GetDesiredTransform so the new offsets are
			// applied; this does nothing before the adorner is in a layer.
			if (parent != null)
				parent.Update(AdornedElement);
		}
	}
}
