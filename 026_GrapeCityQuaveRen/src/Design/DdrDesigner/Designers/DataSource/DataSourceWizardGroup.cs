/*
 * Defines a two-step data source wizard with the general connection page first and the credentials
 * page second. The credentials step is shown or hidden according to the provider type of the
 * general page's data source. This is checked once at construction and again each time that page
 * raises its provider-type change event. Accepting the wizard may create or update the data set
 * for the data source. Any failure is reported in an error dialog instead of being thrown.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Extensions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource
{
    using DataSetUtils = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.DataSetUtils;
    internal sealed class DataSourceWizardGroup : WizardGroup
    {
        public DataSourceWizardGroup(
            IServiceProvider serviceProvider,
            DataSourceCredentialsPage credentialsPage,
            DataSourceGeneralPage generalPage)
            : base(null, null, serviceProvider)
        {
            var credentialsStep = new WizardStep(
                this,
                credentialsPage,
                DataSourceSmartPanel.DataSourceCredentialsPageTitle,
                DataSourceSmartPanel.DataSourceCredentialsName,
                DataSourceSmartPanel.Credential_16);

            var generaStep = new WizardStep(
                this,
                generalPage,
                DataSourceSmartPanel.DataSourceGeneralPageTitle,
                DataSourceSmartPanel.DataSourceGeneralName,
                DataSourceSmartPanel.Connection_16);

            // Insertion order sets the step order, and Accept relies on the general step sitting
            // at index 0.
            Steps.Add(generaStep);
            Steps.Add(credentialsStep);

            // Json, Xml, Csv and Other provider types take no credentials, so the step is hidden
            // for them and visible for any other type.
            Action changeVisible = () =>
            {
                var providerType = DataSourceSmartPanelBuilder.GetTypeProvider(ServiceProvider, generalPage.DataSource);

                credentialsStep.Visible = providerType switch
                {
                    SmartPanelProviderType.Json => false,
                    SmartPanelProviderType.Xml => false,
                    SmartPanelProviderType.Csv => false,
                    SmartPanelProviderType.Other => false,
                    _ => true,
                };
            };
            
            // This is called once up front so the step starts in the right state before any change
            // event fires.
            changeVisible();
            generalPage.OnProviderTypeChanged += (sender, args) => changeVisible();
            
        }
        public override void Accept()
        {
            var _selectedStep = Steps[0];
            var selectedStep = (DataSourcePageBase)_selectedStep.Page;

            try
            {
                // The data set is touched only when the general page reports that its fields need
                // updating; otherwise Accept does nothing.
                if (selectedStep is DataSourceGeneralPage p && p.NeedUpdateFields())
                {
                    DataSetUtils.CreateOrUpdateDataSetForDataSource(selectedStep.Report, selectedStep.DataSource);
                }
            }
            catch (DataSourceException)
            {
                // A DataSourceException gets a message naming the data source. Any other exception
                // goes to the next handler, which shows the exception's own message. Neither
                // handler rethrows.
                var _dialogService = ServiceProvider.GetService<IUIService>();
                _dialogService.ShowDialog(new ArMessageBox(string.Format(CommonResources.XmlIsNotAccissibleAction, selectedStep.DataSource.Name),
                    string.Format(CommonResources.XmlIsNotAccessibleReason, selectedStep.DataSource.Name), CommonResources.UpdateDataSetErrorTitle,
                    MessageBoxIcon.Error));
            }
            catch (Exception ex)
            {
                var _dialogService = ServiceProvider.GetService<IUIService>();
                _dialogService.ShowDialog(new ArMessageBox(ex.Message, CommonResources.ErrorUpdateDataSet,
                    CommonResources.UpdateDataSetErrorTitle, MessageBoxIcon.Error));
            }
        }
    }
}
