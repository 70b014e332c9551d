/*
 * Edits a chart's category groupings in a smart-panel page: a toolbar-plus-list group on top is
 * bound by name to the designer's shadow-property collection, and a child smart panel below it
 * edits the selected grouping. Add, delete and move wrap their collection changes in a
 * counter-based suppression, so the selected-grouping notification is delivered once, after the
 * list has settled. Layout is computed lazily and cached until the next layout pass clears it. The
 * child panel is enabled only while the collection has entries.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal class ChartCategoryGroupingListPage : ChartGroupingPageBase, ILayoutElement, ISortableCollectionWithAddEditor, ISortableCollectionEditor, INonSortableCollectionEditor, ICollectionWithAddEditor
	{
		
		#region Fields (9) 

		private CollectionToolbar _collectionToolbar;
		/// <summary>
		/// Size.Empty marks the layout as stale; DoLayout recomputes it and stores the result here.
		/// </summary>
		private Size _cachedSize = Size.Empty;
		private AssociatedControlGroup _controlGroup;
		private SmartPanelControl _childPanel;
		private bool _isInitialized;
		private DesignCategoryGroupings _groupings;
		/// <summary>
		/// Nesting depth of BeginUpdate calls; while it is above zero, selection notifications are
		/// deferred and _isSelectedGroupingChangePending records that one was skipped.
		/// </summary>
		private int _supressSelectedGroupingChanged;
		private bool _isSelectedGroupingChangePending;
		private ListBoxEx _listGroupings;
		
		#endregion Fields 

		#region Constructors (1) 

		

		public ChartCategoryGroupingListPage(ChartDesigner chartDesigner) :
			base(chartDesigner, "CategoryGroups_Panel")
		{
			_supressSelectedGroupingChanged = 0;
			_isSelectedGroupingChangePending = false;
			// BindListBox, called from SetInitialValues, returns early here because _listGroupings
			// is still null; the BindListBox call after InitializeComponent does the real binding.
			SetInitialValues();
			InitializeComponent();
			BindListBox();
		}

		

		#endregion Constructors 

		#region Methods (31) 

		// Public Methods (5) 

		public bool CheckForUniqueGroupingName(string name)
		{
			// Returns false only once the name has matched twice, so the grouping's own single
			// match still counts as unique; for names A, B, A, checking "A" fails at the third
			// item.
			int count = 0;
			foreach (DesignCategoryGrouping item in _groupings)
			{
				if (item.Name == name)
					count++;
				if (count > 1)
					return false;
			}
			return true;
		}

		public override void ValidatePage(CancelEventArgs e)
		{
			if (_childPanel.WizardGroup != null)
				_childPanel.Validate(e);
		}

		// Protected Methods (2) 

		protected override void Dispose(bool disposing)
		{
			if (_childPanel.WizardGroup != null) { _childPanel.WizardGroup.Dispose(); }
			base.Dispose(disposing);
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			if (_listGroupings == null)
				return;
			_cachedSize = Size.Empty;
			DoLayout();
		}

		protected override void OnSelectedGroupingChanged()
		{
			this.SetChildPanelEnabledState();
			// Inside a BeginUpdate/EndUpdate block only the child panel state is refreshed;
			// ItemChanged and the base notification wait for EndUpdate.
			if (_supressSelectedGroupingChanged > 0)
			{
				_isSelectedGroupingChangePending = true;
				return;
			}
			OnItemChanged();
			base.OnSelectedGroupingChanged();
			_isSelectedGroupingChangePending = false;
		}
		// Private Methods (24) 

		private void _listGroupings_BindingContextChanged(object sender, EventArgs e)
		{
			if(_listGroupings != null)
				if((_listGroupings.Items != null) && (_listGroupings.Items.Count > 0)) 
				{
					// After the binding context changes, a non-empty list starts with its first
					// grouping selected.
					_listGroupings.SelectedIndex = 0;
				}
		}

		private void BeginUpdate()
		{
			_supressSelectedGroupingChanged++;
		}

		private void BindListBox()
		{
			if (_listGroupings == null)
				return;
			_listGroupings.DataSource = null;
			_listGroupings.DisplayMember = "Name";
			_listGroupings.ValueMember = "Name";
			_listGroupings.DataSource = CategoryGroupings;
			_listGroupings.BindingContextChanged += new EventHandler(_listGroupings_BindingContextChanged);
			SetChildPanelEnabledState();
		}

		private Size DoLayout()
		{
			// Returns the cached size until OnLayout clears it; before InitializeComponent
			// finishes it returns Size.Empty without positioning controls.
			if (_cachedSize != Size.Empty || !_isInitialized)
				return _cachedSize;

			using (new SuspendLayoutTransaction(this, true))
			{
				int gap = LayoutUtils.GetGap(ControlRendering, _controlGroup, _childPanel);
				// The child panel is placed below the toolbar/list group with 6 pixels beyond the
				// rendering gap and fills the rest of the client area; with a group Bottom of 120
				// and a gap of 4, childTop is 130.
				int childTop = _controlGroup.Bottom + gap + 6;
				int childIndention = LayoutUtils.GetIndention(ControlRendering, _childPanel);
				_childPanel.SetBounds(childIndention, childTop, ClientSize.Width - childIndention, ClientSize.Height - childTop);
				childTop = _childPanel.Bottom;
				_cachedSize = new Size(ClientSize.Width, childTop);
			}
			return _cachedSize;
		}

		private void EndUpdate()
		{
			// Only the outermost EndUpdate, which brings the counter back to zero, replays a
			// deferred notification.
			if (--_supressSelectedGroupingChanged == 0 && _isSelectedGroupingChangePending)
			{
				OnSelectedGroupingChanged();
			}
		}

		private void InitializeComponent()
		{
			_isInitialized = false;
			_listGroupings = new ListBoxEx(ServiceProvider, null);
			_collectionToolbar = new CollectionToolbar((INonSortableCollectionEditor)this, ServiceProvider);
			_childPanel = new SmartPanelControl(this.ServiceProvider);
			using (new SuspendLayoutTransaction(this))
			{
				this.Controls.Clear();

				_listGroupings.BorderStyle = BorderStyle.None;
				_listGroupings.IntegralHeight = false;
				_listGroupings.TabIndex = 0;
				_listGroupings.SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged);

				_controlGroup = new AssociatedControlGroup(_collectionToolbar, _listGroupings, ServiceProvider);
				_controlGroup.BorderStyle = BorderStyle.FixedSingle;

				_childPanel.WizardGroup = ChartSmartPanelBuilder.BuildCategoryGroupingChildSmartPanel(this, ChartDesigner);
				_childPanel.Style = SmartPanelStyle.DocumentView;
				_childPanel.Enabled = false;

				this.Controls.Add(_controlGroup);
				this.Controls.Add(_childPanel);
			}
			_isInitialized = true;
		}

		private void OnSelectedIndexChanged(Object sender, System.EventArgs e)
		{
			OnSelectedGroupingChanged();
		}

		private void SetChildPanelEnabledState()
		{
			_childPanel.Enabled = this.CategoryGroupings.Count > 0;
		}

		#endregion Methods 

		#region Properties (4) 

		public bool CanDelete
		{
			get
			{
				return _listGroupings.SelectedIndex >= 0;
			}
		}

		public bool CanMoveDown
		{
			get
			{
				return _listGroupings.SelectedIndex < _listGroupings.Items.Count - 1;
			}
		}

		public bool CanMoveUp
		{
			get
			{
				return _listGroupings.SelectedIndex > 0;
			}
		}

		public DesignCategoryGroupings CategoryGroupings
		{
			get
			{
				return _groupings;
			}
		}

		public DesignCategoryGrouping CategoryGrouping
		{
			get
			{
				// A selection of -1 on a non-empty collection falls back to the first grouping,
				// and an index past the end yields null.
				int index = _listGroupings.SelectedIndex;
				if (CategoryGroupings == null)
					return null;
				if (CategoryGroupings.Count == 0)
					return null;
				if (index >= CategoryGroupings.Count)
					return null;
				if (index == -1 && CategoryGroupings.Count > 0)
					return CategoryGroupings[0];
				return CategoryGroupings[index];
			}
		}

		public override Guid UserContext
		{
			get
			{
				// The context comes from the current step of the child wizard, so it changes as
				// the user moves between steps.
				return _childPanel.WizardGroup.CurrentStep.Page.UserContext;
			}
		}

		#endregion Properties 

		#region Implemented Interfaces (8) 

		// ICollectionEditor (7) 

		Size ILayoutElement.GetDesiredSize(Size availableSize)
		{
			return DoLayout();
		}

		public ICollection GetEntries()
		{
			return this.CategoryGroupings;
		}

		public event EventHandler ItemChanged;

		private void OnItemChanged()
		{
			EventHandler tmp = ItemChanged;
			if (tmp != null)
				tmp(this, EventArgs.Empty);
		}

		public void MoveUp()
		{
			if (!this.CanMoveUp)
				return;

			var selectedIndex = _listGroupings.SelectedIndex;
			BeginUpdate();
			_listGroupings.BeginUpdate();
			try
			{
				// The item is moved in the collection first and the selection then shifted by one
				// so it follows the item; the notification call inside the block is only marked
				// pending and is delivered by EndUpdate.
				CategoryGroupings.Move(selectedIndex, selectedIndex - 1);
				_listGroupings.SelectedIndex = _listGroupings.SelectedIndex - 1;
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
			if (!this.CanMoveDown)
				return;

			var selectedIndex = _listGroupings.SelectedIndex;
			BeginUpdate();
			_listGroupings.BeginUpdate();
			try
			{
				CategoryGroupings.Move(selectedIndex, selectedIndex + 1);
				_listGroupings.SelectedIndex = _listGroupings.SelectedIndex + 1;
				OnSelectedGroupingChanged();
			}
			finally
			{
				_listGroupings.EndUpdate();
				EndUpdate();
			}
		}

		public void AddItem()
		{
			var wizardGroup = _childPanel.WizardGroup;
			// The child wizard returns to its first step so the new grouping is edited from the
			// start.
			wizardGroup.CurrentStepIndex = 0;

			BeginUpdate();
			_listGroupings.BeginUpdate();
			try
			{
				((IBindingList)CategoryGroupings).AddNew();
				// AddNew appends to the end of the bound collection, so the last index selects the
				// new item.
				_listGroupings.SelectedIndex = _listGroupings.Items.Count - 1;
				OnSelectedGroupingChanged();

				//Added to select the next available name by default
				if (CategoryGrouping != null && CategoryGrouping.Name.Length == 0)
				{
					// An empty name is replaced with one generated by the chart designer.
					CategoryGrouping.Name = ChartDesigner.GetNewCategoriesGroupingName();
				}
			}
			finally
			{
				_listGroupings.EndUpdate();
				EndUpdate();
			}
		}

		public void Delete()
		{
			if (!this.CanDelete)
				return;

			int index = _listGroupings.SelectedIndex;
			BeginUpdate();
			_listGroupings.BeginUpdate();
			try
			{
				CategoryGroupings.RemoveAt(index);

				// The collection is reloaded from the shadow property and the list rebound before
				// the selection is restored.
				SetInitialValues();

				// The selection stays at the same index, moves to the last item when the last one
				// was deleted, and becomes -1 when the list is empty; deleting index 2 of 3
				// selects index 1.
				if (_listGroupings.Items.Count > 0 && index >= _listGroupings.Items.Count)
					_listGroupings.SelectedIndex = _listGroupings.Items.Count - 1;
				else
					_listGroupings.SelectedIndex = _listGroupings.Items.Count == 0 ? -1 : index;
				OnSelectedGroupingChanged();
			}
			finally
			{
				_listGroupings.EndUpdate();
				EndUpdate();
			}
		}

		public void UpdateChart(Grouping grouping)
		{
			// Writes to the chart's own collection at the list's selected index, so this relies on
			// both collections keeping the same order.
			Chart.CategoryGroupings[_listGroupings.SelectedIndex].DynamicCategories.Grouping = grouping;
		}

		public void RefreshGroupingName()
		{
			// Raises an item-changed notification so the bound list redraws the renamed entry.
			this._groupings.NotifyListItemChanged(CategoryGrouping);
		}

		public void SetInitialValues()
		{
			// If the shadow property does not hold a DesignCategoryGroupings, the previous
			// collection is kept.
			DesignCategoryGroupings groupings = ChartDesigner.ShadowProperties["CategoryGroupings"].GetValue(ChartDesigner) as DesignCategoryGroupings;
			if (groupings != null)
				_groupings = groupings;

			BindListBox();
		}
		
		#endregion Implemented Interfaces 
	}
}
