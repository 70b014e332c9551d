using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
	/// <summary>
	/// Manages the layout of child controls in a stack manner.  Only the vertical
	/// direction is laid out.
	/// </summary>
	internal sealed class StackLayoutManager : Component
	{
		private readonly Control _layoutContainer;
		private StackLayoutDirection _direction;
		private readonly IControlRendering _controlRendering;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="layoutContainer">
		/// The container control whose child controls will be 
		/// layed out in a stack.
		/// </param>
		/// <param name="serviceProvider">The service provider used for control rendering.</param>
		public StackLayoutManager(Control layoutContainer, IServiceProvider serviceProvider)
		{
			if (layoutContainer == null) throw new ArgumentNullException(nameof(layoutContainer));

			// The rendering here is built without a theme manager.
			_controlRendering = new ControlRendering(serviceProvider, null);
			_layoutContainer = layoutContainer;
			_direction = StackLayoutDirection.Vertical;
			// The Layout handler is attached for the manager's lifetime. Dispose detaches it so
			// the container stops calling into a disposed manager.
			AttachEvents();
		}

		/// <summary>
		/// Releases all resources used by this <see cref="StackLayoutManager"/>
		/// </summary>
		/// <param name="disposing">
		/// True if being disposed through the IDispose interface, false if being called
		/// by finalize.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				DetachEvents();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Attaches to events.
		/// </summary>
		private void AttachEvents()
		{
			if (LayoutContainer != null)
			{
				LayoutContainer.Layout += OnLayoutContainer_LayoutHandler;
			}
		}

		/// <summary>
		/// Detatches events.
		/// </summary>
		private void DetachEvents()
		{
			if (LayoutContainer != null)
			{
				LayoutContainer.Layout -= OnLayoutContainer_LayoutHandler;
			}
		}

		/// <summary>
		/// Gets the container control whose child controls will be layed out in a stack.
		/// </summary>
		public Control LayoutContainer => _layoutContainer;

		/// <summary>
		/// Gets/sets the stack layout direction.
		/// </summary>
		public StackLayoutDirection Direction { get => _direction;
			set => _direction = value;
		}

		/// <summary>
		/// Gets the IControlRendering instance.
		/// </summary>
		public IControlRendering ControlRendering => _controlRendering;

		/// <summary>
		/// Handler for the <see cref="Control.Layout"/> event of the container control.
		/// </summary>
		private void OnLayoutContainer_LayoutHandler(object sender, LayoutEventArgs e)
		{
			// suspend layout to avoid nested resume layouts while performing the manual layout 
			// otherwise we'll get a 'X' layouts pending, waiting for 'X' resume layouts'
			// (when the suspend layout count reaches 0, the container control will call PerformLayout()
			using (new SuspendLayoutTransaction(LayoutContainer, true))
			{
				// A direction other than Vertical returns inside the using, so children are left
				// untouched but the container's layout is still resumed.
				var containerWidth = LayoutContainer.ClientRectangle.Width;
				if (Direction != StackLayoutDirection.Vertical) return;
				var currentY = 0;
				var children = LayoutContainer.Controls;
				Control previousChildControl = null;

				// layout children & collect total height
				foreach (Control childControl in children)
				{
					// layout the child
					using (new SuspendLayoutTransaction(childControl, true))
					{
						// The child is suspended while its bounds change and resumed with a layout
						// pass, so it arranges its own children once against the final size.
						var desiredSize = GetDesiredSize(childControl);
						var gap = LayoutUtils.GetGap(ControlRendering, previousChildControl, childControl);
						currentY += gap;
						var indent = LayoutUtils.GetIndention(ControlRendering, childControl);
						// The child starts at its indent and fills the remaining width, e.g. width
						// 300 with indent 24 gives x 24 and width 276.
						childControl.SetBounds(indent, currentY, containerWidth - indent, desiredSize.Height);
					}

					// The height is read after the child's layout has resumed, because that pass
					// can change it.
					currentY += GetHeight(childControl);
					previousChildControl = childControl;
				}
			}
		}
		// make sure any autosizing on the child control's height is take into account (for example labels)
		private int GetHeight(Control child)
		{
			if (child is ILayoutElement)
			{
				// If the child's own layout changed its height, the desired height is reapplied.
				// Only Height is specified, so position and width stay as set.
				var size = ((ILayoutElement)child).GetDesiredSize(LayoutContainer.Size);
				if (size.Height != child.Height)
				{
					child.SetBounds(child.Left, child.Top, child.Width, size.Height, BoundsSpecified.Height);
				}
			}

			return child.Height;
		}

		private Size GetDesiredSize(Control child)
		{
			if (child is ILayoutElement)
			{
				return ((ILayoutElement)child).GetDesiredSize(LayoutContainer.Size);
			}

			// Height runs to the bottom edge of the last child in collection order, which need not
			// be the lowest child.
			if (child.Controls.Count > 0)
			{
				return new Size(child.Width,
					child.Controls[child.Controls.Count - 1].Top + child.Controls[child.Controls.Count - 1].Height);
			}

			return child.Size;
		}
	}
}
