/*
 * Builds the General page of a data source smart panel: a name editor, a shared-reference check
 * box, a provider picker or a shared-reference editor, a transaction toggle, and a nested
 * connection smart panel built from the current provider and connection string. Edits go into the
 * DataSource model inside ComponentUpdate scopes keyed to the report's DataSources or DataSets
 * property descriptor. Renaming the data source rewrites the DataSourceName of each data set query
 * that used the old name, which is tracked in _currentDataSourceName. Changing the provider
 * empties the connection string, raises a flag and rebuilds the nested panel. Toggling the shared
 * reference swaps which editors show and saves or restores the connection string. DoLayout places
 * every control by hand and also answers size queries through ILayoutElement.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	internal sealed class DataSourceGeneralPage : DataSourcePageBase, ILayoutElement
	{
		/// <summary>
		/// Filled on first use by DataSetsDescriptor.
		/// </summary>
		private PropertyDescriptor _dataSetsDescriptor;
		private SmartPanelControl _childPanel;
		private TypedValueEditor _typedValueDataSourceName;
		private CheckBoxEx _checkBoxSharedReference;
		/// <summary>
		/// Name the data set queries currently refer to; UpdateDataSetsWithNewDataSourceName
		/// matches queries against it and then moves it to the new name.
		/// </summary>
		private string _currentDataSourceName;
		private DataSourceProviderTypeEditor _dataSourceProviderTypeEditor;
		private TypedValueEditor _typedValueUseTransaction;
		private DataSourceSharedReferenceEditor _dataSourceSharedReferenceEditor;

		private LabelEx _labelConnection;

		/// <summary>
		/// Stays false until every control has been created and added, so DoLayout positions
		/// nothing while fields are still null or half set up.
		/// </summary>
		private bool _isInitialized;

		/// <summary>
		/// Last size computed by DoLayout; a layout pass before initialization returns this
		/// unchanged, so it is Size.Empty until the first real pass.
		/// </summary>
		private Size _cachedLayoutSize = Size.Empty;
		/// <summary>
		/// Connection string set aside when the shared reference is checked, and written back when
		/// it is unchecked.
		/// </summary>
		private ExpressionInfo _currentConnectionString;
		private readonly DataSourceSmartPanelMode _smartPanelMode;
		/// <summary>
		/// Set when the provider changes and not reset anywhere in this class, so NeedUpdateFields
		/// reports true from then on.
		/// </summary>
		private bool _providerTypeIsChanged;

		public DataSourceGeneralPage(IServiceProvider serviceProvider, GrapeCity.QuaveRen.PageReportModel.DataSource dataSource, DataSourceSmartPanelMode smartPanelMode)
			: base(serviceProvider, dataSource, "General_Panel")
		{
			_smartPanelMode = smartPanelMode;
			InitializeComponents();
			// Read after the editors exist; this is the baseline the first rename compares
			// against.
			_currentDataSourceName = DataSource.Name;
			// Runs after InitializeComponents because checking the box fires
			// OnSharedReferenceCheckChanged, which uses every editor.
			UpdateUI();
		}

		private void InitializeComponents()
		{
			_isInitialized = false;
			_childPanel = new SmartPanelControl(ServiceProvider);

			// The Name and Transaction editors write through ComponentProperty with an update
			// notification on the report's DataSources property, so their edits are reported the
			// same way as the handler edits below.
			ComponentProperty property = ComponentProperty.Create(DataSource, "Name");
			property.AddComponentUpdateNotification(Report, DataSourcesDescriptor);
			_typedValueDataSourceName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, CommonSmartPanel.Name, property);

			_checkBoxSharedReference = new CheckBoxEx(ServiceProvider);
			property = ComponentProperty.Create(DataSource, "Transaction");
			property.AddComponentUpdateNotification(Report, DataSourcesDescriptor);
			_typedValueUseTransaction = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, DataSourceSmartPanel.UseTransaction, property);
			_dataSourceProviderTypeEditor = new DataSourceProviderTypeEditor(ServiceProvider, DataSource);
			_dataSourceSharedReferenceEditor = new DataSourceSharedReferenceEditor(ServiceProvider, DataSource);

			_labelConnection = new LabelEx(ServiceProvider, null);

			using(new SuspendLayoutTransaction(this))
			{
				Controls.Clear();

				// The nested wizard is built from a ConnectionBuilder that matches the data
				// source's current connect string and provider.
				_childPanel.WizardGroup = DataSourceSmartPanelBuilder.BuildConnectionInformationSmartPanel(ServiceProvider, DataSource, GetConnectionBuilder());
				_childPanel.Style = SmartPanelStyle.DocumentView;

				_typedValueDataSourceName.Validated += OnValueChanged;
				// Validating can cancel an invalid name before Validated (OnValueChanged) passes
				// it on to the data sets.
				_typedValueDataSourceName.Validating += OnDataSourceNameValidating;

				_checkBoxSharedReference.Text = DataSourceSmartPanel.SharedReference;
				_checkBoxSharedReference.CheckedChanged += OnSharedReferenceCheckChanged;
				// The shared-reference option is offered only in DataSource mode.
				_checkBoxSharedReference.Visible = _smartPanelMode == DataSourceSmartPanelMode.DataSource;

				_dataSourceProviderTypeEditor.DataProviderTypeChanged += OnDataProviderTypeChanged;

				_typedValueUseTransaction.Validated += OnValueChanged;
				// Hidden until the shared-reference box is checked.
				_dataSourceSharedReferenceEditor.Visible = false;

				_labelConnection.Text = DataSourceSmartPanel.LabelConnection;

				Controls.Add(_typedValueDataSourceName);
				Controls.Add(_checkBoxSharedReference);
				Controls.Add(_dataSourceProviderTypeEditor);
				Controls.Add(_dataSourceSharedReferenceEditor);
				Controls.Add(_typedValueUseTransaction);
				Controls.Add(_labelConnection);
				Controls.Add(_childPanel);
			}

			// Called after the nested panel exists; hides the transaction toggle for Xml and Json
			// providers.
			ChangeValueUseTransactionVisibility();
			_isInitialized = true;
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(_typedValueDataSourceName != null)
				{
					_typedValueDataSourceName.Validated -= OnValueChanged;
					_typedValueDataSourceName.Validating -= OnDataSourceNameValidating;
				}
				if(_checkBoxSharedReference != null)
				{
					_checkBoxSharedReference.CheckedChanged -= OnSharedReferenceCheckChanged;
				}
				if(_dataSourceProviderTypeEditor != null)
				{
					_dataSourceProviderTypeEditor.DataProviderTypeChanged -= OnDataProviderTypeChanged;
				}
				if(_typedValueUseTransaction != null)
				{
					_typedValueUseTransaction.Validated -= OnValueChanged;
				}
				_currentConnectionString = null;
				_currentDataSourceName = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds a fresh nested connection panel from the data source's current provider and
		/// connect string, then rechecks whether the transaction toggle should show, since the
		/// provider may have changed.
		/// </summary>
		private void ReplaceChildSmartPanel()
		{
			SuspendLayout();

			this.Controls.Remove(_childPanel);

			_childPanel = new SmartPanelControl(ServiceProvider);
			_childPanel.WizardGroup = DataSourceSmartPanelBuilder.BuildConnectionInformationSmartPanel(ServiceProvider, DataSource, GetConnectionBuilder());
			_childPanel.Style = SmartPanelStyle.DocumentView;
			Controls.Add(_childPanel);
			ChangeValueUseTransactionVisibility();

			ResumeLayout();
		}

		/// <summary>
		/// Forces Transaction off for Xml and Json providers and keeps other providers' value, then
		/// refreshes the editor so the shown value matches the model.
		/// </summary>
		private void ResetUseTransaction()
		{
			var providerType = DataSourceSmartPanelBuilder.GetTypeProvider(ServiceProvider, DataSource);

			if (providerType == SmartPanelProviderType.Xml || providerType == SmartPanelProviderType.Json)
			{
				DataSource.Transaction = false;
			}
			_typedValueUseTransaction.UpdateValue();
		}

		private void ChangeValueUseTransactionVisibility()
		{
			var providerType = DataSourceSmartPanelBuilder.GetTypeProvider(ServiceProvider, DataSource);
			_typedValueUseTransaction.Visible = providerType != SmartPanelProviderType.Xml && providerType != SmartPanelProviderType.Json;
		}

		/// <summary>
		/// True when the connection-string page in the nested wizard reports an edited string, or
		/// when the provider has changed since this page was built. The wizard must contain a
		/// DataSourceConnectionStringPage step.
		/// </summary>
		public bool NeedUpdateFields()
		{
			return (_childPanel.WizardGroup.Steps.Cast<WizardStep>()
				.FirstOrDefault(step => step.Page is DataSourceConnectionStringPage)
				.Page as DataSourceConnectionStringPage).ConnectionStringIsChanged || _providerTypeIsChanged;
		}
		
		/// <summary>
		/// A name edit leads to the data set rewrite. The transaction editor has already written
		/// through its ComponentProperty, and it matches neither check.
		/// </summary>
		private void OnValueChanged(object sender, EventArgs e)
		{
			if(sender.Equals(_typedValueDataSourceName))
			{
				UpdateDataSetsWithNewDataSourceName();
				return;
			}

			if(sender.Equals(_checkBoxSharedReference))
			{
				using(new ComponentUpdate(Report, DataSourcesDescriptor))
				{
					DataSource.Transaction = _checkBoxSharedReference.Checked;
				}
			}
		}

		/// <summary>
		/// The comparison ignores case, so choosing a provider that differs from the current one
		/// only in letter case changes nothing. Otherwise the provider is set and the connect
		/// string emptied in one update. After that, ResetUseTransaction reads the new provider,
		/// the nested panel is rebuilt from the new provider and empty string, and listeners are
		/// notified last.
		/// </summary>
		private void OnDataProviderTypeChanged(object sender, EventArgs e)
		{
			if (String.Compare(DataSource.ConnectionProperties.DataProvider, _dataSourceProviderTypeEditor.SelectedDataProvider, true) == 0)
				return;
			using (new ComponentUpdate(Report, DataSourcesDescriptor))
			{
				DataSource.ConnectionProperties.DataProvider = _dataSourceProviderTypeEditor.SelectedDataProvider;
				DataSource.ConnectionProperties.ConnectString = ExpressionInfo.FromString(string.Empty);
				_providerTypeIsChanged = true;
			}
			ResetUseTransaction();
			ReplaceChildSmartPanel();
			OnProviderTypeChanged?.Invoke(this, EventArgs.Empty);
		}

		public event EventHandler OnProviderTypeChanged;
		/// <summary>
		/// Checking hides the provider editor, label and nested panel and shows the reference
		/// editor. It saves the connect string, then writes an empty connect string, the editor's
		/// reference and an empty provider. Unchecking writes back the saved string and the
		/// selected provider and clears the reference. The three model writes share one
		/// ComponentUpdate.
		/// </summary>
		private void OnSharedReferenceCheckChanged(object sender, EventArgs e)
		{
			bool isChecked = _checkBoxSharedReference.Checked;
			_dataSourceProviderTypeEditor.Visible = !isChecked;
			_labelConnection.Visible = !isChecked;
			_childPanel.Visible = !isChecked;
			_dataSourceSharedReferenceEditor.Visible = isChecked;

			ExpressionInfo connectString = ExpressionInfo.FromString("");
			string dataSourceRefrence = String.Empty;
			string connectionProvider = String.Empty;

			if (isChecked)
			{
				_currentConnectionString = DataSource.ConnectionProperties.ConnectString;
				dataSourceRefrence = _dataSourceSharedReferenceEditor.GetSharedRefrenceValue();
			}
			else
			{
				connectString = _currentConnectionString;
				connectionProvider = _dataSourceProviderTypeEditor.SelectedDataProvider;
			}
			using (new ComponentUpdate(Report, DataSourcesDescriptor))
			{
				DataSource.ConnectionProperties.ConnectString = connectString;
				DataSource.DataSourceReference = dataSourceRefrence;
				DataSource.ConnectionProperties.DataProvider = connectionProvider;
			}
		}

		private void OnDataSourceNameValidating(object sender, CancelEventArgs e)
		{
			e.Cancel = !ValidateDataSourceName();
		}
		
		private ConnectionBuilder GetConnectionBuilder()
		{
			return ConnectionBuilderManager.Create(ServiceProvider, DataSource.ConnectionProperties.ConnectString, DataSource.ConnectionProperties.DataProvider).ConnectionBuilder;
		}

		/// <summary>
		/// Rejects a name that is not a valid CLR identifier or that equals another data source's
		/// name, ignoring case under the current culture (for example "Sales" when "sales" exists).
		/// The finally block posts a message on every path, so a valid name posts an empty None
		/// message that replaces any earlier error.
		/// </summary>
		private bool ValidateDataSourceName()
		{
			var userMessage = new UserMessage(MessageKind.None, string.Empty, _typedValueDataSourceName, true);
			try
			{
				string inputName = _typedValueDataSourceName.Value.ToString();

				if(!Utils.IsValidCLRIdentifier(inputName))
				{
					userMessage = new UserMessage(MessageKind.Error, CommonResources.ErrorInvalidDataSourceName, _typedValueDataSourceName, true);
					return false;
				}

				foreach(GrapeCity.QuaveRen.PageReportModel.DataSource dataSource in Report.DataSources)
				{
					if(!ReferenceEquals(dataSource, DataSource))
					{
						if(String.Compare(dataSource.Name, inputName, true, CultureInfo.CurrentCulture) == 0)
						{
							userMessage = new UserMessage(MessageKind.Error, CommonResources.ErrorDuplicateDataSourceName, _typedValueDataSourceName, true);
							return false;
						}
					}
				}

				return true;
			}
			finally
			{
				UserMessageProvier.SetMessage(userMessage);
			}
		}
		
		/// <summary>
		/// This compare is case-sensitive. For example, renaming "DS1" to "Orders" changes queries
		/// naming "DS1" and leaves "ds1". All changes fall under one ComponentUpdate on DataSets,
		/// and the baseline then advances so the next rename starts from "Orders".
		/// </summary>
		private void UpdateDataSetsWithNewDataSourceName()
		{
			string newValue = _typedValueDataSourceName.Value.ToString();

			if(String.Compare(_currentDataSourceName, newValue) == 0)
				return;

			using(new ComponentUpdate(Report, DataSetsDescriptor))
			{
				foreach(GrapeCity.QuaveRen.PageReportModel.DataSet dataSet in Report.DataSets)
				{
					if(String.Compare(dataSet.Query.DataSourceName, _currentDataSourceName) == 0)
					{
						dataSet.Query.DataSourceName = newValue;
					}
				}
			}

			_currentDataSourceName = newValue;
		}

		/// <summary>
		/// Looked up once by name on the Report type and then cached.
		/// </summary>
		private PropertyDescriptor DataSetsDescriptor
		{
			get
			{
				if(_dataSetsDescriptor == null)
				{
					_dataSetsDescriptor = TypeDescriptor.GetProperties(typeof(Report))["DataSets"];
					Debug.Assert(_dataSetsDescriptor != null);
				}
				return _dataSetsDescriptor;
			}
		}

		/// <summary>
		/// Only ever sets Checked to true, when a reference is stored. The CheckedChanged handler
		/// then swaps the editors and writes the model.
		/// </summary>
		private void UpdateUI()
		{
			if (DataSource.DataSourceReference.Length > 0)
			{
				_checkBoxSharedReference.Checked = true;
			}
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);

			DoLayout();
		}

		/// <summary>
		/// Places the controls from top to bottom. The name editor gets the left half minus half
		/// the gutter, and the check box sits to its right, aligned to its bottom. Example: client
		/// width 400, indent 10, gutter 8 gives width 390/2 - 4 = 191, and the check box starts at
		/// x = 10 + 191 + 8 = 209.
		/// </summary>
		private Size DoLayout()
		{
			SuspendLayout();
			if(_isInitialized)
			{
				int top = 0;
				int left = LayoutUtils.GetIndention(ControlRendering, _typedValueDataSourceName);
				int gutter = LayoutUtils.GetGutter(ControlRendering, _typedValueDataSourceName, _checkBoxSharedReference);
				int width = (this.ClientSize.Width - left)/ 2 - gutter / 2;
				this._typedValueDataSourceName.SetBounds(left, top, width, 0, BoundsSpecified.Location | BoundsSpecified.Width);

				top = _typedValueDataSourceName.Bottom - _checkBoxSharedReference.Height;
				this._checkBoxSharedReference.SetBounds(_typedValueDataSourceName.Right + gutter, top, width, 0, BoundsSpecified.Location | BoundsSpecified.Width);

				top = _typedValueDataSourceName.Bottom;
				int gap;
				// The row under the name holds whichever of the provider editor or the
				// shared-reference editor is visible.
				if (_dataSourceProviderTypeEditor.Visible)
				{
					left = LayoutUtils.GetIndention(ControlRendering, _dataSourceProviderTypeEditor);
					gap = LayoutUtils.GetGap(ControlRendering, _typedValueDataSourceName, _dataSourceProviderTypeEditor);
					top += gap;
					this._dataSourceProviderTypeEditor.SetBounds(left, top, this.ClientSize.Width - left, _dataSourceProviderTypeEditor.Height, BoundsSpecified.Location | BoundsSpecified.Width);

					gap = LayoutUtils.GetGap(ControlRendering, _dataSourceProviderTypeEditor, _dataSourceProviderTypeEditor);
					top = _dataSourceProviderTypeEditor.Bottom + gap;
				}
				else
				{
					left = LayoutUtils.GetIndention(ControlRendering, _dataSourceSharedReferenceEditor);
					gap = LayoutUtils.GetGap(ControlRendering, _typedValueDataSourceName, _dataSourceSharedReferenceEditor);
					top += gap;
					this._dataSourceSharedReferenceEditor.SetBounds(left, top, this.ClientSize.Width - left, _dataSourceSharedReferenceEditor.Height, BoundsSpecified.Location | BoundsSpecified.Width);

					gap = LayoutUtils.GetGap(ControlRendering, _dataSourceSharedReferenceEditor, _dataSourceProviderTypeEditor);
					top = _dataSourceSharedReferenceEditor.Bottom + gap;
				}

				left = LayoutUtils.GetIndention(ControlRendering, _typedValueUseTransaction);
				this._typedValueUseTransaction.SetBounds(left, top, this.ClientSize.Width - left, _typedValueUseTransaction.Height, BoundsSpecified.Location | BoundsSpecified.Width);

				gap = LayoutUtils.GetGap(ControlRendering, _typedValueUseTransaction, _labelConnection);
				top = _typedValueUseTransaction.Bottom + gap;

				left = LayoutUtils.GetIndention(ControlRendering, _labelConnection);
				this._labelConnection.SetBounds(left, top, this.ClientSize.Width - left, _labelConnection.Height, BoundsSpecified.Location | BoundsSpecified.Width);

				gap = _labelConnection.ControlInfo.AssociatedControlsInfo.ControlSpacing;
				top = _labelConnection.Bottom + gap;

				left = LayoutUtils.GetIndention(ControlRendering, _childPanel);
				// The nested panel fills the client height left below the label; its bottom
				// becomes the cached height.
				this._childPanel.SetBounds(left, top, this.ClientSize.Width - left, this.ClientSize.Height - top);
				top = _childPanel.Bottom;
				
				_cachedLayoutSize = new Size(Width, top);
			}
			// Passing false keeps ResumeLayout from running pending layout, which would call
			// OnLayout and so DoLayout again.
			ResumeLayout(false);

			return _cachedLayoutSize;
		}

		/// <summary>
		/// Runs once the handle exists. If a reference is set and LoadSharedDataSource returns
		/// null, its error text is shown as a warning on the name editor.
		/// </summary>
		private void CheckDataSourceReference()
		{
			string refrence = DataSource.DataSourceReference;
			if (string.IsNullOrEmpty(refrence))
				return;
			string errorMessage;
			if (ReportExplorer.DdrExplorerModel.LoadSharedDataSource(ServiceProvider, refrence, out errorMessage) != null)
				return;
			var control = _typedValueDataSourceName;
			var message = new UserMessage(MessageKind.Warning,errorMessage , control, true);
			UserMessageProvier.SetMessage(message);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			CheckDataSourceReference();
		}

		#region ILayoutElement Members

		/// <summary>
		/// availableSize is ignored; a size query runs a full layout pass, so it also moves the
		/// controls.
		/// </summary>
		Size ILayoutElement.GetDesiredSize(Size availableSize)
		{
			return DoLayout();
		}

		#endregion

		#region DesignerActionPage Members

		/// <summary>
		/// The help context follows whichever step of the nested wizard is current.
		/// </summary>
		public override Guid UserContext
		{
			get { return _childPanel.WizardGroup.CurrentStep.Page.UserContext; }
		}

		#endregion
	}
}
