/*
 * Provides two custom WinForms layout engines and the panels that use them. One engine places
 * visible children side by side in equal-width slots, and the other stacks them from top to
 * bottom. Each panel docks to the top with no padding and returns its engine's shared singleton
 * from LayoutEngine. Each panel also reports a preferred size measured from its visible children,
 * so a parent can size it before the engine places those children inside its DisplayRectangle.
 * Both engines return false from Layout, so the parent is not asked to lay out again.
 */
#region

using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using GrapeCity.QuaveRen.Dashboard.Design.SmartPanels;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
#endregion

namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels
{
	internal sealed class HorizontalFlowLayoutEngine : LayoutEngine
	{
		public static readonly HorizontalFlowLayoutEngine Instance = new HorizontalFlowLayoutEngine();

		private HorizontalFlowLayoutEngine()
		{
		}

		public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
		{
			Control parentControl = (Control)container;

			var dislayClientRectangle = parentControl.DisplayRectangle;
			Point offset = dislayClientRectangle.Location;

			var visibleControls = parentControl.Controls.Cast<Control>().Where(control => control.Visible);
			if (!visibleControls.Any())
				return false;

			// Integer division: an area 300 pixels wide with three visible controls gives 100 per
			// slot, and any leftover pixels stay unused on the right. The lazy query is re-run by
			// each of Any, Count, Sum and foreach.
			var avgControlWidth = dislayClientRectangle.Width / visibleControls.Count();
			// Estimated total width, counting a fixed slot for each non-AutoSize control and the
			// preferred width plus margins for each AutoSize one. It decides below whether
			// AutoSize controls may grow past their slot.
			var contentWidth = visibleControls.Sum(control =>
			{

				var mWidth = avgControlWidth;
				if (control.AutoSize)
				{
					var size = control.GetPreferredSize(dislayClientRectangle.Size);
					mWidth = size.Width + control.Margin.Horizontal;
				}
				return mWidth;
			});
			foreach (var control in visibleControls)
			{
				offset.Offset(control.Margin.Left, control.Margin.Top);
				var width = avgControlWidth -
								control.Margin.Horizontal;
				var height = dislayClientRectangle.Size.Height -
							 control.Margin.Vertical;
				var proposedWidth = width;
				// When everything fits (contentWidth is below the area width), an AutoSize control
				// is measured against the full width and may end up wider than its slot. Otherwise
				// it is capped at the slot width minus margins, for example 100 - 6 = 94.
				if (control.AutoSize && contentWidth < dislayClientRectangle.Size.Width)
					proposedWidth = dislayClientRectangle.Size.Width;
				var sz = control.GetPreferredSize(new Size(proposedWidth, height));
				if (control.AutoSize)
					width = Math.Min(sz.Width, proposedWidth);
				var clientSize = new Size(width, Math.Min(sz.Height, height));
				control.SetBounds(offset.X, offset.Y,
								  clientSize.Width, clientSize.Height);
				// Advances by the control's actual Width after SetBounds plus its right margin. Y
				// goes back to the top because each control's top margin is added afresh.
				offset.X += control.Width + control.Margin.Right;
				offset.Y = dislayClientRectangle.Y;
			}
			return false;
		}
	}

	internal class HorizontalPanel : PanelEx
	{
		public HorizontalPanel()
		{
			Padding = Padding.Empty;
			Dock = System.Windows.Forms.DockStyle.Top;
		}

		public override LayoutEngine LayoutEngine
		{
			get { return HorizontalFlowLayoutEngine.Instance; }
		}

		/// <summary>
		/// Width is taken unchanged from the proposal. Height is the tallest visible child, using
		/// the larger of its preferred and current height, plus its vertical margins. With no
		/// visible children the height is 0.
		/// </summary>
		public override Size GetPreferredSize(Size proposedSize)
		{
			var width = proposedSize.Width;
			var height = 0;
			foreach (Control control in Controls)
			{
				if (control.Visible)
				{
					var controlSize = control.GetPreferredSize(proposedSize);
					controlSize.Height = Math.Max(controlSize.Height, control.Height);
					height = Math.Max(height, controlSize.Height + control.Margin.Vertical);
				}
			}
			return new Size(width, height);
		}
	}
}

namespace GrapeCity.QuaveRen.Dashboard.Design.SmartPanels
{
	#region Vertical Layouts.

	internal sealed class VerticalFlowLayoutEngine : LayoutEngine
	{
		public static readonly VerticalFlowLayoutEngine Instance = new VerticalFlowLayoutEngine();

		private VerticalFlowLayoutEngine()
		{
		}

		public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
		{
			Control parentControl = (Control)container;
			var dislayClientRectangle = parentControl.DisplayRectangle;
			Point offset = dislayClientRectangle.Location;
			foreach (Control control in parentControl.Controls)
			{
				if (control.Visible)
				{
					var controlSize = control.Size;
					var width = dislayClientRectangle.Size.Width - control.Margin.Horizontal;
					// The height left below the current offset; it stays at zero once earlier
					// controls fill the area.
					var height = Math.Max(0, dislayClientRectangle.Size.Height - control.Margin.Vertical - offset.Y);
					offset.Offset(control.Margin.Left, control.Margin.Top);
					var parentSize = new Size(width, height);
					// Controls that implement ILayoutElement are measured with GetDesiredSize, and
					// others with GetPreferredSize, against the full width less margins and the
					// remaining height.
					var childDesiredSize = (control as ILayoutElement) != null ? ((ILayoutElement)control).GetDesiredSize(parentSize) : control.GetPreferredSize(parentSize);
					if (control.Dock == DockStyle.Top)
					{
						// Top-docked controls span the full width. Unless AutoSize, they are
						// clipped to the remaining height, while AutoSize ones take their full
						// desired height even past the bottom.
						var prefHeight = control.AutoSize ? childDesiredSize.Height : Math.Min(childDesiredSize.Height, height);
						controlSize = new Size(width, prefHeight);
					}
					else if (control.Dock == DockStyle.Fill)
					{
						controlSize = new Size(width, height);
					}
					else if (control.AutoSize)
					{
						// A non-docked control keeps its current size unless it is AutoSize.
						controlSize = new Size(childDesiredSize.Width, childDesiredSize.Height);
					}
					control.SetBounds(offset.X, offset.Y, controlSize.Width,
									  controlSize.Height);
					offset.X = dislayClientRectangle.X;
					// The next control starts below this one's actual height and bottom margin. X
					// returns to the left edge before the next control's left margin is added.
					offset.Y += control.Height + control.Margin.Bottom;
				}
			}
			return false;
		}
	}

	internal class VerticalPanel : PanelEx
	{
		public VerticalPanel()
		{
			Padding = Padding.Empty;
			Dock = System.Windows.Forms.DockStyle.Top;
		}

		public override LayoutEngine LayoutEngine
		{
			get { return VerticalFlowLayoutEngine.Instance; }
		}

		/// <summary>
		/// Width is the widest visible child plus its horizontal margins. Height is the sum of each
		/// visible child's height plus vertical margins; for example, children of 20 and 30 with
		/// 3-pixel top and bottom margins give 62.
		/// </summary>
		public override Size GetPreferredSize(Size proposedSize)
		{
			var width = 0;
			var height = 0;
			foreach (Control control in Controls)
			{
				if (control.Visible)
				{
					var clientSize = control.Size;
					if (control.AutoSize || control.Dock != DockStyle.None)
					{
						// The height is unbounded so that an AutoSize or docked child reports its
						// full desired height, measured the same way the engine measures it. Other
						// children count with their current Size.
						var sz = new Size(proposedSize.Width - control.Margin.Horizontal, Int32.MaxValue);
						clientSize = (control as ILayoutElement) != null
						? ((ILayoutElement)control).GetDesiredSize(sz)
						: control.GetPreferredSize(sz);
					}
					var cWidth = clientSize.Width + control.Margin.Horizontal;
					width = Math.Max(width, cWidth);
					var cHeight = clientSize.Height + control.Margin.Vertical;
					height += cHeight;
				}
			}
			return new Size(width, height);
		}
	}

	#endregion
}
