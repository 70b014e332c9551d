/*
 * Builds the smart-panel editor for an Analysis Services connection, where the server-name,
 * user/password and database-selection controls all edit one shared
 * AnalysisServicesConnectionBuilder and a StackLayoutManager stacks them. Data flows both ways
 * through the "Initial Catalog" key. Picking a database in the combo writes that key into the
 * builder. When the builder reports a changed connection string that is constant, the combo text
 * is reloaded from the key.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	internal sealed class AnalysisServicesConnectionEditor : DesignerActionContainer
	{
		private AnalysisServicesConnectionBuilder _analysisServicesConnectionBuilder;

		private ServerNameEditor _serverNameEditor;

		private GeneralUserNamePasswordEditor _userNamePasswordEditor;

		private ControlGroupHeadingLabel _labelConnectToDatabase;

		private LabelEx _labelSelectDatabase;

		private DatabaseComboBox _databaseComboBox;

		public AnalysisServicesConnectionEditor(IServiceProvider serviceProvider, AnalysisServicesConnectionBuilder analysisServicesConnectionBuilder)
			: base(serviceProvider)
		{
			if (analysisServicesConnectionBuilder == null)
			{
				throw new ArgumentNullException("analysisServicesConnectionBuilder");
			}
			_analysisServicesConnectionBuilder = analysisServicesConnectionBuilder;
			// Subscribed so that changes made through the builder, including those from the child
			// editors that share it, refresh the database combo.
			_analysisServicesConnectionBuilder.ConnectionStringChanged += OnConnectionStringChanged;
			InitializeComponents();
			// The initial sync runs only for constant connection strings, so an expression-based
			// string leaves the combo empty at start.
			if (_analysisServicesConnectionBuilder.ConnectionString.IsConstant)
			{
				UpdateUI();
			}
		}

		private void InitializeComponents()
		{
			_serverNameEditor = new ServerNameEditor(base.ServiceProvider, _analysisServicesConnectionBuilder);
			_userNamePasswordEditor = new GeneralUserNamePasswordEditor(base.ServiceProvider, _analysisServicesConnectionBuilder);
			_labelConnectToDatabase = new ControlGroupHeadingLabel(base.ServiceProvider);
			_labelSelectDatabase = new LabelEx(base.ServiceProvider, null);
			_databaseComboBox = new DatabaseComboBox(base.ServiceProvider, _analysisServicesConnectionBuilder)
			{
				AccessibleName = "DataBaseCombobox"
			};
			// All five controls are added inside a suspended-layout scope, so layout runs once
			// after they are all in place.
			using (new SuspendLayoutTransaction(this))
			{
				AutoScroll = true;
				base.Controls.Clear();
				_labelConnectToDatabase.Text = DataSourceSmartPanel.ConnectToDatabase;
				_labelSelectDatabase.Text = DataSourceSmartPanel.SelectDatabaseName;
				// Only this handler links the combo back to the builder; the child editors write
				// to the builder themselves.
				_databaseComboBox.DatabaseChanged += OnDatabaseChanged;
				base.Controls.Add(_serverNameEditor);
				base.Controls.Add(_userNamePasswordEditor);
				base.Controls.Add(_labelConnectToDatabase);
				base.Controls.Add(_labelSelectDatabase);
				base.Controls.Add(_databaseComboBox);
				Dock = DockStyle.Fill;
				// Registering the layout manager in ComponentsToDispose ties its lifetime to this
				// container.
				base.ComponentsToDispose.Add(new StackLayoutManager(this, base.ServiceProvider));
			}
		}

		private void OnConnectionStringChanged(object sender, EventArgs e)
		{
			if (_analysisServicesConnectionBuilder.ConnectionString.IsConstant)
			{
				UpdateUI();
			}
		}

		private void OnDatabaseChanged(object sender, EventArgs e)
		{
			UpdatePropertyValue(_databaseComboBox.Text, "Initial Catalog");
		}

		private void UpdatePropertyValue(string newValue, string key)
		{
			string strB = _analysisServicesConnectionBuilder[key];
			// The comparison ignores case under the invariant culture. Changing "Sales" to "sales"
			// writes nothing, so the builder raises no change event that would reload the combo.
			if (string.Compare(newValue, strB, ignoreCase: true, System.Globalization.CultureInfo.InvariantCulture) != 0)
			{
				_analysisServicesConnectionBuilder[key] = newValue;
			}
		}

		private void UpdateUI()
		{
			// The combo shows whatever the builder currently holds for the key.
			_databaseComboBox.Text = _analysisServicesConnectionBuilder["Initial Catalog"];
		}
	}
}
