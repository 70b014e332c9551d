/*
 * Builds the designer page where a report parameter's default values are chosen. The page shows a
 * heading above an editor with three radio choices: literal (non-queried) values, values from a
 * dataset query, or none. The page re-syncs the editor whenever the list page raises
 * SelectedReportParameterChanged, and again when the page is activated. The editor reads the
 * selected parameter's DefaultValue to decide which radio button to check, then passes the
 * selection on to its two sub-editors. Checking a radio button shows the matching sub-editor, and
 * unchecking it clears that editor's values unless a re-sync is under way. Every model write is
 * wrapped in a ComponentUpdate on the report's ReportParameters property.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class ReportParametersDefaultValuesPage : ReportPageBase
	{
		private ChildPanelHeadingLabel _headingLabel;

		private DefaultValuesEditor _defaultValuesEditor;
		/// <summary>
		/// Owns the parameter selection; this page and its editor both read SelectedReportParameter
		/// from it.
		/// </summary>
		private readonly ReportParametersListPage _listOwner;

		public ReportParametersDefaultValuesPage(ReportParametersListPage listOwner, ReportDesigner reportDesigner) : base(reportDesigner)
		{
			_listOwner = listOwner;
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			Controls.Clear();

			_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
			_defaultValuesEditor = new DefaultValuesEditor(_listOwner);

			using (new SuspendLayoutTransaction(this))
			{
				_headingLabel.Dock = DockStyle.Top;
				_headingLabel.TabIndex = 0;
				_headingLabel.Text = CommonSmartPanel.DefaultValues;

				Controls.Add(_headingLabel);
				Controls.Add(_defaultValuesEditor);
				_listOwner.SelectedReportParameterChanged += OnSelectedReportParameterChanged;
			}
		}

		protected override void OnIsActiveChanged()
		{
			// Re-reads the selection on activation changes so the editor reflects edits made while
			// the page was inactive.
			_defaultValuesEditor.SetSelectedReportParameter();
			base.OnIsActiveChanged();
		}

		private void OnSelectedReportParameterChanged(object sender, EventArgs e)
		{
			// Editing is off when nothing is selected or the parameter is read-only, but the
			// editor is still re-synced so it shows the current values.
			_defaultValuesEditor.Enabled = (_listOwner.SelectedReportParameter != null && !_listOwner.SelectedReportParameter.IsReadonly);
			_defaultValuesEditor.SetSelectedReportParameter();
		}

		private sealed class DefaultValuesEditor : DesignerActionContainer
		{
			private RadioButtonEx _radiobuttonNonQueried;
			private RadioButtonEx _radiobuttonFromQuery;
			private RadioButtonEx _radiobuttonNone;
			private DefaultValuesFromQueryEditor _fromQueryEditor;
			private NonQueriedValuesEditor _nonQueriedEditor;
			/// <summary>
			/// Set only after the constructor's InitializeComponent, so the CheckedChanged raised
			/// by checking _radiobuttonNone during setup, and any early layout passes, are ignored.
			/// </summary>
			private readonly bool _isInitialized;
			private readonly ReportParametersPageBase _ownerPage;
			private DesignReportParameter _activeReportParameter;
			/// <summary>
			/// True while SetSelectedReportParameter re-syncs the radio buttons; it stops the
			/// uncheck branches below from wiping the newly selected parameter's values.
			/// </summary>
			private bool _changingParameters;

			public DefaultValuesEditor(ReportParametersPageBase ownerPage) : base(ownerPage.ServiceProvider)
			{
				_ownerPage = ownerPage;
				InitializeComponent();
				_isInitialized = true;
				SetSelectedReportParameter();
			}

			private void InitializeComponent()
			{
				_fromQueryEditor = new DefaultValuesFromQueryEditor(_ownerPage);
				_nonQueriedEditor = new NonQueriedValuesEditor(_ownerPage, NonQueriedValuesEditorMode.DefaultValue);
				_radiobuttonNonQueried = new RadioButtonEx(_ownerPage.ServiceProvider);
				_radiobuttonFromQuery = new RadioButtonEx(_ownerPage.ServiceProvider);
				_radiobuttonNone = new RadioButtonEx(_ownerPage.ServiceProvider);

				using (SuspendLayoutTransaction.Create(this))
				{
					_radiobuttonNonQueried.Text = CommonSmartPanel.NonQueried;
					_radiobuttonNonQueried.Height = 32;
					_radiobuttonNonQueried.CheckedChanged += OnUIControlChangedCallback;
					_radiobuttonNonQueried.TabIndex = 1;
					_radiobuttonNonQueried.Indentions = 0;

					_radiobuttonFromQuery.Text = CommonSmartPanel.FromQuery;
					_radiobuttonFromQuery.Height = 32;
					_radiobuttonFromQuery.CheckedChanged += OnUIControlChangedCallback;
					_radiobuttonFromQuery.TabIndex = 2;

					_radiobuttonNone.Text = CommonSmartPanel.None;
					_radiobuttonNone.Height = 32;
					_radiobuttonNone.Checked = true;
					_radiobuttonNone.CheckedChanged += OnUIControlChangedCallback;
					_radiobuttonNone.TabIndex = 3;

					_fromQueryEditor.Visible = false;
					_fromQueryEditor.TabIndex = 4;

					_nonQueriedEditor.Visible = false;
					_nonQueriedEditor.TabIndex = 5;

					Controls.Add(_radiobuttonNonQueried);
					Controls.Add(_radiobuttonFromQuery);
					Controls.Add(_radiobuttonNone);
					Controls.Add(_fromQueryEditor);
					Controls.Add(_nonQueriedEditor);

					Width = _ownerPage.Width;
					_ownerPage.GetComponentsToDispose().Add(new StackLayoutManager(this, _ownerPage.ServiceProvider));
				}
			}

			private void OnUIControlChangedCallback(object sender, EventArgs e)
			{
				if (!_isInitialized)
				{
					return;
				}

				// Choosing None empties the literal values and replaces the dataset reference with
				// a new one, so SetRadiobuttonPosition later finds no source and keeps None
				// checked.
				if (sender == _radiobuttonNone && _activeReportParameter != null && _activeReportParameter.DefaultValue != null && _radiobuttonNone.Checked)
				{
					using (new ComponentUpdate(_ownerPage.Report, _ownerPage.Properties.GetPropertyDescriptor("ReportParameters")))
					{
						_activeReportParameter.DefaultValue.Values.Clear();
						_activeReportParameter.DefaultValue.DataSetReference = new DataSetReference();
					}
				}

				if (sender == _radiobuttonNonQueried)
				{
					bool visible = _radiobuttonNonQueried.Checked;
					_nonQueriedEditor.Visible = visible;
					// Example: selecting a parameter whose default comes from a query checks
					// FromQuery and unchecks NonQueried; because _changingParameters is true, the
					// hidden literal editor is not cleared.
					if (!visible && !_changingParameters)
					{
						_nonQueriedEditor.ClearParameterValues();
					}
				}

				if (sender == _radiobuttonFromQuery)
				{
					bool visible = _radiobuttonFromQuery.Checked;
					_fromQueryEditor.Visible = visible;
					if (!visible && !_changingParameters)
					{
						_fromQueryEditor.ClearReportParameterValues();
					}
				}

				// Resizes the container so it grows or shrinks as a sub-editor is shown or hidden.
				Height = Math.Max(_nonQueriedEditor.Bottom, _fromQueryEditor.Bottom);
			}

			protected override void OnLayout(LayoutEventArgs levent)
			{
				base.OnLayout(levent);

				DoLayout();
			}

			public void SetSelectedReportParameter()
			{
				// The flag must stay set across the radio update and both sub-editor reloads,
				// because each of these can raise change events.
				_changingParameters = true;
				_activeReportParameter = _ownerPage.SelectedReportParameter;
				SetRadiobuttonPosition();
				_nonQueriedEditor.SetSelectedReportParameter();
				_fromQueryEditor.SetSelectedReportParameter();
				_changingParameters = false;
			}

			private void SetRadiobuttonPosition()
			{
				if (_activeReportParameter == null)
				{
					_radiobuttonNone.Checked = true;
					return;
				}

				DefaultValue defaultValue = _activeReportParameter.DefaultValue;
				if (defaultValue != null)
				{
					// A dataset reference counts as set if any of its three names is non-empty.
					// That test runs before the value count, so a parameter with both a reference
					// and literal values shows FromQuery.
					if (defaultValue.DataSetReference.DataSetName != string.Empty || defaultValue.DataSetReference.LabelField != string.Empty || defaultValue.DataSetReference.ValueField != string.Empty)
					{
						_radiobuttonFromQuery.Checked = true;
						return;
					}

					if (defaultValue.Values.Count > 0)
					{
						_radiobuttonNonQueried.Checked = true;
						return;
					}
				}

				_radiobuttonNone.Checked = true;
			}

			private Size DoLayout()
			{
				if (!_isInitialized)
				{
					return Size;
				}

				Size desiredSize;
				int nextTop;
				int nextLeft;
				int halfGap, fullGap;
				int gutter;

				using (new SuspendLayoutTransaction(this, true))
				{
					nextTop = 0;
					nextLeft = LayoutUtils.GetIndention(ControlRendering, _radiobuttonNonQueried);
					gutter = LayoutUtils.GetGutter(ControlRendering, _radiobuttonNonQueried, _radiobuttonFromQuery);
					var contentWidth = ClientSize.Width;
					// The width after the indention is split three ways, less a third of the
					// gutter each; for example, a width of 300 with no indention and a gutter of 6
					// gives (300 - 0) / 3 - 6 / 3 = 98.
					var radioButtonWidth = (contentWidth - nextLeft) / 3 - gutter / 3;
					_radiobuttonNonQueried.SetBounds(nextLeft, nextTop, radioButtonWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					_radiobuttonFromQuery.SetBounds(_radiobuttonNonQueried.Right + gutter, nextTop, radioButtonWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					_radiobuttonNone.SetBounds(_radiobuttonFromQuery.Right + gutter, nextTop, radioButtonWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
					fullGap = LayoutUtils.GetGap(ControlRendering, _radiobuttonNonQueried, _nonQueriedEditor);
					halfGap = fullGap;
					nextTop = _radiobuttonNonQueried.Bottom + halfGap;
					var innerWidth = ClientSize.Width;
					// At most one sub-editor is placed; if both were visible, the literal editor
					// takes precedence.
					if (_nonQueriedEditor.Visible)
					{
						nextLeft = LayoutUtils.GetIndention(ControlRendering, _nonQueriedEditor);
						innerWidth -= nextLeft;
						_nonQueriedEditor.SetBounds(nextLeft, nextTop, innerWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
						nextTop = _nonQueriedEditor.Bottom;
					}
					else if (_fromQueryEditor.Visible)
					{
						nextLeft = LayoutUtils.GetIndention(ControlRendering, _fromQueryEditor);
						innerWidth -= nextLeft;
						_fromQueryEditor.SetBounds(nextLeft, nextTop, innerWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
						nextTop = _fromQueryEditor.Bottom;
					}
					else
					{
						nextTop = Math.Max(_fromQueryEditor.Bottom, _nonQueriedEditor.Bottom);
					}

					// The desired height ends at the bottom of the last placed control, and the
					// current width is kept.
					desiredSize = new Size(Width, nextTop);
				}

				return desiredSize;
			}

			/// <summary>
			/// availableSize is ignored; the size comes from running the layout.
			/// </summary>
			public override Size GetDesiredSize(Size availableSize)
			{
				return DoLayout();
			}

			private sealed class DefaultValuesFromQueryEditor : DesignerActionContainer
			{
				private LabelEx _labelDataset;
				private LabelEx _labelValueField;
				private ComboBoxEx _comboboxDataset;
				private ComboBoxEx _comboboxValueField;
				private AssociatedControlGroup _datasetControlGroup;
				private AssociatedControlGroup _valueControlGroup;
				private bool _isInitialized;
				private DesignReportParameter _activeReportParameter;
				private ReportParametersPageBase _ownerPage;

				public DefaultValuesFromQueryEditor(ReportParametersPageBase ownerPage) : base(ownerPage.ServiceProvider)
				{
					_ownerPage = ownerPage;
					InitializeComponent();
					// Runs before _isInitialized is set, so combo changes made while loading do
					// not write to the model.
					SetInitialValues();
					_isInitialized = true;
				}

				private void InitializeComponent()
				{
					_labelDataset = new LabelEx(_ownerPage.ServiceProvider, null);
					_labelValueField = new LabelEx(_ownerPage.ServiceProvider, null);
					_comboboxDataset = new ComboBoxEx(_ownerPage.ServiceProvider, null);
					_comboboxValueField = new ComboBoxEx(_ownerPage.ServiceProvider, null);

					using (new SuspendLayoutTransaction(this, true))
					{
						_labelDataset.Text = DataSetSmartPanel.Dataset;
						_labelDataset.TabIndex = 0;
						_labelDataset.TextAlign = ContentAlignment.BottomLeft;

						_comboboxDataset.Text = string.Empty;
						_comboboxDataset.TabIndex = 1;
						_comboboxDataset.SelectedIndexChanged += OnUIControlChangedCallback;
						_comboboxDataset.DropDownStyle = ComboBoxStyle.DropDownList;

						_datasetControlGroup = new AssociatedControlGroup(_labelDataset, _comboboxDataset, ServiceProvider);
						_datasetControlGroup.Indentions = 0;

						_labelValueField.Text = CommonSmartPanel.ValueField;
						_labelValueField.TabIndex = 0;
						_labelValueField.TextAlign = ContentAlignment.BottomLeft;

						_comboboxValueField.Text = string.Empty;
						_comboboxValueField.TabIndex = 1;
						_comboboxValueField.SelectedIndexChanged += OnUIControlChangedCallback;
						_comboboxValueField.DropDownStyle = ComboBoxStyle.DropDownList;

						_valueControlGroup = new AssociatedControlGroup(_labelValueField, _comboboxValueField, ServiceProvider);
						_valueControlGroup.Indentions = 0;

						Controls.Add(_datasetControlGroup);
						Controls.Add(_valueControlGroup);
						VisibleChanged += DefaultValuesFromQueryEditor_VisibleChanged;
						_ownerPage.GetComponentsToDispose().Add(new StackLayoutManager(this, _ownerPage.ServiceProvider));
					}
				}

				private void OnUIControlChangedCallback(object sender, EventArgs e)
				{
					// The field list is rebuilt even before initialization, so loading a parameter
					// fills it before its ValueField text is applied. The combo's selected index
					// is used directly as an index into Report.DataSets.
					if (sender == _comboboxDataset && _comboboxDataset.SelectedIndex > -1)
					{
						_comboboxValueField.Items.Clear();
						foreach (var field in _ownerPage.Report.DataSets[_comboboxDataset.SelectedIndex].Fields)
						{
							string fields = field.Name;
							_comboboxValueField.Items.Add(fields);
						}
					}

					if (!_isInitialized)
					{
						return;
					}

					if (_activeReportParameter == null)
					{
						return;
					}

					// A change to the dataset or the value field is written straight into the
					// parameter's dataset reference, one property per change.
					if (sender == _comboboxDataset)
					{
						using (new ComponentUpdate(_ownerPage.Report, _ownerPage.Properties.GetPropertyDescriptor("ReportParameters")))
						{
							_activeReportParameter.DefaultValue.DataSetReference.DataSetName = _comboboxDataset.Text;
						}
					}
					else if (sender == _comboboxValueField)
					{
						using (new ComponentUpdate(_ownerPage.Report, _ownerPage.Properties.GetPropertyDescriptor("ReportParameters")))
						{
							_activeReportParameter.DefaultValue.DataSetReference.ValueField = _comboboxValueField.Text;
						}
					}
				}
				private void DefaultValuesFromQueryEditor_VisibleChanged(object sender, EventArgs e)
				{
					// The flag is cleared so combo events raised meanwhile do not write
					// separately; on showing, the current combo contents are written into the
					// model. The finally block restores the flag even if the write throws.
					_isInitialized = false;
					try
					{
						if (Visible)
						{
							SetReportParameterValues();
						}
					}
					finally
					{
						_isInitialized = true;
					}
				}

				public void SetSelectedReportParameter()
				{
					// Writes are blocked while the combos are cleared and reloaded for the new
					// selection.
					_isInitialized = false;
					ClearControlText();
					SetInitialValues();
					_isInitialized = true;
				}

				private void SetInitialValues()
				{
					_activeReportParameter = _ownerPage.SelectedReportParameter;
					_ownerPage.PopulateDatasetLists(_comboboxDataset);
					EnableControls();
					if (_activeReportParameter == null)
					{
						return;
					}

					// The dataset is applied first so that, once its selection changes, the
					// handler has refilled the field list from that dataset before the value field
					// is set.
					_comboboxDataset.Text = _activeReportParameter.DefaultValue.DataSetReference.DataSetName;
					_comboboxValueField.Text = _activeReportParameter.DefaultValue.DataSetReference.ValueField;
				}

				private void EnableControls()
				{
					// Both combos are disabled when no parameter is selected.
					var controlsEnabled = _activeReportParameter != null;
					_comboboxDataset.Enabled = controlsEnabled;
					_comboboxValueField.Enabled = controlsEnabled;
				}

				private void SetReportParameterValues()
				{
					if (_activeReportParameter == null)
					{
						return;
					}

					using (new ComponentUpdate(_ownerPage.Report, _ownerPage.Properties.GetPropertyDescriptor("ReportParameters")))
					{
						_activeReportParameter.DefaultValue.DataSetReference.DataSetName = _comboboxDataset.Text;
						_activeReportParameter.DefaultValue.DataSetReference.LabelField = _comboboxValueField.Text;
					}
				}

				public void ClearReportParameterValues()
				{
					// The parent calls this when FromQuery is unchecked outside a re-sync; it
					// resets the stored reference and the combos.
					if (_activeReportParameter == null)
					{
						return;
					}

					using (new ComponentUpdate(_ownerPage.Report, _ownerPage.Properties.GetPropertyDescriptor("ReportParameters")))
					{
						_activeReportParameter.DefaultValue.DataSetReference.DataSetName = string.Empty;
						_activeReportParameter.DefaultValue.DataSetReference.LabelField = string.Empty;
					}

					ClearControlText();
				}

				private void ClearControlText()
				{
					// Drops the current selections so that stale values do not stay visible after
					// the parameter changes or is cleared.
					_comboboxDataset.SelectedValue = -1;
					_comboboxValueField.SelectedIndex = -1;
				}
			}
		}
	}
}
