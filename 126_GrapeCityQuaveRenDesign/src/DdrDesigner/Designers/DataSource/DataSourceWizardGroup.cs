/*
 * Builds a wizard for editing a report data source. The general page is the first step and is
 * always present. A credentials step is added only for connection types other than External.
 * Events from the general page keep the steps in sync: a provider change shows or hides the
 * credentials step, and a connection-type change adds or removes it. On Accept, the data set for
 * the data source is created or refreshed when needed, and any failure is shown in an error dialog
 * instead of being thrown.
 */
using System;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource
{
	internal sealed class DataSourceWizardGroup : WizardGroup
	{
		private readonly PageReportModel.DataSource _dataSource;
		private readonly DataSourceSmartPanelMode _smartPanelMode;
		/// <summary>
		/// Kept so the current type and provider can be read again whenever one of the page's
		/// events fires.
		/// </summary>
		private DataSourceGeneralPage _generalPage;
		/// <summary>
		/// Null while the connection type is External; there is at most one credentials step at a
		/// time.
		/// </summary>
		private WizardStep _credentialsStep;
		private Action _changeVisible;

		public DataSourceWizardGroup(
			IServiceProvider serviceProvider,
			PageReportModel.DataSource dataSource,
			DataSourceSmartPanelMode smartPanelMode) :
			base(null, null, serviceProvider)
		{
			_dataSource = dataSource;
			_smartPanelMode = smartPanelMode;
			var generalPage = new DataSourceGeneralPage(serviceProvider, dataSource, smartPanelMode);
			var step = new WizardStep(
				this,
				generalPage,
				Resources.DataSourceSmartPanel.DataSourceGeneralPageTitle,
				Resources.DataSourceSmartPanel.DataSourceGeneralName,
				Resources.DataSourceSmartPanel.Connection_16);
			_generalPage = generalPage;
			Steps.Add(step);

			if (generalPage.DataSourceType != DataSourceConnectionType.External)
			{
				CreateCredentialsPage();
			}
			// Called once so the starting visibility matches the provider already set, before any
			// change event fires.
			ChangeVisible();
			generalPage.OnProviderTypeChanged += (_, _) =>
			{
				ChangeVisible();
			};
			generalPage.OnDataSourceTypeChanged += (_, _) =>
			{
				OnDataSourceTypeUpdate();
			};
		}

		/// <summary>
		/// Returns early when the type is External or there is no credentials step, so it only
		/// toggles a step that exists.
		/// </summary>
		private void ChangeVisible()
		{
			var type = _generalPage.DataSourceType;
			if (type == DataSourceConnectionType.External) return;
			if (_credentialsStep is null) return;
			var typeProvider = DataSourceSmartPanelBuilder.GetTypeProvider(ServiceProvider, _generalPage.DataSource);
			// The Json, Other, Xml, Csv, Sqlite and Excel providers hide the credentials step; any
			// other provider shows it.
			_credentialsStep.Visible = typeProvider switch
			{
				SmartPanelProviderType.Json or SmartPanelProviderType.Other or SmartPanelProviderType.Xml
					or SmartPanelProviderType.Csv or SmartPanelProviderType.Sqlite or SmartPanelProviderType.Excel
					=> false,
				_ => true
			};
		}

		/// <summary>
		/// Switching to External drops the credentials step; any other type rebuilds it, replacing
		/// any step already present.
		/// </summary>
		private void OnDataSourceTypeUpdate()
		{
			var type = _generalPage.DataSourceType;
			if (type == DataSourceConnectionType.External)
			{
				RemoveCredentialsPage();
			}
			else
			{
				CreateCredentialsPage();
			}
		}

		private void CreateCredentialsPage()
		{
			// The new step is built before the old one is removed and is then appended, so it ends
			// up last, which RemoveCredentialsPage requires.
			var credentialsPage = new DataSourceCredentialsPage(ServiceProvider, _dataSource, _smartPanelMode);
			var credentialsStep = new WizardStep(
				this,
				credentialsPage,
				Resources.DataSourceSmartPanel.DataSourceCredentialsPageTitle,
				Resources.DataSourceSmartPanel.DataSourceCredentialsName,
				Resources.DataSourceSmartPanel.Credential_16);
			if (_credentialsStep != null)
			{
				RemoveCredentialsPage();
			}
			Steps.Add(credentialsStep);
			_credentialsStep = credentialsStep;
		}

		private void RemoveCredentialsPage()
		{
			int index = Steps.IndexOf(_credentialsStep);
			// The credentials step must be the last step; otherwise InvalidOperationException is
			// thrown before anything is removed or disposed.
			if (index != Steps.Count - 1)
			{
				throw new InvalidOperationException();
			}
			if (index >= 0)
			{
				Steps.RemoveAt(index);
			}
			// Clearing the field makes ChangeVisible return early until a new step is created.
			_credentialsStep.Dispose();
			_credentialsStep = null;
		}

		public override void Accept()
		{
			// Relies on the general page staying at index 0, since credentials steps are only ever
			// appended after it.
			var page = (DataSourcePageBase)Steps[0].Page;
			try
			{
				// The data set is regenerated only when the general page reports that its fields
				// need updating; otherwise Accept does nothing.
				if (page is DataSourceGeneralPage generalPage && generalPage.NeedUpdateFields())
				{
					DataSetUtils.CreateOrUpdateDataSetForDataSource(page.Report, page.DataSource);
				}
			}
			catch (DataSourceException)
			{
				// A DataSourceException shows a message naming the data source as not accessible;
				// the exception is not rethrown.
				ServiceProvider.GetService<System.Windows.Forms.Design.IUIService>().ShowDialog(
					new Controls.ArMessageBox(
						string.Format(Resources.CommonResources.XmlIsNotAccissibleAction, page.DataSource.Name),
						string.Format(Resources.CommonResources.XmlIsNotAccessibleReason, page.DataSource.Name),
						Resources.CommonResources.UpdateDataSetErrorTitle,
						System.Windows.Forms.MessageBoxIcon.Error
					));
			}
			catch (Exception e)
			{
				// Any other failure shows its own message, and Accept still returns normally.
				ServiceProvider.GetService<System.Windows.Forms.Design.IUIService>().ShowDialog(
					new Controls.ArMessageBox(
						e.Message,
						Resources.CommonResources.ErrorUpdateDataSet,
						Resources.CommonResources.UpdateDataSetErrorTitle,
						System.Windows.Forms.MessageBoxIcon.Error
					));
			}
		}
	}
}
