/*
 * Shows a chart's category groupings in a list box and edits the selected one in a child smart
 * panel below it. The list box is bound to the DesignCategoryGroupings read from the designer's
 * "CategoryGroupings" shadow property. A toolbar drives add, delete and move operations, and list
 * selection changes go through OnSelectedGroupingChanged, which enables the child panel, raises
 * ItemChanged and notifies the base page. Each edit is wrapped in BeginUpdate/EndUpdate, a nesting
 * counter that holds back the selection notification until the outermost EndUpdate. Layout results
 * are cached in _cachedSize, which OnLayout clears on every call.
 */
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.Controls;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	/// <summary>
	/// Summary description for ChartCategoryGroupingListPage.
	/// </summary>
	internal class ChartCategoryGroupingListPage :
		ChartGroupingPageBase,
		ILayoutElement,
		ISortableCollectionWithAddEditor
	{
		private CollectionToolbar _collectionToolbar;
		private ListBoxEx _listGroupings;
		private AssociatedControlGroup _controlGroup;
		private SmartPanelControl _childPanel;
		/// <summary>
		/// Set to true only after InitializeComponent has built the controls; until then DoLayout
		/// returns the cached size without placing anything.
		/// </summary>
		private bool _isInitialized = false;

		private DesignCategoryGroupings _groupings;
		/// <summary>
		/// Nesting depth of BeginUpdate calls. While it is above zero, selection notifications are
		/// recorded as pending instead of raised.
		/// </summary>
		private int _supressSelectedGroupingChanged = 0;
		/// <summary>
		/// Records a notification that was held back, so EndUpdate can raise it once the depth
		/// returns to zero.
		/// </summary>
		private bool _isSelectedGroupingChangePending = false;
		/// <summary>
		/// Size.Empty marks the cached layout as stale, and DoLayout recomputes it.
		/// </summary>
		private Size _cachedSize = Size.Empty;

		/// <summary>
		/// SetInitialValues runs before the list box exists, so its BindListBox call does nothing.
		/// The explicit BindListBox after InitializeComponent is the one that actually binds the
		/// list.
		/// </summary>
		public ChartCategoryGroupingListPage(ChartDesigner chartDesigner):base(chartDesigner,"CategoryGroups_Panel")
		{
			this.SetInitialValues();
			InitializeComponent();
			this.BindListBox();
		}

		private void InitializeComponent()
		{
			_isInitialized = false;

			_listGroupings = new ListBoxEx(this.ServiceProvider, null);
			_collectionToolbar = new CollectionToolbar((INonSortableCollectionEditor)this, this.ServiceProvider);
			_childPanel = new SmartPanelControl(this.ServiceProvider);

			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();

				//
				// _listGroupings
				//
				_listGroupings.BorderStyle = BorderStyle.None;
				_listGroupings.IntegralHeight = false;
				_listGroupings.TabIndex = 0;
				_listGroupings.SelectedIndexChanged += new System.EventHandler(this.OnSelectedIndexChanged);

				//
				// _controlGroup
				//
				_controlGroup = new AssociatedControlGroup(_collectionToolbar, _listGroupings, this.ServiceProvider);
				_controlGroup.BorderStyle = BorderStyle.FixedSingle;

				//
				// _childPanel
				//
				_childPanel.WizardGroup = ChartSmartPanelBuilder.BuildCategoryGroupingChildSmartPanel(this, this.ChartDesigner);
				_childPanel.Style = SmartPanelStyle.DocumentView;
				_childPanel.Enabled = false;

				Controls.Add(_controlGroup);
				Controls.Add(_childPanel);
			}


			_isInitialized = true;
		}

		/// <summary>
		/// The wizard group built for the child panel is disposed here, before the base disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_childPanel.WizardGroup != null)
			{
				_childPanel.WizardGroup.Dispose();
			}
			base.Dispose(disposing);
		}

		void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			this.OnSelectedGroupingChanged();
		}

		/// <summary>
		/// If the shadow value is not a DesignCategoryGroupings, the previously held collection is
		/// kept. Delete also calls this method to rebind the list after a removal.
		/// </summary>
		public void SetInitialValues()
		{
			//Shadow Property will not be Design Object;
			//Fetch the corresponding value from the property designer
			DesignCategoryGroupings categoryGroupings = this.ChartDesigner.ShadowProperties["CategoryGroupings"].GetValue(this.ChartDesigner) as DesignCategoryGroupings;
			if (categoryGroupings != null)
			{
				_groupings = categoryGroupings;
			}

			this.BindListBox();
		}

		/// <summary>
		/// The selected list index is used directly as the index into the model chart's
		/// CategoryGroupings, so both collections must have the same order and a selection must
		/// exist.
		/// </summary>
		public void UpdateChart(PageReportModel.Grouping grouping)
		{
            this.Chart.CategoryGroupings[_listGroupings.SelectedIndex].DynamicCategories.Grouping = grouping;
        }

		/// <summary>
		/// The grouping being named is itself in the collection, so one match is normal. For
		/// example, with names A, B, A, the name "A" reaches a count of 2 at the third item and
		/// returns false, while "B" returns true.
		/// </summary>
		public bool CheckForUniqueGroupingName(string name)
		{
			int count = 0;
			foreach (Object obj in _groupings)
			{
				DesignCategoryGrouping group = obj as DesignCategoryGrouping;
				if (group.Name == name)
					count++;
				if (count > 1)
					return false;
			}
			return true;
		}

		public void RefreshGroupingName()
		{
			// Tells the bound collection that the selected item changed, so the list box redraws
			// its Name.
			_groupings.NotifyListItemChanged(this.CategoryGrouping);
		}

        // when categorygroupings is passed to property designer, we are creating a new Shadow CategoryGroupings oject
        // hence we should always use this code to fetch the categorygrouping
        public DesignCategoryGrouping CategoryGrouping
        {
            get
            {
                int index = _listGroupings.SelectedIndex;
                // For example, with 3 groupings: index 5 gives null, index -1 falls back to the
                // first item, and index 2 gives the third item.
                if (this.CategoryGroupings == null || this.CategoryGroupings.Count == 0 || index >= this.CategoryGroupings.Count)
                    return null;
                else if (index == -1 && this.CategoryGroupings.Count > 0)
                    return this.CategoryGroupings[0];
                else
                    return this.CategoryGroupings[index];
            }
        }

        private void BeginUpdate()
		{
			_supressSelectedGroupingChanged++;
		}

		/// <summary>
		/// For example, MoveUp takes the depth to 1, its inner notification becomes pending, and
		/// this call takes the depth back to 0 and raises the notification once.
		/// </summary>
		private void EndUpdate()
		{
			_supressSelectedGroupingChanged--;
			if (_supressSelectedGroupingChanged == 0 &&
				_isSelectedGroupingChangePending)
			{
				this.OnSelectedGroupingChanged();
			}
		}

		/// <summary>
		/// The child panel's enabled state is refreshed even while notifications are suppressed.
		/// ItemChanged fires before the base notification, and the pending flag is cleared only
		/// after both have run.
		/// </summary>
		protected override void OnSelectedGroupingChanged()
		{
			this.SetChildPanelEnabledState();

			if (_supressSelectedGroupingChanged > 0)
			{
				_isSelectedGroupingChangePending = true;
				return;
			}

			this.OnItemChanged();
			base.OnSelectedGroupingChanged();
			_isSelectedGroupingChangePending = false;
		}

		private void BindListBox()
		{
			if (_listGroupings != null)
			{
				// Clearing DataSource first forces a fresh binding, even when the same collection
				// is assigned again.
				_listGroupings.DataSource = null;
				_listGroupings.DisplayMember = "Name";
				_listGroupings.ValueMember = "Name";
				_listGroupings.DataSource = this.CategoryGroupings;
				_listGroupings.BindingContextChanged += new System.EventHandler(this._listGroupings_BindingContextChanged);

				this.SetChildPanelEnabledState();
			}
		}

		/// <summary>
		/// Selects the first grouping whenever the binding context changes and the list has items.
		/// </summary>
		private void _listGroupings_BindingContextChanged(object sender, EventArgs e)
		{
			if (_listGroupings != null && _listGroupings.Items != null && _listGroupings.Items.Count > 0)
			{
				_listGroupings.SelectedIndex = 0;
			}
		}

		private void SetChildPanelEnabledState()
		{
			// The child editor is usable only while at least one grouping exists.
			_childPanel.Enabled = (this.CategoryGroupings.Count > 0);
		}

		#region Item Manipulation

		public bool CanDelete
		{
			get
			{
				// Deleting needs a selected item.
				return _listGroupings.SelectedIndex >= 0;
			}
		}

		public System.Collections.ICollection GetEntries()
		{
			// Returns the same collection the list box is bound to.
			return this.CategoryGroupings;
		}

		public event EventHandler ItemChanged;
		private void OnItemChanged()
		{
			if (ItemChanged != null)
			{
				ItemChanged(this, EventArgs.Empty);
			}
		}
		#endregion Item Manipulation

		#region Movement
		public bool CanMoveDown
		{
			get
			{
				// True whenever the selected index is below the last item's index.
				return _listGroupings.SelectedIndex < _listGroupings.Items.Count - 1;
			}
		}
		/// <summary>
		/// Move(index, --index) moves the item from its original position to the one before it; for
		/// example, index 2 gives Move(2, 1), and the selection follows the item. The inner
		/// OnSelectedGroupingChanged is only marked pending and is raised by EndUpdate.
		/// </summary>
		public void MoveUp()
		{
			if (!this.CanMoveUp)
				return;

			int index = _listGroupings.SelectedIndex;
			this.BeginUpdate();
			_listGroupings.BeginUpdate();

			try
			{
				// Do the actual move in the list.
				this.CategoryGroupings.Move(index, --index);
				_listGroupings.SelectedIndex = _listGroupings.SelectedIndex - 1;
				this.OnSelectedGroupingChanged();
			}
			finally
			{
				_listGroupings.EndUpdate();
				this.EndUpdate();
			}
		}

		/// <summary>
		/// For example, index 1 gives Move(1, 2), and the selection moves down with the item.
		/// </summary>
		public void MoveDown()
		{
			if (!this.CanMoveDown)
				return;

			int index = _listGroupings.SelectedIndex;
			this.BeginUpdate();
			_listGroupings.BeginUpdate();

			try
			{
				// Do the actual move in the list.
				this.CategoryGroupings.Move(index, ++index);
				_listGroupings.SelectedIndex = _listGroupings.SelectedIndex + 1;
				this.OnSelectedGroupingChanged();
			}
			finally
			{
				_listGroupings.EndUpdate();
				this.EndUpdate();
			}
		}
		#endregion Movement

		#region Add/Delete

		/// <summary>
		/// The wizard restarts at its first step. The new item from IBindingList.AddNew is
		/// selected, and an empty name is replaced by a name generated by the designer.
		/// </summary>
		public void AddItem()
		{
			// Set the current step an start of a new wizard
			_childPanel.WizardGroup.CurrentStepIndex = 0;

			this.BeginUpdate();
			_listGroupings.BeginUpdate();

			try
			{
				//Create a new property group.
				((IBindingList)this.CategoryGroupings).AddNew();

				//Select newly created property group
				_listGroupings.SelectedIndex = _listGroupings.Items.Count - 1;

				this.OnSelectedGroupingChanged();
				if (this.CategoryGrouping != null && this.CategoryGrouping.Name.Length == 0)
				{

					this.CategoryGrouping.Name = this.ChartDesigner.GetNewCategoriesGroupingName();
				}
			}
			finally
			{
				_listGroupings.EndUpdate();
				this.EndUpdate();
			}
		}

		/// <summary>
		/// Selection after removal, with 3 items: deleting index 2 selects index 1, deleting index
		/// 0 selects the item that moved into index 0, and deleting the only item sets the
		/// selection to -1.
		/// </summary>
		public void Delete()
		{
			if (!this.CanDelete)
				return;

			int index = _listGroupings.SelectedIndex;
			this.BeginUpdate();
			_listGroupings.BeginUpdate();

			try
			{
				//Remove the group and then fix the selection.
				this.CategoryGroupings.RemoveAt(index);
				this.SetInitialValues();

				if (_listGroupings.Items.Count > 0 && index >= _listGroupings.Items.Count)
				{
					//The deleted item was the last one. Move the selection up one.
					_listGroupings.SelectedIndex = _listGroupings.Items.Count - 1;
				}
				else
				{
					//If the list is empty, set to -1, otherwise use the current index.
					_listGroupings.SelectedIndex = _listGroupings.Items.Count == 0 ? -1 : index;
				}

				this.OnSelectedGroupingChanged();
			}
			finally
			{
				_listGroupings.EndUpdate();
				this.EndUpdate();
			}
		}

		public bool CanMoveUp
		{
			get
			{
				// The first item cannot move up, and no selection (-1) also gives false.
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

		#endregion Add/Delete

		/// <summary>
		/// Layout can run before InitializeComponent has created the list. Otherwise the cache is
		/// cleared so DoLayout recomputes it.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);

			// This is called A LOT
			if (_listGroupings == null)
				return;

			_cachedSize = Size.Empty;
			this.DoLayout();
		}

		/// <summary>
		/// The child panel is placed gap+6 pixels below the control group, indented, and stretched
		/// to the remaining client area. For example, a group bottom of 100 and a gap of 4 give Y =
		/// 110. The desired height is the child panel's bottom.
		/// </summary>
		Size DoLayout()
		{
			if (_isInitialized && _cachedSize == Size.Empty)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					int gap = LayoutUtils.GetGap(ControlRendering, _controlGroup, _childPanel);
					int childPanelY = _controlGroup.Bottom + gap + 6; //to get the distance between childpanel and panel
					int indention = LayoutUtils.GetIndention(ControlRendering, _childPanel);
					_childPanel.SetBounds(
						indention,
						childPanelY,
						ClientSize.Width - indention,
						ClientSize.Height - childPanelY
						);
					childPanelY = _childPanel.Bottom;
					_cachedSize = new Size(ClientSize.Width, childPanelY);
				}
			}
			return _cachedSize;
		}

		/// <summary>
		/// availableSize is ignored; the cached or freshly computed layout size is returned.
		/// </summary>
		Size ILayoutElement.GetDesiredSize(Size availableSize)
		{
			return this.DoLayout();
		}

		public override Guid UserContext
		{
			get
			{
				// Help context comes from the page of the child wizard's current step.
				return _childPanel.WizardGroup.CurrentStep.Page.UserContext;
			}
		}
	}
}
