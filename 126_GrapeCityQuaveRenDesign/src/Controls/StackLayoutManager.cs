namespace GrapeCity.QuaveRen.Design.Controls
{
	using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Windows.Forms.Layout;

	/// <summary>
	/// Lays out children on the contrainer acording to the direction vertical or horizontal
	/// When vertical scrolling is needed all children have width minus vertical scroll bar width</summary>
	[CLSCompliant(true)]
	internal sealed class StackLayoutManager : Component
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StackLayoutManager"/> class</summary>
		/// <param name="layoutContainer">The control that contains children</param>
		public StackLayoutManager(ScrollableControl layoutContainer, IServiceProvider serviceProvider)
		{
			// The service provider is passed on as is; only the container is checked for null.
			ControlRendering = new ControlRendering(serviceProvider, null);
			LayoutContainer = layoutContainer ?? throw new ArgumentNullException("layoutContainer");
			Direction = StackLayoutDirection.Vertical;
			AttachEvents();
		}

		/// <summary>
		/// When overridden in a derived class, releases the unmanaged resources used by the object and optionally releases the managed resources</summary>
		/// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Unhooks the Layout handler so the container no longer calls into a disposed
				// manager.
				DetachEvents();
			}

			base.Dispose(disposing);
		}

		private void AttachEvents()
		{
			if (LayoutContainer != null)
			{
				LayoutContainer.Layout += OnLayoutContainer_LayoutHandler;
			}
		}

		private void DetachEvents()
		{
			if (LayoutContainer != null)
			{
				LayoutContainer.Layout -= OnLayoutContainer_LayoutHandler;
			}
		}

		/// <summary>
		/// Gets the layout container</summary>
		public ScrollableControl LayoutContainer { get; }

		/// <summary>
		/// Gets or sets the layout direction of the layout container</summary>
		public StackLayoutDirection Direction { get; set; }

		/// <summary>
		/// Gets the control rendering interface</summary>
		public IControlRendering ControlRendering { get; }

		/// <summary>
		/// The layout function for the container</summary>
		private void OnLayoutContainer_LayoutHandler(object sender, LayoutEventArgs e)
		{
			// Layout is resumed with performLayout true on exit, including the early return for
			// non-vertical directions.
			using (new SuspendLayoutTransaction(LayoutContainer, true))
			{
				var containerClientRectangle = LayoutContainer.ClientRectangle;
				var width = containerClientRectangle.Width;

				// Only vertical stacking is laid out; any other direction leaves children where
				// they are.
				if (Direction != StackLayoutDirection.Vertical)
				{
					return;
				}

				// Starting above zero by the scroll offset keeps children in place while the
				// container is scrolled.
				var top = -LayoutContainer.VerticalScroll.Value;

				// Null for the first child, so GetGap gives it no gap above.
				Control previousChild = null;

				foreach (Control child in LayoutContainer.Controls)
				{
					using (new SuspendLayoutTransaction(child, true))
					{
						var desiredChildSize = GetDesiredSize(child);
						var gap = LayoutUtils.GetGap(ControlRendering, previousChild, child);
						top = top + gap;

						var indention = LayoutUtils.GetIndention(ControlRendering, child);
						// Each child is stretched to the client width less its indent, e.g. width
						// 300 and indent 24 give 276.
						child.SetBounds(indention, top, width - indention, desiredChildSize.Height);

						if (child is TableLayoutContainer tableLayoutContainer)
						{
							// Docking is turned off after positioning so the docked layout does
							// not override the bounds just set.
							tableLayoutContainer.Dock = DockStyle.None;
						}
					}

					// Height is re-read after the child resumes layout, since that pass may have
					// changed its desired height.
					top += GetHeight(child);
					previousChild = child;
				}
			}
		}

		private int GetHeight(Control child)
		{
			if (child is ILayoutElement layoutElement)
			{
				// The desired height is asked again against the current container size and applied
				// only if it differs, which avoids a needless bounds change.
				var desiredSize = layoutElement.GetDesiredSize(LayoutContainer.Size);
				if (desiredSize.Height != child.Height)
				{
					child.SetBounds(child.Left, child.Top, child.Width, desiredSize.Height, BoundsSpecified.Height);
				}
			}

			return child.Height;
		}

		private Size GetDesiredSize(Control child)
		{
			if (child is ILayoutElement layoutElement)
			{
				return layoutElement.GetDesiredSize(LayoutContainer.Size);
			}

			// Without a desired-size contract, a child with children is sized to the bottom of its
			// last child plus that child's bottom margin; this assumes the last child in the
			// collection is the lowest one.
			if (child.Controls.Count > 0)
			{
				var lastChild = child.Controls[child.Controls.Count - 1];
				return new Size(child.Width, lastChild.Top + lastChild.Height + lastChild.Margin.Bottom);
			}
			else
			{
				return child.Size;
			}
		}
	}
}
