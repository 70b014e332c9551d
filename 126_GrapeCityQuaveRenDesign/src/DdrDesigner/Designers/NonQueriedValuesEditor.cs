/*
 * Edits the list of fixed values of the report parameter selected on the owning page. It works
 * either as label/value pairs for valid values or as single values for default values. A working
 * copy in _designParameterValues is rebuilt from the selected parameter when the control becomes
 * visible or the selection changes, and the list view is refilled from that copy. AddItem, Delete
 * and the typed value editors change the copy, write it back into the report inside a
 * ComponentUpdate scope, and refill the list. Selection changes rebind the editors and raise
 * ItemChanged. Layout stacks the list group and editors vertically.
 */
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class NonQueriedValuesEditor : DesignerActionContainer, INonSortableCollectionWithAddEditor
	{
		private CollectionToolbar _toolbar;
		private ListViewEx _parameterValuesListView;
		private AssociatedControlGroup _parameterValuesListGroup;
		private TypedValueEditor _labelEditor;
		private TypedValueEditor _valueEditor;
		/// <summary>
		/// Set only while Delete runs, so InitializeListViewControl does not restore the old
		/// selection and Delete can choose the next row itself.
		/// </summary>
		private bool _deleteInProcess;
		/// <summary>
		/// DoLayout does nothing while this is false, so no layout is computed before the child
		/// controls exist or while a reload is in progress.
		/// </summary>
		private bool _initialized;
		private readonly IDesignerHost _designerHost;
		private readonly ReportParametersListPage _ownerPage;
		private DesignParameterValues _designParameterValues;
		/// <summary>
		/// Fixed at construction; it decides the columns, whether the label editor exists, and
		/// which model collection is read and written.
		/// </summary>
		private readonly bool _validValuesMode;
		private bool _enabled = true;
		/// <summary>
		/// Size.Empty means the layout must be recomputed; OnLayout resets it on every layout pass.
		/// </summary>
		private Size _cachedSize = Size.Empty;

		public NonQueriedValuesEditor(ReportParametersListPage ownerPage, NonQueriedValuesEditorMode mode)
			: base(ownerPage.ServiceProvider)
		{
			_ownerPage = ownerPage;
			_validValuesMode = mode == NonQueriedValuesEditorMode.ValidValues;
			var serviceProvider = ownerPage.ServiceProvider;
			if (serviceProvider != null)
				_designerHost = serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
			InitializeComponent(serviceProvider);
			// Reloads from the model each time the control is shown, so the list matches the
			// parameter's current values.
			VisibleChanged += delegate
			{
				if (Visible)
					SetInitialValues();
			};
		}

		/// <summary>
		/// Empties the model collection directly rather than the working copy, then rebuilds the
		/// copy and list from the now-empty model; does nothing when no parameter is selected.
		/// </summary>
		public void ClearParameterValues()
		{
			if (_ownerPage.SelectedReportParameter == null)
				return;
			var pdc = _ownerPage.Properties.GetPropertyDescriptor("ReportParameters");
			using (new ComponentUpdate(GetReport(), pdc))
			{
				if (_validValuesMode)
					_ownerPage.SelectedReportParameter.ValidValues.ParameterValues.Clear();
				else
					_ownerPage.SelectedReportParameter.DefaultValue.Values.Clear();
			}
			SetInitialValues();
		}

		public new void SetSelectedReportParameter()
		{
			// With _initialized false, DoLayout skips work until the list and editors are rebound
			// to the new parameter.
			_initialized = false;
			SetInitialValues();
			_initialized = true;
		}

		private void SetInitialValues()
		{
			using (new SuspendLayoutTransaction(this, true))
			{
				var reportParameter = _ownerPage.SelectedReportParameter;
				// With no parameter selected an empty copy is used, so the list is blank and
				// SetChildEnabledState disables the editors.
				if (reportParameter == null)
					_designParameterValues = new DesignParameterValues();
				else
					_designParameterValues = _validValuesMode
						? new DesignParameterValues(_ownerPage.SelectedReportParameter.ValidValues.ParameterValues)
						: new DesignParameterValues(_ownerPage.SelectedReportParameter.DefaultValue);
				InitializeListViewControl();
				SetChildEnabledState();
			}
		}

		private void InitializeListViewControl()
		{
			using (new SuspendLayoutTransaction(this, true))
			{
				// Remembers the first selected row so it can be reselected after the refill.
				var selectedIndex = -1;
				if (_parameterValuesListView.SelectedIndices.Count > 0 && !_deleteInProcess)
					selectedIndex = _parameterValuesListView.SelectedIndices[0];
				_parameterValuesListView.Items.Clear();
				foreach (DesignParameterValue designParameterValue in _designParameterValues)
				{
					ListViewItem item;
					if (_validValuesMode)
						item = new ListViewItem(new[]
						{
							(string) designParameterValue.Label,
							(string) designParameterValue.Value,
						});
					else
						item = new ListViewItem(new[]
						{
							(string) designParameterValue.Value,
						});
					_parameterValuesListView.Items.Add(item);
				}
				// Guards against a shorter list: if row 2 of 3 was selected and the copy now has 2
				// entries, no row is selected.
				if (selectedIndex > -1 && selectedIndex < _parameterValuesListView.Items.Count)
					_parameterValuesListView.Items[selectedIndex].Selected = true;
			}
		}

		private PageReportModel.Report GetReport()
		{
			// Returns null when the root component is not a PageReport.
			return (_designerHost.RootComponent as PageReport)?.Report;
		}

		/// <summary>
		/// Writes back only if the report's ReportDefinitionDesigner is found. If that control
		/// needs a thread switch, the write is queued with BeginInvoke and may finish after the
		/// caller refills the list, which reads only the working copy.
		/// </summary>
		private void UpdateActualCollection()
		{
			ReportDefinitionDesigner designer = null;
			if (_designerHost.RootComponent is PageReport pageReport)
			{
				var designerHost = ServiceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
				designer = designerHost?.GetDesigner(pageReport) as ReportDefinitionDesigner;
			}
			if (designer != null)
			{
				if (designer.InvokeRequired)
					designer.BeginInvoke(new MethodInvoker(UpdateActualCollectionInternal));
				else
					UpdateActualCollectionInternal();
			}
		}

		/// <summary>
		/// Replaces the model collection wholesale with the copy's entries in order. Valid values
		/// keep whole entries, while default values keep only each entry's Value.
		/// </summary>
		private void UpdateActualCollectionInternal()
		{
			if (_ownerPage.SelectedReportParameter == null)
				return;
			var previousValue = _ownerPage.Properties["ReportParameters"];
			var pdc = _ownerPage.Properties.GetPropertyDescriptor("ReportParameters");
			using (new ComponentUpdate(GetReport(), pdc))
			{
				if (_validValuesMode)
				{
					_ownerPage.SelectedReportParameter.ValidValues.ParameterValues.Clear();
					foreach (var designParameterValue in _designParameterValues.GetParameterValues())
						_ownerPage.SelectedReportParameter.ValidValues.ParameterValues.Add(designParameterValue);
				}
				else
				{
					_ownerPage.SelectedReportParameter.DefaultValue.Values.Clear();
					foreach (var designParameterValue in _designParameterValues.GetParameterValues())
						_ownerPage.SelectedReportParameter.DefaultValue.Values.Add(designParameterValue.Value);
				}
			}
		}

		private DesignParameterValue SelectedParameterValue
		{
			get
			{
				// Maps the first selected row to the entry at the same index in the copy, which
				// holds because the list is filled in copy order.
				var selectedIndices = _parameterValuesListView.SelectedIndices;
				if (selectedIndices == null || _parameterValuesListView.SelectedIndices.Count == 0)
					return null;
				var selectedIndex = _parameterValuesListView.SelectedIndices[0];
				if (_designParameterValues == null || _designParameterValues.Count == 0)
					return null;
				if (selectedIndex >= _designParameterValues.Count)
					return null;
				if (selectedIndex == -1)
				{
					if (_designParameterValues.Count > 0)
						return _designParameterValues[0];
				}
				return _designParameterValues[selectedIndex];
			}
		}

		/// <summary>
		/// Both editors start bound to a throwaway entry until SetChildEnabledState rebinds them.
		/// Their ValueChanged events route through UpdateUI, so each edit is written back and shown
		/// in the list at once.
		/// </summary>
		private void InitializeComponent(IServiceProvider serviceProvider)
		{
			_initialized = false;
			using (new SuspendLayoutTransaction(this, true))
			{
				Controls.Clear();
				_toolbar = new CollectionToolbar(this, serviceProvider);
				_parameterValuesListView = new ListViewEx(ServiceProvider);
				_parameterValuesListView.Columns.Clear();
				if (_validValuesMode)
					_parameterValuesListView.Columns.Add("Label");
				_parameterValuesListView.Columns.Add("Value");
				_parameterValuesListView.SelectedIndexChanged += delegate
				{
					OnItemChanged();
				};
				_parameterValuesListView.Height = 95;
				_parameterValuesListGroup = new AssociatedControlGroup(_toolbar, _parameterValuesListView, ServiceProvider);
				var designParameterValue = new DesignParameterValue();
				if (_validValuesMode)
				{
					_labelEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.Label, designParameterValue, "Label");
					_labelEditor.ValueChanged += delegate
					{
						UpdateUI();
					};
				}
				_valueEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.ValueLabel, designParameterValue, "Value");
				_valueEditor.ValueChanged += delegate
				{
					UpdateUI();
				};
				Controls.Clear();
				Controls.Add(_parameterValuesListGroup);
				if (_validValuesMode)
					Controls.Add(_labelEditor);
				Controls.Add(_valueEditor);
				_initialized = true;
				OnItemChanged();
			}
		}

		private void UpdateUI()
		{
			// Nothing is written to the model while the owning page is being disposed.
			if (_ownerPage.Disposing)
				return;
			UpdateActualCollection();
			InitializeListViewControl();
		}

		/// <summary>
		/// Chooses the next selection after removal. With 3 rows, deleting index 2 leaves 2 rows
		/// and selects index 1, while deleting index 0 selects the new index 0. When the last row
		/// goes, nothing is selected and the editors are disabled.
		/// </summary>
		public void Delete()
		{
			if (!CanDelete)
				return;
			_deleteInProcess = true;
			try
			{
				// CanDelete has already ensured at least one row is selected.
				var index = _parameterValuesListView.SelectedIndices[0];
				_designParameterValues.RemoveAt(index);
				UpdateActualCollection();
				InitializeListViewControl();
				if (_parameterValuesListView.Items.Count > 0 && index >= _parameterValuesListView.Items.Count)
				{
					SelectNewItem(_parameterValuesListView.Items.Count - 1);
				}
				else if (_parameterValuesListView.Items.Count > 0)
				{
					SelectNewItem(index);
				}
				OnItemChanged();
			}
			finally
			{
				_deleteInProcess = false;
			}
		}

		private void SelectNewItem(int index)
		{
			_parameterValuesListView.Focus();
			_parameterValuesListView.Items[index].Selected = true;
		}

		public bool CanDelete => _parameterValuesListView != null && _parameterValuesListView.SelectedIndices != null && _parameterValuesListView.SelectedIndices.Count > 0;

		public ICollection GetEntries()
		{
			return _designParameterValues;
		}

		#region INonSortableCollectionEditor members

		public event EventHandler ItemChanged;

		/// <summary>
		/// Appends a blank entry, writes it back, selects it as the last row, and moves focus to
		/// the value editor.
		/// </summary>
		public void AddItem()
		{
			_designParameterValues.AddNew();
			UpdateActualCollection();
			InitializeListViewControl();
			SelectNewItem(_parameterValuesListView.Items.Count - 1);
			OnItemChanged();
			_valueEditor.Focus();
		}

		private void OnItemChanged()
		{
			SetChildEnabledState();
			ItemChanged?.Invoke(this, new EventArgs());
		}

		/// <summary>
		/// Rebinds the editors to the selected entry. If none is selected, they get a fresh blank
		/// entry and are disabled, so they never stay bound to a removed entry.
		/// </summary>
		private void SetChildEnabledState()
		{
			var isItemSelected = SelectedParameterValue != null;
			var designParameterValue = !isItemSelected ? new DesignParameterValue() : SelectedParameterValue;
			SuspendLayout();
			if (_validValuesMode)
			{
				_labelEditor.Enabled = isItemSelected;
				_labelEditor.ComponentProperty = ComponentProperty.Create(designParameterValue, "Label");
			}
			_valueEditor.Enabled = isItemSelected;
			_valueEditor.ComponentProperty = ComponentProperty.Create(designParameterValue, "Value");
			ResumeLayout();
		}

		#endregion INonSortableCollectionEditor members

		public override Size GetDesiredSize(Size availableSize)
		{
			// The height is the bottom of the last editor, meaning the full stacked height, while
			// the width follows whatever is offered.
			return new Size(availableSize.Width, _valueEditor.Bottom);
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			_cachedSize = Size.Empty;
			base.OnLayout(levent);
			DoLayout();
		}

		private void DoLayout()
		{
			if (_initialized && _cachedSize == Size.Empty)
			{
				using (new SuspendLayoutTransaction(this, true))
				{
					var indent = LayoutUtils.GetIndention(ControlRendering, _parameterValuesListGroup);
					// Passing height 0 with BoundsSpecified.Width changes only the width, so each
					// control keeps its own height and the next top comes from its Bottom plus a
					// gap.
					_parameterValuesListGroup.SetBounds(indent, 0, ClientSize.Width - indent * 2, 0, BoundsSpecified.Width);
					// Columns share the list width: at 300 pixels, two columns get 150 each, and
					// one column gets all 300.
					if (_validValuesMode)
						_parameterValuesListView.Columns[0].Width = _parameterValuesListView.Columns[1].Width = _parameterValuesListView.Width / 2;
					else
						_parameterValuesListView.Columns[0].Width = _parameterValuesListView.Width;
					var gap = _validValuesMode ? LayoutUtils.GetGap(ControlRendering, _parameterValuesListGroup, _labelEditor) : LayoutUtils.GetGap(ControlRendering, _parameterValuesListGroup, _valueEditor);
					var nextProp = _parameterValuesListGroup.Bottom + gap;
					if (_validValuesMode)
					{
						_labelEditor.SetBounds(indent, nextProp, ClientSize.Width - indent * 2, 0, BoundsSpecified.Width);
						nextProp = _labelEditor.Bottom + LayoutUtils.GetGap(ControlRendering, _labelEditor, _valueEditor);
					}
					_valueEditor.SetBounds(indent, nextProp, ClientSize.Width - indent * 2, 0, BoundsSpecified.Width);
					_cachedSize = new Size(ClientSize.Width, _valueEditor.Bottom);
				}
			}
		}
	}
}
