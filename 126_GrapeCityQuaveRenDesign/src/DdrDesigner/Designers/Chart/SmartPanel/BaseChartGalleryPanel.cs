/*
 * Abstract WinForms control that shows a gallery of chart-type panels inside a scrollable inner
 * panel, inset by one pixel so a border can be drawn around it. Subclasses add the panels in
 * CreateChartTypePanels, which runs during construction. The control keeps the selected chart type
 * and subtype, raises an event when either is set, and pushes the selection to every child panel.
 * On layout, resize or bounds change it stacks the children vertically at full width, and it
 * shrinks itself to their total height when they need less room.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal abstract class BaseChartGalleryPanel : Control
	{
		#region Static Fields

		/// <summary>
		/// Static, so every new instance replaces the renderer that all instances read through
		/// ControlRendering.
		/// </summary>
		private static ControlRendering _controlRendering;

		#endregion

		#region Fields

		/// <summary>
		/// The inner panel is 2 pixels smaller than the control and offset by 1, leaving a
		/// one-pixel frame on each side for OnPaint's border.
		/// </summary>
		private const int hostPanelSizeAdjustment = 2;
		private const int hostPanelOffset = 1;
		protected Panel hostPanel;
		private ChartType _chartType = ChartType.Bar;
		private ChartSubtype _chartSubtype = ChartSubtype.Normal;
		private EventHandler EventHandlerChartTypeChanged;
		private EventHandler EventHandlerChartSubtypeChanged;

		#endregion

		protected abstract void CreateChartTypePanels();

		internal BaseChartGalleryPanel(IServiceProvider serviceProvider)
		{
			// Must be assigned before InitializeComponent, which reads ControlRendering.Colors.
			_controlRendering = new ControlRendering(serviceProvider, null);
			InitializeComponent();
		}

		#region Event Handling

		/// <summary>
		/// CreateChartTypePanels is called from here, inside the base constructor, so a subclass
		/// constructor body has not yet run when it executes.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.hostPanel = new PanelEx();
			hostPanel.AutoScroll = true;
			hostPanel.BackColor = ControlRendering.Colors.Window;
			hostPanel.Size = new System.Drawing.Size(Width - hostPanelSizeAdjustment, Height - hostPanelSizeAdjustment);
			hostPanel.Location = new System.Drawing.Point(hostPanelOffset, hostPanelOffset);
			hostPanel.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
			BackColor = ControlRendering.Colors.Window;
			Controls.Add(hostPanel);

			CreateChartTypePanels();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public event EventHandler ChartTypeChanged
		{
			// Lock-free add: the combined delegate is stored only if the field still holds the
			// snapshot; otherwise the loop retries with the value another thread stored.
			add
			{
				var current = EventHandlerChartTypeChanged;
				var result = current;
				EventHandler expected;
				do
				{
					expected = result;

					var updated = (EventHandler)Delegate.Combine(expected, value);

					result = Interlocked.CompareExchange(ref EventHandlerChartTypeChanged, updated, expected);

				} while ((object)result != expected);
			}
			remove
			{
				var current = EventHandlerChartTypeChanged;
				var result = current;
				EventHandler expected;

				do
				{
					expected = result;

					var updated = (EventHandler)Delegate.Remove(expected, value);

					result = Interlocked.CompareExchange(ref EventHandlerChartTypeChanged, updated, expected);

				} while ((object)result != expected);
			}
		}

		public event EventHandler ChartSubtypeChanged
		{
			add
			{
				var current = EventHandlerChartSubtypeChanged;
				var result = current;
				EventHandler expected;
				do
				{
					expected = result;

					var updated = (EventHandler)Delegate.Combine(expected, value);

					result = Interlocked.CompareExchange(ref EventHandlerChartSubtypeChanged, updated, expected);

				} while ((object)result != expected);
			}
			remove
			{
				var current = EventHandlerChartSubtypeChanged;
				var result = current;
				EventHandler expected;

				do
				{
					expected = result;

					var updated = (EventHandler)Delegate.Remove(expected, value);

					result = Interlocked.CompareExchange(ref EventHandlerChartSubtypeChanged, updated, expected);

				} while ((object)result != expected);
			}
		}

		#endregion
		internal ChartType ChartType
		{
			get
			{
				return _chartType;
			}
			set
			{
				// Events fire only on a real change, unlike the ChartSubtype setter, which fires
				// on every assignment.
				if (_chartType != value)
				{
					_chartType = value;
					OnChartTypeChanged();
				}
			}
		}

		internal int HostPanelHeight
		{
			get
			{
				// Every child of hostPanel must be a ChartTypePanel, because the foreach casts
				// each one.
				int totalHeight = 0;
				foreach (ChartTypePanel panel in hostPanel.Controls)
					totalHeight += panel.Height;
				return totalHeight + hostPanelSizeAdjustment;
			}
		}

		protected virtual void OnChartTypeChanged()
		{
			// Handlers run before the child panels are updated to the new selection.
			EventHandlerChartTypeChanged?.Invoke(this, EventArgs.Empty);
			foreach (ChartTypePanel p in hostPanel.Controls)
				p.UpdateSelectedItem(ChartType, ChartSubtype);
		}

		public ChartSubtype ChartSubtype
		{
			get
			{
				return _chartSubtype;
			}
			set
			{
				_chartSubtype = value;
				OnChartSubtypeChanged();
			}
		}

		private void OnChartSubtypeChanged()
		{
			EventHandlerChartSubtypeChanged?.Invoke(this, EventArgs.Empty);
			foreach (ChartTypePanel p in hostPanel.Controls)
				p.UpdateSelectedItem(ChartType, ChartSubtype);
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			this.LayoutSubPanels();
		}

		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			base.SetBoundsCore(x, y, width, height, specified);
			this.LayoutSubPanels();
		}

		private void LayoutSubPanels()
		{
			using (new SuspendLayoutTransaction(this, keepDirtyLayoutState: true))
			{
				// AutoScrollPosition.Y is zero or negative, so after scrolling 40 pixels down the
				// first child starts at y = -40.
				var scrollPosition = hostPanel.AutoScrollPosition;
				int y = scrollPosition.Y;

				foreach (Panel childControl in hostPanel.Controls)
				{
					// The height of 0 is ignored because Height is not in BoundsSpecified, so each
					// child keeps its own height. Subtracting the non-positive X widens the child
					// by the horizontal scroll offset.
					childControl.SetBounds(0, y, hostPanel.ClientSize.Width - hostPanel.AutoScrollPosition.X, 0,
						BoundsSpecified.X | BoundsSpecified.Y |
						BoundsSpecified.Width);

					// Each child starts at the previous child's bottom, with no gaps.
					y = childControl.Bottom;
				}
			}
			hostPanel.PerformLayout();
		}

		/// <summary>
		/// Height of one gallery section: its title bar plus the initial button height.
		/// </summary>
		internal static int ChartTypePanelHeight { get { return ControlRendering.ChartGalleryInfo.ListBoxInfo.ChartAreaTitleBarInfo.ChartAreaTitleBarHeight + ControlRendering.ChartGalleryInfo.ListBoxInfo.ChartTypeSectionInfo.ChartTypeButtonInfo.InitialHeight; } }

		internal static ControlRendering ControlRendering => _controlRendering;

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Shrinks to fit the content. For example, content of 150 pixels in a 200-pixel client
			// area sets Height to 150, which triggers this handler again.
			if (HostPanelHeight < ClientSize.Height)
				Height = HostPanelHeight;
			hostPanel.Size = new System.Drawing.Size(Size.Width - hostPanelSizeAdjustment, Size.Height - hostPanelSizeAdjustment);
			hostPanel.Location = new System.Drawing.Point(hostPanelOffset, hostPanelOffset);
			LayoutSubPanels();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Width and height are reduced by 1 because DrawRectangle covers one extra pixel,
			// which keeps the right and bottom edges visible.
			var drawingRectangle = new System.Drawing.Rectangle(0, 0, Bounds.Width - 1, Bounds.Height - 1);
			base.OnPaint(e);
			using (var borderPen = new Pen(ControlRendering.Colors.SelectedText))
				(e.Graphics).DrawRectangle(borderPen, drawingRectangle);
		}
	}
}
