/*
 * Shows the chart's series groupings in a list box with an add/delete/move toolbar, and edits the
 * selected grouping in a child smart panel. The list is bound to a separate list-side collection,
 * while edits go to the full collection read from the designer's "SeriesGroupings" shadow
 * property. A list entry is matched to the full collection by name among groupings with no static
 * series. Every add, delete and move runs between BeginUpdate and EndUpdate, so selection changes
 * raised while rebinding are deferred and handled once at the end. After each change to the full
 * collection, SetInitialValues must run so the list rebinds.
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

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartSeriesGroupingListPage : ChartGroupingPageBase, ILayoutElement, ISortableCollectionWithAddEditor
	{
		CollectionToolbar _collectionToolbar;
		ListBoxEx _listGroupings;
		AssociatedControlGroup _controlGroup;

		DesignSeriesGroupings _allGroupings;
		DesignSeriesGroupings _nonStaticGroupings;

		/// <summary>
		/// Nesting depth: BeginUpdate raises it and EndUpdate lowers it. While it is above zero,
		/// OnSelectedGroupingChanged only records a pending change.
		/// </summary>
		int _supressSelectedGroupingChanged = 0;
		bool _isSelectedGroupingChangePending = false;

		SmartPanelControl _childPanel;
		bool _isInitialized=false;

		public ChartSeriesGroupingListPage(ChartDesigner chartDesigner)
			: base(chartDesigner, "SeriesGroups_Panel")
		{
			_supressSelectedGroupingChanged = 0;
			_isSelectedGroupingChangePending = false;
			// SetInitialValues runs before the list box exists, so its BindListBox call does
			// nothing. It still has to run first, because InitializeComponent's callers and
			// SetChildPanelEnabledState need both collections; the explicit BindListBox afterwards
			// does the binding.
			SetInitialValues();
			InitializeComponent();
			BindListBox();
		}

		void InitializeComponent()
		{
			_isInitialized = false;
			_listGroupings =new ListBoxEx(ServiceProvider, null);
			_collectionToolbar=new CollectionToolbar((INonSortableCollectionEditor)this, ServiceProvider);
			_childPanel = new SmartPanelControl(ServiceProvider); 

			using (new SuspendLayoutTransaction(this))
			{

				Controls.Clear();

				// 
				// _listGroupings
				// 
				_listGroupings.BorderStyle = BorderStyle.None;
				_listGroupings.IntegralHeight = false;
				_listGroupings.TabIndex = 0;
				_listGroupings.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged);

				_childPanel.WizardGroup = ChartSmartPanelBuilder.BuildSeriesGroupingChildSmartPanel(this, ChartDesigner);
				_childPanel.Style = SmartPanelStyle.DocumentView;
				_childPanel.Enabled = false;

				//
				// _controlGroup
				//
				_controlGroup = new AssociatedControlGroup(_collectionToolbar, _listGroupings, ServiceProvider);
				_controlGroup.BorderStyle = BorderStyle.FixedSingle;

				Controls.Add(_controlGroup);
				Controls.Add(_childPanel);
			}
			
			_isInitialized = true;

		}

		protected override void Dispose(bool disposing)
		{
			// The wizard group built for the child panel is disposed here before base disposal.
			if(_childPanel.WizardGroup != null)
			{
				_childPanel.WizardGroup.Dispose();
			}
			base.Dispose(disposing);
		}

		void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			OnSelectedGroupingChanged();
		}

		public void UpdateChart(PageReportModel.Grouping grouping)
		{
			DesignSeriesGrouping selGrouping = (DesignSeriesGrouping)_listGroupings.SelectedItem;
			// The selected list item is looked up in the full collection by name. If nothing is
			// selected or no grouping matches, the chart is left unchanged.
			int index = selGrouping == null ? -1 : GetIndexOfGroupingByName(selGrouping.Name);
			if (index < 0)
				return;
			Chart.SeriesGroupings[index].DynamicSeries.Grouping = grouping;
		}

		public void SetInitialValues()
		{
			_allGroupings = ChartDesigner.ShadowProperties["SeriesGroupings"].GetValue(ChartDesigner) as DesignSeriesGroupings;
			_nonStaticGroupings = new DesignSeriesGroupings(ChartDesigner, true);
			BindListBox();
		}

		/// <summary>
		/// Returns false as soon as a second grouping with the name is seen, so a name that occurs
		/// once (such as the grouping being edited) counts as unique. For example, names A, B, A
		/// checked for A return false at the third item.
		/// </summary>
		public bool CheckForUniqueGroupingName(string name)
		{
			int nFound = 0;
			foreach (object item in _allGroupings)
			{
				if (((DesignSeriesGrouping)item).Name == name)
					nFound++;

				if (nFound > 1)
					return false;
			}

			return true;
		}

		public void RefreshGroupingName()
		{
			// Raises a list-item change for the current grouping so the bound list redisplays its
			// edited name.
			_allGroupings.NotifyListItemChanged(SeriesGrouping);
		}

		public DesignSeriesGrouping SeriesGrouping
		{
			get
			{
				int index = _listGroupings.SelectedIndex;
				if (_nonStaticGroupings == null || _nonStaticGroupings.Count == 0)
					return null;

				// A selected index beyond the list-side collection's count yields null.
				if (SeriesGroupings == null || SeriesGroupings.Count == 0 || index >= _nonStaticGroupings.Count)
					return null;

				//If only static groupings have been defined
				if (index == -1 && SeriesGroupings.Count > 0)
				{
					// With nothing selected, falls back to the first grouping in the full
					// collection that has no static series.
					foreach (DesignSeriesGrouping dataGrouping in SeriesGroupings)
					{
						if (dataGrouping.StaticSeries == null || dataGrouping.StaticSeries.Count == 0)
							return dataGrouping;
					}
				}

				if (index == -1)
					return null;

				DesignSeriesGrouping selGrouping = (DesignSeriesGrouping)_listGroupings.SelectedItem;
				if (selGrouping == null)
					return null;

				int index1 = GetIndexOfGroupingByName(selGrouping.Name);
				if (index1 < 0)
					return null;

				return SeriesGroupings[index1];
			}
		}


		public override void ValidatePage(CancelEventArgs e)
		{
			if (_childPanel.WizardGroup != null)
			{
				_childPanel.Validate(e);
			}
		}

		private void BeginUpdate()
		{
			_supressSelectedGroupingChanged++;
		}

		private void EndUpdate()
		{
			// The deferred change fires only when the outermost EndUpdate brings the depth back to
			// zero.
			_supressSelectedGroupingChanged--;
			if(_supressSelectedGroupingChanged == 0 && _isSelectedGroupingChangePending)
				OnSelectedGroupingChanged();
		}

		protected override void OnSelectedGroupingChanged()
		{
			// The child panel's enabled state is refreshed even while the change is being
			// deferred.
			SetChildPanelEnabledState();

			//If the selected grouping is changed inside this class
			//OnSelectedGroupingChanged
			//will be called at the end of the operation
			if(_supressSelectedGroupingChanged>0)
			{
				//Set the indicator
				_isSelectedGroupingChangePending = true;
				return;
			}
			else // Not called from this class
				OnItemChanged();

			// ItemChanged is raised before the base handling, and the pending flag is cleared only
			// after a full, non-deferred run.
			base.OnSelectedGroupingChanged();

			_isSelectedGroupingChangePending = false;
		}


		private void BindListBox()
		{
			if (_listGroupings != null)
			{

				// Clearing DataSource first lets the display and value members be set before the
				// list binds to the new collection.
				_listGroupings.DataSource = null;
				_listGroupings.DisplayMember = "Name";
				_listGroupings.ValueMember = "Name";
				_listGroupings.DataSource = _nonStaticGroupings;

				_listGroupings.BindingContextChanged += new EventHandler(_listGroupings_BindingContextChanged);
				SetChildPanelEnabledState();
			}
		}

		/// <summary>
		/// Whenever the binding context changes and the list has entries, the first entry is
		/// selected.
		/// </summary>
		private void _listGroupings_BindingContextChanged(object sender, EventArgs e)
		{
			if (_listGroupings != null)
			{
				if (_listGroupings.Items != null)
				{
					if (_listGroupings.Items.Count > 0)
						_listGroupings.SelectedIndex = 0;
				}
			}
		}

		private void SetChildPanelEnabledState()
		{
			// The editor is disabled while the list-side collection is empty.
			_childPanel.Enabled = _nonStaticGroupings.Count > 0;
		}

		#region ICollectionWithAddEditor
		public bool CanDelete
		{
			get { return _listGroupings.SelectedIndex >= 0; }
		}

		public System.Collections.ICollection GetEntries()
		{
			return SeriesGroupings;
		}

		public event EventHandler ItemChanged;

		private void OnItemChanged()
		{
			if (ItemChanged != null)
				ItemChanged(this, EventArgs.Empty);
		}

		public bool CanMoveDown
		{
			// An empty list gives -1 < -1, which is false, and a last-item selection also fails
			// the test.
			get { return _listGroupings.SelectedIndex < _listGroupings.Items.Count - 1; }
		}

		public void MoveUp()
		{
			if (!CanMoveUp)
				return;

			BeginUpdate();
			_listGroupings.BeginUpdate();
			try
			{
				DesignSeriesGrouping selectedGrouping = (DesignSeriesGrouping) _listGroupings.SelectedItem;
				int index = GetIndexOfGroupingByName(selectedGrouping.Name);
				if (index < 0)
					return;

				// The first argument is read before the compound assignment, so for index 3 this
				// calls Move(3, 2) and leaves index at 2, the grouping's new position.
				SeriesGroupings.Move(index, index-=1);

				SetInitialValues();
				// The list shows only groupings without static series, so the list index is the
				// number of such groupings before the full-collection index.
				_listGroupings.SelectedIndex = GetListIndexOfGrouping(index);
				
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
				DesignSeriesGrouping selectedGrouping = (DesignSeriesGrouping)_listGroupings.SelectedItem;
				int index = GetIndexOfGroupingByName(selectedGrouping.Name);
				if (index < 0)
					return;

				SeriesGroupings.Move(index, index+=1);

				SetInitialValues();
				// The moved grouping's full-collection index is converted back to its list
				// position before reselecting it.
				_listGroupings.SelectedIndex = GetListIndexOfGrouping(index);
				
				OnSelectedGroupingChanged();
			}
			finally
			{
				_listGroupings.EndUpdate();
				EndUpdate();
			}
		}

		int GetIndexOfGroupingByName(string name)
		{
			for (int i = 0; i < SeriesGroupings.Count; i++)
			{
				DesignSeriesGrouping item = SeriesGroupings[i];
				if (item.Name == name && (item.StaticSeries == null || item.StaticSeries.Count == 0))
					return i;
			}
			return -1;
		}

		/// <summary>
		/// Counts the groupings with no static series that come before the full-collection index.
		/// For [dynamic, static, dynamic] and index 2, the result is 1.
		/// </summary>
		int GetListIndexOfGrouping(int index)
		{
			int listIndex = 0;
			for (int i = 0; i < index; i++)
			{
				DesignSeriesGrouping item = SeriesGroupings[i];
				if (item.StaticSeries == null || item.StaticSeries.Count == 0)
					listIndex++;
			}
			return listIndex;
		}

		public void AddItem()
		{
			WizardGroup wizardGrp = _childPanel.WizardGroup;
			// The wizard restarts at its first step for the new grouping.
			wizardGrp.CurrentStepIndex= 0;
			BeginUpdate();
			_listGroupings.BeginUpdate();
			try
			{
				((IBindingList)SeriesGroupings).AddNew();

				SetInitialValues();

				// Selects the last list entry, which is taken to be the grouping just added.
				_listGroupings.SelectedIndex = _listGroupings.Items.Count -1;

				OnSelectedGroupingChanged();
				
				//Add a default name
				if (SeriesGrouping.Name.Length == 0)
					SeriesGrouping.Name = ((DesignSeriesGrouping)_listGroupings.SelectedItem).Name
						= ChartDesigner.GetNewSeriesGroupingName();
			}
			finally
			{
				_listGroupings.EndUpdate();
				EndUpdate();
			}
		}

		public void Delete()
		{
			if (!CanDelete)
				return;

			// The list position is saved before removal. With three items, deleting the one at
			// position 2 leaves two items and selects position 1; an emptied list selects -1.
			int selectedIndex = _listGroupings.SelectedIndex;
			
			BeginUpdate();
			_listGroupings.BeginUpdate();
			try
			{
				DesignSeriesGrouping selectedGrouping = (DesignSeriesGrouping)_listGroupings.SelectedItem;
				int index = GetIndexOfGroupingByName(selectedGrouping.Name);
				if (index < 0)
					return;

				SeriesGroupings.RemoveAt(index);
				SetInitialValues();

				if (_listGroupings.Items.Count > 0 && selectedIndex >= _listGroupings.Items.Count)
					_listGroupings.SelectedIndex = _listGroupings.Items.Count - 1;
				else
					_listGroupings.SelectedIndex = _listGroupings.Items.Count == 0 ? -1 : selectedIndex;
				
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
			get { return _listGroupings.SelectedIndex > 0; }
		}
		#endregion

		public DesignSeriesGroupings SeriesGroupings
		{
			get
			{
				return _allGroupings;
			}
		}

		#region Layout Logic for root container
		Size _cachedSize = Size.Empty;
		protected override void OnLayout(LayoutEventArgs levent)
		{
			if (_listGroupings == null)
			{
				return; //The preliminary initialization has not been done, PerformLayout was called
				//in the base ctor or thru DataSource setter (and does not play well with the rest inits.
			}
			// Clearing the cached size forces DoLayout to recompute.
			_cachedSize = Size.Empty;
			base.OnLayout(levent);
			DoLayout();
		}
		private Size DoLayout()
		{
			// Layout is computed only after initialization and only when no size is cached;
			// otherwise the cached size is returned unchanged.
			if(_isInitialized && _cachedSize == Size.Empty)
			using (new SuspendLayoutTransaction(this, true))
			{
				int gap = LayoutUtils.GetGap(ControlRendering, _controlGroup, _childPanel);
				// The child panel starts below the control group, by the rendering gap plus 6
				// pixels. It is indented and fills the rest of the client area.
				int offsetY = _controlGroup.Bottom + gap+6;
				{
					int indention = LayoutUtils.GetIndention(ControlRendering, _childPanel);
					_childPanel.SetBounds(indention, offsetY, ClientSize.Width - indention, ClientSize.Height - offsetY);
				}
				offsetY = _childPanel.Bottom;
				// The desired height ends at the child panel's bottom edge.
				_cachedSize = new Size(ClientSize.Width, offsetY);
			}
			return _cachedSize;

		}
		Size ILayoutElement.GetDesiredSize(Size availableSize)
		{
			// The available size is ignored; the desired size comes from the current client width.
			return DoLayout();
		}

		#endregion


		public override Guid UserContext
		{
			// The context comes from the page of the wizard's current step, so it follows
			// whichever step the child panel is showing.
			get { return _childPanel.WizardGroup.CurrentStep.Page.UserContext; }
		}

	}
}
