/*
 * Provides the smart panel editor for an Analysis Services connection: server name and user
 * name/password editors plus a database combo box, all sharing one connection builder. Choosing a
 * database writes the builder's "Initial Catalog" keyword. The builder's ConnectionStringChanged
 * event copies that keyword back into the combo box. Both directions of UI refresh happen only
 * while the connection string is a constant expression. For an expression-based string the combo
 * box keeps its current text.
 */
using System;
using System.Globalization;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
    internal sealed class AnalysisServicesConnectionEditor : DesignerActionContainer
    {
        #region Fields

        private AnalysisServicesConnectionBuilder _analysisServicesConnectionBuilder;
        private ServerNameEditor _serverNameEditor;
        private GeneralUserNamePasswordEditor _userNamePasswordEditor;
        private ControlGroupHeadingLabel _labelConnectToDatabase;
        private LabelEx _labelSelectDatabase;
        private DatabaseComboBox _databaseComboBox;

        #endregion //Fields

        // Initialize UI
        #region Construction

        public AnalysisServicesConnectionEditor(IServiceProvider serviceProvider, AnalysisServicesConnectionBuilder analysisServicesConnectionBuilder) : base(serviceProvider)
        {
            // A null builder is rejected up front because every child control and both handlers
            // depend on it.
            if (analysisServicesConnectionBuilder == null)
            {
                throw new ArgumentNullException("analysisServicesConnectionBuilder");
            }

            _analysisServicesConnectionBuilder = analysisServicesConnectionBuilder;
            // The handler is subscribed before InitializeComponents, and the first UpdateUI comes
            // after it, because UpdateUI needs the combo box to exist.
            _analysisServicesConnectionBuilder.ConnectionStringChanged += OnConnectionStringChanged;
            InitializeComponents();

            if (_analysisServicesConnectionBuilder.ConnectionString.IsConstant)
                UpdateUI();
        }

        private void InitializeComponents()
        {
            _serverNameEditor = new ServerNameEditor(ServiceProvider, _analysisServicesConnectionBuilder);
            _userNamePasswordEditor = new GeneralUserNamePasswordEditor(ServiceProvider, _analysisServicesConnectionBuilder);
            _labelConnectToDatabase = new ControlGroupHeadingLabel(ServiceProvider);
            _labelSelectDatabase = new LabelEx(ServiceProvider, null);
            _databaseComboBox = new DatabaseComboBox(ServiceProvider, _analysisServicesConnectionBuilder);

            // Controls are added in the order written, server editor first and database combo box
            // last, inside the suspend-layout scope. The StackLayoutManager is kept in
            // ComponentsToDispose.
            using (new SuspendLayoutTransaction(this))
            {
                Controls.Clear();

                // labelConnectToDatabase
                _labelConnectToDatabase.Text = DataSourceSmartPanel.ConnectToDatabase;

                // labelSelectDatabase
                _labelSelectDatabase.Text = DataSourceSmartPanel.SelectDatabaseName;

                // databaseComboBox
                _databaseComboBox.DatabaseChanged += OnDatabaseChanged;

                // this
                Controls.Add(_serverNameEditor);
                Controls.Add(_userNamePasswordEditor);
                Controls.Add(_labelConnectToDatabase);
                Controls.Add(_labelSelectDatabase);
                Controls.Add(_databaseComboBox);
                Dock = System.Windows.Forms.DockStyle.Fill;

                ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
            }
        }

        #endregion Construction

        #region Event handlers

        /// <summary>
        /// Update UI to reflect possible connection string changes
        /// </summary>
        private void OnConnectionStringChanged(object sender, EventArgs e)
        {
            if (_analysisServicesConnectionBuilder.ConnectionString.IsConstant)
                UpdateUI();
        }

        /// <summary>
        /// Finish database choice
        /// </summary>
        private void OnDatabaseChanged(object sender, EventArgs e)
        {
            // "Initial Catalog" is the only keyword this editor writes itself.
            UpdatePropertyValue(_databaseComboBox.Text, "Initial Catalog");
        }

        #endregion //Event handlers

        // Sync UI to connection string properties
        #region Private methods

        private void UpdatePropertyValue(string newValue, string key)
        {
            string oldValue = _analysisServicesConnectionBuilder[key];
            // The comparison ignores case, so changing "Sales" to "sales" leaves the builder
            // untouched and raises no change.
            if (string.Compare(newValue, oldValue, true, CultureInfo.InvariantCulture) == 0)
            {
                // Return if no change
                return;
            }

            _analysisServicesConnectionBuilder[key] = newValue;
        }

        /// <summary>
        /// Update entire UI from connection builder
        /// </summary>
        private void UpdateUI()
        {
            // An absent keyword comes back from the builder as an empty string, which clears the
            // combo box text.
            _databaseComboBox.Text = _analysisServicesConnectionBuilder["Initial Catalog"];
        }

        #endregion Private methods
    }
}
