/*
 * Provides a designer panel for editing a grouping. It covers the grouping's name and its list of
 * group-on expressions, and can also show a document map label and a parent group. The constructor
 * hooks the grouping's expression list, builds the table layout and then fills the list box from
 * GroupExpressions; ResetGrouping repeats that binding for another grouping. Selecting a list
 * entry enables the expression combo box and copies the entry's text into it, and the combo box
 * writes its text back to that entry when it loses focus. Edits to the name, label, parent or
 * expression list raise GroupingChanged, and leaving the list box checks that the name and the
 * expressions agree.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using Control = System.Windows.Forms.Control;


namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	/// <summary>
	/// Editor for group settings
	/// </summary>
	[ToolboxItem(false)]
	internal class GeneralGroupsEditor2 : DesignerActionContainer, DesignerActionContainersFactory.IGroupsEditor, INonSortableCollectionWithAddEditor
	{
		/// <summary>
		/// Name that OnExpressionListBoxChanged puts back when the grouping has expressions but its
		/// name was cleared. It stays empty until ResetGrouping or SetInitialGroupName sets it.
		/// </summary>
		private string _initialGroupName = string.Empty;
		/// <summary>
		/// The combo box's LostFocus handler returns early while this latch is closed.
		/// ExpressionComboSelectionChanged runs the expression dialog through ExecuteIfOpen on this
		/// same latch.
		/// </summary>
		private readonly Latch _ignoreFocusLoss = new Latch();
		/// <summary>
		/// When true, ValidateState accepts a grouping that has a name but no group expressions.
		/// </summary>
		private readonly bool _isDetail;

		private TypedValueEditor _typedValueName;
		private TypedValueEditor _typedValueDocumentMapLabel;
		private TypedValueEditor _typedValueParentGroup;

		public event EventHandler GroupingNameChanged;
		public event CancelEventHandler GroupingNameChanging;
		public event EventHandler GroupingChanged;

		/// <summary>
		/// The constructor replaces a null grouping with a new GroupingWrapper, so the members
		/// below dereference it without checks.
		/// </summary>
		private GroupingWrapper _grouping;
		private CollectionToolbar _expressionsToolbar;
		private ListBoxEx _expressionsListBox;
		private ComboBox _expressionsCombobox;
		private TableLayoutPanel _tableLayoutPanel;

		public GeneralGroupsEditor2(IServiceProvider serviceProvider, bool isDetail) : this(serviceProvider, null, CommonSmartPanel.DocumentMapLabel, isDetail)
		{
		}

		public GeneralGroupsEditor2(IServiceProvider serviceProvider, string labelCaption) : this(serviceProvider, null, labelCaption, false)
		{
		}

		public GeneralGroupsEditor2(IServiceProvider serviceProvider, GroupingWrapper grouping, bool isDetail) : this(serviceProvider, grouping, CommonSmartPanel.DocumentMapLabel, isDetail)
		{
		}

		public GeneralGroupsEditor2(IServiceProvider serviceProvider, GroupingWrapper grouping, string labelCaption, bool isDetail) : this(serviceProvider, grouping, labelCaption, isDetail, false, false)
		{
		}

		/// <summary>
		/// A single flag excludes both the parent group editor and the document map label editor.
		/// </summary>
		public GeneralGroupsEditor2(IServiceProvider serviceProvider, GroupingWrapper grouping, bool isDetail, bool excludeParentGroupAndMapLabel) : this(serviceProvider, grouping, CommonSmartPanel.DocumentMapLabel, isDetail, excludeParentGroupAndMapLabel, excludeParentGroupAndMapLabel)
		{
		}

		/// <summary>
		/// Every shorter overload ends here. The map label and parent editors are created only when
		/// their exclude flags are false. The expression list is filled last because
		/// BindExpressionGrid needs the list box and combo box that InitializeComponent creates.
		/// </summary>
		public GeneralGroupsEditor2(IServiceProvider serviceProvider, GroupingWrapper grouping, string labelCaption, bool isDetail, bool excludeParentGroup, bool excludeMapLabel)
			: base(serviceProvider, false)
		{
			if (grouping == null)
				grouping = new GroupingWrapper();

			_isDetail = isDetail;
			_grouping = grouping;
			AttachedGroupExpressionsEvents();

			InitializeComponent(labelCaption, !excludeMapLabel, !excludeParentGroup);
			BindExpressionGrid();
		}
		/// <summary>
		/// Bind SmartPanelEditors to the provided grouping
		/// </summary>
		/// <param name="grouping"></param>
		public void ResetGrouping(GroupingWrapper grouping)
		{
			// Unhook the old grouping before the swap, so its later list changes no longer raise
			// GroupingChanged on this panel.
			DetachGroupExpressionsEvents();
			_grouping = grouping;
			AttachedGroupExpressionsEvents();
			_initialGroupName = _grouping.Name;

			// These editors exist only when the map label and parent editors were included at
			// construction; ResetGrouping rebinds only those that were created.
			if (_typedValueDocumentMapLabel != null)
				_typedValueDocumentMapLabel.ComponentProperty = ComponentProperty.Create(_grouping, "Label");
			if (_typedValueParentGroup != null)
				_typedValueParentGroup.ComponentProperty = ComponentProperty.Create(_grouping, "Parent");
			// The name editor is always created, so it is rebound without a null check.
			_typedValueName.ComponentProperty = ComponentProperty.Create(_grouping, "Name");

			BindExpressionGrid();
		}

		/// <summary>
		/// First populate the expression grid from the current Grouping object.
		/// </summary>
		private void BindExpressionGrid()
		{
			// The finally block selects the last row even if filling throws. With an empty list
			// that sets SelectedIndex to -1.
			try
			{
				//Fill expression list.
				_expressionsListBox.Items.Clear();

				// Each ListItemEx keeps its ExpressionInfoWrapper as Value, so later edits reach
				// the grouping through the item. The list box adds items in collection order, so
				// list index and GroupExpressions index match.
				_grouping.GroupExpressions.Cast<ExpressionInfoWrapper>()
					.Select(eiw => new ListItemEx(null, eiw.Expression, eiw))
					.ForEach(lie => _expressionsListBox.AddItem(lie));
			}
			finally
			{
				//Select the last row
				SetFocus();
			}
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

		/// <summary>
		/// CreateGroupOnControlGroup has to run before the expression row is built, because it
		/// creates _expressionsCombobox. The map label and parent editors span one column each, so
		/// they share a row of the two 50% columns; every other row spans both columns.
		/// </summary>
		private void InitializeComponent(string labelCaption, bool showMapLabel, bool showParentEditor)
		{
			_tableLayoutPanel = CreateTableLayout();
			_tableLayoutPanel.SuspendLayout();
			_typedValueName = CreateNameEditor();
			AddToTable(_typedValueName);
			AddToTable(CreateGroupOnControlGroup());

			var associatedExpressionEditor =
				new AssociatedControlGroup(new Label { Text = CommonSmartPanel.Expression }, _expressionsCombobox, ServiceProvider) { Dock = DockStyle.Top };
			AddToTable(associatedExpressionEditor);

			if (showMapLabel || showParentEditor)
				AddToTable(new ControlGroupHeadingLabel(ServiceProvider) { Text = MatrixSmartPanel.DocumentMapProperties, Dock = DockStyle.Top });

			if (showMapLabel)
			{
				_typedValueDocumentMapLabel = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, labelCaption, _grouping, "Label") { Dock = DockStyle.Top };
				_typedValueDocumentMapLabel.ValueChanged += OnValueChanged;
				AddToTable(_typedValueDocumentMapLabel, 1);
			}

			if (showParentEditor)
			{
				_typedValueParentGroup = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.ParentGroup, _grouping, "Parent") { Dock = DockStyle.Top };
				_typedValueParentGroup.ValueChanged += OnValueChanged;
				AddToTable(_typedValueParentGroup, 1);
			}

			Controls.Add(_tableLayoutPanel);
			_tableLayoutPanel.ResumeLayout(true);
		}

		public void SetInitialGroupName(string name)
		{
			_initialGroupName = name;
		}

		/// <summary>
		/// Validating is wired to OnNameChanging, which cancels leaving the editor while the name
		/// is not a valid identifier.
		/// </summary>
		private TypedValueEditor CreateNameEditor()
		{
			var typedValueEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.Name, _grouping, "Name");
			typedValueEditor.ValueChanged += NameValueChanged;
			typedValueEditor.Validating += OnNameChanging;
			typedValueEditor.TabIndex = 0;
			typedValueEditor.Dock = DockStyle.Top;
			return typedValueEditor;
		}

		/// <summary>
		/// The value argument is the number of columns the control spans.
		/// </summary>
		private void AddToTable(Control c, int value)
		{
			_tableLayoutPanel.Controls.Add(c);
			_tableLayoutPanel.SetColumnSpan(c, value);
		}

		private void AddToTable(Control c)
		{
			AddToTable(c, 2);
		}

		private static TableLayoutPanel CreateTableLayout()
		{
			return new TableLayoutPanel
			{
				ColumnCount = 2,
				Dock = DockStyle.Fill,
				AutoSize = true,
				ColumnStyles =
				{
					new ColumnStyle(SizeType.Percent, 50),
					new ColumnStyle(SizeType.Percent, 50)
				},
				RowStyles = { new RowStyle(SizeType.Percent, 100F) }
			};
		}

		/// <summary>
		/// Builds the label, the list box and a toolbar that drives this editor's AddItem, Delete
		/// and CanDelete. It also creates the combo box, which is stored in a field rather than
		/// placed in the returned group.
		/// </summary>
		private AssociatedControlGroup CreateGroupOnControlGroup()
		{

			var label = new LabelEx(ServiceProvider, null);
			label.Text = CommonSmartPanel.GroupOn;
			label.AutoSize = true;
			label.TabStop = false;

			_expressionsListBox = new ListBoxEx(ServiceProvider, null);
			_expressionsListBox.DoubleClick += ExpressionsListDoubleClick;
			_expressionsListBox.Leave += OnExpressionListBoxChanged;
			_expressionsListBox.SelectedIndexChanged += ExpressionSelectionChanged;

			_expressionsToolbar = new CollectionToolbar(this, string.Empty, ServiceProvider);
			var radioButtonEditors = new AssociatedControlGroup(_expressionsToolbar, _expressionsListBox, ServiceProvider);
			var associatedTray = new AssociatedControlGroup(label, radioButtonEditors, ServiceProvider) { Dock = DockStyle.Top };

			_expressionsCombobox = CreateExpressionEditingComboBox();
			return associatedTray;
		}

		/// <summary>
		/// Opens ExpressionForm through IUIService for the selected entry. On OK with changed text,
		/// it updates the wrapper, refreshes the item from GroupExpressions at the same index and
		/// copies the new text into the combo box.
		/// </summary>
		private void ExpressionsListDoubleClick(object sender, EventArgs e)
		{
			if (_expressionsListBox.SelectedItem == null)
				return;

			string prevValue = ((ListItemEx)_expressionsListBox.SelectedItem).Text;
			var host = HostServices.GetService(typeof(IDesignerHost)) as IDesignerHost;
			var exprEditor = new ExpressionForm(host);
			exprEditor.Expression = prevValue;
			if ((host.GetService(typeof(System.Windows.Forms.Design.IUIService)) as System.Windows.Forms.Design.IUIService).ShowDialog(exprEditor) == DialogResult.OK)
			{
				if (!string.Equals(prevValue, exprEditor.Expression))
				{
					ListItemEx item = (ListItemEx)_expressionsListBox.SelectedItem;
					((ExpressionInfoWrapper)item.Value).Expression = exprEditor.Expression;
					// This relies on list box index matching collection index, which
					// BindExpressionGrid and AddItem keep by adding in order and Delete keeps by
					// removing from both.
					item.Value = _grouping.GroupExpressions[_expressionsListBox.SelectedIndex];
					item.Text = _grouping.GroupExpressions[_expressionsListBox.SelectedIndex].Expression;
					_expressionsListBox.Refresh();
					ExpressionSelectionChanged(null, null);
				}

			}
		}

		/// <summary>
		/// prevValue is a local that the lambdas capture. SelectionChangeCommitted records the
		/// committed text, and SelectedValueChanged passes its current value on to seed or restore
		/// the dialog.
		/// </summary>
		private ComboBox CreateExpressionEditingComboBox()
		{
			string prevValue = string.Empty;
			var box = new ComboBoxEx(HostServices, null) { DropDownStyle = ComboBoxStyle.DropDown, Dock = DockStyle.Top, Enabled = false };
			// The combo lists the resource entries first, then the fields of the selected
			// component's dataset.
			PopulateComboFromResources(box, ValueExpression);
			AppendFieldsListToCombo(box);
			box.SelectedValueChanged += (b, j) => ExpressionComboSelectionChanged(prevValue);
			// Writes whatever the user typed into the selected wrapper, then refreshes the item
			// text from the collection.
			box.LostFocus += (b, j) =>
			{
				if (_ignoreFocusLoss.IsClosed)
				{
					return;
				}
				if (_expressionsListBox.SelectedItem != null)
				{
					ListItemEx item = (ListItemEx)_expressionsListBox.SelectedItem;
					((ExpressionInfoWrapper)item.Value).Expression = box.Text;
					item.Value = _grouping.GroupExpressions[_expressionsListBox.SelectedIndex];
					item.Text = _grouping.GroupExpressions[_expressionsListBox.SelectedIndex].Expression;
					_expressionsListBox.Refresh();
				}
			};
			box.SelectionChangeCommitted += (b, j) =>
			{
				prevValue = box.Text;
			};
			return box;
		}

		/// <summary>
		/// Acts only when the chosen text matches the ValueExpression resource, compared
		/// case-insensitively. On OK the dialog result is added to the items if it is new, and then
		/// selected. On cancel the previous text is restored through BeginInvoke, which posts the
		/// restore to run after the current event handling ends.
		/// </summary>
		private void ExpressionComboSelectionChanged(string prevValue)
		{
			var value = _expressionsCombobox.Text;
			if (string.Compare(value, CommonResources.ValueExpression, true) == 0)
			{
				_ignoreFocusLoss.ExecuteIfOpen(() =>
				{
					var dlg = new ExpressionForm(HostServices.GetService(typeof(IDesignerHost)) as IDesignerHost);
					dlg.Expression = prevValue;
					if (dlg.ShowDialog() == DialogResult.OK)
					{
						value = dlg.Expression;
						if (!_expressionsCombobox.Items.Contains(value))
							_expressionsCombobox.Items.Add(value);

						_expressionsCombobox.SelectedItem = value;
					}
					else
					{
						_expressionsCombobox.BeginInvoke(new Action(() =>
						{
							_expressionsCombobox.Text = prevValue;
							_expressionsCombobox.SelectAll();
						}));
					}
				});
			}
		}

		/// <summary>
		/// The combo box is enabled only while a list entry is selected, and the toolbar's button
		/// state is refreshed on each selection change.
		/// </summary>
		private void ExpressionSelectionChanged(object sender, EventArgs e)
		{
			_expressionsToolbar.UpdateButtonState();
			_expressionsCombobox.Enabled = _expressionsListBox.SelectedItem != null;
			if (_expressionsListBox.SelectedItem != null)
			{
				ListItemEx item = (ListItemEx)_expressionsListBox.SelectedItem;
				_expressionsCombobox.Text = ((ExpressionInfoWrapper)item.Value).Expression;
			}
		}

		/// <summary>
		/// A name edit raises both GroupingNameChanged and GroupingChanged.
		/// </summary>
		private void NameValueChanged(object sender, EventArgs e)
		{
			if (GroupingNameChanged != null) GroupingNameChanged(sender, e);
			this.OnGroupingChanged();
		}

		private void OnValueChanged(object sender, EventArgs e)
		{
			this.OnGroupingChanged();
		}

		private void OnGroupingChanged()
		{
			if (GroupingChanged != null)
				GroupingChanged(this, new EventArgs());
		}

		/// <summary>
		/// A null field list means no fields are added; the resource entries stay.
		/// </summary>
		private void AppendFieldsListToCombo(ComboBox cbx)
		{
			var fields = Utils.GetFieldsForSelectedComponentsDataSet(ServiceProvider);
			if (fields == null)
				return;

			foreach (string field in fields)
				cbx.Items.Add(field);
		}

		/// <summary>
		/// Restores the initial group name after control exit if the group name is empty
		/// </summary>
		private void OnExpressionListBoxChanged(object sender, EventArgs e)
		{
			// Example: the grouping has expressions, its name is "" and _initialGroupName is
			// "Group1". Both the editor and the grouping are set back to "Group1" before
			// validation runs.
			if (this.HasGroupExpression && _grouping.Name.Length == 0 && _initialGroupName.Length > 0)
			{
				_typedValueName.Value = _initialGroupName;
				_grouping.Name = _initialGroupName;
			}

			this.OnGroupingChanged();
			this.ValidateState();
		}

		/// <summary>
		/// Unhooks the handlers on editors that were created and detaches from the grouping's
		/// expression list before base disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_typedValueName != null)
			{
				_typedValueName.ValueChanged -= NameValueChanged;
				_typedValueName.Validating -= this.OnNameChanging;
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

		/// <summary>
		/// The default message, of kind None, clears any earlier error. An error is shown when
		/// expressions exist but the name is empty, or when a grouping that is not a detail has a
		/// name but no expressions. The name editor is disabled whenever there are no expressions.
		/// </summary>
		private void ValidateState()
		{
			var message = new UserMessage(MessageKind.None, string.Empty, _expressionsCombobox, needRefocus: true);
			if (_expressionsListBox != null && _expressionsListBox.Enabled)
			{
				if ((this.HasGroupExpression && _grouping.Name.Length == 0) || (!_isDetail && _grouping.Name.Length > 0 && !this.HasGroupExpression)) //cannot assign name w/o group by expression
					message = new UserMessage(MessageKind.Error, CommonSmartPanel.InvalidGrouping, _expressionsListBox, needRefocus: true);
			}

			this.UserMessageProvider.SetMessage(message);

			_typedValueName.Enabled = HasGroupExpression;
		}

		private bool HasGroupExpression
		{
			get { return _grouping.GroupExpressions.Count > 0; }
		}

		/// <summary>
		/// Empty names pass. A non-empty name must be a CLR identifier, or Cancel is set so focus
		/// stays in the editor. The finally block always posts the message and forwards the same
		/// event args to GroupingNameChanging, so subscribers see and can change Cancel.
		/// </summary>
		private void OnNameChanging(object sender, CancelEventArgs e)
		{
			var editor = (TypedValueEditor)sender;
			var message = new UserMessage(MessageKind.None, String.Empty, editor, needRefocus: true);
			try
			{
				if (editor.Enabled && !string.IsNullOrEmpty(editor.Value.ToString()) && !IsValidName(editor.Value.ToString()))
				{
					message = new UserMessage(MessageKind.Error, CommonSmartPanel.InvalidTableGroupName, editor, needRefocus: true);
					e.Cancel = true;
				}
			}
			finally
			{
				if (this.UserMessageProvider != null)
					this.UserMessageProvider.SetMessage(message);
				if (this.GroupingNameChanging != null)
					this.GroupingNameChanging(sender, e);
			}
		}

		private static bool IsValidName(string name)
		{
			return Utils.IsValidCLRIdentifier(name);
		}

		private void OnGroupExpressionsChanged(object sender, ListChangedEventArgs e)
		{
			this.OnGroupingChanged();
		}

		#region DesignerActionContainersFactory.IGroupsEditor

		/// <summary>
		/// Selects the last row, or -1 when the list is empty, and moves focus to the combo box.
		/// </summary>
		public void SetFocus()
		{
			_expressionsListBox.SelectedIndex = _expressionsListBox.Items.Count - 1;
			_expressionsCombobox.Select();
		}

		public void SetGridHeight(int height) { }

		#endregion

		#region CollectionToolbar.INonSortableCollectionEditor

		/// <summary>
		/// Removes the wrapper from the grouping first and then the list item, keeping the indexes
		/// aligned.
		/// </summary>
		public void Delete()
		{
			ListItemEx itemToRemove = (ListItemEx)_expressionsListBox.SelectedItem;
			_grouping.GroupExpressions.Remove((ExpressionInfoWrapper)itemToRemove.Value);

			_expressionsListBox.Items.Remove(itemToRemove);
		}

		/// <summary>
		/// True only with a selection and at least two entries, so the toolbar never deletes the
		/// last expression.
		/// </summary>
		public bool CanDelete
		{
			get
			{
				return this._expressionsListBox.SelectedItem != null && this._expressionsListBox.Items.Count > 1;
			}
		}

		public ICollection GetEntries()
		{
			return new object[] { };
		}

		public event EventHandler ItemChanged;

		#endregion

		/// <summary>
		/// AddNew adds the wrapper to the collection. The entry is mirrored at the end of the list
		/// box and selected, so the combo box edits it next.
		/// </summary>
		public void AddItem()
		{
			var newItem = (ExpressionInfoWrapper)_grouping.GroupExpressions.AddNew();
			_expressionsListBox.AddItem(new ListItemEx(null, newItem.Expression, newItem));
			_expressionsListBox.SelectedIndex = _expressionsListBox.Items.Count - 1;
			_expressionsCombobox.Select();
		}
	}
}
