/*
 * Base class for the data set smart-panel wizard pages. The constructor rejects a null data set,
 * gets the data set's designer from DataSetWizard.EnsureDataSetDesigner, looks up an optional user
 * message service and lays child controls out in a vertical stack. Pages reach sibling pages
 * through the step group of the wizard step that hosts them.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel
{
	internal class DataSetBasePage : DesignerActionPage
	{
		private readonly IDataSet _dataSet;
		private readonly DataSetDesigner _designer;
		private readonly IUserMessageProvider _userMessageProvider;

		protected DataSetBasePage(IServiceProvider serviceProvider, IDataSet dataSet,
			string panelName) : base(serviceProvider, panelName)
		{
			// The null check runs before the designer lookup, so that lookup never receives a null
			// data set.
			if (dataSet == null)
				throw new ArgumentNullException(nameof(dataSet));
			_dataSet = dataSet;
			// A null result throws here, so a constructed page always has a non-null Designer.
			_designer = DataSetWizard.EnsureDataSetDesigner(serviceProvider, dataSet) ??
				throw new InvalidOperationException(
					$"Can't get {nameof(IDesigner)} for data set smart panel");
			// This is null when the provider has no such service, so subclasses must check before
			// using UserMessageProvider.
			_userMessageProvider =
				serviceProvider.GetService(typeof(IUserMessageProvider)) as IUserMessageProvider;
			var manager = new StackLayoutManager(this, serviceProvider);
			manager.Direction = StackLayoutDirection.Vertical;
			// The manager is registered in ComponentsToDispose so that it is disposed along with
			// the page.
			ComponentsToDispose.Add(manager);
		}

		#region Pages

		protected DatasetFieldsListPage FieldsPage => GetPage<DatasetFieldsListPage>();

		protected DataSetParametersPage ParametersPage => GetPage<DataSetParametersPage>();

		/// <summary>
		/// Goes through the page of every step in this step's group and returns the first page of
		/// type T, or null if there is none. Each step must be a WizardStep, or Cast throws.
		/// </summary>
		private T GetPage<T>() where T : DataSetBasePage =>
			Step.Group.Steps.Cast<WizardStep>().Select(x => x.Page)
				.FirstOrDefault(page => page is T) as T;

		#endregion

		protected DataSetDesigner Designer => _designer;

		protected GrapeCity.QuaveRen.PageReportModel.IDataSet DataSet => _dataSet;

		protected IUserMessageProvider UserMessageProvider => _userMessageProvider;
	}
}
