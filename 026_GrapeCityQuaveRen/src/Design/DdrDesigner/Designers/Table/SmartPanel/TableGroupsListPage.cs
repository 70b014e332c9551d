/*
 * Lists the table's groups in a list box with a collection toolbar and hosts a child smart panel
 * whose pages edit the selected group. The report's TableGroups property is wrapped in a
 * DesignTableGroupCollection that serves as the list's data source. Toolbar actions (add, delete,
 * move up, move down) run designer commands inside a ComponentUpdate scope, rebuild or reorder the
 * collection and reselect an item. A BeginUpdate/EndUpdate counter defers the selection-changed
 * notification until the outermost update ends, so child pages see one change after the edit. An
 * optional starting index is applied once, when the list's binding context changes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table.SmartPanel
{
	internal class TableGroupsListPage : TableGroupsPageBase, ILayoutElement, ISortableCollectionWithAddEditor
	{
		#region Private fileds

		/// <summary>
		/// int.MinValue means no starting selection was requested.
		/// </summary>
		public TableGroupsListPage(TableDesigner tableDesigner)
			: this(tableDesigner, int.MinValue)
		{
		}

		private Size _cachedSize = Size.Empty;
		#region Components

		private CollectionToolbar _collectionToolbar;
		private ListBoxEx _listGroups;
		private DesignTableGroupCollection _tableGroups;
		private SmartPanelControl _childPanel;
		private AssociatedControlGroup _controlGroup;
		private bool _isInitialized;
		/// <summary>
		/// Requested starting index, or int.MinValue for none; it is consumed once in
		/// _listGroups_BindingContextChanged.
		/// </summary>
		private int _selectedGroupIndex;

		/// <summary>
		/// Nesting depth of BeginUpdate calls; while above zero, selection notifications are
		/// deferred.
		/// </summary>
		private int _supressSelectedTableGroupChanged;
		/// <summary>
		/// Records that a notification was deferred, so EndUpdate fires it when the depth returns
		/// to zero.
		/// </summary>
		private bool _isSelectedTableGroupChangePending;

		#endregion

		#endregion

		#region Public fileds

		/// <summary>
		/// SetInitialValues runs before InitializeComponent, so its BindListBox call returns early
		/// because _listGroups is still null; the BindListBox call that follows performs the actual
		/// binding.
		/// </summary>
		public TableGroupsListPage(TableDesigner tableDesigner, int groupIndex)
			: base(tableDesigner)
		{
			_selectedGroupIndex = groupIndex;
			_supressSelectedTableGroupChanged = 0;
			_isSelectedTableGroupChangePending = false;
			SetInitialValues();
			InitializeComponent();
			BindListBox();
		}

		/// <summary>
		/// Initializes designer's components.
		/// </summary>
		private void InitializeComponent()
		{
			_isInitialized = false;

			Controls.Clear();

			_listGroups = new ListBoxEx(ServiceProvider, null);

			_collectionToolbar = new CollectionToolbar(this, ServiceProvider);

			_childPanel = new SmartPanelControl(ServiceProvider);

			SuspendLayout();

			_listGroups.BorderStyle = BorderStyle.None;
			_listGroups.IntegralHeight = false;
			_listGroups.TabIndex = 0;
			_listGroups.SelectedIndexChanged += OnListGroups_SelectedIndexChanged;

			_controlGroup = new AssociatedControlGroup(_collectionToolbar, _listGroups, ServiceProvider);
			_controlGroup.BorderStyle = BorderStyle.FixedSingle;

			_childPanel.WizardGroup = TableSmartPanelBuilder.BuildTableGroupsChildSmartPanel(TableDesigner, this);
			_childPanel.Style = SmartPanelStyle.DocumentView;
			_childPanel.Enabled = false;

			Controls.Add(_controlGroup);
			Controls.Add(_childPanel);

			ResumeLayout(false);

			_isInitialized = true;
		}

		/// <summary>
		/// Refreshes the name of the selected collection item.
		/// </summary>
		public void RefreshTableGroupName()
		{
			// Force an update of the list display.
			_tableGroups.NotifyListItemChanged(TableGroup);
		}

		/// <summary>
		/// Checks if the given string is unique to the Name property of all TableGroup objects in the TableGroups collection. 
		/// </summary>
		/// <param name="name">String to compare to</param>
		public bool CheckForUniqueTableGroupName(string name)
		{
			// Returns false as soon as the name is seen twice, so a name held by only one group,
			// such as the group being renamed, counts as unique. Example: with names A, B, A, "A"
			// gives false at the third item and "B" gives true.
			int cnt = 0;
			foreach (DesignTableGroup dtg in _tableGroups)
			{
				if (dtg.Name == name)
				{
					cnt++;
				}
				if (cnt > 1)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Event hook. Updates the currently selected item in <see cref="TableGroups"/> on list item selection change.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event data.</param>
		private void OnListGroups_SelectedIndexChanged(object sender, EventArgs e)
		{
			OnSelectedTableGroupChanged();
		}

		/// <summary>
		/// Sets the controls initial values based on the property value.
		/// </summary>
		public void SetInitialValues()
		{
			// If the property or its descriptor is missing, _tableGroups keeps its previous value.
			object collection = Properties["TableGroups"];
			PropertyDescriptor collectionProperty = Properties.GetPropertyDescriptor("TableGroups");
			if (collection != null && collectionProperty != null)
			{
				// Each call creates a new wrapper, which BindListBox then sets as the list's data
				// source.
				_tableGroups = new DesignTableGroupCollection((PageReportModel.TableGroupCollection)collection);
			}
			BindListBox();
		}

		/// <summary>
		/// Equals -1 when nothing is selected.
		/// </summary>
		public int TableGroupIndex { get { return _listGroups.SelectedIndex; } }

		public DesignTableGroup TableGroup
		{
			get
			{
				int idx = _listGroups.SelectedIndex;

				if (TableGroups == null || TableGroups.Count == 0 || idx > TableGroups.Count)
				{
					return null;
				}

				// With no list selection, falls back to the pending starting index if one is set,
				// otherwise to the first group.
				if (idx == -1 && TableGroups.Count > 0)
				{
					if (_selectedGroupIndex != int.MinValue)
						return TableGroups[_selectedGroupIndex];
					return TableGroups[0];
				}

				return TableGroups[idx];
			}
		}

		/// <summary>
		/// Begins supressing dispatching of the <see cref="TableGroupsPageBase.SelectedTableGroupChanged"/> event.
		/// </summary>
		private void BeginUpdate()
		{
			_supressSelectedTableGroupChanged++;
		}

		/// <summary>
		/// Stops supressing dispatching of the <see cref="TableGroupsPageBase.SelectedTableGroupChanged"/> event.
		/// Fires the event if it was being suppressed in BeginUpdate.
		/// </summary>
		private void EndUpdate()
		{
			_supressSelectedTableGroupChanged--;
			if (_supressSelectedTableGroupChanged == 0 && _isSelectedTableGroupChangePending)
			{
				OnSelectedTableGroupChanged();
			}
		}

		/// <summary>
		/// Notifies other pages that the selected group was changed.
		/// </summary>
		protected override void OnSelectedTableGroupChanged()
		{
			// The child panel's enabled state is refreshed even when the notification is deferred.
			SetChildPanelEnabledState();
			if (_supressSelectedTableGroupChanged > 0)
			{
				_isSelectedTableGroupChangePending = true;
				return;
			}

			// Raises ItemChanged first, then the base event for other pages, then clears the
			// pending flag and updates the tab state.
			OnItemChanged();
			base.OnSelectedTableGroupChanged();
			_isSelectedTableGroupChangePending = false;
			CheckStateOfTabs();
		}

		public void CheckStateOfTabs()
		{
			if (SelectedTableGroup == null)
			{
				return;
			}

			// Whether the other tabs are usable depends on the selected group having a non-empty
			// group expression.
			_childPanel.SetStateOfNonactiveTabs(SelectedTableGroup.HasNotEmptyGroupExpression);
		}

		/// <summary>
		/// Disposes the wizard group built by TableSmartPanelBuilder before the base disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_childPanel.WizardGroup != null)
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

			_listGroups.DataSource = TableGroups;

			_listGroups.BindingContextChanged += new EventHandler(_listGroups_BindingContextChanged);
			SetChildPanelEnabledState();
		}

		private void SetChildPanelEnabledState()
		{
			// The child panel is disabled whenever the collection is empty.
			_childPanel.Enabled = TableGroups.Count > 0;
		}

		#endregion

		#region Public and protected methods and properties
		#region ISortableCollectionWithAddEditor Members

		public ICollection GetEntries() { return TableGroups; }

		public void MoveUp()
		{
			if (!CanMoveUp)
				return;

			ICollection warnings = null;
			int selectedIndex = _listGroups.SelectedIndex;
			// Inside this scope, OnSelectedTableGroupChanged only sets the pending flag; EndUpdate
			// in the finally block then fires it once after the move.
			BeginUpdate();
			_listGroups.BeginUpdate();
			try
			{
				using (new ComponentUpdate(Table))
				{
					TableGroups.MoveUp(selectedIndex);
					// Refreshes the table after the reorder; the command is passed index 0.
					Properties.ExecuteCommand(DdrCommands.UpdateTable, new int[] { 0 }, out warnings);
					OnSelectedTableGroupChanged();
				}
			}
			finally
			{
				_listGroups.EndUpdate();
				EndUpdate();
			}
		}

		public void MoveDown()
		{
			if (!CanMoveDown)
				return;

			ICollection warnings = null;
			int selectedIndex = _listGroups.SelectedIndex;
			BeginUpdate();
			_listGroups.BeginUpdate();
			try
			{
				using (new ComponentUpdate(Table))
				{
					TableGroups.MoveDown(selectedIndex);
					Properties.ExecuteCommand(DdrCommands.UpdateTable, new int[] { 0 }, out warnings);
					OnSelectedTableGroupChanged();
				}
			}
			finally
			{
				_listGroups.EndUpdate();
				EndUpdate();
			}
		}

		public void AddItem()
		{
			// Returns the wizard to its first step before the new group is edited.
			_childPanel.WizardGroup.CurrentStepIndex = 0;
			ICollection warnings = null;

			BeginUpdate();
			_listGroups.BeginUpdate();
			try
			{
				using (new ComponentUpdate(Table))
				{
					// Inserting at index Count appends the group; SetInitialValues then rebinds
					// the list, and the last item is selected.
					Properties.ExecuteCommand(DdrCommands.InsertGroup, new int[] { TableGroups.Count }, out warnings);
					SetInitialValues();
					_listGroups.SelectedIndex = _listGroups.Items.Count - 1;
					OnSelectedTableGroupChanged();
					_childPanel.ShowFirstTab();
				}
			}
			finally
			{
				_listGroups.EndUpdate();
				EndUpdate();
			}
		}

		public void Delete()
		{
			if (!CanDelete)
				return;

			// When the only group is being removed, the child panel is switched to its first tab
			// first.
			if (TableGroups.Count == 1)
			{
				_childPanel.ShowFirstTab();
			}
			int index = _listGroups.SelectedIndex;
			BeginUpdate();
			_listGroups.BeginUpdate();
			try
			{
				using (new ComponentUpdate(Table))
				{
					TableDesigner.DeleteGroups(new int[] { index });
					SetInitialValues();
					// Keeps the selection in range. Example: with 3 groups, deleting index 2
					// leaves 2 items, so index 1 is selected; deleting index 0 selects the new
					// item 0. Deleting the only group leaves -1.
					if (_listGroups.Items.Count > 0 && index >= _listGroups.Items.Count)
					{
						_listGroups.SelectedIndex = _listGroups.Items.Count - 1;
					}
					else
					{
						_listGroups.SelectedIndex = _listGroups.Items.Count == 0 ? -1 : index;
					}
					OnSelectedTableGroupChanged();
				}
			}
			finally
			{
				_listGroups.EndUpdate();
				EndUpdate();
			}
		}

		public event EventHandler ItemChanged;
		private void OnItemChanged()
		{
			EventHandler handler = ItemChanged;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// CanMoveUp is false at the first item and CanMoveDown is false at the last.
		/// </summary>
		public bool CanMoveDown => _listGroups.SelectedIndex < _listGroups.Items.Count - 1;

		public bool CanMoveUp => _listGroups.SelectedIndex > 0;

		public DesignTableGroupCollection TableGroups => _tableGroups;

		public bool CanDelete => _listGroups.SelectedIndex >= 0;

		#endregion


		#region Layout

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);

			if (_listGroups == null)
			{
				return;
			}

			_cachedSize = Size.Empty;

			DoLayout();
		}

		private Size DoLayout()
		{
			if (_isInitialized && _cachedSize == Size.Empty)
			{
				using (new SuspendLayoutTransaction(this, /*recursive:*/ true))
				{
					int gap = LayoutUtils.GetGap(ControlRendering, _controlGroup, _childPanel);
					// Adds 6 extra pixels below the toolbar and list group.
					int yPos = _controlGroup.Bottom + gap + 6;

					int indention = LayoutUtils.GetIndention(ControlRendering, _childPanel);
					// The child panel fills the remaining client height below the list.
					_childPanel.SetBounds(indention, yPos, ClientSize.Width - indention, ClientSize.Height - yPos);
					yPos = _childPanel.Bottom;

					_cachedSize = new Size(ClientSize.Width, yPos);
				}
			}
			return _cachedSize;
		}

		Size ILayoutElement.GetDesiredSize(Size availableSize)
		{
			return DoLayout();
		}

		/// <summary>
		/// Help context comes from the page of the wizard's current step.
		/// </summary>
		public override Guid UserContext => _childPanel.WizardGroup.CurrentStep.Page.UserContext;

		private void _listGroups_BindingContextChanged(object sender, EventArgs e)
		{
			// Applies the requested index once items exist, then clears it so later binding
			// changes do not reset the user's selection.
			if (_selectedGroupIndex != int.MinValue && _listGroups.Items.Count > 0)
			{
				_listGroups.SelectedIndex = _selectedGroupIndex;
				_selectedGroupIndex = int.MinValue;
			}
		}

		#endregion
		#endregion
	}
}
