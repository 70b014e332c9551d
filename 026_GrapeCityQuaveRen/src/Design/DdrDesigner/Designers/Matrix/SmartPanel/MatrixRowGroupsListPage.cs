/*
 * Lists the matrix's row groupings in a list box with a toolbar, and hosts a child smart panel
 * built by MatrixSmartPanelBuilder that edits the selected group. Add, delete and move each run a
 * designer command through Properties, then rebuild or reorder the DesignRowGroupingCollection
 * bound to the list. Selection changes go through OnSelectedGroupingChanged, which raises
 * ItemChanged and the base event. Inside an edit, BeginUpdate and EndUpdate hold these back and
 * replay a single one at the outermost EndUpdate.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
	sealed internal class MatrixRowGroupsListPage : MatrixGroupsPageBase, ILayoutElement, ISortableCollectionWithAddEditor
	{
		#region private_fields
		private SmartPanelControl _childPanel;
		private bool _isInitialized = false;

		private CollectionToolbar _collectionToolbar;
		private ListBoxEx _listGroups;
		private AssociatedControlGroup _controlGroup;
		private DesignRowGroupingCollection _groupings;
		/// <summary>
		/// Index to select once the list binding is ready; it is clamped to the item range after a
		/// delete.
		/// </summary>
		private int _selectedGroupIndex;
		/// <summary>
		/// Nesting depth of BeginUpdate; notifications are deferred while it is above zero.
		/// </summary>
		private int _supressSelectedGroupingChanged;
		/// <summary>
		/// Set when a notification was swallowed during an update, so that EndUpdate can replay it.
		/// </summary>
		private bool _isSelectedGroupingChangePending;
		private Size _cachedSize = Size.Empty;
		#endregion

		#region public_methods
		public MatrixRowGroupsListPage(MatrixDesigner matrixDesigner, int selectedGroupIndex)
			: base(matrixDesigner, "RowGroups_Panel")
		{
			_selectedGroupIndex = selectedGroupIndex;
			_supressSelectedGroupingChanged = 0;
			_isSelectedGroupingChangePending = false;
			// SetInitialValues runs before the list exists, so its BindListBox call returns early;
			// the explicit BindListBox afterwards binds the newly created list.
			this.SetInitialValues();
			this.InitializeComponent();
			this.BindListBox();
		}

		public MatrixRowGroupsListPage(MatrixDesigner matrixDesigner)
			: this(matrixDesigner, 0)
		{
		}

		void InitializeComponent()
		{
			_isInitialized = false;
			_childPanel = new SmartPanelControl(ServiceProvider);
			_listGroups = new ListBoxEx(ServiceProvider, null);
			_collectionToolbar = new CollectionToolbar(this, ServiceProvider);
			_childPanel = new SmartPanelControl(ServiceProvider);

			using (new SuspendLayoutTransaction(this, true))
			{
				this.Controls.Clear();

				_listGroups.BorderStyle = BorderStyle.None;
				_listGroups.IntegralHeight = false;
				_listGroups.TabIndex = 0;
				_listGroups.SelectedIndexChanged += new EventHandler(this.OnSelectedIndexChanged);

				_controlGroup = new AssociatedControlGroup(_collectionToolbar, _listGroups, ServiceProvider);
				_controlGroup.BorderStyle = BorderStyle.FixedSingle;

				_childPanel.WizardGroup = MatrixSmartPanelBuilder.BuildRowGroupsSmartPanel(this.MatrixDesigner, this);
				_childPanel.Style = SmartPanelStyle.DocumentView;

				this.Controls.Add(_controlGroup);
				this.Controls.Add(_childPanel);
				_isInitialized = true;
			}
		}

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
			OnSelectedGroupingChanged();
		}

		public void SetInitialValues()
		{
			_groupings = new DesignRowGroupingCollection(this.Matrix.RowGroupings, this.Matrix);
			BindListBox();
		}

		public void RefreshGroupingName()
		{
			this.RowGroupings.NotifyListItemChanged(this.RowGrouping);
		}

		/// <summary>
		/// A single match counts as unique, because the grouping being renamed already carries the
		/// name. For names A, B, A and the name A, the counter reaches 2 at the third item and the
		/// method returns false.
		/// </summary>
		public bool CheckForUniqueGroupingName(string name)
		{
			int counter = 0;
			foreach (DesignRowGrouping grouping in this.RowGroupings)
			{
				if (grouping.Name == name)
					counter++;
				if (counter > 1)
					return false;
			}

			return true;
		}

		public int RowGroupingIndex
		{
			get
			{
				return _listGroups.SelectedIndex;
			}
		}

		public DesignRowGrouping RowGrouping
		{
			get
			{
				int index = _listGroups.SelectedIndex;
				// A missing or empty collection gives null; with no selection (-1), the first
				// grouping is returned.
				if (this.RowGroupings == null || this.RowGroupings.Count == 0 || index > this.RowGroupings.Count)
					return null;
				if (index == -1 && this.RowGroupings.Count > 0)
					return this.RowGroupings[0];
				return this.RowGroupings[_listGroups.SelectedIndex];
			}
		}
		#endregion

		#region private_methods

		void BeginUpdate()
		{
			_supressSelectedGroupingChanged++;
		}

		/// <summary>
		/// Only the outermost EndUpdate, where the counter is back at 0, replays a pending
		/// notification.
		/// </summary>
		void EndUpdate()
		{
			_supressSelectedGroupingChanged--;
			if (_supressSelectedGroupingChanged == 0 && _isSelectedGroupingChangePending)
			{
				OnSelectedGroupingChanged();
			}
		}

		/// <summary>
		/// While updates are suppressed this only marks the notification pending; otherwise it
		/// raises ItemChanged, then the base event, and clears the flag.
		/// </summary>
		protected override void OnSelectedGroupingChanged()
		{
			if (_supressSelectedGroupingChanged > 0)
			{
				_isSelectedGroupingChangePending = true;
				return;
			}
			OnItemChanged();
			base.OnSelectedGroupingChanged();
			_isSelectedGroupingChangePending = false;
		}

		void BindListBox()
		{
			if (_listGroups == null)
				return;
			_listGroups.DisplayMember = "Name";
			_listGroups.ValueMember = "Name";
			_listGroups.DataSource = RowGroupings;
			_listGroups.BindingContextChanged += new EventHandler(_listGroups_BindingContextChanged);
		}

		public bool CanDelete
		{
			get
			{
				// With only one item this is false, so the last remaining grouping cannot be
				// deleted.
				return _listGroups.SelectedIndex >= 0 && _listGroups.Items.Count > 1;
			}
		}

		public ICollection GetEntries()
		{
			return RowGroupings;
		}

		public event EventHandler ItemChanged;

		void OnItemChanged()
		{
			var handler = ItemChanged;
			handler?.Invoke(this, EventArgs.Empty);
		}

		public bool CanMoveDown
		{
			get
			{
				return _listGroups.SelectedIndex < _listGroups.Items.Count - 1;
			}
		}
		public void MoveUp()
		{
			if (!CanMoveUp)
				return;
			int index = _listGroups.SelectedIndex;
			this.BeginUpdate();
			this._listGroups.BeginUpdate();
			try
			{
				RowGroupings.MoveUp(index);
				// UpdateMatrix runs after the collection is reordered; the
				// OnSelectedGroupingChanged call that follows is only marked pending here and
				// fires from EndUpdate.
				Properties.ExecuteCommand(DdrCommands.UpdateMatrix, new int[1], out ICollection cookie);
				OnSelectedGroupingChanged();
			}
			finally
			{
				this._listGroups.EndUpdate();
				this.EndUpdate();
			}
		}

		public void MoveDown()
		{
			if (!CanMoveDown)
				return;
			int index = _listGroups.SelectedIndex;
			this.BeginUpdate();
			this._listGroups.BeginUpdate();
			try
			{
				RowGroupings.MoveDown(index);
				Properties.ExecuteCommand(DdrCommands.UpdateMatrix, new int[1], out ICollection cookie);
				OnSelectedGroupingChanged();
			}
			finally
			{
				this._listGroups.EndUpdate();
				this.EndUpdate();
			}
		}

		public void AddItem()
		{
			// Returns the child wizard to its first step before the new group is selected.
			this._childPanel.WizardGroup.CurrentStepIndex = 0;
			this.BeginUpdate();
			this._listGroups.BeginUpdate();
			try
			{
				Properties.ExecuteCommand(DdrCommands.AddRowGroup, new int[1], out ICollection cookie);
				// The command changes Matrix.RowGroupings, so the design collection is rebuilt and
				// rebound before the new last item is selected.
				SetInitialValues();
				this._listGroups.SelectedIndex = this._listGroups.Items.Count - 1;
				OnSelectedGroupingChanged();
			}
			finally
			{
				this._listGroups.EndUpdate();
				this.EndUpdate();
			}
		}


		/// <summary>
		/// Maps the list selection to its position in the model's RowGroupings; any exception on
		/// the way yields -1.
		/// </summary>
		int GetRowGroupingRealIndex()
		{
			int index = -1;
			try
			{
				DesignRowGrouping rowGroup = (DesignRowGrouping)(_listGroups.DataSource as DesignRowGroupingCollection)[_listGroups.SelectedIndex];
				index = Matrix.RowGroupings.IndexOf((PageReportModel.RowGrouping)rowGroup);
			}
			catch { }

			return index;
		}

		public void Delete()
		{
			if (!CanDelete)
				return;

			int index = _listGroups.SelectedIndex;
			if (_selectedGroupIndex == index)
			{
				_selectedGroupIndex = 0;
			}
			this.BeginUpdate();
			this._listGroups.BeginUpdate();
			try
			{
				Properties.ExecuteCommand(DdrCommands.DeleteDynamicRowGroup, new int[] { GetRowGroupingRealIndex() }, out ICollection cookie);
				SetInitialValues();
				// Keeps the same position if it still exists and otherwise selects the new last
				// item. For example, deleting index 2 of 3 items leaves 2 items, so the selection
				// moves to index 1.
				if (_listGroups.Items.Count > 0 && index >= _listGroups.Items.Count)
				{
					this._listGroups.SelectedIndex = _listGroups.Items.Count - 1;
				}
				else
				{
					this._listGroups.SelectedIndex = _listGroups.Items.Count == 0 ? -1 : index;
				}
				OnSelectedGroupingChanged();

				if (this._selectedGroupIndex >= this._listGroups.Items.Count)
				{
					this._selectedGroupIndex = this._listGroups.Items.Count - 1;
				}
			}
			finally
			{
				this._listGroups.EndUpdate();
				this.EndUpdate();
			}
		}

		public bool CanMoveUp
		{
			get
			{
				return _listGroups.SelectedIndex > 0;
			}
		}

		DesignRowGroupingCollection RowGroupings
		{
			get { return _groupings; }
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			// Clearing the cache makes DoLayout recompute from the current client size.
			_cachedSize = Size.Empty;
			this.DoLayout();
		}

		private Size DoLayout()
		{
			// Before initialization this returns the empty cached size.
			if (_isInitialized && _cachedSize == Size.Empty)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					// The child panel starts below the list group, plus the rendering gap and 6
					// extra pixels, and fills the rest of the client area. For example, a group
					// bottom of 80 and a gap of 4 give a top of 90.
					int gap = LayoutUtils.GetGap(ControlRendering, _controlGroup, _childPanel);
					int topLimit = _controlGroup.Bottom + gap + 6;
					int indentationBefore = LayoutUtils.GetIndention(ControlRendering, _childPanel);
					_childPanel.SetBounds(indentationBefore, topLimit, this.ClientSize.Width - indentationBefore, this.ClientSize.Height - topLimit);
					topLimit = _childPanel.Bottom;

					// GetDesiredSize reports this size: the client width by the child panel's
					// bottom.
					_cachedSize = new Size(this.ClientSize.Width, topLimit);
				}
			}

			return _cachedSize;
		}

		public Size GetDesiredSize(Size availableSize)
		{
			return DoLayout();
		}

		#endregion

		#region InterfaceImplementations
		#region ISortableCollectionWithAddEditor

		public override Guid UserContext
		{
			get { return _childPanel.WizardGroup.CurrentStep.Page.UserContext; }
		}
		#endregion
		#endregion

		private void _listGroups_BindingContextChanged(object sender, System.EventArgs e)
		{
			// Applies the remembered index once binding has filled the list, and skips it when it
			// is out of range.
			if (_listGroups.Items.Count > 0 && _selectedGroupIndex < _listGroups.Items.Count)
				_listGroups.SelectedIndex = _selectedGroupIndex;
		}

	}
}
