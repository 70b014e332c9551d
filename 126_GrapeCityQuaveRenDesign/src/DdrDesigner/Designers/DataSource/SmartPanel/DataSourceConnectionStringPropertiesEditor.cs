/*
 * Builds a smart-panel section that edits a data source's connection string name, data provider
 * and transaction setting through a DataSourceDesigner. The constructor fills a drop-down list
 * from the designer's available connection strings, creates a provider-type editor and a
 * transaction value editor, and adds the four controls in order. Edits flow both ways: combo and
 * provider changes are written to the designer, and the designer's PropertyChanged notifications
 * update the provider editor's enabled state and selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Win.Internal;
using Strings = GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
    internal class DataSourceConnectionStringPropertiesEditor : DesignerActionContainer
    {
        private readonly DataSourceDesigner _designer;
        private readonly ComboBoxEx _comboBoxConnectionStringNames;
        private readonly DataSourceProviderTypeEditor _dataSourceProviderTypeEditor;
        private readonly LabelEx _labelConnectionStringName;
        private readonly TypedValueEditor _typedValueUseTransaction;

        public DataSourceConnectionStringPropertiesEditor(IServiceProvider serviceProvider, DataSourceDesigner designer)
            : base(serviceProvider)
        {
            _designer = designer;
            _designer.PropertyChanged += DesignerOnPropertyChanged;
            _labelConnectionStringName = new LabelEx(ServiceProvider);
            _labelConnectionStringName.Text = Strings.DataSourceSmartPanel.LabelConnectionStringName;

            var connectionStringNames = _designer.AvailableConnectionStrings;
            _comboBoxConnectionStringNames = new ComboBoxEx(ServiceProvider);
            _comboBoxConnectionStringNames.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            _comboBoxConnectionStringNames.Items.AddRange(connectionStringNames.Cast<object>().ToArray());
            _comboBoxConnectionStringNames.SelectedItem = _designer.ConnectionStringName;
            // When the current name is at index 0 or not in the list, this check is skipped and
            // the selection comes only from the SelectedItem assignment above.
            var selectedIndex = connectionStringNames.IndexOf(_designer.ConnectionStringName);
            if (selectedIndex > 0)
                _comboBoxConnectionStringNames.SelectedIndex = selectedIndex;
            // Subscribing after the initial selection keeps the setup itself from writing the name
            // back to the designer.
            _comboBoxConnectionStringNames.SelectedValueChanged += OnConnectionStringNameChanged;

            _dataSourceProviderTypeEditor = new DataSourceProviderTypeEditor(ServiceProvider, _designer.Component);
            // A connection string that already names its provider leaves no choice to make, so the
            // provider editor stays read-only for it.
            _dataSourceProviderTypeEditor.Enabled = !_designer.ConnectionStringSpecifiesDataProvider;
            _dataSourceProviderTypeEditor.DataProviderTypeChanged += OnDataProviderTypeChanged;

            _typedValueUseTransaction = new TypedValueEditor(ServiceProvider, LayoutStyle.NoLabel,
                Strings.DataSourceSmartPanel.UseTransaction, _designer.TransactionProperty);

            using (new SuspendLayoutTransaction(this))
            {
                // Layout is suspended while existing children are cleared and the controls are
                // added in display order.
                Controls.Clear();
                Controls.Add(_labelConnectionStringName);
                Controls.Add(_comboBoxConnectionStringNames);
                Controls.Add(_dataSourceProviderTypeEditor);
                Controls.Add(_typedValueUseTransaction);
            }
        }
        private void DesignerOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A different connection string may or may not carry a provider, so the enabled
                // state is worked out again.
                case nameof(_designer.ConnectionStringName):
                    _dataSourceProviderTypeEditor.Enabled = !_designer.ConnectionStringSpecifiesDataProvider;
                    break;
                case nameof(_designer.DataProvider):
                    // Keeps the provider editor in step when the designer's provider changes from
                    // elsewhere.
                    _dataSourceProviderTypeEditor.SelectedDataProvider = _designer.DataProvider;
                    break;
            }
        }

        /// <summary>
        /// Detaches the handlers on the child controls before the base class disposes them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_comboBoxConnectionStringNames != null)
                _comboBoxConnectionStringNames.SelectedValueChanged -= OnConnectionStringNameChanged;
            if (_dataSourceProviderTypeEditor != null)
                _dataSourceProviderTypeEditor.DataProviderTypeChanged -= OnDataProviderTypeChanged;
            base.Dispose(disposing);
        }

        private void OnDataProviderTypeChanged(object sender, EventArgs e)
        {
            _designer.DataProvider = _dataSourceProviderTypeEditor.SelectedDataProvider;
            // The transaction editor is refreshed after the provider is stored, so it shows the
            // designer's current transaction value.
            _typedValueUseTransaction.UpdateValue();
        }

        private void OnConnectionStringNameChanged(object sender, EventArgs eventArgs)
        {
            // With a DropDownList style, the selected item can only be one of the designer's
            // listed names.
            var newValue = _comboBoxConnectionStringNames.SelectedItem.ToString();
            _designer.ConnectionStringName = newValue;
        }

    }
}
