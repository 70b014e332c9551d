/*
 * Edits a chart's series groupings. A toolbar-and-list group shows only the groupings that have no
 * static series, and a child smart panel below edits the selected one. Two collections are kept:
 * the full collection from the designer's SeriesGroupings shadow property, and a non-static
 * collection bound to the list. SetInitialValues rebuilds both after each add, delete or move.
 * Because list positions differ from full-collection positions, items are matched by name.
 * BeginUpdate/EndUpdate hold back selection notifications, so a batch of edits raises one
 * notification when it ends.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	using BorderStyle = System.Windows.Forms.BorderStyle;
	internal class ChartSeriesGroupingListPage : ChartGroupingPageBase, ILayoutElement, ISortableCollectionWithAddEditor
	{
		#region Fields (10) 

		private CollectionToolbar _collectionToolbar;
		private ListBoxEx _listGroupings;
		private Size _cachedSize = Size.Empty;
		private AssociatedControlGroup _controlGroup;
		private SmartPanelControl _childPanel;
		private bool _isInitialized;
		DesignSeriesGroupings _allGroupings;
		DesignSeriesGroupings _nonStaticGroupings;
		/// <summary>
		/// Nesting depth of BeginUpdate calls. While it is above zero, selection changes are only
		/// recorded in _isSelectedGroupingChangePending.
		/// </summary>
		private int _supressSelectedGroupingChanged;
		private bool _isSelectedGroupingChangePending;

		#endregion Fields 

		#region Constructors (1) 

		public ChartSeriesGroupingListPage(ChartDesigner chartDesigner)
			: base(chartDesigner, "SeriesGroups_Panel")
		{
			_supressSelectedGroupingChanged = 0;
			_isSelectedGroupingChangePending = false;
			// SetInitialValues runs before the list box exists, so its BindListBox call returns
			// early. The constructor binds again once the controls are built.
			SetInitialValues();
			InitializeComponent();
			BindListBox();
		}

		#endregion Constructors 

		#region Methods

		/// <summary>
		/// _isInitialized stays false until every control is created and added, which keeps
		/// DoLayout idle during construction. The child panel starts disabled, and binding enables
		/// it when a non-static grouping exists.
		/// </summary>
		private void InitializeComponent()
		{
			_isInitialized = false;

			_listGroupings = new ListBoxEx(ServiceProvider, null);
			_collectionToolbar = new CollectionToolbar(this, ServiceProvider);
			_childPanel = new SmartPanelControl(ServiceProvider);
			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();

				_listGroupings.BorderStyle = BorderStyle.None;
				_listGroupings.IntegralHeight = false;
				_listGroupings.TabIndex = 0;
				_listGroupings.SelectedIndexChanged += OnSelectedIndexChanged;

				_childPanel.WizardGroup = ChartSmartPanelBuilder.BuildSeriesGroupingChildSmartPanel(this, ChartDesigner);
				_childPanel.Style = SmartPanelStyle.DocumentView;
				_childPanel.Enabled = false;

				_controlGroup = new AssociatedControlGroup(_collectionToolbar, _listGroupings, ServiceProvider);
				_controlGroup.BorderStyle = BorderStyle.FixedSingle;

				Controls.Add(_controlGroup);
				Controls.Add(_childPanel);
			}

			_isInitialized = true;
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">If call from Dispose(), disposing = true; If call from Finalize(), disposing = false</param>
		protected override void Dispose(bool disposing)
		{
			if (_childPanel.WizardGroup != null)
				_childPanel.WizardGroup.Dispose();

			base.Dispose(disposing);
		}

		private void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			OnSelectedGroupingChanged();
		}

		/// <summary>
		/// The index found in the designer's collection is used to index Chart.SeriesGroupings, so
		/// both collections must share the same order. Nothing is written when there is no
		/// selection or no non-static name match.
		/// </summary>
		public void UpdateChart(Grouping grouping)
		{
			var selGrouping = (DesignSeriesGrouping)_listGroupings.SelectedItem; // Item selected in non-static list
			int index = selGrouping == null ? -1 : GetIndexOfGroupingByName(selGrouping.Name);
			if (index < 0)
				return;
			Chart.SeriesGroupings[index].DynamicSeries.Grouping = grouping;
		}

		#region ISortableCollectionEditor Members

		public void SetInitialValues()
		{
			// The second collection, created with true, is the one the list binds to.
			_allGroupings = ChartDesigner.ShadowProperties["SeriesGroupings"].GetValue(ChartDesigner) as DesignSeriesGroupings;
			_nonStaticGroupings = new DesignSeriesGroupings(ChartDesigner, true);
			BindListBox();
		}

		/// <summary>
		/// Counts all groupings with this name, static or not, so the selected grouping's own name
		/// still passes. Example: with names A, B, A, the result is false for A and true for B.
		/// </summary>
		public bool CheckForUniqueGroupingName(string name)
		{
			int countOfGroupingsWithoutStaticMembers = 0;
			foreach (DesignSeriesGrouping series in _allGroupings)
				if (series.Name == name)
					countOfGroupingsWithoutStaticMembers++;

			if (countOfGroupingsWithoutStaticMembers > 1)
				return false;
			else
				return true;
		}

		public void RefreshGroupingName()
		{
			_allGroupings.NotifyListItemChanged(SeriesGrouping);
		}

		public DesignSeriesGrouping SeriesGrouping
		{
			// Maps the list selection to the full collection. It returns null when either
			// collection is empty or the index is beyond the non-static count. With no selection,
			// it falls back to the first grouping that has no static series.
			get
			{
				int selectedIndex = _listGroupings.SelectedIndex; // Item selection index in non-static list
				if (_nonStaticGroupings == null || _nonStaticGroupings.Count == 0 // No item to select
					|| SeriesGroupings == null || SeriesGroupings.Count == 0
					|| selectedIndex >= _nonStaticGroupings.Count)
					return null;

				if (selectedIndex == -1 // No item is selected in non-static list
					&& SeriesGroupings.Count > 0) // Groupings collection contains static items. ListBox contains only non-static.
				{ // Dialog opened for the first time - need to select first non-static item
					foreach (DesignSeriesGrouping item in SeriesGroupings)
					{
						if (item.StaticSeries == null || item.StaticSeries.Count == 0) // non-static item found
							return item;
					}
				}
				if (selectedIndex == -1) // No item selected
					return null;

				var groupingName = (DesignSeriesGrouping)_listGroupings.SelectedItem; // Name of item selected in non-static list
				if (groupingName == null) // No item selected
					return null;

				var index = GetIndexOfGroupingByName(groupingName.Name);
				if (index < 0)
					return null;
				return SeriesGroupings[index]; // Get item from list of all items
			}
		}

		private void BeginUpdate()
		{
			_supressSelectedGroupingChanged++;
		}

		/// <summary>
		/// Only the outermost EndUpdate, which brings the count back to zero, raises a change that
		/// was held back.
		/// </summary>
		private void EndUpdate()
		{
			_supressSelectedGroupingChanged--;
			if (_supressSelectedGroupingChanged == 0)
				if (_isSelectedGroupingChangePending)
					OnSelectedGroupingChanged();
		}

		/// <summary>
		/// The child panel's enabled state is updated even while notifications are suspended.
		/// ItemChanged and the base notification wait until the batch ends.
		/// </summary>
		protected override void OnSelectedGroupingChanged()
		{
			SetChildPanelEnabledState();

			if (_supressSelectedGroupingChanged > 0)
			{
				_isSelectedGroupingChangePending = true;
				return;
			}

			OnItemChanged();
			base.OnSelectedGroupingChanged();
			_isSelectedGroupingChangePending = false;
		}

		private void BindListBox()
		{
			if (_listGroupings == null)
				return;

			// DataSource is cleared first so that the list rebinds to the newly built non-static
			// collection.
			_listGroupings.DataSource = null;
			_listGroupings.DisplayMember = "Name";
			_listGroupings.ValueMember = "Name";
			_listGroupings.DataSource = _nonStaticGroupings; // show only groupings with non static members
			_listGroupings.BindingContextChanged += _listGroupings_BindingContextChanged;

			SetChildPanelEnabledState();
		}

		private void _listGroupings_BindingContextChanged(object sender, EventArgs e)
		{
			if (_listGroupings != null && _listGroupings.Items != null
				&& _listGroupings.Items.Count > 0)
				_listGroupings.SelectedIndex = 0;
		}

		private void SetChildPanelEnabledState()
		{
			_childPanel.Enabled = _nonStaticGroupings.Count > 0;
		}

		#endregion

		/// <summary>
		/// Return whether or not the delete action is enabled
		/// </summary>
		public bool CanDelete
		{
			get { return _listGroupings.SelectedIndex >= 0; }
		}

		/// <summary>
		/// Return list of items in the collection.
		/// </summary>
		public System.Collections.ICollection GetEntries()
		{
			return SeriesGroupings;
		}

		#region ISortableCollectionEditor Members

		public event EventHandler ItemChanged;
		private void OnItemChanged()
		{
			var handler = ItemChanged;
			handler?.Invoke(this, EventArgs.Empty);
		}

		#endregion

		#region ISortableCollectionEditor Members


		public bool CanMoveDown
		{
			get
			{
				return _listGroupings.SelectedIndex < _listGroupings.Items.Count - 1;
			}
		}

		/// <summary>
		/// Moves the selected grouping one place in the full collection, so it can step past a
		/// static grouping without changing the list order.
		/// </summary>
		public void MoveUp()
		{
			if (!CanMoveUp)
				return;

			BeginUpdate();

			_listGroupings.BeginUpdate();
			try
			{
				DesignSeriesGrouping grouping = (DesignSeriesGrouping)_listGroupings.SelectedItem; // Item selected in non-static list
				int index = GetIndexOfGroupingByName(grouping.Name); // Same item, but from all list (with static)
				// Returning here still runs the finally block, which restores both update
				// counters.
				if (index < 0)
					return;

				// The first argument is read before the assignment runs. Move therefore receives
				// (old, old - 1), and index ends at the new position. Example: 3 moves to 2.
				SeriesGroupings.Move(index, index = index - 1);
				// Rebuilding rebinds the list, so the selection is set again explicitly
				// afterwards.
				SetInitialValues();
				// Converts the full-collection position to a list position by counting the
				// non-static groupings that come before it.
				_listGroupings.SelectedIndex = GetListIndexOfGrouping(index);

				// Held back by BeginUpdate, this change fires once from EndUpdate in the finally
				// block.
				OnSelectedGroupingChanged();
			}
			finally
			{
				_listGroupings.EndUpdate();
				EndUpdate();
			}
		}

		public void MoveDown()
		{
			if (!CanMoveDown)
				return;

			BeginUpdate();

			_listGroupings.BeginUpdate();
			try
			{
				DesignSeriesGrouping grouping = (DesignSeriesGrouping)_listGroupings.SelectedItem; // Item selected in non-static list
				int index = GetIndexOfGroupingByName(grouping.Name); // Same item, but from all list (with static)
				if (index < 0)
					return;

				SeriesGroupings.Move(index, index = index + 1);
				SetInitialValues();
				_listGroupings.SelectedIndex = GetListIndexOfGrouping(index);

				OnSelectedGroupingChanged();
			}
			finally
			{
				_listGroupings.EndUpdate();
				EndUpdate();
			}
		}

		/// <summary>
		/// Returns the full-collection index of the first grouping with that name that has no
		/// static series, or -1. Example: for [A static, B, A], looking up A gives 2.
		/// </summary>
		private int GetIndexOfGroupingByName(string name)
		{
			for (int i = 0; i < SeriesGroupings.Count; i++)
			{
				var series = SeriesGroupings[i];
				if (series.Name == name)
					if (series.StaticSeries == null || series.StaticSeries.Count == 0)
						return i;
			}
			return -1;
		}

		/// <summary>
		/// Counts the non-static groupings that come before the given index. Example: for [A
		/// static, B, C static, D], index 3 gives 1, which is D's list position.
		/// </summary>
		private int GetListIndexOfGrouping(int index)
		{
			int listIndex = 0;
			for (int i = 0; i < index; i++)
			{
				var series = SeriesGroupings[i];
				if (series.StaticSeries == null || series.StaticSeries.Count == 0)
					listIndex++;
			}
			return listIndex;
		}

		/// <summary>
		/// Handle an add event
		/// </summary>
		public void AddItem()
		{
			_childPanel.WizardGroup.CurrentStepIndex = 0;

			BeginUpdate();
			_listGroupings.BeginUpdate();
			try
			{
				((IBindingList)SeriesGroupings).AddNew();
				// The new item is taken to be the last list entry.
				SetInitialValues();
				_listGroupings.SelectedIndex = _listGroupings.Items.Count - 1;
				OnSelectedGroupingChanged();
				// An empty name is replaced with one from GetNewSeriesGroupingName, which is
				// written to both the grouping and the list item.
				if (SeriesGrouping.Name.Length == 0)
					SeriesGrouping.Name = ((DesignSeriesGrouping)_listGroupings.SelectedItem).Name = ChartDesigner.GetNewSeriesGroupingName();
			}
			finally
			{
				_listGroupings.EndUpdate();
				EndUpdate();
			}
		}

		/// <summary>
		/// Handle a delete event
		/// </summary>
		public void Delete()
		{
			if (!CanDelete)
				return;

			int savedIndex = _listGroupings.SelectedIndex;

			BeginUpdate();

			_listGroupings.BeginUpdate();
			try
			{
				DesignSeriesGrouping grouping = (DesignSeriesGrouping)_listGroupings.SelectedItem; // Item selected in non-static list
				int index = GetIndexOfGroupingByName(grouping.Name); // Same item, but from all list (with static)
				if (index < 0)
					return;

				SeriesGroupings.RemoveAt(index);
				SetInitialValues();
				// Example: with 3 items, deleting the last (savedIndex 2) selects index 1, and
				// deleting the first selects the new item 0. An emptied list gets -1.
				if (_listGroupings.Items.Count > 0 && savedIndex >= _listGroupings.Items.Count)
					_listGroupings.SelectedIndex = _listGroupings.Items.Count - 1; // Select last
				else
					_listGroupings.SelectedIndex = _listGroupings.Items.Count == 0 ? -1 : savedIndex; // Select item at same position

				OnSelectedGroupingChanged();
			}
			finally
			{
				_listGroupings.EndUpdate();
				EndUpdate();
			}
		}

		public bool CanMoveUp
		{
			get
			{
				return _listGroupings.SelectedIndex > 0;
			}
		}

		public DesignSeriesGroupings SeriesGroupings
		{
			get { return _allGroupings; }
		}

		#endregion

		/// <summary>
		/// Custom layout implementation for this control
		/// </summary>
		/// <param name="levent">A LayoutEventArgs that contains event data.</param>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			if (_listGroupings == null) // not initialized yet
				return;
			_cachedSize = Size.Empty;

			DoLayout();
		}

		/// <summary>
		/// Places the child panel below the control group, indented, filling the remaining client
		/// area. The resulting size is cached until OnLayout clears it. Example: a group bottom of
		/// 100 and a gap of 4 put the panel's top at 110.
		/// </summary>
		private Size DoLayout()
		{
			if (_isInitialized && _cachedSize == Size.Empty)
			{
				using (new SuspendLayoutTransaction(this, true))
				{

					var gap = LayoutUtils.GetGap(ControlRendering, _controlGroup, _childPanel);

					int top = _controlGroup.Bottom + gap + 6;
					int indent = LayoutUtils.GetIndention(ControlRendering, _childPanel);

					_childPanel.SetBounds(indent, top, this.ClientSize.Width - indent, this.ClientSize.Height - top);

					top = _childPanel.Bottom;
					_cachedSize = new Size(this.ClientSize.Width, top);
				}
			}


			return _cachedSize;
		}

		#region ILayoutElement Members

		Size ILayoutElement.GetDesiredSize(Size availableSize)
		{
			return DoLayout();
		}

		#endregion

		#region Properties (1)

		public override Guid UserContext
		{
			get { return _childPanel.WizardGroup.CurrentStep.Page.UserContext; }
		}

		#endregion

	}
}
