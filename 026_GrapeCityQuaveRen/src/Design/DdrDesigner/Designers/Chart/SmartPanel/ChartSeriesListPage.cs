/*
 * Lists the chart's data series in a list box, with a collection toolbar above it and a child
 * smart panel below it for editing the selected series. The list is bound to a DesignChartData
 * collection, read from the designer's "ChartData" shadow property or passed in later through
 * SetSeries. Add, delete and move edit that collection and then reselect the affected row. A
 * nesting counter holds back selection notifications until the outermost EndUpdate, so one
 * operation raises ItemChanged and SelectedChartSeriesChanged once. Layout places the child panel
 * below the toolbar group and caches the resulting size until the next layout pass.
 */
#pragma warning disable 1591
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;


namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	///<summary>
	///This is the control for managing ChartSeriesListPage.
	///</summary>
	internal sealed class ChartSeriesListPage : ChartPageBase, ILayoutElement, ISortableCollectionWithAddEditor
	{
		#region member variables
		CollectionToolbar _collectionToolbar;
		ListBoxEx lstChartSeries;
		AssociatedControlGroup _controlGroup;
		System.ComponentModel.IContainer components;
		Design.DdrDesigner.Services.UI.DesignerActionUI.SmartPanelControl childPanel;
		private bool _isInitialized;
		private DesignChartData _chartSeries;
		/// <summary>
		/// Depth of nested BeginUpdate calls; while it is above zero, selection notifications are
		/// deferred instead of raised.
		/// </summary>
		private int _supressSelectedChartSeriesChanged;
		/// <summary>
		/// Set when a notification arrives while deferred; EndUpdate replays it once the depth
		/// returns to zero.
		/// </summary>
		private bool _isSelectedChartSeriesChangePending;
		/// <summary>
		/// Size.Empty marks the layout as stale so DoLayout recomputes it.
		/// </summary>
		private Size _cachedSize = Size.Empty;
		#endregion
		#region constructor
		public ChartSeriesListPage(ChartDesigner chartDesigner)
			: base(chartDesigner, "SeriesValues_Panel")
		{
			_supressSelectedChartSeriesChanged = 0;
			_isSelectedChartSeriesChangePending = false;

			// If the shadow value is null or not a DesignChartData, the list stays unbound until
			// SetSeries is called.
			DesignChartData chartData = ChartDesigner.ShadowProperties["ChartData"].GetValue(chartDesigner) as DesignChartData;
			if (chartData != null)
			{
				// This runs before InitializeComponent, so the BindListBox inside SetSeries
				// returns early on a null list box; the call after InitializeComponent does the
				// actual binding.
				SetSeries(chartData);
			}
			InitializeComponent();

			BindListBox();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		#region code from designer

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			_isInitialized = false;
			using (new SuspendLayoutTransaction(this))
			{
				this.components = new System.ComponentModel.Container();
				this.lstChartSeries = new ListBoxEx(ServiceProvider, null);
				_collectionToolbar = new CollectionToolbar(this, ServiceProvider);
				this.childPanel = new Design.DdrDesigner.Services.UI.DesignerActionUI.SmartPanelControl(ServiceProvider);

				SuspendLayout();

				// lstChartSeries
				this.lstChartSeries.BorderStyle = System.Windows.Forms.BorderStyle.None;
				this.lstChartSeries.IntegralHeight = false;
				this.lstChartSeries.TabIndex = 0;
				this.lstChartSeries.SelectedIndexChanged += new System.EventHandler(this.lstChartSeries_SelectedIndexChanged);
				// childPanel
				this.childPanel.WizardGroup = ChartSmartPanelBuilder.BuildSeriesValuesChildSmartPanel(this, this.ChartDesigner);
				childPanel.Style = Design.DdrDesigner.Services.UI.DesignerActionUI.SmartPanelStyle.DocumentView;
				childPanel.Enabled = false;
				_controlGroup = new AssociatedControlGroup(_collectionToolbar, this.lstChartSeries, ServiceProvider);
				_controlGroup.BorderStyle = BorderStyle.FixedSingle;
				this.Controls.Add(_controlGroup);
				this.Controls.Add(this.childPanel);
				ResumeLayout(false);
				_isInitialized = true;
			}
		}
		#endregion
		#region properties and methods
		public void SetSeries(DesignChartData chartData)
		{
			_chartSeries = chartData;
			// Rebinding replaces the list's data source and resets the child panel's enabled
			// state.
			BindListBox();
		}

		public DesignChartSeries SelectedChartSeries
		{
			get
			{
				int index = lstChartSeries.SelectedIndex;

				// Returns null when there is no collection or it is empty. With no selection (-1),
				// it falls back to the first series, so an unselected list of three returns item
				// 0.
				if (ChartSeries == null ||
						ChartSeries.Count == 0 ||
						index > ChartSeries.Count)
				{
					return null;
				}
				else if (index == -1 && ChartSeries.Count > 0)
				{
					//return first item, if none has been selected yet
					return ChartSeries[0];
				}
				else
				{
					return ChartSeries[index];
				}
			}
		}

		public DesignStaticMember SelectedSeriesStaticMember
		{
			get
			{
				int index = lstChartSeries.SelectedIndex;
				//return first item, if none has been selected yet
				if (index == -1)
				{
					index = 0;
				}

				// The first grouping that has static series supplies the member at the list index,
				// so list row n maps to that grouping's static member n.
				DesignSeriesGroupings groupings = (DesignSeriesGroupings)ChartDesigner.ShadowProperties["SeriesGroupings"].GetValue(ChartDesigner.ReportItem);
				foreach (DesignSeriesGrouping grouping in groupings)
				{
					if (grouping.StaticSeries != null && grouping.StaticSeries.Count > 0)
					{
						return grouping.StaticSeries[index];
					}
				}
				return null;
			}
		}

		private void BeginUpdate()
		{
			_supressSelectedChartSeriesChanged++;
		}

		private void EndUpdate()
		{
			_supressSelectedChartSeriesChanged--;
			// Example: MoveUp raises the depth to 1, its notifications only set the pending flag,
			// and this EndUpdate drops the depth to 0 and fires a single notification.
			if (_supressSelectedChartSeriesChanged == 0 && _isSelectedChartSeriesChangePending)
			{
				OnSelectedChartSeriesChanged();
			}
		}

		#endregion

		#region events
		public event EventHandler SelectedChartSeriesChanged;
		private void OnSelectedChartSeriesChanged()
		{
			// Updated even while notifications are deferred, so the child panel follows the
			// selection at once.
			childPanel.Enabled = (lstChartSeries.SelectedIndex > -1);
			if (_supressSelectedChartSeriesChanged > 0)
			{
				_isSelectedChartSeriesChangePending = true;
				return;
			}

			OnItemChanged();
			if (SelectedChartSeriesChanged != null)
			{
				SelectedChartSeriesChanged(this, EventArgs.Empty);
			}
			// Cleared only after a real notification, so a deferred one is not lost.
			_isSelectedChartSeriesChangePending = false;
		}

		#region layout
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			// OnLayout can run before InitializeComponent has created the child controls.
			if (lstChartSeries == null)
			{
				return;
			}

			_cachedSize = Size.Empty;
			DoLayout();
		}

		Size DoLayout()
		{
			// Before initialization, or while a cached size exists, the cached value is returned
			// as is; before initialization that is Size.Empty.
			if (_isInitialized && _cachedSize == Size.Empty)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					int gap = LayoutUtils.GetGap(ControlRendering, _controlGroup, childPanel);

					int top = _controlGroup.Bottom + gap;
					top += 6; // the wizardGroup has a 6-pixel border on top.
					int indention = LayoutUtils.GetIndention(ControlRendering, childPanel);
					childPanel.SetBounds(
							indention,
							top,
							ClientSize.Width - indention,
							ClientSize.Height - top);

					top = childPanel.Bottom;

					// Example: the group's bottom is 80 and the gap is 4, so top is 90; in a
					// 300-high client the child panel ends at 300, giving a desired size of
					// (width, 300).
					_cachedSize = new Size(ClientSize.Width, top);
				}
			}
			return _cachedSize;
		}

		Size ILayoutElement.GetDesiredSize(Size availableSize)
		{
			// availableSize is ignored; the size always comes from the current ClientSize.
			return DoLayout();
		}


		#endregion

		protected override void OnIsActiveChanged()
		{
			base.OnIsActiveChanged();
			// set the wizardGroup.CurrentStep.IsActive
			// needed for correct wizard navigation when the dialog has not yet been opened 
			if (childPanel.WizardGroup.CurrentStep != null)
			{
				childPanel.WizardGroup.CurrentStep.IsActive = IsActive;
			}
		}


		private void lstChartSeries_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			OnSelectedChartSeriesChanged();
		}

		private void BindListBox()
		{
			if (lstChartSeries == null)
			{
				return;
			}
			// Each series is shown by its DesignLabel property.
			lstChartSeries.DisplayMember = "DesignLabel";
			lstChartSeries.DataSource = this.ChartSeries;
			SetChildPanelEnabledState();
		}

		private void SetChildPanelEnabledState()
		{
			// Enabled whenever the collection is non-empty; later selection changes set it from
			// whether a row is selected.
			childPanel.Enabled = (ChartSeries != null && ChartSeries.Count > 0);
		}
		#endregion
		#region ISortableCollectionEditor Members

		public bool CanDelete
		{
			get
			{
				return lstChartSeries.SelectedIndex >= 0;
			}
		}

		public ICollection GetEntries()
		{
			return ChartSeries;
		}

		public event EventHandler ItemChanged;

		private void OnItemChanged()
		{
			if (ItemChanged != null)
			{
				ItemChanged(this, EventArgs.Empty);
			}
		}

		public bool CanMoveDown
		{
			get
			{
				// With three rows, index 1 can move down but index 2 cannot.
				return lstChartSeries.SelectedIndex >= 0 && lstChartSeries.SelectedIndex < lstChartSeries.Items.Count - 1;
			}
		}

		public void MoveUp()
		{
			if (!CanMoveUp)
			{
				return;
			}
			int currentIndex = lstChartSeries.SelectedIndex;
			BeginUpdate();
			lstChartSeries.BeginUpdate();
			try
			{
				// The collection is moved first and the selection then follows it; for example,
				// the item at 2 moves to 1 and row 1 becomes selected.
				ChartSeries.Move(currentIndex, --currentIndex);
				this.lstChartSeries.SelectedIndex = this.lstChartSeries.SelectedIndex - 1;
				OnSelectedChartSeriesChanged();
			}
			finally
			{
				lstChartSeries.EndUpdate();
				EndUpdate();
			}
		}

		public void MoveDown()
		{
			if (!CanMoveDown)
			{
				return;
			}
			int currentIndex = lstChartSeries.SelectedIndex;
			BeginUpdate();
			lstChartSeries.BeginUpdate();
			try
			{
				ChartSeries.Move(currentIndex, ++currentIndex);
				this.lstChartSeries.SelectedIndex = this.lstChartSeries.SelectedIndex + 1;
				OnSelectedChartSeriesChanged();
			}
			finally
			{
				lstChartSeries.EndUpdate();
				EndUpdate();
			}
		}

		public void AddItem()
		{
			// Returns the wizard to its first step so a new series is edited from the start.
			childPanel.WizardGroup.CurrentStepIndex = 0;
			BeginUpdate();
			lstChartSeries.BeginUpdate();
			try
			{
				ChartSeries.AddNewChartSeries();
				// The new series is appended, so the last row is selected.
				lstChartSeries.SelectedIndex = lstChartSeries.Items.Count - 1;
				OnSelectedChartSeriesChanged();
			}
			finally
			{
				lstChartSeries.EndUpdate();
				EndUpdate();
			}
		}

		public void Delete()
		{
			if (!CanDelete)
			{
				return;
			}
			int currentIndex = lstChartSeries.SelectedIndex;
			BeginUpdate();
			lstChartSeries.BeginUpdate();
			try
			{
				ChartSeries.RemoveAt(currentIndex, true);
				// After removal, the selection stays at the same index where possible. Deleting
				// index 2 of three selects 1, deleting index 0 selects the next item at 0, and
				// deleting the only item leaves -1.
				if (lstChartSeries.Items.Count > 0 && currentIndex >= lstChartSeries.Items.Count)
				{
					lstChartSeries.SelectedIndex = lstChartSeries.Items.Count - 1;
				}
				else
				{
					lstChartSeries.SelectedIndex = (lstChartSeries.Items.Count == 0) ? -1 : currentIndex;
				}
				OnSelectedChartSeriesChanged();
			}
			finally
			{
				lstChartSeries.EndUpdate();
				EndUpdate();
			}
		}

		public bool CanMoveUp
		{
			get
			{
				// The first row (index 0) and an empty selection cannot move up.
				return lstChartSeries.SelectedIndex > 0;
			}
		}
		#endregion

		#region private members/properties

		private DesignChartData ChartSeries
		{
			get
			{
				return _chartSeries;
			}
		}
		#endregion

		public override Guid UserContext
		{
			get
			{
				// The help context follows the wizard's current step, so it changes as the user
				// moves between steps.
				return childPanel.WizardGroup.CurrentStep.Page.UserContext; // use the active page for the help context ID
			}
		}
	}
}
#pragma warning restore 1591
