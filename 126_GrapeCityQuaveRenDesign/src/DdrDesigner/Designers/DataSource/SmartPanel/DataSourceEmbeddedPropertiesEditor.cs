/*
 * Hosts the embedded data source editor: a provider selector and a transaction option docked at
 * the top, with a connection smart panel filling the rest. Changing the provider writes it to the
 * designer and rebuilds the connection panel from the designer's current connection builder. The
 * transaction option is shown only when the designer allows transactions. Callers read the current
 * wizard page's user context and ask whether fields need refreshing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	internal class DataSourceEmbeddedPropertiesEditor : DesignerActionContainer
	{
		private readonly DataSourceDesigner _designer;
		private readonly DataSourceProviderTypeEditor _dataSourceProviderTypeEditor;
		private readonly TypedValueEditor _transactionEditor;
		private SmartPanelControl _connectionEditor;
		private readonly Control _childPanel;

		public DataSourceEmbeddedPropertiesEditor(IServiceProvider serviceProvider, DataSourceDesigner designer) :
			base(serviceProvider)
		{
			_designer = designer;

			_dataSourceProviderTypeEditor =
				new DataSourceProviderTypeEditor(ServiceProvider, _designer.Component)
				{
					Dock = DockStyle.Top
				};
			_dataSourceProviderTypeEditor.DataProviderTypeChanged += OnDataProviderTypeChanged;

			_transactionEditor = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel, DataSourceSmartPanel.UseTransaction, _designer.TransactionProperty)
			{
				Dock = DockStyle.Top
			};

			_childPanel = Stack();
			_childPanel.Dock = DockStyle.Fill;
			// The fill panel is added before the top-docked editors so they are laid out first and
			// it takes the space left over; the provider editor, added last, sits topmost.
			using (new SuspendLayoutTransaction(this))
			{
				Controls.Add(_childPanel);
				Controls.Add(_transactionEditor);
				Controls.Add(_dataSourceProviderTypeEditor);
			}

			UpdateEditorSmartPanel();
			ChangeValueUseTransactionVisibility();
		}

		private SmartPanelControl CreateConnectionEditor()
		{
			return new SmartPanelControl(ServiceProvider)
			{
				WizardGroup = DataSourceSmartPanelBuilder.BuildConnectionInformationSmartPanel(ServiceProvider, _designer.Component, _designer.GetConnectionBuilder()),
				Style = SmartPanelStyle.DocumentView,
				Height = 690,
				Margin = Padding.Empty,
				Padding = Padding.Empty,
				Dock = DockStyle.Fill,
			};
		}

		private void OnDataProviderTypeChanged(object sender, EventArgs e)
		{
			// The comparison ignores case, so picking the same provider in other casing leaves the
			// designer and panel untouched.
			if (string.Compare(_designer.DataProvider, _dataSourceProviderTypeEditor.SelectedDataProvider, true) != 0)
			{
				_designer.DataProvider = _dataSourceProviderTypeEditor.SelectedDataProvider;
				_transactionEditor.UpdateValue();
				UpdateEditorSmartPanel();
			}
		}

		private void UpdateEditorSmartPanel()
		{
			SuspendLayout();
			// The old panel is removed and disposed before a new one is built, so the child panel
			// holds at most one connection editor.
			if (_connectionEditor != null)
			{
				_childPanel.Controls.Remove(_connectionEditor);
				_connectionEditor.Dispose();
			}
			_connectionEditor = CreateConnectionEditor();
			_childPanel.Controls.Add(_connectionEditor);
			ChangeValueUseTransactionVisibility();
			ResumeLayout();
		}

		private void ChangeValueUseTransactionVisibility()
		{
			_transactionEditor.Visible = _designer.CanUseTransaction;
		}

		public Guid UserContext => _connectionEditor.WizardGroup.CurrentStep.Page.UserContext;

		public bool NeedUpdateFields()
		{
			var pages = _connectionEditor.WizardGroup.Steps.Cast<WizardStep>().Select(step => step.Page);
			// First throws if no step page is a DataSourceConnectionStringPage.
			var connection = pages.OfType<DataSourceConnectionStringPage>().First();
			return connection.ConnectionStringIsChanged || _designer.ProviderTypeIsChanged;
		}
	}
}
