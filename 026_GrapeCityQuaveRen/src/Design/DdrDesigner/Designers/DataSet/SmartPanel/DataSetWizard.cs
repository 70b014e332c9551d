using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel
{
	/// <summary>
	/// Builds the data set dialog (general, query, options, fields, parameters and filters steps)
	/// and supplies the designer its pages edit the data set through.
	/// </summary>
	internal static class DataSetWizard
	{
		/// <summary>
		/// The host's designer of the data set. A data set of a loaded report is sited on the host
		/// when its dialog first opens (as the report designer sites the data sets of a changed
		/// list), and the host gives it its designer.
		/// </summary>
		public static DataSetDesigner EnsureDataSetDesigner(IServiceProvider serviceProvider, IDataSet dataSet)
		{
			var component = dataSet as IComponent;
			var host = serviceProvider?.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (component == null || host == null)
				return null;
			if (component.Site == null)
				host.Container.Add(component);
			return host.GetDesigner(component) as DataSetDesigner;
		}

		/// <summary>
		/// The query step needs the data source; a data set bound to a shared data set has none and
		/// gets no query step.
		/// </summary>
		public static WizardGroup BuildDataSetWizard(IServiceProvider serviceProvider, IDataSet dataSet, PageReportModel.DataSource dataSource, Report report)
		{
			var wizard = new WizardGroup(null, null, serviceProvider);
			wizard.Steps.Add(new WizardStep(wizard, new DataSetGeneralPage(serviceProvider, dataSet), DataSetSmartPanel.DataSetGeneralPageCaption));
			if (dataSource != null)
				wizard.Steps.Add(new WizardStep(wizard, new DataSetQueryPage(serviceProvider, dataSet, dataSource, report), DataSetSmartPanel.DataSetQueryPageCaption, DataSetSmartPanel.Query_16));
			wizard.Steps.Add(new WizardStep(wizard, new DataSetOptionsPage(serviceProvider, dataSet), DataSetSmartPanel.DataSetOptionsPageCaption, DataSetSmartPanel.DataSetOptions_16));
			wizard.Steps.Add(new WizardStep(wizard, new DatasetFieldsListPage(serviceProvider, dataSet), DataSetSmartPanel.DataSetFieldsPageCaption, DataSetSmartPanel.Fields_16));
			wizard.Steps.Add(new WizardStep(wizard, new DataSetParametersPage(serviceProvider, dataSet), DataSetSmartPanel.DataSetParametersPageCaption));
			wizard.Steps.Add(new WizardStep(wizard, new DataSetFiltersPage(serviceProvider, dataSet), DataSetSmartPanel.DataSetFiltersPageCaption, CommonSmartPanel.Filters_16));
			return wizard;
		}
	}
}
