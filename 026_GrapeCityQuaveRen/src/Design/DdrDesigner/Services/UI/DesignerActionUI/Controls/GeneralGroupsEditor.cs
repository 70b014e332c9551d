/*
 * Edits one grouping through a panel: a name field, a grid of group-on expressions, and optional
 * document map label and parent group fields. The constructors store a GroupingWrapper and
 * subscribe to its expression list, then build the controls and bind the grid. ResetGrouping swaps
 * in another wrapper by moving the list subscription and rebinding every editor. Edits to the
 * name, label or parent fields, and changes to the expression list, raise GroupingChanged; name
 * edits also raise GroupingNameChanged. When the grid or the name editor is validated, the result
 * is reported through UserMessageProvider, and an error cancels validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using Control = System.Windows.Forms.Control;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal sealed class GeneralGroupsEditor : DesignerActionContainer, DesignerActionContainersFactory.IGroupsEditor
	{
		public event EventHandler GroupingNameChanged;
		public event EventHandler GroupingChanged;

		private TypedValueEditor _typedValueName;
		private LabelEx _labelGroupOn;
		private DataGridView _gridGroupExpressions;
		private TypedValueEditor _typedValueDocumentMapLabel;
		private TypedValueEditor _typedValueParentGroup;

		private GroupingWrapper _grouping;
		private readonly bool _isDetail;
		private readonly bool _excludeParentGroup;
		private readonly bool _excludeMapLabel;
		/// <summary>
		/// Set when SetFocus runs while the panel is hidden, and cleared once the first grid cell
		/// enters edit mode.
		/// </summary>
		private bool _needsFocus;
		/// <summary>
		/// Name put back by OnExpressionValidating when expressions exist but the name was cleared;
		/// stays empty unless ResetGrouping or SetInitialGroupName sets it.
		/// </summary>
		private string _initialGroupName = string.Empty;

		private AssociatedControlGroup _groupOnControlGroup;

		public GeneralGroupsEditor(IServiceProvider serviceProvider, bool isDetail)
			: this(serviceProvider, null, CommonSmartPanel.DocumentMapLabel, isDetail)
		{
		}

		public GeneralGroupsEditor(IServiceProvider serviceProvider, string labelCaption)
			: this(serviceProvider, null, labelCaption, false)
		{
		}

		public GeneralGroupsEditor(IServiceProvider serviceProvider, GroupingWrapper grouping, bool isDetail)
			: this(serviceProvider, grouping, CommonSmartPanel.DocumentMapLabel, isDetail)
		{
		}
		public GeneralGroupsEditor(IServiceProvider serviceProvider, GroupingWrapper grouping, string labelCaption, bool isDetail)
			: this(serviceProvider, grouping, labelCaption, isDetail, false, false)
		{
		}

		public GeneralGroupsEditor(IServiceProvider serviceProvider, GroupingWrapper grouping, bool isDetail, bool excludeParentGroupAndMapLabel)
			: this(serviceProvider, grouping, CommonSmartPanel.DocumentMapLabel, isDetail, excludeParentGroupAndMapLabel, excludeParentGroupAndMapLabel)
		{
		}

		public GeneralGroupsEditor(IServiceProvider serviceProvider, GroupingWrapper grouping, string labelCaption, bool isDetail, bool excludeParentGroup, bool excludeMapLabel)
			: base(serviceProvider)
		{
			// A null grouping becomes an empty wrapper, so later code can read _grouping without
			// null checks.
			if (grouping == null)
			{
				grouping = new GroupingWrapper();
			}
			_isDetail = isDetail;
			_grouping = grouping;
			AttachedGroupExpressionsEvents();
			_excludeParentGroup = excludeParentGroup;
			// The exclude flags must be set before InitializeComponent, which reads them to decide
			// which editors to create; the label and parent fields stay null when excluded.
			_excludeMapLabel = excludeMapLabel;
			InitializeComponent(labelCaption);
			BindExpressionGrid();
		}

		public void ResetGrouping(GroupingWrapper grouping)
		{
			// The handler is removed from the old list first, so the replaced wrapper can no
			// longer raise GroupingChanged on this panel.
			DetachGroupExpressionsEvents();
			_grouping = grouping;
			AttachedGroupExpressionsEvents();
			_initialGroupName = _grouping.Name;
			// These editors exist only when not excluded, hence the guards.
			if (!_excludeMapLabel)
			{
				_typedValueDocumentMapLabel.ComponentProperty = ComponentProperty.Create(_grouping, "Label");
			}
			if (!_excludeParentGroup)
			{
				_typedValueParentGroup.ComponentProperty = ComponentProperty.Create(_grouping, "Parent");
			}
			_typedValueName.ComponentProperty = ComponentProperty.Create(_grouping, "Name");
			BindExpressionGrid();
		}

		private void AttachedGroupExpressionsEvents()
		{
			if (_grouping != null && _grouping.GroupExpressions != null)
			{
				_grouping.GroupExpressions.ListChanged += OnGroupExpressionsChanged;
			}
		}

		private void DetachGroupExpressionsEvents()
		{
			if (_grouping != null && _grouping.GroupExpressions != null)
			{
				_grouping.GroupExpressions.ListChanged -= OnGroupExpressionsChanged;
			}
		}

		public void SetInitialGroupName(string name)
		{
			_initialGroupName = name;
		}

		/// <summary>
		/// Creates the editors, wires their events and adds them in the order name, group-on grid,
		/// map label, parent group; the row height is a default ComboBox's height plus 3 so the
		/// combo editor fits in a row.
		/// </summary>
		private void InitializeComponent(string labelCaption)
		{
			_typedValueName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.Name, _grouping, "Name");
			_labelGroupOn = new LabelEx(ServiceProvider, null);
			_gridGroupExpressions = DataGridEx.SmartPanelGrid(ServiceProvider);
			ComponentsToDispose.Add(_gridGroupExpressions);
			if (!_excludeMapLabel)
			{
				_typedValueDocumentMapLabel = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, labelCaption, _grouping, "Label");
			}
			if (!_excludeParentGroup)
			{
				_typedValueParentGroup = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.ParentGroup, _grouping, "Parent");
			}
			using (new SuspendLayoutTransaction(this, true))
			{
				Controls.Clear();

				_typedValueName.ValueChanged += NameValueChanged;
				_typedValueName.Validating += OnNameChanging;
				_typedValueName.TabIndex = 0;
				if (!_excludeMapLabel)
				{
					_typedValueDocumentMapLabel.ValueChanged += OnValueChanged;
				}
				if (!_excludeParentGroup)
				{
					_typedValueParentGroup.ValueChanged += OnValueChanged;
				}

				_labelGroupOn.Text = CommonSmartPanel.GroupOn;
				_labelGroupOn.AutoSize = true;
				_labelGroupOn.TabStop = false;

				_gridGroupExpressions.BorderStyle = BorderStyle.None;
				_gridGroupExpressions.TabIndex = 0;
				_gridGroupExpressions.Validating += OnExpressionValidating;
				_gridGroupExpressions.RowHeadersVisible = false;
				_gridGroupExpressions.RowTemplate.Height = new ComboBox().Height + 3;

				var expressionColumn = new DataGridViewComboboxColumnEx(ServiceProvider)
				{
					DataPropertyName = "Expression",
					HeaderText = ExpressionInfoWrapper.ExpressionColumnHeaderText,
					Width = _gridGroupExpressions.Width,
					DropDownStyle = ComboBoxStyle.DropDown,
					AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill
				};
				_gridGroupExpressions.Columns.Add(expressionColumn);

				_groupOnControlGroup = new AssociatedControlGroup(_labelGroupOn, _gridGroupExpressions, ServiceProvider);

				Controls.Add(_typedValueName);
				Controls.Add(_groupOnControlGroup);
				if (!_excludeMapLabel)
				{
					Controls.Add(_typedValueDocumentMapLabel);
				}
				if (!_excludeParentGroup)
				{
					Controls.Add(_typedValueParentGroup);
				}
			}
		}

		private void NameValueChanged(object sender, EventArgs e)
		{
			if (GroupingNameChanged != null)
			{
				GroupingNameChanged(sender, e);
			}
			OnGroupingChanged();
		}

		private void OnValueChanged(object sender, EventArgs e)
		{
			OnGroupingChanged();
		}

		private void OnGroupingChanged()
		{
			if (GroupingChanged != null)
				GroupingChanged(this, new EventArgs());
		}

		/// <summary>
		/// The grid binds directly to the wrapper's expression list, and its drop-down items are
		/// rebuilt on every bind; SetFocus runs in finally, so it is attempted even if binding
		/// throws.
		/// </summary>
		private void BindExpressionGrid()
		{
			try
			{
				_gridGroupExpressions.DataSource = _grouping.GroupExpressions;
				((DataGridViewComboboxColumnEx)_gridGroupExpressions.Columns[0]).DropDownItems = ExpressionComboDropDown(ServiceProvider).Cast<object>().ToArray();
			}
			finally
			{
				SetFocus();
			}
		}

		/// <summary>
		/// Yields the localized string for each key in ValueExpression, then the field names of the
		/// selected components' dataset, if any are returned.
		/// </summary>
		private static IEnumerable<string> ExpressionComboDropDown(IServiceProvider serviceProvider)
		{
			foreach (Resources.Ddr.Resources.ResourceKey k in ValueExpression)
			{
				yield return Resources.Ddr.Resources.GetString(k);
			}
			var additional = Utils.GetFieldsForSelectedComponentsDataSet(serviceProvider);
			if (additional != null)
				foreach (string f in additional)
				{
					yield return f;
				}
		}

		private void OnExpressionValidating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Example: the initial name was "Group1", one expression row exists and the user
			// cleared the name; the name is reset to "Group1" in both the editor and the wrapper,
			// so Validate does not report an empty name.
			if (HasGroupExpression && _grouping.Name.Length == 0 && _initialGroupName.Length > 0)
			{
				_typedValueName.Value = _initialGroupName;
				_grouping.Name = _initialGroupName;
			}

			OnGroupingChanged();

			var validation = Validate();
			UserMessageProvider.SetMessage(validation);

			// Cancelling Validating keeps focus in the grid until the grouping is valid.
			if (validation.Kind != MessageKind.None)
				e.Cancel = true;
		}

		protected override void Dispose(bool disposing)
		{
			// Handlers are removed and the DataSource cleared, so that neither the grid nor the
			// expression list still points back to this panel after disposal.
			if (_gridGroupExpressions != null)
			{
				_gridGroupExpressions.Validating -= OnExpressionValidating;
				_gridGroupExpressions.DataSource = null;
			}
			if (_typedValueName != null)
			{
				_typedValueName.ValueChanged -= NameValueChanged;
				_typedValueName.Validating -= OnNameChanging;
			}
			if (_typedValueDocumentMapLabel != null)
			{
				_typedValueDocumentMapLabel.ValueChanged -= OnValueChanged;
			}
			if (_typedValueParentGroup != null)
			{
				_typedValueParentGroup.ValueChanged -= OnValueChanged;
			}

			DetachGroupExpressionsEvents();

			base.Dispose(disposing);
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			// Keeps the grid as wide as the panel on every layout pass.
			_gridGroupExpressions.Width = ClientSize.Width;
		}

		private UserMessage Validate()
		{
			UserMessage? userMessage = null;

			// A disabled grid skips the check entirely.
			if (_gridGroupExpressions != null && _gridGroupExpressions.Enabled)
			{
				// It is an error when expressions exist but the name is empty, or, for a
				// non-detail grouping, when a name exists without expressions; a detail grouping
				// may have a name and no expressions.
				if ((HasGroupExpression && _grouping.Name.Length == 0) || ((!_isDetail && _grouping.Name.Length > 0) && (!HasGroupExpression)))
				{
					userMessage = new UserMessage(MessageKind.Error, CommonSmartPanel.InvalidGrouping, _gridGroupExpressions, false);
				}
			}
			return userMessage ?? new UserMessage(MessageKind.None, string.Empty, _gridGroupExpressions, true);
		}

		private bool HasGroupExpression
		{
			get { return _grouping.GroupExpressions.Count > 0; }
		}

		private void OnNameChanging(object sender, System.ComponentModel.CancelEventArgs e)
		{
			var editor = (TypedValueEditor)sender;
			UserMessage message = new UserMessage(MessageKind.None, string.Empty, editor, true);
			try
			{
				// Empty names pass; any other name must satisfy Utils.IsValidCLRIdentifier. A
				// valid name still publishes a None message, which replaces an earlier error.
				if(editor.Enabled && !string.IsNullOrEmpty(editor.Value.ToString()) && !IsValidName(editor.Value.ToString()))
				{
					message = new UserMessage(MessageKind.Error, CommonSmartPanel.InvalidTableGroupName, editor, true);
					e.Cancel = true;
				}
			}
			finally
			{
				// Runs in finally, so a message is published even if the check throws.
				if(UserMessageProvider != null)
				{
					UserMessageProvider.SetMessage(message);
				}
			}
		}

		private static bool IsValidName(string name)
		{
			return Utils.IsValidCLRIdentifier(name);
		}

		private void OnGroupExpressionsChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
		{
			OnGroupingChanged();
		}

		/// <summary>
		/// Attempts to set the focus to this panel's first editable cell.
		/// </summary>
		public void SetFocus()
		{
			// A hidden panel cannot take focus, so the request is only recorded.
			if (!Visible)
			{
				_needsFocus = true;
				return;
			}

			// The method gives up without clearing _needsFocus when there is no column, when the
			// first column is not the combo column, or when there are no rows.
			if (_gridGroupExpressions.Columns.Count == 0)
			{
				return;
			}
			if (!(_gridGroupExpressions.Columns[0] is DataGridViewComboboxColumnEx))
			{
				return;
			}
			if (_gridGroupExpressions.Rows.Count == 0)
			{
				return;
			}
			_gridGroupExpressions.CurrentCell = _gridGroupExpressions.Rows[0].Cells[0];
			// Passing false starts editing without selecting the cell's whole content.
			_gridGroupExpressions.BeginEdit(false);
			_needsFocus = false;
		}

		public void SetGridHeight(int height)
		{
			_gridGroupExpressions.Height = height;
		}
	}
}
