/*
 * Lays out the SQL Server connection editor. It shows a labeled server combo box, followed by a
 * logon editor and a database editor, and all three share one SqlConnectionBuilder. Choosing or
 * typing a server writes "Data Source" to the builder. When the builder raises
 * ConnectionStringChanged, the combo box text is refreshed from "Data Source", but only while the
 * connection string is a constant expression. The constructor rejects a null builder or a null
 * data source.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Resources;
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	#region class SqlConnectionEditor
	internal sealed class SqlConnectionEditor : DesignerActionContainer
	{
		#region fields
		SqlConnectionBuilder _sqlConnectionBuilder;
		LabelEx _labelServerName;
		SqlServerComboBox _sqlServerComboBox;
		AssociatedControlGroup _serverControlGroup;
		SqlServerLogonEditor _sqlServerLogonEditor;
		SqlDatabaseConnectEditor _sqlDatabaseConnectEditor;
		GrapeCity.QuaveRen.PageReportModel.DataSource _dataSource;
		#endregion

		#region ctor

		public SqlConnectionEditor(IServiceProvider serviceProvider,
			SqlConnectionBuilder sqlConnectionBuilder,
			GrapeCity.QuaveRen.PageReportModel.DataSource dataSource)
			: base(serviceProvider)
		{
			if (sqlConnectionBuilder == null)
				throw new ArgumentNullException("sqlConnectionBuilder");

			if (dataSource == null)
				throw new ArgumentNullException("dataSource");

			_sqlConnectionBuilder = sqlConnectionBuilder;
			_sqlConnectionBuilder.ConnectionStringChanged += new EventHandler(OnConnectionStringChanged);

			_dataSource = dataSource;

			// The builder and data source fields must be set before this call, because the child
			// editors are created with them.
			InitializeComponents();

			if (_sqlConnectionBuilder.ConnectionString.IsConstant)
			{
				UpdateUI();
			}
		}
		#endregion

		#region private methods
		private void InitializeComponents()
		{
			_labelServerName = new LabelEx(ServiceProvider, null);
			_sqlServerComboBox = new SqlServerComboBox(ServiceProvider);
			_sqlServerLogonEditor = new SqlServerLogonEditor(ServiceProvider, _sqlConnectionBuilder, _dataSource);
			_sqlDatabaseConnectEditor = new SqlDatabaseConnectEditor(ServiceProvider, _sqlConnectionBuilder);

			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();

				_labelServerName.Text = DataSourceSmartPanel.ServerName;
				_labelServerName.AutoSize = true;

				_sqlServerComboBox.SqlServerChanged += new EventHandler(OnSqlServerChanged);

				_serverControlGroup = new AssociatedControlGroup(_labelServerName, _sqlServerComboBox, ServiceProvider);
				Controls.Add(_serverControlGroup);

				// The controls are added in display order: server group, then logon editor, then
				// database editor.
				Controls.Add(_sqlServerLogonEditor);
				Controls.Add(_sqlDatabaseConnectEditor);

				ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
			}
		}

		private void OnSqlServerChanged(object sender, EventArgs e)
		{
			// No selected item means the server name was typed, so the text is used; otherwise the
			// chosen list entry is used.
			if (_sqlServerComboBox.SelectedItem == null)
			{
				_sqlConnectionBuilder["Data Source"] = Convert.ToString(_sqlServerComboBox.Text, CultureInfo.InvariantCulture);
			}
			else
			{
				_sqlConnectionBuilder["Data Source"] = Convert.ToString(_sqlServerComboBox.SelectedItem, CultureInfo.InvariantCulture);
			}
		}

		private void OnConnectionStringChanged(object sender, EventArgs e)
		{
			if (_sqlConnectionBuilder.ConnectionString.IsConstant)
			{
				UpdateUI();
			}
		}

		private void UpdateUI()
		{
			// The combo box is cleared when the builder has no "Data Source", because the indexer
			// then returns an empty string.
			_sqlServerComboBox.Text = _sqlConnectionBuilder["Data Source"];
		}
		#endregion
	}
	#endregion
}
