using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;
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
		private static readonly ConditionalWeakTable<IComponent, DataSetDesigner> Designers = new ConditionalWeakTable<IComponent, DataSetDesigner>();

		/// <summary>
		/// The host's designer of the data set, or one created for it (once per data set) when the
		/// host has none.
		/// </summary>
		public static DataSetDesigner EnsureDataSetDesigner(IServiceProvider serviceProvider, IDataSet dataSet)
		{
			var component = dataSet as IComponent;
			if (component == null)
				return null;
			var host = serviceProvider?.GetService(typeof(IDesignerHost)) as IDesignerHost;
			var designer = host?.GetDesigner(component) as DataSetDesigner;
			if (designer != null)
				return designer;
			return Designers.GetValue(component, c =>
			{
				var created = new DataSetDesigner();
				created.Initialize(c);
				return created;
			});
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
