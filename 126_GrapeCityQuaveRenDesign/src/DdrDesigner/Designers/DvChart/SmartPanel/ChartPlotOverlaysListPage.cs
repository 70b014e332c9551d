/*
 * Shows the overlays of the chart designer's selected plot in a list with a toolbar for adding and
 * deleting entries, plus a child smart panel for editing the selected overlay. The list box is
 * bound directly to the plot's overlay collection. Selection changes, adds, deletes and visibility
 * changes all go through OnSelectedOverlayChanged, which raises SelectedOverlayChanged and then
 * ItemChanged. The child panel is enabled only while overlays exist. Layout places the child panel
 * below the list group and caches the resulting size until the next layout pass.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
	internal class ChartPlotOverlaysListPage : ChartPageBase, INonSortableCollectionWithAddEditor
	{
		private OverlayCollection _overlays;
		private ListBoxEx _overlaysList;
		private CollectionToolbar _overlaysCollectionToolbar;
		private AssociatedControlGroup _overlaysControlGroup;
		private SmartPanelControl _childPanel;
		private Size _cachedSize = Size.Empty;

		public ChartPlotOverlaysListPage(DvChartDesigner chartDesigner) : base(chartDesigner, false, "PlotOverlays_Panel")
		{
			// The overlay collection must be captured before InitializeComponent, which binds the
			// list to it and builds the child panel.
			_overlays = ChartDesigner.SelectedPlot.Config.Overlays;
			InitializeComponent();

			// InitializeComponent disables the child panel, so it is re-enabled here when the plot
			// already has overlays.
			if (_overlays.Count > 0)
			{
				_childPanel.Enabled = true;
			}
			VisibleChanged += OnVisibleChanged;
		}

		private void OnVisibleChanged(object sender, EventArgs e)
		{
			// On each visibility change the first overlay is reselected and listeners are
			// notified, so the child panel shows the first entry.
			if (_overlaysList.Items.Count > 0)
			{
				_overlaysList.SelectedIndex = 0;
				OnSelectedOverlayChanged();
			}
		}

		private void InitializeComponent()
		{
			_childPanel = new SmartPanelControl(ServiceProvider);
			_overlaysList = new ListBoxEx(ServiceProvider, null)
			{
				IntegralHeight = false,
				TabIndex = 0,
				BorderStyle = System.Windows.Forms.BorderStyle.None,
			};
			_overlaysList.SelectedIndexChanged += OnSelectedOverlayIndexChanged;
			_overlaysList.DataSource = _overlays;
			_overlaysCollectionToolbar = new CollectionToolbar(this, ServiceProvider);
			_overlaysControlGroup = new AssociatedControlGroup(_overlaysCollectionToolbar, _overlaysList, ServiceProvider)
			{
				BorderStyle = BorderStyle.FixedSingle,
				Dock = DockStyle.Top
			};
			_childPanel.WizardGroup = DvChartSmartPanelBuilder.BuildOverlayChildSmartPanel(this, ChartDesigner);
			_childPanel.Style = SmartPanelStyle.DocumentView;
			_childPanel.Enabled = false;
			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();
				Controls.Add(_overlaysControlGroup);
				Controls.Add(_childPanel);
			}
		}

		public event EventHandler SelectedOverlayChanged;

		private void OnSelectedOverlayIndexChanged(object sender, EventArgs args)
		{
			OnSelectedOverlayChanged();
		}

		private void OnSelectedOverlayChanged()
		{
			SelectedOverlayChanged?.Invoke(this, EventArgs.Empty);
			OnItemChanged();
		}

		private EventHandler _itemChanged;

		private void OnItemChanged()
		{
			_itemChanged?.Invoke(this, EventArgs.Empty);
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			if (_overlaysList == null) // It may happen before initialization.
				return;
			// Clearing the cache makes DoLayout recompute the bounds instead of returning the old
			// size.
			_cachedSize = Size.Empty;
			DoLayout();
		}

		private Size DoLayout()
		{
			if (_cachedSize == Size.Empty)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					int gap = LayoutUtils.GetGap(ControlRendering, _overlaysControlGroup, _childPanel);
					// For example, a list group bottom of 100 and a gap of 4 put the child panel's
					// top at 110. The panel then fills the remaining width after the indent and
					// the remaining height.
					int y = _overlaysControlGroup.Bottom + gap + 6;
					int indention = LayoutUtils.GetIndention(ControlRendering, _childPanel);
					_childPanel.SetBounds(
						indention,
						y,
						ClientSize.Width - indention,
						ClientSize.Height - y);
					y = _childPanel.Bottom;
					_cachedSize = new Size(ClientSize.Width, y);
				}
			}
			return _cachedSize;
		}

		public OverlayDesigner SelectedOverlay
		{
			get
			{
				int i = _overlaysList.SelectedIndex;
				if (_overlays == null || _overlays.Count == 0)
					return null;
				if (i > _overlays.Count)
					return null;
				// With no selection but overlays present, the first overlay is reported.
				if (i == -1)
				{
					if (_overlays.Count > 0)
						return _overlays[0];
				}
				return _overlays[i];
			}
		}

		public override Guid UserContext => WindowContexts.DvChartPlotOverlayListContext;

		public void AddItem()
		{
			_overlaysList.BeginUpdate();
			try
			{
				OverlayDesigner overlay = _overlays.AddWithNotify();
				// The new overlay is expected at the end of the bound list, so selecting the last
				// item selects it.
				_overlaysList.SelectedIndex = _overlaysList.Items.Count - 1;
				OnSelectedOverlayChanged();
			}
			finally
			{
				_overlaysList.EndUpdate();
			}
			if (_overlaysList.Items.Count > 0)
			{
				_childPanel.Enabled = true;
			}
		}

		public void Delete()
		{
			if (!CanDelete)
				return;
			int index = _overlaysList.SelectedIndex;
			_overlaysList.BeginUpdate();
			try
			{
				OverlayDesigner overlay = _overlays[index];
				OverlayCollection overlays = _overlays;
				overlays.RemoveWithNotify(overlay);
				// If the removed item was last, selection moves to the new last item; for example,
				// deleting index 2 of 3 leaves 2 items and selects index 1. Otherwise the same
				// index now holds the following item, or the selection becomes -1 when the list is
				// empty.
				if (_overlaysList.Items.Count > 0 && index >= _overlaysList.Items.Count)
				{
					_overlaysList.SelectedIndex = _overlaysList.Items.Count - 1;
				}
				else
				{
					_overlaysList.SelectedIndex = _overlaysList.Items.Count == 0 ? -1 : index;
				}
				OnSelectedOverlayChanged();
			}
			finally
			{
				_overlaysList.EndUpdate();
			}
			if (_overlaysList.Items.Count == 0)
			{
				_childPanel.Enabled = false;
			}
		}

		/// <summary>
		/// Delete returns without changes when nothing is selected.
		/// </summary>
		public bool CanDelete => _overlaysList.SelectedIndex >= 0;

		public ICollection GetEntries()
		{
			return _overlays;
		}

		public event EventHandler ItemChanged
		{
			add => _itemChanged += value;
			remove => _itemChanged -= value;
		}

		protected override void Dispose(bool disposing)
		{
			// Clearing subscribers and the list handler detaches this page from its events before
			// the base disposal runs.
			SelectedOverlayChanged = null;
			_overlaysList.SelectedIndexChanged -= OnSelectedOverlayIndexChanged;
			base.Dispose(disposing);
		}
	}
}
