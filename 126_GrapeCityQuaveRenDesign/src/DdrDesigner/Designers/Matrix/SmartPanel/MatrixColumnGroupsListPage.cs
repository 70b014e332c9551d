/*
 * Shows a matrix's column groupings in a list box with a collection toolbar, and hosts a wizard
 * smart panel below it for editing the selected grouping. The constructor copies the matrix's
 * column groupings into a design collection, builds the controls, then binds the list to that
 * collection. The add, delete and move methods run matrix commands and then rebuild or reorder the
 * collection. A nesting counter holds back selection-change notifications during these edits and
 * fires a single queued one when the outermost update ends. Layout places the wizard panel under
 * the list group and caches the size until the next layout pass.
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
using GrapeCity.QuaveRen.Design.DdrDesigner.Utility;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
	internal sealed class MatrixColumnGroupsListPage : MatrixGroupsPageBase, ISortableCollectionWithAddEditor
	{
		#region Variables
		private SmartPanelControl _childPanel = null;
		private bool _isInitialized = false;
		private CollectionToolbar _collectionToolbar = null;
		private AssociatedControlGroup _controlGroup = null;
		private ListBoxEx _listGroups = null;
		private DesignColumnGroupingCollection _groupings;
		/// <summary>
		/// Applied to the list only when its binding context changes and it has items; see
		/// _listGroups_BindingContextChanged.
		/// </summary>
		private int _selectedGroupIndex;
		/// <summary>
		/// Depth of nested BeginUpdate calls; while above zero, OnSelectedGroupingChanged only sets
		/// _isSelectedGroupingChangePending.
		/// </summary>
		private int _supressSelectedGroupingChanged;
		private bool _isSelectedGroupingChangePending;
		/// <summary>
		/// Size.Empty marks the layout as stale; OnLayout resets it and DoLayout refills it.
		/// </summary>
		private Size _cachedSize = Size.Empty;
		#endregion

		#region Constructor
		public MatrixColumnGroupsListPage(MatrixDesigner matrixDesigner, int selectedGroupIndex) : base(matrixDesigner, "ColumnGroups_Panel")
		{
			_selectedGroupIndex = selectedGroupIndex;
			_supressSelectedGroupingChanged = 0;
			_isSelectedGroupingChangePending = false;
			// Runs before InitializeComponent, so its own BindListBox call returns early because
			// the list box does not exist yet; the call below does the binding.
			SetInitialValues();
			InitializeComponent();
			BindListBox();
		}

		public MatrixColumnGroupsListPage(MatrixDesigner matrixDesigner) : this(matrixDesigner, 0)
		{
		}
		#endregion

		#region Methods
		private void InitializeComponent()
		{
			_childPanel = new SmartPanelControl(ServiceProvider);
			_listGroups = new ListBoxEx(ServiceProvider, null);
			_childPanel = new SmartPanelControl(ServiceProvider);
			_collectionToolbar = new CollectionToolbar((INonSortableCollectionEditor)this, ServiceProvider);

			SuspendLayout();
			Controls.Clear();

			// _listGroups
			_listGroups.BorderStyle = BorderStyle.None;
			_listGroups.IntegralHeight = false;
			_listGroups.TabIndex = 0;
			_listGroups.SelectedIndexChanged += OnSelectedIndexChanged;

			// _controlGroup
			_controlGroup = new AssociatedControlGroup(_collectionToolbar, _listGroups, ServiceProvider);
			_controlGroup.BorderStyle = BorderStyle.FixedSingle;

			_childPanel.WizardGroup = MatrixSmartPanelBuilder.BuildColumnGroupsSmartPanel(MatrixDesigner, this);
			_childPanel.Style = SmartPanelStyle.DocumentView;

			Controls.Add(_controlGroup);
			Controls.Add(_childPanel);
			ResumeLayout(false);

			_isInitialized = true;
		}


		void OnSelectedIndexChanged(object sender, EventArgs e)
		{
			OnSelectedGroupingChanged();
		}

		public void SetInitialValues()
		{
			// Builds a new collection from the matrix on every call, so AddItem and Delete call
			// this after their commands to pick up the changed groupings.
			_groupings = new DesignColumnGroupingCollection(Matrix.ColumnGroupings, Matrix);
			//UI: Update the list Items 
			BindListBox();
		}

		/// <summary>
		/// Call this method to refresh single item displayed in the list.
		/// </summary>
		public void RefreshGroupingName()
		{
			_groupings.NotifyListItemChanged(ColumnGrouping);
		}

		/// <summary>
		/// Checks for duplicate grouping names and returns true if name is unique. Note: This disallows duplicate names even in case-sensitive manner.
		/// </summary>
		/// <param name="name">Grouping name.</param>
		/// <returns>True if name is unique; false otherwise.</returns>
		public bool CheckForUniqueGroupingName(string name)
		{
			// The grouping being checked is itself in the list, so one match still counts as
			// unique; names {A, B, A} checked with "A" reach a count of 2 at the third item and
			// return false.
			int nameCount = 0;

			foreach (DesignColumnGrouping grouping in _groupings)
			{ 
				if (grouping.Name == name)
				{
					nameCount++;
				}
				if (nameCount > 1)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Gets the column grouping variable index.
		/// </summary>
		public int ColumnGroupingIndex
		{
			get
			{
				return _listGroups.SelectedIndex;
			}
		}

		/// <summary>
		/// Gets the column grouping variable.
		/// </summary>
		public DesignColumnGrouping ColumnGrouping
		{
			get
			{
				// With no selection (-1) this falls back to the first grouping; with 3 groupings,
				// index -1 gives item 0 and index 3 gives null.
				int iIndex = _listGroups.SelectedIndex;

				DesignColumnGroupingCollection groupings = ColumnGroupings;
				if (groupings == null) 
				{ 
					return null;
				}

				int iCount = ColumnGroupings.Count;
				if (iCount == 0) 
				{ 
					return null;
				}

				if (iIndex >= ColumnGroupings.Count) 
				{ 
					return null;
				}

				if (iIndex == -1 && ColumnGroupings.Count > 0)
				{
					return ColumnGroupings[0];
				}

				return ColumnGroupings[iIndex];
			}
		}

		private void BeginUpdate()
		{
			_supressSelectedGroupingChanged++;
		}

		private void EndUpdate()
		{
			_supressSelectedGroupingChanged--;
			// Only the outermost EndUpdate replays a notification that was held back during the
			// update.
			if (_supressSelectedGroupingChanged == 0 && _isSelectedGroupingChangePending) 
			{
				OnSelectedGroupingChanged();
			}
		}

		/// <summary>
		/// Raises SelectedGroupingChanged event unless updates are suspended; while suspended, the change is kept pending.
		/// </summary>
		protected override void OnSelectedGroupingChanged()
		{
			int iIndex = _supressSelectedGroupingChanged;

			if (iIndex > 0)
			{
				_isSelectedGroupingChangePending = true;
				return;
			}
			// ItemChanged is raised before the base class event; the pending flag is cleared only
			// after both have run.
			OnItemChanged();
			base.OnSelectedGroupingChanged();

			_isSelectedGroupingChangePending = false;
		}

		protected override void Dispose(bool disposing)
		{
			// The wizard group built in InitializeComponent is disposed before the base disposal.
			WizardGroup wizardGroup = _childPanel.WizardGroup;
			if (wizardGroup != null) 
			{ 
				_childPanel.WizardGroup.Dispose();
			}
			base.Dispose(disposing);
		}

		private void BindListBox()
		{
			if (_listGroups == null)
			{
				return;
			}

			_listGroups.DisplayMember = "Name";
			_listGroups.ValueMember = "Name";

			// Items display and use the grouping Name as their value.
			_listGroups.DataSource = ColumnGroupings;

			_listGroups.BindingContextChanged += new EventHandler(this._listGroups_BindingContextChanged);
		}
		#endregion

		public bool CanDelete
		{
			get
			{
				// At least two items are required, so the last remaining grouping cannot be
				// deleted.
				return _listGroups.SelectedIndex >= 0 && _listGroups.Items.Count > 1;
			}
		}

		public ICollection GetEntries()
		{
			return ColumnGroupings;
		}

		public event EventHandler ItemChanged;

		private void OnItemChanged()
		{
			var eventHandler = ItemChanged;
			if (eventHandler != null)
			{ 
				eventHandler(this, EventArgs.Empty);
			}
		}

		public bool CanMoveDown
		{
			get
			{
				return _listGroups.SelectedIndex < _listGroups.Items.Count - 1;
			}
		}

		public bool CanMoveUp
		{
			get
			{
				return _listGroups.SelectedIndex > 0;
			}
		}

		public void MoveUp()
		{
			if (!CanMoveUp) { return; }

			ICollection result = null;
			int iIndex = this._listGroups.SelectedIndex;

			// The OnSelectedGroupingChanged call inside the try is held back by this counter and
			// fires from EndUpdate in the finally block, after the list box has finished updating.
			BeginUpdate();
			_listGroups.BeginUpdate();

			try
			{
				DesignColumnGroupingCollection groupings = ColumnGroupings;
				int num = iIndex;

				groupings.MoveUp(num);
				// Passes a one-element array holding zero as the command argument.
				Properties.ExecuteCommand(ang.UpdateMatrix, new int[1], out result);
				OnSelectedGroupingChanged();
			}
			finally
			{
				_listGroups.EndUpdate();
				EndUpdate();
			}
		}

		public void MoveDown()
		{
			if (!CanMoveDown) { return; }

			ICollection result = null;
			int iIndex = this._listGroups.SelectedIndex;

			BeginUpdate();
			_listGroups.BeginUpdate();

			try
			{
				DesignColumnGroupingCollection groupings = ColumnGroupings;
				int num = iIndex;

				groupings.MoveDown(num);
				Properties.ExecuteCommand(ang.UpdateMatrix, new int[1], out result);
				OnSelectedGroupingChanged();
			}
			finally
			{
				_listGroups.EndUpdate();
				EndUpdate();
			}
		}

		public void AddItem()
		{
			WizardGroup w = _childPanel.WizardGroup;
			// Returns the wizard to its first step before the new grouping is shown.
			w.CurrentStepIndex = 0;

			ICollection result = null;

			BeginUpdate();
			_listGroups.BeginUpdate();

			try
			{
				Properties.ExecuteCommand(ang.AddColumnGroup, new int[1], out result);

				SetInitialValues();
				// Selects the last list item once the collection has been rebuilt.
				_listGroups.SelectedIndex = _listGroups.Items.Count - 1;

				OnSelectedGroupingChanged();
			}
			finally
			{
				_listGroups.EndUpdate();
				EndUpdate();
			}
		}

		public void Delete()
		{
			if (!CanDelete) { return; }

			ICollection result = null;
			int iIndex = this._listGroups.SelectedIndex;

			BeginUpdate();
			_listGroups.BeginUpdate();

			try
			{
				Properties.ExecuteCommand(ang.DeleteDynamicColumnGroup, new int[1]
				{
				iIndex
				}, out result);

				SetInitialValues();

				// Keeps the same position after a delete, or moves to the new last item. With 3
				// items, deleting index 2 leaves 2 and selects index 1, while deleting index 0
				// selects the new item 0.
				if (_listGroups.Items.Count > 0 &&
					iIndex >= _listGroups.Items.Count)
				{
					_listGroups.SelectedIndex = _listGroups.Items.Count - 1;
				}
				else
				{
					_listGroups.SelectedIndex = _listGroups.Items.Count == 0 ? -1 : iIndex;
				}
				OnSelectedGroupingChanged();
			}
			finally
			{
				_listGroups.EndUpdate();
				EndUpdate();
			}
		}

		public DesignColumnGroupingCollection ColumnGroupings
		{
			get
			{
				return _groupings;
			}
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			_cachedSize = Size.Empty;
			base.OnLayout(levent);
			DoLayout();
		}

		private Size DoLayout()
		{
			// Returns the cached size when it is still valid; before initialization it returns
			// Size.Empty without laying out.
			if (_cachedSize != Size.Empty || !_isInitialized)
				return _cachedSize;
			using (new SuspendLayoutTransaction(this, true))
			{
				int gap = LayoutUtils.GetGap(ControlRendering, _controlGroup, _childPanel);
				// The wizard panel starts 6 pixels plus the rendering gap below the list group, is
				// indented on the left, and fills the remaining client height.
				_childPanel.SetBounds(LayoutUtils.GetIndention(ControlRendering, _childPanel), _controlGroup.Bottom + gap + 6, ClientSize.Width - LayoutUtils.GetIndention(ControlRendering, _childPanel), ClientSize.Height - (_controlGroup.Bottom + gap + 6));
				int bottom = _childPanel.Bottom;
				_cachedSize = new Size(ClientSize.Width, bottom);
			}
			return _cachedSize;
		}

		#region ISmartPanel
		public Size GetDesiredSize(Size availableSize)
		{
			return this.DoLayout();
		}

		public override Guid UserContext
		{
			// Reports the user context of the page in the wizard's current step.
			get { return _childPanel.WizardGroup.CurrentStep.Page.UserContext;}
		}
		#endregion

		private void _listGroups_BindingContextChanged(object sender, EventArgs e)
		{
			if (_listGroups.Items.Count > 0)
			{
				// Reapplies the index passed to the constructor each time the binding context
				// changes and the list has items.
				_listGroups.SelectedIndex = _selectedGroupIndex;
			}
		}
	}
}
